/*
 * Gathers the signature check and the four certificate checks into one serializable result. It
 * derives an aggregate status and the list of message codes, and renders the items as plain text
 * or as an HTML list. CorrectWithAcceptableCodes lets a caller turn accepted failures into OK
 * after checking, and IsNotAcceptable tests the codes against an accepted list.
 */
using System;
using System.Linq;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Localization.Extensions;

namespace com.aldalin.brasalor.CryptoCore.EDocument.Checker
{
    [Serializable]
    public class SignatureCheckingResult
    {
        public ItemCheckingResult SignatureValid { get; set; }
        public ItemCheckingResult CertificateIssuerValid { get; set; }
        public ItemCheckingResult CertificateAuthorityValid { get; set; }
        public ItemCheckingResult CertificateExpirationValid { get; set; }
        public ItemCheckingResult CertificateRevocationValid { get; set; }

        public int[] MessageCodes
        {
            // Codes follow the order of CheckingResults, one per item, with 0 for items that carry
            // no code, such as OK results.
            get { return CheckingResults.Select(x => x.MessageCode).ToArray(); }
        }

        public ItemCheckingResult[] CheckingResults
        {
            // A new array is built on every read, so replacing an element in it does not change
            // the properties.
            get { return new[] { SignatureValid, CertificateIssuerValid, CertificateAuthorityValid, CertificateExpirationValid, CertificateRevocationValid}; }
        }

        public string Status
        {
            get
            {
                // Precedence runs FAILED, then NOT_DEFINED, then WARNING, then OK; for example,
                // statuses OK, WARNING, OK, OK, OK give WARNING, while OK, WARNING, NOT_DEFINED,
                // OK, OK give NOT_DEFINED.
                if(CheckingResults.Any(x => x.Status.Equals(StatusCodes.FAILED)))                
                    return StatusCodes.FAILED;
                if(CheckingResults.Any(x => x.Status.Equals(StatusCodes.NOT_DEFINED)))
                    return StatusCodes.NOT_DEFINED;
                if(CheckingResults.Any(x => x.Status.Equals(StatusCodes.WARNING)))
                    return StatusCodes.WARNING;                
                if(CheckingResults.All(x => x.Status.Equals(StatusCodes.OK)))
                    return StatusCodes.OK;                
                // Reached only when some item carries a status string outside the four known
                // constants.
                return StatusCodes.NOT_DEFINED;
            }
        }

        public SignatureCheckingResult()
        {
            SignatureValid = new ItemCheckingResult(StatusCodes.NOT_DEFINED);
            CertificateIssuerValid = new ItemCheckingResult(StatusCodes.NOT_DEFINED);
            CertificateAuthorityValid = new ItemCheckingResult(StatusCodes.NOT_DEFINED);
            CertificateExpirationValid = new ItemCheckingResult(StatusCodes.NOT_DEFINED);
            CertificateRevocationValid = new ItemCheckingResult(StatusCodes.NOT_DEFINED);
        }

        public SignatureCheckingResult CorrectWithAcceptableCodes(int[] acceptableCodes)
        {
            // An OK aggregate is returned untouched. Otherwise each item whose code is acceptable
            // is replaced by a fresh OK item with code 0 and an empty message, and the same
            // instance is returned.
            if(Status != StatusCodes.OK)
            {
                // Items with code 0, including untouched NOT_DEFINED ones, also become OK when 0
                // is listed as acceptable.
                if(SignatureValid.MessageCode.In(acceptableCodes))
                {
                    SignatureValid = new ItemCheckingResult(StatusCodes.OK);
                }               
                if(CertificateIssuerValid.MessageCode.In(acceptableCodes))
                {
                    CertificateIssuerValid = new ItemCheckingResult(StatusCodes.OK);
                }
                if(CertificateAuthorityValid.MessageCode.In(acceptableCodes))
                {
                    CertificateAuthorityValid = new ItemCheckingResult(StatusCodes.OK);
                }
                if(CertificateExpirationValid.MessageCode.In(acceptableCodes))
                {
                    CertificateExpirationValid = new ItemCheckingResult(StatusCodes.OK);
                }
                if(CertificateRevocationValid.MessageCode.In(acceptableCodes))
                {
                    CertificateRevocationValid = new ItemCheckingResult(StatusCodes.OK);
                }
            }
            return this;
        }

        public override string ToString()
        {
            // Each item prints through ItemCheckingResult.ToString, so OK items appear as "OK" and
            // others as their message with the bracketed code.
            return "Подпись документа: " + SignatureValid + "\r\n" +
                   "Издатель сертификата: " + CertificateIssuerValid + "\r\n" +
                   "Права пользования: " + CertificateAuthorityValid + "\r\n" +
                   "Срок действия: " + CertificateExpirationValid + "\r\n" +
                   "Отозванность сертификата: " + CertificateRevocationValid;
        }

        public string ToStringHTML()
        {
            // Only the labels pass through Localize; each item's text is inserted exactly as its
            // ToString produces it.
            return new StringBuilder()
                .Append("<ul>")
                .Append(string.Format("<li>{0}: {1}</li>", "Подпись документа".Localize(), SignatureValid))
                .Append(string.Format("<li>{0}: {1}</li>", "Издатель сертификата".Localize(), CertificateIssuerValid))
                .Append(string.Format("<li>{0}: {1}</li>", "Права пользования".Localize(), CertificateAuthorityValid))
                .Append(string.Format("<li>{0}: {1}</li>", "Срок действия".Localize(), CertificateExpirationValid))
                .Append(string.Format("<li>{0}: {1}</li>", "Отозванность сертификата".Localize(), CertificateRevocationValid))
                .Append("</ul>")
                .ToString();
        }
    }

    public static class SignatureCheckingResultExtensions
    {
        public static bool IsNotAcceptable(this SignatureCheckingResult source, params int[] acceptableCodes)
        {
            // True when at least one item's code lies outside acceptableCodes; codes are compared
            // whatever the item's status.
            return source.MessageCodes.Any(code => code.NotIn(acceptableCodes));
        }
    }
}
