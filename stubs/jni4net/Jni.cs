// Stand-in for jni4net's JNI layer (net.sf.jni4net.jni, net.sf.jni4net.utils, java.lang): calls that the
// generated proxies make are dispatched by name to the managed Java-side classes of this stand-in.
using System;
using System.Linq;
using System.Reflection;

namespace net.sf.jni4net.jni
{
    public interface IJvmProxy
    {
    }

    public struct Value
    {
        internal object Object;
    }

    public struct JniLocalHandle
    {
        internal object Object;
    }

    public class MethodId
    {
        internal java.lang.Class Class;
        internal string Name;
        internal string Signature;
    }

    public class FieldId
    {
        internal java.lang.Class Class;
        internal string Name;
    }

    public class LocalFrame : IDisposable
    {
        /// <summary>
        /// This stub pushes no local frame and Dispose pops none. In JNI, references made inside a
        /// local frame are freed when it is popped, while here handles hold plain managed objects.
        /// </summary>
        public LocalFrame(JNIEnv env, int capacity)
        {
        }

        public void Dispose()
        {
        }
    }

    public class JNIEnv
    {
        [ThreadStatic]
        private static JNIEnv threadEnv;

        public static JNIEnv ThreadEnv
        {
            get
            {
                if (Bridge.Setup == null)
                    throw new InvalidOperationException("JVM is not created");
                return threadEnv ?? (threadEnv = new JNIEnv());
            }
        }

        /// <summary>
        /// This stub resolves nothing and cannot fail here, whereas JNI's GetMethodID looks the
        /// method up by name and signature and fails when it is missing. The lookup happens at call
        /// time in Call, by name and parameter count only. The signature serves only the error
        /// text, so overloads with equal counts are not told apart.
        /// </summary>
        public MethodId GetMethodID(java.lang.Class clazz, string name, string signature)
        {
            return new MethodId { Class = clazz, Name = name, Signature = signature };
        }

        public MethodId GetStaticMethodID(java.lang.Class clazz, string name, string signature)
        {
            return GetMethodID(clazz, name, signature);
        }

        public FieldId GetStaticFieldID(java.lang.Class clazz, string name, string signature)
        {
            // The signature is ignored, and the field is found when read, by name only, as a
            // public static field of JavaType.
            return new FieldId { Class = clazz, Name = name };
        }

        public int GetStaticIntField(java.lang.Class clazz, FieldId fieldId)
        {
            return (int)clazz.JavaType.GetField(fieldId.Name, BindingFlags.Static | BindingFlags.Public).GetValue(null);
        }

        public void NewObject(java.lang.Class clazz, MethodId methodId, IJvmProxy obj, params Value[] args)
        {
            ((java.lang.Object)obj).JavaObject = Activator.CreateInstance(clazz.JavaType, ToJava(args));
        }

        public void CallVoidMethod(IJvmProxy obj, MethodId methodId, params Value[] args)
        {
            Invoke(obj, methodId, args);
        }

        public int CallIntMethod(IJvmProxy obj, MethodId methodId, params Value[] args)
        {
            return (int)Invoke(obj, methodId, args);
        }

        public bool CallBooleanMethod(IJvmProxy obj, MethodId methodId, params Value[] args)
        {
            return (bool)Invoke(obj, methodId, args);
        }

        public JniLocalHandle CallObjectMethodPtr(IJvmProxy obj, MethodId methodId, params Value[] args)
        {
            return new JniLocalHandle { Object = Invoke(obj, methodId, args) };
        }

        public JniLocalHandle CallStaticObjectMethodPtr(java.lang.Class clazz, MethodId methodId, params Value[] args)
        {
            return new JniLocalHandle { Object = Call(clazz.JavaType, null, methodId, args) };
        }

        private static object Invoke(IJvmProxy obj, MethodId methodId, Value[] args)
        {
            var javaObject = ((java.lang.Object)obj).JavaObject;
            if (javaObject == null)
                throw new NullReferenceException("java.lang.NullPointerException");
            return Call(javaObject.GetType(), javaObject, methodId, args);
        }

        private static object Call(Type type, object target, MethodId methodId, Value[] args)
        {
            var method = type.GetMethods().FirstOrDefault(m => m.Name == methodId.Name && m.GetParameters().Length == args.Length);
            if (method == null)
                throw new MissingMethodException("java.lang.NoSuchMethodError: " + methodId.Name + methodId.Signature);
            try
            {
                return method.Invoke(target, ToJava(args));
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        private static object[] ToJava(Value[] args)
        {
            return args.Select(a => a.Object).ToArray();
        }
    }
}

namespace net.sf.jni4net.utils
{
    using net.sf.jni4net.jni;

    public interface IConstructionHelper
    {
        IJvmProxy CreateProxy(JNIEnv env);
    }

    public static class Convertor
    {
        public static Value ParStrongCp2J(object value)
        {
            var proxy = value as java.lang.Object;
            if (proxy != null)
                return new Value { Object = proxy is java.lang.String ? (object)proxy.ToString() : proxy.JavaObject };
            return new Value { Object = value };
        }

        public static Value ParPrimC2J(int value)
        {
            return new Value { Object = value };
        }

        public static Value ParArrayPrimC2J(JNIEnv env, byte[] value)
        {
            return new Value { Object = value };
        }

        public static java.lang.String StrongJ2CpString(JNIEnv env, JniLocalHandle handle)
        {
            return handle.Object == null ? null : new java.lang.String((string)handle.Object);
        }

        public static java.lang.String[] ArrayStrongJ2CpString(JNIEnv env, JniLocalHandle handle)
        {
            var values = (string[])handle.Object;
            return values == null ? null : values.Select(v => new java.lang.String(v)).ToArray();
        }

        public static byte[] ArrayPrimJ2Cbyte(JNIEnv env, JniLocalHandle handle)
        {
            return (byte[])handle.Object;
        }

        public static T StrongJ2Cp<T>(JNIEnv env, JniLocalHandle handle) where T : java.lang.Object
        {
            if (handle.Object == null)
                return null;
            var helperType = typeof(T).GetNestedType("ContructionHelper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            var helper = (IConstructionHelper)Activator.CreateInstance(helperType, true);
            var proxy = (T)helper.CreateProxy(env);
            proxy.JavaObject = handle.Object;
            return proxy;
        }
    }
}

namespace java.lang
{
    using net.sf.jni4net.jni;

    public class Object : IJvmProxy
    {
        private readonly JNIEnv env;

        internal object JavaObject;

        protected Object(JNIEnv env)
        {
            this.env = env;
        }

        public JNIEnv Env
        {
            get { return env ?? JNIEnv.ThreadEnv; }
        }

        public static Class _class
        {
            get { return null; }
        }

        public override string ToString()
        {
            return JavaObject == null ? base.ToString() : JavaObject.ToString();
        }
    }

    public class Class : Object
    {
        internal readonly string Name;
        internal readonly Type JavaType;

        internal Class(string name, Type javaType) : base(null)
        {
            Name = name;
            JavaType = javaType;
        }
    }

    public class String : Object
    {
        public String(string value) : base(null)
        {
            JavaObject = value;
        }

        public static implicit operator String(string value)
        {
            return value == null ? null : new String(value);
        }

        public static implicit operator string(String value)
        {
            return value == null ? null : (string)value.JavaObject;
        }
    }
}
