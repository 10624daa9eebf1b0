using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Модель флага фискальной памяти
    /// </summary>
    public sealed class FMFlag
    {
        #region Приватные статические поля

        /// <summary>
        ///     Карта значений модели флага фискальной памяти
        /// </summary>
        private static readonly Dictionary<string, FMFlag> Map = new Dictionary<string, FMFlag>();

        #endregion
        
        #region Открытые статические поля

        /// <summary>
        ///     Первый бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_0 = new FMFlag(0, "ФП 1");

        /// <summary>
        ///     Второй бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_1 = new FMFlag(1, "ФП 2");

        /// <summary>
        ///     Третий бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_2 = new FMFlag(2, "Лицензия");

        /// <summary>
        ///     Четвертый бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_3 = new FMFlag(3, "Переполнение ФП");

        /// <summary>
        ///     Пятый бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_4 = new FMFlag(4, "Батарея ФП");

        /// <summary>
        ///     Шестой бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_5 = new FMFlag(5, "Последняя запись ФП");

        /// <summary>
        ///     Седьмой бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_6 = new FMFlag(6, "Смена в ФП");

        /// <summary>
        ///     Восьмой бит флага фискальной памяти
        /// </summary>
        public static FMFlag BIT_7 = new FMFlag(7, "24 часа в ФП");

        #endregion

        #region Свойства

        /// <summary>
        ///     Наименование бита
        /// </summary>
        public string Name { get; private set; }
        
        /// <summary>
        ///     Позиция бита
        /// </summary>
        public int Position { get; private set; }

        #endregion

        #region Перечислимая коллекция

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<FMFlag> Values
        {
            get
            {
                return Map.Values;
            }
        }

        #endregion

        #region Конструктор

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="position">
        ///     Позиция бита в флаге фискальной памяти
        /// </param>
        /// <param name="name">
        ///     Имя бита
        /// </param>   
        private FMFlag(int position, string name)
        {
            Position = position;
            Name = name;

            Map.Add(Name, this);
        }

        #endregion        
    }
}
