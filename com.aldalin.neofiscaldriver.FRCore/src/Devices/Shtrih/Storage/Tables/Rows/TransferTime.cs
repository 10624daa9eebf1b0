/*
 * Holds one row of a transfer schedule: a 0/1 permission flag, a day, a month and a 15-character
 * season label, each property mapped to its own field number.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class TransferTime : AbstractTableRow
    {
        /// <summary>
        /// Флаг разрешения перевода данных из сессионного в фискальное ЗУ
        /// </summary>
        public byte Allowed
        {
            set { GetByteField(1).Value = value; }
            get { return GetByteField(1).Value; }
        }

        public byte Day
        {
            set { GetByteField(2).Value = value; }
            get { return GetByteField(2).Value; }
        }

        public byte Month
        {
            set { GetByteField(3).Value = value; }
            get { return GetByteField(3).Value; }
        }

        public string Season
        {
            set { GetStringField(4).Value = value; }
            get { return GetStringField(4).Value; }
        }

        public TransferTime(ITableStorage table, byte number)
            : base(table, number)
        {
            // Transfer starts out disallowed; day is bounded 1..31 and month 1..12, both
            // defaulting to 31 December, and the season label starts empty.
            AddByteField(1, "Разрешение перевода", 1, 0, 1, 0);
            AddByteField(2, "Число", 1, 1, 31, 31);
            AddByteField(3, "Месяц", 1, 1, 12, 12);
            AddStringField(4, "Время года", 15, "");
        }
    }
}
