using System;
using NHibernate.Proxy;

namespace com.aldalin.brasalor.NHibernateContext.Helpers
{
    /// <summary>Type tests that see through NHibernate's lazy-loading proxies.</summary>
    public static class NHibernateExtensions
    {
        /// <summary>The entity's own class, also when the object is a proxy of it.</summary>
        public static Type GetEntityClass(this object entity)
        {
            return NHibernateProxyHelper.GuessClass(entity);
        }

        /// <summary>Whether the entity (the real object behind a proxy) is a T.</summary>
        public static bool Is<T>(this object entity)
        {
            var proxy = entity as INHibernateProxy;
            if (proxy != null) return proxy.HibernateLazyInitializer.GetImplementation() is T;
            return entity is T;
        }
    }
}
