/*
 * Starts the process-wide JVM through the jni4net Bridge and registers the assembly that holds
 * JceCryptoProvider, so the Java provider can be called from .NET. Initialize holds a lock and
 * checks IsInitialized. The flag is set only after the JVM has been created and the assembly
 * registered, so a failed attempt is logged and rethrown, and a later call attempts initialization
 * again. CreateSetup turns the parameters into the JVM's class path and options.
 */
using System;
using System.Reflection;
using com.aldalin.brasalor.Commons.Helpers.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.Objects;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters.Extensions;
using kz.aldalin.jce.provider;
using net.sf.jni4net;

namespace com.aldalin.brasalor.CryptoCore.Principal.JCE
{
    public static class BridgeManager
    {
        public static bool IsInitialized { get; private set; }

        public static void Initialize(CryptoParameters parameters)
        {
            lock (typeof(BridgeManager))
            {
                if (!IsInitialized)
                {
                    Log.Info("Инициализируем JVM с параметрами: JarsClassPath: '{0}'; JvmOptions: {1}", parameters.JarsClassPath, CryptoParametersExtensions.GetJVMOptions(parameters).Inline());

                    try
                    {
                        // The JVM has to exist before the assembly can be registered with the
                        // bridge.
                        Bridge.CreateJVM(CreateSetup(parameters));
                        Bridge.RegisterAssembly(typeof(JceCryptoProvider).Assembly);
                    }
                    catch (Exception ex)
                    {
                        Log.Info("Произошла ошибка при инициализации JVM с параметрами: JarsClassPath: '{0}'; JvmOptions: {1}", parameters.JarsClassPath, CryptoParametersExtensions.GetJVMOptions(parameters).Inline());
                        Log.Error(ex);

                        throw;
                    }


                    Log.Info("Завершили инициализацию JVM с параметрами: JarsClassPath: '{0}'; JvmOptions: {1}", parameters.JarsClassPath, CryptoParametersExtensions.GetJVMOptions(parameters).Inline());

                    IsInitialized = true;
                }
            }
        }

        private static BridgeSetup CreateSetup(CryptoParameters parameters)
        {
            var setup = new BridgeSetup(false) { BindStatic = false };
            // Without a configured path, JavaHome keeps the value BridgeSetup chose itself.
            if (parameters.JavaHomePath.IsNotEmpty())
            {
                setup.JavaHome = parameters.JavaHomePath;
            }
            // The general jar path is always added. The provider-specific jar path and each JVM
            // option are added only when they are non-empty.
            setup.AddAllJarsClassPath(parameters.JarsClassPath);

            string cryptoProviderJarClassPath = CryptoParametersExtensions.GetCryptoProviderJarClassPath(parameters);
            if (cryptoProviderJarClassPath.IsNotEmpty())
            {
                setup.AddAllJarsClassPath(cryptoProviderJarClassPath);
            }

            string[] jvmOptions = CryptoParametersExtensions.GetJVMOptions(parameters);
            if (jvmOptions.IsNotEmpty())
            {
                foreach (string jvmOption in jvmOptions)
                {
                    setup.AddJVMOption(jvmOption);
                }
            }

            return setup;
        }
    }
}
