/*
 * Fetches a URL's body over HTTP as a byte array, and tests whether a URL answers a HEAD request
 * with status 200. DownloadFile copies the response stream into memory chunk by chunk, logs any
 * exception, and returns an empty array on failure or when the response has no stream. CheckUrl
 * turns every exception into false.
 */
using System;
using System.IO;
using System.Net;
using com.aldalin.brasalor.Commons.Logging;

namespace com.aldalin.brasalor.CryptoCore.Helpers
{
    public static class FileDownloader
    {
        public static byte[] DownloadFile(string url)
        {
            var arraySize = new byte[4096];
            var memoryStream = new MemoryStream();

            Stream stream = null;
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);

                var response = (HttpWebResponse) request.GetResponse();

                stream = response.GetResponseStream();
                if (stream == null)
                {
                    return new byte[0];
                }

                int count;

                // Each chunk is written before count is tested, so the final zero-length read
                // writes nothing and ends the loop.
                do
                {
                    count = stream.Read(arraySize, 0, 4096);

                    memoryStream.Write(arraySize, 0, count);
                } while (count > 0);

                byte[] result = memoryStream.ToArray();
                memoryStream.Close();

                return result;
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return new byte[0];
        }

        public static bool CheckUrl(string url)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // HEAD asks only for the headers, so the check does not transfer the body.
                request.Method = "HEAD";

                var response = (HttpWebResponse)request.GetResponse();
                var isOk = (response.StatusCode == HttpStatusCode.OK);
                response.Close();
                return isOk;
            }
            catch
            {
                return false;
            }
        }
    }
}
