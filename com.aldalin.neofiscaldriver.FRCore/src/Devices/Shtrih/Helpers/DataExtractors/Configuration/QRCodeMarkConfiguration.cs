/*
 * Holds the settings for the QR-code mark printed with a sale: whether it is on, error-correction
 * level, scale, the data parts it carries and two identifying strings.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration
{
    /// <summary>
    /// Печать QR-кода с данными документа для получателя (метка)
    /// </summary>
    public class QRCodeMarkConfiguration
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// SellOperationPromoPrinter passes this, together with Scale, straight to QRCodePrinter.
        /// </summary>
        public QRCodeECCLevel ECCLevel { get; set; }

        public QRCodeScale Scale { get; set; }

        public QRCodeMarkDataPart[] DataParts { get; set; }

        public string MessageVersion { get; set; }

        public string RecepientCode { get; set; }
    }
}
