using System;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.XmlContainers
{
    /// <summary>
    /// Подписанный документ в формате XML
    /// </summary>
    public abstract class SignedXmlDocument : XmlContainer, ISignedDocument
    {
        /// <summary>
        /// Конструктор обьекта подписанного XML документа
        /// </summary>
        /// <param name="signedXmlRequest">Тело подписанного XML документа</param>
        protected SignedXmlDocument(string signedXmlRequest) : base(signedXmlRequest)
        {
        }

        /// <summary>
        /// Возвращает подписанный документ
        /// </summary>
        public string GetSignedDocument()
        {
            return ToXmlString();
        }

        /// <summary>
        /// Возвращает исходный документ
        /// </summary>
        public string GetOriginalDocument()
        {
            return ToXmlString();
        }

        /// <summary>
        /// Получает сертификат подписи документа.
        /// </summary>
        public X509Certificate2 ExtractSignatureCertificate()
        {
            try
            {
                var bytes = CertificateAsBytes();
                return bytes.IsEmpty() ? null : new X509Certificate2(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Получает контекстную дату-время печати или подписи документа.
        /// </summary>
        public DateTime? GetSignatureDateTimeContext()
        {
           return SigninigDateTime();
        }

        /// <summary>
        /// Извлекает из XML документа сертификат в виде массива байт
        /// </summary>
        /// <returns>Массив байт сертификата</returns>
        public byte[] CertificateAsBytes()
        {
            if (xmlDocument == null)
                return null;

            var lst = xmlDocument.GetElementsByTagName("X509Certificate", "http://www.w3.org/2000/09/xmldsig#");

            return lst.IsEmpty() ? null : Convert.FromBase64String(lst[0].InnerText);
        }

        /// <summary>
        /// Возвращает время подписания
        /// </summary>
        public abstract DateTime? SigninigDateTime();
    }
}
