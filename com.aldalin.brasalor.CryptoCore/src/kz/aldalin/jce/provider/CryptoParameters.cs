/*
 * Wraps a Java configuration object so that .NET code can read and write its string and int
 * settings over JNI through jni4net. InitJNI stores the Java class and resolves one method ID per
 * Java getter, setter and constructor into static fields, and every wrapper invokes Java through
 * those IDs, so InitJNI has to run before any constructor or accessor is used. Each call opens a
 * LocalFrame, converts .NET arguments to JNI values, invokes the Java method on the object this
 * proxy stands for, and converts the result back before the frame is released. Setters return the
 * object that the Java setter returns, wrapped as a CryptoParameters proxy, so calls can be
 * chained on it. ContructionHelper builds proxies around existing Java instances through the
 * protected JNIEnv constructor.
 */
namespace kz.aldalin.jce.provider
{
    using jnt = global::net.sf.jni4net.jni;
    using jsi = global::net.sf.jni4net.utils;
    /// <summary>
    /// The attribute marks the type as a proxy for a Java class, and the base java.lang.Object
    /// supplies the Env and handle that the instance methods use.
    /// </summary>
    [global::net.sf.jni4net.attributes.JavaClassAttribute()]
    public class CryptoParameters : global::java.lang.Object
    {
        
        /// <summary>
        /// The Java class object that InitJNI stores. It stays null until InitJNI runs, and both
        /// public constructors pass it to NewObject, so constructing an instance before
        /// initialization has no class to create from.
        /// </summary>
        internal new static global::java.lang.Class staticClass;
        
        /// <summary>
        /// Each MethodId field holds the JNI ID of one Java method, resolved once by InitJNI and
        /// shared by all instances. The numeric suffix only keeps overloaded or same-named IDs
        /// distinct, and each field must match the descriptor string given to it in InitJNI.
        /// </summary>
        internal static jnt::MethodId j4n_getSerialNumber0;

        internal static jnt::MethodId j4n_setSerialNumber1;

        internal static jnt::MethodId j4n_getProvider2;

        internal static jnt::MethodId j4n_setProvider3;

        internal static jnt::MethodId j4n_setDefaultPIN4;

        internal static jnt::MethodId j4n_getDefaultPIN5;

        internal static jnt::MethodId j4n_setContainer6;

        internal static jnt::MethodId j4n_getContainer7;

        internal static jnt::MethodId j4n_setAlias8;

        internal static jnt::MethodId j4n_getAlias9;

        internal static jnt::MethodId j4n_setProfile10;

        internal static jnt::MethodId j4n_getProfile11;

        internal static jnt::MethodId j4n_setStoreType12;

        internal static jnt::MethodId j4n_getStoreType13;

        internal static jnt::MethodId j4n_setKeystorePath14;

        internal static jnt::MethodId j4n_getKeystorePath15;

        internal static jnt::MethodId j4n_setCAStorePath16;

        internal static jnt::MethodId j4n_getCAStorePath17;

        internal static jnt::MethodId j4n_setDefaultKeyUID18;

        internal static jnt::MethodId j4n_getDefaultKeyUID19;

        internal static jnt::MethodId j4n_setTrustedStorePath20;

        internal static jnt::MethodId j4n_getTrustedStorePath21;

        internal static jnt::MethodId j4n_setTrustedStorePassword22;

        internal static jnt::MethodId j4n_getTrustedStorePassword23;

        /// <summary>
        /// These two IDs both resolve the Java constructor name "&lt;init&gt;" and differ only in
        /// descriptor: the no-argument form and the form that takes another CryptoParameters.
        /// </summary>
        internal static jnt::MethodId j4n__ctorCryptoParameters24;

        internal static jnt::MethodId j4n__ctorCryptoParameters25;
        
