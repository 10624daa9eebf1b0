/*
 * Wraps a Java class through jni4net, exposing two static int constants, a static
 * getStoreName(int) and a no-argument constructor. Every member uses a class reference and member
 * IDs stored once by InitJNI, so that method has to run before any member is used. Each call opens
 * a LocalFrame, which frees the Java local references created during the call once it ends.
 */
using System;
using System.Runtime.CompilerServices;
using net.sf.jni4net.attributes;
using net.sf.jni4net.utils;
using @__jni4net = global::net.sf.jni4net.__jni4net;
namespace kz.aldalin.jce.consts
{
    [JavaClass("kz/aldalin/jce/consts/StorageType", AccessModifiers="public")]
    [global::System.Serializable]
    public class StorageType : global::java.lang.Object
    {
        
        /// <summary>
        /// This is the Java class handle that InitJNI sets. Every static call and NewObject goes
        /// through it.
        /// </summary>
        internal static global::java.lang.Class @__staticClass;
        
        [JavaMethod("I")]
        public static int STORE_INTERNAL_CONTAINER
        {
            get
            {
                // Static members have no bound instance, so they use the JNI environment of the
                // current thread.
                global::net.sf.jni4net.jni.JNIEnv @__env = global::net.sf.jni4net.jni.JNIEnv.ThreadEnv;
                using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                    // The value is read from the Java static field on every access; nothing is
                    // cached on the .NET side.
                    return ((int)(@__env.GetStaticIntField(@__staticClass, global::kz.aldalin.jce.consts.StorageType.@__j4n_STORE_INTERNAL_CONTAINER1)));
                }
            }
        }
        
        [JavaMethod("I")]
        public static int STORE_P12_FILE
        {
            get
            {
                global::net.sf.jni4net.jni.JNIEnv @__env = global::net.sf.jni4net.jni.JNIEnv.ThreadEnv;
                using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                    return ((int)(@__env.GetStaticIntField(@__staticClass, global::kz.aldalin.jce.consts.StorageType.@__j4n_STORE_P12_FILE2)));
                }
            }
        }
        
        /// <summary>
        /// The base gets a null environment, and then NewObject creates the Java object and binds
        /// it to this proxy.
        /// </summary>
        [JavaMethod("()V", AccessModifiers="public")]
        public StorageType() : 
                base((global::net.sf.jni4net.jni.JNIEnv)null)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = global::net.sf.jni4net.jni.JNIEnv.ThreadEnv;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                @__env.NewObject(@__staticClass, global::kz.aldalin.jce.consts.StorageType.@__j4n__ctorStorageType3, ((global::net.sf.jni4net.jni.IJvmProxy)(this)));
            }
        }
        
        /// <summary>
        /// Wraps a Java object that already exists without creating a new one. ContructionHelper
        /// uses this constructor.
        /// </summary>
        protected StorageType(global::net.sf.jni4net.jni.JNIEnv @__env) : 
                base(@__env)
        {
        }
        
        public new static global::java.lang.Class _class
        {
            get
            {
                return @__staticClass;
            }
        }
        
        /// <summary>
        /// InitJNI is private and nothing in this class calls it, so whatever registers the proxy
        /// with jni4net must call it. Names and JNI descriptors must match the Java class exactly,
        /// or the ID lookups fail.
        /// </summary>
        private static void InitJNI(global::net.sf.jni4net.jni.JNIEnv @__env, global::java.lang.Class @__class)
        {
            @__staticClass = @__class;
            global::kz.aldalin.jce.consts.StorageType.@__j4n_getStoreName0 = @__env.GetStaticMethodID(@__staticClass, "getStoreName", "(I)Ljava/lang/String;");
            global::kz.aldalin.jce.consts.StorageType.@__j4n_STORE_INTERNAL_CONTAINER1 = @__env.GetStaticFieldID(@__staticClass, "STORE_INTERNAL_CONTAINER", "I");
            global::kz.aldalin.jce.consts.StorageType.@__j4n_STORE_P12_FILE2 = @__env.GetStaticFieldID(@__staticClass, "STORE_P12_FILE", "I");
            global::kz.aldalin.jce.consts.StorageType.@__j4n__ctorStorageType3 = @__env.GetMethodID(@__staticClass, "<init>", "()V");
        }
        
        /// <summary>
        /// These IDs stay unset until InitJNI has run.
        /// </summary>
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_getStoreName0;
        
        internal static global::net.sf.jni4net.jni.FieldId @__j4n_STORE_INTERNAL_CONTAINER1;
        
        internal static global::net.sf.jni4net.jni.FieldId @__j4n_STORE_P12_FILE2;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n__ctorStorageType3;
        
        [JavaMethod("(I)Ljava/lang/String;", AccessModifiers="public static", ThrowsSignature="Ljava/lang/Exception;")]
        public static global::java.lang.String getStoreName(int par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = global::net.sf.jni4net.jni.JNIEnv.ThreadEnv;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                // The int goes to Java as a primitive, and the Java string that comes back is
                // wrapped as a java.lang.String proxy, not a .NET string.
                return ((global::java.lang.String)(global::net.sf.jni4net.utils.Convertor.StrongJ2CpString(@__env, @__env.CallStaticObjectMethodPtr(@__staticClass, global::kz.aldalin.jce.consts.StorageType.@__j4n_getStoreName0, global::net.sf.jni4net.utils.Convertor.ParPrimC2J(par0)))));
            }
        }
        
        /// <summary>
        /// jni4net calls this factory when it needs a .NET proxy for a Java object of this class.
        /// </summary>
        internal sealed class ContructionHelper : global::net.sf.jni4net.utils.IConstructionHelper
        {
            
            public global::net.sf.jni4net.jni.IJvmProxy CreateProxy(global::net.sf.jni4net.jni.JNIEnv env)
            {
                return new global::kz.aldalin.jce.consts.StorageType(env);
            }
        }
    }
}
