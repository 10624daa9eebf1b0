/*
 * Registers a money placement service operation with the fiscalization manager and keeps the local
 * registers in step. Register opens a MONEY_PLACEMENT execution context, stores the message data
 * in it and builds a fresh request. RepeatRegister works from a saved context instead: it either
 * reuses the stored response or resends the saved container. Both paths meet in RegisterInternal,
 * which increments the money placement registers, sends, and records the returned document number,
 * leaving the outcome in Result.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Reflections;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Managers.ExecutionContext;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Enums;
using AbstractMessageData = com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Base.AbstractMessageData;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts
{
    public class MoneyPlacementDriverPart : AbstractDriverPart
    {
        private DeviceContext DeviceContext { get; }

        private FiscalizationManager FiscalizationManager { get; }

        private RegistersDriverPart RegistersDriverPart { get; }

        /// <summary>
        /// Outcome of the latest Register or RepeatRegister call; each call overwrites it.
        /// </summary>
        public FiscalizationResult<ExtendedBill> Result { get; private set; }

        public MoneyPlacementDriverPart(DeviceContext deviceContext, FiscalizationManager fiscalizationManager, RegistersDriverPart registersDriverPart)
        {
            DeviceContext = deviceContext;
            FiscalizationManager = fiscalizationManager;
            RegistersDriverPart = registersDriverPart;
        }

        public void Register(MoneyPlacementMessageData data)
        {
            // The context is opened and given the data before anything is sent, so a later
            // RepeatRegister can read the same single data item back from its container.
            DeviceContext.FiscalMemory.ExecutionContextManager.ExecutionStarted(ExecutionContextType.MONEY_PLACEMENT);
            DeviceContext.FiscalMemory.ExecutionContextManager.SetData(new AbstractMessageData[] { data });
            Result = RegisterInternal(data, () => FiscalizationManager.RegisterOperation(CreateRequest(data)));
        }

        /// <summary>
        /// Returns false when the container already holds a response: Result is rebuilt from that
        /// response and nothing is sent. Otherwise it resends the saved container and returns true.
        /// Data.Single() throws unless exactly one item was stored, which matches the one-element
        /// array that Register saves.
        /// </summary>
        public bool RepeatRegister(ExecutionContextContainer executionContextContainer)
        {
            if (executionContextContainer.Response != null)
            {
                Result = new FiscalizationResult<ExtendedBill>(executionContextContainer.Response);
                return false;
            }
            Result = RegisterInternal((MoneyPlacementMessageData)executionContextContainer.Data.Single(), () => FiscalizationManager.RegisterOperation(executionContextContainer));
            return true;
        }
        
        private FiscalizationResult<ExtendedBill> RegisterInternal(MoneyPlacementMessageData data, Func<FiscalizationResult<ExtendedBill>> sender)
        {
            // The registers are incremented before the send, so they change even when the send
            // then yields no result.
            RegistersDriverPart.IncrementMoneyPlacementRegisters(data);
            FiscalizationResult<ExtendedBill> result = sender();
            if (result.HasNoResult)
                Return(result);
            // The document number arrives as text and is parsed. When SafelyParseInt yields null,
            // 0 is recorded; for "57", 57 is stored under data.Type.
            RegistersDriverPart.SetDocumentNumber(data.Type, ParseExtensions.SafelyParseInt(result.Result.DocumentNumber) ?? 0);
            return result;
        }
        
        private AbstractServiceOperationRequest CreateRequest(MoneyPlacementMessageData data)
        {
            AbstractServiceOperationRequest result = CreateRequestInstance(data.Type);
            result.ClientSystemGUID = Guid.NewGuid().ToString();
            result.OperationDateTime = data.OperationDateTime ?? DateTimeOffset.Now;
            result.ContextCashier = DeviceContext.GetCurrentContextCashier();
            result.Amount = data.Amount;
            result.IsPrinterAvailable = true;
            result.KKMCashDeskCode = DeviceContext.FiscalMemory.Info.CashDeskCode;
            // The bill is built from the partly filled request, so the amount, cashier, date and
            // cash desk code must be set before this call; its output then completes the request.
            var billData = DeviceContext.BillPrinterHelper.ProvideServiceBillData(result);
            result.BillContent = billData.Content;
            result.BillMetaData = billData.MetaData;
            result.BillContentWidth = billData.BillWidth;
            result.DocumentLanguage = billData.DocumentLanguage;
            return result;
        }

        private AbstractServiceOperationRequest CreateRequestInstance(MoneyPlacementType source)
        {
            Type type = MoneyPlacementTypeHelper.ProvideRequestType(source);
            // A placement type with no mapped request class goes to the inherited Return with a
            // message instead of being instantiated.
            if (type == null) Return("Не удалось установить тип служебной операции");
            return type.CreateInstance<AbstractServiceOperationRequest>();
        }
    }
}
