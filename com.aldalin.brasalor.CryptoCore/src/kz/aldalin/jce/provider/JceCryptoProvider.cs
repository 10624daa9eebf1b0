/*
 * Wraps a Java provider object through jni4net so .NET code can call it. The Java methods handle
 * signing, verification, hashing, password and container handling, certificate export and checks,
 * and version queries. InitJNI stores the class reference and one method ID per Java method. Each
 * wrapper then converts its arguments to Java, calls through that ID on the Java object bound to
 * this proxy and converts the result back. That binding comes from the public constructor, which
 * creates a new Java object, or from ContructionHelper, which wraps one that already exists. Every
 * call runs inside a LocalFrame, which frees the Java local references when the call ends.
 */
using System;
using System.Runtime.CompilerServices;
using net.sf.jni4net.attributes;
using net.sf.jni4net.utils;
using @__jni4net = global::net.sf.jni4net.__jni4net;
namespace kz.aldalin.jce.provider
{
    /// <summary>
    /// The generic signature records that the Java class takes a type parameter S and implements
    /// JceProvider&lt;S&gt;. The .NET proxy is not generic and derives only from java.lang.Object.
    /// </summary>
    [JavaClass("kz/aldalin/jce/provider/JceCryptoProvider", AccessModifiers="public", GenericSignature="<S:Lcom/cryptopro/cspclient/CspExchangeService;>Ljava/lang/Object;Lkz/aldalin/jce/provider/" +
        "JceProvider<TS;>;")]
    [global::System.Serializable]
    public class JceCryptoProvider : global::java.lang.Object
    {
        
        /// <summary>
        /// Class handle set in InitJNI and used by NewObject and _class.
        /// </summary>
        internal static global::java.lang.Class @__staticClass;
        
        [JavaMethod("()V", AccessModifiers="public")]
        public JceCryptoProvider() : 
                base((global::net.sf.jni4net.jni.JNIEnv)null)
        {
            // ThreadEnv is used here because the proxy has no bound environment until NewObject
            // ties this object to the new Java instance.
            global::net.sf.jni4net.jni.JNIEnv __env = global::net.sf.jni4net.jni.JNIEnv.ThreadEnv;
            using(new global::net.sf.jni4net.jni.LocalFrame(__env, 10)) {
                __env.NewObject(@__staticClass, global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n__ctorJceCryptoProvider16, ((global::net.sf.jni4net.jni.IJvmProxy)(this)));
            }
        }
        
        /// <summary>
        /// Wraps an existing Java object without creating one; ContructionHelper calls it.
        /// </summary>
        protected JceCryptoProvider(global::net.sf.jni4net.jni.JNIEnv @__env) : 
                base(@__env)
        {
        }
        
        /// <summary>
        /// This hides the base member and returns the Java class stored by InitJNI.
        /// </summary>
        public new static global::java.lang.Class _class
        {
            get
            {
                return @__staticClass;
            }
        }
        
