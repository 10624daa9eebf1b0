/*
 * Mutable settings holder for printing a document's QR code: error-correction level, scale and
 * fill factor of the graphic area.
 */
using com.aldalin.neofiscaldriver.DeviceDrivers.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.DataExtractors.Configuration
{
    /// <summary>
    /// Печать QR-кода документа
    /// </summary>
    public class QRCodeConfiguration
    {
        public QRCodeECCLevel ECCLevel { get; set; }

        public QRCodeScale Scale { get; set; }

        /// <summary>
        /// No range check is applied here; an unset value is 0.
        /// </summary>
        public float GraphicAreaFillFactor { get; set; }
    }
}
