/*
 * Collects the string constants used as XML root and element names by the request classes, so
 * XmlRoot and XmlElement arguments share one spelling. Because each value is const, it is compiled
 * into every attribute that uses it.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Constants {
    /// <summary>
    /// Changing a value here renames the matching root or element in every serialized request, so
    /// both sides of the exchange must agree on it.
    /// </summary>
    public class OperationStrings {
        /* Commons */

        public const string ProtocolDescriptor = "protocol-descriptor";
        /// <summary>
        /// Element name of ZReportRequest.WorkSessionNumber.
        /// </summary>
        public const string WorkSessionNumber = "WorkSessionNumber";
        public const string ClientSystemGUID = "ClientSystemGUID";
        public const string Tag = "Tag";
        public const string DocumentNumber = "DocumentNumber";

        /* Time */

        public const string OperationDateTime = "OperationDateTime";
        public const string Amount = "Amount";
        /// <summary>
        /// ClosingDateTime and WithdrawCash name elements of WorkSessionClosingRequest.
        /// SigningDateTime names the signing time element carried by the session, report,
        /// initialization, context data, document copy and settings requests.
        /// </summary>
        public const string ClosingDateTime = "ClosingDateTime";
        public const string WithdrawCash = "WithdrawCash";
        public const string SigningDateTime = "SigningDateTime";

        /* Initialization */

        public const string IsPrinterAvailable = "IsPrinterAvailable";
        /// <summary>
        /// KKMCashDeskCode identifies the cash desk. InitializationToken and HardwareFootprint are
        /// elements of the initialization requests.
        /// </summary>
        public const string KKMCashDeskCode = "KKMCashDeskCode";
        public const string InitializationToken = "InitializationToken";
        public const string HardwareFootprint = "HardwareFootprint";
        public const string StartDateTime = "StartDateTime";
        public const string EndDateTime = "EndDateTime";

        /* Operations */
        public const string IncomeOperationRequest = "IncomeOperationRequest";
        public const string OutgoingOperationRequest = "OutgoingOperationRequest";
        /// <summary>
        /// Used as the XML roots of ReversingIncomeOperationRequest and
        /// ReversingOutgoingOperationRequest.
        /// </summary>
        public const string ReversingIncomeOperationRequest = "ReversingIncomeOperationRequest";
        public const string ReversingOutgoingOperationRequest = "ReversingOutgoingOperationRequest";

        /* Service Operations */
        public const string ServiceIncomeOperationRequest = "ServiceIncomeOperationRequest";
        public const string ServiceOutgoingOperationRequest = "ServiceOutgoingOperationRequest";

        /// <summary>
        /// XML roots of the session closing request and the two initialization requests.
        /// </summary>
        public const string WorkSessionClosingRequest = "WorkSessionClosingRequest";
        public const string PerformInitializationRequest = "PerformInitializationRequest";
        public const string ConfirmInitializationRequest = "ConfirmInitializationRequest";

        public const string ExtendedDocumentCopyRequest = "ExtendedDocumentCopyRequest";


        public const string SettingsRequest = "SettingsRequest";

        /* Reports */
        public const string XReportRequest = "XReportRequest";
        /// <summary>
        /// XReportRequest and ZReportRequest are root names. BillContentWidth and DocumentLanguage
        /// are element names used inside requests.
        /// </summary>
        public const string ZReportRequest = "ZReportRequest";
        public const string BillContent = "BillContent";
        public const string BillMetaData = "BillMetaData";
        public const string BillContentWidth = "BillContentWidth";
        public const string DocumentLanguage = "DocumentLanguage";

        /* Io commons */

        public const string ContextCashier = "ContextCashier";
        public const string Sum = "Sum";
        public const string CorrectionSum = "CorrectionSum";
        public const string CurrentFee = "CurrentFee";
        public const string IsOrder = "IsOrder";

        /* Io item */
        public const string Code = "Code";
        public const string Quantity = "Quantity";
        public const string Price = "Price";
        public const string ExciseStamp = "ExciseStamp";
        public const string TaxType = "TaxType";
        public const string TaxationType = "TaxationType";
        public const string Percent = "Percent";
        public const string IsInTotalSum = "IsInTotalSum";

        /* Payments */
        public const string TakenAmount = "TakenAmount";
        public const string ChangeAmount = "ChangeAmount";

        public const string SendContextDataRequest = "SendContextDataRequest";
        /// <summary>
        /// Root names of the context data and settings synchronization requests.
        /// </summary>
        public const string SynchronizeSettingsStateRequest = "SynchronizeSettingsStateRequest";

        public const string ContextData = "ContextData";
        /// <summary>
        /// Element name for SynchronizeSettingsStateRequest.Hash, so the property name and the
        /// element name differ.
        /// </summary>
        public const string SettingsHash = "SettingsHash";
        /// <summary>
        /// Element name of PerformInitializationRequest.Revision.
        /// </summary>
        public const string Revision = "Revision";
    }
}
