/*
 * Sends each crypto operation either to a real ICryptoServiceProvider or to a stub, chosen per
 * call by a flag in Parameters. Signing and password checks follow UseCSPToSignData, while
 * verification, the install check and certificate export or validation follow UseCSPToVerifyData.
 * The real provider is built once and cached, while a new stub is made whenever one is needed.
 * Init must run first, because every other method reads Parameters.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using com.aldalin.brasalor.CryptoCore.Checking;
using com.aldalin.brasalor.CryptoCore.Principal;
using com.aldalin.brasalor.CryptoCore.Providers.Helpers;
using com.aldalin.brasalor.CryptoCore.Helpers.Extensions;

namespace com.aldalin.brasalor.CryptoCore.Providers
{
    public class CryptoProvider : ICryptoProvider
    {
        /// <summary>
        /// Set on the first CreateInstance(true) call and not cleared anywhere in this class, so
        /// later changes to Parameters do not rebuild it.
        /// </summary>
        private ICryptoServiceProvider providerInstance;
        public CryptoParameters Parameters { get; set; }

        public ICryptoServiceProvider ProviderInstance
        {
            get { return providerInstance; }
        }

        public ICryptoProvider Init(CryptoParameters parameters)
        {
            Parameters = parameters;
            // Init goes to whichever provider IsNeedUseRealInstance picks. If that is the real
            // one, the cached instance stays initialized for later calls; a stub initialized here
            // is thrown away.
            CreateInstance(Parameters.IsNeedUseRealInstance()).Init(parameters);

            return this;
        }

        public string SignXml(string sourceXml)
        {
            return CreateInstance(Parameters.UseCSPToSignData).SignXml(sourceXml);
        }

        public string SignData(string sourceData)
        {
            return CreateInstance(Parameters.UseCSPToSignData).SignData(sourceData);
        }

        public bool VerifyXml(string signedXml)
        {
            return CreateInstance(Parameters.UseCSPToVerifyData).VerifyXml(signedXml);
        }

        public bool VerifyData(string signature, string sourceData, X509Certificate2 certificate)
        {
            return
                CreateInstance(Parameters.UseCSPToVerifyData).VerifyData(signature, sourceData, certificate);
        }

        public bool IsInstalled()
        {
            return CreateInstance(Parameters.UseCSPToVerifyData).IsInstalled();
        }

        /// <summary>
        /// Reads the flag directly, without creating or touching any provider.
        /// </summary>
        public bool IsVerifyDataModeOn()
        {
            return Parameters.UseCSPToVerifyData;
        }

        public X509Certificate2 ExportDefaultCertificate()
        {
            return CreateInstance(Parameters.UseCSPToVerifyData).ExportDefaultCertificate();
        }

        public CertificateValidationResult VerifyCertificate(X509Certificate2 certificate, DateTime dateTimeContext)
        {
            return CreateInstance(Parameters.UseCSPToVerifyData).VerifyCertificate(certificate, dateTimeContext);
        }

        public bool CheckPassword(string password)
        {
            return CreateInstance(Parameters.UseCSPToSignData).CheckPassword(password);
        }

        private ICryptoServiceProvider CreateInstance(bool createProviderInstance)
        {
            if (createProviderInstance)
            {
                // The first call builds the provider through CryptoProviderFactory from the
                // current Parameters; every later call returns that same object.
                return providerInstance ?? (providerInstance = new CryptoProviderFactory(Parameters).CreateInstance());
            }
            else
            {
                // A stub is never cached, so each call gets a fresh one.
                return new StubCryptoServiceProvider();
            }
        }
    }
}
