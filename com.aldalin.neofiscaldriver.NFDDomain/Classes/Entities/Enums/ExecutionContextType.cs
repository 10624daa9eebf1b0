namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums
{
    /// <summary>
    /// Вид операции, контекст которой сохранен (хранится по имени в ExecutionContext.Type).
    /// Операцию начинают под одним именем, а повторяют под другим: это одни и те же значения.
    /// </summary>
    public enum ExecutionContextType
    {
        None,
        DOCUMENT_CLOSE_TICKET,
        MONEY_PLACEMENT_REGISTER_TICKET,
        Z_REPORT,

        MONEY_PLACEMENT = MONEY_PLACEMENT_REGISTER_TICKET,
        ZReport = Z_REPORT
    }
}
