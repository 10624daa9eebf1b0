/*
 * Checks fiscal requests against device limits and against their own internal arithmetic. The bill
 * width limits come from the DeviceContext given to the constructor. A session-closing request
 * gets only the width check. An operation request gets the width check, and a complex operation
 * gets an ordered chain of checks: amount sign, domain data, items, payments, modifiers, taxes,
 * totals and customer details. The tax checks rest on static helpers that flatten items, modifiers
 * and request-level taxes. They recompute each tax from its percent and group taxes by type and
 * percent. UsingContextFrom must supply a KKMManager before a request carrying a customer BIN is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Helpers.Comparers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Domains;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.ExtensionOptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Taxes;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Helpers.FetchingHelpers;
using static com.aldalin.brasalor.Commons.Helpers.Objects.IsEmptyExtensions;
using static com.aldalin.brasalor.Commons.Helpers.CommonObjects.DecimalExtensions;
using static com.aldalin.brasalor.Commons.Helpers.Enums.EnumHelper;
using static com.aldalin.brasalor.NHibernateContext.Helpers.NHibernateExtensions;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Validators
{
    public class RequestValidator
    {

        /// <summary>
        /// Supplies FiscalizationConfiguration, whose BillContentMinWidth and BillContentMaxWidth
        /// bound every request's bill width.
        /// </summary>
        private DeviceContext DeviceContext { get; }

        /// <summary>
        /// Stays null until UsingContextFrom runs. It is read only by ValidateCustomerInfo, which
        /// compares the seller BIN with the customer BIN.
        /// </summary>
        private KKMManager KKM { get; set; }

        public RequestValidator(DeviceContext deviceContext)
        {
            DeviceContext = deviceContext;
        }

        /// <summary>
        /// Replaces any earlier manager and returns the same validator, so a call such as new
        /// RequestValidator(ctx).UsingContextFrom(kkm).Validate(request) can be chained.
        /// </summary>
        public RequestValidator UsingContextFrom(KKMManager kkm)
        {
            KKM = kkm;
            return this;
        }

        public void Validate(WorkSessionClosingRequest request)
        {
            ValidateBillContentWidth(request);
        }

        /// <summary>
        /// Every operation request gets the width check. Only AbstractComplexOperationRequest
        /// instances also get the amount, item, payment and tax checks.
        /// </summary>
        public void Validate(AbstractOperationRequest request)
        {
            ValidateBillContentWidth(request);

            if (request is AbstractComplexOperationRequest operationRequest)
            {
                ValidateComplexOperationRequest(operationRequest);
            }
        }

        /// <summary>
        /// The amount may be zero but not negative. The later checks run in this fixed order, each
        /// over the whole request.
        /// </summary>
        private void ValidateComplexOperationRequest(AbstractComplexOperationRequest request)
        {
            AssertionHelper.AssertThat(request.Amount).IsGreaterOrEqualThan(decimal.Zero).Return(37, "Сумма операции должна быть больше или равна нулю.");
            ValidateDomain(request);
            ValidateItems(request);
            ValidatePayments(request);
            ValidateModifiers(request);
            ValidateTaxes(request);
            ValidateAmounts(request);
            ValidateCustomerInfo(request);
        }

        private void ValidateBillContentWidth(AbstractOperationRequest operationRequest)
        {
            var billContentWidth = operationRequest.BillContentWidth;

            // The same bounds check also appears in the WorkSessionClosingRequest overload,
            // because the two request types are checked separately here.
            AssertionHelper.AssertThat(billContentWidth).IsBetween(DeviceContext.FiscalizationConfiguration.BillContentMinWidth, DeviceContext.FiscalizationConfiguration.BillContentMaxWidth)
                .Return(173, "Ширина чека должна находится в диапазоне между {1} и {2}");
        }

        private void ValidateBillContentWidth(WorkSessionClosingRequest request)
        {
            var billContentWidth = request.BillContentWidth;

            AssertionHelper.AssertThat(billContentWidth).IsBetween(DeviceContext.FiscalizationConfiguration.BillContentMinWidth, DeviceContext.FiscalizationConfiguration.BillContentMaxWidth)
                .Return(173, "Ширина чека должна находится в диапазоне между {1} и {2}");
        }

        /// <summary>
        /// A request without a domain passes. A domain of a type not listed in the switch matches
        /// no case and gets no checks.
        /// </summary>
        private void ValidateDomain(AbstractComplexOperationRequest operationRequest)
        {
            var domain = operationRequest.Domain;

            if (domain == null)
                return;

            switch (domain)
            {
                case DomainTrading validatable:
                    ValidateDomain(validatable);
                    break;
                // No overload takes DomainService or DomainHotels, so these calls bind to the
                // BaseServiceDomain overload and share its account-number rules.
                case DomainService validatable:
                    ValidateDomain(validatable);
                    break;
                case DomainGasOil validatable:
                    ValidateDomain(validatable);
                    break;
                case DomainHotels validatable:
                    ValidateDomain(validatable);
                    break;
                case DomainTaxi validatable:
                    ValidateDomain(validatable);
                    break;
                case DomainParking validatable:
                    ValidateDomain(validatable);
                    break;
            }
        }

        private static void ValidateDomain(DomainTrading validatable)
        {
        }

        /// <summary>
        /// The account number is required and limited to 255 characters.
        /// </summary>
        private static void ValidateDomain(BaseServiceDomain validatable)
        {
            AssertionHelper.AssertIsNotEmpty(validatable.AccountNumber).Return(277, "Номер счета должен быть указан.");
            AssertionHelper.AssertThat(validatable.AccountNumber.Length).IsLowerOrEqualThan(255).Return(278, "Номер счета не может быть длиннее {1} символов.");
        }

        private static void ValidateDomain(DomainGasOil validatable)
        {
            // Both numbers are optional and only their length is limited when present.
            if (validatable.CorrectionNumber.IsNotEmpty())
            {
                AssertionHelper.AssertThat(validatable.CorrectionNumber.Length).IsLowerOrEqualThan(255).Return(279, "Номер не может быть длиннее {1} символов.");
            }

            if (validatable.CardNumber.IsNotEmpty())
            {
                AssertionHelper.AssertThat(validatable.CardNumber.Length).IsLowerOrEqualThan(255).Return(280, "Номер карты не может быть длиннее {1} символов.");
            }
        }

        private static void ValidateDomain(DomainTaxi validatable)
        {
            // The car number is required, unlike the optional numbers of the gas and oil domain.
            AssertionHelper.AssertIsNotEmpty(validatable.CarNumber).Return(281, "Номер машины должен быть заполнен.");
            AssertionHelper.AssertThat(validatable.CarNumber.Length).IsLowerOrEqualThan(255).Return(282, "Номер машины не может быть длиннее {1} символов.");
        }

        private static void ValidateDomain(DomainParking validatable)
        {
        }

        private void ValidateItems(AbstractComplexOperationRequest operationRequest)
        {
            // Each rule below selects the offending items, and the rule holds only when that
            // selection is empty. A single bad item is enough to fail with that rule's code.
            AssertionHelper.AssertIsNotEmpty(operationRequest.Items).Return(283, "Список товаров или услуг не может быть пустым.");
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.Sum < decimal.Zero)).Return(284, "Сумма товара или услуги должна быть больше или равна нулю.");
            // Names are trimmed first, so a name made only of spaces counts as missing. Trim
            // passes null through instead of failing on it.
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => Trim(x.Name).IsEmpty())).Return(285, "Должно быть указано наименование товара или услуги.");
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.Name.Length > 255)).Return(286, "Наименование товара или услуги не может превышать 255 символов.");
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.SectionCode.IsEmpty())).Return(287, "Код секции/отдела должен быть указан.");
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.SectionCode.Length > 255)).Return(288, "Код секции или отдела не может превышать 255 символов.");
            // The label, product id, barcode and unit code are optional and only length-limited
            // when present. The unit code allows at most 5 characters, the others 255.
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.PhysicalLabel.IsNotEmpty() && x.PhysicalLabel.Length > 255)).Return(325, "Серия и номер акцизной марки не может превышать 255 символов.");
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.ProductId.IsNotEmpty() && x.ProductId.Length > 255)).Return(326, "Сквозной идентификатор товара или услуги не может превышать 255 символов.");
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.Barcode.IsNotEmpty() && x.Barcode.Length > 255)).Return(327, "Штрих-код товара или услуги не может превышать 255 символов.");
            AssertionHelper.AssertIsEmpty(operationRequest.Items.Where(x => x.MeasureUnitCode.IsNotEmpty() && x.MeasureUnitCode.Length > 5)).Return(328, "Код единицы измерения товара или услуги не может превышать 5 символов.");

        }

        private void ValidatePayments(AbstractComplexOperationRequest operationRequest)
        {
            var payments = operationRequest.Payments;
            AssertionHelper.AssertIsNotEmpty(payments).Return(560, "Набор платежей обязателен к заполнению.");
            // Payments are grouped by their entity class, so two CashPayment entries fail even
            // with different sums, while one cash and one card payment pass.
            AssertionHelper.AssertIsEmpty(payments.GroupBy(x => x.GetEntityClass()).ThatHas(x => x.Count() > 1)).Return(561, "Допустимо не более одного платежа каждого типа.");
            AssertionHelper.AssertIsEmpty(payments.Where(x => x.Sum < decimal.Zero)).Return(564, "Сумма платежа должна быть больше или равна нулю.");
            // This is an exact decimal comparison. For example, an amount of 100 paid as 60 cash
            // plus 40 by card passes, and 60 plus 39.99 fails.
            AssertionHelper.AssertThat(operationRequest.Amount).IsEqualTo(payments.Sum(x => x.Sum)).Return(563, "Сумма всех видов оплат должна быть равна общей сумме чека.");
        }

        private void ValidateModifiers(AbstractComplexOperationRequest operationRequest)
        {
            // Item modifiers come first and the request modifier comes last. The list is
            // materialised so the three checks enumerate it once each.
            var modifiers = MODIFIERS(operationRequest).ToList();
            AssertionHelper.AssertIsEmpty(modifiers.ThatHas(x => Trim(x.Name).IsEmpty())).Return(329, "Должно быть указано наименование скидки/надбавки.");
            AssertionHelper.AssertIsEmpty(modifiers.ThatHas(x => x.Name.Length > 255)).Return(289, "Наименование скидки/надбавки не может превышать 255 символов.");
            // Modifier sums must be positive. Whether a modifier lowers or raises the total comes
            // from its type (DiscountItem or not), never from a sign.
            AssertionHelper.AssertIsEmpty(modifiers.ThatHas(x => x.Sum <= decimal.Zero)).Return(290, "Сумма скидки/надбавки должна быть больше нуля.");
        }

        private void ValidateTaxes(AbstractComplexOperationRequest operationRequest)
        {
            var modifier = operationRequest.Modifier;

            // Item tax data holds each item's taxes followed by that item's modifier taxes.
            // Document data holds only the request's own taxes, and modifier data holds the
            // request modifier's taxes.
            var itemTaxData = TAXES(operationRequest.Items).ToArray();
            var documentTaxData = TAXES(operationRequest).ToArray();
            var modifierTaxData = TAXES(modifier).ToArray();

            var allTaxes = CONCAT<Tax>(itemTaxData, documentTaxData, modifierTaxData);
            foreach (var tax in allTaxes)
            {
                // Every tax from all three sources must have a defined TaxType and, if set, a
                // defined TaxationType. Its percent and sum must not be negative, and it must be
                // marked as included in the total.
                AssertionHelper.AssertIsNotEmpty(tax.TaxType).Return(292, "Не удалось установить тип налога.");
                AssertionHelper.AssertTrue(IsDefined<TaxType>(tax.TaxType)).Return(292, "Не удалось установить тип налога.");
                if (tax.TaxationType.HasValue)
                {
                    AssertionHelper.AssertTrue(IsDefined<TaxationType>(tax.TaxationType.Value)).Return(293, "Не удалось установить тип налогообложения.");
                }
                AssertionHelper.AssertThat(tax.Percent).IsGreaterOrEqualThan(decimal.Zero).Return(294, "Процент налога должен быть больше или равен нулю.");
                AssertionHelper.AssertThat(tax.Sum).IsGreaterOrEqualThan(decimal.Zero).Return(295, "Сумма налога должна быть больше или равна нулю.");
                AssertionHelper.AssertTrue(tax.IsInTotalSum).Return(301, "Налоги должны быть включены в общую сумму.");
            }

            // A request may carry taxes either on the whole bill or on its items, never on both at
            // once.
            AssertionHelper.AssertFalse(HAS(documentTaxData) && HAS(itemTaxData)).Return(291, "Налоги на весь чек и налоги на позицию являются взаимоисключающими.");
            AssertionHelper.AssertNone(operationRequest.Items.ThatHas(x => DUPLICATED(TAXES(x), y => y.TaxType))).Return(298, "В товаре/услуге налог с определённым типом должен встречаться не более одного раза.");
            AssertionHelper.AssertNone(MODIFIERS(operationRequest).ThatHas(x => DUPLICATED(TAXES(x), y => y.TaxType))).Return(299, "В скидке/надбавке налог с определённым типом должен встречаться не более одного раза.");
            AssertionHelper.AssertFalse(documentTaxData.HasDuplicates(x => x.TaxType)).Return(300, "В чеке налог с определённым типом должен встречаться не более одного раза.");

            // A discount on an item must carry the same taxes as that item, compared with
            // TaxEqualityComparer. A surcharge on an item is not held to this rule.
            foreach(var add in operationRequest.Items.Where(x => x.Modifier.Is<DiscountItem>()))
            {
                var addTaxData = TAXES(add);
                var modifierAddTaxData = TAXES(add.Modifier);
                AssertionHelper.AssertTrue(modifierAddTaxData.IsEqual(addTaxData, TaxEqualityComparer.Instance)).Return(312, "Ставка и тип налога на скидку должны совпадать со ставкой и типом налога указанными на позицию.");
            }
            
            // The request modifier's taxes must follow whichever level carries the taxes. With
            // document taxes they must equal those. With only item taxes, a taxed modifier needs
            // all item and item-modifier taxes at one percent and must match the first one. With
            // no taxes elsewhere, the modifier must carry none.
            if (modifier != null)
            {
                if (HAS(documentTaxData))
                {
                    AssertionHelper.AssertTrue(modifierTaxData.IsEqual(documentTaxData, TaxEqualityComparer.Instance)).Return(313, "Ставка и тип налога на скидку/надбавку должны совпадать со ставкой и типом налога указанными на чек.");
                }
                else
                {
                    if (HAS(itemTaxData))
                    {
                        if (HAS(modifierTaxData))
                        {
                            AssertionHelper.AssertTrue(itemTaxData.GroupBy(x => x.Percent).Count() == 1).Return(318, "При указании скидки на весь чек недопустимо указание налогов в позициях с различными ставками.");
                            var etalonTax = itemTaxData.FirstOrDefault();
                            AssertionHelper.AssertTrue(modifierTaxData.All(x => TaxEqualityComparer.Instance.Equals(x, etalonTax))).Return(319, "Ставка налогов в скидке на весь чек не может отличаться от ставки налогов в позициях.");
                        }
                    }
                    else
                    {
                        AssertionHelper.AssertIsEmpty(modifierTaxData).Return(313, "Ставка и тип налога на скидку/надбавку должны совпадать со ставкой и типом налога указанными на чек.");
                    }
                }
            }

            // Each stated tax sum must equal the sum recomputed from the percent. For example, an
            // item sum of 112 with a 12% tax gives a base of 100 and a tax of 12.00, so a stated
            // 11.99 fails.
            foreach (var item in operationRequest.Items)
            {
                AssertionHelper.AssertTrue(CalculateTaxesSum(item).All(x => x.Key.Sum == x.Value)).Return(314, "Ставка налога на позицию указана некорректно.");
                AssertionHelper.AssertTrue(CalculateTaxesSum(item.Modifier).All(x => x.Key.Sum == x.Value)).Return(315, "Ставка налога скидки/надбавки на позицию указана некорректно.");
            }


            // Document taxes are recomputed on the items' signed total, which excludes the request
            // modifier.
            AssertionHelper.AssertTrue(CalculateTaxesSum(operationRequest).All(x => x.Key.Sum == x.Value)).Return(316, "Ставка налога на чек указана некорректно.");

            if (modifier != null)
            {
                // The extended check covers only a request discount that equals the whole items
                // total and carries taxes. In that case the discount's taxes are compared with the
                // net taxes of the items rather than recomputed from its own sum.
                bool mustBeExtendedChecked = modifier is DiscountItem && modifier.Sum == TOTAL_SUM(operationRequest.Items) && HAS(modifierTaxData);

                if (HAS(itemTaxData) && mustBeExtendedChecked)
                {

                    // Taxes on a DiscountItem count as negative, so an item with a discount
                    // contributes its tax minus the discount's tax.
                    Func<BaseItem, decimal> TAXES_SUM = x => TAXES(x).Sum(y => x is DiscountItem ? -y.Sum : y.Sum);

                    // For example, items of 100 with a tax of 10 and a full discount of 100 with a
                    // tax of 10 give abs(-10) = 10 on both sides, so the check passes.
                    var modifierTaxesSum = ABS(TAXES_SUM(modifier));
                    var itemsTaxesSum = operationRequest.Items.Sum(x => TAXES_SUM(x) + TAXES_SUM(x.Modifier));

                    AssertionHelper.AssertThat(modifierTaxesSum).IsEqualTo(itemsTaxesSum).Return(317, "Ставка налога скидки/надбавки на чек указана некорректно.");
                }
                else
                {
                    AssertionHelper.AssertTrue(CalculateTaxesSum(modifier).All(x => x.Key.Sum == x.Value)).Return(317, "Ставка налога скидки/надбавки на чек указана некорректно.");
                }
            }

            // Net tax per group of type and percent, with discount taxes subtracted. For example,
            // an item tax of 12 at 12% minus an item discount tax of 2 at 12% leaves 10 in that
            // group. No group may go below zero, and the groups together may not exceed the
            // amount.
            var taxDatas = AGGREGATE_DATA(operationRequest);
            var grouped = taxDatas.GroupBy(x => x.TaxGroup).ToDictionary(x => x.Key, groupedData => groupedData.Sum(x => x.AffectedSum));
            AssertionHelper.AssertNone(grouped.ThatHas(x => x.Value < decimal.Zero)).Return(330, "Итоговая сумма налогов по одной из групп налогообложения меньше нуля.");
            AssertionHelper.AssertThat(grouped.Sum(x => x.Value)).IsLowerOrEqualThan(operationRequest.Amount).Return(331, "Общая сумма налогов по чеку не может быть больше суммы всего чека");
        }

        private void ValidateAmounts(AbstractComplexOperationRequest operationRequest)
        {
            // The taken cash amount matters only when a cash payment is present.
            if (operationRequest.Payments.OfType<CashPayment>().IsNotEmpty())
            {
                AssertionHelper.AssertThat(operationRequest.TakenAmount).IsGreaterOrEqualThan(decimal.Zero).Return(302, "Полученная сумма наличных должна быть больше или равна нулю.");
            }

            // The amount must equal the signed total of items, item modifiers and the request
            // modifier. For example, items of 100 and 50 with a 15 discount on the request require
            // an amount of 135.
            AssertionHelper.AssertThat(operationRequest.Amount).IsEqualTo(TOTAL_SUM(operationRequest)).Return(303, "Общая сумма товаров и услуг не совпадает с общей суммой чека.");
        }

        private void ValidateCustomerInfo(AbstractComplexOperationRequest operationRequest)
        {
            // Requests without extension options skip every customer check.
            if (operationRequest.ExtensionOptions.IsEmpty())
                return;
            var extensionOptions = operationRequest.ExtensionOptions;
            if (extensionOptions.CustomerEmail.IsNotEmpty())
                AssertionHelper.AssertThat(extensionOptions.CustomerEmail.Length).IsLowerOrEqualThan(50).Return(304, "E-mail покупателя не может быть длиннее {1} символов.");
            if (extensionOptions.CustomerPhone.IsNotEmpty())
                AssertionHelper.AssertThat(extensionOptions.CustomerPhone.Length).IsLowerOrEqualThan(50).Return(305, "Телефон покупателя не может быть длиннее {1} символов.");

            if (extensionOptions.CustomerBIN.IsNotEmpty())
            {
                // The customer BIN must be exactly 12 digits and differ from the seller BIN held
                // by KKM.
                AssertionHelper.AssertTrue(Regex.IsMatch(extensionOptions.CustomerBIN, "^\\d{12}$")).Return(323, "ИИН/БИН покупателя не соответствует требуемому формату.");
                AssertionHelper.AssertThat(extensionOptions.CustomerBIN).IsNotEqualTo(KKM.BIN).Return(324, "ИИН/БИН покупателя не может совпадать с ИИН/БИН продавца.");
            }
        }

        /// <summary>
        /// The signed sum of all items with their modifiers, plus the request modifier. Discounts
        /// subtract and other modifiers add.
        /// </summary>
        private static decimal TOTAL_SUM(AbstractComplexOperationRequest source)
        {
            decimal result = default;
            result += TOTAL_SUM(source.Items);
            result += TOTAL_SUM(source.Modifier);
            return result;
        }

        private static decimal TOTAL_SUM(IEnumerable<CommodityItem> source)
        {
            return source.Sum(x => TOTAL_SUM(x));
        }

        private static decimal TOTAL_SUM(CommodityItem source)
        {
            decimal result = default;
            result += source.Sum;
            result += TOTAL_SUM(source.Modifier);
            return result;
        }

        /// <summary>
        /// A missing modifier adds zero. A DiscountItem subtracts its sum and any other modifier
        /// adds it.
        /// </summary>
        private static decimal TOTAL_SUM(BaseModifierItem source)
        {
            if (source == null)
                return decimal.Zero;
            return source is DiscountItem ? -source.Sum : source.Sum;
        }

        /// <summary>
        /// Uses the items' signed total as the base and leaves out the request modifier.
        /// </summary>
        private static IEnumerable<KeyValuePair<Tax, decimal>> CalculateTaxesSum(AbstractComplexOperationRequest source)
        {
            return CalculateTaxesSum(TOTAL_SUM(source.Items), source.Taxes);
        }

        /// <summary>
        /// A null item or modifier yields no pairs, so callers can pass an item's optional modifier
        /// directly.
        /// </summary>
        private static IEnumerable<KeyValuePair<Tax, decimal>> CalculateTaxesSum(BaseItem source)
        {
            if (source == null)
                return Enumerable.Empty<KeyValuePair<Tax, decimal>>();
            return CalculateTaxesSum(source.Sum, source.Taxes);
        }

        /// <summary>
        /// Pairs each tax with its expected sum. All percents are summed, the net base is taken out
        /// of the gross, and each percent is applied to that base and rounded to two places. For
        /// example, 115 with 10% and 5% gives a base of 100 and expected sums of 10 and 5.
        /// </summary>
        private static IEnumerable<KeyValuePair<Tax, decimal>> CalculateTaxesSum(decimal initialSum, IList<Tax> taxes)
        {
            // With no taxes nothing is yielded, so the All checks that call this pass trivially.
            if (taxes.IsEmpty())
                yield break;

            var percentsSum = taxes.Sum(x => x.Percent);
            var sumWithoutAnyTaxesSum = initialSum / (decimal.One + (percentsSum / 100));
            foreach (var tax in taxes)
            {
                var taxSum = sumWithoutAnyTaxesSum * tax.Percent / 100;
                var roundedTaxSum = taxSum.ToRounded(2);
                yield return new KeyValuePair<Tax, decimal>(tax, roundedTaxSum);
            }
        }

        private static string Trim(string source)
        {
            return source?.Trim();
        }

        private static decimal ABS(decimal source)
        {
            return Math.Abs(source);
        }

        /// <summary>
        /// Chains the sequences in argument order without copying them.
        /// </summary>
        private static IEnumerable<T> CONCAT<T>(params IEnumerable<T>[] source)
        {
            return source.SelectMany(x => x);
        }

        private static bool HAS<T>(IEnumerable<T> source)
        {
            return source.IsNotEmpty();
        }

        /// <summary>
        /// True when at least two elements share a key. It is used to find a TaxType repeated
        /// within one item, modifier or request.
        /// </summary>
        private static bool DUPLICATED<T, F>(IEnumerable<T> source, Func<T, F> keySelector)
        {
            return source.HasDuplicates(keySelector);
        }

        /// <summary>
        /// Yields each item's own taxes first and then its modifier's taxes. Both the items-only
        /// checks and the percent-uniformity rule therefore see item modifier taxes as item taxes.
        /// </summary>
        private static IEnumerable<Tax> TAXES(IEnumerable<CommodityItem> source)
        {
            foreach (var item in source)
            {
                foreach (var tax in TAXES(item))
                    yield return tax;
                foreach (var tax in TAXES(item.Modifier))
                    yield return tax;
            }
        }

        /// <summary>
        /// A null request or null tax list yields nothing instead of failing.
        /// </summary>
        private static IEnumerable<Tax> TAXES(AbstractComplexOperationRequest source)
        {
            if (source?.Taxes == null)
                yield break;
            foreach (var tax in source.Taxes)
            {
                yield return tax;
            }
        }

        private static IEnumerable<Tax> TAXES(BaseItem source)
        {
            if (source?.Taxes == null)
                yield break;
            foreach (var tax in source.Taxes)
            {
                yield return tax;
            }
        }

        /// <summary>
        /// Collects every tax in the request as signed amounts: items and their modifiers first,
        /// then the request taxes, then the request modifier.
        /// </summary>
        protected IEnumerable<TaxData> AGGREGATE_DATA(AbstractComplexOperationRequest source)
        {
            var result = new List<TaxData>();
            foreach (var item in source.Items)
            {
                result.AddRange(FETCH_DATA(item));
                result.AddRange(FETCH_DATA(item.Modifier));
            }
            result.AddRange(FETCH_DATA(source));
            result.AddRange(FETCH_DATA(source.Modifier));
            return result;
        }

        protected IEnumerable<TaxData> FETCH_DATA(BaseItem source)
        {
            if (source == null)
                return Enumerable.Empty<TaxData>();

            // Discount taxes enter the group totals as negatives, so they reduce the net tax of
            // their group.
            var multiplier = source is DiscountItem ? -1 : 1;
            var taxes = source.Taxes ?? Enumerable.Empty<Tax>();
            var result = new List<TaxData>();
            foreach (var tax in taxes)
            {
                result.Add(new TaxData()
                {
                    TaxGroup = new TaxGroup(tax),
                    AffectedSum = multiplier * tax.Sum
                });
            }
            return result;
        }

        /// <summary>
        /// Request-level taxes always count as positive, because the request itself is never a
        /// discount.
        /// </summary>
        protected IEnumerable<TaxData> FETCH_DATA(AbstractComplexOperationRequest source)
        {
            if (source == null)
                return Enumerable.Empty<TaxData>();

            var multiplier = 1;
            var taxes = source.Taxes ?? Enumerable.Empty<Tax>();
            var result = new List<TaxData>();
            foreach (var tax in taxes)
            {
                result.Add(new TaxData()
                {
                    TaxGroup = new TaxGroup(tax),
                    AffectedSum = multiplier * tax.Sum
                });
            }
            return result;
        }

        /// <summary>
        /// Item modifiers in item order, then the request modifier if one is set. Items without a
        /// modifier are skipped.
        /// </summary>
        private static IEnumerable<BaseModifierItem> MODIFIERS(AbstractComplexOperationRequest source)
        {
            foreach (var modifierItem in MODIFIERS(source.Items))
            {
                yield return modifierItem;
            }

            if (source.Modifier != null)
            {
                yield return source.Modifier;
            }
        }

        private static IEnumerable<BaseModifierItem> MODIFIERS(IEnumerable<CommodityItem> source)
        {
            return source.Where(x => x.Modifier != null).Select(x => x.Modifier);
        }

        /// <summary>
        /// One tax's contribution to its group: the group key plus the signed tax sum.
        /// </summary>
        protected class TaxData
        {
            public TaxGroup TaxGroup { get; set; }
            public decimal AffectedSum { get; set; }
        }

        /// <summary>
        /// The grouping key for net tax totals. As a struct it compares type and percent by value,
        /// so taxes of the same type but different percents form separate groups.
        /// </summary>
        protected struct TaxGroup
        {
            public readonly TaxType Type;
            public readonly decimal Percent;

            public TaxGroup(Tax source)
            {
                Type = source.TaxType;
                Percent = source.Percent;
            }
        }
    }
}
