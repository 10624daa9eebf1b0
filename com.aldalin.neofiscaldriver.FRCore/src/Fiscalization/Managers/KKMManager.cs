/*
 * Holds the register's registration data and working mode, backed by a single KKMInfo row that is
 * loaded lazily and then cached. Before initialization the row may be missing, and the read-only
 * properties then return fixed defaults: ONLINE mode, a zero offline period, the STRING serial
 * number type and null strings. Initialize creates or updates the row. SetMode, SetOFDUrl and
 * SetAllowedOfflinePeriod each change one field and save at once, and SetMode also notifies the
 * StateChanged handler.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Events.Args;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    /// <summary>
    /// Регистрационные данные ККМ и режим ее работы с ОФД (единственная запись KKMInfo)
    /// </summary>
    public class KKMManager
    {
        private KKMInfo kkmInfo;

        /// <summary>
        /// This is a plain delegate property rather than an event, so assigning it replaces any
        /// earlier handler; it may be null.
        /// </summary>
        public StateChangedEventHandler StateChanged { get; set; }

        private KKMInfo KKMInfo
        {
            // A null result is not cached, so the table is queried again on every access until a
            // row exists; SingleOrDefault fails if there is more than one row.
            get { return kkmInfo ?? (kkmInfo = DbContext.Filter<KKMInfo>().SingleOrDefault()); }
        }

        public bool IsInitialized => KKMInfo != null && KKMInfo.IsInitialized;

        public string ClientAreaContext => KKMInfo?.ClientAreaContext;

        public string CashDeskCode => KKMInfo?.CashDeskCode;

        public string TaxPayer => KKMInfo?.TaxPayer;

        public string SerialNumber => KKMInfo?.SerialNumber;

        public SerialNumberType SerialNumberType => SerialNumberType.GetByCode(KKMInfo?.SerialNumberType ?? SerialNumberType.STRING.Code);

        public string RNM => KKMInfo?.RNM;

        public string BIN => KKMInfo?.BIN;

        public Mode Mode => KKMInfo?.Mode ?? Mode.ONLINE;

        public DateTimeOffset ModeChangedDateTime => KKMInfo?.ModeChangedDateTime ?? DateTimeOffset.MinValue;

        public int AllowedOfflinePeriod => KKMInfo?.AllowedOfflinePeriod ?? 0;

        public string OFDUrl => KKMInfo?.OFDUrl;

        public string Address => KKMInfo?.Address;

        public string ShortAddress => KKMInfo?.ShortAddress;

        public string OFDType => KKMInfo?.OFDType;

        /// <summary>
        /// Сохраняет регистрационные данные, полученные от ОФД при инициализации
        /// </summary>
        public void Initialize(KKMInitializationView initializationData, string hardwareFootprint)
        {
            // A new row starts in ONLINE mode with an empty OFD address. An existing row keeps its
            // mode, mode change time, OFD address and offline period, because none of them are set
            // below.
            KKMInfo info = KKMInfo ?? new KKMInfo { Mode = Mode.ONLINE, ModeChangedDateTime = DateTimeOffset.Now, OFDUrl = string.Empty };

            info.ClientAreaContext = initializationData.ClientAreaContext;
            info.CashDeskCode = initializationData.CashDeskCode;
            info.TaxPayer = initializationData.TaxPayer;
            info.SerialNumber = initializationData.SerialNumber;
            // The serial number type never comes from the initialization data: an existing value
            // is kept, and only a missing one becomes STRING.
            info.SerialNumberType = info.SerialNumberType ?? SerialNumberType.STRING.Code;
            info.RNM = initializationData.RNM;
            info.BIN = initializationData.BIN;
            info.Address = initializationData.Address ?? string.Empty;
            info.ShortAddress = initializationData.ShortAddress ?? string.Empty;
            info.OFDType = initializationData.OFDType ?? com.aldalin.brasalor.FSCCommons.Classes.Enums.OFDType.KTC.Code;
            info.HardwareFootprint = hardwareFootprint;
            info.IsInitialized = true;

            kkmInfo = DbContext.Save(info);
        }

        public void SetMode(Mode mode)
        {
            // Setting the current mode again changes nothing, so the change time is kept and no
            // notification is sent. These setters expect the row to exist, which holds after
            // Initialize.
            if (KKMInfo.Mode == mode) return;

            KKMInfo.Mode = mode;
            KKMInfo.ModeChangedDateTime = DateTimeOffset.Now;
            DbContext.Save(KKMInfo);

            StateChanged?.Invoke(new KKMStateChangedEventArgs(new KKMState(mode)));
        }

        public void SetOFDUrl(string ofdUrl)
        {
            KKMInfo.OFDUrl = ofdUrl;
            DbContext.Save(KKMInfo);
        }

        public void SetAllowedOfflinePeriod(int allowedOfflinePeriod)
        {
            KKMInfo.AllowedOfflinePeriod = allowedOfflinePeriod;
            DbContext.Save(KKMInfo);
        }

        /// <summary>
        /// Отказывает в операции, если ККМ заблокирована сервером, пользователем или иначе (код 271)
        /// </summary>
        public void AssertKKMUnblocked()
        {
            AssertionHelper.AssertTrue(Mode != Mode.SERVER_BLOCKED && Mode != Mode.USER_BLOCKED && Mode != Mode.Blocked)
                .Return(271, "ККМ находится в заблокированном состоянии: " + Mode);
        }
    }
}
