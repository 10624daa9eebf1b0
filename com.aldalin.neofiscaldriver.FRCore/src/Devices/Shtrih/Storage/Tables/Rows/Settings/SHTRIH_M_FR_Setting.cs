/*
 * Defines a settings row of 41 numbered one-byte fields plus two unbound entries, with the same
 * list, captions and values as SHTRIH_FR_PTK_RR_02_KZ_Setting. Its numbering differs from
 * SHTRIH_FR_F_Setting, so the code strings, not the numbers, line the rows up: BlockZeroTicket is
 * field 23 here and field 27 there.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings
{
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
    using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Settings.Base;

    public class SHTRIH_M_FR_Setting : AbstractSetting
    {
        /// <summary>
        /// The table and row number go to the base before any field is added. The numbered fields
        /// follow in ascending order, then the two unbound entries.
        /// </summary>
        public SHTRIH_M_FR_Setting(ITableStorage table, byte number) : base(table, number)
        {
            // The arguments after the caption are the constant 1, a lower bound, an upper bound
            // and a start value, here 1, 99 and 1, then an optional code.
            AddByteField(1, "Номер ккм в магазине", 1, 1, 99, 1, "KKMNumber");
            AddByteField(2, "Авт. обнуление денежной наличности", 1, 0, 1, 0, "WithdrawalOnWorkSessionClose");
            AddByteField(3, "Печать рекламного текста", 1, 0, 1, 1, "AdvertasingEnabled");
            AddByteField(4, "Печать остатков фп в отчете", 1, 0, 1, 0);
            AddByteField(5, "Печать необнуляемой суммы", 1, 0, 2, 1);
            AddByteField(6, "Работа с денежным ящиком", 1, 0, 1, 1, "OpenMoneyBoxOnCashPayment");
            // Like field 5, this takes 0, 1 or 2 and starts at 1.
            AddByteField(7, "Отрезка чека", 1, 0, 2, 1, "CutOnEnd");
            AddByteField(8, "Печатать дробное в количестве", 1, 0, 1, 0);
            AddByteField(9, "Лог. уровень дат. денежного ящика", 1, 0, 1, 0, "MoneyBoxOpenState");
            // With 0 to 255 allowed and 10 to start, this matches the range the other rows give
            // MoneyBoxOpenImpulsePeriod.
            AddByteField(10, "Длительность имп. денежного ящика", 1, 0, 255, 10, "MoneyBoxOpenImpulsePeriod");
            AddByteField(11, "Длительность паузы денежного ящика", 1, 0, 255, 1, "MoneyBoxOpenImpulsePausePeriod");
            AddByteField(12, "Количество имп. денежного ящика", 1, 0, 255, 1, "MoneyBoxTurnOnImpulseCount");
            AddByteField(13, "Использование весовых датчиков", 1, 0, 1, 0);
            AddByteField(14, "Начисление налогов", 1, 0, 1, 0, "TaxOnTicket");
            AddByteField(15, "Автоматический перевод времени", 1, 0, 1, 0);
            AddByteField(16, "Печать налогов", 1, 0, 2, 2);
            AddByteField(17, "Печать заголовка", 1, 0, 1, 1, "PrintHeader");
            AddByteField(18, "Печать единичного количества", 1, 0, 1, 0, "PrintSingleQuantity");
            AddByteField(19, "Сохранять строки в буфере чека", 1, 0, 1, 1, "SaveStringInBuffer");
            AddByteField(20, "Печать чека по закрытию", 1, 0, 1, 1, "PrintOnClose");
            AddByteField(21, "Промотка перед отрезкой", 1, 0, 1, 1, "FeedBeforeCut");
            AddByteField(22, "Отрезка при открытом чеке", 1, 0, 1, 0, "CutPaperWhenTicketIsOpen");
            AddByteField(23, "Запрет нулевого чека", 1, 0, 1, 0, "BlockZeroTicket");
            AddByteField(24, "Отступ в строке типов оплаты", 1, 0, 1, 1);
            AddByteField(25, "Использование форматирования в чеке", 1, 0, 1, 0);
            AddByteField(26, "Обнуление счетчика чеков", 1, 0, 1, 0);
            AddByteField(27, "Контроль времени", 1, 0, 99, 0);
            AddByteField(28, "Отключение звука при ошибках", 1, 0, 1, 0);
            // Field 29 accepts 0 to 10 and starts at 5.
            AddByteField(29, "Межстрочный интервал", 1, 0, 10, 5);
            // ShortZXReport sits at field 30 here and in SHTRIH_FR_PTK_RR_02_KZ_Setting, but at 39
            // in SHTRIH_FR_F_Setting.
            AddByteField(30, "Тип суточного отчета", 1, 0, 1, 0, "ShortZXReport");
            AddByteField(31, "Сжатие шрифта на чековой ленте", 1, 0, 1, 0);
            AddByteField(32, "Разгон при печати", 1, 0, 1, 1);
            AddByteField(33, "Коррекция яркости", 1, 0, 1, 0);
            // The range 0 to 3 is narrower than the 0 to 7 used in SHTRIH_FR_F_Setting; the start
            // value is 2 in both.
            AddByteField(34, "Яркость печати", 1, 0, 3, 2);
            AddByteField(35, "Печать типов оплаты", 1, 0, 1, 1);
            AddByteField(36, "Положение принтера", 1, 0, 1, 1);
            AddByteField(37, "Печать рнм", 1, 0, 1, 1);
            AddByteField(38, "Укороченное клише", 1, 0, 1, 0);
            AddByteField(39, "Печать клише после завершения документа", 1, 0, 1, 1, "ClicheEnabled");
            AddByteField(40, "Язык документа", 1, 0, 3, 0, "DocumentLanguage");
            AddByteField(41, "Печать контекста часового пояса для значений даты и времени в документах", 1, 0, 1, 0, "DocumentFormat.DateTimeOffset");
            // This row supplies SaveGraphicInBuffer as an unbound entry with value 1, the same as
            // the start value SHTRIH_FR_F_Setting gives it as field 30.
            AddUnboundField("Сохранение графических объектов в чеке", 1, "SaveGraphicInBuffer");
            // MoneyBoxTTLState is likewise unbound here, with 0 matching its start value at field
            // 11 in SHTRIH_FR_F_Setting.
            AddUnboundField("Логический уровень открывания денежного ящика при управлении сигналами ТТЛ-уровней", 0, "MoneyBoxTTLState");
        }
    }
}
