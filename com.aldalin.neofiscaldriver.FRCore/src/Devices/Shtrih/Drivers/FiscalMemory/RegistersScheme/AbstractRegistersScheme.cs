/*
 * Describes the fiscal memory registers as an ordered list of scheme items. Derived schemes call
 * the protected Append methods, which number each item by its list position and tag it with a
 * place. The public Provide methods then find items by place and key. Ticket items can be linked
 * to matching session items. Enumeration returns items in numbering order, so register numbers
 * depend on derived schemes appending groups in the same order every time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Modifiers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Taxes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme
{
    /// <summary>
    /// Схема регистров: номер регистра - порядковый номер описания (с 0) в порядке добавления.
    /// Группы регистров добавляются по типам операций (продажа, покупка, возврат продажи, возврат покупки).
    /// </summary>
    public abstract class AbstractRegistersScheme : IEnumerable<AbstractRegisterSchemeItem>
    {
        /// <summary>
        /// Derived classes can reach the list directly. Append relies on Count being the next free
        /// number, so items should only be added through Append.
        /// </summary>
        protected List<AbstractRegisterSchemeItem> Scheme { get; private set; }

        /// <summary>
        /// Starts empty, so the first Append gets number 0.
        /// </summary>
        protected AbstractRegistersScheme()
        {
            Scheme = new List<AbstractRegisterSchemeItem>();
        }

        #region Описание регистров

        /// <summary>
        /// Numbers come from the current count: in an empty scheme the first item gets 0 and the
        /// fifth gets 4. Number is a ushort, so the range is 0 to 65535.
        /// </summary>
        private void Append(AbstractRegisterSchemeItem item, RegisterPlace place)
        {
            item.Number = (ushort)Scheme.Count;
            item.Place = place;
            Scheme.Add(item);
        }

        /// <summary>
        /// A simple register is keyed only by RegisterType within a place. If the same type is
        /// appended twice in one place, ProvideSimpleSchemeItem only ever returns the first.
        /// </summary>
        protected void AppendSimpleRegister(RegisterType type, RegisterPlace place)
        {
            Append(new SimpleRegisterSchemeItem { Type = type }, place);
        }

        /// <summary>
        /// Operation type is the outer loop, so all sections for one operation type are contiguous.
        /// For example, 2 operation types and 3 sections give 6 registers, with the section
        /// changing fastest.
        /// </summary>
        protected void AppendSectionRegisters(RegisterPlace place, IList<Section> sections)
        {
            foreach (var operationType in OperationType.Values)
                foreach (var section in sections)
                    Append(new SectionRegisterSchemeItem { OperationType = operationType, Section = section }, place);
        }

        /// <summary>
        /// Here modifier type is the outer loop, the reverse of the section and payment groups, so
        /// registers for one modifier type are contiguous across operation types.
        /// </summary>
        protected void AppendModifierRegisters(RegisterPlace place)
        {
            foreach (var modifierType in ModifierType.Values)
                foreach (var operationType in OperationType.Values)
                    Append(new ModifierRegisterSchemeItem { ModifierType = modifierType, OperationType = operationType }, place);
        }

        /// <summary>
        /// ProvidePaymentRegister matches payment types by Number. If two entries share a Number,
        /// only the earlier register is ever returned.
        /// </summary>
        protected void AppendPaymentTypeRegisters(RegisterPlace place, IList<PaymentType> paymentTypes)
        {
            foreach (var operationType in OperationType.Values)
                foreach (var paymentType in paymentTypes)
                    Append(new PaymentTypeRegisterSchemeItem { OperationType = operationType, PaymentType = paymentType }, place);
        }

        /// <summary>
        /// Appends one register per operation type and tax group kind, covering every kind in
        /// TaxGroupKind.Values whatever groups are configured.
        /// </summary>
        protected void AppendTaxTurnoverRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                foreach (var taxGroup in TaxGroupKind.Values)
                    Append(new TaxGroupTurnoverRegisterSchemeItem { OperationType = operationType, TaxGroup = taxGroup }, place);
        }

        /// <summary>
        /// Uses the same layout as the turnover registers. Only the item class tells them apart,
        /// and the lookups rely on that through OfType.
        /// </summary>
        protected void AppendTaxTurnoverWithoutTaxRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                foreach (var taxGroup in TaxGroupKind.Values)
                    Append(new TaxGroupTurnoverWithoutTaxRegisterSchemeItem { OperationType = operationType, TaxGroup = taxGroup }, place);
        }

        protected void AppendTaxRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                foreach (var taxGroup in TaxGroupKind.Values)
                    Append(new TaxGroupRegisterSchemeItem { OperationType = operationType, TaxGroup = taxGroup }, place);
        }

        /// <summary>
        /// Appends one register per money placement type. The item's OperationType property holds
        /// the money placement type.
        /// </summary>
        protected void AppendMoneyPlacementRegisters(RegisterPlace place)
        {
            foreach (var moneyPlacementType in MoneyPlacementType.Values)
                Append(new MoneyPlacementTypeRegisterSchemeItem { OperationType = moneyPlacementType }, place);
        }

        /// <summary>
        /// Each call appends one register per money placement type for the given WordType. A lookup
        /// needs both the type and the WordType to match.
        /// </summary>
        protected void AppendMoneyPlacementNumberRegisters(RegisterPlace place, WordType wordType)
        {
            foreach (var moneyPlacementType in MoneyPlacementType.Values)
                Append(new MoneyPlacementNumberRegisterSchemeItem { OperationType = moneyPlacementType, WordType = wordType }, place);
        }

        /// <summary>
        /// Appends one register per operation type. The cancelled, ticket count, request amount and
        /// request change groups below follow the same single-key pattern.
        /// </summary>
        protected void AppendLastWorkSessionRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                Append(new LastWorkSessionRegisterSchemeItem { OperationType = operationType }, place);
        }

        protected void AppendCancelledRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                Append(new CancelledRegisterSchemeItem { OperationType = operationType }, place);
        }

        protected void AppendTicketCountRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                Append(new TicketCountRegisterSchemeItem { OperationType = operationType }, place);
        }

        /// <summary>
        /// ProvideTicketNumberRegister ignores place, so if these registers are appended in two
        /// places, lookups resolve to the earlier, lower-numbered ones.
        /// </summary>
        protected void AppendTicketNumberRegisters(RegisterPlace place, WordType wordType)
        {
            foreach (var operationType in OperationType.Values)
                Append(new TicketNumberRegisterSchemeItem { OperationType = operationType, WordType = wordType }, place);
        }

        protected void AppendRequestAmountRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                Append(new RequestAmountRegisterSchemeItem { OperationType = operationType }, place);
        }

        protected void AppendRequestChangeRegisters(RegisterPlace place)
        {
            foreach (var operationType in OperationType.Values)
                Append(new RequestChangeRegisterSchemeItem { OperationType = operationType }, place);
        }

        /// <summary>
        /// The request modifier groups here and below use the same modifier-major order as
        /// AppendModifierRegisters.
        /// </summary>
        protected void AppendRequestItemModifierRegisters(RegisterPlace place)
        {
            foreach (var modifierType in ModifierType.Values)
                foreach (var operationType in OperationType.Values)
                    Append(new RequestItemModifierRegisterSchemeItem { ModifierType = modifierType, OperationType = operationType }, place);
        }

        protected void AppendRequestModifierRegisters(RegisterPlace place)
        {
            foreach (var modifierType in ModifierType.Values)
                foreach (var operationType in OperationType.Values)
                    Append(new RequestModifierRegisterSchemeItem { ModifierType = modifierType, OperationType = operationType }, place);
        }

        protected void AppendRequestHasModifiersRegisters(RegisterPlace place)
        {
            foreach (var modifierType in ModifierType.Values)
                foreach (var operationType in OperationType.Values)
                    Append(new RequestHasModifiersRegisterSchemeItem { ModifierType = modifierType, OperationType = operationType }, place);
        }

        /// <summary>
        /// Связывает регистры чека с регистрами смены того же назначения (по порядку)
        /// </summary>
        protected void LinkItems<T>(IEnumerable<T> ticketItems, IEnumerable<T> sessionItems) where T : AbstractRegisterSchemeItem
        {
            // Zip pairs items by position and stops at the shorter sequence, so both sequences
            // must come in the same order, for example from the same Append method called for two
            // places. Ticket items T0, T1, T2 and session items S0, S1 give T0→S0 and T1→S1, and
            // T2 stays unlinked.
            foreach (var pair in ticketItems.Zip(sessionItems, (ticketItem, sessionItem) => new { ticketItem, sessionItem }))
                pair.ticketItem.LinkedItem = pair.sessionItem;
        }

        #endregion

        #region Поиск регистров

        /// <summary>
        /// Returns the lowest-numbered item of type T in the place that matches the predicate.
        /// First throws InvalidOperationException when nothing matches, for example a group never
        /// appended for that place.
        /// </summary>
        private T Single<T>(RegisterPlace place, System.Func<T, bool> predicate) where T : AbstractRegisterSchemeItem
        {
            return Scheme.OfType<T>().First(x => x.Place == place && predicate(x));
        }

        /// <summary>
        /// For example, the X-report part looks up X_REPORT_NUMBER in the ABSOLUTE place through
        /// this method.
        /// </summary>
        public SimpleRegisterSchemeItem ProvideSimpleSchemeItem(RegisterPlace place, RegisterType type)
        {
            return Single<SimpleRegisterSchemeItem>(place, x => x.Type == type);
        }

        /// <summary>
        /// Sections are compared by Number rather than by reference, so a separately loaded Section
        /// object still finds its register.
        /// </summary>
        public SectionRegisterSchemeItem ProvideSectionRegister(RegisterPlace place, Section section, OperationType operationType)
        {
            return Single<SectionRegisterSchemeItem>(place, x => x.Section.Number == section.Number && x.OperationType == operationType);
        }

        public ModifierRegisterSchemeItem ProvideModifierRegister(RegisterPlace place, ModifierType modifierType, OperationType operationType)
        {
            return Single<ModifierRegisterSchemeItem>(place, x => x.ModifierType == modifierType && x.OperationType == operationType);
        }

        public PaymentTypeRegisterSchemeItem ProvidePaymentRegister(RegisterPlace place, PaymentType paymentType, OperationType operationType)
        {
            // Like sections, payment types are compared by Number.
            return Single<PaymentTypeRegisterSchemeItem>(place, x => x.PaymentType.Number == paymentType.Number && x.OperationType == operationType);
        }

        public TaxGroupRegisterSchemeItem ProvideTaxRegister(RegisterPlace place, TaxGroupKind taxGroup, OperationType operationType)
        {
            return Single<TaxGroupRegisterSchemeItem>(place, x => x.TaxGroup == taxGroup && x.OperationType == operationType);
        }

        public TaxGroupTurnoverRegisterSchemeItem ProvideTaxTurnoverRegister(RegisterPlace place, TaxGroupKind taxGroup, OperationType operationType)
        {
            return Single<TaxGroupTurnoverRegisterSchemeItem>(place, x => x.TaxGroup == taxGroup && x.OperationType == operationType);
        }

        public TaxGroupTurnoverWithoutTaxRegisterSchemeItem ProvideTaxTurnoverWithoutTaxRegister(RegisterPlace place, TaxGroupKind taxGroup, OperationType operationType)
        {
            return Single<TaxGroupTurnoverWithoutTaxRegisterSchemeItem>(place, x => x.TaxGroup == taxGroup && x.OperationType == operationType);
        }

        public MoneyPlacementTypeRegisterSchemeItem ProvideMoneyPlacementRegister(RegisterPlace place, MoneyPlacementType moneyPlacementType)
        {
            // Matches against the money placement type stored in the item's OperationType
            // property.
            return Single<MoneyPlacementTypeRegisterSchemeItem>(place, x => x.OperationType == moneyPlacementType);
        }

        public MoneyPlacementNumberRegisterSchemeItem ProvideMoneyPlacementNumberRegister(RegisterPlace place, MoneyPlacementType moneyPlacementType, WordType wordType)
        {
            return Single<MoneyPlacementNumberRegisterSchemeItem>(place, x => x.OperationType == moneyPlacementType && x.WordType == wordType);
        }

        public LastWorkSessionRegisterSchemeItem ProvideLastWorkSessionRegister(RegisterPlace place, OperationType operationType)
        {
            return Single<LastWorkSessionRegisterSchemeItem>(place, x => x.OperationType == operationType);
        }

        public CancelledRegisterSchemeItem ProvideCancelledRegister(RegisterPlace place, OperationType operationType)
        {
            return Single<CancelledRegisterSchemeItem>(place, x => x.OperationType == operationType);
        }

        public TicketCountRegisterSchemeItem ProvideTicketCountRegister(RegisterPlace place, OperationType operationType)
        {
            return Single<TicketCountRegisterSchemeItem>(place, x => x.OperationType == operationType);
        }

        public TicketNumberRegisterSchemeItem ProvideTicketNumberRegister(OperationType operationType, WordType wordType)
        {
            // Unlike the other lookups, this ignores place and returns the lowest-numbered
            // register for the operation type and word type.
            return Scheme.OfType<TicketNumberRegisterSchemeItem>().First(x => x.OperationType == operationType && x.WordType == wordType);
        }

        public RequestAmountRegisterSchemeItem ProvideRequestAmountRegister(RegisterPlace place, OperationType operationType)
        {
            return Single<RequestAmountRegisterSchemeItem>(place, x => x.OperationType == operationType);
        }

        public RequestChangeRegisterSchemeItem ProvideRequestChangeRegister(RegisterPlace place, OperationType operationType)
        {
            return Single<RequestChangeRegisterSchemeItem>(place, x => x.OperationType == operationType);
        }

        public RequestItemModifierRegisterSchemeItem ProvideRequestItemModifierRegister(RegisterPlace place, ModifierType modifierType, OperationType operationType)
        {
            return Single<RequestItemModifierRegisterSchemeItem>(place, x => x.ModifierType == modifierType && x.OperationType == operationType);
        }

        public RequestModifierRegisterSchemeItem ProvideRequestModifierRegister(RegisterPlace place, ModifierType modifierType, OperationType operationType)
        {
            return Single<RequestModifierRegisterSchemeItem>(place, x => x.ModifierType == modifierType && x.OperationType == operationType);
        }

        public RequestHasModifiersRegisterSchemeItem ProvideRequestHasModifiersRegister(RegisterPlace place, ModifierType modifierType, OperationType operationType)
        {
            return Single<RequestHasModifiersRegisterSchemeItem>(place, x => x.ModifierType == modifierType && x.OperationType == operationType);
        }

        #endregion

        /// <summary>
        /// Yields every item in list order, which is ascending register number.
        /// </summary>
        public IEnumerator<AbstractRegisterSchemeItem> GetEnumerator()
        {
            return Scheme.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
