/*
 * Handles command 0x85, which closes the open receipt in modes 8.0 to 8.3. FetchData reads the
 * request parameters in a fixed sequence: payment sums, the modifier percent, the tax bytes and
 * the trailing text. It then works out the receipt amount after any discount or markup, and the
 * change due. Validate checks those amounts against the settings and the payments.
 * ValidationSuccessful then closes the ticket, picks the next mode, may open the cash drawer and
 * prints the receipt. The reply carries the operator number and the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Helpers.Strings;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Payments;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.CloseTicket
{
    [Command(0x85, "Закрытие чека", Model.DEFAULT)]
    public class CloseTicketMessageHandler : RegistersMessageHandler
    {
        private decimal ticketAmount;

        protected PaymentTypeHelper PaymentTypeHelper { get; private set; }

        /// <summary>
        /// Taken from the sign of ModifierPercent: a negative percent is a markup and a positive
        /// one is a discount. Zero gives null, which CalculateAmounts treats as no modifier.
        /// </summary>
        public ModifierType ModifierType
        {
            get
            {
                if (this.ModifierPercent < decimal.Zero)
                    return ModifierType.MARKUP;
                if (this.ModifierPercent > decimal.Zero)
                    return ModifierType.DISCOUNT;
                return null;
            }
        }

        /// <summary>
        /// The receipt amount after the modifier, set by CalculateAmounts; it is also reported as
        /// the affected amount.
        /// </summary>
        public override decimal Amount { get { return this.ticketAmount; } }
        public override decimal AffectedAmount { get { return this.Amount; } }

        public List<PaymentTypeValue> Payments { get; private set; }
        public decimal ModifierPercent { get; private set; }
        public String Text { get; private set; }
        public OperationType OperationType { get; private set; }
        public decimal TotalAmount { get; private set; }
        public decimal ModifierAffectedAmount { get; private set; }
        public decimal ChangeAmount { get; private set; }
        public String CustomerEmail { get; private set; }
        public String CustomerPhone { get; private set; }
        public String CustomerBIN { get; private set; }
        public String Tag { get; private set; }

        public CloseTicketMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
            PaymentTypeHelper = new PaymentTypeHelper(Context);
            WorkModes
                .AddItem(Mode.MODE_8_0)
                .AddItem(Mode.MODE_8_1)
                .AddItem(Mode.MODE_8_2)
                .AddItem(Mode.MODE_8_3);
            Payments = new List<PaymentTypeValue>();
        }

        protected override void FetchData()
        {
            // The operation type comes from the current mode before any parameter is read. The
            // calls after base.FetchData must stay in this order, because each one consumes the
            // next bytes of the shared ParametersReader.
            OperationType = ProvideOperationTypeFor(Context.Mode);
            base.FetchData();
            Payments = this.FetchPayments();
            ModifierPercent = this.FetchModifierPercent();
            Taxes = FetchTaxGroups();
            ParseTextBlock(FetchTextBlock());
            this.CalculateAmounts();
        }

        private List<PaymentTypeValue> FetchPayments()
        {
            PaymentType[] ALLOWED_PAYMENT_TYPES = new PaymentType[]
            {
                this.PaymentTypeHelper.ProvidePaymentType<CashPayment>(),
                this.PaymentTypeHelper.ProvidePaymentType<CardPayment>(),
                this.PaymentTypeHelper.ProvidePaymentType<MobilePayment>(),
            };
            // Select runs before Where, so five bytes are read for every row of the payment types
            // table, in Number order. Rows outside the allowed cash, card and mobile types still
            // use up their bytes, and their values are then dropped. Sums arrive in hundredths: a
            // raw 12345 gives 123.45.
            return Context.TablesManager.PaymentTypesTable
                .OrderBy(x => x.Number)
                .Select(x => new
                {
                    PaymentType = x,
                    ReadedValue = this.ParametersReader.ReadUInt64(5)
                })
                .Where(x => x.PaymentType.In(ALLOWED_PAYMENT_TYPES))
                .Select(x => new PaymentTypeValue()
                {
                    Type = x.PaymentType,
                    Value = ((decimal)x.ReadedValue) / 100,
                })
                .ToList();
        }

        protected override TaxGroupKind[] FetchTaxGroups()
        {
            if (Context.TablesManager.SettingsTable.TaxOnTicket)
                return base.FetchTaxGroups();

            // When per-receipt tax is off, the four tax bytes are still consumed so that the text
            // block is read from the right offset.
            ParametersReader.ReadBytes(4);

            return new TaxGroupKind[0];
        }

        private decimal FetchModifierPercent()
        {
            // A signed two-byte value in hundredths of a percent: 550 gives 5.50, a discount, and
            // -250 gives -2.50, a markup.
            return ((decimal)this.ParametersReader.ReadInt16(2)) / 100;
        }

        private String FetchTextBlock()
        {
            return ParametersReader.ReadTextToEnd().NormalizeToText();
        }

        public void ParseTextBlock(String source)
        {
            // When parsing is off, the whole text goes to Text, and the customer fields and the
            // tag are cleared.
            if (Context.FiscalizationConfiguration.ShouldParseTextBlock)
            {
                var textData = CloseTicketTextBlockDataHelper.DecodeFromString(source);
                this.CustomerEmail = textData.CustomerEmail;
                this.CustomerPhone = textData.CustomerPhone;
                this.CustomerBIN = textData.CustomerBIN;
                this.Tag = textData.Tag;
                this.Text = textData.Text;
            }
            else
            {
                this.CustomerEmail = null;
                this.CustomerPhone = null;
                this.CustomerBIN = null;
                this.Tag = null;
                this.Text = source;
            }
        }

        private void CalculateAmounts()
        {
            TotalAmount = Context.Ticket.TotalAmount;
            ticketAmount = TotalAmount;

            if (ModifierType != null)
            {
                // Example: a total of 200.00 with 5.00 percent gives (200/100 * -1) * 5 = -10.00,
                // so the receipt amount is 190.00. With -2.50 percent the result is +5.00, and the
                // amount is 205.00. The value is rounded to two places, with midpoints rounded
                // away from zero.
                ModifierAffectedAmount = Math.Round((TotalAmount / 100 * -1) * ModifierPercent, 2, MidpointRounding.AwayFromZero);
                ticketAmount = TotalAmount + ModifierAffectedAmount;
            }

            // Payment type number 1 is treated as cash, and only cash produces change.
            decimal forCashPayment = Payments.Where(x => x.Type.Number == 1).Sum(x => x.Value);
            decimal notForCashPayment = Payments.Where(x => x.Type.Number != 1).Sum(x => x.Value);

            // Change is the cash paid minus what is left after the non-cash payments. Cash 150.00,
            // card 50.00 and an amount of 190.00 give 150 - (190 - 50) = 10.00. With no cash,
            // ChangeAmount is not assigned and stays zero on a new handler.
            if (forCashPayment > 0)
            {
                ChangeAmount = forCashPayment - (ticketAmount - notForCashPayment);
            }
        }

        private OperationType ProvideOperationTypeFor(Mode source)
        {
            if (source == Mode.MODE_8_0)
                return OperationType.SELL;
            if (source == Mode.MODE_8_1)
                return OperationType.BUY;
            if (source == Mode.MODE_8_2)
                return OperationType.RETURN_SELL;
            if (source == Mode.MODE_8_3)
                return OperationType.RETURN_BUY;
            return null;
        }

        protected override void Validate()
        {
            base.Validate();

            // The checks run in turn. A zero receipt is refused when the settings block it. A
            // negative amount, for example from a discount over 100 percent, gives ERR_5FH.
            // Payments that do not cover the amount give ERR_45H. Non-cash payments above the
            // amount give ERR_4DH, since change comes only from cash.
            if (this.Amount == decimal.Zero && this.Context.TablesManager.SettingsTable.BlockZeroTicket) this.Return(Error.ERR_8EH);

            if (this.Amount < decimal.Zero) this.Return(Error.ERR_5FH);

            if (this.Payments.Sum(x => x.Value) < Amount) this.Return(Error.ERR_45H);

            if (this.Payments.Where(x => x.Type.Number != 1).Sum(x => x.Value) > Amount) this.Return(Error.ERR_4DH);
        }

        protected override void ValidationSuccessful()
        {
            // The next mode is 2 while the work session is open and 3 otherwise. The ticket is
            // closed before anything is printed.
            NextMode = Context.FiscalMemory.WorkSession.IsOpen ? Mode.MODE_2 : Mode.MODE_3;
            Context.Ticket.Close();

            //откроем денежный ящик при наличии оплаты наличными
            if (Context.TablesManager.SettingsTable.OpenMoneyBoxOnCashPayment && Payments.Any(x=>x.Type.Number == 1 && x.Value > 0)) TryOpenMoneyBox();

            using (ExecutionLogger.Start("Печать чека","")){
            // The handler is queued in the printer buffer and printed together with the fiscal
            // memory ticket result. The buffer is then cleared, so that later prints do not
            // include this receipt.
            Context.BillPrinterHelper.AddToBuffer<CloseTicketMessageHandler>(this);
            Context.BillPrinterHelper.PrintCommonBill(Context.FiscalMemory.Ticket.Result);
            Context.BillPrinterHelper.Clear();
            }
            
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            // The reply holds the error code byte, the operator number, and then the change in
            // hundredths as a five-byte unsigned value; for example, 10.00 is sent as 1000.
            return new CommonMessage(ReceivedMessage.Code,
                                     ParametersWriter
                                         .WriteByte(Error.ERR_00H.Code)
                                         .WriteByte(User.Number)
                                         .WriteUInteger((ulong)(ChangeAmount * 100), 5)
                                     .ToArray());
        }

        private void TryOpenMoneyBox()
        {
            // Any failure to open the drawer is logged and swallowed, so the receipt close still
            // completes.
            try
            {
                this.Context.MoneyBox.OpenMoneyBox(0);
            }
            catch (Exception e)
            {
                Log.Error("При попытке открыть денежный ящик возникла ошибка, тем не менее операция будет завершена: \n" + e);
            }
        }
    }
}
