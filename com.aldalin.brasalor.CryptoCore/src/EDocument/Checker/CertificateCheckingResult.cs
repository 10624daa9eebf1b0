/*
 * Holds the four certificate check outcomes. Each starts as NOT_DEFINED with code 0 and an empty
 * message, so a field that is never overwritten keeps the aggregate status at NOT_DEFINED unless
 * some item has FAILED.
 */
namespace com.aldalin.brasalor.CryptoCore.EDocument.Checker
{
    public class CertificateCheckingResult
    {
        public ItemCheckingResult IssuerValid { get; set; }
        public ItemCheckingResult AuthorityValid { get; set; }
        public ItemCheckingResult ExpirationValid { get; set; }
        public ItemCheckingResult RevocationValid { get; set; }

        public CertificateCheckingResult()
        {
            IssuerValid = new ItemCheckingResult("NOT_DEFINED");
            AuthorityValid = new ItemCheckingResult("NOT_DEFINED");
            ExpirationValid = new ItemCheckingResult("NOT_DEFINED");
            RevocationValid = new ItemCheckingResult("NOT_DEFINED");
        }
    }
}
