/*
 * Common base for items that adjust a sum, such as discounts and markups.
 */
using System;
using System.Xml.Serialization;


namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Items
{
    [Serializable]
    [XmlInclude(typeof(DiscountItem))]
    [XmlInclude(typeof(DiscountItem))]
    public abstract class BaseModifierItem : BaseItem { /* NOP */ }
}
