/*
 * Builds a registry of subroutine instances, one per class, chosen by reflection from the
 * executing assembly. Initialize replaces the registry with instances of the classes whose
 * attribute scheme matches the context's configured scheme, each created with the device context,
 * and logs the list. Get returns the instance stored under the requested type, or else the single
 * instance whose type is assignable to it. Initialize must run before Get or Subroutines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using com.aldalin.brasalor.Commons.Helpers;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.Commons.Reflections;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Attributes;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Contexts;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Subroutines.Base;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Devices.Shtrih.Managers
{
    public static class SubroutineManager
    {
        private static Dictionary<Type, ISubroutine> internalCollection;

        public static IEnumerable<ISubroutine> Subroutines => internalCollection.Values;

        public static T Get<T>()
        {
            var type = typeof(T);
            // The exact key is tried first. Otherwise Single needs exactly one registered type
            // assignable to T, such as an interface that only one subroutine implements; zero or
            // several matches throw InvalidOperationException.
            return internalCollection.ContainsKey(type)
                ? (T)internalCollection[type]
                : (T)internalCollection.Single(x => type.IsAssignableFrom(x.Key)).Value;
        }

        public static void Initialize(DeviceContext deviceContext)
        {
            // A fresh dictionary on each call drops the instances from any earlier Initialize. The
            // capacity of 32 is only an initial size.
            internalCollection = new Dictionary<Type, ISubroutine>(32);
            var subroutines = FetchSubroutinesAccordingTo(deviceContext.BehaviourConfiguration.Scheme);

            var builder = new StringBuilder();
            foreach (var subroutine in subroutines)
            {
                // Keys come from distinct reflected types, so Add meets no duplicates. Creation
                // and log order follow priority, highest first.
                internalCollection.Add(subroutine.Item1, subroutine.Item1.CreateInstance<ISubroutine>(deviceContext));
                builder.AppendFormat("({0}) [{1}]: {2}", subroutine.Item2.BehaviourScheme.Code, subroutine.Item2.Priority,
                    subroutine.Item1.FullName).AppendLine();
            }

            builder.RemoveLine();
            Log.Debug("Обрабатываемые сабрутины:\r\n{0}", builder);
        }

        /// <summary>
        /// Passing inherit false means an attribute on a base class does not qualify a subclass.
        /// Single throws if a class carries more than one SubroutineAttribute.
        /// </summary>
        private static IEnumerable<Tuple<Type, SubroutineAttribute>> FetchSubroutinesAccordingTo(BehaviourScheme behaviourScheme) =>

            //1.ищем все классы реализации сабрутин, описанных атрибутом [subroutine]
            Assembly.GetExecutingAssembly().GetTypes()
                .Where(type => type.IsPublic && type.IsClass && !type.IsAbstract)
                .Where(type => Attribute.IsDefined(type, typeof(SubroutineAttribute), false))
                .Select(type => new Tuple<Type, SubroutineAttribute>(type, type.GetCustomAttributes(typeof(SubroutineAttribute), false).OfType<SubroutineAttribute>().Single()))
                .Where(tuple => tuple.Item2.BehaviourScheme.Is(behaviourScheme))
                .OrderByDescending(tuple => tuple.Item2.Priority);
    }
}
