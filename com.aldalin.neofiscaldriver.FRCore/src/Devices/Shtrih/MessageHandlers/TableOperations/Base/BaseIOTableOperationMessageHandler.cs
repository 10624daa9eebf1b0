/*
 * Base for handlers that address a single table cell. It adds a row number and a field number to
 * the base's parameters and checks both against the selected table. It then gives subclasses the
 * matching Field before they build their reply.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations.Base {

    public abstract class BaseIOTableOperationMessageHandler : BaseTableOperationMessageHandler {

        public ushort RowNumber { get; private set; }

        public byte FieldNumber { get; private set; }

        protected AbstractTableField Field { get; private set; }

        protected BaseIOTableOperationMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage) {
        }

        protected override void FetchData() {
            base.FetchData();
            // The row and field are read after the base's data, so the parameter order is base,
            // then row, then field.
            RowNumber = ParametersReader.ReadUInt16(2);
            FieldNumber = ParametersReader.ReadByte();
        }

        protected override void Validate() {
            base.Validate();
            // Rows and fields are both 1-based and are checked separately. With 10 rows, the
            // values 0 and 11 give ERR_33H.
            if (RowNumber > Context.TablesManager[TableNumber].RowCount || RowNumber < 1) {
                Return(Error.ERR_33H);
            }
            if (FieldNumber > Context.TablesManager[TableNumber].FieldCount || FieldNumber < 1) {
                Return(Error.ERR_33H);
            }
        }

        protected override void ValidationSuccessful() {
            base.ValidationSuccessful();
            // Field is set only here, so subclasses can use it only after validation has
            // succeeded.
            Field = Table.GetField(RowNumber, FieldNumber);
        }
    }
}
