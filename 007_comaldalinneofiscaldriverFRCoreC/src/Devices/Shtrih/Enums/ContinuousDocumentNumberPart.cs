namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    /// Составляющие непрерывного номера документа
    /// </summary>
    public enum ContinuousDocumentNumberPart
    {
        CUSTOM_DOCUMENT_NUMBER,
        X_REPORT_NUMBER,
        Z_REPORT_NUMBER,
        DOCUMENT_NUMBER
    }
}
