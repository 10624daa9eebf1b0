/*
 * Shared base for the discount and markup commands: it parses an amount, up to four tax group
 * numbers and a trailing text from the command parameters, and rejects tax groups when the
 * settings table charges tax per receipt. On success it places the handler in the bill printer's
 * buffer and replies with a success code and the user number. Subclasses supply only the modifier
 * kind and the sign of the effect.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Modifiers.Base {

    public abstract class BaseModifierMessageHandler: RegistersMessageHandler {

        decimal amount;

        public abstract ModifierType ModifierType { get; }

        public string Text { get; private set; }

        public override decimal Amount {
            get {
                return amount;
            }
        }

        protected BaseModifierMessageHandler(DeviceContext context, CommonMessage receivedMessage): base(context, receivedMessage) {
            WorkModes
                .AddItem(Mode.MODE_8_0)
                .AddItem(Mode.MODE_8_1)
                .AddItem(Mode.MODE_8_2)
                .AddItem(Mode.MODE_8_3);
        }

        protected override void FetchData() {
            base.FetchData();
            // The five-byte integer counts hundredths, so 12345 becomes 123.45 before the modifier
            // rounding rule applies; the amount, tax bytes and text are read in this order because
            // each read continues where the previous one stopped.
            amount = new RoundingHelper(Context.RoundingConfiguration).For(RoundingTarget.MODIFIERS).Round(ParametersReader.ReadUInt64(5) / new decimal(100));
            Taxes = FetchTaxGroups();
            Text = ParametersReader.ReadTextToEnd().NormalizeToText();
        }
        protected override void Validate() {
            base.Validate();
            // Runs after the base check for unknown or repeated groups, so it adds only the
            // per-receipt tax restriction; a modifier with no tax groups passes this check.
            if (Taxes.IsNotEmpty() && Context.TablesManager.SettingsTable.TaxOnTicket) {
                Return(Error.ERR_35H);
            }
        }
        protected override void ValidationSuccessful() {
            base.ValidationSuccessful();
            // Queues this handler itself, carrying its amount, taxes and text, for printing once
            // the checks have passed.
            Context.BillPrinterHelper.AddToBuffer(this);
        }
        protected override CommonMessage ReturnSuccessMessage() {
            return new CommonMessage(ReceivedMessage.Code, Error.ERR_00H.Code, User.Number);
        }

    }

}
