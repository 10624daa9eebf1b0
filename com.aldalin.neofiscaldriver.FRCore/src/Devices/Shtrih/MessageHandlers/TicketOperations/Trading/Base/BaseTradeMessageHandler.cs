/*
 * Handles one item line of a sale or return command on the emulated fiscal device. The constructor
 * limits the handler to four work modes. The base class then calls the overridden steps in order:
 * open the receipt, fetch the data, validate, buffer on success and reply. The fetch step reads
 * fixed-width fields in sequence from ParametersReader and derives the line amount from them.
 * Validation can reject the line before it reaches the bill printer buffer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using Section = com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Section;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Trading.Base {
    public abstract class BaseTradeMessageHandler : RegistersMessageHandler {
        #region Properties

        /// <summary>
        /// Set only by CalculateAmounts; both Amount and AffectedAmount return this rounded value.
        /// </summary>
        private decimal amount;

        public abstract OperationType OperationType { get; }
        public override decimal Amount { get { return amount; } }
        public override decimal AffectedAmount { get { return Amount; } }

        public  decimal Quantity { get; protected set; }

        public  decimal Price { get; protected set; }

        public  Section Section { get; protected set; }

        public  string ExciseStamp { get; protected set; }

        public  string PhysicalLabel { get; protected set; }

        public  string ProductId { get; protected set; }

        public  string Barcode { get; protected set; }

        public  string MeasureUnitCode { get; protected set; }

        public  string Text { get; protected set; }

        #endregion

        protected BaseTradeMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
            // Registers the device modes in which this handler accepts the command.
            WorkModes.AddItem(Mode.MODE_2)
                     .AddItem(Mode.MODE_4)
                     .AddItem(Mode.MODE_7)
                     .AddItem(Mode.MODE_9);
        }

        protected override void BeforeFetchData() {
            base.BeforeFetchData();

            // The first item of a receipt opens the ticket here, and later items reuse the open
            // ticket.
            if (!Context.Ticket.IsOpen) { Context.Ticket.Open(); }
        }

        protected override void FetchData() {
            base.FetchData();

            // The fields are read in wire order: quantity, price, section byte, tax groups, then
            // all remaining text. Reordering these calls would shift every following field.
            Quantity = FetchQuantity();
            Price = FetchPrice();
            Section = FetchSection();
            Taxes = FetchTaxGroups();

            ParseTextBlock(FetchTextBlock());

            CalculateAmounts();
        }

        private decimal FetchQuantity() {
            // Quantity is a 5-byte integer in thousandths, so a raw 1500 gives 1.5.
            return ((decimal)ParametersReader.ReadUInt64(5)) / 1000;
        }

        private decimal FetchPrice() {
            // Price is a 5-byte integer in hundredths, so a raw 12345 gives 123.45.
            return ((decimal) ParametersReader.ReadUInt64(5)) / 100;
        }

        private Section FetchSection() {
            TablesManager tablesManager = Context.TablesManager;
            SectionsTable sectionsTable = tablesManager.SectionsTable;

            var sectionNumber = ParametersReader.ReadByte();
            // SingleOrDefault yields null when no section has this number and throws if two rows
            // share it. A null section is kept as is.
            Section section = sectionsTable.SingleOrDefault(x => x.Number == sectionNumber);

            return section;
        }

        private string FetchTextBlock() {
            var rawText = ParametersReader.ReadTextToEnd();
            var parsedText = rawText.NormalizeToText();
            return parsedText;
        }

        public void ParseTextBlock(string source) {
            if (Context.FiscalizationConfiguration.ShouldParseTextBlock) {

                TradeTextBlockData textBlockData = TradeTextBlockDataHelper.DecodeFromString(source);

                // Spaces are removed from the excise stamp and an empty result becomes null. The
                // other fields only lose control characters.
                ExciseStamp = textBlockData.ExciseStamp.Remove(" ").IfEmpty((String) null);
                PhysicalLabel = textBlockData.PhysicalLabel.Exclude(UnicodeCategory.Control);
                ProductId = textBlockData.ProductId.Exclude(UnicodeCategory.Control);
                Barcode = textBlockData.Barcode.Exclude(UnicodeCategory.Control);
                MeasureUnitCode = textBlockData.MeasureUnitCode.Exclude(UnicodeCategory.Control);
                Text = textBlockData.Text.Exclude(UnicodeCategory.Control);

            } else {

                ExciseStamp = null;
                PhysicalLabel = null;
                ProductId = null;
                Barcode = null;
                MeasureUnitCode = null;
                // When parsing is off, the whole block becomes the item text and no structured
                // fields are set.
                Text = source.Exclude(UnicodeCategory.Control);

            }

            // This runs after both branches, so the configured default unit fills in whenever no
            // unit code was decoded.
            if (MeasureUnitCode == null) {
                MeasureUnitCode = Context.FiscalizationConfiguration.DefaultMeasureUnitCode;
            }

        }

        private void CalculateAmounts() {
            // For example, price 123.45 times quantity 1.5 gives 185.175, which is then rounded by
            // the rule the configuration sets for positions.
            amount = new RoundingHelper(Context.RoundingConfiguration)
                .For(RoundingTarget.POSITIONS).Round(Price * Quantity);
        }

        protected override void Validate() {
            base.Validate();

            // The line is rejected with ERR_35H when it carries tax groups while the settings
            // table has TaxOnTicket enabled.
            if ((Taxes.IsNotEmpty()) && (Context.TablesManager.SettingsTable.TaxOnTicket)) {
                Return(Error.ERR_35H);
            }
        }

        protected override void ValidationSuccessful() {
            base.ValidationSuccessful();

            // Only lines that passed validation are queued, so a rejected line never reaches the
            // printer buffer.
            Context.BillPrinterHelper.AddToBuffer(this);
        }

        protected override CommonMessage ReturnSuccessMessage() {
            // The reply is the success code byte followed by the user number, sent under the
            // received command code.
            var parameters = ParametersWriter
                          .WriteByte(Error.ERR_00H.Code)
                          .WriteByte(User.Number)
                          .ToArray();

            var response = new CommonMessage(ReceivedMessage.Code, parameters);
            return response;
        }
    }
}
