/*
 * Gives read-only access to the cash register's identity and settings, such as its cash desk code,
 * serial number, registration data, mode, allowed offline period and service address. Each
 * property passes straight through to the KKMManager of the FiscalizationManager given to the
 * constructor. Nothing is cached, so every read returns whatever that manager holds at that
 * moment.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts
{
    public class InfoDriverPart : AbstractDriverPart
    {
        /// <summary>
        /// The only state, set once in the constructor. Every getter dereferences it and its
        /// KKMManager on each call, so a null manager shows up as an exception at the first
        /// property read, not when the part is built.
        /// </summary>
        private readonly FiscalizationManager fiscalizationManager;

        public bool IsInitialized
        {
            get { return fiscalizationManager.KKMManager.IsInitialized; }
        }

        public string CashDeskCode
        {
            get { return fiscalizationManager.KKMManager.CashDeskCode; }
        }

        public string TaxPayer
        {
            get { return fiscalizationManager.KKMManager.TaxPayer; }
        }

        public string SerialNumber
        {
            get { return fiscalizationManager.KKMManager.SerialNumber; }
        }

        public SerialNumberType SerialNumberType
        {
            get { return fiscalizationManager.KKMManager.SerialNumberType; }
        }

        public string RNM
        {
            get { return fiscalizationManager.KKMManager.RNM; }
        }

        public string BIN
        {
            get { return fiscalizationManager.KKMManager.BIN; }
        }

        public Mode Mode
        {
            get { return fiscalizationManager.KKMManager.Mode; }
        }

        public int AllowedOfflinePeriod
        {
            get { return fiscalizationManager.KKMManager.AllowedOfflinePeriod; }
        }

        public string OFDUrl
        {
            get { return fiscalizationManager.KKMManager.OFDUrl; }
        }

        public string Address
        {
            get { return fiscalizationManager.KKMManager.Address; }
        }

        public string ShortAddress
        {
            get { return fiscalizationManager.KKMManager.ShortAddress; }
        }

        public string OFDType
        {
            get { return fiscalizationManager.KKMManager.OFDType; }
        }

        /// <summary>
        /// Stores the shared manager as given, without validation.
        /// </summary>
        public InfoDriverPart(FiscalizationManager fiscalizationManager)
        {
            this.fiscalizationManager = fiscalizationManager;
        }
    }
}
