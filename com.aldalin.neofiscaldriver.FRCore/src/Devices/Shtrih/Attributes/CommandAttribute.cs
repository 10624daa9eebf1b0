/*
 * Tags a class with a command byte code, a name and a behaviour scheme. The scheme is resolved
 * from its string code at construction, so an unknown code makes construction throw.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CommandAttribute : System.Attribute
    {
        public byte Code { get; private set; }

        public string Name { get; private set; }

        public BehaviourScheme BehaviourScheme { get; private set; }

        public CommandAttribute(byte code, string name, string behaviourScheme = "DEFAULT")
        {
            Code = code;
            Name = name;
            BehaviourScheme = BehaviourScheme.GetByCode(behaviourScheme);
            // A null result from the lookup means no scheme exists for the requested code.
            if(BehaviourScheme == null) throw new Exception("Схема '{0}' не определена".FillWith(behaviourScheme));
        }
    }
}
