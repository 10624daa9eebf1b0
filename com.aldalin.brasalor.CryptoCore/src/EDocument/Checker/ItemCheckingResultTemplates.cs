/*
 * Shared ready-made results for chain building. Their properties are settable and SignatureChecker
 * assigns one instance to several fields, so changing any property changes it everywhere that
 * instance is used.
 */
namespace com.aldalin.brasalor.CryptoCore.EDocument.Checker
{
    public class ItemCheckingResultTemplates
    {
        public static readonly ItemCheckingResult
            X509ChainBuildFailed = new ItemCheckingResult("FAILED", MessageCodesRepository.X509ChainBuildFailed,
                "Не удалось провести проверку сертификата.\r\nВозможно, необходимый криптопровайдер отсутствует в системе");
        public static readonly ItemCheckingResult X509ChainBuildSuccess = new ItemCheckingResult("OK");
    }
}
