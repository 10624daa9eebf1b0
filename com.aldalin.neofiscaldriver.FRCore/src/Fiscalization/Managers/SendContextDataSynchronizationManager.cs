/*
 * Sends the driver's execution context to the fiscalization server on a timer until one send
 * succeeds. The context is the build file version and startup directory, with the cash desk code
 * and current cashier. Start creates the timer, and each tick builds a SendContextDataRequest,
 * serialises it and sends it through the online processor. A success code stops the timer and
 * makes later Start calls do nothing. Failures are logged and retried on the next tick.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Reflections.Assemblies;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS.ContextData;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
	public class SendContextDataSynchronizationManager : IDisposable
	{
		private readonly DeviceContext context;

		private readonly KKMManager kkmManager;

		private readonly OnlineFiscalizationProcessor onlineFiscalizationProcessor;

		private Timer internalTimer;

		/// <summary>
		/// Static, so ticks of every instance of this class share one lock; a tick that finds it
		/// taken is skipped, not queued.
		/// </summary>
		private static readonly object SyncRoot = new object();

		/// <summary>
		/// Cleared after the first successful send; Start then returns without creating a timer.
		/// </summary>
		private bool shouldSend = true;

		public SendContextDataSynchronizationManager(DeviceContext context, KKMManager kkmManager)
		{
			this.context = context;
			this.kkmManager = kkmManager;

			onlineFiscalizationProcessor = new OnlineFiscalizationProcessor(context.FiscalizationConfiguration, kkmManager);
		}

		public void Start(TimeSpan dueTime, TimeSpan period)
		{
			if (!shouldSend)
				return;
			// A second Start on the same instance throws rather than creating a second timer.
			if (internalTimer != null)
				throw new FiscalizationException("Отправка контекста данных уже запущена");

			internalTimer = new Timer(TimerCallback, null, dueTime, period);
		}

		private void TimerCallback(object state)
		{
			if (!Monitor.TryEnter(SyncRoot))
				return;

			try
			{
				Assembly executingAssembly = Assembly.GetExecutingAssembly();
				FiscalizationResult<object> response = onlineFiscalizationProcessor.SendContextData(PrepareRequest(new SendContextDataRequest()
				{
					KKMCashDeskCode = kkmManager.CashDeskCode,
					ContextCashier = context.GetCurrentContextCashier(),
					ContextData = new NFDExecutionContextData()
					{
						Build = executingAssembly.FetchVersionDescription().FileVersion,
						StartupDirectory = Path.GetDirectoryName(executingAssembly.Location)
					}
				}));
				
				// Only code "000" counts as success. Any other code throws into the catch below,
				// so shouldSend stays true and the timer fires again after the period.
				if (response.Code != "000")
				{
					throw new Exception("Не удалось установить контекст ответа от сервера фискализатора. Сообщение: {0}. Код: {1}"
						.FillWith(response.Message.IfEmpty("[NULL]"), response.Code.IfEmpty("[NULL]")));
				}
				shouldSend = false;
				// -1 is Timeout.Infinite for both due time and period, which halts the timer
				// without disposing it.
				internalTimer.Change(-1, -1);
			}
			catch (Exception ex)
			{
				Log.Error("При попытке отправить контекст данных на сервер возникла ошибка: \n" + ex);
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		private static string PrepareRequest(IOperationRequest request)
		{
			return OperationRequestHelper.PrepareRequest(request);
		}

		#region IDisposable implementation

		public void Dispose()
		{
			// The null-conditional covers a manager that was never started or whose Start returned
			// early.
			internalTimer?.Dispose();
		}

		#endregion
	}
}
