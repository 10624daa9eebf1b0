/*
 * Builds offline Z and X report data objects from the fiscal memory of the device. CreateZReport
 * and CreateXReport pick a report number and pass it, with a date and a language, to
 * CreateInternal. CreateInternal copies cash desk identity from the device info and fills each
 * report block by calling one builder per block. Each builder reads values through the provider
 * methods at the bottom: selector lambdas name a register by place, operation type, section, tax
 * group, payment or modifier, and MONEY or OPERATIONAL resolve them through the shared
 * RegistersDriverPart. Counters come from the shared CountersManager. Reads go to live device
 * state each time, so a report reflects the registers and counters at the moment it is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories.Report
{
    /// <summary>
    /// Base for report factories that implement IOfflineReportResultFactory. Subclasses supply the
    /// four collaborators and may override the virtual count, modifier and start-accumulation hooks
    /// to change how those figures are derived.
    /// </summary>
    public abstract class AbstractOFDOfflineReportResultFactory : IOfflineReportResultFactory
    {
        /// <summary>
        /// Source of device info (cash desk code, taxpayer, address, serial number) and of the
        /// sections and tax groups tables that the builders iterate.
        /// </summary>
        protected DeviceContext DeviceContext { get; }

        /// <summary>
        /// Supplies the Z report number and the per-type counters for total counts and work-session
        /// total amounts.
        /// </summary>
        protected CountersManager CountersManager { get; }

        protected WorkSessionManager WorkSessionManager { get; }

        /// <summary>
        /// Resolves register selectors into money and operational registers; every register read in
        /// this class goes through it.
        /// </summary>
        protected RegistersDriverPart RegistersDriverPart { get; }

        /// <summary>
        /// Register place for figures accumulated within the current work session; most builders
        /// read registers here.
        /// </summary>
        protected readonly RegisterPlace PLACED_IN_SESSION = RegisterPlace.IN_SESSION;

        /// <summary>
        /// Register place used only for the X report number and the cash sum.
        /// </summary>
        protected readonly RegisterPlace ABSOLUTE = RegisterPlace.ABSOLUTE;

        protected AbstractOFDOfflineReportResultFactory(DeviceContext deviceContext, CountersManager countersManager,
            WorkSessionManager workSessionManager, RegistersDriverPart registersDriverPart)
        {
            DeviceContext = deviceContext;
            CountersManager = countersManager;
            WorkSessionManager = workSessionManager;
            RegistersDriverPart = registersDriverPart;
        }

        /// <summary>
        /// The Z report number is taken from the Z report number counter as it stands when this is
        /// called, and the report timestamp is the closing time from the request.
        /// </summary>
        public OFDZReportData CreateZReport(WorkSessionClosingRequest request)
        {
            return CreateInternal<OFDZReportData>(
                request.ClosingDateTime,
                VALUE_OF(Z_REPORT_NUMBER_COUNTER()),
                request.DocumentLanguage
            );
        }

        /// <summary>
        /// The X report number is read from the absolute operational X report number register
        /// rather than from a counter; its ushort value widens to int for CreateInternal.
        /// </summary>
        public OFDXReportData CreateXReport(XReportRequest request)
        {
            return CreateInternal<OFDXReportData>(
                request.OperationDateTime,
                VALUE_OF(OPERATIONAL(X_REPORT_NUMBER_REGISTER(ABSOLUTE))),
                request.DocumentLanguage
            );
        }

        /// <summary>
        /// Generic over the concrete report type so Z and X reports share one filling routine; the
        /// new() constraint lets it construct the result before any field is set. Every block is
        /// rebuilt from registers and counters on each call.
        /// </summary>
        protected T CreateInternal<T>(DateTimeOffset reportDateTime, int reportNumber, string documentLanguage) where T : OFDZXReportData, new()
        {
            DeviceContext deviceContext = DeviceContext;

            InfoDriverPart infoDriverPart = deviceContext.FiscalMemory.Info;

            T result = new T();

            result.KKMCashDeskCode = infoDriverPart.CashDeskCode;
            result.TaxPayerName = infoDriverPart.TaxPayer;
            result.TaxPayerBIN = infoDriverPart.BIN;
            result.KKMAddress = infoDriverPart.Address;
            result.KKMRNM = infoDriverPart.RNM;
            result.KKMSerialNumber = infoDriverPart.SerialNumber;
            result.ReportDateTime = reportDateTime;
            result.WorkSessionNumber = WorkSessionManager.Number;
            // If the session has no recorded opening time, GetValueOrDefault stores the type's
            // default value instead of a null.
            result.WorkSessionOpeningDateTime = WorkSessionManager.OpeningDateTime.GetValueOrDefault();
            result.WorkSessionClosureDateTime = WorkSessionManager.ClosureDateTime;
            result.ReportNumber = reportNumber;
            result.Sections = SECTIONS();
            result.SectionsTotal = SECTIONS_TOTAL();
            result.Modificators = MODIFICATORS();
            result.TotalResult = TOTAL_RESULT();
            result.Taxes = TAXES();
            result.StartWorkSessionAccumulations = START_ACCUMULATIONS();
            result.Operations = OPERATIONS();
            result.MoneyPlacementOperations = MONEY_PLACEMENTS();
            result.AnnulledOperations = ANNULLED_OPERATIONS();
            result.CashSum = CASH_SUM();
            result.Revenue = REVENUE();
            result.EndWorkSessionAccumulations = END_ACCUMULATIONS();
            // A freshly built report always starts marked as not yet synchronized with the OFD.
            result.IsSynchronizedWithOFD = false;
            result.DocumentLanguage = documentLanguage;

            return result;
        }

        /// <summary>
        /// Produces one view per section that has activity. A section whose money and operational
        /// registers are zero for every operation type is left out entirely.
        /// </summary>
        protected SectionView[] SECTIONS()
        {
            List<SectionView> result = new List<SectionView>();

            foreach(Section section in SECTIONS_TABLE)
            {
                // Created lazily on the first operation type with a nonzero amount or count, so a
                // null after the inner loop means the section had nothing to report.
                SectionView sectionView = null;

                foreach(OperationType operationType in OperationType.Values)
                {
                    MoneyRegister moneyRegister = MONEY(SECTION_REGISTER(PLACED_IN_SESSION, section, operationType));
                    OperationalRegister operationalRegister = OPERATIONAL(SECTION_REGISTER(PLACED_IN_SESSION, section, operationType));

                    decimal amount = VALUE_OF(moneyRegister);
                    ushort count = VALUE_OF(operationalRegister);

                    // Both values must be zero to skip a type; a section with amount 0 but count 2
                    // for a type still gets that type set.
                    if(amount == decimal.Zero && count == 0)
                    {
                        continue;
                    }

                    if(sectionView == null)
                    {
                        sectionView = new SectionView()
                        {
                            Name = section.Name
                        };
                    }

                    SectionViewHelper.SetAmount(sectionView, operationType, amount);
                    SectionViewHelper.SetCount(sectionView, operationType, count);
                }

                if(sectionView != null)
                {
                    result.Add(sectionView);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Sums each section's session money and operational registers per operation type over the
        /// whole sections table, including sections that SECTIONS omits. Those omitted sections
        /// hold only zeros, so the totals match the listed sections. Two sections with sell amounts
        /// 100 and 50 give a total sell amount of 150.
        /// </summary>
        protected SectionView SECTIONS_TOTAL()
        {
            SectionView result = new SectionView();

            foreach(OperationType operationType in OperationType.Values)
            {
                SectionViewHelper.SetAmount(result, operationType, SECTIONS_TABLE.Sum(x => VALUE_OF(MONEY(SECTION_REGISTER(PLACED_IN_SESSION, x, operationType)))));
                // The ushort register values are summed through the int overload of
                // Enumerable.Sum.
                SectionViewHelper.SetCount(result, operationType, SECTIONS_TABLE.Sum(x => VALUE_OF(OPERATIONAL(SECTION_REGISTER(PLACED_IN_SESSION, x, operationType)))));
            }

            return result;
        }

        /// <summary>
        /// Unlike SECTIONS and TAXES, every modifier type gets a view even when all of its amounts
        /// and counts are zero.
        /// </summary>
        protected ModificatorView[] MODIFICATORS()
        {
            List<ModificatorView> result = new List<ModificatorView>();

            foreach(ModifierType modifierType in ModifierType.Values)
            {
                ModificatorView modificatorView = new ModificatorView
                {
                    Type = modifierType.Name
                };

                foreach(OperationType operationType in OperationType.Values)
                {
                    ModificatorViewHelper.SetAmount(modificatorView, operationType, MODIFICATORS_ITEMS_AMOUNT(modifierType, operationType));
                    ModificatorViewHelper.SetCount(modificatorView, operationType, MODIFICATORS_ITEMS_COUNT(modifierType, operationType));
                }

                result.Add(modificatorView);
            }

            return result.ToArray();
        }


        /// <summary>
        /// Combines the item-level modifier register with the request-level modifier register; item
        /// discounts of 30 plus request discounts of 20 give 50.
        /// </summary>
        protected decimal MODIFICATORS_ITEMS_AMOUNT(ModifierType modifierType, OperationType operationType)
        {
            return VALUE_OF(MONEY(REQUEST_ITEM_MODIFIER_REGISTER(PLACED_IN_SESSION, modifierType, operationType))) + VALUE_OF(MONEY(REQUEST_MODIFIER_REGISTER(PLACED_IN_SESSION, modifierType, operationType)));
        }

        /// <summary>
        /// Virtual so a subclass can count modifiers differently. The default adds the item-level
        /// and request-level operational registers, the same way the amount is built.
        /// </summary>
        protected virtual long MODIFICATORS_ITEMS_COUNT(ModifierType modifierType, OperationType operationType)
        {
            return VALUE_OF(OPERATIONAL(REQUEST_ITEM_MODIFIER_REGISTER(PLACED_IN_SESSION, modifierType, operationType))) + VALUE_OF(OPERATIONAL(REQUEST_MODIFIER_REGISTER(PLACED_IN_SESSION, modifierType, operationType)));
        }

        /// <summary>
        /// The amount per operation type comes from the session request amount register, while the
        /// count comes from the overridable TOTAL_RESULTS_ITEMS_COUNT.
        /// </summary>
        protected TotalResultView TOTAL_RESULT()
        {
            TotalResultView totalResultView = new TotalResultView();

            foreach(OperationType operationType in OperationType.Values)
            {
                TotalResultViewHelper.SetAmount(totalResultView, operationType, VALUE_OF(MONEY(REQUEST_AMOUNT_REGISTER(PLACED_IN_SESSION, operationType))));
                TotalResultViewHelper.SetCount(totalResultView, operationType, TOTAL_RESULTS_ITEMS_COUNT(operationType));
            }

            return totalResultView;
        }

        /// <summary>
        /// The default count sums the section operational registers. This gives the same figure as
        /// the count in SECTIONS_TOTAL, not the ticket count register that OPERATIONS uses.
        /// </summary>
        protected virtual long TOTAL_RESULTS_ITEMS_COUNT(OperationType operationType)
        {
            return SECTIONS_TABLE.Sum(x => VALUE_OF(OPERATIONAL(SECTION_REGISTER(PLACED_IN_SESSION, x, operationType))));
        }

        /// <summary>
        /// A tax group is dropped only when every one of its per-operation views is empty. If any
        /// operation type has a nonzero value, all of that group's views are kept, including the
        /// zero ones.
        /// </summary>
        protected TaxView[] TAXES()
        {
            List<TaxView> result = new List<TaxView>();

            foreach(TaxGroup taxGroup in TAX_GROUPS_TABLE)
            {
                TaxView[] taxViews = TAXES(taxGroup);

                if(taxViews
                    .All(IS_EMPTY))
                {
                    continue;
                }

                result.AddRange(taxViews);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Builds one view per operation type for the group, reading the tax amount, turnover and
        /// turnover without tax from session registers keyed by the group's kind. The type label is
        /// always the VAT constant, and the percent comes from the table row.
        /// </summary>
        protected TaxView[] TAXES(TaxGroup taxGroup)
        {
            List<TaxView> result = new List<TaxView>();

            foreach(OperationType operationType in OperationType.Values)
            {
                string operationName = operationType.Name;

                decimal amount = VALUE_OF(MONEY(TAX_REGISTER(PLACED_IN_SESSION, taxGroup.Kind, operationType)));
                decimal turnover = VALUE_OF(MONEY(TAX_TURNOVER_REGISTER(PLACED_IN_SESSION, taxGroup.Kind, operationType)));
                decimal turnoverWithoutTax = VALUE_OF(MONEY(TAX_TURNOVER_WITHOUT_TAX_REGISTER(PLACED_IN_SESSION, taxGroup.Kind, operationType)));

                result.Add(new TaxView
                {
                    Type = TO_TYPE_CONST(TaxType.VAT),
                    Percent = taxGroup.Percent,
                    OperationType = operationName,
                    Turnover = turnover,
                    TurnoverWithoutTax = turnoverWithoutTax,
                    Amount = amount
                });
            }

            return result.ToArray();
        }


        /// <summary>
        /// A view is empty only when turnover, turnover without tax and amount are all zero.
        /// </summary>
        protected bool IS_EMPTY(TaxView source)
        {
            return source.Turnover == decimal.Zero && source.TurnoverWithoutTax == decimal.Zero && source.Amount == decimal.Zero;
        }

        /// <summary>
        /// Maps a tax type to its report label. Only VAT is handled; any other value throws
        /// NotSupportedException.
        /// </summary>
        protected string TO_TYPE_CONST(TaxType source)
        {
            switch(source)
            {
                case TaxType.VAT:
                    {
                        return "[НДС]";
                    }

                default:
                    {
                        throw new NotSupportedException();
                    }
            }
        }

        /// <summary>
        /// Reads the end-of-session total amount counter per operation type. END_ACCUMULATIONS
        /// reads the same counter and adds the session amount, so the two blocks differ by exactly
        /// this session's request amounts. The method is virtual so a subclass can take the start
        /// figures from elsewhere.
        /// </summary>
        protected virtual AccumulationsView START_ACCUMULATIONS()
        {
            AccumulationsView result = new AccumulationsView();

            foreach(OperationType operationType in OperationType.Values)
            {
                AccumulationsViewHelper.SetAmount(result, operationType, VALUE_OF(END_WORKSESSION_TOTAL_AMOUNT_COUNTER(operationType)));
            }

            return result;
        }

        /// <summary>
        /// Emits one view per operation type, even when all its values are zero. Each view combines
        /// counters, session registers and a per-payment breakdown for cash, card and mobile.
        /// </summary>
        protected OFDOperationView[] OPERATIONS()
        {
            // Payment types are resolved once before the loop because they do not depend on the
            // operation type.
            PaymentTypeHelper paymentTypeHelper = new PaymentTypeHelper(DeviceContext);

            PaymentType cashPaymentType = paymentTypeHelper.ProvidePaymentType<CashPayment>();
            PaymentType cardPaymentType = paymentTypeHelper.ProvidePaymentType<CardPayment>();
            PaymentType mobilePaymentType = paymentTypeHelper.ProvidePaymentType<MobilePayment>();

            List<OFDOperationView> result = new List<OFDOperationView>();

            foreach(OperationType operationType in OperationType.Values)
            {
                // TotalCount comes from a counter, while Count comes from the session ticket count
                // register, so the two figures can differ.
                int totalCount = VALUE_OF(TOTAL_COUNT_COUNTER(operationType));
                ushort count = VALUE_OF(OPERATIONAL(TICKET_COUNT_REGISTER(PLACED_IN_SESSION, operationType)));
                decimal amount = VALUE_OF(MONEY(REQUEST_AMOUNT_REGISTER(PLACED_IN_SESSION, operationType)));

                decimal discountAmount = OPERATIONS_MODIFIERS_AMOUNT(ModifierType.DISCOUNT, operationType);
                decimal markupAmount = OPERATIONS_MODIFIERS_AMOUNT(ModifierType.MARKUP, operationType);
                decimal changeAmount = VALUE_OF(MONEY(REQUEST_CHANGE_REGISTER(PLACED_IN_SESSION, operationType)));

                // One selector serves both MONEY and OPERATIONAL. Func is contravariant in its
                // input, so a selector over the abstract scheme converts to either concrete scheme
                // type.
                Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> cashPaymentRegister = PAYMENT_REGISTER(PLACED_IN_SESSION, cashPaymentType, operationType);
                Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> cardPaymentRegister = PAYMENT_REGISTER(PLACED_IN_SESSION, cardPaymentType, operationType);
                Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> mobilePaymentRegister = PAYMENT_REGISTER(PLACED_IN_SESSION, mobilePaymentType, operationType);

                decimal cashPaymentAmount = VALUE_OF(MONEY(cashPaymentRegister));
                ushort cashPaymentCount = VALUE_OF(OPERATIONAL(cashPaymentRegister));

                decimal cardPaymentAmount = VALUE_OF(MONEY(cardPaymentRegister));
                ushort cardPaymentCount = VALUE_OF(OPERATIONAL(cardPaymentRegister));

                decimal mobilePaymentAmount = VALUE_OF(MONEY(mobilePaymentRegister));
                ushort mobilePaymentCount = VALUE_OF(OPERATIONAL(mobilePaymentRegister));

                result.Add(new OFDOperationView
                {
                    Type = operationType.Name,
                    TotalCount = totalCount,
                    Count = count,
                    Amount = amount,
                    DiscountAmount = discountAmount,
                    MarkupAmount = markupAmount,
                    ChangeAmount = changeAmount,
                    Cash = new OFDPaymentView
                    {
                        Amount = cashPaymentAmount,
                        Count = cashPaymentCount
                    },
                    Card = new OFDPaymentView
                    {
                        Amount = cardPaymentAmount,
                        Count = cardPaymentCount
                    },
                    Mobile = new OFDPaymentView
                    {
                        Amount = mobilePaymentAmount,
                        Count = mobilePaymentCount
                    }
                });
            }

            return result.ToArray();
        }

        /// <summary>
        /// Virtual hook for the discount and markup amounts in OPERATIONS. The default matches
        /// MODIFICATORS_ITEMS_AMOUNT and adds the item-level and request-level modifier registers.
        /// </summary>
        protected virtual decimal OPERATIONS_MODIFIERS_AMOUNT(ModifierType modifierType, OperationType operationType)
        {
            return VALUE_OF(MONEY(REQUEST_ITEM_MODIFIER_REGISTER(PLACED_IN_SESSION, modifierType, operationType))) + VALUE_OF(MONEY(REQUEST_MODIFIER_REGISTER(PLACED_IN_SESSION, modifierType, operationType)));
        }

        /// <summary>
        /// Emits one view per money placement type. TotalCount comes from that type's counter,
        /// while Count and Amount are read from the session operational and money registers named
        /// by the same selector.
        /// </summary>
        protected MoneyPlacementOperationView[] MONEY_PLACEMENTS()
        {
            List<MoneyPlacementOperationView> result = new List<MoneyPlacementOperationView>();

            foreach(MoneyPlacementType moneyPlacementType in MoneyPlacementType.Values)
            {
                Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> moneyPlacementRegister = MONEY_PLACEMENT_REGISTER(PLACED_IN_SESSION, moneyPlacementType);

                result.Add(new MoneyPlacementOperationView
                {
                    Type = moneyPlacementType.Name,
                    TotalCount = VALUE_OF(TOTAL_COUNT_COUNTER(moneyPlacementType)),
                    Count = VALUE_OF(OPERATIONAL(moneyPlacementRegister)),
                    Amount = VALUE_OF(MONEY(moneyPlacementRegister))
                });
            }

            return result.ToArray();
        }

        protected AnnulledOperationsView ANNULLED_OPERATIONS()
        {
            AnnulledOperationsView result = new AnnulledOperationsView();

            return result;
        }

        /// <summary>
        /// The cash sum is read from the absolute place rather than the session place.
        /// </summary>
        protected decimal CASH_SUM()
        {
            return VALUE_OF(MONEY(CASH_SUM_REGISTER(ABSOLUTE)));
        }

        /// <summary>
        /// Net session revenue is sales minus purchases plus returned purchases minus returned
        /// sales. With sell 500, buy 100, return buy 20 and return sell 50, the result is 500 - 100
        /// + (20 - 50) = 370.
        /// </summary>
        protected decimal REVENUE()
        {
            return VALUE_OF(MONEY(REQUEST_AMOUNT_REGISTER(PLACED_IN_SESSION, OperationType.SELL))) - VALUE_OF(MONEY(REQUEST_AMOUNT_REGISTER(PLACED_IN_SESSION, OperationType.BUY))) + 
                    (VALUE_OF(MONEY(REQUEST_AMOUNT_REGISTER(PLACED_IN_SESSION, OperationType.RETURN_BUY))) - VALUE_OF(MONEY(REQUEST_AMOUNT_REGISTER(PLACED_IN_SESSION, OperationType.RETURN_SELL))));
        }

        /// <summary>
        /// Each operation type's end figure is the end-of-session counter plus that type's session
        /// request amount. With a counter of 1000 and session sales of 250, the sell end
        /// accumulation is 1250 while the start value stays 1000.
        /// </summary>
        protected AccumulationsView END_ACCUMULATIONS()
        {
            AccumulationsView result = new AccumulationsView();

            foreach(OperationType operationType in OperationType.Values)
            {
                AccumulationsViewHelper.SetAmount(result, operationType, VALUE_OF(END_WORKSESSION_TOTAL_AMOUNT_COUNTER(operationType)) + VALUE_OF(MONEY(REQUEST_AMOUNT_REGISTER(PLACED_IN_SESSION, operationType))));
            }

            return result;
        }

        #region Common

        /// <summary>
        /// Expression-bodied, so the table is fetched from the device context on every access
        /// rather than held in a field.
        /// </summary>
        protected SectionsTable SECTIONS_TABLE => DeviceContext.TablesManager.SectionsTable;

        protected TaxGroupsTable TAX_GROUPS_TABLE => DeviceContext.TablesManager.TaxGroupsTable;

        #endregion

        #region Providers

        /// <summary>
        /// The counter providers wrap CountersManager and CountersManagerHelper lookups so that
        /// builders read every counter through VALUE_OF.
        /// </summary>
        protected CounterManager<int, NFDDomain.Classes.Entities.Counters.IntegerCounter> Z_REPORT_NUMBER_COUNTER()
        {
            return CountersManager.ZReportNumber;
        }

        protected CounterManager<int, NFDDomain.Classes.Entities.Counters.IntegerCounter> TOTAL_COUNT_COUNTER(OperationType operationType)
        {
            return CountersManagerHelper.TotalCount(CountersManager, operationType);
        }

        protected CounterManager<int, NFDDomain.Classes.Entities.Counters.IntegerCounter> TOTAL_COUNT_COUNTER(MoneyPlacementType moneyPlacementType)
        {
            return CountersManagerHelper.TotalCount(CountersManager, moneyPlacementType);
        }

        protected CounterManager<decimal, NFDDomain.Classes.Entities.Counters.DecimalCounter> START_WORKSESSION_TOTAL_AMOUNT_COUNTER(OperationType operationType)
        {
            return CountersManagerHelper.StartWorkSessionTotalAmount(CountersManager, operationType);
        }

        protected CounterManager<decimal, NFDDomain.Classes.Entities.Counters.DecimalCounter> END_WORKSESSION_TOTAL_AMOUNT_COUNTER(OperationType operationType)
        {
            return CountersManagerHelper.EndWorkSessionTotalAmount(CountersManager, operationType);
        }

        /// <summary>
        /// Generic over the value and counter types, so the same call reads both the int and the
        /// decimal counters.
        /// </summary>
        protected TValue VALUE_OF<TValue, TCounter>(CounterManager<TValue, TCounter> source)
            where TCounter : NFDDomain.Classes.Entities.Counters.Base.AbstractCounter<TValue>, new()
        {
            return source.Value;
        }

        /// <summary>
        /// The register providers return deferred selectors rather than registers. Each lambda
        /// captures its arguments and picks a scheme item only when MONEY or OPERATIONAL hands it a
        /// scheme.
        /// </summary>
        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> X_REPORT_NUMBER_REGISTER(RegisterPlace registerPlace)
        {
            return x => x.ProvideSimpleSchemeItem(registerPlace, RegisterType.X_REPORT_NUMBER);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> CASH_SUM_REGISTER(RegisterPlace registerPlace)
        {
            return x => x.ProvideSimpleSchemeItem(registerPlace, RegisterType.CASH_SUM);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> SECTION_REGISTER(RegisterPlace registerPlace, Section section, OperationType operationType)
        {
            return x => x.ProvideSectionRegister(registerPlace, section, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> REQUEST_ITEM_MODIFIER_REGISTER(RegisterPlace registerPlace, ModifierType modifierType, OperationType operationType)
        {
            return x => x.ProvideRequestItemModifierRegister(registerPlace, modifierType, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> REQUEST_MODIFIER_REGISTER(RegisterPlace registerPlace, ModifierType modifierType, OperationType operationType)
        {
            return x => x.ProvideRequestModifierRegister(registerPlace, modifierType, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> REQUEST_HAS_MODIFIERS_REGISTER(RegisterPlace registerPlace, ModifierType modifierType, OperationType operationType)
        {
            return x => x.ProvideRequestHasModifiersRegister(registerPlace, modifierType, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> REQUEST_AMOUNT_REGISTER(RegisterPlace registerPlace, OperationType operationType)
        {
            return x => x.ProvideRequestAmountRegister(registerPlace, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> REQUEST_CHANGE_REGISTER(RegisterPlace registerPlace, OperationType operationType)
        {
            return x => x.ProvideRequestChangeRegister(registerPlace, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> TICKET_COUNT_REGISTER(RegisterPlace registerPlace, OperationType operationType)
        {
            return x => x.ProvideTicketCountRegister(registerPlace, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> TAX_REGISTER(RegisterPlace registerPlace, TaxGroupKind taxGroupKind, OperationType operationType)
        {
            return x => x.ProvideTaxRegister(registerPlace, taxGroupKind, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> TAX_TURNOVER_REGISTER(RegisterPlace registerPlace, TaxGroupKind taxGroupKind, OperationType operationType)
        {
            return x => x.ProvideTaxTurnoverRegister(registerPlace, taxGroupKind, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> TAX_TURNOVER_WITHOUT_TAX_REGISTER(RegisterPlace registerPlace, TaxGroupKind taxGroupKind, OperationType operationType)
        {
            return x => x.ProvideTaxTurnoverWithoutTaxRegister(registerPlace, taxGroupKind, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> PAYMENT_REGISTER(RegisterPlace registerPlace, PaymentType paymentType, OperationType operationType)
        {
            return x => x.ProvidePaymentRegister(registerPlace, paymentType, operationType);
        }

        protected Func<AbstractRegistersScheme, AbstractRegisterSchemeItem> MONEY_PLACEMENT_REGISTER(RegisterPlace registerPlace, MoneyPlacementType moneyPlacementType)
        {
            return x => x.ProvideMoneyPlacementRegister(registerPlace, moneyPlacementType);
        }

        /// <summary>
        /// Resolves a selector against the operational registers scheme; the resulting register
        /// holds an unsigned 16-bit count.
        /// </summary>
        protected OperationalRegister OPERATIONAL(Func<OperationalRegistersScheme, AbstractRegisterSchemeItem> predicate)
        {
            return RegistersDriverPart.Operational(predicate);
        }

        /// <summary>
        /// Resolves a selector against the money registers scheme, whose registers hold decimal
        /// amounts.
        /// </summary>
        protected MoneyRegister MONEY(Func<MoneyRegistersScheme, AbstractRegisterSchemeItem> predicate)
        {
            return RegistersDriverPart.Money(predicate);
        }

        /// <summary>
        /// These overloads let call sites unwrap MONEY and OPERATIONAL results with the same
        /// VALUE_OF name used for counters.
        /// </summary>
        protected ushort VALUE_OF(OperationalRegister source)
        {
            return source.Value;
        }

        protected decimal VALUE_OF(MoneyRegister source)
        {
            return source.Value;
        }

        #endregion
    }
}
