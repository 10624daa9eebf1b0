/*
 * Base for a table row. Subclasses register typed fields with the Add helpers, and the row exposes
 * them by number or by code. It enumerates only numbered fields, in ascending order. It can veto
 * each field write through ValidateFieldChange, which AbstractTableField.WriteValue calls after
 * storing the new value. Fields numbered 0 stay reachable only by code and are left out of
 * enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Numeric;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base
{
    /// <summary>
    /// Строка таблицы ФР. Перечисляет поля с номерами (поля без номера доступны только по коду).
    /// </summary>
    public abstract class AbstractTableRow : IEnumerable<AbstractTableField>, IHasNumberIdentifier
    {
        private readonly List<AbstractTableField> fields = new List<AbstractTableField>();

        public ITableStorage Table { get; private set; }

        public ushort Number { get; private set; }

        public AbstractTableField this[byte number]
        {
            // Number 0 never matches, and SingleOrDefault throws InvalidOperationException if two
            // fields share a number, so numbers must be unique within a row.
            get { return fields.SingleOrDefault(x => x.Number == number && x.Number != 0); }
        }

        public AbstractTableField this[string code]
        {
            // Codes must likewise be unique among the fields that carry them; an unknown code
            // gives null.
            get { return fields.SingleOrDefault(x => x.Code == code); }
        }

        protected AbstractTableRow(ITableStorage table, ushort number)
        {
            Table = table;
            Number = number;
        }

        /// <summary>
        /// The order in which fields are added does not matter, because the enumerator sorts them
        /// by number.
        /// </summary>
        protected void AddByteField(byte number, string name, byte size, uint minValue, uint maxValue, byte defaultValue, string code = null)
        {
            fields.Add(new ByteTableField(this, number, name, size, minValue, maxValue, defaultValue, code));
        }

        protected void AddUIntField(byte number, string name, byte size, uint minValue, uint maxValue, uint defaultValue, string code = null)
        {
            fields.Add(new UIntTableField(this, number, name, size, minValue, maxValue, defaultValue, code));
        }

        protected void AddStringField(byte number, string name, byte size, string defaultValue, string code = null)
        {
            fields.Add(new StringTableField(this, number, name, size, defaultValue, code));
        }

        protected void AddUnboundField(string name, object defaultValue, string code)
        {
            fields.Add(new UnboundTableField(this, name, defaultValue, code));
        }

        protected ByteTableField GetByteField(byte number)
        {
            // A missing field passes through as null, and a field of another type throws
            // InvalidCastException.
            return (ByteTableField)this[number];
        }

        protected UIntTableField GetUIntField(byte number)
        {
            return (UIntTableField)this[number];
        }

        protected StringTableField GetStringField(byte number)
        {
            return (StringTableField)this[number];
        }

        protected static uint ToUInt(decimal value)
        {
            // Convert.ToUInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2 and
            // 3.5 gives 4; it throws OverflowException when the rounded value falls outside the
            // uint range.
            return Convert.ToUInt32(value);
        }

        /// <summary>
        /// Проверка нового значения поля (до сохранения)
        /// </summary>
        protected internal virtual void ValidateFieldChange(AbstractTableField source)
        {
        }

        public IEnumerator<AbstractTableField> GetEnumerator()
        {
            return fields.Where(x => x.Number != 0).OrderBy(x => x.Number).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
