/*
 * Accepts command 0x18 of the QUANERIA scheme, which carries a document header text and a number
 * from an operator. No device command is built. On successful validation the last operation is
 * cleared and the absolute continuous document number register is raised by one. The reply reports
 * that register's value. PrintDocumentHeaderSubroutine reads the stored Header to decide whether
 * later print lines are suppressed.
 */
using System.Linq;
using com.aldalin.neofiscaldriver.DeviceDrivers.Entities;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.RegistersScheme.Items;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Messages;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Users;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NON_DEFAULT_SCHEME.QUANERIA.PrintOperations
{
    [Command(0x18, "Печать заголовка документа", "QUANERIA")]
    public class PrintDocumentHeaderMessageHandler : BasePrintCommonMessageHandler<Operator>
    {
        public string Header { get; private set; }
        public short Number { get; private set; }

        public PrintDocumentHeaderMessageHandler(DeviceContext context, CommonMessage receivedMessage) : base(context,
            receivedMessage)
        {
        }

        /// <summary>
        /// After the base fields it reads 30 characters of header and then two bytes for the
        /// number. The cast to short turns values above 32767 negative; for example, 40000 becomes
        /// -25536.
        /// </summary>
        protected override void FetchData()
        {
            base.FetchData();

            Header = ParametersReader.ReadText(30);
            Number = (short) ParametersReader.ReadUInt16(2);
        }

        protected override FrCommandResult SendCommand()
        {
            return null;
        }

        /// <summary>
        /// Runs after the base validation step. The register is persisted through
        /// RegistersPersistHelper with a step of 1, so each accepted header advances the document
        /// number once.
        /// </summary>
        protected override void ValidationSuccessful()
        {
            base.ValidationSuccessful();

            Context.LastOperation = null;

            RegistersPersistHelper.IncrementValue(
                Context.FiscalMemory.Registers.Operational(
                    x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CONTINUOUS_DOCUMENT_NUMBER)), 1);
        }

        /// <summary>
        /// Reads the same register that ValidationSuccessful increments and writes it with width 2,
        /// so once that step has run the reply carries the updated document number.
        /// </summary>
        protected override CommonMessage ReturnSuccessMessage()
        {
            return new CommonMessage(ReceivedMessage.Code, ParametersWriter
                .WriteByte(Error.ERR_00H.Code)
                .WriteByte(User.Number)
                .WriteUInteger((ulong) Context.FiscalMemory.Registers.Operational(
                        x => x.ProvideSimpleSchemeItem(RegisterPlace.ABSOLUTE, RegisterType.CONTINUOUS_DOCUMENT_NUMBER)).Value, 2)
                .ToArray());
        }
    }
}
