/*
 * Base for device subroutines: each subclass implements Perform for a message handler and shares
 * the device context given at construction. The Return overloads end a subroutine by throwing a
 * ValidationException, and the tax-group helper turns kinds into fiscal-memory data through the
 * context's tables.
 */
using System.Collections.Generic;
using System.Linq;

using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Data.Ticket;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;



namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base
{
    public abstract class AbstractSubroutine : ISubroutine
    {
        #region Fields
        #endregion

        #region Properties

        /// <summary>
        /// Set once by the constructor; the private setter stops subclasses from replacing it.
        /// </summary>
        protected Contexts.DeviceContext Context { get; private set; }
        #endregion


        #region .ctor

        protected AbstractSubroutine(Contexts.DeviceContext context)
        {
            this.Context = context;
        }

        #endregion

        #region Methods

        /// <summary>
        /// This does not return normally: code after a Return call is not reached unless an
        /// override changes this.
        /// </summary>
        protected virtual void Return(Enums.Error error)
        {
            throw new ValidationException(error);
        }

        protected virtual void Return(Enums.Error error, string message)
        {
            throw new ValidationException(error, message);
        }

        protected virtual void Return(ValidationException exception)
        {
            // Throws the given instance itself, keeping its error and message.
            throw exception;
        }

        protected TaxGroupData[] PROVIDE_TAX_GROUPS_DATA(IEnumerable<Storage.Tables.Rows.TaxGroupKind> source)
        {
            var taxGroupsTable = this.Context.TablesManager.TaxGroupsTable;

            // Looks each kind up in the table and converts that row, keeping source order and
            // duplicates; an empty source gives an empty array.
            return
                source
                .Select(x => taxGroupsTable[x])
                .Select(Drivers.FiscalMemory.Helpers.TaxGroupDataHelper.CreateFrom)
                .ToArray();
        }

        #endregion

        #region ISubroutine Members

        public abstract void Perform(Classes.Devices.Shtrih.MessageHandlers.Base.AbstractMessageHandler message);

        #endregion
    }
}
