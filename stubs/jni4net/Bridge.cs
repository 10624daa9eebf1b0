// Stand-in for the jni4net bridge (net.sf.jni4net): there is no JVM here. The bridge binds the generated
// proxies of an assembly to managed "Java side" classes kept in this stand-in (see JavaSide/), which do the
// real work through BouncyCastle and .NET.
using System;
using System.Collections.Generic;
using System.Reflection;
using net.sf.jni4net.jni;

namespace net.sf.jni4net
{
    public static class Bridge
    {
        internal static BridgeSetup Setup { get; private set; }

        /// <summary>
        /// This only keeps the setup: no JVM is started and its class path, options and JavaHome
        /// are never read, whereas jni4net loads a JVM from them.
        /// </summary>
        public static void CreateJVM(BridgeSetup setup)
        {
            if (setup == null)
                throw new ArgumentNullException("setup");
            Setup = setup;
        }

        public static void RegisterAssembly(Assembly assembly)
        {
            if (Setup == null)
                throw new InvalidOperationException("JVM is not created");
            foreach (var type in assembly.GetTypes())
            {
                var attribute = (attributes.JavaClassAttribute)Attribute.GetCustomAttribute(type, typeof(attributes.JavaClassAttribute), false);
                if (attribute == null)
                    continue;
                var className = attribute.Name ?? type.FullName.Replace('.', '/');
                var javaType = JavaClasses.Find(className);
                if (javaType == null)
                    throw new TypeLoadException("java.lang.NoClassDefFoundError: " + className);
                var javaClass = new java.lang.Class(className, javaType);
                JavaClasses.Proxies[javaType] = type;
                var init = type.GetMethod("InitJNI", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                if (init != null)
                    init.Invoke(null, new object[] { JNIEnv.ThreadEnv, javaClass });
            }
        }
    }

    public class BridgeSetup
    {
        /// <summary>
        /// The flag is ignored here, while jni4net adds its own jar to the class path when it is
        /// true.
        /// </summary>
        public BridgeSetup(bool addBridgeClassPath)
        {
            ClassPath = new List<string>();
            JVMOptions = new List<string>();
        }

        public bool BindStatic { get; set; }

        public string JavaHome { get; set; }

        internal List<string> ClassPath { get; private set; }

        internal List<string> JVMOptions { get; private set; }

        /// <summary>
        /// This records the folder itself, where jni4net adds each jar found in it.
        /// </summary>
        public void AddAllJarsClassPath(string path)
        {
            ClassPath.Add(path);
        }

        public void AddJVMOption(string option)
        {
            JVMOptions.Add(option);
        }
    }

    public static class __jni4net
    {
    }

    internal static class JavaClasses
    {
        internal static readonly Dictionary<Type, Type> Proxies = new Dictionary<Type, Type>();

        internal static Type Find(string className)
        {
            return typeof(JavaClasses).Assembly.GetType("jvm." + className.Replace('/', '.'), false);
        }
    }
}

namespace net.sf.jni4net.attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public class JavaClassAttribute : Attribute
    {
        public JavaClassAttribute()
        {
        }

        public JavaClassAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public string AccessModifiers { get; set; }

        public string GenericSignature { get; set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Field)]
    public class JavaMethodAttribute : Attribute
    {
        public JavaMethodAttribute(string signature)
        {
            Signature = signature;
        }

        public string Signature { get; private set; }

        public string AccessModifiers { get; set; }

        public string ThrowsSignature { get; set; }

        public string GenericSignature { get; set; }
    }
}
