/*
 * Lays out a settings row as 46 one-byte fields, numbered 1 to 46 in order, each with a caption, a
 * range and a start value. Fields that also get a code string share it with SettingFieldsCodes and
 * with the other two setting rows, though often at other numbers: AdvertasingEnabled is field 4
 * here and field 3 in SHTRIH_M_FR_Setting.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings
{
    using Base;
    using Storage.Base;

    public class SHTRIH_FR_F_Setting : AbstractSetting
    {
        /// <summary>
        /// The base constructor stores the table and row number first, then the fields are added in
        /// the order written.
        /// </summary>
        public SHTRIH_FR_F_Setting(ITableStorage table, byte number) : base(table, number)
        {
            // In every call the third argument is 1, and of the next three numbers the first is
            // not above the second and the third lies between them; here that gives 1 to 99,
            // starting at 1.
            AddByteField(1, "Номер ККМ в магазине", 1, 1, 99, 1, "KKMNumber");
            AddByteField(2, "Автоматическое обнуление денежной наличности при закрытии смены", 1, 0, 1, 0, "WithdrawalOnWorkSessionClose");
            AddByteField(3, "Печать текстовых строк на ленте операционного журнала", 1, 0, 1, 0);
            AddByteField(4, "Печать рекламного текста", 1, 0, 1, 1, "AdvertasingEnabled");
            AddByteField(5, "Печать остатков ФП в отчете", 1, 0, 1, 0);
            // This field takes 0, 1 or 2 rather than an on/off pair and starts at 1; field 8 has
            // the same three-value range.
            AddByteField(6, "Печать необнуляемой суммы", 1, 0, 2, 1);
            AddByteField(7, "Работа с денежным ящиком", 1, 0, 1, 1, "OpenMoneyBoxOnCashPayment");
            AddByteField(8, "Отрезка чека после завершения печати", 1, 0, 2, 1, "CutOnEnd");
            AddByteField(9, "Печатать дробное в количестве", 1, 0, 1, 0);
            AddByteField(10, "Логический уровень датчика денежного ящика при открытом денежном ящике", 1, 0, 1, 0, "MoneyBoxOpenState");
            AddByteField(11, "Логический уровень открывания денежного ящика при управлении сигналами ТТЛ-уровней", 1, 0, 1, 0, "MoneyBoxTTLState");
            // The caption counts in tens of milliseconds, so the start value 10 means 100 ms and
            // the top value 255 means 2550 ms.
            AddByteField(12, "Длительность импульса открывания денежного ящика, десятки мс", 1, 0, 255, 10, "MoneyBoxOpenImpulsePeriod");
            AddByteField(13, "Длительность паузы между импульсами открывания денежного ящика, десятки мс", 1, 0, 255, 1, "MoneyBoxOpenImpulsePausePeriod");
            AddByteField(14, "Количество импульсов включения денежного ящика", 1, 0, 255, 1, "MoneyBoxTurnOnImpulseCount");
            AddByteField(15, "Использование весовых датчиков при контроле отсутствия бумаги", 1, 0, 1, 0);
            // Brightness here allows 0 to 7, while the other two rows allow 0 to 3; all three
            // start at 2.
            AddByteField(16, "Яркость печати", 1, 0, 7, 2);
            AddByteField(17, "Начисление налогов", 1, 0, 1, 0, "TaxOnTicket");
            AddByteField(18, "Автоматический перевод времени", 1, 0, 1, 0);
            AddByteField(19, "Печать налогов", 1, 0, 2, 2);
            AddByteField(20, "Печать заголовка чека", 1, 0, 1, 1, "PrintHeader");
            AddByteField(21, "Печать единичного количества", 1, 0, 1, 0, "PrintSingleQuantity");
            AddByteField(22, "Сохранять строки в буфере чека", 1, 0, 1, 1, "SaveStringInBuffer");
            AddByteField(23, "Печать чека по закрытию", 1, 0, 1, 1, "PrintOnClose");
            AddByteField(24, "Печать ИНН и номера ККМ на контрольной ленте", 1, 0, 1, 1);
            AddByteField(25, "Промотка ленты перед отрезкой чека", 1, 0, 1, 1, "FeedBeforeCut");
            AddByteField(26, "Отрезка при открытом чеке", 1, 0, 1, 0, "CutPaperWhenTicketIsOpen");
            AddByteField(27, "Запрет нулевого чека", 1, 0, 1, 0, "BlockZeroTicket");
            AddByteField(28, "Скорость печати", 1, 0, 3, 1);
            AddByteField(29, "Отступ в строке типов оплаты", 1, 0, 1, 1);
            // This field and field 11 are numbered device fields only in this row; the other two
            // rows give SaveGraphicInBuffer and MoneyBoxTTLState as unbound entries with the same
            // start values, 1 and 0.
            AddByteField(30, "Сохранение графических объектов в чеке", 1, 0, 1, 1, "SaveGraphicInBuffer");
            AddByteField(31, "Сжатие шрифта на контрольной ленте", 1, 0, 1, 0);
            AddByteField(32, "Сжатие шрифта на чековой ленте", 1, 0, 1, 0);
            AddByteField(33, "Использование форматирования в чеке", 1, 0, 1, 0);
            AddByteField(34, "Обнуление счетчика чеков", 1, 0, 1, 0);
            AddByteField(35, "Контроль часов", 1, 0, 99, 0);
            AddByteField(36, "Отключение звука при ошибках", 1, 0, 1, 0);
            AddByteField(37, "Автозагрузка", 1, 0, 1, 1);
            AddByteField(38, "Игнорировать ошибки формата чека", 1, 0, 1, 0);
            // ShortZXReport is field 39 here but field 30 in the other two rows.
            AddByteField(39, "Сокращённый отчёт с гашением", 1, 0, 1, 0, "ShortZXReport");
            AddByteField(40, "Пороговое значение напряжения питания", 1, 0, 255, 192);
            AddByteField(41, "Колиество строк рекламного текста", 1, 1, 10, 3);
            AddByteField(42, "Ширина бумаги", 1, 0, 0, 0);
            AddByteField(43, "Печать клише", 1, 0, 1, 1, "ClicheEnabled");
            AddByteField(44, "Строка наличными при нулевой сдаче", 1, 0, 1, 0);
            AddByteField(45, "Язык документа", 1, 0, 3, 0, "DocumentLanguage");
            // The code keeps a dot; it equals the value of
            // SettingFieldsCodes.DocumentFormatDateTimeOffset even though that constant's name has
            // none.
            AddByteField(46, "Печать контекста часового пояса для значений даты и времени в документах", 1, 0, 1, 0, "DocumentFormat.DateTimeOffset");
        }
    }
}