        /// <summary>
        /// All IDs here are instance method IDs from GetMethodID, unlike the static IDs in
        /// StorageType. The three verifyData overloads share a name and are told apart only by
        /// their JNI descriptors, so each gets its own ID. A descriptor that does not match the
        /// Java signature makes the lookup fail.
        /// </summary>
        private static void InitJNI(global::net.sf.jni4net.jni.JNIEnv @__env, global::java.lang.Class @__class)
        {
            @__staticClass = @__class;
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_init0 = @__env.GetMethodID(@__staticClass, "init", "(Lkz/aldalin/jce/provider/CryptoParameters;)V");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getVersion1 = @__env.GetMethodID(@__staticClass, "getVersion", "()Ljava/lang/String;");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_signXml2 = @__env.GetMethodID(@__staticClass, "signXml", "(Ljava/lang/String;)Ljava/lang/String;");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getHash3 = @__env.GetMethodID(@__staticClass, "getHash", "(Ljava/lang/String;)Ljava/lang/String;");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyXml4 = @__env.GetMethodID(@__staticClass, "verifyXml", "(Ljava/lang/String;)Z");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_signData5 = @__env.GetMethodID(@__staticClass, "signData", "(Ljava/lang/String;)Ljava/lang/String;");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyData6 = @__env.GetMethodID(@__staticClass, "verifyData", "(Ljava/lang/String;Ljava/lang/String;)Z");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyData7 = @__env.GetMethodID(@__staticClass, "verifyData", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyData8 = @__env.GetMethodID(@__staticClass, "verifyData", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;I)Z");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_checkPassword9 = @__env.GetMethodID(@__staticClass, "checkPassword", "(Lkz/aldalin/jce/provider/CryptoParameters;Ljava/lang/String;)Z");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getContainers10 = @__env.GetMethodID(@__staticClass, "getContainers", "()[Ljava/lang/String;");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_resetPassword11 = @__env.GetMethodID(@__staticClass, "resetPassword", "(Ljava/lang/String;)V");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_exportDefaultCertificate12 = @__env.GetMethodID(@__staticClass, "exportDefaultCertificate", "()[B");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyCertificate13 = @__env.GetMethodID(@__staticClass, "verifyCertificate", "([B)I");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getAliasesList14 = @__env.GetMethodID(@__staticClass, "getAliasesList", "()[Ljava/lang/String;");
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getProviderVersion15 = @__env.GetMethodID(@__staticClass, "getProviderVersion", "()Ljava/lang/String;");
            // The name "<init>" with descriptor "()V" selects the Java no-argument constructor
            // that the public constructor calls.
            global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n__ctorJceCryptoProvider16 = @__env.GetMethodID(@__staticClass, "<init>", "()V");
        }
        
        /// <summary>
        /// Each ID below is set only in InitJNI, and its number suffix follows the order in which
        /// InitJNI resolves it.
        /// </summary>
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_init0;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_getVersion1;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_signXml2;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_getHash3;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_verifyXml4;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_signData5;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_verifyData6;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_verifyData7;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_verifyData8;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_checkPassword9;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_getContainers10;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_resetPassword11;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_exportDefaultCertificate12;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_verifyCertificate13;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_getAliasesList14;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n_getProviderVersion15;
        
        internal static global::net.sf.jni4net.jni.MethodId @__j4n__ctorJceCryptoProvider16;
        
        /// <summary>
        /// The argument is the Java proxy type kz.aldalin.jce.provider.CryptoParameters, not the
        /// parameters type that CryptoProvider uses. It is passed as a Java reference through
        /// ParStrongCp2J.
        /// </summary>
        [JavaMethod("(Lkz/aldalin/jce/provider/CryptoParameters;)V", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual void init(global::kz.aldalin.jce.provider.CryptoParameters par0)
        {
            // Instance wrappers use this.Env, the environment bound to this proxy, rather than
            // ThreadEnv.
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                @__env.CallVoidMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_init0, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0));
            }
        }
        
        /// <summary>
        /// The Java String result comes back wrapped as a java.lang.String proxy; callers must
        /// convert it to a .NET string themselves.
        /// </summary>
        [JavaMethod("()Ljava/lang/String;", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual global::java.lang.String getVersion()
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                return ((global::java.lang.String)(global::net.sf.jni4net.utils.Convertor.StrongJ2CpString(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getVersion1))));
            }
        }
        
        /// <summary>
        /// One Java string goes in and one comes out, and both stay java.lang.String proxies on the
        /// .NET side. The Java method is declared to throw java.lang.Exception.
        /// </summary>
        [JavaMethod("(Ljava/lang/String;)Ljava/lang/String;", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual global::java.lang.String signXml(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                return ((global::java.lang.String)(global::net.sf.jni4net.utils.Convertor.StrongJ2CpString(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_signXml2, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0)))));
            }
        }
        
        /// <summary>
        /// Same call shape as signXml but bound to the Java getHash method; the string is passed on
        /// without any hashing in .NET.
        /// </summary>
        [JavaMethod("(Ljava/lang/String;)Ljava/lang/String;", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual global::java.lang.String getHash(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                return ((global::java.lang.String)(global::net.sf.jni4net.utils.Convertor.StrongJ2CpString(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getHash3, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0)))));
            }
        }
        
        /// <summary>
        /// CallBooleanMethod returns the Java boolean directly, so no result conversion is needed.
        /// </summary>
        [JavaMethod("(Ljava/lang/String;)Z", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual bool verifyXml(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                return @__env.CallBooleanMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyXml4, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0));
            }
        }
        
        [JavaMethod("(Ljava/lang/String;)Ljava/lang/String;", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual global::java.lang.String signData(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                return ((global::java.lang.String)(global::net.sf.jni4net.utils.Convertor.StrongJ2CpString(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_signData5, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0)))));
            }
        }
        
