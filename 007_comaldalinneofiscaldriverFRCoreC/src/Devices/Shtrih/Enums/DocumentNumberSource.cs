namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    /// Источник номера чека: операционный регистр или счетчик документов фискализации
    /// </summary>
    public enum DocumentNumberSource
    {
        REGISTER,
        COUNTER
    }
}
