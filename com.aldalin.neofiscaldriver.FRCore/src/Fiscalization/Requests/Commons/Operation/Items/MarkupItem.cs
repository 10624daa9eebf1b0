using System;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Commons.Operation.Items
{
    /// <remarks>
    /// Надбавка
    /// </remarks>
    [Serializable]
    public class MarkupItem : BaseModifierItem
    {
    } // MarkupItem
}
