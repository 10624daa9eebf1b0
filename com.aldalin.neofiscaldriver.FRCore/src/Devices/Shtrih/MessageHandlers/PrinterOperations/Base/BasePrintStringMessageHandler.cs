/*
 * Base class for operator print commands that output a text line, with Flags and TextData for
 * derived handlers to fill in. It uses the same sub mode checks as the graphic base: SUBMODE_1 and
 * SUBMODE_2 give ERR_6BH, and SUBMODE_3 gives ERR_58H. After validation the string is either sent
 * to the printer at once, or, inside an open ticket with print on close set, success is reported
 * and the handler may join the bill buffer. The only setting that differs from the graphic base is
 * SaveStringInBuffer.
 */
using System;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base
{
    public abstract class BasePrintStringMessageHandler : BasePrintOperationMessageHandler<Operator>
        , IBillIncludable
    {
        /// <summary>
        /// Protected setters mean only derived handlers assign these, normally while reading
        /// request parameters; this class never sets them.
        /// </summary>
        public byte Flags { get; protected set; }

        public string TextData { get; protected set; }

        protected BasePrintStringMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context, receivedMessage)
        {
        }

        protected override void BeforeFetchData()
        {
            base.BeforeFetchData();

            // These checks run before any parameter is read, so a request refused here never
            // touches ParametersReader.
            if (Context.SubMode == SubMode.SUBMODE_1)
                Return(Error.ERR_6BH);

            if (Context.SubMode == SubMode.SUBMODE_2)
                Return(Error.ERR_6BH);

            if (Context.SubMode == SubMode.SUBMODE_3)
                Return(Error.ERR_58H);
        }

        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();

            // Example: with an open ticket, PrintOnClose true and SaveStringInBuffer true, the
            // handler is queued in the buffer and returns code 0. With PrintOnClose false,
            // SendCommandInternal prints the string immediately.
            if (Context.Mode.In(Mode.MODS_OPEN_TICKET))
            {
                if (Context.TablesManager.SettingsTable.PrintOnClose)
                {
                    CommandResult = new FrCommandResult
                    {
                        ResultCode = 0
                    };

                    // The buffer keeps a reference to this handler, so its Flags and TextData stay
                    // readable when the bill is built later.
                    if (Context.TablesManager.SettingsTable.SaveStringInBuffer)
                    {
                        Context.BillPrinterHelper.AddToBuffer(this);
                    }
                }
                else
                {
                    // When print on close is off, an open ticket does not delay the output; the
                    // line prints as soon as it arrives.
                    CommandResult = SendCommandInternal();
                }
            }
            else
            {
                CommandResult = SendCommandInternal();
            }
        }

        public bool AlreadyIncludedInBill { get; protected set; }

        /// <summary>
        /// The bill printing code can call this so that a buffered line is taken into the bill only
        /// once.
        /// </summary>
        public void MarkAsIncludedInBill()
        {
            AlreadyIncludedInBill = true;
        }
    }
}
