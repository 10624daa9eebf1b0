/*
 * Turns a file name's extension into a bracketed label, so "report.xml" yields "[.xml]" and a name
 * without an extension yields "[]".
 */
using System;
using System.IO;

namespace com.aldalin.brasalor.CryptoCore.Helpers
{
    public class ContentTypeProvider
    {
        public string GetForFileName(string fileName)
        {
            string extension = Path.GetExtension(fileName);

            return GetForExtension(extension);
        }

        public string GetForExtension(string extension)
        {
            return String.Format("[{0}]", extension);
        }
    }
}
