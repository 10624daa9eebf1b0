/*
 * Gives each row renderer a typed entry point. The untyped `Render` call from the interface is
 * cast down to the row type the subclass declares, and the work is handed to `RenderInternal`.
 */
using com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Rows;

namespace com.aldalin.brasalor.FSCCommons.Classes.HTMLBill.Renders.Rows
{
    public abstract class AbstractBillContentRowRenderer<T> : IBillContentRowRenderer where T : AbstractBillContentRow
    {
        protected abstract string RenderInternal(T billContentRow);

        /// <summary>
        /// If the row is not a `T`, the cast throws `InvalidCastException`. A null row casts to
        /// null and reaches `RenderInternal` as null.
        /// </summary>
        public string Render(AbstractBillContentRow abstractBillContentRow)
        {
            return this.RenderInternal((T)abstractBillContentRow);
        }
    }
}
