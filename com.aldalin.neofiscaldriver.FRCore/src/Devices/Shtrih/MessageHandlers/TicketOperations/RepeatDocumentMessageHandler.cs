/*
 * Handles command 0x8C, which reprints a copy of the last stored operation for an operator in
 * MODE_2 or MODE_3. Validation adds one check to the base checks: there must be a last operation,
 * or the reply is ERR_56H. Once validation passes, DocumentCopyPrinter prints
 * Context.LastOperation, and the reply is ERR_00H with no payload.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations
{
    [Command(0x8C, "Повтор документа", "DEFAULT")]
    public class RepeatDocumentMessageHandler : PasswordRequiredMessageHandler<Operator>
    {
        public RepeatDocumentMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            // AddItem returns the collection, so the calls can be chained; the command is accepted
            // in MODE_2 or MODE_3.
            WorkModes.AddItem(Mode.MODE_2).AddItem(Mode.MODE_3);
        }

        protected override void Validate()
        {
            // The base checks run first, so its errors take precedence over the empty operation
            // error.
            base.Validate();

            if (Context.LastOperation.IsEmpty()) Return(Error.ERR_56H);
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();

            // Printing happens during validation success, before the reply is built, so the
            // success reply is built only after Print returns.
            DocumentCopyPrinter.Print(Context.LastOperation);
        }

        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage, Error.ERR_00H);
        }
    }
}
