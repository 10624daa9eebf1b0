/*
 * Holds the emulator's command processor, command persister, port name, baud rate and timeout,
 * fixed at construction. Initialize checks them and throws ArgumentException on the first missing
 * or non-positive value; Dispose releases nothing.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Persisters;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Commands.Processors;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Emulators.Configurations
{
    public class DeviceEmulatorConfiguration : IDeviceEmulatorConfiguration
    {
        #region Свойства

        public ICommandProcessor CommandProcessor { get; private set; }

        public ICommandPersister CommandPersister { get; private set; }

        public string PortName { get; private set; }

        public int BaudRate { get; private set; }

        public int Timeout { get; private set; }

        #endregion

        #region Конструкторы

        /// <summary>
        /// Stores the values as given without checking them. A bad value is reported only when
        /// Initialize runs, which DeviceEmulator.Start does before anything else.
        /// </summary>
        public DeviceEmulatorConfiguration(ICommandProcessor commandProcessor, ICommandPersister commandPersister, string portName, int baudRate, int timeout)
        {
            CommandProcessor = commandProcessor;
            CommandPersister = commandPersister;
            PortName = portName;
            BaudRate = baudRate;
            Timeout = timeout;
        }

        #endregion

        #region Методы

        public void Initialize()
        {
            // The checks run in this order, so only the first problem found is reported. For
            // example, a null persister together with a zero baud rate yields only the
            // processor-and-persister message.
            if (CommandProcessor == null || CommandPersister == null)
                throw new ArgumentException("В конфигурации эмулятора должны быть указаны обработчик и хранилище команд");

            if (PortName.IsEmpty())
                throw new ArgumentException("В конфигурации эмулятора должен быть указан PortName");

            // Zero and negative baud rates and timeouts are rejected. Any positive value passes;
            // nothing checks it against the rates a serial port supports.
            if (BaudRate <= 0)
                throw new ArgumentException("В конфигурации эмулятора должен быть указан корректный BaudRate");

            if (Timeout <= 0)
                throw new ArgumentException("В конфигурации эмулятора должен быть указан корректный Timeout");
        }

        public void Dispose()
        {
        }

        #endregion
    }
}
