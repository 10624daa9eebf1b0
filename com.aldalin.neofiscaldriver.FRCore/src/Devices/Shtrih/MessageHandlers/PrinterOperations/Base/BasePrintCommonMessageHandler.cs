/*
 * Gives print-operation handlers for Operator-derived users a shared final step: once validation
 * succeeds, the command is sent right away and its result is kept in CommandResult.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base
{
    public abstract class BasePrintCommonMessageHandler<T> : BasePrintOperationMessageHandler<T> where T : Operator
    {
        protected BasePrintCommonMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage)
        {
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();
            // This runs only after the base success handling above has finished, so CommandResult
            // is the last thing set.
            CommandResult = SendCommandInternal();
        }
    }
}
