namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Payments {
    /// <summary>
    /// Внутреняя оплата(вычитание из остатка)
    /// </summary>
    public class Tare : AbstractPayment {        
    }
}
