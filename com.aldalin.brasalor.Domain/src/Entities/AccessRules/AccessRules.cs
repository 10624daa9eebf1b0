/*
 * Each access rule gives a time window between PeriodStart and PeriodEnd inside a template;
 * permanent rules are tied to a weekday and temporary rules to one date.
 */
using com.aldalin.brasalor.Domain.Entities.Interfaces;
using System;

namespace com.aldalin.brasalor.Domain.Entities.AccessRules
{
    [Serializable]
    public abstract class AbstractAccessRule : AbstractDataObject,  IEnableable
    {
        public virtual AccessRuleTemplate AccessRuleTemplate { get; set; }

        public virtual TimeSpan PeriodStart { get; set; }
        public virtual TimeSpan PeriodEnd { get; set; }
        public virtual bool Enabled { get; set; }
    }

    [Serializable]
    public class PermanentAccessRule : AbstractAccessRule
    {
        public virtual DayOfWeek DayOfWeek { get; set; }
    }

    /// <summary>
    /// Serializable is repeated here because subclasses do not inherit the attribute.
    /// </summary>
    [Serializable]
    public class TemporaryAccessRule : AbstractAccessRule
    {
        public virtual DateTime ValidityDate { get; set; }
    }
}
