/*
 * Concrete discount modifier. All of its data comes from the item bases.
 */
using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Items
{
    [Serializable]
    public class DiscountItem: BaseModifierItem
    {
    } // DiscountItem
}
