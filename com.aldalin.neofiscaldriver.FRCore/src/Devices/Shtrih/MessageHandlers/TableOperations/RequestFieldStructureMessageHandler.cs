/*
 * Answers command 46 with the layout of one field in a settings table. It reads a field number
 * after the base's parameters and rejects numbers outside 1 to the table's field count. It then
 * looks the field up in row 1 and replies with the field's name, its kind, its size and, for
 * numeric fields, its value range.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations {

    [Command(46, "Запрос структуры поля", "DEFAULT")]
    public class RequestFieldStructureMessageHandler : BaseTableOperationMessageHandler {
        public byte FieldNumber { get; private set; }

        public AbstractTableField Field { get; private set; }

        public RequestFieldStructureMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
        }

        protected override void FetchData() {
            base.FetchData();
            // This is read after base.FetchData, so the field number is the byte that follows
            // whatever the base takes from the parameters.
            FieldNumber = ParametersReader.ReadByte();
        }

        protected override void Validate() {
            base.Validate();
            // Field numbers are 1-based. With a field count of 5, the values 0 and 6 both give
            // ERR_33H.
            if (FieldNumber > Context.TablesManager[TableNumber].FieldCount || FieldNumber < 1) {
                Return(Error.ERR_33H);
            }
        }

        protected override void ValidationSuccessful() {
            base.ValidationSuccessful();
            // Row 1 is used for the lookup because only the field's description is reported, not a
            // stored value.
            Field = Table.GetField(1, FieldNumber);
        }

        protected override CommonMessage ReturnSuccessMessage() {
            BaseNumericTableField numericField = Field as BaseNumericTableField;
            // The kind byte is 0 for a numeric field and 1 for any other field, and the size byte
            // follows it.
            var byteArrayWriter = ParametersWriter.WriteText(Field.Name).WriteByte((byte) (numericField != null ? 0 : 1)).WriteByte(Field.Size);
            if (numericField != null) {
                // Min and max are each written Size bytes wide. A numeric field of size 2 adds two
                // 2-byte values after the size byte.
                byteArrayWriter.WriteUInteger(numericField.MinValue, (int) numericField.Size).WriteUInteger(numericField.MaxValue, (int) numericField.Size);
            }
            return new CommonMessage(ReceivedMessage, Error.ERR_00H, byteArrayWriter.ToArray());
        }
    }
}
