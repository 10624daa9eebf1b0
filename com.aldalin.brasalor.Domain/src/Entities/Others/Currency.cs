/*
 * A currency with ISO alphabetic and numeric codes and a name; a KKM lists the ones it accepts.
 */
using com.aldalin.brasalor.Commons.Interfaces;

namespace com.aldalin.brasalor.Domain.Entities.Others
{
    public class Currency : AbstractDataObject
    {
        public virtual string ISOAlphaCode { get; set; }
        public virtual string ISONumericCode { get; set; }
        public virtual string Name { get; set; }
    }
}
