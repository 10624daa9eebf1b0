/*
 * Common base for discounts and markups, so a single Modifier property can hold either one.
 */
using System;
using System.Xml.Serialization;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items
{
    [Serializable]
    [XmlInclude(typeof(DiscountItem))]
    [XmlInclude(typeof(MarkupItem))]
    public  abstract class BaseModifierItem
        : BaseItem
    {}
}
