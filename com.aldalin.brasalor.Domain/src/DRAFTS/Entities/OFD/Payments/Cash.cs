namespace com.aldalin.brasalor.Domain.DRAFTS.Entities.OFD.Payments {
    /// <summary>
    /// Наличный вид оплаты
    /// </summary>
    public class Cash : AbstractPayment {

    }
}
