/*
 * String status values shared by all check results, compared elsewhere by exact, case-sensitive
 * string equality.
 */
using System;

namespace com.aldalin.brasalor.CryptoCore.EDocument.Checker
{
    [Serializable]
    public class StatusCodes
    {
        public const string OK = "OK";
        public const string WARNING = "WARNING";
        public const string FAILED = "FAILED";
        public const string NOT_DEFINED = "NOT_DEFINED";
    }
}
