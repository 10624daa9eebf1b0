/*
 * Read-only ushort Number; AbstractRegister implements it with a settable property.
 */
namespace com.aldalin.neofiscaldriver.NFDDomain.Classes.Entities.Base
{
    public interface IHasNumberIdentifier
    {
        ushort Number { get; }
    }
}
