/*
 * Periodically sends a hash of the locally held remote settings to the fiscalization server and
 * applies any settings it returns. Start records the initial hash and starts the timer. On each
 * tick the hash is sent; a non-null result is applied, the timer is reset to the configured period
 * and the new hash is sent again. HandleResponse also moves the cash register between
 * SERVER_BLOCKED and OFFLINE according to the response code.
 */
using System;
using System.Threading;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Specific.EFS;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
	public class SettingsSynchronizationManager : IDisposable
	{
		#region Fields

		private readonly DeviceContext context;

		private readonly KKMManager kkmManager;

		private readonly OnlineFiscalizationProcessor onlineFiscalizationProcessor;

		private Timer internalTimer;

		/// <summary>
		/// The hash sent on the next tick. It is computed locally from the settings or, after an
		/// apply, may be the server's own hash.
		/// </summary>
		private string currentHash = string.Empty;

		/// <summary>
		/// Static, so overlapping ticks across all instances of this class are skipped rather than
		/// run in parallel. It is a separate lock from the one in the context data manager.
		/// </summary>
		private static readonly object SyncRoot = new object();
		#endregion

		public SettingsSynchronizationManager(DeviceContext context, KKMManager kkmManager)
		{
			this.context = context;
			this.kkmManager = kkmManager;

			onlineFiscalizationProcessor = new OnlineFiscalizationProcessor(context.FiscalizationConfiguration, kkmManager);
		}

		public void Start(TimeSpan dueTime, TimeSpan period)
		{
			if (internalTimer != null)
				throw new FiscalizationException("Синхронизация настроек уже запущена");

			// Computed before the timer starts, so the first tick already sends the hash of the
			// current settings.
			currentHash = context.RemoteSettingsManager.ComputeHash();
			internalTimer = new Timer(TimerCallback, null, dueTime, period);
		}

		private void TimerCallback(object state)
		{
			if (!Monitor.TryEnter(SyncRoot))
				return;

			try
			{
				SettingsStateView currentSettings = SynchronizeSettings(currentHash);
				// No settings in the response means nothing to apply; this return still passes
				// through finally, which releases the lock.
				if (currentSettings == null)
					return;

				context.RemoteSettingsManager.Apply(currentSettings);

				TimeSpan period = TimeSpan.FromSeconds(context.FiscalizationConfiguration.SettingsSynchronizationTimeout);
				// Both due time and period are reset, so the next tick comes a full configured
				// interval from now. For example, a timeout of 300 gives a tick every five
				// minutes, whatever period Start was given.
				internalTimer.Change(period, period);

				currentHash = context.RemoteSettingsManager.ComputeHash();
				// The freshly computed local hash is sent back at once. If the server then returns
				// no settings, the server hash from the first response is kept for later ticks;
				// otherwise the local hash stays, and it also stays if this call throws.
				SettingsStateView anotherSettings = SynchronizeSettings(currentHash);
				if (anotherSettings == null)
				{
					currentHash = currentSettings.ServerHash;
				}
			}
			catch (Exception ex)
			{
				Log.Error("При попытке осуществить синхронизацию настроек возникла ошибка: \n" + ex);
			}
			finally
			{
				Monitor.Exit(SyncRoot);
			}
		}

		/// <summary>
		/// Отправляет запрос на синхронизацию настроек
		/// и обрабатывает ответ
		/// </summary>
		private SettingsStateView SynchronizeSettings(string hash)
		{
			var request = new SynchronizeSettingsStateRequest
			{
				Hash = hash,
				KKMCashDeskCode = kkmManager.CashDeskCode,
				ContextCashier = context.GetCurrentContextCashier()
			};
			FiscalizationResult<SettingsStateView> response = onlineFiscalizationProcessor.SynchronizeSettings(PrepareRequest(request));

			return this.HandleResponse(response).Result;
		}

		private FiscalizationResult<TResult> HandleResponse<TResult>(FiscalizationResult<TResult> response) where TResult : class
		{
			// Code "371" blocks the register. AssertKKMUnblocked runs first, so if it throws the
			// mode is left unchanged. Otherwise the mode becomes SERVER_BLOCKED and the code check
			// below then throws.
			if(response.Code == "371")
			{
				kkmManager.AssertKKMUnblocked();

				Log.Debug("При попытке осуществить синхронизацию настроек получен код блокировки ККМ от сервера. ККМ будет заблокирована.");
				DbContext.ExecuteAsSingle(() => kkmManager.SetMode(Mode.SERVER_BLOCKED));
			}
			else if((response.Code != "371") && (kkmManager.Mode == Mode.SERVER_BLOCKED))
			{
				Log.Debug("При попытке осуществить синхронизацию настроек в режиме SERVER_BLOCKED получен код {0}. ККМ будет переведена в режим OFFLINE."
					.FillWith(response.Code.IfEmpty("[NULL]")));
				DbContext.ExecuteAsSingle(() => kkmManager.SetMode(Mode.OFFLINE));
			}
			// Only "000" returns normally; the thrown exception is logged by the timer callback.
			if (response.Code != "000")
			{
				throw new Exception("Не удалось установить контекст ответа от сервера фискализатора. Сообщение: {0}. Код: {1}"
					.FillWith(response.Message.IfEmpty("[NULL]"), response.Code.IfEmpty("[NULL]")));
			}

			return response;
		}

		private static string PrepareRequest(IOperationRequest request)
		{
			return OperationRequestHelper.PrepareRequest(request);
		}

		#region IDisposable implementation

		public void Dispose()
		{
			internalTimer?.Dispose();
		}
		#endregion
	}
}
