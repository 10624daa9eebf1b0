/*
 * Ordered list of parsed rows, edited in place by the normalizer and rendered in list order.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill {
    public class BillContentParsedData {
        public List<AbstractBillContentRow> Data { get; set; }
    }
}
