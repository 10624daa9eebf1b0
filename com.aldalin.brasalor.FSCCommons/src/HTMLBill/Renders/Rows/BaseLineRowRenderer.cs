using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows
{
    public class BaseLineRowRenderer : AbstractBillContentRowRenderer<LineRow>
    {
        private const string renderInternal = "<hr class=\"hrLine\"/>";

        protected override string RenderInternal(LineRow billContentRow)
        {
            return renderInternal;
        }
    }
}
