/*
 * Tax type codes; VAT is the only member, with code 100.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes
{
    public enum TaxType : int
    {
        VAT = 100
    }
}
