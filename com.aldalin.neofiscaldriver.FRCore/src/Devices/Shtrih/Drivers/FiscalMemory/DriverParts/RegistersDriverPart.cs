/*
 * Keeps the device's money and operational registers in two in-memory dictionaries keyed by
 * register number. Both are loaded from the database once, at construction, and are updated
 * through RegistersPersistHelper as tickets, cancellations, cash deposits or withdrawals and shift
 * closes happen. Register numbers come from two schemes built from the device's sections and
 * payment types tables. Amounts for the current ticket build up in IN_TICKET registers, and
 * finalizing a ticket adds every IN_TICKET register that has a linked item into that linked
 * register. Initialize zeroes numbers 0 to 511 of both kinds and then restores document numbers
 * and the cash sum from the last known state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Taxes.Turnover;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers.Base;
using com.aldalin.brasalor.FSCCommons.Classes.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts
{
    public class RegistersDriverPart : AbstractDriverPart
    {
        private DeviceContext DeviceContext { get; set; }

        private PaymentTypeHelper PaymentTypeHelper { get; set; }

        /// <summary>
        /// Resolves a register place, type, section, payment type or operation type to a scheme
        /// item whose Number indexes MoneyRegistersRepository; it is also enumerated to find
        /// registers by Place and LinkedItem.
        /// </summary>
        public MoneyRegistersScheme MoneyScheme { get; private set; }

        public OperationalRegistersScheme OperationalScheme { get; private set; }

        /// <summary>
        /// Keyed by register Number. ToDictionary throws if two loaded rows share a Number, and
        /// looking up a number with no row throws KeyNotFoundException.
        /// </summary>
        private Dictionary<ushort, MoneyRegister> MoneyRegistersRepository { get; set; }

        private Dictionary<ushort, OperationalRegister> OperationalRegistersRepository { get; set; }

        public RegistersDriverPart(DeviceContext deviceContext)
        {
            DeviceContext = deviceContext;

            PaymentTypeHelper = new PaymentTypeHelper(DeviceContext);

            // Sections and payment types are read once here, so both schemes reflect the tables as
            // they were at construction.
            var sections = PROVIDE_SECTIONS();
            var paymentTypes = PROVIDE_PAYMENT_TYPES();

            MoneyScheme = new MoneyRegistersScheme(sections, paymentTypes);
            OperationalScheme = new OperationalRegistersScheme(sections, paymentTypes);

            MoneyRegistersRepository = 
                DbContext.Filter<MoneyRegister>().ToList().ToDictionary(x => x.Number, x => x);
            
            OperationalRegistersRepository = 
                DbContext.Filter<OperationalRegister>().ToList().ToDictionary(x => x.Number, x => x);
        }

        private List<Section> PROVIDE_SECTIONS()
        {
            return DeviceContext.TablesManager.SectionsTable.ToList();
        }

        private List<PaymentType> PROVIDE_PAYMENT_TYPES()
        {
            return DeviceContext.TablesManager.PaymentTypesTable.ToList();
        }

        /// <summary>
        /// Every Money overload ends here, so a scheme item whose Number has no loaded row fails
        /// with KeyNotFoundException.
        /// </summary>
        public MoneyRegister Money(ushort number)
        {
            return MoneyRegistersRepository[number];
        }

        public MoneyRegister Money(AbstractRegisterSchemeItem registerScheme)
        {
            return Money(registerScheme.Number);
        }

        /// <summary>
        /// Lets a caller choose the scheme item with a lambda over MoneyScheme, as in Money(x =&gt;
        /// x.ProvideTaxRegister(...)).
        /// </summary>
        public MoneyRegister Money(Func<MoneyRegistersScheme, AbstractRegisterSchemeItem> predicate)
        {
            return Money(predicate.Invoke(MoneyScheme));
        }

        public OperationalRegister Operational(ushort number)
        {
            return OperationalRegistersRepository[number];
        }

        public OperationalRegister Operational(AbstractRegisterSchemeItem registerScheme)
        {
            return Operational(registerScheme.Number);
        }

        public OperationalRegister Operational(Func<OperationalRegistersScheme, AbstractRegisterSchemeItem> predicate)
        {
            return Operational(predicate.Invoke(OperationalScheme));
        }

        /// <summary>
        /// Zeroes every money and operational register whose scheme item lies in the given place;
        /// registers in other places keep their values.
        /// </summary>
        public void ResetRegisters(RegisterPlace place)
        {
            foreach (var x in MoneyScheme.Where(x => x.Place == place))
                RegistersPersistHelper.SetValue(Money(x.Number), 0.0M);

            foreach (var x in OperationalScheme.Where(x => x.Place == place))
                RegistersPersistHelper.SetValue(Operational(x.Number), (ushort)0);
        }

        /// <summary>
        /// Adds the line amount to the IN_TICKET section register for this section and operation
        /// type, and adds one to the matching operational counter.
        /// </summary>
        public void IncrementTicketRegisters(TradeMessageData data)
        {
            RegistersPersistHelper.IncrementValue(Money(MoneyScheme.ProvideSectionRegister(RegisterPlace.IN_TICKET, data.Section, data.OperationType)), data.Amount);
            
            RegistersPersistHelper.IncrementValue(Operational(OperationalScheme.ProvideSectionRegister(RegisterPlace.IN_TICKET, data.Section, data.OperationType)), (ushort)1);
        }

        public void IncrementTicketRegisters(ModifierMessageData data)
        {
            RegistersPersistHelper.IncrementValue(Money(MoneyScheme.ProvideModifierRegister(RegisterPlace.IN_TICKET, data.Type, data.OperationType)), data.Amount);
           
            RegistersPersistHelper.IncrementValue(Operational(OperationalScheme.ProvideModifierRegister(RegisterPlace.IN_TICKET, data.Type, data.OperationType)), (ushort)1);
        }

        /// <summary>
        /// Order matters: IncrementLinkedWorkSessionRegisters runs last and reads the IN_TICKET
        /// registers, so it must follow IncrementPayments, which fills them. Run earlier, the
        /// linked totals would miss this ticket's payments. If IncrementTaxes throws for an
        /// unsupported OFD type, the payment and amount updates made before it keep their values.
        /// </summary>
        public void FinalizeTicketRegisters(CloseMessageData data, AbstractComplexOperationRequest request)
        {
            IncrementPayments(request);

            IncrementRequestAmounts(request);

            IncrementTaxes(request);

            IncrementModifiers(data);

            IncrementRequestModifiers(request);

            IncrementTicketCount(data);

            IncrementLinkedWorkSessionRegisters();
        }

        /// <summary>
        /// Skipped when the close data carries no modifier type. The absolute value is used, so an
        /// affected amount of -30 adds 30 to the session modifier register.
        /// </summary>
        private void IncrementModifiers(CloseMessageData data)
        {
            if(data.ModifierType != null)
            {
                RegistersPersistHelper.IncrementValue(Money(MoneyScheme.ProvideModifierRegister(RegisterPlace.IN_SESSION, data.ModifierType, data.OperationType)), Math.Abs(data.ModifierAffectedAmount));

                RegistersPersistHelper.IncrementValue(Operational(OperationalScheme.ProvideModifierRegister(RegisterPlace.IN_SESSION, data.ModifierType, data.OperationType)), (ushort)1);
            }
        }

        /// <summary>
        /// Every item modifier and the request-level modifier add their sums and one count to their
        /// own session registers. The set collects the modifier types seen, so the has-modifiers
        /// counter grows once per distinct type. Example: two item discounts and one request
        /// discount of the same type give item count +2, request count +1 and has-modifiers +1.
        /// </summary>
        private void IncrementRequestModifiers(AbstractComplexOperationRequest request)
        {
            var operationType = OperationTypeHelper.ProvideOperationType(request);

            var usedModifiers = new HashSet<ModifierType>();
            
            foreach (var item in request.Items)
            {
                var modifier = item.Modifier;

                if(modifier != null)
                {
                    var modifierType = ModifierTypeHelper.ProvideModifierType(modifier);

                    RegistersPersistHelper.IncrementValue(Money(x => x.ProvideRequestItemModifierRegister(RegisterPlace.IN_SESSION, modifierType, operationType)), modifier.Sum);
                
                    RegistersPersistHelper.IncrementValue(Operational(x => x.ProvideRequestItemModifierRegister(RegisterPlace.IN_SESSION, modifierType, operationType)), (ushort)1);
                    
                    usedModifiers.Add(modifierType);
                }
            }

            var requestModifier = request.Modifier;

            if(requestModifier != null)
            {
                var modifierType = ModifierTypeHelper.ProvideModifierType(requestModifier);

                RegistersPersistHelper.IncrementValue(Money(x => x.ProvideRequestModifierRegister(RegisterPlace.IN_SESSION, modifierType, operationType)), requestModifier.Sum);
                
                RegistersPersistHelper.IncrementValue(Operational(x => x.ProvideRequestModifierRegister(RegisterPlace.IN_SESSION, modifierType, operationType)), (ushort)1);

                usedModifiers.Add(modifierType);
            }

            foreach (var usedModifier in usedModifiers)
                RegistersPersistHelper.IncrementValue(Operational(x => x.ProvideRequestHasModifiersRegister(RegisterPlace.IN_SESSION, usedModifier, operationType)), (ushort)1);
        }

        private void IncrementTicketCount(CloseMessageData data)
        {
            RegistersPersistHelper.IncrementValue(Operational(OperationalScheme.ProvideTicketCountRegister(RegisterPlace.IN_SESSION, data.OperationType)), (ushort)1);
        }

        /// <summary>
        /// Flattens the affected taxes of all taxable entries, groups them by tax group kind and
        /// adds each group's total. Example: kind A taxes of 10 and 5 and a kind B tax of 3 give A
        /// += 15 and B += 3.
        /// </summary>
        private void IncrementTaxes(AbstractComplexOperationRequest request)
        {
            var operationType = OperationTypeHelper.ProvideOperationType(request);

            var affectedTaxesGroupedByTaxgroup = request.FetchTaxableEntries().SelectMany(x => x.AffectedTaxes).GroupBy(x => x.TaxGroup.Kind);

            foreach (var affectedTaxByTaxGroup in affectedTaxesGroupedByTaxgroup)
                RegistersPersistHelper.IncrementValue(Money(x => x.ProvideTaxRegister(
                    RegisterPlace.IN_SESSION, affectedTaxByTaxGroup.Key, 
                    operationType)), affectedTaxByTaxGroup.Sum(x => x.AffectedSum));


            // PROVIDE returns its argument unchanged. The calculator is chosen on every call from
            // the OFD type code stored in fiscal memory.
            var taxGroupTurnoverCalculator = PROVIDE(TAXGROUP_TURNOVER_CALCULATOR(OFDType));

            var calculatedTaxGroupTurnovers = taxGroupTurnoverCalculator.Calculate(request);
            
            // Each calculated turnover feeds two session registers: the turnover including tax and
            // the turnover without tax.
            foreach (var calculatedTaxGroupTurnover in calculatedTaxGroupTurnovers)
            {
                RegistersPersistHelper.IncrementValue(Money(x => x.ProvideTaxTurnoverRegister(
                    RegisterPlace.IN_SESSION, calculatedTaxGroupTurnover.TaxGroup.Kind,
                    operationType)), calculatedTaxGroupTurnover.AffectedSum);

                RegistersPersistHelper.IncrementValue(Money(x => x.ProvideTaxTurnoverWithoutTaxRegister(
                    RegisterPlace.IN_SESSION, calculatedTaxGroupTurnover.TaxGroup.Kind,
                    operationType)), calculatedTaxGroupTurnover.AffectedSumWithoutTax);
            }
        }

        private void IncrementPayments(AbstractComplexOperationRequest request)
        {
            var operationType = OperationTypeHelper.ProvideOperationType(request);

            foreach (var payment in request.Payments)
            {
                // Only cash payments touch the cash sum registers. The IN_TICKET cash sum is set
                // rather than incremented, so it holds the sum of the latest cash payment.
                if(payment is CashPayment)
                {
                    RegistersPersistHelper.SetValue(Money(x => x.ProvideSimpleSchemeItem(RegisterPlace.IN_TICKET, RegisterType.CASH_SUM)), payment.Sum);
                    
                    // BUY and RETURN_SELL take money out of the drawer, so their sum is
                    // subtracted. Example: a RETURN_SELL cash payment of 100 lowers the ABSOLUTE
                    // cash sum by 100, and a SELL of 100 raises it by 100.
                    RegistersPersistHelper.IncrementValue(Money(x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CASH_SUM)), 
                        operationType == OperationType.BUY || operationType == OperationType.RETURN_SELL ? -payment.Sum : payment.Sum);
                }

                // Every payment, cash included, adds its sum and one count to the IN_TICKET
                // register for its payment type and operation type.
                var paymentType = PaymentTypeHelper.ProvidePaymentType(payment);

                RegistersPersistHelper.IncrementValue(Money(x => x.ProvidePaymentRegister(
                RegisterPlace.IN_TICKET, paymentType, operationType)), payment.Sum);
                
                RegistersPersistHelper.IncrementValue(Operational(x => x.ProvidePaymentRegister(
                RegisterPlace.IN_TICKET, paymentType, operationType)), (ushort)1);
            }

        }

        /// <summary>
        /// Adds the request total and its change amount to the session registers for the request's
        /// operation type.
        /// </summary>
        private void IncrementRequestAmounts(AbstractComplexOperationRequest request)
        {
            var operationType = OperationTypeHelper.ProvideOperationType(request);

            RegistersPersistHelper.IncrementValue(Money(x => x.ProvideRequestAmountRegister(RegisterPlace.IN_SESSION, operationType)), request.Amount);
            
            RegistersPersistHelper.IncrementValue(Money(x => x.ProvideRequestChangeRegister(RegisterPlace.IN_SESSION, operationType)), request.ChangeAmount);
        }

        /// <summary>
        /// Adds the cancelled amount and count per operation type in the session. The
        /// cancelled-documents counter is raised in both the session place and the ABSOLUTE place.
        /// </summary>
        public void IncrementCancelledRegisters(CancelMessageData data)
        {
            RegistersPersistHelper.IncrementValue(
                Money(MoneyScheme.ProvideCancelledRegister(RegisterPlace.IN_SESSION, data.OperationType)), data.Amount);
            
            RegistersPersistHelper.IncrementValue(
                Operational(OperationalScheme.ProvideCancelledRegister(RegisterPlace.IN_SESSION, data.OperationType)), (ushort)1);
            
            RegistersPersistHelper.IncrementValue(Operational(OperationalScheme.ProvideSimpleSchemeItem(RegisterPlace.IN_SESSION, RegisterType.CANCELLED_DOCUMENTS_COUNT)), (ushort)1);
            
            RegistersPersistHelper.IncrementValue(Operational(OperationalScheme.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CANCELLED_DOCUMENTS_COUNT)), (ushort)1);
        }

        public void IncrementMoneyPlacementRegisters(MoneyPlacementMessageData data)
        {
            // Deposit gives +1 and any other type -1. Example: a withdrawal of 500 lowers the
            // ABSOLUTE cash sum by 500, while the session placement register still grows by the
            // unsigned 500.
            int factor = data.Type == MoneyPlacementType.DEPOSIT ? 1 : -1;

            RegistersPersistHelper.IncrementValue(Money(MoneyScheme.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CASH_SUM)), data.Amount * factor);
            
            RegistersPersistHelper.IncrementValue(Money(MoneyScheme.ProvideMoneyPlacementRegister(RegisterPlace.IN_SESSION, data.Type)), data.Amount);

            RegistersPersistHelper.IncrementValue(Operational(OperationalScheme.ProvideMoneyPlacementRegister(RegisterPlace.IN_SESSION, data.Type)), (ushort)1);
        }

        /// <summary>
        /// A document number does not fit one 16-bit operational register, so it is split into low
        /// and high words.
        /// </summary>
        public void SetDocumentNumber(OperationType type, int number)
        {
            SetDocumentNumberInternal(number, x => x.ProvideTicketNumberRegister(type, WordType.Low),
                    x => x.ProvideTicketNumberRegister(type, WordType.High));
        }

        public void SetDocumentNumber(MoneyPlacementType type, int number)
        {
            SetDocumentNumberInternal(number, x => x.ProvideMoneyPlacementNumberRegister(RegisterPlace.ABSOLUTE, type, WordType.Low),
                    x => x.ProvideMoneyPlacementNumberRegister(RegisterPlace.ABSOLUTE, type, WordType.High));
        }

        /// <summary>
        /// BitConverter follows machine byte order. On a little-endian machine 70000 (0x00011170)
        /// gives low = 0x1170 = 4464 and high = 1, and -1 gives 65535 in both words.
        /// </summary>
        private void SetDocumentNumberInternal(int number, 
            Func<OperationalRegistersScheme, AbstractRegisterSchemeItem> lowProvider, 
            Func<OperationalRegistersScheme, AbstractRegisterSchemeItem> highProvider)
        {
            byte[] bytes = BitConverter.GetBytes(number);
            
            ushort low = BitConverter.ToUInt16(bytes, 0);

            ushort high = BitConverter.ToUInt16(bytes, 2);

            RegistersPersistHelper.SetValue(Operational(lowProvider(OperationalScheme)), low);
            
            RegistersPersistHelper.SetValue(Operational(highProvider(OperationalScheme)), high);
        }

        /// <summary>
        /// For each operation type, overwrites the last-session register with that type's amount in
        /// the Z report's sections total.
        /// </summary>
        public void FinalizeShiftRegisters(OFDZReportData resultZReport)
        {
            var sectionsTotal = resultZReport.SectionsTotal;

            foreach (var operationType in OperationType.Values)
            {
                RegistersPersistHelper.SetValue(Money(MoneyScheme.ProvideLastWorkSessionRegister(RegisterPlace.IN_LAST_SESSION, operationType)), SectionViewHelper.GetAmount(sectionsTotal, operationType));
            }
        }

        /// <summary>
        /// Adds each IN_TICKET register's current value into its linked register, for money and
        /// operational registers alike. IN_TICKET registers without a LinkedItem are left out.
        /// </summary>
        private void IncrementLinkedWorkSessionRegisters()
        {
            foreach (var ticketRegister in MoneyScheme.Where(x => x.Place == RegisterPlace.IN_TICKET).Where(x => x.LinkedItem != null))
                RegistersPersistHelper.IncrementValue(Money(ticketRegister.LinkedItem.Number), Money(ticketRegister.Number).Value);

            foreach (var ticketRegister in OperationalScheme.Where(x => x.Place == RegisterPlace.IN_TICKET).Where(x => x.LinkedItem != null))
                RegistersPersistHelper.IncrementValue(Operational(ticketRegister.LinkedItem.Number), Operational(ticketRegister.Number).Value);
        }

        /// <summary>
        /// Registers are zeroed first, even when no last state exists. The cash sum is restored
        /// only when the last state has a work session with a Z report; the null-conditional covers
        /// a missing WorkSession.
        /// </summary>
        public void Initialize(KKMInitializationView initializationData)
        {
            InitializeRegisters();
            
            if (initializationData.LastState == null)
                return;

            InitializeDocumentNumbers(initializationData.LastState);

            if (initializationData.LastState.WorkSession?.ZReport == null)
                return;

            InitializeCashSumRegister(initializationData.LastState.WorkSession.ZReport);
        }

        private void InitializeCashSumRegister(OFDZReportData lastZReport)
        {
            RegistersPersistHelper.SetValue(Money(MoneyScheme.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CASH_SUM)), lastZReport.CashSum);
        }

        /// <summary>
        /// Each stored number string goes through SafelyParseInt, and GetValueOrDefault turns a
        /// missing parse result into document number 0.
        /// </summary>
        private void InitializeDocumentNumbers(LastStateView lastState)
        {
            RegistersPersistHelper.SetValue(Operational(OperationalScheme.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.X_REPORT_NUMBER)), 
                (ushort)lastState.XReportNumber);

            SetDocumentNumber(OperationType.SELL, lastState.SellDocumentNumber.SafelyParseInt().GetValueOrDefault());

            SetDocumentNumber(OperationType.BUY, lastState.BuyDocumentNumber.SafelyParseInt().GetValueOrDefault());

            SetDocumentNumber(OperationType.RETURN_SELL, lastState.SellReturnDocumentNumber.SafelyParseInt().GetValueOrDefault());

            SetDocumentNumber(OperationType.RETURN_BUY, lastState.BuyReturnDocumentNumber.SafelyParseInt().GetValueOrDefault());

            SetDocumentNumber(MoneyPlacementType.DEPOSIT, lastState.ServiceIncomeDocumentNumber.SafelyParseInt().GetValueOrDefault());

            SetDocumentNumber(MoneyPlacementType.WITHDRAWL, lastState.ServiceOutgoingDocumentNumber.SafelyParseInt().GetValueOrDefault());
        }

        /// <summary>
        /// Walks register numbers 0 to 511 of both kinds. Any number in that range without a loaded
        /// row makes Money or Operational throw KeyNotFoundException and stops initialization
        /// there.
        /// </summary>
        private void InitializeRegisters()
        {
            const int totalRegistersCount = 512;

            for(var i = 0; i < totalRegistersCount; ++i)
            {
                RegistersPersistHelper.SetValue(Money((ushort)i), 0.0M);
                RegistersPersistHelper.SetValue(Operational((ushort)i), (ushort)0);
            }
        }

        /// <summary>
        /// Read from fiscal memory info on every access, so OFDType follows the current stored
        /// code.
        /// </summary>
        private string OFDTypeCode { get { return DeviceContext.FiscalMemory.Info.OFDType; } }

        private OFDType OFDType { get { return OFDType.GetByCode(OFDTypeCode); } }

        /// <summary>
        /// Maps the OFD type to its turnover calculator; WOFD shares the KOFD calculator. Any other
        /// type throws NotSupportedException.
        /// </summary>
        private ITaxGroupTurnoverCalculator TAXGROUP_TURNOVER_CALCULATOR(OFDType ofdType)
        {
            if (ofdType == OFDType.KTC)
                return new KTCTaxGroupTurnoverCalculator();
            else if (ofdType == OFDType.TTC)
                return new TTCTaxGroupTurnoverCalculator();
            else if (ofdType == OFDType.KOFD)
                return new KOFDTaxGroupTurnoverCalculator();
            else if (ofdType == OFDType.WOFD)
                return new KOFDTaxGroupTurnoverCalculator();
            else if (ofdType == OFDType.AOFD)
                return new AOFDTaxGroupTurnoverCalculator();
            else throw new NotSupportedException();
        }

        private T PROVIDE<T>(T source) { return source; }
    }
}
