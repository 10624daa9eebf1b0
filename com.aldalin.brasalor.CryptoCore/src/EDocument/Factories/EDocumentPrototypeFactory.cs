/*
 * Builds document prototypes, each a name plus typed content, either from a file on disk or from
 * bytes already in memory together with a file name. Both overloads take the name from the file
 * name without its extension, and the content type from ContentTypeProvider applied to the full
 * file name.
 */
using System.IO;
using com.aldalin.brasalor.CryptoCore.Helpers;

namespace com.aldalin.brasalor.CryptoCore.EDocument.Factories
{
    public class EDocumentPrototypeFactory
    {
        private readonly ContentTypeProvider contentTypeProvider;

        public EDocumentPrototypeFactory()
        {
            contentTypeProvider = new ContentTypeProvider();
        }

        public EDocumentPrototype Create(string documentPath)
        {
            // For example, a path ending in report.v2.pdf gives the name report.v2, because only
            // the last extension is dropped.
            var documentName = Path.GetFileNameWithoutExtension(documentPath);
            var documentContentType = contentTypeProvider.GetForFileName(documentPath);
            // The whole file is read into memory, and a missing or unreadable path throws here.
            var documentContentData = File.ReadAllBytes(documentPath);

            EDocumentPrototype prototype = new EDocumentPrototype
            {
                Name = documentName,
                Content = new Content
                {
                    Data = documentContentData,
                    Type = documentContentType
                }
            };

            return prototype;
        }

        public EDocumentPrototype Create(byte[] contentData, string fileName)
        {
            EDocumentPrototype prototype = new EDocumentPrototype
            {
                Name = Path.GetFileNameWithoutExtension(fileName),
                Content = new Content
                {
                    Data = contentData,
                    Type = contentTypeProvider.GetForFileName(fileName)
                }
            };
            return prototype;
        }
    }
}
