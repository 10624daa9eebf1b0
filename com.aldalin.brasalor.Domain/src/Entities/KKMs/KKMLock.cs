/*
 * Associates one KKM with a lock flag that other code can set or clear.
 */
using com.aldalin.brasalor.Domain.Entities.KKMs;

namespace com.aldalin.brasalor.Domain.Entities.KKMs
{
    public class KKMLock : AbstractDataObject
    {
        public virtual KKM KKM { get; set; }
        public virtual bool Lock { get; set; }
    }
}
