/*
 * Collects the XML element and root names used by the request classes. The values are const so
 * they can appear in XmlElement and XmlRoot attributes. Changing one renames that element on the
 * wire for every class that uses it.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Constants
{
    public class OperationStrings
    {
        public const String ProtocolDescriptor = "protocol-descriptor";

        public const String WorkSessionNumber = "WorkSessionNumber";

        public const String ClientSystemGUID = "ClientSystemGUID";

        public const String Tag = "Tag";

        public const String DocumentNumber = "DocumentNumber";

        /// <summary>
        /// Element for the operation time, shared by the operation requests and the X-report
        /// request.
        /// </summary>
        public const String OperationDateTime = "OperationDateTime";

        public const String Amount = "Amount";

        public const String ClosingDateTime = "ClosingDateTime";

        public const String WithdrawCash = "WithdrawCash";

        public const String SigningDateTime = "SigningDateTime";

        public const String IsPrinterAvailable = "IsPrinterAvailable";

        /// <summary>
        /// Element for the cash-desk code carried by most request types.
        /// </summary>
        public const String KKMCashDeskCode = "KKMCashDeskCode";

        /// <summary>
        /// Element for the token carried by the perform and confirm initialization requests.
        /// </summary>
        public const String InitializationToken = "InitializationToken";

        public const String HardwareFootprint = "HardwareFootprint";

        public const String StartDateTime = "StartDateTime";

        public const String EndDateTime = "EndDateTime";

        #region Requests

        /// <summary>
        /// Root element names for each request type, matched by the XmlRoot attribute on the class
        /// of the same name.
        /// </summary>
        public const String IncomeOperationRequest = "IncomeOperationRequest";

        public const String OutgoingOperationRequest = "OutgoingOperationRequest";

        public const String ReversingIncomeOperationRequest = "ReversingIncomeOperationRequest";

        public const String ReversingOutgoingOperationRequest = "ReversingOutgoingOperationRequest";

        public const String ServiceIncomeOperationRequest = "ServiceIncomeOperationRequest";

        public const String ServiceOutgoingOperationRequest = "ServiceOutgoingOperationRequest";

        public const String WorkSessionClosingRequest = "WorkSessionClosingRequest";

        public const String PerformInitializationRequest = "PerformInitializationRequest";

        public const String ConfirmInitializationRequest = "ConfirmInitializationRequest";

        public const String ExtendedDocumentCopyRequest = "ExtendedDocumentCopyRequest";

        public const String SettingsRequest = "SettingsRequest";

        public const String XReportRequest = "XReportRequest";

        public const String ZReportRequest = "ZReportRequest";

        /// <summary>
        /// From here on the names are element names again, though they sit inside the Requests
        /// region.
        /// </summary>
        public const String BillContent = "BillContent";

        public const String BillMetaData = "BillMetaData";

        public const String BillContentWidth = "BillContentWidth";

        public const String DocumentLanguage = "DocumentLanguage";

        public const String ContextCashier = "ContextCashier";

        public const String Sum = "Sum";

        public const String CorrectionSum = "CorrectionSum";

        public const String CurrentFee = "CurrentFee";

        public const String IsOrder = "IsOrder";

        /// <summary>
        /// Element names for commodity item fields. Quantity carries thousandths and ExciseStamp
        /// carries Base64 text, as converted in CommodityItem.
        /// </summary>
        public const String Code = "Code";

        public const String Quantity = "Quantity";

        public const String Price = "Price";

        public const String ExciseStamp = "ExciseStamp";

        public const String TaxType = "TaxType";

        public const String TaxationType = "TaxationType";

        public const String Percent = "Percent";

        public const String IsInTotalSum = "IsInTotalSum";

        /// <summary>
        /// Used for the cash taken and the change given on complex operation requests.
        /// </summary>
        public const String TakenAmount = "TakenAmount";

        public const String ChangeAmount = "ChangeAmount";

        public const String SendContextDataRequest = "SendContextDataRequest";

        public const String SynchronizeSettingsStateRequest = "SynchronizeSettingsStateRequest";

        /// <summary>
        /// Element holding the polymorphic context data of SendContextDataRequest.
        /// </summary>
        public const String ContextData = "ContextData";

        /// <summary>
        /// Bound to the property named Hash on SynchronizeSettingsStateRequest, so the element name
        /// and the property name differ.
        /// </summary>
        public const String SettingsHash = "SettingsHash";

        /// <summary>
        /// Element for the optional revision number of PerformInitializationRequest.
        /// </summary>
        public const String Revision = "Revision";

         #endregion
    }
}
