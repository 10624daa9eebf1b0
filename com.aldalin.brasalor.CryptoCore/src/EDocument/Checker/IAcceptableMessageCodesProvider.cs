/*
 * Supplies the message codes that document checks should treat as acceptable.
 */
namespace com.aldalin.brasalor.CryptoCore.EDocument.Checker
{
    public interface IAcceptableMessageCodesProvider
    {
        int[] GetAcceptableCodes();
    }
}
