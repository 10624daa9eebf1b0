/*
 * Builds the data for an X or Z report from the device's in-session money and operational
 * registers, plus its hardware counters. Each public Create method picks the report number and
 * hands a new report object to FillInternal. The Z number comes from the counters manager; the X
 * number comes from one operational register. FillInternal fills the report in a fixed order:
 * section figures, their sum, modifier figures, modifier-adjusted totals, taxes, per-operation
 * figures, deposits and withdrawals, drawer cash, revenue and cumulative totals. Later steps read
 * the totals that earlier steps produce, so that order matters.
 */
#region Using Directives

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.DriverParts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.FiscalizationService;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;
using System;
using System.Linq;
using System.Collections.Generic;

#endregion

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Factories
    {
    /// <summary>
    /// Получает данные по результату регистраций операций для формирования фискального документа. 
    /// Использует данные из фискальной памяти.
    /// </summary>
    public class OfflineReportResultFactory
        {
        #region Properties

        /// <summary>
        /// Получает ссылку на менеджер аппаратных счетчиков.
        /// </summary>
        private CountersManager CountersManager
            {
            get;
            }

        /// <summary>
        /// Получает ссылку на менеджер рабочей смены.
        /// </summary>
        private WorkSessionManager WorkSessionManager
        {
            get;
        }

        /// <summary>
        /// Получает ссылку на драйвер регистрации в приборе.
        /// </summary>
        private RegistersDriverPart RegistersDriverPart
            {
            get;
            }

        /// <summary>
        /// Получает таблицу налоговых групп.
        /// </summary>
        private TaxGroupsTable TaxGroupsTable
            {
            get;
            }

        /// <summary>
        /// Получает номера типов оплат.
        /// </summary>
        private Int32[] PaymentTypeNumbers
            {
            // Operations reads indices 0, 1 and 2 of this array as the credit, tare and card
            // payment type numbers, so it must hold at least three entries.
            get;
            }
        #endregion

        #region Constructors
        /// <summary>
        /// Создает экземпляр класса.
        /// </summary>
        /// <param name="context">Контекст настроек подключения к устройству.</param>
        /// <param name="countersManager">Менеджер аппаратных счетчиков.</param>
        /// <param name="workSessionManager">Менеджер рабочей смены.</param>
        /// <param name="registersDriverPart">Драйвер регистрации в приборе.</param>
        public OfflineReportResultFactory(DeviceContext context, CountersManager countersManager, WorkSessionManager workSessionManager, RegistersDriverPart registersDriverPart)
            {
            // The tax groups table and the payment type numbers are taken from the context once,
            // here, and reused by every report built by this instance.
            TablesManager tablesManager = 
                context.TablesManager;
            TaxGroupsTable = 
                tablesManager.Get<TaxGroupsTable>();
            PaymentTypeNumbers = 
                context.PaymentTypeNumbers;
            CountersManager = 
                countersManager;
            WorkSessionManager =
                workSessionManager;
            RegistersDriverPart = 
                registersDriverPart;
            }
        #endregion

        #region Methods

        /// <summary>
        /// Формирует данные необходимые для Z-отчета.
        /// </summary>
        /// <returns>Данные Z-отчета</returns>
        public OFDZReportData CreateZReport(string documentLanguage)
            {
            OFDZReportData zReportData =
                new OFDZReportData();

            // The Z report number comes from the counters manager's ZReportNumber counter, not
            // from a register lookup.
            return
                FillInternal(zReportData, CountersManager.ZReportNumber.Value, documentLanguage);
            }

        /// <summary>
        /// Формирует данные необходимые для X-отчета.
        /// </summary>
        /// <returns>Данные X-отчета</returns>
        public OFDXReportData CreateXReport(string documentLanguage)
            {
            OFDXReportData xReportData =
                new OFDXReportData();

            // The X report number is read from the operational registers; Single throws unless
            // exactly one register has the X_REPORT_NUMBER type.
            return
                FillInternal(
                    xReportData,
                    RegistersDriverPart
                        .Operational<SimpleRegisterSchemeItem>(x => x.Type == RegisterType.X_REPORT_NUMBER)
                        .Single()
                        .Value,
                    documentLanguage
                );
            }
       
        #region Helpers
        /// <summary>
        /// Заполняет данные отчета из фискальной памяти.
        /// </summary>
        /// <typeparam name="T">Тип отчета.</typeparam>
        /// <param name="report">Атрибуты отчета.</param>
        /// <returns>Заполненный отчет</returns>
        private T FillInternal<T>(T report, Int32 reportNumber, string documentLanguage) where T :
            ZXReportData
            {
            // The creation time is the host's local clock at fill time, not a value read from the
            // device.
            report.ReportCreationDateTime = 
                DateTime.Now;
            // A session number of 0 is reported as 1. For example, a counter of 0 gives 1, and a
            // counter of 7 gives 7.
            report.WorkSessionNumber =
                WorkSessionManager.Number == 0 ? 1 : WorkSessionManager.Number;
            report.ReportNumber =
                reportNumber;
            // Sections must run before SectionsTotal, which sums them. SectionsTotal and
            // Modificators both feed TotalResult, and TotalResult is then passed to Operations,
            // Revenue and EndWorkSessionAccumulations. Moving any of these assignments above the
            // ones it reads would make it read a report field that is not yet filled.
            report.Sections =
                Sections();
            report.SectionsTotal =
                SectionsTotal(report.Sections);
            report.Modificators =
                Modificators();
            report.TotalResult =
                TotalResult(report.SectionsTotal, report.Modificators);
            report.Taxes =
                Taxes();
            // The start accumulations come straight from counters and do not depend on any session
            // figure computed above.
            report.StartWorkSessionAccumulations =
                StartWorkSessionAccumulations();
            report.Operations =
                Operations(report.TotalResult);
            report.MoneyPlacementOperations =
                MoneyPlacementOperations();
            report.AnnulledOperations =
                AnnulledOperations();
            // Drawer cash is read from an absolute register, not an in-session one like the other
            // figures.
            report.CashSum =
                CashSum();
            report.Revenue = 
                Revenue(report.TotalResult);
            report.EndWorkSessionAccumulations =
                EndWorkSessionAccumulations(report.TotalResult);
            report.DocumentLanguage =
                documentLanguage;
            
            return report;
            }
        /// <summary>
        /// Формирует нижние ненулевые данные регистраций по секциям.
        /// </summary>
        /// <returns>Нижние ненулевые данные регистраций по секциям.</returns>
        private SectionView[] Sections()
            {
            // The dictionary is keyed by section. The sell, buy and two return registers of a
            // section are separate money registers, and this key merges them into one SectionView.
            Dictionary<Section, SectionView> result =
                new Dictionary<Section, SectionView>();

            // Only in-session section money registers are visited; each one carries a section and
            // an operation type.
            foreach (SectionRegisterSchemeItem sectionScheme in RegistersDriverPart.moneyScheme.OfType<SectionRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_SESSION))
                {
                // The operational register with the same place, section and operation type holds
                // the receipt count that pairs with this money register.
                AbstractRegisterSchemeItem registerScheme =
                    RegistersDriverPart.operationalScheme.ProvideSectionRegister(sectionScheme.Place, sectionScheme.Section, sectionScheme.OperationType);

                decimal money =
                    RegistersDriverPart.Money(sectionScheme.Number).Value;

                UInt16 ticketCount =
                    RegistersDriverPart.Operational(registerScheme.Number).Value;

                // A register pair is skipped only when both money and count are zero, so a pair
                // with count 2 and money 0 is still reported. A section with no nonzero pair never
                // gets a view.
                if (money == Decimal.Zero && ticketCount == 0)
                    {
                    continue;
                    }

                // The view is created on the first nonzero register of a section, with its Name
                // taken from GetSectionCode.
                if (!result.ContainsKey(sectionScheme.Section))
                    {
                    result.Add(
                        sectionScheme.Section,
                        new SectionView
                            {
                            Name = GetSectionCode(sectionScheme.Section)
                            }
                    );
                    }

                SectionView sectionView = 
                    result[sectionScheme.Section];

                // Values are assigned, not added, so a second register with the same section and
                // operation type would replace the earlier one. An operation type other than these
                // four leaves the view unchanged.
                if (sectionScheme.OperationType == OperationType.SELL) {
                    sectionView.SellAmount = money;
                    sectionView.SellCount = ticketCount;
                    }
                else if (sectionScheme.OperationType == OperationType.BUY) {
                    sectionView.BuyAmount = money;
                    sectionView.BuyCount = ticketCount;
                    }
                else if (sectionScheme.OperationType == OperationType.RETURN_SELL) {
                    sectionView.SellReturnAmount = money;
                    sectionView.SellReturnCount = ticketCount;
                    }
                else if (sectionScheme.OperationType == OperationType.RETURN_BUY) {
                    sectionView.BuyReturnAmount = money;
                    sectionView.BuyReturnCount = ticketCount;
                    }
                }

            // Only sections with data are in the dictionary, so the array can be empty.
            return
                result.Values.ToArray();
            }

        /// <summary>
        /// Формирует данные регистраций итогов по секциям.
        /// </summary>
        /// <param name="sections">Данные регистраций по секциям ККМ.</param>
        /// <returns>Данные регистраций итогов по секциям.</returns>
        private SectionView SectionsTotal(SectionView[] sections)
            {
            // Each section's eight figures are added onto a new view, and an empty array returns
            // that view unchanged. For example, section A with sell 100 over 2 receipts and
            // section B with sell 50 over 1 receipt give sell 150 over 3.
            SectionView result =
                new SectionView();

            foreach (SectionView section in sections) {
                result.SellAmount += 
                    section.SellAmount;
                result.SellCount += 
                    section.SellCount;
                result.BuyAmount += 
                    section.BuyAmount;
                result.BuyCount += 
                    section.BuyCount;
                result.SellReturnAmount += 
                    section.SellReturnAmount;
                result.SellReturnCount += 
                    section.SellReturnCount;
                result.BuyReturnAmount += 
                    section.BuyReturnAmount;
                result.BuyReturnCount += 
                    section.BuyReturnCount;
                }

            return
                result;
            }

        /// <summary>
        /// Формирует данные регистраций по модификаторам.
        /// </summary>
        /// <returns>Данные регистраций по модификаторам.</returns>
        private ModificatorView[] Modificators()
            {
            // The dictionary is keyed by modifier type, so a modifier's sell, buy and return
            // registers share one view. Its Type is stored as the modifier type's Name, which
            // TotalResult compares to recognise discounts.
            Dictionary<ModifierType, ModificatorView> result =
                new Dictionary<ModifierType, ModificatorView>();

            foreach (ModifierRegisterSchemeItem modifierScheme in RegistersDriverPart.moneyScheme.OfType<ModifierRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_SESSION))
                {
                AbstractRegisterSchemeItem registerScheme
                    = RegistersDriverPart.operationalScheme.ProvideModifierRegister(modifierScheme.Place, modifierScheme.ModifierType, modifierScheme.OperationType);

                Decimal money =
                    RegistersDriverPart.Money(modifierScheme.Number).Value;

                UInt16 ticketCount =
                    RegistersDriverPart.Operational(registerScheme.Number).Value;

                // Here a register is dropped when either its money or its count is zero, so an
                // amount with a zero count is left out of the report.
                if (money == Decimal.Zero || ticketCount == 0) {
                    continue;
                    }

                if (!result.ContainsKey(modifierScheme.ModifierType))
                    {
                    result.Add(
                        modifierScheme.ModifierType,
                        new ModificatorView
                            {
                            Type = modifierScheme.ModifierType.Name
                            }
                    );
                    }

                ModificatorView modifierView =
                    result[modifierScheme.ModifierType];

                // As in Sections, values are assigned, not added, so a repeated modifier type and
                // operation type pair keeps only the last register read.
                if (modifierScheme.OperationType == OperationType.SELL)
                    {
                    modifierView.SellAmount = money;
                    modifierView.SellCount = ticketCount;
                    }
                else if (modifierScheme.OperationType == OperationType.BUY)
                    {
                    modifierView.BuyAmount = money;
                    modifierView.BuyCount = ticketCount;
                    }
                else if (modifierScheme.OperationType == OperationType.RETURN_SELL)
                    {
                    modifierView.SellReturnAmount = money;
                    modifierView.SellReturnCount = ticketCount;
                    }
                else if (modifierScheme.OperationType == OperationType.RETURN_BUY)
                    {
                    modifierView.BuyReturnAmount = money;
                    modifierView.BuyReturnCount = ticketCount;
                    }
                }

            return result.Values.ToArray();
            }


        /// <summary>
        /// Формирует данные регистраций итогов по чеку.
        /// </summary>
        /// <param name="total">Данные регистраций итогов по секциям.</param>
        /// <param name="modifiers">Данные регистраций по модификаторам.</param>
        /// <returns>Данные регистраций итогов по чеку.</returns>
        private TotalResultView TotalResult(SectionView total, ModificatorView[] modifiers)
            {
            // The counts are copied from the section totals and are never changed below; only the
            // amounts are adjusted by modifiers.
            TotalResultView result =
                new TotalResultView
                    {
                    SellAmount = total.SellAmount,
                    SellCount = total.SellCount,
                    BuyAmount = total.BuyAmount,
                    BuyCount = total.BuyCount,
                    SellReturnAmount = total.SellReturnAmount,
                    SellReturnCount = total.SellReturnCount,
                    BuyReturnAmount = total.BuyReturnAmount,
                    BuyReturnCount = total.BuyReturnCount
                    };

            // Each modifier amount is applied to the matching total. Discounts, found by a Type
            // equal to DISCOUNT's Name, are subtracted, and every other modifier type is added.
            // For example, section sell 1000, discount sell 100 and another modifier's sell 20
            // give 1000 - 100 + 20 = 920.
            foreach (ModificatorView modifier in modifiers)
                {
                Int32 multiplicator;

                if (modifier.Type == ModifierType.DISCOUNT.Name)
                    {
                    multiplicator = -1;
                    }
                else
                    {
                    multiplicator = 1;
                    }

                result.SellAmount += multiplicator * modifier.SellAmount;

                result.BuyAmount += multiplicator * modifier.BuyAmount;

                result.SellReturnAmount += multiplicator * modifier.SellReturnAmount;

                result.BuyReturnAmount += multiplicator * modifier.BuyReturnAmount;
                }

            return result;
            }

        /// <summary>
        /// Формирует данные регистраций по налогам.
        /// </summary>
        /// <returns>Данные регистраций по налогам.</returns>
        private TaxView[] Taxes()
            {
            List<TaxView> result = 
                new List<TaxView>();
            
            // Every pair of tax group and operation type is checked against its in-session tax
            // register and its turnover register.
            foreach (TaxGroupKind taxGroup in TaxGroupKind.Values)
                {
                // The percent comes from the tax groups table row for the group, so it is the same
                // for every operation type of that group.
                Decimal percent =
                    TaxGroupsTable[taxGroup].Percent;

                foreach (OperationType operationType in OperationType.Values)
                    {
                    string type =
                        operationType.Name;
                    
                    // Money takes a lambda here, so the driver resolves the register from its
                    // scheme through ProvideTaxRegister instead of taking a register number.
                    Decimal amount =
                        RegistersDriverPart.Money(
                            x => x.ProvideTaxRegister(RegisterPlace.IN_SESSION, taxGroup, operationType)
                        ).Value;
                    
                    Decimal turnover =
                        RegistersDriverPart.Money(
                            x => x.ProvideTaxTurnoverRegister(RegisterPlace.IN_SESSION, taxGroup, operationType)
                        ).Value;

                    // An entry is dropped only when both values are zero, so an entry with
                    // turnover but no tax, as at a zero rate, is kept.
                    if (amount == Decimal.Zero && turnover == Decimal.Zero) {
                        continue;
                        }

                    // Every entry gets the same fixed Type label, and OperationType holds the
                    // operation's Name.
                    result.Add(
                        new TaxView()
                        {
                        Percent = percent,
                        OperationType = type,
                        Type = "НДС",
                        Amount = amount,
                        Turnover = turnover
                        }
                    );
                    }
                }

            return result.ToArray();
            }

        /// <summary>
        /// Формирует данные регистраций общего денежного итога документа.
        /// </summary>
        /// <returns>Данные регистраций общего денежного итога документа.</returns>
        private AccumulationsView StartWorkSessionAccumulations()
            {
            // This reads the four EndWorkSession total counters as they stand.
            // EndWorkSessionAccumulations adds the session totals to the same counters, so end
            // minus start equals the session's modifier-adjusted totals.
            return new AccumulationsView
                {
                SellAmount = CountersManager.EndWorkSessionSellTotalAmount.Value,
                BuyAmount = CountersManager.EndWorkSessionBuyTotalAmount.Value,
                SellReturnAmount =
                    CountersManager.EndWorkSessionSellReturnTotalAmount.Value,
                BuyReturnAmount =
                    CountersManager.EndWorkSessionBuyReturnTotalAmount.Value
                };
            }

        /// <summary>
        /// Формирует данные регистраций итогов по видам операций.
        /// </summary>
        /// <param name="totalResult">Данные регистраций итогов по чеку.</param>
        /// <returns>Данные регистраций итогов по видам операций.</returns>
        private OFDOperationView[] Operations(TotalResultView totalResult)
        {
            List<OFDOperationView> result =
                new List<OFDOperationView>();

            // One view is produced for every operation type, even one with no activity, because
            // this method has no zero filter.
            foreach (OperationType type in OperationType.Values)
            {
                // These are the in-session payment-type money registers for this operation type;
                // the lookups below pick one of them by payment type number.
                List<PaymentTypeRegisterSchemeItem> schemeRow =
                    RegistersDriverPart
                        .moneyScheme
                        .OfType<PaymentTypeRegisterSchemeItem>()
                        .Where(x => x.Place == RegisterPlace.IN_SESSION)
                        .Where(x => x.OperationType == type)
                        .ToList();

                // Cash is always payment type number 1. Single throws unless exactly one register
                // for this operation type has that number.
                Decimal cash =
                    RegistersDriverPart
                        .Money(
                        schemeRow.Single(x => x.PaymentType.Number == 1).Number
                        ).Value;

                // Credit, tare and card use PaymentTypeNumbers[0], [1] and [2]. If one of those
                // equals 1, that field reads the same register as cash.
                Decimal credit =
                    RegistersDriverPart
                        .Money(
                        schemeRow.Single(x => x.PaymentType.Number == PaymentTypeNumbers[0]).Number
                        ).Value;

                Decimal tare =
                    RegistersDriverPart
                        .Money(
                        schemeRow.Single(x => x.PaymentType.Number == PaymentTypeNumbers[1]).Number
                        ).Value;

                Decimal card =
                    RegistersDriverPart
                        .Money(
                        schemeRow.Single(x => x.PaymentType.Number == PaymentTypeNumbers[2]).Number
                        ).Value;

                // Count is the number of receipts of this type, read from the operational
                // ticket-count register provided for the type.
                UInt16 count =
                    RegistersDriverPart
                        .Operational(
                            RegistersDriverPart
                                .operationalScheme
                                .ProvideTicketCountRegister(type)
                                .Number
                        ).Value;

                OFDOperationView operationView
                    = new OFDOperationView()
                    {
                    Type = type.Name,
                    Cash = cash,
                    Credit = credit,
                    Card = card,
                    Tare = tare,
                    Count = count
                    };
                    
                // Amount is the modifier-adjusted total from TotalResult, not the sum of the
                // payment fields, and TotalCount is the hardware counter for the type. An
                // operation type other than these four leaves both unset.
                if (type == OperationType.SELL)
                {
                    operationView.Amount = totalResult.SellAmount;
                    operationView.TotalCount = CountersManager.SellTotalCount.Value;
                }
                else if (type == OperationType.BUY)
                {
                    operationView.Amount = totalResult.BuyAmount;
                    operationView.TotalCount = CountersManager.BuyTotalCount.Value;
                }
                else if (type == OperationType.RETURN_SELL)
                {
                    operationView.Amount = totalResult.SellReturnAmount;
                    operationView.TotalCount = CountersManager.SellReturnTotalCount.Value;
                }
                else if (type == OperationType.RETURN_BUY)
                {
                    operationView.Amount = totalResult.BuyReturnAmount;
                    operationView.TotalCount = CountersManager.BuyReturnTotalCount.Value;
                }

                result.Add(operationView);
            }

            return result.ToArray();
        }

        /// <summary>
        /// Формирует данные регистраций по операциям по внесению и изъятию денег.
        /// </summary>
        /// <returns>Данные регистраций по операциям по внесению и изъятию денег.</returns>
        private MoneyPlacementOperationView[] MoneyPlacementOperations()
            {
            // The dictionary holds one view per placement type, shared by all registers of that
            // type.
            Dictionary<MoneyPlacementType, MoneyPlacementOperationView> result =
                new Dictionary<MoneyPlacementType, MoneyPlacementOperationView>();

            foreach (MoneyPlacementTypeRegisterSchemeItem moneyPlacementScheme in RegistersDriverPart.moneyScheme.OfType<MoneyPlacementTypeRegisterSchemeItem>().Where(x => x.Place == RegisterPlace.IN_SESSION))
                {
                AbstractRegisterSchemeItem registerScheme
                    = RegistersDriverPart.operationalScheme.ProvideMoneyPlacementRegister(moneyPlacementScheme.Place, moneyPlacementScheme.OperationType);

                Decimal money =
                    RegistersDriverPart.Money(moneyPlacementScheme.Number).Value;

                UInt16 ticketCount =
                    RegistersDriverPart.Operational(registerScheme.Number).Value;

                // TotalCount is set once, when the view is created. DEPOSIT takes the deposit
                // counter, and every other placement type takes the withdrawal counter.
                if (!result.ContainsKey(moneyPlacementScheme.OperationType))
                    {
                    result.Add(
                        moneyPlacementScheme.OperationType,
                        new MoneyPlacementOperationView()
                            {
                            Type = moneyPlacementScheme.OperationType.Name,
                            TotalCount =
                                moneyPlacementScheme.OperationType == MoneyPlacementType.DEPOSIT ?
                                CountersManager.DepositTotalCount.Value :
                                CountersManager.WithdrawalTotalCount.Value
                            }
                        );
                    }

                MoneyPlacementOperationView operationView =
                    result[moneyPlacementScheme.OperationType];

                // Unlike in Sections and Modificators, amounts and counts are added up, and zero
                // registers are not skipped. A placement type therefore appears whenever a
                // register exists for it. For example, two deposit registers of 300 and 200 give
                // 500.
                operationView.Amount += money;

                operationView.Count += ticketCount;
                }

            return result.Values.ToArray();
            }

        /// <summary>
        /// Формирует данные регистраций по аннулированным операциям.
        /// </summary>
        /// <returns>Данные регистраций по аннулированным операциям.</returns>
        private AnnulledOperationsView AnnulledOperations()
            {
            return new AnnulledOperationsView();
            }

        /// <summary>
        /// Формирует данные регистрации денег в ящике.
        /// </summary>
        /// <returns>Данные регистрации денег в ящике.</returns>
        private decimal CashSum()
            {
            // Single throws unless exactly one absolute register has the CASH_SUM type.
            return
                RegistersDriverPart
                    .Money<SimpleRegisterSchemeItem>(x => x.Type == RegisterType.CASH_SUM && x.Place == RegisterPlace.ABSOLUTE)
                    .Single()
                    .Value;
            }

        /// <summary>
        /// Формирует данные регистрации выручки.
        /// </summary>
        /// <returns>Данные регистрации выручки.</returns>
        private decimal Revenue(TotalResultView totalResult)
        {
            // Revenue is sells minus purchases, plus purchase returns, minus sell returns. For
            // example, sell 1000, buy 200, buy return 30 and sell return 50 give 1000 - 200 + (30
            // - 50) = 780.
            return totalResult.SellAmount - totalResult.BuyAmount + (totalResult.BuyReturnAmount - totalResult.SellReturnAmount);
        }

        /// <summary>
        /// Формирует данные регистраций общего денежного итога документа.
        /// </summary>
        /// <param name="totalResult">Данные регистраций итогов по чеку.</param>
        /// <returns>Данные регистраций общего денежного итога документа</returns>
        private AccumulationsView EndWorkSessionAccumulations(TotalResultView totalResult)
            {
            // Each figure is the counter value plus the session total of the same kind. For
            // example, a sell counter of 5000 and a session sell total of 920 give 5920.
            return new AccumulationsView
                {
                SellAmount =
                    CountersManager.EndWorkSessionSellTotalAmount.Value
                    + totalResult.SellAmount,

                BuyAmount =
                    CountersManager.EndWorkSessionBuyTotalAmount.Value
                    + totalResult.BuyAmount,

                SellReturnAmount =
                    CountersManager.EndWorkSessionSellReturnTotalAmount.Value
                    + totalResult.SellReturnAmount,

                BuyReturnAmount =
                    CountersManager.EndWorkSessionBuyReturnTotalAmount.Value
                    + totalResult.BuyReturnAmount
                };
            }
        #endregion

        /// <summary>
        /// Формирует код секции.
        /// </summary>
        /// <param name="section">Секция из регистра.</param>
        /// <returns>Код секции в виде строки.</returns>
        private static String GetSectionCode(Section section)
            {
            // Returns the section's Name as the string used for SectionView.Name.
            return
                string.Format("{0}", section.Name);
            }
        #endregion
        }
    }
