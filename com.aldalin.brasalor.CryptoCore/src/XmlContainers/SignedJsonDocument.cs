using System;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using Newtonsoft.Json.Linq;

namespace com.aldalin.brasalor.CryptoCore.XmlContainers
{
    /// <summary>
    /// Модель, описывающая Json-документ с подписью
    /// </summary>
    public class SignedJsonDocument : ISignedDocument
    {
        /// <summary>
        /// Возвращает или задает значение, содержащее исходный документ
        /// </summary>
        public string OriginalJsonDocument { get; set; }

        /// <summary>
        /// Возвращает или задает значение, содержащее значение подписи документа
        /// </summary>
        public string SignatureValue { get; set; }

        /// <summary>
        /// Возвращает или задает значение, содержащее сертификат подписи
        /// </summary>
        public X509Certificate2 SignatureCertificate { get; set; }

        /// <summary>
        /// Возвращает подписанный документ
        /// </summary>
        public string GetSignedDocument()
        {
            return SignatureValue;
        }

        /// <summary>
        /// Возвращает исходный документ
        /// </summary>
        public string GetOriginalDocument()
        {
            return OriginalJsonDocument;
        }

        /// <summary>
        /// Получает сертификат подписи документа.
        /// </summary>
        public X509Certificate2 ExtractSignatureCertificate()
        {
            return SignatureCertificate;
        }

        public DateTime? GetSignatureDateTimeContext()
        {
            try
            {
                return GetSigningDateTime(OriginalJsonDocument);
            }
            catch (Exception ex)
            {
                Commons.Logging.Log.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// Преобразует Json строку в обьект JObject,
        /// в котором ищет поле SigningDateTime
        /// и разбирает его значение как дату-время
        /// </summary>
        private static DateTime GetSigningDateTime(string jsonDocument)
        {
            var jObject = JObject.Parse(jsonDocument);
            var date = jObject.GetValue("SigningDateTime").ToObject<string>();
            return date.ParseDateTime("dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz");
        }

    }
}
