/*
 * Base for a table field. Subclasses convert between the protocol's bytes and the stored
 * ValueContainer. WriteValue stores the new value and then lets the owning row validate it. It
 * rolls the value back if validation fails, and only after a successful check notifies the Write
 * subscribers.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Fields.Base
{
    /// <summary>
    /// Поле строки таблицы ФР; значение читается и пишется в байтовом представлении протокола
    /// </summary>
    public abstract class AbstractTableField
    {
        /// <summary>
        /// Вызывается после записи значения (байтовое представление записанного значения)
        /// </summary>
        public event Action<AbstractTableField, byte[]> Write;

        public AbstractTableRow Row { get; private set; }

        public byte Number { get; private set; }

        public string Name { get; private set; }

        public byte Size { get; private set; }

        public string Code { get; private set; }

        protected internal object ValueContainer { get; set; }

        protected AbstractTableField(AbstractTableRow row, byte number, string name, byte size, object defaultValue, string code)
        {
            Row = row;
            Number = number;
            Name = name;
            Size = size;
            Code = code;
            ValueContainer = defaultValue;
        }

        public byte[] ReadValue()
        {
            return ReadValueInternal();
        }

        public void WriteValue(byte[] value)
        {
            // The old value is kept so that a rejected change can be undone.
            var previousValue = ValueContainer;
            WriteValueInternal(value);

            try
            {
                Row.ValidateFieldChange(this);
            }
            catch
            {
                // Restoring before rethrowing leaves the field as it was, and Write is not raised.
                ValueContainer = previousValue;
                throw;
            }

            var handler = Write;
            // Subscribers receive the value read back after the write, as re-encoded by the
            // subclass, not the caller's array.
            if (handler != null) handler(this, ReadValue());
        }

        protected abstract void WriteValueInternal(byte[] value);

        protected abstract byte[] ReadValueInternal();
    }
}
