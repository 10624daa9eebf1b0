namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts
{
    /// <summary>
    /// Содержимое чека, передаваемое в ОФД и печатаемое в копии
    /// </summary>
    public class BillData
    {
        public string Content { get; set; }

        public string MetaData { get; set; }

        public int BillWidth { get; set; }

        public string DocumentLanguage { get; set; }
    }
}
