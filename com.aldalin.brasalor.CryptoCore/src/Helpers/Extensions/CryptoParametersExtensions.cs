/*
 * Reports whether either CSP sign or verify flag is set, and returns the PIN ending in a NUL
 * character: "1234" becomes "1234\0", and an already terminated PIN comes back unchanged.
 */
using com.aldalin.brasalor.CryptoCore.Principal;

namespace com.aldalin.brasalor.CryptoCore.Helpers.Extensions
{
    static class CryptoParametersExtensions
    {
        public static bool IsNeedUseRealInstance(this CryptoParameters source)
        {
            return source.UseCSPToSignData || source.UseCSPToVerifyData;
        }

        public static string NormalizePassword(this CryptoParameters source)
        {
            return source.DefaultPIN.EndsWith("\0") ? source.DefaultPIN : source.DefaultPIN+ "\0";
        }
    }
}
