using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Модель флага состояния ФР
    /// </summary>
    public sealed class FRFlag
    {
        #region Приватные статические поля

        /// <summary>
        ///     Карта значений модели флага состояния ФР
        /// </summary>
        private static readonly Dictionary<string, FRFlag> Map = new Dictionary<string, FRFlag>();

        #endregion

        #region Свойства

        /// <summary>
        ///     Наименование состояния ФР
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
        public static IEnumerable<FRFlag> Values
        {
            get
            {
                return Map.Values;
            }
        }

        #endregion

        #region Открытые статические поля

        /// <summary>
        ///     Рулон операционного журнала
        /// </summary>
        public static FRFlag BIT_0 = new FRFlag(0, "Рулон операционного журнала");

        /// <summary>
        ///     Рулон чековой ленты
        /// </summary>
        public static FRFlag BIT_1 = new FRFlag(1, "Рулон чековой ленты");

        /// <summary>
        ///     Верхний датчик подкладного документа
        /// </summary>
        public static FRFlag BIT_2 = new FRFlag(2, "Верхний датчик подкладного документа");

        /// <summary>
        ///     Нижний датчик подкладного документа
        /// </summary>
        public static FRFlag BIT_3 = new FRFlag(3, "Нижний датчик подкладного документа");

        /// <summary>
        ///     Положение десятичной точки
        /// </summary>
        public static FRFlag BIT_4 = new FRFlag(4, "Положение десятичной точки");

        /// <summary>
        ///     ЭКЛЗ
        /// </summary>
        public static FRFlag BIT_5 = new FRFlag(5, "ЭКЛЗ");

        /// <summary>
        ///     Оптический датчик операционного журнала
        /// </summary>
        public static FRFlag BIT_6 = new FRFlag(6, "Оптический датчик операционного журнала");

        /// <summary>
        ///     Оптический датчик чековой ленты
        /// </summary>
        public static FRFlag BIT_7 = new FRFlag(7, "Оптический датчик чековой ленты");

        /// <summary>
        ///     Рычаг термоголовки операционного журнала
        /// </summary>
        public static FRFlag BIT_8 = new FRFlag(8, "Рычаг термоголовки операционного журнала");

        /// <summary>
        ///     Рычаг термоголовки чековой ленты
        /// </summary>
        public static FRFlag BIT_9 = new FRFlag(9, "Рычаг термоголовки чековой ленты");

        /// <summary>
        ///     Крышка корпуса ФР
        /// </summary>
        public static FRFlag BIT_10 = new FRFlag(10, "Крышка корпуса ФР");

        /// <summary>
        ///     Денежный ящик
        /// </summary>
        public static FRFlag BIT_11 = new FRFlag(11, "Денежный ящик");

        /// <summary>
        ///     Отказ правого датчика принтера
        /// </summary>
        public static FRFlag BIT_12a = new FRFlag(12, "Отказ правого датчика принтера");

        /// <summary>
        ///     Бумага на входе в презентер
        /// </summary>
        public static FRFlag BIT_12b = new FRFlag(12, "Бумага на входе в презентер");

        /// <summary>
        ///     Модель принтера
        /// </summary>
        public static FRFlag BIT_12c = new FRFlag(12, "Модель принтера");

        /// <summary>
        ///     Отказ левого датчика принтера
        /// </summary>
        public static FRFlag BIT_13a = new FRFlag(13, "Отказ левого датчика принтера");

        /// <summary>
        ///     Бумага на выходе из презентера
        /// </summary>
        public static FRFlag BIT_13b = new FRFlag(13, "Бумага на выходе из презентера");

        /// <summary>
        ///     ЭКЛЗ почти заполнена
        /// </summary>
        public static FRFlag BIT_14 = new FRFlag(14, "ЭКЛЗ почти заполнена");

        /// <summary>
        ///     Увеличенная точность количества
        /// </summary>
        public static FRFlag BIT_15a = new FRFlag(15, "Увеличенная точность количества");

        /// <summary>
        ///     Буфер принтера непуст
        /// </summary>
        public static FRFlag BIT_15b = new FRFlag(15, "Буфер принтера непуст");

        #endregion

        #region Конструктор

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="position">
        ///     Позиция бита в состоянии флага
        /// </param>
        /// <param name="name">
        ///     Имя бита
        /// </param>   
        private FRFlag(int position, string name)
        {
            Position = position;
            Name = name;
            Map.Add(Name, this);
        }

        #endregion
    }
}
