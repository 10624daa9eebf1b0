/*
 * Takes a raw command byte array and returns a byte array result.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Processors
{
    public interface ICommandProcessor
    {
        byte[] Process(byte[] command);
    }
}
