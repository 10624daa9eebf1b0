/*
 * Caches one initialized JceCryptoProvider for each distinct combination of keystore path, key
 * UID, PIN and container. Repeated calls with the same settings reuse the Java object instead of
 * running init again. GetInstance builds the key and, on first use, creates and stores a provider
 * under a lock; otherwise it returns the cached provider. Entries are never removed.
 */
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Logging;
using com.aldalin.brasalor.CryptoCore.Principal.Parameters.Extensions;
using kz.aldalin.jce.provider;

namespace com.aldalin.brasalor.CryptoCore.Principal.JCE
{
    public static class BridgeObjectManager
    {
        static readonly Dictionary<string, JceCryptoProvider> ObjectsRepository = new Dictionary<string, JceCryptoProvider>();

        public static JceCryptoProvider GetInstance(CryptoParameters parameters)
        {
            // Parameter fields outside these four do not form part of the key, so settings that
            // differ only in those fields share one provider.
            string objectKey = GenerateObjectKey(parameters);

            lock (typeof(BridgeObjectManager))
            {
                if (!ObjectsRepository.ContainsKey(objectKey))
                {
                    JceCryptoProvider newObject = CreateNewObject(parameters);
                    ObjectsRepository.Add(objectKey, newObject);
                    return newObject;
                }
            }

            return ObjectsRepository[objectKey];
        }

        private static string GenerateObjectKey(CryptoParameters parameters)
        {
            return string.Format("{0}{1}{2}{3}",
                                 parameters.KeystorePath,
                                 parameters.DefaultKeyUID,
                                 parameters.DefaultPIN,
                                 parameters.Container);
        }

        private static JceCryptoProvider CreateNewObject(CryptoParameters parameters)
        {
            var provider = new JceCryptoProvider();
            // init receives the parameters converted to the Java-side form. The two version lines
            // are logged once per cached provider, at creation.
            provider.init(parameters.ConvertToJceParameters());

            Log.Info("Версия 'FSCJceCryptoProvider': " + provider.getVersion());
            Log.Info("Версия криптопровайдера: " + provider.getProviderVersion());

            return provider;
        }
    }
}
