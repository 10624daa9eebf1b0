/*
 * Wraps report bytes in an electronic document and returns its text encoded as bytes, UTF-8 unless
 * another encoding is given. Each call constructs a new EDocumentCreator.
 */
using System.Text;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.brasalor.CryptoCore.EDocument
{
	public static class EDocumentExtensions
	{
		public static byte[] ConvertToEdocFile(this byte[] reportData, string fileName, Encoding encoding)
		{
			var eDocument = new EDocumentCreator().CreateEDocument(reportData, fileName);
			return eDocument.GetBytes(encoding);
		}

		public static byte[] ConvertToEdocFile(this byte[] reportData, string fileName)
		{
			return ConvertToEdocFile(reportData, fileName, Encoding.UTF8);
		}
	}
}
