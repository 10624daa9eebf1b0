/*
 * Turns one receipt row into its HTML fragment. It asks the factory manager given at construction
 * for the renderer that matches the row, then returns that renderer's output unchanged.
 */
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows;
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders
{
    public class BillContentRowRenderer
    {
        private readonly BillContentRendererFactoryManager billContentRendererFactoryManager;

        public BillContentRowRenderer(BillContentRendererFactoryManager billContentRendererFactoryManager)
        {
            this.billContentRendererFactoryManager = billContentRendererFactoryManager;
        }

        /// <summary>
        /// Each call looks up the renderer again for the row it is given, so one instance can
        /// render a mixed sequence of string, line, break, barcode and QR rows.
        /// </summary>
        public string Render(AbstractBillContentRow abstractBillContentRow)
        {
            IBillContentRowRenderer billContentRowRenderer = this.billContentRendererFactoryManager.GetRenderer(abstractBillContentRow);
            string htmlBody = billContentRowRenderer.Render(abstractBillContentRow);
            
            return htmlBody;
        }
    }
}
