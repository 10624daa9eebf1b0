using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows
{
    public class BaseBrRowRenderer : AbstractBillContentRowRenderer<BrRow>
    {
        private const string renderInternal = "<br />";

        protected override string RenderInternal(BrRow billContentRow)
        {
            return renderInternal;
        }
    }
}
