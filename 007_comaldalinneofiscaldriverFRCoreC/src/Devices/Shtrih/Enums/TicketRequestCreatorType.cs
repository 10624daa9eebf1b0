namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    /// Способ составления фискальных реквизитов чека (PrimaryTicketRequestCreator / SecondaryTicketRequestCreator)
    /// </summary>
    public enum TicketRequestCreatorType
    {
        PRIMARY,
        SECONDARY
    }
}
