/*
 * Reports whether an item is already included in a bill, and marks it as included.
 */
namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.MessageHandlers.Base
{
    public interface IBillIncludable
    {
        bool AlreadyIncludedInBill { get; }
        void MarkAsIncludedInBill();
    }
}
