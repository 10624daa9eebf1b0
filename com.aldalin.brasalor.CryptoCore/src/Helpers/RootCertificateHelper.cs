/*
 * Lists the .cer files directly inside the CA store folder. It throws DirectoryNotFoundException
 * when the folder is absent and FileNotFoundException when the folder holds no such file, so
 * callers never receive an empty array.
 */
using System.IO;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.brasalor.CryptoCore.Helpers
{
    public static class RootCertificateHelper
    {
        public static string[] GetPaths(string caStorePath)
        {
            if (!Directory.Exists(caStorePath))
                throw new DirectoryNotFoundException("Папка с корнивыми сертификатами не найдена. Путь '{0}' не существут.".FillWith(caStorePath));

            string[] files = Directory.GetFiles(caStorePath, "*.cer");
            if (files.Length == 0)
                throw new FileNotFoundException("В папке '{0}' отсутствуют корнивые сертификаты.".FillWith(caStorePath));

            return files;
        }
    }
}
