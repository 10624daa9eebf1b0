/*
 * Copies every field of every table from the device's table storage into the context's table
 * models, in table-number order, and reports progress as a percentage. Initialzie must store the
 * context first, and loading is refused outside MODE_4. Failures are rethrown as plain Exception
 * with a Russian message and no inner exception.
 */
using System;
using System.Linq;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Reflections.PropertyValues;
using com.aldalin.brasalor.Commons.Validation.Exceptions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers
{
    public static class TablesTransferManager
    {
        private static DeviceContext deviceContext;

        public static void Initialzie(DeviceContext context) => deviceContext = context;

        public static void LoadFromDevice(Action<decimal> progressChanged)
        {
            try
            {
                if (deviceContext.Mode != Mode.MODE_4) throw new ValidationException("Операция доступна только в режиме закрытой смены.");
                var tables = deviceContext
                    .TablesManager.OrderBy(x => x.Number).ToList();
                var progress = 0;
                // Dividing the cell total by 100 makes progress/complete a percentage. For
                // example, two tables of 10 rows by 5 fields give 100 cells, so complete = 1 and
                // the 50th cell reports 50. Empty tables give 0, but then the loop never divides.
                var complete = (decimal)tables.Sum(table => table.RowCount * table.FieldCount) / 100;
                foreach (var table in tables)
                for (byte r = 1; r <= table.RowCount; r++)
                for (byte f = 1; f <= table.FieldCount; f++)
                {
                    // Rows and fields are 1-based.
                    var value = deviceContext.TableStorage.ReadValue(table.Number, r, f);
                    table.GetField(r, f).WriteValue(value);
                    // Called synchronously once per cell, after that cell's value is written.
                    progressChanged((++progress)/complete);
                }
            }
            catch (CoreValidationException e)
            {
                // This catch comes first, so these errors keep their own message instead of the
                // generic one below.
                throw new Exception("При попытке загрузить таблицы с устройства возникла ошибка: \n"+e.Message);
            }
            catch (Exception e)
            {
                // The full exception goes only to the log; the caller gets a generic message that
                // suggests the device may be disconnected.
                Log.Error("Возникла ошибка при попытке загрузить таблицы с устройства: \n" + e);
                throw new Exception("При попытке загрузить таблицы с устройства возникла ошибка, возможно, устройство не подключено.");
            }
        }
    }
}
