/*
 * Models the register's error codes as singleton instances, each carrying a byte code and a
 * description. Each instance registers itself in a byte-keyed dictionary, so GetByCode can map a
 * code received in a reply back to its instance. Only the codes listed here are known. Any other
 * byte yields null from GetByCode rather than ERR_FFH, so callers that need a fallback must supply
 * their own. ERR_00H stands for success.
 */
using System.Collections.Generic;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums
{
    /// <summary>
    ///     Коды ошибок ФР
    /// </summary>
    public sealed class Error
    {
        #region Приватные статические поля

        /// <summary>
        ///     Карта ошибок по коду
        /// </summary>
        private static readonly Dictionary<byte, Error> Map = new Dictionary<byte, Error>();

        #endregion

        #region Открытые статические поля

        /// <summary>
        /// These initializers run in textual order after the dictionary declared above, and each
        /// constructor adds to that dictionary, so the dictionary must stay first.
        /// </summary>
        public static readonly Error ERR_00H = new Error(0x00, "Ошибок нет");

        public static readonly Error ERR_13H = new Error(0x13, "Текущая дата меньше даты последней записи в ФП");

        public static readonly Error ERR_33H = new Error(0x33, "Некорректные параметры в команде");

        public static readonly Error ERR_35H = new Error(0x35, "Некорректный параметр при данных настройках");

        public static readonly Error ERR_36H = new Error(0x36, "Некорректные параметры в команде для данной реализации ФР");

        public static readonly Error ERR_37H = new Error(0x37, "Команда не поддерживается в данной реализации ФР");

        public static readonly Error ERR_39H = new Error(0x39, "Внутренняя ошибка ПО ФР");

        public static readonly Error ERR_45H = new Error(0x45, "Сумма всех типов оплаты меньше итога чека");

        public static readonly Error ERR_4DH = new Error(0x4D, "Вносимая безналичной оплатой сумма больше суммы чека");

        public static readonly Error ERR_4FH = new Error(0x4F, "Неверный пароль");

        public static readonly Error ERR_50H = new Error(0x50, "Идет печать предыдущей команды");

        public static readonly Error ERR_56H = new Error(0x56, "Нет документа для повтора");

        public static readonly Error ERR_58H = new Error(0x58, "Ожидание команды продолжения печати");

        public static readonly Error ERR_5DH = new Error(0x5D, "Таблица не определена");

        public static readonly Error ERR_5FH = new Error(0x5F, "Отрицательный итог чека");

        public static readonly Error ERR_6BH = new Error(0x6B, "Нет чековой ленты");

        public static readonly Error ERR_72H = new Error(0x72, "Команда не поддерживается в данном подрежиме");

        public static readonly Error ERR_73H = new Error(0x73, "Команда не поддерживается в данном режиме");

        public static readonly Error ERR_8EH = new Error(0x8E, "Нулевой итог чека");

        /// <summary>
        /// A new code needs a new field here, because the constructor is private and Map is filled
        /// only by these initializers.
        /// </summary>
        public static readonly Error ERR_FFH = new Error(0xFF, "Неизвестная ошибка");

        #endregion

        #region Свойства

        /// <summary>
        ///     Код ошибки
        /// </summary>
        public byte Code { get; private set; }

        /// <summary>
        ///     Описание ошибки
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        ///    Перечислимая коллекция
        /// </summary>
        public static IEnumerable<Error> Values
        {
            get
            {
                return Map.Values;
            }
        }

        #endregion

        #region Конструктор

        private Error(byte code, string name)
        {
            Code = code;
            Name = name;

            // Two fields with the same code make Add throw during type initialization, so each
            // code may appear only once.
            Map.Add(code, this);
        }

        #endregion

        #region Методы

        /// <summary>
        ///     Возвращает ошибку по коду или null
        /// </summary>
        public static Error GetByCode(byte code)
        {
            // Takes a byte, so there is no null case. For example, 0x4F gives ERR_4FH with the
            // wrong-password description, while 0x40 gives null.
            return Map.ContainsKey(code) ? Map[code] : null;
        }

        #endregion
    }
}
