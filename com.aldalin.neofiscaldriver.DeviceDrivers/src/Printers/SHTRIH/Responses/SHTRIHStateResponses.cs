/*
 * Holds decoded replies from the cash register as plain data: the state flag set, font metrics,
 * the device description, and the short and full state. No class has logic apart from
 * BillOperationsCount, which joins its two count bytes. ParseFRStateFlags fills the flag object.
 * The adapter reads the short state's flags and sub-mode text to derive its readiness properties.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Helpers;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.SHTRIH.Responses
{
    public class SHTRIHFRStateFlags
    {
        public bool OperationLogRoll { get; set; }
        /// <summary>
        /// In the adapter, PaperNearEnd is the inverse of this flag.
        /// </summary>
        public bool CheckTapeRoll { get; set; }
        public bool DecimalPointPosition { get; set; }
        /// <summary>
        /// PaperOut in the adapter is true when OpticalSensorCheckRoll is false.
        /// </summary>
        public bool OpticalSensorLogRoll { get; set; }
        public bool OpticalSensorCheckRoll { get; set; }
        public bool LeverThermalControlTape { get; set; }
        /// <summary>
        /// The adapter's PaperFixated is read straight from LeverThermalCheckTape.
        /// </summary>
        public bool LeverThermalCheckTape { get; set; }
        /// <summary>
        /// CoverOpen and CashDrawerOpen in the adapter come directly from CaseCover and MoneyBox.
        /// </summary>
        public bool CaseCover { get; set; }
        public bool MoneyBox { get; set; }
        public bool IncreasedAccuracyCount { get; set; }
    }

    public class SHTRIHFontSettings
    {
        /// <summary>
        /// The adapter copies the width and both character sizes into its FontSettings.
        /// TotalFontsCount is not passed on.
        /// </summary>
        public ushort PrintableAreaWidth { get; set; }
        public byte CharacterWidth { get; set; }
        public byte CharacterHeight { get; set; }
        public byte TotalFontsCount { get; set; }
    }

    public class SHTRIHDeviceType
    {
        public string DeviceType { get; set; }
        public string DeviceSubType { get; set; }
        public byte ProtocolVersion { get; set; }
        public byte ProtocolSublVersion { get; set; }
        public string Model { get; set; }
        public string Language { get; set; }
        public string DeviceName { get; set; }
    }

    public class SHTRIHShortState
    {
        public short BillOperationsCount
        {
            // Combines the high and low bytes, so HB 1 and LB 44 give 300.
            get { return (short)(BillOperationsCountHB * 256 + BillOperationsCountLB); }
        }

        public byte OperatorNumber { get; set; }
        public SHTRIHFRStateFlags FRStateFlags { get; set; }
        public string FRMode { get; set; }
        /// <summary>
        /// The adapter's IsPrinting compares this against the exact text ParseFRSubMode yields for
        /// sub-mode 5. Any other wording here makes IsPrinting false.
        /// </summary>
        public string FRSubMode { get; set; }
        public byte BillOperationsCountLB { get; set; }
        public byte BillOperationsCountHB { get; set; }
        public byte BatteryVoltage { get; set; }
        public byte PowerSupplyVoltage { get; set; }
        public byte FPErrorCode { get; set; }
        public byte EKLZErrorCode { get; set; }
        public byte[] ReservedBytes { get; set; }
    }

    public class SHTRIHFullState
    {
        public byte OperatorNumber { get; set; }

        public string FRProgramVersion { get; set; }
        public short FRAssembly { get; set; }
        public DateTime FRProgramDate { get; set; }
        public int NumberInHall { get; set; }
        public short DocumentNumber { get; set; }
        public SHTRIHFRStateFlags FRStateFlags { get; set; }
        public string FRMode { get; set; }
        public string FRSubMode { get; set; }
        public byte FRPort { get; set; }

        public string FPProgramVersion { get; set; }
        public short FPAssembly { get; set; }
        public DateTime FPProgramDate { get; set; }

        public DateTime CurrentDate { get; set; }
        public TimeSpan CurrentTime { get; set; }
        public byte FPFlags { get; set; }

        public int FactoryNumber { get; set; }
        public short LastClosedWorksession { get; set; }
        public short FPFreeCountRecords { get; set; }
        public byte RegistrationCount { get; set; }
        public byte RemainingRegistrationCount { get; set; }
        /// <summary>
        /// This can be null, because ReadINN yields null when all six INN bytes are 0xFF.
        /// </summary>
        public string INN { get; set; }
    }
}
