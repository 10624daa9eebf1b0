/*
 * Base for receipt operations that carry an amount and tax groups. Before any parameter is parsed,
 * it refuses the command when the current time is earlier than the stored last-action time. It
 * gives subclasses a reader for up to four tax group numbers and rejects tax lists with unknown or
 * repeated groups. It also keeps a flag that marks the operation as already included in the bill.
 */
using System;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Extensions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base {

    public abstract class RegistersMessageHandler: TicketMessageHandler, IBillIncludable {

        public bool AlreadyIncludedInBill { get; protected set; }

        public TaxGroupKind[] Taxes { get; protected set; }

        public abstract decimal Amount { get; }

        public abstract decimal AffectedAmount { get; }

        protected RegistersMessageHandler(DeviceContext context, CommonMessage receivedMessage)
            : base(context, receivedMessage) {}

        protected override void BeforeFetchData() {
            base.BeforeFetchData();
            var countersManager = Context.FiscalMemory.FiscalizationManager.CountersManager;
            var lastActionDateCounter = countersManager.LastActionDateTime;
            // Runs before parsing, so a clock that is behind the last recorded action is reported
            // with ERR_13H before any parameter is read.
            if (DateTimeOffset.Now < lastActionDateCounter.Value) {
                Return(Error.ERR_13H);
            }
        }

        protected virtual TaxGroupKind[] FetchTaxGroups() {

            var shortTaxNumbers = ParametersReader.ReadBytes(4);

            // A zero byte ends the list and the bytes after it are ignored: 1, 3, 0, 2 gives
            // groups 1 and 3 only, and four zeros give an empty array.
            var taxGroups = shortTaxNumbers.TakeWhile(x => x != 0).Select(TaxGroupKind.GetByNumber);

            return taxGroups.ToArray();
        }

        protected override void Validate() {
            base.Validate();
            // Grouping catches both faults in one pass: an unknown number maps to a null key, and
            // a repeat such as 2, 2, 0, 0 gives a group of two.
            if (Taxes.GroupBy(x => x).Any(x => x.Key == null || x.Count() > 1)) {
                Return(Error.ERR_33H);
            }
        }

        public void MarkAsIncludedInBill() {
            AlreadyIncludedInBill = true;
        }

    }
}
