/*
 * Register with a ushort value, so it ranges from 0 to 65535.
 */
using com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers.Base;

namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Registers
{
    public class OperationalRegister : AbstractRegister<ushort>
    {
    }
}
