/*
 * Serves as the shared base for table commands that need the system administrator password and run
 * in every work mode. It reads a table number after the base fields. Validation fails with ERR_5DH
 * when TablesManager has no table at that number, and only after validation succeeds is the table
 * stored in Table for derived handlers.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TableOperations.Base
{
    public abstract class BaseTableOperationMessageHandler : PasswordRequiredMessageHandler<SystemAdministrator>
    {
        protected ITableStorage Table { get; private set; }
        public byte TableNumber { get; private set; }

        protected BaseTableOperationMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
            WorkModes.AddItems(Mode.Values);
        }

        protected override void FetchData()
        {
            base.FetchData();
            TableNumber = ParametersReader.ReadByte();
        }

        protected override void Validate()
        {
            base.Validate();
            if (Context.TablesManager[TableNumber] == null) Return(Error.ERR_5DH);
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();
            // Table stays null until this runs. Overrides must call the base before they use
            // Table.
            Table = Context.TablesManager[TableNumber];
        }
    }
}
