/*
 * Converts values from the service-contract layer into the forms a Shtrih device command takes:
 * fixed-length byte arrays for payment sums, tax groups and percentages, encoded text blocks for
 * trade items and ticket closing, and the contract Mode for a device mode. Payment conversion
 * reads the payment types table from the shared DeviceContext, both directly and through a
 * PaymentTypeHelper built from that same context. SettingsMap is built once per instance and pairs
 * contract settings with a value type and a field name string.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Services.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using com.aldalin.brasalor.Commons.Helpers;
    using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
    using com.aldalin.brasalor.Commons.Helpers.Enums;
    using com.aldalin.brasalor.Commons.Helpers.Objects;
    using com.aldalin.brasalor.Commons.Serialization.Base64;
    using com.aldalin.brasalor.Commons.Validation.Assertions;
    using com.aldalin.brasalor.Commons.Validation.Assertions.Assertors;
    using Contexts;
    using Fiscalization.Service.Requests.Commons.Operation.Payments;
    using FRServiceContracts.Classes.Enums;
    using Shtrih.Helpers;
    using MessageHandlers.TicketOperations.CloseTicket;
    using MessageHandlers.TicketOperations.Trading.Base;
    using Storage.Tables.Rows;
    using Mode = FRServiceContracts.Classes.Enums.Mode;
    using PaymentType = FRServiceContracts.Classes.Enums.PaymentType;
    using Setting = FRServiceContracts.Classes.Enums.Setting;
    using TaxGroup = FRServiceContracts.Classes.Enums.TaxGroup;

    public class ServiceHelper
    {
        public ServiceHelper(DeviceContext deviceContext)
        {
            DeviceContext = deviceContext;

            PaymentTypeHelper = new PaymentTypeHelper(DeviceContext);

            // Each entry gives the CLR type a setting's value has and the name string it is looked
            // up by. A Setting with no entry here has no mapping, so a plain indexer lookup for it
            // throws KeyNotFoundException. The DocumentFormat entry is the only one whose name is
            // a dotted path.
            SettingsMap = new Dictionary<Setting, FieldInfo>
            {
                {Setting.KKMNumber, new FieldInfo(typeof(byte), "KKMNumber")},
                {Setting.WithdrawalOnWorkSessionClose, new FieldInfo(typeof(bool), "WithdrawalOnWorkSessionClose")},
                {Setting.AdvertasingEnabled, new FieldInfo(typeof(bool), "AdvertasingEnabled")},
                {Setting.OpenMoneyBoxOnCashPayment, new FieldInfo(typeof(bool), "OpenMoneyBoxOnCashPayment")},
                {Setting.CutOnEnd, new FieldInfo(typeof(PaperCutType), "CutOnEnd")},
                {Setting.MoneyBoxOpenState, new FieldInfo(typeof(bool), "MoneyBoxOpenState")},
                {Setting.MoneyBoxTTLState, new FieldInfo(typeof(bool), "MoneyBoxTTLState")},
                {Setting.MoneyBoxOpenImpulsePeriod, new FieldInfo(typeof(byte), "MoneyBoxOpenImpulsePeriod")},
                {Setting.MoneyBoxOpenImpulsePausePeriod, new FieldInfo(typeof(byte), "MoneyBoxOpenImpulsePausePeriod")},
                {Setting.MoneyBoxTurnOnImpulseCount, new FieldInfo(typeof(byte), "MoneyBoxTurnOnImpulseCount")},
                {Setting.TaxOnTicket, new FieldInfo(typeof(bool), "TaxOnTicket")},
                {Setting.PrintHeader, new FieldInfo(typeof(bool), "PrintHeader")},
                {Setting.PrintSingleQuantity, new FieldInfo(typeof(bool), "PrintSingleQuantity")},
                {Setting.FeedBeforeCut, new FieldInfo(typeof(bool), "FeedBeforeCut")},
                {Setting.CutPaperWhenTicketIsOpen, new FieldInfo(typeof(bool), "CutPaperWhenTicketIsOpen")},
                {Setting.BlockZeroTicket, new FieldInfo(typeof(bool), "BlockZeroTicket")},
                {Setting.ShortZXReport, new FieldInfo(typeof(bool), "ShortZXReport")},
                {Setting.ClicheEnabled, new FieldInfo(typeof(bool), "ClicheEnabled")},
                {Setting.DocumentLanguage, new FieldInfo(typeof(byte), "DocumentLanguage")},
                {Setting.DocumentFormat, new FieldInfo(typeof(byte), "DocumentFormat.DateTimeOffset")}
            };
        }

        #region Properties

        private DeviceContext DeviceContext { get; }

        private PaymentTypeHelper PaymentTypeHelper { get; }

        public Dictionary<Setting, FieldInfo> SettingsMap { get; }

        #endregion

        /// <summary>
        /// The generic argument passed to the helper picks the payment class whose table row is
        /// returned. Only Cash, Card and Mobile are handled; any other value throws
        /// NotSupportedException, which also makes FetchPayments throw.
        /// </summary>
        public Storage.Tables.Rows.PaymentType ProvidePaymentTypeEntry(FRServiceContracts.Classes.Enums.PaymentType source)
        {
            switch (source)
            {
                case PaymentType.Cash: return PaymentTypeHelper.ProvidePaymentType<CashPayment>();
                case PaymentType.Card: return PaymentTypeHelper.ProvidePaymentType<CardPayment>();
                case PaymentType.Mobile: return PaymentTypeHelper.ProvidePaymentType<MobilePayment>();
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Produces the payment-sums field. Each row of the payment types table, in ascending
        /// Number order, contributes one 5-byte amount in minor units.
        /// </summary>
        public byte[] FetchPayments(Dictionary<FRServiceContracts.Classes.Enums.PaymentType, decimal> source)
        {
            // An empty dictionary gives 20 zero bytes, the same length the non-empty path ends
            // with.
            if (source.IsEmpty())
                return new byte[20];

            // Keys are turned into table rows so that the loop below can match them against the
            // rows of the device table.
            var tempSource = source.ToDictionary(x => ProvidePaymentTypeEntry(x.Key), p => p.Value);
            var converted = new List<byte>();
            var orderedTable = DeviceContext.TablesManager.PaymentTypesTable.OrderBy(x => x.Number);
            foreach (var item in orderedTable)
            {
                // A table row with no supplied sum contributes zero. A sum whose row is not in the
                // table is never written.
                var tempValue = tempSource.TryGetValue(item, out var foundValue) ? foundValue : decimal.Zero;
                // Multiplying by 100 and then casting truncates the fraction, so 12.345 becomes
                // 1234 and 0.009 becomes 0.
                var intValue = (ulong)(tempValue * 100);
                converted.AddRange(intValue.ToBytes().ExpandOrCollapse(5));
            }

            // The concatenated 5-byte slots are brought to 20 bytes, which is room for four
            // amounts.
            var result = converted.ExpandOrCollapse(20).ToArray();
            return result;
        }

        /// <summary>
        /// Builds the tax-groups field: the byte codes of the selected groups, in the order
        /// EnumHelper lists the TaxGroup values, sized to 4 bytes. An empty set gives 4 zero bytes.
        /// </summary>
        public byte[] FetchTaxes(HashSet<TaxGroup> source)
        {
            if (source.IsEmpty())
                return new byte[4];

            var taxGroups = EnumHelper.GetValues<TaxGroup>();
            // Each enum value is kept only if the set holds a group with the same integer value.
            // Duplicates cannot occur because the input is a HashSet.
            var converted = taxGroups.Select(taxGroup => (byte)taxGroup)
                                     .Where(type => source.Any(x => (int)x == type))
                                     .ExpandOrCollapse(4);
            var result = converted.ToArray();
            return result;
        }

        /// <summary>
        /// The percent is scaled by 100 and truncated to an int before being cut to 2 bytes, so
        /// 12.5 gives 1250 and 3.333 gives 333.
        /// </summary>
        public byte[] FetchModifierPercent(decimal source)
        {
            var converted = (int)(source * 100);
            var result = converted.ToBytes().ExpandOrCollapse(2);
            return result;
        }

        /// <summary>
        /// Packs the item attributes into one string through TradeTextBlockData.EncodeToString.
        /// Only the excise stamp is transformed or checked; every other argument is passed on as
        /// given.
        /// </summary>
        public string FetchTradeTextBlock(string text, string exciseStamp, string physicalLabel, string productId, string barcode, string measureUnitCode)
        {
            // A null or empty stamp skips decoding and is stored as it is.
            if (exciseStamp.IsNotEmpty())
            {
                // The stamp is decoded as Base64 into UTF-8 text, with a check that every
                // character is basic Latin. The assertion on the next line turns a null result
                // into an error whose message says an incorrect excise stamp value was passed.
                exciseStamp = exciseStamp.TryToDecodeFromBase64(Encoding.UTF8, x => x.All(com.aldalin.brasalor.Commons.Helpers.CommonObjects.Chars.IsBasicLatin));
                exciseStamp.AssertIsNotNull().Return("Передано некорректное значение акцизной марки");
            }

            var result = new TradeTextBlockData
            {
                ExciseStamp = exciseStamp,
                PhysicalLabel = physicalLabel,
                ProductId = productId,
                Barcode = barcode,
                MeasureUnitCode = measureUnitCode,
                Text = text
            }.EncodeToString();

            return result;
        }

        /// <summary>
        /// Packs the buyer's email, phone, BIN, the tag and the text into CloseTicketTextBlockData
        /// and encodes it the same way as the trade block. No field is checked here.
        /// </summary>
        public string FetchCloseTicketTextBlock(string text, string customerEmail, string customerPhone, string customerBIN, string tag)
        {
            var result = new CloseTicketTextBlockData
            {
                CustomerEmail = customerEmail,
                CustomerPhone = customerPhone,
                CustomerBIN = customerBIN,
                Tag = tag,
                Text = text
            }.EncodeToString();

            return result;
        }

        /// <summary>
        /// Maps each device mode, including the numbered sub-modes of 8, 13 and 14, to the contract
        /// mode with the same name. A value with no match reaches the final throw of
        /// NotImplementedException.
        /// </summary>
        public Mode FetchMode(Enums.Mode source)
        {
            if (source == Enums.Mode.MODE_1) return Mode.MODE_1;
            if (source == Enums.Mode.MODE_2) return Mode.MODE_2;
            if (source == Enums.Mode.MODE_3) return Mode.MODE_3;
            if (source == Enums.Mode.MODE_4) return Mode.MODE_4;
            if (source == Enums.Mode.MODE_5) return Mode.MODE_5;
            if (source == Enums.Mode.MODE_6) return Mode.MODE_6;
            if (source == Enums.Mode.MODE_7) return Mode.MODE_7;
            if (source == Enums.Mode.MODE_8_0) return Mode.MODE_8_0;
            if (source == Enums.Mode.MODE_8_1) return Mode.MODE_8_1;
            if (source == Enums.Mode.MODE_8_2) return Mode.MODE_8_2;
            if (source == Enums.Mode.MODE_8_3) return Mode.MODE_8_3;
            if (source == Enums.Mode.MODE_9) return Mode.MODE_9;
            if (source == Enums.Mode.MODE_10) return Mode.MODE_10;
            if (source == Enums.Mode.MODE_11) return Mode.MODE_11;
            if (source == Enums.Mode.MODE_12) return Mode.MODE_12;
            if (source == Enums.Mode.MODE_13_0) return Mode.MODE_13_0;
            if (source == Enums.Mode.MODE_13_1) return Mode.MODE_13_1;
            if (source == Enums.Mode.MODE_13_2) return Mode.MODE_13_2;
            if (source == Enums.Mode.MODE_13_3) return Mode.MODE_13_3;
            if (source == Enums.Mode.MODE_14_0) return Mode.MODE_14_0;
            if (source == Enums.Mode.MODE_14_1) return Mode.MODE_14_1;
            if (source == Enums.Mode.MODE_14_2) return Mode.MODE_14_2;
            if (source == Enums.Mode.MODE_14_3) return Mode.MODE_14_3;
            if (source == Enums.Mode.MODE_14_4) return Mode.MODE_14_4;
            if (source == Enums.Mode.MODE_14_5) return Mode.MODE_14_5;
            if (source == Enums.Mode.MODE_14_6) return Mode.MODE_14_6;
            if (source == Enums.Mode.MODE_15) return Mode.MODE_15;
            throw new NotImplementedException();
        }
    }
}
