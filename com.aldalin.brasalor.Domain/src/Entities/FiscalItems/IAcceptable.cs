using com.aldalin.brasalor.Domain.DRAFTS.Entities;
using com.aldalin.brasalor.Domain.Entities.Clients.Structure;

namespace com.aldalin.brasalor.Domain.Entities.FiscalItems
{
    /// <summary>
    /// Представляет сущность которая может подтверждать выполнение операции. 
    /// Касса, окно кассы (кассовый аппарат), кассир.
    /// </summary>
    public interface IAcceptable
    {
        int Id { get; set; }

        bool IsAccepted { get; set; }

        CashierWindow CashierWindow { get; set; }

        Cashier Cashier { get; set; }
    }
}
