using System;
using System.Security.Cryptography.X509Certificates;

namespace com.aldalin.brasalor.CryptoCore.XmlContainers
{
    /// <summary>
    /// Интерфейс, описывающий контейнер, который содержит исходный документ и подпись к нему
    /// </summary>
    public interface ISignedDocument
    {
        string GetSignedDocument();
        string GetOriginalDocument();
        X509Certificate2 ExtractSignatureCertificate();
        Nullable<DateTime> GetSignatureDateTimeContext();
    }
}
