/*
 * Holds the settings that configure a crypto provider: the provider name, key store and CA store
 * paths, key selection values, JVM settings, a service URL and two flags for signing and
 * verifying.
 */
using System;

namespace com.aldalin.brasalor.CryptoCore.Principal
{
    public class CryptoParameters
    {
        public String Provider { get; set; }

        public String KeystorePath { get; set; }

        public String DefaultKeyUID { get; set; }

        public String DefaultPIN { get; set; }        

        public String JavaHomePath { get; set; }
        
        public String JarsClassPath { get; set; }

        public String JvmOptions { get; set; }

        public Boolean UseCSPToVerifyData { get; set; }

        public Boolean UseCSPToSignData { get; set; }

        public String Container { get; set; }

        public String StoreLocation { get; set; }

        public string CryptoServiceUrl { get; set; }

        public string DefaultINN { get; set; }

        public string CAStorePath { get; set; }

        public string UseNCALayer { get; set; }

        /// <summary>
        /// Sets every string property to an empty string so that readers do not see null by
        /// default. UseNCALayer is the exception and gets the string "false"; the two Boolean flags
        /// stay false.
        /// </summary>
        public CryptoParameters()
        {
            Provider = "";

            KeystorePath = "";

            DefaultKeyUID = "";

            DefaultPIN = "";

            JavaHomePath = "";

            JarsClassPath = "";

            JvmOptions = "";

            Container = "";

            StoreLocation = "";

            CryptoServiceUrl = "";

            DefaultINN = "";

            CAStorePath = "";

            UseNCALayer = "false";
        }
    }
}
