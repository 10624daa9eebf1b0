namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums
{
    /// <summary>
    /// Режим работы ККМ с ОФД (хранится по имени в KKMInfo.Mode)
    /// </summary>
    public enum Mode
    {
        ONLINE,
        OFFLINE,
        SERVER_BLOCKED,
        USER_BLOCKED,
        Blocked
    }
}
