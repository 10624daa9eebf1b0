/*
 * Contract every row renderer implements: it takes any receipt row and returns its HTML fragment.
 */
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows
{
    public interface IBillContentRowRenderer
    {
        string Render(AbstractBillContentRow abstractBillContentRow); 
    }
}
