/*
 * Numbered register holding one value; each subclass maps to its own table with Number and Value
 * columns.
 */
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers.Base
{
    public abstract class AbstractRegister<TValue> : AbstractEntity, IHasNumberIdentifier
    {
        public virtual ushort Number { get; set; }

        public virtual TValue Value { get; set; }
    }
}
