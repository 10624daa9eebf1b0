/*
 * Translates between modifier item classes and ModifierType values in both directions;
 * DiscountItem and MarkupItem are the only pairs recognised.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Commons.Operation.Items;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Helpers
{
    public static class ModifierTypeHelper
    {
        /// <summary>
        /// Uses the runtime type of the item, so a null source fails at GetType instead of
        /// returning null.
        /// </summary>
        public static ModifierType ProvideModifierType(BaseModifierItem source)
        {
            return ProvideModifierType(source.GetType());
        }

        /// <summary>
        /// Compares types for exact equality, so a subclass of DiscountItem or MarkupItem, like any
        /// other type, yields null.
        /// </summary>
        public static ModifierType ProvideModifierType(Type source)
        {
            if (source == typeof (DiscountItem))
            {
                return ModifierType.DISCOUNT;
            }

            if (source == typeof (MarkupItem))
            {
                return ModifierType.MARKUP;
            }

            return null;
        }

        /// <summary>
        /// Inverse of the type mapping: any other modifier value, including null, yields null.
        /// </summary>
        public static Type ProvideRequestType(ModifierType source)
        {
            if (source == ModifierType.DISCOUNT)
            {
                return typeof (DiscountItem);
            }

            if (source == ModifierType.MARKUP)
            {
                return typeof (MarkupItem);
            }

            return null;
        }

    }
}
