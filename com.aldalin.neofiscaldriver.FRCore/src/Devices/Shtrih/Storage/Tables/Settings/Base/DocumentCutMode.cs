namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base
{
    /// <summary>
    /// Document cut mode values with explicit int codes 0 (Disabled), 1 (Full) and 2 (Partial).
    /// </summary>
    public enum DocumentCutMode : int
    {
        Disabled = 0,
        Full = 1,
        Partial = 2
    }
}
