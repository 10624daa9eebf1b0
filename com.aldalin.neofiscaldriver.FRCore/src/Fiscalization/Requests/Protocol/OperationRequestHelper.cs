/*
 * Stamps the request with the local time, which changes the passed object, then serializes it to
 * XML and returns the result of signing that XML.
 */
using System;
using com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Managers;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Fiscalization.Requests.Protocol
{
	public static class OperationRequestHelper
	{
		public static String PrepareRequest(IOperationRequest source)
		{
			source.SigningDateTime = DateTime.Now;

			var xml = OperationRequestSerializer.SerializeToXml(source);
			return CryptoProviderManager.Sign(xml);
		}
	}
}
