/*
 * Defines one row of font settings for printed receipt parts as 31 one-byte fields, each holding a
 * font number from 1 to 7 that defaults to 1. The row exposes no typed properties, so these values
 * are reached only through the base row's own field accessors by field number.
 */
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Base;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Storage.Tables.Rows
{
    public class FontSetting : AbstractTableRow
    {
        public FontSetting(ITableStorage table, byte number)
            : base(table, number)
        {
            // Fields 1 and 2 cover receipt text and header, 3 to 5 the lines of a sale operation,
            // and 6 to 13 the two-line blocks of discounts, surcharges and their reversals.
            AddByteField(1, "Текст в чеке", 1, 1, 7, 1);
            AddByteField(2, "Заголовок чека", 1, 1, 7, 1);
            AddByteField(3, "1 строка в операции", 1, 1, 7, 1);
            AddByteField(4, "2 строка в операции", 1, 1, 7, 1);
            AddByteField(5, "3 строка в операции", 1, 1, 7, 1);
            AddByteField(6, "1 строка в скидке", 1, 1, 7, 1);
            AddByteField(7, "2 строка в скидке", 1, 1, 7, 1);
            AddByteField(8, "1 строка в надбавке", 1, 1, 7, 1);
            AddByteField(9, "2 строка в надбавке", 1, 1, 7, 1);
            AddByteField(10, "1 строка в сторно скидки", 1, 1, 7, 1);
            AddByteField(11, "2 строка в сторно скидки", 1, 1, 7, 1);
            AddByteField(12, "1 строка в сторно надбавки", 1, 1, 7, 1);
            AddByteField(13, "2 строка в сторно надбавки", 1, 1, 7, 1);
            // Fields 14 to 21 cover the receipt closing, discount and total lines, payment type,
            // change, tax turnover and taxes.
            AddByteField(14, "Строка в закрытии чека", 1, 1, 7, 1);
            AddByteField(15, "Скидка в закрытии чека", 1, 1, 7, 1);
            AddByteField(16, "Всего в закрытии чека", 1, 1, 7, 1);
            AddByteField(17, "Итог чека", 1, 1, 7, 1);
            AddByteField(18, "Текст в типе оплаты", 1, 1, 7, 1);
            AddByteField(19, "Текст в сдаче", 1, 1, 7, 1);
            AddByteField(20, "Оборот по налогам", 1, 1, 7, 1);
            AddByteField(21, "Налоги", 1, 1, 7, 1);
            AddByteField(22, "Рекламный текст 1 строка", 1, 1, 7, 1);
            AddByteField(23, "Рекламный текст 2 строка", 1, 1, 7, 1);
            AddByteField(24, "Рекламный текст 3 строка", 1, 1, 7, 1);
            AddByteField(25, "Рекламный текст 4 строка", 1, 1, 7, 1);
            AddByteField(26, "Рекламный текст 5 строка", 1, 1, 7, 1);
            AddByteField(27, "Рекламный текст 6 строка", 1, 1, 7, 1);
            AddByteField(28, "Рекламный текст 7 строка", 1, 1, 7, 1);
            AddByteField(29, "Рекламный текст 8 строка", 1, 1, 7, 1);
            AddByteField(30, "Рекламный текст 9 строка", 1, 1, 7, 1);
            AddByteField(31, "Рекламный текст 10 строка", 1, 1, 7, 1);
        }
    }
}
