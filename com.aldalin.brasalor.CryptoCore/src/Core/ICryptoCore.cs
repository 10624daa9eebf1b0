/*
 * Declares the operations a crypto core exposes. These are building an e-document string from
 * content bytes and a file name, and creating a key from a prekey. They also include checking
 * e-documents or signed containers against acceptable codes, and verifying XML and keys.
 */
using com.aldalin.brasalor.CryptoCore.EDocument.Checker;
using com.aldalin.brasalor.CryptoCore.Keys;
using com.aldalin.brasalor.CryptoCore.Providers;
using com.aldalin.brasalor.CryptoCore.XmlContainers;
using com.aldalin.brasalor.Domain;
using System;

namespace com.aldalin.brasalor.CryptoCore.Core
{
    public interface ICryptoCore
    {
        ICryptoProvider CryptoProvider { get; }

        string CreateEDocument(Byte[] contentData, string fileName);

        string CreateNewKey(string prekey);

        SignatureCheckingResult CheckEDocument(string eDocument, int[] acceptableCodes);

        SignatureCheckingResult CheckSignedContainer(ISignedDocument container, int[] acceptableCodes);

        RequestResult VerifyXml(string xml);

        KeyVerificationResult VerifyKey(String key);
    }
}
