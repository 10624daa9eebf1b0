/*
 * Tells whether an algorithm identifier belongs to a fixed list of object identifiers.
 */
using System;
using System.Linq;
using System.Security.Cryptography;

namespace com.aldalin.brasalor.CryptoCore.Checking
{
    public static class GostAlgorithms
    {
        private static readonly Oid[] algorithms = new[] {
            new Oid("1.2.643.2.2.19"),
            new Oid("1.2.643.2.2.3"),
            new Oid("1.2.643.7.1.1.1.2"),
            new Oid("1.2.643.7.1.1.3.3"),
            new Oid("1.3.6.1.4.1.6801.1.5.13"),
            new Oid("1.3.6.1.4.1.6801.1.5.9"),
            new Oid("1.3.6.1.4.1.6801.1.5.8"),
            new Oid("1.3.6.1.4.1.6801.1.5.14"),
            new Oid("1.3.6.1.4.1.6801.1.5.15"),
            new Oid("1.3.6.1.4.1.6801.1.5.10"),
            new Oid("1.3.6.1.4.1.6801.1.5.11"),
            new Oid("1.3.6.1.4.1.6801.1.2.2"),
            new Oid("1.2.398.3.10.1.1.1.2")
        };

        /// <summary>
        /// Compares only the dotted Value strings with exact, case-sensitive equality, ignoring
        /// friendly names; a null argument throws NullReferenceException.
        /// </summary>
        public static bool IsGostAlgorithm(Oid algorithmOid)
        {
            return algorithms.Any(t => t.Value.Equals(algorithmOid.Value));
        }
    }
}
