/*
 * Copies a fixed set of locally stored table field values onto the device's tables. It writes a
 * field only where the device holds different bytes. Initialize stores the TablesManager that the
 * three batch methods read. Each batch method flattens the settings or service table into fields,
 * looks up each whitelisted code and passes the match to a single-field method. That method
 * rechecks the code and hands the table, row and field numbers, with the local bytes, to
 * OverwriteTableValue.
 */
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers
{
    public static class DefaultDriverSettingsManager
    {
        /// <summary>
        /// Whitelists of field codes: a field is written only if its Code is in the list that
        /// belongs to the method handling it.
        /// </summary>
        private static readonly string[] OverwritablePrinterSettings = {"FeedBeforeCut"};
        private static readonly string[] OverwritableMoneyBoxSettings = {"MoneyBoxOpenState", "MoneyBoxTTLState", "MoneyBoxOpenImpulsePeriod", "MoneyBoxOpenImpulsePausePeriod", "MoneyBoxTurnOnImpulseCount"};
        private static readonly string[] OverwritableServiceFields = {"DistanceToKnife", "DistanceToComb", "LowerVoltageThreshold", "UpperVoltageThreshold"};
        /// <summary>
        /// Set only by Initialize; until that runs it is null, and every batch method throws on its
        /// first access to it.
        /// </summary>
        private static TablesManager tablesManager;

        public static void Initialize(TablesManager tables)
        {
            tablesManager = tables;
        }

        public static void OverwritePrinterSettings()
        {
            AbstractSettingsTable settingsTable = tablesManager.SettingsTable;
            // A missing settings table is not an error; the method just does nothing.
            if (settingsTable == null)
                return;

            var settings = settingsTable.ToList();
            // Rows are flattened into one list of fields, so a code matches whichever row holds
            // it.
            var fields = settings.SelectMany(x => x).ToList();

            foreach (var code in OverwritablePrinterSettings)
            {
                // SingleOrDefault yields null when no field carries the code, and the single-field
                // method skips it. It throws if two fields share the code, which stops the
                // remaining codes.
                OverwritePrinterSetting(fields.SingleOrDefault(x => x.Code == code));
            }
        }

        public static void OverwriteMoneyBoxSettings()
        {
            AbstractSettingsTable settingsTable = tablesManager.SettingsTable;
            if (settingsTable == null)
                return;

            var settings = settingsTable.ToList();
            var fields = settings.SelectMany(x => x).ToList();

            foreach (var code in OverwritableMoneyBoxSettings)
            {
                OverwriteMoneyBoxSetting(fields.SingleOrDefault(x => x.Code == code));
            }
        }

        public static void OverwriteServiceFields()
        {
            var serviceSettings = tablesManager.ServiceTable;
            if (serviceSettings == null)
                return;

            var settings = serviceSettings.ToList();
            var fields = settings.SelectMany(x => x).ToList();

            foreach (var code in OverwritableServiceFields)
            {
                OverwriteServiceField(fields.SingleOrDefault(x => x.Code == code));
            }
        }

        public static void OverwritePrinterSetting(AbstractTableField field)
        {
            if (field == null)
                return;

            // The code is rechecked because these methods are public and may be given any field;
            // fields outside the whitelist are ignored silently.
            if (OverwritablePrinterSettings.Contains(field.Code))
                OverwriteTableValue(field.Row.Table.Number, field.Row.Number, field.Number, field.ReadValue());
        }

        public static void OverwriteMoneyBoxSetting(AbstractTableField field)
        {
            if (field == null)
                return;

            if (OverwritableMoneyBoxSettings.Contains(field.Code))
                OverwriteTableValue(field.Row.Table.Number, field.Row.Number, field.Number, field.ReadValue());
        }

        public static void OverwriteServiceField(AbstractTableField field)
        {
            if (field == null)
                return;

            if (OverwritableServiceFields.Contains(field.Code))
                OverwriteTableValue(field.Row.Table.Number, field.Row.Number, field.Number, field.ReadValue());
        }

        /// <summary>
        /// Производит перезапись таблицы с драйвера 
        /// </summary>
        private static void OverwriteTableValue(byte tableNumber, ushort tableRow, byte fieldNumber, byte[] value)
        {
            try
            {
                // The device value is read first so the write can be skipped when nothing differs;
                // the log below is written in both cases.
                byte[] currentValue = DeviceDriversManager.TableStorageDriver.ReadValue(tableNumber, tableRow, fieldNumber);
                bool isRewritten = !value.IsEqual(currentValue);
                if (isRewritten)
                    DeviceDriversManager.TableStorageDriver.WriteValue(tableNumber, tableRow, fieldNumber, value);


                // Bytes are logged as two-digit hex joined by '|', so {0x01, 0x0A} prints as
                // 01|0A. If the read or write throws, this log is not reached.
                Log.Info(new System.Text.StringBuilder()
                    .AppendLine("Обновление значения таблицы устройства из локальных данных")
                    .AppendFormat("              Номер таблицы: {0}", tableNumber).AppendLine()
                    .AppendFormat("               Номер строки: {0}", tableRow).AppendLine()
                    .AppendFormat("                 Номер поля: {0}", fieldNumber).AppendLine()
                    .AppendFormat("      Значение в устройстве: {0}", string.Join("|", currentValue.Select(x => x.ToString("X2")))).AppendLine()
                    .AppendFormat("Значение в локальных данных: {0}", string.Join("|", value.Select(x => x.ToString("X2")))).AppendLine()
                    .AppendFormat("     Перезапись произведена: {0}", isRewritten ? "да" : "нет")
                    .ToString());
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown with the table, row and field numbers in the message and
                // the original exception as inner, so callers see which cell failed.
                throw new System.Exception("Ошибка при попытке обращения к таблице {0} строке {1} полю {2}".FillWith(tableNumber, tableRow, fieldNumber), ex);
            }
        }
    }
}