        /// <summary>
        /// Two-argument overload; it is bound to the descriptor with two String parameters.
        /// </summary>
        [JavaMethod("(Ljava/lang/String;Ljava/lang/String;)Z", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual bool verifyData(global::java.lang.String par0, global::java.lang.String par1)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 14)) {
                return @__env.CallBooleanMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyData6, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0), global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par1));
            }
        }
        
        /// <summary>
        /// Three-argument overload; all three strings go to Java as references, and only the Java
        /// side gives them meaning.
        /// </summary>
        [JavaMethod("(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)Z", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual bool verifyData(global::java.lang.String par0, global::java.lang.String par1, global::java.lang.String par2)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 16)) {
                return @__env.CallBooleanMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyData7, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0), global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par1), global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par2));
            }
        }
        
        /// <summary>
        /// Four-argument overload; the last int goes to Java as a primitive through ParPrimC2J,
        /// unlike the string references.
        /// </summary>
        [JavaMethod("(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;I)Z", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual bool verifyData(global::java.lang.String par0, global::java.lang.String par1, global::java.lang.String par2, int par3)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 18)) {
                return @__env.CallBooleanMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyData8, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0), global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par1), global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par2), global::net.sf.jni4net.utils.Convertor.ParPrimC2J(par3));
            }
        }
        
        /// <summary>
        /// This takes its own parameters object as well as the password, so it does not depend on
        /// the parameters given to init.
        /// </summary>
        [JavaMethod("(Lkz/aldalin/jce/provider/CryptoParameters;Ljava/lang/String;)Z", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual bool checkPassword(global::kz.aldalin.jce.provider.CryptoParameters par0, global::java.lang.String par1)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 14)) {
                return @__env.CallBooleanMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_checkPassword9, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0), global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par1));
            }
        }
        
        /// <summary>
        /// ArrayStrongJ2CpString turns the returned Java String[] into an array of java.lang.String
        /// proxies.
        /// </summary>
        [JavaMethod("()[Ljava/lang/String;", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual global::java.lang.String[] getContainers()
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                return ((global::java.lang.String[])(global::net.sf.jni4net.utils.Convertor.ArrayStrongJ2CpString(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getContainers10))));
            }
        }
        
        /// <summary>
        /// A void call; any result shows only through a Java exception, which the method declares.
        /// </summary>
        [JavaMethod("(Ljava/lang/String;)V", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual void resetPassword(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                @__env.CallVoidMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_resetPassword11, global::net.sf.jni4net.utils.Convertor.ParStrongCp2J(par0));
            }
        }
        
        /// <summary>
        /// The Java byte[] is converted into a .NET byte[] by ArrayPrimJ2Cbyte. The certificate
        /// encoding inside it is whatever the Java side produces.
        /// </summary>
        [JavaMethod("()[B", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual byte[] exportDefaultCertificate()
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                return ((byte[])(global::net.sf.jni4net.utils.Convertor.ArrayPrimJ2Cbyte(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_exportDefaultCertificate12))));
            }
        }
        
        /// <summary>
        /// The .NET byte array goes to Java through ParArrayPrimC2J, and the Java int result is
        /// returned unchanged; the meaning of its values is set by the Java side.
        /// </summary>
        [JavaMethod("([B)I", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual int verifyCertificate(byte[] par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 12)) {
                return @__env.CallIntMethod(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_verifyCertificate13, global::net.sf.jni4net.utils.Convertor.ParArrayPrimC2J(@__env, par0));
            }
        }
        
        /// <summary>
        /// Returns Java strings converted the same way as in getContainers.
        /// </summary>
        [JavaMethod("()[Ljava/lang/String;", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual global::java.lang.String[] getAliasesList()
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                return ((global::java.lang.String[])(global::net.sf.jni4net.utils.Convertor.ArrayStrongJ2CpString(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getAliasesList14))));
            }
        }
        
        /// <summary>
        /// Calls a separate Java method from getVersion, with its own method ID.
        /// </summary>
        [JavaMethod("()Ljava/lang/String;", AccessModifiers="public", ThrowsSignature="Ljava/lang/Exception;")]
        public virtual global::java.lang.String getProviderVersion()
        {
            global::net.sf.jni4net.jni.JNIEnv @__env = this.Env;
            using(new global::net.sf.jni4net.jni.LocalFrame(@__env, 10)) {
                return ((global::java.lang.String)(global::net.sf.jni4net.utils.Convertor.StrongJ2CpString(@__env, @__env.CallObjectMethodPtr(((global::net.sf.jni4net.jni.IJvmProxy)(this)), global::kz.aldalin.jce.provider.JceCryptoProvider.@__j4n_getProviderVersion15))));
            }
        }
        
        /// <summary>
        /// jni4net calls this factory when a Java object of this class reaches .NET and needs a
        /// proxy; it wraps the object through the protected constructor.
        /// </summary>
        internal sealed class ContructionHelper : global::net.sf.jni4net.utils.IConstructionHelper
        {
            
            public global::net.sf.jni4net.jni.IJvmProxy CreateProxy(global::net.sf.jni4net.jni.JNIEnv env)
            {
                return new global::kz.aldalin.jce.provider.JceCryptoProvider(env);
            }
        }
    }
}
