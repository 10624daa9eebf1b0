using System.Collections.Generic;
using System.Linq;
using com.aldalin.brasalor.Commons.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Состояние ФР
    /// </summary>
    public sealed class Mode
    {
        #region Приватные статические поля

        /// <summary>
        ///     Карта значений состояния ФР
        /// </summary>
        private static readonly Dictionary<string, Mode> Map = new Dictionary<string, Mode>();

        #endregion

        #region Открытые статические поля

        /// <summary>
        ///     1 - Выдача данных
        /// </summary>
        public static Mode MODE_1 = new Mode("Выдача данных", 1, 0);

        /// <summary>
        ///     2 - Открытая смена, 24 часа не кончились
        /// </summary>
        public static Mode MODE_2 = new Mode("Открытая смена, 24 часа не кончились", 2, 0);

        /// <summary>
        ///     3 - Открытая смена, 24 часа кончились
        /// </summary>
        public static Mode MODE_3 = new Mode("Открытая смена, 24 часа кончились", 3, 0);

        /// <summary>
        ///     4 - Закрытая смена
        /// </summary>
        public static Mode MODE_4 = new Mode("Закрытая смена", 4, 0);

        /// <summary>
        ///     5 - Блокировка по неправильному паролю налогового инспектора
        /// </summary>
        public static Mode MODE_5 = new Mode("Блокировка по неправильному паролю налогового инспектора", 5, 0);

        /// <summary>
        ///     6 - Ожидание подтверждения ввода даты
        /// </summary>
        public static Mode MODE_6 = new Mode("Ожидание подтверждения ввода даты", 6, 0);

        /// <summary>
        ///     7 - Разрешение изменения положения десятичной точки
        /// </summary>
        public static Mode MODE_7 = new Mode("Разрешение изменения положения десятичной точки", 7, 0);

        /// <summary>
        ///     8.0 - Открытый документ - Продажа
        /// </summary>
        public static Mode MODE_8_0 = new Mode("Открытый документ - Продажа", 8, 0);

        /// <summary>
        ///     8.1 - Открытый документ - Покупка
        /// </summary>
        public static Mode MODE_8_1 = new Mode("Открытый документ - Покупка", 8, 1);

        /// <summary>
        ///     8.2 - Открытый документ - Возврат продажи
        /// </summary>
        public static Mode MODE_8_2 = new Mode("Открытый документ - Возврат продажи", 8, 2);

        /// <summary>
        ///     8.3 - Открытый документ - Возврат покупки
        /// </summary>
        public static Mode MODE_8_3 = new Mode("Открытый документ - Возврат покупки", 8, 3);

        /// <summary>
        ///     9 - Режим разрешения технологического обнуления
        /// </summary>
        public static Mode MODE_9 = new Mode("Режим разрешения технологического обнуления", 9, 0);

        /// <summary>
        ///     10 - Тестовый прогон
        /// </summary>
        public static Mode MODE_10 = new Mode("Тестовый прогон", 10, 0);

        /// <summary>
        ///     11 - Печать полного фис. отчета
        /// </summary>
        public static Mode MODE_11 = new Mode("Печать полного фис. отчета", 11, 0);

        /// <summary>
        ///     12 - Печать отчёта ЭКЛЗ
        /// </summary>
        public static Mode MODE_12 = new Mode("Печать отчёта ЭКЛЗ", 12, 0);

        /// <summary>
        ///     13.0 - Работа с фискальным подкладным документом - Продажа (открыт)
        /// </summary>
        public static Mode MODE_13_0 = new Mode("Работа с фискальным подкладным документом - Продажа (открыт)", 13, 0);

        /// <summary>
        ///     13.1 - Работа с фискальным подкладным документом - Покупка (открыт)
        /// </summary>
        public static Mode MODE_13_1 = new Mode("Работа с фискальным подкладным документом - Покупка (открыт)", 13, 1);

        /// <summary>
        ///     13.2 - Работа с фискальным подкладным документом - Возврат продажи (открыт)
        /// </summary>
        public static Mode MODE_13_2 = new Mode("Работа с фискальным подкладным документом - Возврат продажи (открыт)",
                                                 13, 2);

        /// <summary>
        ///     13.3 - Работа с фискальным подкладным документом - Возврат покупки (открыт)
        /// </summary>
        public static Mode MODE_13_3 = new Mode("Работа с фискальным подкладным документом - Возврат покупки (открыт)",
                                                 13, 3);

        /// <summary>
        ///     14.0 - Печать подкладного документа - Ожидание загрузки
        /// </summary>
        public static Mode MODE_14_0 = new Mode("Печать подкладного документа - Ожидание загрузки", 14, 0);

        /// <summary>
        ///     14.1 - Печать подкладного документа - Загрузка и позиционирование
        /// </summary>
        public static Mode MODE_14_1 = new Mode("Печать подкладного документа - Загрузка и позиционирование", 14, 1);

        /// <summary>
        ///     14.2 - Печать подкладного документа - Позиционирование
        /// </summary>
        public static Mode MODE_14_2 = new Mode("Печать подкладного документа - Позиционирование", 14, 2);

        /// <summary>
        ///     14.3 - Печать подкладного документа - Печать
        /// </summary>
        public static Mode MODE_14_3 = new Mode("Печать подкладного документа - Печать", 14, 3);

        /// <summary>
        ///     14.4 - Печать подкладного документа - Печать закончена
        /// </summary>
        public static Mode MODE_14_4 = new Mode("Печать подкладного документа - Печать закончена", 14, 4);

        /// <summary>
        ///     14.5 - Печать подкладного документа - Выброс документа
        /// </summary>
        public static Mode MODE_14_5 = new Mode("Печать подкладного документа - Выброс документа", 14, 5);

        /// <summary>
        ///     14.6 - Печать подкладного документа - Ожидание извлечения
        /// </summary>
        public static Mode MODE_14_6 = new Mode("Печать подкладного документа - Ожидание извлечения", 14, 6);

        /// <summary>
        ///     15 - Фискальный подкладной документ сформирован
        /// </summary>
        public static Mode MODE_15 = new Mode("Фискальный подкладной документ сформирован", 15, 0);

        /// <summary>
        ///     Режимы открытого документа
        /// </summary>
        public static HashSet<Mode> MODS_OPEN_TICKET = new HashSet<Mode>(){ MODE_8_0, MODE_8_1, MODE_8_2, MODE_8_3 };

        /// <summary>
        ///     Код схемы поведения MPOS2 (для атрибутов)
        /// </summary>
        public const string MPOS2 = Schemes.MPOS2;

        #endregion

        #region Свойства

        /// <summary>
        ///     Наименование состояния ФР
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Значение состояния
        /// </summary>
        public byte Value { get; private set; }

        /// <summary>
        ///     Основной режим
        /// </summary>
        public byte Number { get; private set; }

        /// <summary>
        ///     Подрежим
        /// </summary>
        public byte StatusNumber { get; private set; }

        #endregion

        #region Перечислимая коллекция

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<Mode> Values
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
        /// <param name="name">
        ///     Наименование состояния ФР
        /// </param>
        /// <param name="number">
        ///     Пар-р 'Номер состояния ФР'.
        /// </param>
        /// <param name="statusNumber">
        ///     Подрежим
        /// </param>
        private Mode(string name, byte number, byte statusNumber)
        {
            var firstNibble = TakeNibble(number);
            var secondNibble = TakeNibble(statusNumber);

            Name = name;
            Number = number;
            StatusNumber = statusNumber;
            Value = (from m in firstNibble.Concat(secondNibble).ToBytes()
                     select m).Single();

            Map.Add(string.Format("{0}.{1}", number, statusNumber).Trim(new char[] { '.', ' ' }), this);
        }

        #endregion

        #region Методы

        /// <summary>
        ///     Возвращает тетраду из байта
        /// </summary>
        /// <param name="source">Исходный байт</param>
        /// <returns>Тетрада</returns>
        static IEnumerable<bool> TakeNibble(byte source)
        {
            var mask = source.ToBitArray();
            var array = new bool[mask.Count];

            mask.CopyTo(array, 0);

            return array.Take(4);
        }
        #endregion
    }

    /// <summary>
    ///     Подрежимы
    /// </summary>
    public sealed class SubMode
    {
        #region Приватные статические поля

        /// <summary>
        ///     Карта значений состояния ФР по подрежиму
        /// </summary>
        private static readonly Dictionary<string, SubMode> Map = new Dictionary<string, SubMode>();

        #endregion

        #region Открытые статические поля

        /// <summary>
        ///     Бумага есть
        /// </summary>
        public static SubMode SUBMODE_0 = new SubMode("Бумага есть", 0);

        /// <summary>
        ///     Пассивное отсутствие бумаги
        /// </summary>
        public static SubMode SUBMODE_1 = new SubMode("Пассивное отсутствие бумаги", 1);

        /// <summary>
        ///     Активное отсутствие бумаги
        /// </summary>
        public static SubMode SUBMODE_2 = new SubMode("Активное отсутствие бумаги", 2);

        /// <summary>
        ///     После активного отсутствия бумаги
        /// </summary>
        public static SubMode SUBMODE_3 = new SubMode("После активного отсутствия бумаги", 3);


        /// <summary>
        ///     Фаза печати операции полных фискальных отчетов
        /// </summary>
        public static SubMode SUBMODE_4 = new SubMode("Фаза печати операции полных фискальных отчетов", 4);

        /// <summary>
        ///     Фаза печати операции
        /// </summary>
        public static SubMode SUBMODE_5 = new SubMode("Фаза печати операции", 5);

        #endregion

        #region Свойства

        /// <summary>
        ///     Наименование подрежима
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///     Номер подрежима
        /// </summary>
        public byte Number { get; private set; }

        #endregion

        #region Перечислимая коллекция

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<SubMode> Values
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
        /// <param name="name">
        ///     Наименование
        /// </param>
        /// <param name="number">
        ///     Номер подрежима
        /// </param>
        public SubMode(string name, byte number)
        {
            Name = name;
            Number = number;

            Map.Add(name, this);
        }

        #endregion

        #region Методы

        /// <summary>
        ///     Возвращает объект у которого найдено совпадение по наименованию
        /// </summary>
        /// <param name="name">
        ///     Наименование
        /// </param>        
        /// <returns>
        ///     <see cref="SubMode"/>
        /// </returns>
        public static SubMode GetByName(string name)
        {
            return Map.ContainsKey(name) ? Map[name] : null;
        }

        /// <summary>
        ///     Возвращает объект у которого найдено совпадение по номеру
        /// </summary>
        /// <param name="value">
        ///     Номер подрежима
        /// </param>        
        /// <returns>
        ///     <see cref="SubMode"/>
        /// </returns>
        public static SubMode GetByNumber(byte value)
        {
            return Values.FirstOrDefault(x => x.Number == value);
        }

        #endregion
    }    
}
