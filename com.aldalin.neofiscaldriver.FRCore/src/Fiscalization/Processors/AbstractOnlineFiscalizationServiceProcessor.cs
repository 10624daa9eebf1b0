/*
 * Sends operations to the extended fiscalization SOAP service and turns any failure into an
 * OnlineFiscalizationException. A subclass supplies the client, usually built by
 * ProvideServiceClient from a service URL and proxy settings, and passes one of the client's
 * methods to a Send overload. Send runs the call and wraps the returned RequestResult in a
 * FiscalizationResult of the requested type. Only the two-argument overload adds an HTTP header
 * with the offline-mode flag and passes the client area context from KKMManager. Dispose releases
 * the subclass's client.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using com.aldalin.neofiscaldriver.FRCore.Classes.Enums;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Configuration;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Processors
{
    public abstract class AbstractOnlineFiscalizationServiceProcessor : IDisposable
    {
        protected const string BINDING_NAME = "ExtendedFiscalizationServiceSoap";
        protected const string REGISTRATION_MODE_CONTEXT_HEADER = "RegistrationModeContext";

        /// <summary>
        /// Read by every Send overload and by Dispose, so a subclass must return a ready client
        /// before any of them runs.
        /// </summary>
        protected abstract FiscalizationService.ExtendedFiscalizationServiceSoapClient ServiceClient { get; }
        protected FiscalizationConfiguration Configuration { get; }
        protected Managers.KKMManager KKMManager { get; }

        protected AbstractOnlineFiscalizationServiceProcessor(
            FiscalizationConfiguration configuration,
            Managers.KKMManager kkmManager)
        {
            
            Configuration = configuration;
            KKMManager = kkmManager;
        }

        protected FiscalizationResult<T> Send<T>(
            Func<string, string, FiscalizationService.RequestResult> clientMethod,
            string signedXml) where T : class
        {
            try
            {
                // The scope ties the outgoing message properties below to this one call on the
                // channel, and it is closed as soon as the call returns.
                using(new OperationContextScope(ServiceClient.InnerChannel))
                {
                    // The header value is "True" when KKMManager.Mode is OFFLINE and "False" in
                    // every other mode.
                    OperationContext.Current.OutgoingMessageProperties[HttpRequestMessageProperty.Name] = 
                        new HttpRequestMessageProperty
                            {
                                Headers = {[REGISTRATION_MODE_CONTEXT_HEADER] = (KKMManager.Mode == NFDDomain.Classes.Entities.Enums.Mode.OFFLINE).ToString()}
                            };
                    
                    // The client area context is read from KKMManager at call time, not at
                    // construction.
                    return new FiscalizationResult<T>(clientMethod(KKMManager.ClientAreaContext, signedXml));
                }
            }
            catch (Exception exception)
            { 
                // The caught exception, with its type and stack trace, is appended as text to the
                // message.
                throw new Exceptions.OnlineFiscalizationException(
                    "При попытке отправки операции в режиме ONLINE возникла ошибка: \n" + exception);
            }
        }

        /// <summary>
        /// Unlike the overload above, this one opens no operation scope and sends no mode header.
        /// </summary>
        protected FiscalizationResult<T> Send<T>(
            Func<string, FiscalizationService.RequestResult> clientMethod,
            string signedXml) where T : class
        {
            try
            {
                return new FiscalizationResult<T>(clientMethod(signedXml));
            }
            catch(Exception exception)
            { 
                throw new Exceptions.OnlineFiscalizationException(
                    "При попытке отправки операции в режиме ONLINE возникла ошибка: \n" + exception);
            }
        }

        protected FiscalizationResult<T> Send<T>(
            Func<FiscalizationService.RequestResult> clientMethod) where T : class
        {
            try
            {
                return new FiscalizationResult<T>(clientMethod());
            }
            catch(Exception exception)
            { 
                throw new Exceptions.OnlineFiscalizationException(
                    "При попытке отправки операции в режиме ONLINE возникла ошибка: \n" + exception);
            }
        }

        protected static FiscalizationService.ExtendedFiscalizationServiceSoapClient ProvideServiceClient(
            Uri serviceUrl,
            ProxyType proxyType,
            Uri proxyCustomHttpAddress)
        {
            var endpointAddress = new EndpointAddress(serviceUrl);
                
            // The binding starts from the settings named by BINDING_NAME, and its security mode is
            // then set from the URL scheme.
            BasicHttpBinding currentBasicHttpBinding = new BasicHttpBinding(BINDING_NAME)
                                                         {
                                                             Security = 
                                                                 {
                                                                     Mode = endpointAddress.Uri.Scheme == Uri.UriSchemeHttps ? 
                                                                                                          BasicHttpSecurityMode.Transport :
                                                                                                          BasicHttpSecurityMode.None
                                                                 }
                                                         };

            // CUSTOM sends traffic through the given proxy address, DEFAULT uses the system proxy,
            // and any other value sets neither, so the connection is made directly.
            currentBasicHttpBinding.ProxyAddress = proxyType == ProxyType.CUSTOM ? proxyCustomHttpAddress : null;
            currentBasicHttpBinding.UseDefaultWebProxy = proxyType == ProxyType.DEFAULT; 

            return new FiscalizationService.ExtendedFiscalizationServiceSoapClient(
                currentBasicHttpBinding,
                endpointAddress);
        }


        /// <summary>
        /// The null-conditional call skips Dispose when the subclass returns no client.
        /// </summary>
        public void Dispose() => ((IDisposable)ServiceClient)?.Dispose();
    }
}
