/*
 * Reflection helpers: reading a type's attribute with a fallback, creating an instance through a
 * constructor that matches the arguments, and gathering an assembly's version numbers as text. For
 * the file and product versions, FetchVersionDescription prefers the assembly's attributes and
 * falls back to the assembly version.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace com.aldalin.brasalor.Commons.Reflections
{
    public static class AttributeHelper
    {
        /// <summary>The attribute of the type (inherited ones too), or the default when it has none.</summary>
        public static TAttribute GetAttribute<TAttribute>(this Type type, TAttribute defaultValue = null) where TAttribute : Attribute
        {
            // Attributes of base classes count too. With several, the first that reflection
            // returns wins.
            return type.GetCustomAttributes(typeof(TAttribute), true).OfType<TAttribute>().FirstOrDefault() ?? defaultValue;
        }
    }

    public static class TypeExtensions
    {
        /// <summary>A new object of the type, made by the constructor that takes the arguments, as T.</summary>
        public static T CreateInstance<T>(this Type type, params object[] args)
        {
            // Activator picks the constructor whose parameters fit the arguments. An exception
            // thrown by that constructor arrives wrapped in TargetInvocationException, and a
            // result that isn't a T fails the cast.
            return (T)Activator.CreateInstance(type, args);
        }
    }
}

namespace com.aldalin.brasalor.Commons.Reflections.Assemblies
{
    /// <summary>Versions of an assembly as texts.</summary>
    public class AssemblyVersionDescription
    {
        public string Version { get; set; }

        public string Major { get; set; }

        public string Minor { get; set; }

        public string Build { get; set; }

        public string Revision { get; set; }

        public string FileVersion { get; set; }

        public string ProductVersion { get; set; }
    }

    public static class AssemblyHelper
    {
        public static AssemblyVersionDescription FetchVersionDescription(this Assembly assembly)
        {
            var version = assembly.GetName().Version;
            string fileVersion = null;
            var attribute = assembly.GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false).OfType<AssemblyFileVersionAttribute>().FirstOrDefault();
            if (attribute != null) fileVersion = attribute.Version;
            // The file on disk is read only without the attribute, and only when the assembly has
            // a location (one loaded from bytes has none).
            if (fileVersion == null && !string.IsNullOrEmpty(assembly.Location)) fileVersion = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
            var informational = assembly.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), false).OfType<AssemblyInformationalVersionAttribute>().FirstOrDefault();
            var productVersion = informational != null ? informational.InformationalVersion : null;
            return new AssemblyVersionDescription
            {
                Version = version.ToString(),
                Major = version.Major.ToString(),
                Minor = version.Minor.ToString(),
                Build = version.Build.ToString(),
                Revision = version.Revision.ToString(),
                FileVersion = fileVersion ?? version.ToString(),
                ProductVersion = productVersion ?? version.ToString()
            };
        }
    }
}
