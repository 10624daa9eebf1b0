/*
 * Extension methods that set a money or operational register's value and queue the entity with
 * DbContext.DelayedSave only when the value actually changes. Both increment methods go through
 * SetValue, so they follow the same save-on-change rule. Each method returns the same register,
 * which lets calls be chained.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.DataBase;
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Drivers.FiscalMemory.Helpers
{
    public static class RegistersPersistHelper
    {
        public static MoneyRegister SetValue(this MoneyRegister source, decimal value)
        {
            // An equal value skips the save, so writing the same number again queues nothing.
            if(source.Value != value)
            {
                source.Value = value;
                DbContext.DelayedSave(source);
            }
            return source;
        }
        public static OperationalRegister SetValue(this OperationalRegister source, ushort value)
        {
            if(source.Value != value)
            {
                source.Value = value;
                DbContext.DelayedSave(source);
            }
            return source;
        }
        public static MoneyRegister IncrementValue(this MoneyRegister source, decimal value)
        {
            return source.SetValue(source.Value + value);
        }
        public static OperationalRegister IncrementValue(this OperationalRegister source, ushort value)
        {
            // ushort + ushort is computed as int, so the cast is needed to reach the ushort
            // overload. In the default unchecked context, 65535 + 1 becomes 0.
            return source.SetValue((ushort)(source.Value + value));
        }
    }
}
