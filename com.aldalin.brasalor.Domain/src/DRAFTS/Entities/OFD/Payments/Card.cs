namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Payments {
    /// <summary>
    /// Оплата картой - безналичный тип оплаты 
    /// </summary>
    public class Card : AbstractPayment {
    }
}
