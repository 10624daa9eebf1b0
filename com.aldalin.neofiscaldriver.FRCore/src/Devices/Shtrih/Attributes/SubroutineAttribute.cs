/*
 * Class-only attribute holding a behaviour scheme, looked up from a code string, and an integer
 * priority, both set once in the constructor.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SubroutineAttribute : Attribute
    {
        public BehaviourScheme BehaviourScheme { get; private set; }
        public int Priority { get; private set; }

        /// <summary>
        /// With no arguments it resolves the "DEFAULT" code with priority zero.
        /// </summary>
        public SubroutineAttribute(string scheme = "DEFAULT", int priority = 0)
        {
            BehaviourScheme = BehaviourScheme.GetByCode(scheme);
            Priority = priority;
        }
    }
}
