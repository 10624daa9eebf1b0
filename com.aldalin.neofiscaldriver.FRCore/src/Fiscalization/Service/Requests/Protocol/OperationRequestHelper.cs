/*
 * Produces the signed payload for a request. It stamps SigningDateTime on the source, serializes
 * the request with its protocol descriptor, and returns what CryptoProviderManager.Sign makes of
 * that XML. The stamp must come before serialization for the signed XML to carry it, and it
 * changes the caller's object.
 */
using System;
using System.Xml.Serialization;
using com.aldalin.brasalor.Commons;
using com.aldalin.brasalor.Commons.Reflections;
using com.aldalin.brasalor.Commons.Extensions;
using com.aldalin.brasalor.Commons.Extensions.ObjectExtension;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Helpers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Service.Requests.Protocol
{
    public static class OperationRequestHelper
    {
        public static String PrepareRequest(IOperationRequest source)
        {
            source.SigningDateTime = DateTimeOffset.Now;
            var serializedSource = OperationRequestSerializer.SerializeToXml(source);
            return CryptoProviderManager.Sign(serializedSource);
        }
    }
}
