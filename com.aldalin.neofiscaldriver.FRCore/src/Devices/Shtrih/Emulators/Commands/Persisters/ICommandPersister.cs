/*
 * Contract for fetching, storing and deleting raw byte-array commands, with Persist and Delete
 * returning a bool.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Persisters
{
    public interface ICommandPersister
    {
        byte[] Fetch();
        bool Persist(byte[] command);
        bool Delete(byte[] command);
    }
}
