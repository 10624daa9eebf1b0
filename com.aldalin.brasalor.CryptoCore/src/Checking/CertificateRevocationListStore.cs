/*
 * Caches certificate revocation lists on disk, one file per distribution point URL, named by
 * hashing the URL. GetCrlFilePath returns the cached file while the CRL inside is within its
 * update window. Otherwise it downloads the list, overwrites the cache file and returns its path.
 * It returns an empty string when the URL check fails or the download is empty.
 */
using System;
using System.IO;
using System.Text;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;
using com.aldalin.brasalor.CryptoCore.Helpers;
using com.aldalin.brasalor.CryptoCore.Keys.HashProviders;

namespace com.aldalin.brasalor.CryptoCore.Checking
{
    public class CertificateRevocationListStore
    {
        /// <summary>
        /// Lives under the machine-wide application data folder, so the cache is shared rather than
        /// per user.
        /// </summary>
        private static readonly string crlFilesDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "BrasaLor", "CRLs");

        public static string GetCrlFilePath(string distributionPointUrl)
        {
            // The file name is MD5HashProvider's string over the URL's UTF-16 bytes plus ".crl".
            // SaveDownloadedFile builds the same name, and the two must stay identical or saved
            // files are never found again.
            var crlFilepath = Path.Combine(crlFilesDirectory, new MD5HashProvider().ComputeHash(Encoding.Unicode.GetBytes(distributionPointUrl)) + ".crl");
            if (File.Exists(crlFilepath))
            {
                var crl = new X509CrlParser().ReadCrl(File.ReadAllBytes(crlFilepath));
                // A CRL without NextUpdate always counts as stale and is fetched again; both
                // bounds are converted to local time to compare with DateTime.Now.
                var validCrl = crl.NextUpdate != null && DateTime.Now.IsBetween(crl.ThisUpdate.ToLocalTime(), crl.NextUpdate.Value.ToLocalTime());
                if (validCrl)
                {
                    return crlFilepath;
                }
            }
            return DownloadDistributionPointFile(distributionPointUrl);
        }

        private static string DownloadDistributionPointFile(string distributionPointUrl)
        {
            if (FileDownloader.CheckUrl(distributionPointUrl))
            {
                var fileData = FileDownloader.DownloadFile(distributionPointUrl);
                if (fileData.Length != 0)
                {
                    return SaveDownloadedFile(distributionPointUrl, fileData);
                }
            }
            return String.Empty;
        }

        private static string SaveDownloadedFile(string distributionPointUrl, byte[] fileData)
        {
            // Creates the cache folder on the first save.
            if (!Directory.Exists(crlFilesDirectory))
            {
                Directory.CreateDirectory(crlFilesDirectory);
            }
            var crlFilepath = Path.Combine(crlFilesDirectory, new MD5HashProvider().ComputeHash(Encoding.Unicode.GetBytes(distributionPointUrl)) + ".crl");
            File.WriteAllBytes(crlFilepath, fileData);
            return crlFilepath;
        }

    }
}
