/*
 * Answers command 45 with the shape of a whole table: its name, its row count and its field count.
 * Any table checks come from the base, so this class only builds the reply.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations {

    [Command(45, "Запрос структуры таблицы", "DEFAULT")]
    public class RequestTableStructureMessageHandler : BaseTableOperationMessageHandler {
        public RequestTableStructureMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
        }

        protected override CommonMessage ReturnSuccessMessage() {
            // The layout is the name text, then the row count as a UInt16, then the field count as
            // one byte.
            return new CommonMessage(ReceivedMessage, Error.ERR_00H, ParametersWriter.WriteText(Table.Name).WriteUInt16(Table.RowCount).WriteByte(Table.FieldCount).ToArray());
        }
    }
}