        /// <summary>
        /// Creates a new Java instance with the no-argument constructor. The base call passes a
        /// null JNIEnv, so the proxy starts with no Java object attached until NewObject runs
        /// below.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()V")]
        public CryptoParameters() : 
                base(((global::net.sf.jni4net.jni.JNIEnv)(null)))
        {
            // Constructors read the calling thread's environment, because the proxy has no Env of
            // its own yet; the instance methods further down use this.Env instead.
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = global::net.sf.jni4net.jni.JNIEnv.ThreadEnv;
            // The frame is a JNI local-reference scope: references created inside it are released
            // when the using block disposes it, which keeps repeated construction from piling up
            // local references.
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                // NewObject receives this instead of returning a value, so the new Java instance
                // is bound to this proxy; afterwards getters and setters called on this proxy act
                // on that Java object.
                @__jniEnv.NewObject(kz.aldalin.jce.provider.CryptoParameters.staticClass, j4n__ctorCryptoParameters24, this);
                return;
            }
        }
        
        /// <summary>
        /// Creates a Java instance through the constructor that takes another CryptoParameters,
        /// passing par0's Java object as the argument; what that Java constructor copies from it is
        /// decided on the Java side.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Lkz/aldalin/jce/provider/CryptoParameters;)V")]
        public CryptoParameters(global::kz.aldalin.jce.provider.CryptoParameters par0) : 
                base(((global::net.sf.jni4net.jni.JNIEnv)(null)))
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = global::net.sf.jni4net.jni.JNIEnv.ThreadEnv;
            // The capacity is 12 here, against 10 in the no-argument constructor, leaving room for
            // the extra local reference made for par0.
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                // ParStrongCp2J turns the .NET proxy par0 into a JNI argument value. That
                // conversion happens inside the frame, so any local reference it creates is
                // released with the frame.
                @__jniEnv.NewObject(kz.aldalin.jce.provider.CryptoParameters.staticClass, j4n__ctorCryptoParameters25, this, jsi::Convertor.ParStrongCp2J(par0));
                return;
            }
        }
        
        /// <summary>
        /// Wraps a Java object that already exists instead of creating one; the environment is
        /// handed straight to the base class, which holds it as this.Env for later calls.
        /// </summary>
        protected CryptoParameters(jnt::JNIEnv @__jniEnv) : 
                base(@__jniEnv)
        {
        }
        
        /// <summary>
        /// Exposes the Java class stored by InitJNI; reading it before InitJNI runs yields null.
        /// </summary>
        public new static global::java.lang.Class _class
        {
            get
            {
                return global::kz.aldalin.jce.provider.CryptoParameters.staticClass;
            }
        }

        /// <summary>
        /// Implements the jni4net construction hook, so that proxies for Java CryptoParameters
        /// objects obtained elsewhere, such as setter return values, can be built as this type.
        /// </summary>
        internal sealed class ContructionHelper : global::net.sf.jni4net.utils.IConstructionHelper
        {
            /// <summary>
            /// Returns a proxy made through the protected constructor, which attaches to the given
            /// environment without creating a new Java object.
            /// </summary>
            public global::net.sf.jni4net.jni.IJvmProxy CreateProxy(jnt::JNIEnv @__jniEnv)
            {
                return new kz.aldalin.jce.provider.CryptoParameters(@__jniEnv);
            }
        }
        
        /// <summary>
        /// Binds the class and resolves every method ID by name and JNI descriptor. It must
        /// complete before any member that uses staticClass or a j4n_ field is called. If a name or
        /// descriptor does not match the loaded Java class, the lookup fails and the affected
        /// wrapper cannot work.
        /// </summary>
        private static void InitJNI(global::net.sf.jni4net.jni.JNIEnv @__jniEnv, global::java.lang.Class @__class)
        {
            // The class is stored first because each GetMethodID call below reads it through
            // @staticClass.
            kz.aldalin.jce.provider.CryptoParameters.staticClass = @__class;
            // The descriptor "()Ljava/lang/String;" means no parameters and a java.lang.String
            // result; getters of this shape are unwrapped with StrongJ2CpString.
            j4n_getSerialNumber0 = @__jniEnv.GetMethodID(@staticClass, "getSerialNumber", "()Ljava/lang/String;");
            // Setter descriptors take one String and return a CryptoParameters, which is why the
            // C# setters return that type rather than void.
            j4n_setSerialNumber1 = @__jniEnv.GetMethodID(@staticClass, "setSerialNumber", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getProvider2 = @__jniEnv.GetMethodID(@staticClass, "getProvider", "()Ljava/lang/String;");
            j4n_setProvider3 = @__jniEnv.GetMethodID(@staticClass, "setProvider", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_setDefaultPIN4 = @__jniEnv.GetMethodID(@staticClass, "setDefaultPIN", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getDefaultPIN5 = @__jniEnv.GetMethodID(@staticClass, "getDefaultPIN", "()Ljava/lang/String;");
            j4n_setContainer6 = @__jniEnv.GetMethodID(@staticClass, "setContainer", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getContainer7 = @__jniEnv.GetMethodID(@staticClass, "getContainer", "()Ljava/lang/String;");
            j4n_setAlias8 = @__jniEnv.GetMethodID(@staticClass, "setAlias", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getAlias9 = @__jniEnv.GetMethodID(@staticClass, "getAlias", "()Ljava/lang/String;");
            j4n_setProfile10 = @__jniEnv.GetMethodID(@staticClass, "setProfile", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getProfile11 = @__jniEnv.GetMethodID(@staticClass, "getProfile", "()Ljava/lang/String;");
            // The only primitive pair: "(I)" is a single Java int parameter and "()I" an int
            // result, matching setStoreType(int) and getStoreType() returning int.
            j4n_setStoreType12 = @__jniEnv.GetMethodID(@staticClass, "setStoreType", "(I)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getStoreType13 = @__jniEnv.GetMethodID(@staticClass, "getStoreType", "()I");
            j4n_setKeystorePath14 = @__jniEnv.GetMethodID(@staticClass, "setKeystorePath", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getKeystorePath15 = @__jniEnv.GetMethodID(@staticClass, "getKeystorePath", "()Ljava/lang/String;");
            j4n_setCAStorePath16 = @__jniEnv.GetMethodID(@staticClass, "setCAStorePath", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getCAStorePath17 = @__jniEnv.GetMethodID(@staticClass, "getCAStorePath", "()Ljava/lang/String;");
            j4n_setDefaultKeyUID18 = @__jniEnv.GetMethodID(@staticClass, "setDefaultKeyUID", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getDefaultKeyUID19 = @__jniEnv.GetMethodID(@staticClass, "getDefaultKeyUID", "()Ljava/lang/String;");
            j4n_setTrustedStorePath20 = @__jniEnv.GetMethodID(@staticClass, "setTrustedStorePath", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getTrustedStorePath21 = @__jniEnv.GetMethodID(@staticClass, "getTrustedStorePath", "()Ljava/lang/String;");
            j4n_setTrustedStorePassword22 = @__jniEnv.GetMethodID(@staticClass, "setTrustedStorePassword", "(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;");
            j4n_getTrustedStorePassword23 = @__jniEnv.GetMethodID(@staticClass, "getTrustedStorePassword", "()Ljava/lang/String;");
            // "<init>" is the fixed JNI name for constructors, and the descriptor picks between
            // the two overloads.
            j4n__ctorCryptoParameters24 = @__jniEnv.GetMethodID(@staticClass, "<init>", "()V");
            j4n__ctorCryptoParameters25 = @__jniEnv.GetMethodID(@staticClass, "<init>", "(Lkz/aldalin/jce/provider/CryptoParameters;)V");
        }
        
        /// <summary>
        /// Calls Java getSerialNumber on the bound object and returns its String result as a
        /// java.lang.String proxy.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getSerialNumber()
        {
            // Instance members use the environment stored on the proxy rather than the calling
            // thread's, as the constructors do.
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            // The frame frees the local reference that CallObjectMethodPtr returns once the
            // conversion below has finished with it.
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                // The conversion must happen inside the using block: after the frame is disposed,
                // the raw local reference from the call is no longer valid to read.
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getSerialNumber0));
            }
        }
        
        /// <summary>
        /// Passes par0 to Java setSerialNumber and returns the object that Java returns, wrapped as
        /// a proxy; whether that is the same Java object as this is decided by the Java method.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setSerialNumber(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            // Setters reserve 12 local references against 10 for getters, covering the converted
            // argument as well as the returned object.
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                // Arguments are converted first, the call is made, and StrongJ2Cp then wraps the
                // returned reference as CryptoParameters, all before the frame closes.
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setSerialNumber1, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Same shape as getSerialNumber, reading Java getProvider through j4n_getProvider2.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getProvider()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getProvider2));
            }
        }
        
        /// <summary>
        /// Same shape as setSerialNumber, writing through Java setProvider and returning its
        /// wrapped result.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setProvider(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setProvider3, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setDefaultPIN; the value is passed on as a java.lang.String with
        /// no change on this side.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setDefaultPIN(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setDefaultPIN4, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Returns the value of Java getDefaultPIN as a java.lang.String proxy, converted inside
        /// the frame as in the other getters.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getDefaultPIN()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getDefaultPIN5));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setContainer and returns the wrapped CryptoParameters that Java
        /// returns.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setContainer(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setContainer6, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getContainer through the ID resolved in InitJNI.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getContainer()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getContainer7));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setAlias and wraps the result for chaining.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setAlias(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setAlias8, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getAlias and converts the String reference before the frame is released.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getAlias()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getAlias9));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setProfile and wraps the returned object.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setProfile(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setProfile10, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getProfile and converts its result as the other String getters do.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getProfile()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getProfile11));
            }
        }
        
        /// <summary>
        /// The one setter with a primitive argument; its descriptor "(I)" must agree with the int
        /// parameter here.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(I)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setStoreType(int par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                // ParPrimC2J wraps the C# int as a JNI int value; no object reference is created
                // for it, but the returned CryptoParameters still needs the frame.
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setStoreType12, jsi::Convertor.ParPrimC2J(par0)));
            }
        }
        
        /// <summary>
        /// Returns Java getStoreType as a C# int. The value is whatever the Java method returns; no
        /// range is checked here.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()I")]
        public virtual int getStoreType()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                // CallIntMethod yields the primitive directly, so no conversion step is needed,
                // unlike the String getters.
                return @__jniEnv.CallIntMethod(this, j4n_getStoreType13);
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setKeystorePath and wraps the returned object.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setKeystorePath(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setKeystorePath14, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getKeystorePath as a java.lang.String proxy.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getKeystorePath()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getKeystorePath15));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setCAStorePath and wraps the returned object.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setCAStorePath(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setCAStorePath16, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getCAStorePath through j4n_getCAStorePath17.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getCAStorePath()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getCAStorePath17));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setDefaultKeyUID and wraps the returned object.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setDefaultKeyUID(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setDefaultKeyUID18, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getDefaultKeyUID and converts its String result inside the frame.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getDefaultKeyUID()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getDefaultKeyUID19));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setTrustedStorePath and wraps the returned object.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setTrustedStorePath(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setTrustedStorePath20, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getTrustedStorePath through j4n_getTrustedStorePath21.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getTrustedStorePath()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getTrustedStorePath21));
            }
        }
        
        /// <summary>
        /// Forwards par0 to Java setTrustedStorePassword; like every setter, it relies on
        /// j4n_setTrustedStorePassword22 having been resolved by InitJNI.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("(Ljava/lang/String;)Lkz/aldalin/jce/provider/CryptoParameters;")]
        public virtual global::kz.aldalin.jce.provider.CryptoParameters setTrustedStorePassword(global::java.lang.String par0)
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 12))
            {
                return jsi::Convertor.StrongJ2Cp<kz.aldalin.jce.provider.CryptoParameters>(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_setTrustedStorePassword22, jsi::Convertor.ParStrongCp2J(par0)));
            }
        }
        
        /// <summary>
        /// Reads Java getTrustedStorePassword; like every getter, it converts the result inside the
        /// frame, before the reference is released.
        /// </summary>
        [global::net.sf.jni4net.attributes.JavaMethodAttribute("()Ljava/lang/String;")]
        public virtual global::java.lang.String getTrustedStorePassword()
        {
            global::net.sf.jni4net.jni.JNIEnv @__jniEnv = this.Env;
            using (global::net.sf.jni4net.jni.LocalFrame @__frame = new global::net.sf.jni4net.jni.LocalFrame(@__jniEnv, 10))
            {
                // The returned proxy no longer depends on the frame's local reference, so callers
                // can keep it after the method returns.
                return jsi::Convertor.StrongJ2CpString(@__jniEnv, @__jniEnv.CallObjectMethodPtr(this, j4n_getTrustedStorePassword23));
            }
        }
    }
}
