/*
 * Builds the set of device tables for the selected emulator type and loads their stored field
 * values from a binary file. The tables are numbered 1 to N with no gaps, and the stored data is
 * kept in step with them. The constructor first builds and checks the table registry, then loads
 * the stored data, fills in any missing tables, rows or fields with the fields' own values, and
 * saves once. Every field's Write event is then routed to OnWrite, which updates the in-memory
 * TablesData and rewrites the whole file. A stored file is either the current TablesData object or
 * an older jagged byte-array layout, which is backed up and converted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Validation.Assertions;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Data;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Settings.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using TablesData=com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Data.TablesData;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers
{
    /// <summary>
    /// Enumerating the manager yields the registered tables in ascending Number order, because the
    /// registry is sorted when it is built.
    /// </summary>
    public class TablesManager : IEnumerable<ITableStorage>
    {
        private EmulatorType EmulatorType { get; }
        /// <summary>
        /// Holds the tables ordered by Number with no null entries, so the table numbered n sits at
        /// index n - 1.
        /// </summary>
        private ITableStorage[] TablesRegistry { get; set; }
        /// <summary>
        /// Holds the persisted form of every field value, written to StorageFile as one object.
        /// </summary>
        private TablesData TablesData { get; set; }
        private FileInfo StorageFile { get; set; }

        /// <summary>
        /// The order matters: loading walks the registry and subscribes to its fields, so the
        /// registry must exist first.
        /// </summary>
        public TablesManager(EmulatorType emulatorType)
        {
            EmulatorType = emulatorType;
           InitializeTablesConfiguration();
           LoadConfigurationFromStorage();
        }

        public AbstractSettingsTable SettingsTable { get; set; }

        public UsersTable UsersTable { get; set; }

        public TransferTimesTable TransferTimesTable { get; set; }

        public BillTextsTable BillTextsTable { get; set; }

        public PaymentTypesTable PaymentTypesTable { get; set; }

        public TaxGroupsTable TaxGroupsTable { get; set; }

        public SectionsTable SectionsTable { get; set; }

        public FontSettingsTable FontSettingsTable { get; set; }

        public BillFormatsTable BillFormatsTable { get; set; }

        public ServiceTable ServiceTable { get; set; }

        /// <summary>
        /// Any emulator type outside the three handled here fails with NotImplementedException
        /// before any table is created.
        /// </summary>
        private void InitializeTablesConfiguration()
        {
            /*
             * Инициализация доступных таблиц Штрих-М и их полей.
             */

            // Инициализация 1 таблицы.
            if (EmulatorType == EmulatorType.SHTRIH_FR_F_KZ)
                SettingsTable = new SHTRIH_FR_F_SettingsTable();
            else if (EmulatorType == EmulatorType.SHTRIH_M_FR_KZ)
                SettingsTable = new SHTRIH_M_FR_SettingsTable();
            else if (EmulatorType == EmulatorType.SHTRIH_FR_PTK_RR_02_KZ)
                SettingsTable = new SHTRIH_FR_PTK_RR_02_KZ_SettingsTable();
            else
                throw new NotImplementedException();

            // Инициализация 2 таблицы.
            UsersTable = new UsersTable();

            // Инициализация 3 таблицы.
            TransferTimesTable = new TransferTimesTable();

            // Инициализация 4 таблицы.
            BillTextsTable = new BillTextsTable();

            // Инициализация 5 таблицы.
            PaymentTypesTable = new PaymentTypesTable();

            // Инициализация 6 таблицы.
            TaxGroupsTable = new TaxGroupsTable();

            // Инициализация 7 таблицы.
            SectionsTable = new SectionsTable();

            // Инициализация 8 таблицы.
            FontSettingsTable = new FontSettingsTable();

            // Инициализация 9 таблицы.
            BillFormatsTable = new BillFormatsTable();

            // SHTRIH_FR_F_KZ has no service table; the null left here is filtered out of the
            // registry below.
            if (EmulatorType == EmulatorType.SHTRIH_FR_F_KZ)
                ServiceTable = null;
            else if (EmulatorType == EmulatorType.SHTRIH_M_FR_KZ)
                ServiceTable = new ServiceTable();
            else if (EmulatorType == EmulatorType.SHTRIH_FR_PTK_RR_02_KZ)
                ServiceTable = new ServiceTable();
            else
                throw new NotImplementedException();

            // [+] Фиксация инициализации доступных таблиц Штрих-М.
            TablesRegistry = new ITableStorage[] {
                SettingsTable,
                UsersTable,
                TransferTimesTable,
                BillTextsTable,
                PaymentTypesTable,
                TaxGroupsTable,
                SectionsTable,
                FontSettingsTable,
                BillFormatsTable,

                ServiceTable
            }
                .Exclude(x => x == null)
                .OrderBy(x => x.Number)
                .ToArray();

            // [+] Проверка полученных данных с целью исключения дубликатов.
            for (int i = 0, tableNumber = 1; i < TablesRegistry.Length; i++, tableNumber++) {
                ITableStorage table = TablesRegistry[i];
                // Asserts the expected number, with the message text used when the check fails.
                table.Number.AssertThat().IsEqualTo((byte)tableNumber).Return(
                    "Не можем выполнить инициализацию реестра таблиц - была использована не полная или не уникальная конфигурация перечня таблиц.");
            }
        }

        private void LoadConfigurationFromStorage()
        {
            // The relative path is resolved against the process's current directory, not the
            // assembly location.
            StorageFile = new FileInfo(Path.Combine("Data", "TableStorage.bin"));
            // A missing file, or stored data for another emulator type, yields an empty
            // TablesData, which the loop below fills entirely with defaults.
            TablesData = LoadFrom(StorageFile, EmulatorType);
            /*
             * Загружаем конфигурацию из TablesData в TablesRegistry.
             */
            foreach (ITableStorage table in this.OrderBy(x => x.Number))
            {
                // SingleOrDefault throws if the stored data holds two tables with the same number.
                Table t = TablesData.Tables.SingleOrDefault(x => x.Number == table.Number);

                /*
                 * Дополняем конфигурацию таблицы недостающими строками.
                 */
                if (t == null)
                {
                    t = new Table
                    {
                        Number = table.Number
                    };
                    TablesData.Tables.Add(t);
                }

                // Iterating a table yields its rows; iterating a row below yields its fields.
                foreach (AbstractTableRow row in table)
                {
                    TableRow r = t.Rows.SingleOrDefault(x => x.Number == row.Number);

                    /*
                     * Дополняем конфигурацию строки (записи) таблицы недостающими полями.
                     */
                    if (r == null)
                    {
                        r = new TableRow
                        {
                            Number = row.Number
                        };
                        t.Rows.Add(r);
                    }

                    foreach (AbstractTableField field in row)
                    {
                        // A field with a Code is matched by Code, otherwise by Number, so coded
                        // fields still match stored entries if their numbers change.
                        TableField f = field.Code == null
                            ? r.Fields.SingleOrDefault(x => x.Number == field.Number)
                            : r.Fields.SingleOrDefault(x => x.Code == field.Code);

                        /*
                         * Дополняем конфигурацию строки (записи) таблицы недостающим полем.
                         */
                        if (f == null)
                        {
                            // A new stored entry takes the field's current value, which becomes
                            // the persisted default.
                            f = new TableField
                            {
                                Value = field.ReadValue(),
                                Number = field.Number,
                                Code = field.Code
                            };
                            r.Fields.Add(f);
                        }
                        else
                        {
                            /*
                             * При загрузке полей, осуществляет коррекцию и сохранение исходя из заранее определённых типов данных.
                             */
                            field.WriteValue(f.Value);
                        }

                        // Subscribing only after the initial value is set keeps loading from
                        // calling OnWrite and rewriting the file for every field.
                        field.Write += OnWrite;
                    }
                }
            }

            // One save persists any entries added above, plus data that was reset or converted
            // from the old format.
            SaveTo(StorageFile, TablesData);
        }

        /// <summary>
        /// Returns null for numbers outside the registry: number 0 gives i = -1, and with nine
        /// tables number 10 gives i = 9 &gt; 8.
        /// </summary>
        public ITableStorage this[byte number]
        {
            get
            {
                int i = number - 1;
                return !(0 > i || i > TablesRegistry.Length - 1)
                    ? TablesRegistry[i]
                    : null;
            }
        }

        /// <summary>
        /// Finds the stored entry with the same table, row and Code-or-Number rule used during
        /// loading. Single throws if it is absent, but loading created an entry for every
        /// subscribed field.
        /// </summary>
        private void OnWrite(AbstractTableField sender, byte[] value)
        {
            Table table = TablesData.Tables.Single(x => x.Number == sender.Row.Table.Number);

            TableRow row = table.Rows.Single(x => x.Number == sender.Row.Number);

            TableField field = sender.Code == null
                ? row.Fields.Single(x => x.Number == sender.Number)
                : row.Fields.Single(x => x.Code == sender.Code);
            field.Value = value;

            // Every single field write rewrites the entire storage file.
            SaveTo(StorageFile, TablesData);
        }

        private static void SaveTo(FileInfo storage, TablesData tablesData)
        {
            // Serializing into memory first means a serialization exception happens before Create
            // truncates the existing file.
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, tablesData);

                using (FileStream ts = storage.Create())
                {
                    byte[] tableBytes = stream.ToArray();
                    ts.Write(tableBytes, 0, tableBytes.Length);
                }
            }
        }

        /// <summary>
        /// Files of any other deserialized type cause NotImplementedException.
        /// </summary>
        private static TablesData LoadFrom(FileInfo storage, EmulatorType emulatorType)
        {
            /*
             * Если файл хранилища не найден - создаём конфигурацию по умолчанию.
             */
            if (!storage.Exists)
                return new TablesData
                {
                    EmulatorType = emulatorType.Code
                };

            object tablesDataContainer;
            using (FileStream stream = storage.OpenRead())
            {
                tablesDataContainer = new BinaryFormatter().Deserialize(stream);
            }


            if (tablesDataContainer is TablesData)
                return PrepareTablesData(emulatorType, tablesDataContainer);
            else if (tablesDataContainer is byte[][,][])
                return ConvertOldStorageFormat(storage, emulatorType, tablesDataContainer);
            else
                throw new NotImplementedException();
        }

        /// <summary>
        /// Data saved under a different emulator code is discarded in favour of an empty
        /// configuration. The caller's final save then overwrites the file with it.
        /// </summary>
        private static TablesData PrepareTablesData(
            EmulatorType emulatorType,
            object data)
        {
            TablesData deserializedData = (TablesData)data;

            /*
             * Если тип эмулятора не совпадает, то применяем исходную конфигурацию.
             */
            return deserializedData.EmulatorType != emulatorType.Code
                ? new TablesData {EmulatorType = emulatorType.Code}
                /*
                 * Сохраняем медиа-хранилище.
                 */
                : deserializedData;
        }

        /*
         * Сохраняет копию старого медиа-хранилища и создаёт взамен него новое с новой конфигурацией.
         */
        private static TablesData ConvertOldStorageFormat(
            FileInfo storage,
            EmulatorType emulatorType,
            object data)
        {
            // Keeps the old-format file as TableStorage.old.bin next to it, replacing any earlier
            // backup.
            storage.CopyTo(storage.Directory + "//TableStorage.old.bin", true);

            /*
             * Создаём новое медиа-хранилище с новой конфигурацией.
             */
            TablesData tablesData = new TablesData {EmulatorType = emulatorType.Code};

            /*
             * Для этих эмуляторов старые данные не переносятся, вместо этого создаётся новое пустое хранилище.
             */
            if (emulatorType == EmulatorType.SHTRIH_M_FR_KZ
             || emulatorType == EmulatorType.SHTRIH_FR_PTK_RR_02_KZ)
                 return tablesData;

            // In the old layout the outer index is the table, and each table is a rectangular
            // [row, field] grid of byte[] values.
            byte[][,][] deserializedData = (byte[][,][])data;

            /*
             * Переносим значения из старого медиа-хранилища в новое.
             */
            for (int t = 0; t < deserializedData.GetLength(0); t++)
            {
                // Table, row and field numbers are the zero-based indexes plus one.
                Table table = new Table {Number = (byte)(t + 1)};

                // Every row in a table has the same field count, the grid's second dimension.
                int rowCount = deserializedData[t].GetLength(0);
                int fieldCount = deserializedData[t].GetLength(1);

                for (int r = 0; r < rowCount; r++)
                {
                    TableRow row = new TableRow { Number = (ushort)(r + 1) };
                    table.Rows.Add(row);

                    for (int f = 0; f < fieldCount; f++)
                    {
                        TableField field = new TableField
                        {
                            Number = (byte)(f + 1),
                            Value = deserializedData[t][r, f]
                        };
                        // A code is attached so these fields match coded live fields during
                        // loading. Fields without a code are matched by number.
                        field.Code = FetchCode(table.Number, row.Number, field.Number);

                        row.Fields.Add(field);
                    }
                }

                tablesData.Tables.Add(table);
            }

            return tablesData;
        }

        /// <summary>
        /// Only fields of row 1 of table 1 have codes. For example, (1, 1, 8) gives "CutOnEnd",
        /// while (1, 1, 3) or any other table or row gives null.
        /// </summary>
        private static string FetchCode(byte tableNumber, ushort rowNumber, byte fieldNumber)
        {
            if (tableNumber == 1 && rowNumber == 1) // 1 строка таблицы 1.
                switch (fieldNumber)
                {
                    case 1: return "KKMNumber";
                    case 2: return "WithdrawalOnWorkSessionClose";
                    case 4: return "AdvertasingEnabled";
                    case 7: return "OpenMoneyBoxOnCashPayment";
                    case 8: return "CutOnEnd";
                    case 10: return "MoneyBoxOpenState";
                    case 11: return "MoneyBoxTTLState";
                    case 12: return "MoneyBoxOpenImpulsePeriod";
                    case 13: return "MoneyBoxOpenImpulsePausePeriod";
                    case 14: return "MoneyBoxTurnOnImpulseCount";
                    case 17: return "TaxOnTicket";
                    case 20: return "PrintHeader";
                    case 21: return "PrintSingleQuantity";
                    case 22: return "SaveStringInBuffer";
                    case 23: return "PrintOnClose";
                    case 25: return "FeedBeforeCut";
                    case 26: return "CutPaperWhenTicketIsOpen";
                    case 27: return "BlockZeroTicket";
                    case 30: return "SaveGraphicInBuffer";
                    case 39: return "ShortZXReport";
                    case 43: return "ClicheEnabled";
                    case 45: return "DocumentLanguage";
                    case 46: return "DocumentFormat.DateTimeOffset";
                    default: return null;
                }
            return null;
        }




        /// <summary>
        /// Таблица заданного типа (первая из зарегистрированных), либо null
        /// </summary>
        public T Get<T>() where T : class => this.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Returns the array's enumerator, so callers see the registry in Number order.
        /// </summary>
        public IEnumerator<ITableStorage> GetEnumerator() => ((IEnumerable<ITableStorage>) TablesRegistry).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
