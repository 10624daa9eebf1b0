/*
 * Runs three fiscal operations for one device: registering a bill, building an X report and
 * closing the work session. Every public call goes through ExecuteAsSingle. It obtains the request
 * and its signed text, runs an operation lambda and turns any exception into an error result,
 * which it logs and passes to a response processor. The lambda checks the KKM block state,
 * validates, updates the work session and optionally persists the request. ProcessInternal then
 * tries the online processor within the time left and falls back to the offline processor,
 * updating the KKM mode. Overloads taking an ExecutionContextContainer replay a stored request and
 * signature instead of signing again.
 */
using System;
using System.Threading;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Serialization.JSON;
using com.aldalin.brasalor.Commons.Validation;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Validators;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using Mode = com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums.Mode;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// One KKMManager instance is handed to both processors and all three synchronization managers,
    /// so a mode set here is the mode they all read.
    /// </summary>
    public class FiscalizationManager : IDisposable
    {
        private DeviceContext DeviceContext
        {
            get;
        }

        private OnlineFiscalizationProcessor OnlineRequestProcessor
        {
            get;
        }

        private OfflineFiscalizationProcessor OfflineRequestProcessor
        {
            get;
        }

        /// <summary>
        /// Shared with WorkSessionManager and the offline processor; closing a session writes
        /// end-of-session totals into it.
        /// </summary>
        public CountersManager CountersManager
        {
            get;
        }

        public KKMManager KKMManager
        {
            get;
        }

        public WorkSessionManager WorkSessionManager
        {
            get;
        }

        public OperationsSynchronizationManager OperationsSynchronizationManager
        {
            get;
        }

        public SettingsSynchronizationManager SettingsSynchronizationManager
        {
            get;
        }

        public SendContextDataSynchronizationManager SendContextDataSynchronizationManager
        {
            get;
        }

        /// <summary>
        /// KKMManager and CountersManager are created first because the work session manager, both
        /// processors and the synchronization managers take them as constructor arguments; both KKM
        /// and work session managers report through the device context's StateChanged.
        /// </summary>
        public FiscalizationManager(DeviceContext deviceContext, RegistersDriverPart registersDriverPart)
        {
            DeviceContext = deviceContext;

            CountersManager = new CountersManager();

            KKMManager = new KKMManager { StateChanged = deviceContext.StateChanged };
            WorkSessionManager = new WorkSessionManager(CountersManager) { StateChanged = deviceContext.StateChanged };

            OnlineRequestProcessor = new OnlineFiscalizationProcessor(deviceContext.FiscalizationConfiguration, KKMManager);
            OfflineRequestProcessor = new OfflineFiscalizationProcessor(deviceContext, CountersManager, KKMManager, WorkSessionManager, registersDriverPart);

            OperationsSynchronizationManager = new OperationsSynchronizationManager(deviceContext.FiscalizationConfiguration, KKMManager);
            SettingsSynchronizationManager = new SettingsSynchronizationManager(deviceContext, KKMManager);
            SendContextDataSynchronizationManager = new SendContextDataSynchronizationManager(deviceContext, KKMManager);
        }

        /// <summary>
        /// Path for a new request: it is serialized and signed here, persisted with its signed text
        /// before sending, and the response is persisted too.
        /// </summary>
        public FiscalizationResult<ExtendedBill> RegisterOperation(AbstractOperationRequest request)
        {
            return RegisterOperationInternal(() => request, PREPARE_REQUEST, PERSIST_REQUEST, PERSIST_RESPONSE);
        }

        /// <summary>
        /// Replay path: the stored request and signed text are reused as they are, the request is
        /// not persisted again, and only the response is stored.
        /// </summary>
        public FiscalizationResult<ExtendedBill> RegisterOperation(ExecutionContextContainer executionContextContainer)
        {
            return RegisterOperationInternal(() => FETCH_REQUEST_FROM<AbstractOperationRequest>(executionContextContainer), requestToSign => FETCH_SIGNED_REQUEST_FROM(executionContextContainer), DO_NOT_PERSIST_REQUEST, PERSIST_RESPONSE);
        }

        /// <summary>
        /// The four delegates let the new-request and replay overloads share one pipeline and
        /// differ only in where the request comes from and what gets persisted.
        /// </summary>
        private FiscalizationResult<ExtendedBill> RegisterOperationInternal(Func<AbstractOperationRequest> requestProvider,
            Func<AbstractOperationRequest, string> signedRequestProvider, Action<AbstractOperationRequest, string> requestPersister,
            Action<FiscalizationResult<ExtendedBill>> responseProcessor)
        {
            return ExecuteAsSingle(requestProvider, signedRequestProvider, (request, signedRequest) =>
            {
                // Runs before validation, so a blocked KKM rejects the request before anything
                // else happens; any exception it throws becomes an error result in
                // ExecuteAsSingle.
                KKMManager.AssertKKMUnblocked();

                RequestValidator validator = new RequestValidator(DeviceContext);
                validator.UsingContextFrom(KKMManager).Validate(request);

                // Runs only after validation passed, so a rejected request never changes session
                // state.
                WorkSessionManager.UpdateAccordingTo(request);

                requestPersister(request, signedRequest);

                // The register-operation timeout is the budget ProcessInternal measures against
                // the device timer before giving up on online sending.
                return ProcessInternal(DeviceContext.FiscalizationConfiguration.AllowedRegisterOperationTimeout, request, signedRequest, OnlineRequestProcessor.RegisterOperation, OfflineRequestProcessor.RegisterOperation);
            }, responseProcessor);
        }

        /// <summary>
        /// X reports store neither the request nor the response, and there is no replay overload
        /// for them.
        /// </summary>
        public FiscalizationResult<OFDXReportData> GetXReport(XReportRequest request)
        {
            return GetXReportInternal(() => request, PREPARE_REQUEST, DO_NOT_PERSIST_REQUEST, DO_NOT_PERSIST_RESPONSE);
        }

        private FiscalizationResult<OFDXReportData> GetXReportInternal(Func<XReportRequest> requestProvider,
            Func<XReportRequest, string> signedRequestProvider, Action<XReportRequest, string> requestPersister,
            Action<FiscalizationResult<OFDXReportData>> responseProcessor)
        {
            // Unlike registering and closing, this pipeline has no RequestValidator step.
            return ExecuteAsSingle(requestProvider, signedRequestProvider, (request, signedRequest) =>
            {
                KKMManager.AssertKKMUnblocked();

                WorkSessionManager.UpdateAccordingTo(request);

                requestPersister(request, signedRequest);

                return ProcessInternal(DeviceContext.FiscalizationConfiguration.AllowedXReportTimeout, request, signedRequest, OnlineRequestProcessor.GetXReport, OfflineRequestProcessor.GetXReport);
            }, responseProcessor);
        }

        public FiscalizationResult<ExtendedWorkSessionView> CloseCurrentWorkSession(WorkSessionClosingRequest request)
        {
            return CloseCurrentWorkSessionInternal(() => request, PREPARE_REQUEST, PERSIST_REQUEST, PERSIST_RESPONSE);
        }

        public FiscalizationResult<ExtendedWorkSessionView> CloseCurrentWorkSession(ExecutionContextContainer executionContextContainer)
        {
            return CloseCurrentWorkSessionInternal(() => FETCH_REQUEST_FROM<WorkSessionClosingRequest>(executionContextContainer), requestToSign => FETCH_SIGNED_REQUEST_FROM(executionContextContainer), DO_NOT_PERSIST_REQUEST, PERSIST_RESPONSE);
        }

        private FiscalizationResult<ExtendedWorkSessionView> CloseCurrentWorkSessionInternal(Func<WorkSessionClosingRequest> requestProvider,
            Func<WorkSessionClosingRequest, string> signedRequestProvider, Action<WorkSessionClosingRequest, string> requestPersister,
            Action<FiscalizationResult<ExtendedWorkSessionView>> responseProcessor)
        {
            return ExecuteAsSingle(requestProvider, signedRequestProvider, (request, signedRequest) =>
            {
                KKMManager.AssertKKMUnblocked();

                RequestValidator validator = new RequestValidator(DeviceContext);
                validator.UsingContextFrom(KKMManager).Validate(request);

                WorkSessionManager.UpdateAccordingTo(request);

                requestPersister(request, signedRequest);

                FiscalizationResult<ExtendedWorkSessionView> processedOperationResult = ProcessInternal(DeviceContext.FiscalizationConfiguration.AllowedCloseWorkSessionTimeout, request, signedRequest, OnlineRequestProcessor.CloseCurrentWorkSession, OfflineRequestProcessor.CloseCurrentWorkSession);
                // Counters change only when a result object came back; on an error result the
                // end-of-session totals keep their previous values.
                if (processedOperationResult.HasResult)
                {
                    var endWorkSessionAccumulations = processedOperationResult.Result.ZReport.EndWorkSessionAccumulations;
                    // For every OperationType, the end-of-session total counter is set to that
                    // type's amount taken from the Z report accumulations.
                    foreach (OperationType operationType in OperationType.Values)
                    {
                        CountersManagerHelper.EndWorkSessionTotalAmount(CountersManager, operationType).Value = AccumulationsViewHelper.GetAmount(endWorkSessionAccumulations, operationType);
                    }
                }

                return processedOperationResult;
            }, responseProcessor);
        }

        /// <summary>
        /// Serializes and signs through OperationRequestHelper; any failure is rethrown as a
        /// FiscalizationException that keeps the original exception only as text in its message.
        /// </summary>
        private string PREPARE_REQUEST(IOperationRequest request)
        {
            try
            {
                using (ExecutionLogger.Start("Сериализация и подпись запроса"))
                {
                    String requestString = OperationRequestHelper.PrepareRequest(request);
                    Log.Info("Создан подписанный запрос: \n{0}", requestString);

                    return requestString;
                }
            }
            catch (Exception e)
            {
                throw new FiscalizationException("При попытке подписать запрос возникла ошибка: \n" + e);
            }
        }

        /// <summary>
        /// Stores the request together with the exact signed text through the fiscal memory's
        /// execution context manager before anything is sent.
        /// </summary>
        private void PERSIST_REQUEST<TRequest>(TRequest request, string signedRequest) where TRequest : IOperationRequest
        {
            DeviceContext.FiscalMemory.ExecutionContextManager.PersistRequest(request, signedRequest);
        }

        private void PERSIST_RESPONSE<T>(FiscalizationResult<T> response) where T : class
        {
            DeviceContext.FiscalMemory.ExecutionContextManager.PersistResponse(response);
        }

        /// <summary>
        /// Used by replays, whose request is already stored, and by X reports.
        /// </summary>
        private static void DO_NOT_PERSIST_REQUEST<TRequest>(TRequest request, string signedRequest) where TRequest : IOperationRequest
        {
            //ничего не делает
        }

        private static void DO_NOT_PERSIST_RESPONSE<T>(FiscalizationResult<T> response) where T : class
        {
            //ничего не делает
        }

        /// <summary>
        /// The cast goes through object because T is a generic parameter; if the container holds a
        /// different request type, an InvalidCastException is thrown and ExecuteAsSingle reports it
        /// as code 900.
        /// </summary>
        private static T FETCH_REQUEST_FROM<T>(ExecutionContextContainer executionContextContainer) where T : IOperationRequest
        {
            return (T) (object) executionContextContainer.Request;
        }

        /// <summary>
        /// The replay lambdas ignore their request argument and always return the stored signed
        /// text.
        /// </summary>
        private static string FETCH_SIGNED_REQUEST_FROM(ExecutionContextContainer executionContextContainer)
        {
            Log.Info("Получен подписанный запрос для повторной отправки:\n{0}", executionContextContainer.SignedRequest);
            return executionContextContainer.SignedRequest;
        }

        /// <summary>
        /// Already in OFFLINE mode, the online processor is skipped. Otherwise the online call gets
        /// whatever time is left; on timeout, no time left, or an online exception, the mode is set
        /// to OFFLINE and the offline processor handles the request.
        /// </summary>
        private FiscalizationResult<TResult> ProcessInternal<TResult, TRequest>(int allowedRequestExecutionTimeout, TRequest request, string signedRequest,
            Func<string, FiscalizationResult<TResult>> online, Func<TRequest, string, FiscalizationResult<TResult>> offline)
            where TResult : class
            where TRequest : IOperationRequest
        {
            try
            {
                if (KKMManager.Mode == Mode.OFFLINE)
                {
                    Log.Debug("ККМ уже находится в OFFLINE режиме. Производится попытка отправить операцию в режиме OFFLINE.");
                    using (ExecutionLogger.Start("ККМ уже находится в OFFLINE режиме. Отправка в режиме OFFLINE"))
                    {
                        return offline.Invoke(request, signedRequest);
                    }
                }

                try
                {
                    // The budget is what remains after the device timer's elapsed time, truncated
                    // to whole milliseconds: allowed 5000 with 3200.7 elapsed gives 1799. Zero or
                    // less skips the online attempt.
                    Int32 timeRemained = (Int32) (allowedRequestExecutionTimeout - DeviceContext.Timer.Elapsed.TotalMilliseconds);
                    Log.Debug("Допустимое время на выполнение запроса {0}. Оставшееся время на выполнение запроса: {1}", allowedRequestExecutionTimeout, timeRemained);

                    if (timeRemained > 0)
                    {
                        using (ExecutionLogger.Start("Попытка отправки запроса в режиме ONLINE"))
                        {
                            var asyncronousResult = online.BeginInvoke(signedRequest, null, null);
                            // Completion within the budget returns through EndInvoke, which also
                            // rethrows any exception from the online processor so the catches
                            // below see it.
                            if (asyncronousResult.AsyncWaitHandle.WaitOne(timeRemained))
                            {
                                return HandleOnlineResponse(online.EndInvoke(asyncronousResult));
                            }

                            // On timeout the online call keeps running; this one-shot wait with no
                            // time limit later calls EndInvoke, only logs any error, discards the
                            // result and closes the wait handle.
                            ThreadPool.RegisterWaitForSingleObject(asyncronousResult.AsyncWaitHandle, (state, timedOut) =>
                            {
                                try
                                {
                                    online.EndInvoke(asyncronousResult);
                                }
                                catch (Exception e)
                                {
                                    Log.Debug("Запрос в режиме ONLINE завершился после истечения времени ожидания: {0}", e);
                                }
                                finally
                                {
                                    asyncronousResult.AsyncWaitHandle.Close();
                                }
                            }, null, Timeout.Infinite, true);
                        }
                    }

                    // Reached when there was no time left or the online call timed out; setting
                    // OFFLINE first makes later calls skip the online attempt entirely.
                    using (ExecutionLogger.Start("Операцию не удалось отправить в режиме ONLINE. Отправка в режиме OFFLINE"))
                    {
                        KKMManager.SetMode(Mode.OFFLINE);

                        Log.Debug("Время на отправку операции в режиме ONLINE истекло, операция будет отправлена в режиме OFFLINE.");

                        return offline.Invoke(request, signedRequest);
                    }
                }
                catch (OnlineFiscalizationException)
                {
                    using (ExecutionLogger.Start("Операцию не удалось отправить в режиме ONLINE из-за ошибки. Отправка в режиме OFFLINE"))
                    {
                        Log.Debug("Не удалось отправить операцию в режиме ONLINE. Производится попытка отправить операцию в режиме OFFLINE.");

                        KKMManager.SetMode(Mode.OFFLINE);
                        return offline.Invoke(request, signedRequest);
                    }
                }
                catch (ServerBlockedFiscalizationException)
                {
                    using (ExecutionLogger.Start("Операцию не удалось отправить в режиме ONLINE из-за получения кода блокировки. Отправка в режиме OFFLINE"))
                    {
                        Log.Debug("Не удалось отправить операцию в режиме ONLINE. Производится попытка отправить операцию в режиме OFFLINE. ККМ будет заблокирована.");

                        KKMManager.SetMode(Mode.OFFLINE);
                        FiscalizationResult<TResult> offlineResult = offline.Invoke(request, signedRequest);

                        // If the offline call threw, this line is not reached and the outer catch
                        // sets USER_BLOCKED instead.
                        KKMManager.SetMode(Mode.SERVER_BLOCKED);
                        return offlineResult;
                    }
                }
            }
            catch (OfflineFiscalizationException)
            {
                DbContext.RollbackAll();
                Log.Debug("При попытке провести операцию в оффлайн режиме возникла ошибка. ККМ будет заблокирована.");

                KKMManager.SetMode(Mode.USER_BLOCKED);
                
                DbContext.CommitAll();

                throw;
            }
        }

        /// <summary>
        /// Codes 193, 900 and 371 count as failed online sends even though a response arrived; 371
        /// raises ServerBlockedFiscalizationException and the other two raise
        /// OnlineFiscalizationException. ProcessInternal catches both and sends the operation
        /// offline. Any other code sets the mode to ONLINE and returns the response.
        /// </summary>
        private FiscalizationResult<TResult> HandleOnlineResponse<TResult>(FiscalizationResult<TResult> response)
            where TResult : class
        {
            if (response.Code == "193" ||
                response.Code == "900" ||
                response.Code == "371")
            {
                Log.Debug("Операция отправлена в режиме ONLINE, но получен код {0}, операция будет обработана как OFFLINE", response.Code);

                if (response.Code == "371")
                    throw new ServerBlockedFiscalizationException("Переход в SERVER_BLOCKED режим после получения кода: " + response.Code);

                throw new OnlineFiscalizationException("Переход в OFFLINE режим после получения кода: " + response.Code);
            }

            Log.Debug("Операция отправлена в режиме ONLINE.");

            KKMManager.SetMode(Mode.ONLINE);
            return response;
        }

        /// <summary>
        /// Exceptions from getting the request, signing or processing all become results. A
        /// CommonValidationException keeps its code mapped by TransformToRequestResultCode; any
        /// other exception gets code 900, the same code HandleOnlineResponse treats as an online
        /// failure. Both get an "[INTERNAL]" message prefix.
        /// </summary>
        private static FiscalizationResult<TResult> ExecuteAsSingle<TResult, TRequest>(Func<TRequest> requestProvider,
            Func<TRequest, string> signedRequestProvider, Func<TRequest, string, FiscalizationResult<TResult>> requestProcessor,
            Action<FiscalizationResult<TResult>> responseProcessor)
            where TResult : class
            where TRequest : IOperationRequest
        {
            FiscalizationResult<TResult> result;
            try
            {
                TRequest request = requestProvider();
                string signedRequest = signedRequestProvider(request);
                result = requestProcessor(request, signedRequest);

            }
            catch (CommonValidationException e)
            {
                result = new FiscalizationResult<TResult>(new RequestResult { Code = e.Code.TransformToRequestResultCode(), Message = "[INTERNAL] " + e.Message });
            }
            catch (Exception e)
            {
                result = new FiscalizationResult<TResult>(new RequestResult { Code = "900", Message = "[INTERNAL] " + e.Message });
            }

            // Logging and the response processor run for error results as well, so
            // PERSIST_RESPONSE also stores failures; an exception from the response processor is
            // not caught here and reaches the caller.
            Log.Info("Ответ на запрос:\n{0}", result.ResultObject.SerializeToJSON<object>(true));

            responseProcessor(result);
            return result;
        }

        /// <summary>
        /// Only the three synchronization managers are disposed; the processors and the other
        /// managers are left as they are.
        /// </summary>
        public void Dispose()
        {
            OperationsSynchronizationManager.Dispose();
            SettingsSynchronizationManager.Dispose();
            SendContextDataSynchronizationManager.Dispose();
        }
    }
}
