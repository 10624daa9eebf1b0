/*
 * Bundles what a device emulator is configured with: a command processor, a command persister, and
 * a port name, baud rate and timeout. Initialize is a separate step. Because the interface is
 * disposable, whoever owns an instance must dispose it when done.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Persisters;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Processors;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Configurations
{
    public interface IDeviceEmulatorConfiguration: IDisposable
    {
        ICommandProcessor CommandProcessor { get; }
        ICommandPersister CommandPersister { get; }
        string PortName { get; }
        int BaudRate { get; }
        int Timeout { get; }
        void Initialize();
    }
}
