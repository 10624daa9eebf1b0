/*
 * Keeps a single database record that describes the fiscal operation currently in progress, so an
 * operation left unfinished can be found and read back later. The constructor loads that record or
 * creates an empty one. A run is expected to go ExecutionStarted, SetData, PersistRequest,
 * PersistResponse, then ExecutionCompleted. Only PersistRequest saves and commits at once;
 * PersistResponse hands the record to DelayedSave, and ExecutionCompleted resets the record to
 * None and saves it. Message data, request and response are stored as JSON, with type names and
 * with converters tied to the device's tables, so reading the data back needs the same tables.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using com.aldalin.brasalor.Commons.Helpers.Objects;
    using com.aldalin.brasalor.Commons.Logging;
    using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Converters;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
    using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
    using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

    using Newtonsoft.Json;

    public class ExecutionContextManager
    {
        private NFDDomain.Classes.Entities.ExecutionContext ExecutionContext { get; }

        private JsonSerializerSettings JsonSerializerSettings { get; }

        /// <summary>
        /// Any type other than None means a recorded operation has not yet been completed.
        /// </summary>
        public bool HasNotProcessed => this.ExecutionContext.Type != ExecutionContextType.None;

        public ExecutionContextManager(DeviceContext deviceContext)
        {
            this.ExecutionContext = PROVIDE_ACTUAL_EXECUTION_CONTEXT();

            // TypeNameHandling.All writes type names into the JSON, so abstract message data and
            // request interfaces can be read back as their concrete classes. The converters are
            // built from each enumeration's Values and from the device's payment type, section and
            // tax group tables.
            this.JsonSerializerSettings = new JsonSerializerSettings
                                              {
                                                  Formatting = Formatting.None,
                                                  TypeNameHandling = TypeNameHandling.All,
                                                  Converters = new List<JsonConverter>
                                                                   {
                                                                       new NumberBasedJsonConverter<MoneyPlacementType>(MoneyPlacementType.Values),
                                                                       new NumberBasedJsonConverter<OperationType>(OperationType.Values),
                                                                       new NumberBasedJsonConverter<ModifierType>(ModifierType.Values),
                                                                       new NumberBasedJsonConverter<TaxGroupKind>(TaxGroupKind.Values),
                                                                       new NumberBasedJsonConverter<PaymentType>(deviceContext.TablesManager.PaymentTypesTable),
                                                                       new NumberBasedJsonConverter<Section>(deviceContext.TablesManager.SectionsTable),
                                                                       new NumberBasedJsonConverter<TaxGroup>(deviceContext.TablesManager.TaxGroupsTable),
                                                                   }
                                              };
        }

        private NFDDomain.Classes.Entities.ExecutionContext PROVIDE_ACTUAL_EXECUTION_CONTEXT() => DbContext.ExecuteAsSingle
            (
                () =>
                {
                    // The existing row is reused. When none exists, a new row with type None is
                    // saved. SingleOrDefault throws if more than one row exists.
                    return EXISTED_EXECUTION_CONTEXT() ?? DbContext.Save<NFDDomain.Classes.Entities.ExecutionContext>(EMPTY_EXECUTION_CONTEXT());
                }
            );

        private NFDDomain.Classes.Entities.ExecutionContext EMPTY_EXECUTION_CONTEXT()
        {
            return new NFDDomain.Classes.Entities.ExecutionContext
                       {
                           Type = ExecutionContextType.None
                       };
        }

        private NFDDomain.Classes.Entities.ExecutionContext EXISTED_EXECUTION_CONTEXT()
        {
            return DbContext.Filter<NFDDomain.Classes.Entities.ExecutionContext>().SingleOrDefault();
        }

        public void ExecutionStarted(ExecutionContextType type)
        {
            // Clearing every stored field keeps data from an earlier operation from being mixed
            // into the new one. This method does not save the record itself.
            this.ExecutionContext.Type = type;

            this.ExecutionContext.Data = null;
            this.ExecutionContext.SignedRequest = null;
            this.ExecutionContext.Request = null;
            this.ExecutionContext.Response = null;

            Log.Debug(@"[{0}]: зафиксирована операция контекст которой необходимо сохранить", this.ExecutionContext.Type);
        }

        public void SetData(params AbstractMessageData[] data)
        {
            // A null argument becomes an empty list before serialization.
            this.SetData(data?.ToList() ?? new List<AbstractMessageData>());
        }

        public void SetData(IEnumerable<AbstractMessageData> data)
        {
            this.ExecutionContext.Data = this.JsonSerialize(data);
        }

        public void PersistRequest(IOperationRequest requestObject, string signedRequest)
        {
            using (ExecutionLogger.Start(@"Сохранение запроса"))
            {
                // The signed request and its JSON form are saved and committed together right
                // away.
                this.ExecutionContext.SignedRequest = signedRequest;
                this.ExecutionContext.Request = this.JsonSerialize(requestObject);

                DbContext.Save(this.ExecutionContext);
                DbContext.Commit();

                Log.Debug(@"[{0}]: запрос на фискализацию успешно сохранен", this.ExecutionContext.Type);
            }
        }

        public void PersistResponse<T>(FiscalizationResult<T> response) where T : class
        {
            using (ExecutionLogger.Start(@"Сохранение ответа"))
            {
                this.ExecutionContext.Response = this.JsonSerialize(response.Source);

                // The response goes through DelayedSave instead of the immediate Save and Commit
                // used for the request.
                DbContext.DelayedSave(this.ExecutionContext);

                Log.Debug(@"[{0}]: результат фискализации подготовлен для сохранения", this.ExecutionContext.Type);
            }
        }

        public void ExecutionCompleted()
        {
            // Does nothing when no operation is recorded, which avoids a needless database write.
            if (!this.HasNotProcessed) return;

            // The type is captured before the reset so the log line still names the operation that
            // finished.
            var type = this.ExecutionContext.Type;

            DbContext.ExecuteAsSingle
                (
                    () =>
                    {
                        this.ExecutionContext.Type = ExecutionContextType.None;
                        this.ExecutionContext.Data = null;
                        this.ExecutionContext.SignedRequest = null;
                        this.ExecutionContext.Request = null;
                        this.ExecutionContext.Response = null;

                        DbContext.Save(this.ExecutionContext);
                    }
                );

            Log.Debug(@"[{0}]: операция успешно завершена", type);
        }

        /// <summary>
        /// Rebuilds typed objects from the stored JSON; any field that was stored empty comes back
        /// as null.
        /// </summary>
        public ExecutionContextContainer GetExecutionContext()
        {
            return new ExecutionContextContainer
                       {
                           Type = this.ExecutionContext.Type,
                           Data = this.JsonDeserialize<IEnumerable<AbstractMessageData>>(this.ExecutionContext.Data),
                           SignedRequest = this.ExecutionContext.SignedRequest,
                           Request = this.JsonDeserialize<IOperationRequest>(this.ExecutionContext.Request),
                           Response = this.JsonDeserialize<RequestResult>(this.ExecutionContext.Response)
                       };
        }

        private string JsonSerialize(object source)
        {
            // Empty sources are stored as null rather than as a JSON literal.
            return source.IsNotEmpty() ? JsonConvert.SerializeObject(source, this.JsonSerializerSettings) : null;
        }

        private T JsonDeserialize<T>(string source)
        {
            // The string is cast to object so the object-level IsNotEmpty check applies; an empty
            // value gives default(T).
            return ((object)source).IsNotEmpty() ? JsonConvert.DeserializeObject<T>(source, this.JsonSerializerSettings) : default(T);
        }
    }
}
