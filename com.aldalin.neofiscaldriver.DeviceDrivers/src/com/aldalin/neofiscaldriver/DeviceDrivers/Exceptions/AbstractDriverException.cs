/*
 * Base exception for device communication errors that can carry the device error code as an
 * untyped key.
 */
using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Exceptions
{
    /// <summary>
    /// Ошибка взаимодействия с устройством
    /// </summary>
    public abstract class AbstractDriverException : Exception
    {
        /// <summary>
        /// Код ошибки устройства
        /// </summary>
        public object Key { get; private set; }

        protected AbstractDriverException(string message)
            : base(message)
        {
        }

        protected AbstractDriverException(string message, object key, Exception innerException)
            : base(message, innerException)
        {
            Key = key;
        }

        /// <summary>
        /// Converts Key with Convert.ChangeType, so an int key of 3 gives 3; a null Key gives null,
        /// and a key above 255 or not convertible makes Convert throw.
        /// </summary>
        public byte? ErrorCode()
        {
            return Key == null ? (byte?)null : (byte)Convert.ChangeType(Key, typeof(byte));
        }
    }
}
