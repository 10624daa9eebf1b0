/*
 * Reads the signed XML's SigningDateTime value and parses it as a nullable date using the exact
 * day-first, millisecond and GMT-offset pattern.
 */
using System;
using com.aldalin.brasalor.Commons.Helpers.Objects;

namespace com.aldalin.brasalor.CryptoCore.XmlContainers
{
	public class EDocumentXmlDocument : SignedXmlDocument
	{
		public EDocumentXmlDocument(string signedXmlRequest)
			: base(signedXmlRequest)
		{
		}

		public override DateTime? SigninigDateTime()
		{
			return ParseExtensions.SafelyParseDateTime(GetValue("SigningDateTime"), @"dd.MM.yyyy HH:mm:ss,fff 'GMT'zzz");
		}
	}
}
