/*
 * Drives one ticket through fiscal memory. Open discards earlier state, and Trade and Modifier add
 * message data to the request creator and increment ticket registers. Close builds the operation
 * request, attaches bill data, records an execution context and registers the operation.
 * RepeatClose resumes a close from a saved context and reuses the saved response when there is
 * one. Both close paths end in CloseInternal, which finalizes registers, stores the document
 * number and LastOperation, and clears the creator.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Common.Collections;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.FiscalizationRequestCreators;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using AbstractMessageData = com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base.AbstractMessageData;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts
{
    /// <summary>
    /// Чек в фискальной памяти: данные открытия, позиций и модификаторов накапливаются (и в регистрах чека),
    /// закрытие формирует запрос и регистрирует операцию, аннулирование учитывается в регистрах отмены.
    /// </summary>
    public class TicketDriverPart : AbstractDriverPart
    {
        private DeviceContext DeviceContext { get; }

        private FiscalizationManager FiscalizationManager { get; }

        private RegistersDriverPart RegistersDriverPart { get; }

        /// <summary>
        /// The creator is chosen once in the constructor, and its storage is what MessageStorage
        /// exposes.
        /// </summary>
        private BaseTicketRequestCreator RequestCreator { get; }

        /// <summary>
        /// Assigned by Close and RepeatClose. Cancel leaves it unchanged.
        /// </summary>
        public FiscalizationResult<ExtendedBill> Result { get; private set; }

        /// <summary>
        /// Данные сообщений текущего чека
        /// </summary>
        public ExtendedLinkedList<AbstractTicketMessageData> MessageStorage
        {
            get { return RequestCreator.MessageStorage; }
        }

        public TicketDriverPart(DeviceContext deviceContext, FiscalizationManager fiscalizationManager, RegistersDriverPart registersDriverPart)
        {
            DeviceContext = deviceContext;
            FiscalizationManager = fiscalizationManager;
            RegistersDriverPart = registersDriverPart;
            // Any configured type other than PRIMARY selects the secondary creator.
            RequestCreator = deviceContext.FiscalizationConfiguration.TicketRequestCreatorType == TicketRequestCreatorType.PRIMARY
                ? (BaseTicketRequestCreator) new PrimaryTicketRequestCreator(deviceContext)
                : new SecondaryTicketRequestCreator(deviceContext);
        }

        public void Open(OpenMessageData data)
        {
            // Clearing first drops messages left from an earlier ticket, so they cannot get into
            // this request.
            RequestCreator.Clear();
            RegistersDriverPart.ResetRegisters(RegisterPlace.IN_TICKET);
        }

        public void Trade(TradeMessageData data)
        {
            RequestCreator.Add(data);
            RegistersDriverPart.IncrementTicketRegisters(data);
        }

        public void Modifier(ModifierMessageData data)
        {
            RequestCreator.Add(data);
            RegistersDriverPart.IncrementTicketRegisters(data);
        }

        public void Close(CloseMessageData data)
        {
            // позиции запроса - только данные позиций и модификаторов; данные закрытия хранятся для повтора
            AbstractComplexOperationRequest request = RequestCreator.Create(data);
            // Adding the close data after Create keeps it out of the request but puts it into
            // MessageStorage, which is saved below. RepeatClose requires exactly one
            // CloseMessageData in the saved data, so it must be added once per ticket.
            RequestCreator.Add(data);
            request.OperationDateTime = DateTimeOffset.Now;

            // Bill data is produced before registration and copied into the request. This lets
            // RepeatClose rebuild the same BillData from the saved request alone.
            BillData billData = DeviceContext.BillPrinterHelper.ProvideCommonBillData(request, DeviceContext.Ticket.CloseTicket);
            request.BillContent = billData.Content;
            request.BillMetaData = billData.MetaData;
            request.BillContentWidth = billData.BillWidth;
            request.DocumentLanguage = billData.DocumentLanguage;

            // The execution context is started and given the message data before the operation is
            // sent, so an interrupted close leaves what RepeatClose needs.
            DeviceContext.FiscalMemory.ExecutionContextManager.ExecutionStarted(ExecutionContextType.DOCUMENT_CLOSE_TICKET);
            DeviceContext.FiscalMemory.ExecutionContextManager.SetData(RequestCreator.MessageStorage.Cast<AbstractMessageData>());

            Result = CloseInternal(data, request, billData, () => FiscalizationManager.RegisterOperation(request));
        }

        /// <summary>
        /// If the saved context already has a response, that response becomes Result and the method
        /// returns false; nothing is sent, and registers, LastOperation and the creator are not
        /// touched. Otherwise the saved request is registered again through CloseInternal and the
        /// method returns true.
        /// </summary>
        public bool RepeatClose(ExecutionContextContainer executionContextContainer)
        {
            if (executionContextContainer.Response != null)
            {
                Result = new FiscalizationResult<ExtendedBill>(executionContextContainer.Response);
                return false;
            }

            var request = (AbstractComplexOperationRequest) executionContextContainer.Request;
            // Single throws unless the saved data holds exactly one CloseMessageData.
            var data = executionContextContainer.Data.OfType<CloseMessageData>().Single();
            var billData = new BillData
            {
                Content = request.BillContent,
                MetaData = request.BillMetaData,
                BillWidth = request.BillContentWidth,
                DocumentLanguage = request.DocumentLanguage
            };

            Result = CloseInternal(data, request, billData, () => FiscalizationManager.RegisterOperation(executionContextContainer));
            return true;
        }

        public void Cancel(CancelMessageData data)
        {
            // Cancelled registers are incremented first, then the in-ticket registers are reset
            // and the accumulated messages are dropped.
            RegistersDriverPart.IncrementCancelledRegisters(data);
            RegistersDriverPart.ResetRegisters(RegisterPlace.IN_TICKET);
            RequestCreator.Clear();
        }

        /// <summary>
        /// The sender delegate lets Close and RepeatClose share the steps after registration. A
        /// HasNoResult outcome is passed to Return before registers, the document number or
        /// LastOperation are updated.
        /// </summary>
        private FiscalizationResult<ExtendedBill> CloseInternal(CloseMessageData data, AbstractComplexOperationRequest request, BillData billData,
            Func<FiscalizationResult<ExtendedBill>> sender)
        {
            FiscalizationResult<ExtendedBill> result = sender();
            if (result.HasNoResult)
                Return(result);

            RegistersDriverPart.FinalizeTicketRegisters(data, request);
            // If SafelyParseInt returns null for the returned document number, 0 is stored for the
            // operation type.
            RegistersDriverPart.SetDocumentNumber(data.OperationType, ParseExtensions.SafelyParseInt(result.Result.DocumentNumber) ?? 0);

            DeviceContext.LastOperation = new LastOperation
            {
                BillData = billData,
                OFDDocumentNumber = result.Result.OFDDocumentNumber,
                DocumentNumber = result.Result.DocumentNumber,
                QRCode = result.Result.QRCode,
                IsSynchronizedWithOFD = result.Result.IsSynchronizedWithOFD,
                DocumentLanguage = result.Result.DocumentLanguage
            };

            // The creator is cleared last, after LastOperation is stored, which readies it for the
            // next Open.
            RequestCreator.Clear();
            return result;
        }
    }
}
