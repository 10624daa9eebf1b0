/*
 * Hides the printed lines of a section report in the QUANERIA scheme. A document header message
 * sets a flag when its text contains one of PATTERNS and clears it otherwise. X report, Z report
 * and ticket messages also clear the flag. While it is set, string and graphic print messages are
 * answered through Return with ERR_00H. The flag lives on this instance and carries over from one
 * message to the next.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.NON_DEFAULT_SCHEME.QUANERIA.PrintOperations;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.PrinterOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Reports;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.TicketOperations.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.NON_DEFAULT_SCHEME.QUANERIA
{
    [Subroutine("QUANERIA", 0)]
    public class PrintDocumentHeaderSubroutine : AbstractSubroutine
    {
        private bool SUPRESS_PRINT_OPERATIONS;
        private readonly string[] PATTERNS = {
            "ОТЧЕТ ПО СЕКЦИЯМ",
        };

        public PrintDocumentHeaderSubroutine(DeviceContext context) : base(context)
        {
        }

        public override void Perform(AbstractMessageHandler message)
        {
            var printDocumentHeader = message as PrintDocumentHeaderMessageHandler;
            // Matching is by substring after upper-casing, so a header such as "итоговый отчет по
            // секциям" still sets the flag.
            if (printDocumentHeader != null)
                SUPRESS_PRINT_OPERATIONS = PATTERNS.Any(x => printDocumentHeader.Header.ToUpper().Contains(x));
            if (message is GetXReportMessageHandler)
                SUPRESS_PRINT_OPERATIONS = false;
            if (message is GetZReportMessageHandler)
                SUPRESS_PRINT_OPERATIONS = false;
            if (message is TicketMessageHandler)
                SUPRESS_PRINT_OPERATIONS = false;
            // Only these two print types are affected by the flag; every other message passes with
            // no action beyond the flag updates above.
            if (message is BasePrintStringMessageHandler || message is BasePrintGraphicMessageHandler)
            {
                if (SUPRESS_PRINT_OPERATIONS)
                    Return(Error.ERR_00H);
            }
        }
    }
}
