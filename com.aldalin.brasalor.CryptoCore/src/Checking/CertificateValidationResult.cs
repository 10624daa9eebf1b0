/*
 * Holds the outcome of a certificate check as a numeric code from MessageCodesRepository plus an
 * optional text message.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.Checking
{
    public class CertificateValidationResult
    {
        public CertificateValidationResult()
        {
            ErrorCode = MessageCodesRepository.EmptyMessage;
            Message = null;
        }

        public CertificateValidationResult(int errorCode)
        {
            ErrorCode = errorCode;
        }

        public CertificateValidationResult(string message)
        {
            Message = message;
            ErrorCode = MessageCodesRepository.EmptyMessage;
        }

        public int ErrorCode { get; private set; }


        public string Message { get; private set; }

        public bool CertificateValid
        {
            // Valid only with code 0 (EmptyMessage) and an empty Message; note that the int
            // constructor leaves Message null.
            get { return ErrorCode == 0 && Message.IsEmpty(); }
        }
    }
}
