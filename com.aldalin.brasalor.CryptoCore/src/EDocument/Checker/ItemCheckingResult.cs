/*
 * Carries one check outcome: a status string from StatusCodes, a numeric code from
 * MessageCodesRepository and a message. The constructors default to NOT_DEFINED, code 0 and an
 * empty message.
 */
using System;

namespace com.aldalin.brasalor.CryptoCore.EDocument.Checker
{
    [Serializable]
    public class ItemCheckingResult
    {
        public string Status { get; set;}
        public int MessageCode { get; set; }
        public string Message { get; set; }

        public ItemCheckingResult()
            : this(StatusCodes.NOT_DEFINED)
        {
        }

        public ItemCheckingResult(string status)
            : this(status, 0, string.Empty)
        {
        }

        public ItemCheckingResult(string status, int messageCode, string message)
        {
            Status = status;
            MessageCode = messageCode;
            Message = message;
        }

        public bool IsNoError()
        {
            return Status == StatusCodes.OK;
        }

        public override string ToString()
        {
            // Only OK prints as plain "OK"; WARNING and every other status print the message
            // followed by the bracketed code, so a code 51 warning ends in [51].
            return IsNoError() ? "OK" : string.Format("{0} [{1}]", Message, MessageCode);
        }
    }
}
