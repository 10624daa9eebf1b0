namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Payments {
    /// <summary>
    /// Безналичная(кредитная) вид оплаты
    /// </summary>
    public class Credit : AbstractPayment {        
    }
}
