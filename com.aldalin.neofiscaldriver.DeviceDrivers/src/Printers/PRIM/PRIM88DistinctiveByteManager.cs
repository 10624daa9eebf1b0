using System;

namespace com.aldalin.neofiscaldriver.DeviceDrivers.Drivers.Printers.PRIM
{
    /// <summary>
    /// Представляет собой сервис для предоставления отличительного байта.
    /// </summary>
    public class PRIM88DistinctiveByteManager
    {
        /// <summary>
        /// Представляет собой минимальное допустимое значение отличительного байта.
        /// </summary>
        public const byte MIN_VALUE = 32;

        /// <summary>
        /// Представляет собой максимальное допустимое значение отличительного байта.
        /// </summary>
        public const byte MAX_VALUE = 255;

        /// <summary>
        /// Представляет собой текущее значение отличительного байта.
        /// </summary>
        public byte CurrentValue { get; protected set; }

        /// <summary>
        /// Создает новый экземпляр PRIM88DistinctiveByteManager.
        /// </summary>
        public PRIM88DistinctiveByteManager()
        {
            this.Reset();
        }

        /// <summary>
        /// Сбрасывает значение отличительного байта до значения по-умолчанию.
        /// </summary>
        public void Reset()
        {
            CurrentValue = MIN_VALUE;
        }

        /// <summary>
        /// Предоставляет следующий отличительный байт.
        /// </summary>
        /// <returns></returns>
        public byte Next()
        {
            Int32 tempByteValue = CurrentValue + 1;

            if ((tempByteValue < MIN_VALUE) || (tempByteValue > MAX_VALUE))
            {
                tempByteValue = MIN_VALUE;
            }

            CurrentValue = (byte)tempByteValue;

            return CurrentValue;
        }
    }
}
