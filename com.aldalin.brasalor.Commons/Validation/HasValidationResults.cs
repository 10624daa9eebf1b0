using System.Globalization;
using com.aldalin.brasalor.Commons.Validation.Exceptions;

namespace com.aldalin.brasalor.Commons.Validation
{
    /// <summary>Base of validators: each failure is reported by Return, which throws it with its code.</summary>
    public abstract class HasValidationResults
    {
        protected void Return(string message)
        {
            Return(0, null, message);
        }

        protected void Return(int code, string message)
        {
            Return(code, null, message);
        }

        /// <summary>Reports a failure with the result object that explains it (kept as Context).</summary>
        protected void Return(int code, object result, string message)
        {
            throw new ValidationException(code, message, result);
        }
    }

    public static class ValidationCodeExtensions
    {
        /// <summary>A validation code as the three-digit result code of a request (37 gives "037").</summary>
        public static string TransformToRequestResultCode(this int code)
        {
            return code.ToString("000", CultureInfo.InvariantCulture);
        }
    }
}
