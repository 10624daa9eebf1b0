/*
 * Markup modifier; it has no fields beyond BaseItem.
 */
using System;
using comm = com.aldalin.brasalor.Commons;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items
{
    [Serializable]
    public  class MarkupItem
        : BaseModifierItem
    {}
}
