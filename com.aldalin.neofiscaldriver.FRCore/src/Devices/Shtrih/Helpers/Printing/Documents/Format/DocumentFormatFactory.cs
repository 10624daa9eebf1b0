/*
 * Computes the document format flags from the device's settings table. It starts from DEFAULT and
 * sets or clears PRINT_DATETIME_OFFSET according to DocumentFormatDateTimeOffsetEnabled. The table
 * is looked up through DeviceContext.TablesManager on each call, so the result follows the current
 * settings.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers.Printing.Documents.Format
{
    public class DocumentFormatFactory
    {
        private DeviceContext DeviceContext { get; }

        private TablesManager TablesManager
        {
            get { return DeviceContext.TablesManager; }
        }

        private AbstractSettingsTable SettingsTable
        {
            get { return TablesManager.SettingsTable; }
        }

        public DocumentFormatFactory(DeviceContext deviceContext)
        {
            DeviceContext = deviceContext;
        }

        public DocumentFormat PrepareActual()
        {
            var documentFormat = DocumentFormat.DEFAULT;

            // The else branch clears the flag, so the result does not depend on whether DEFAULT
            // already carries it.
            if (SettingsTable.DocumentFormatDateTimeOffsetEnabled)
                documentFormat |= DocumentFormat.PRINT_DATETIME_OFFSET;
            else
                documentFormat &= ~DocumentFormat.PRINT_DATETIME_OFFSET;
            
            return documentFormat;
        }
    }
}
