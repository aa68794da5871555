using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace TorvaRia.Services
{
    /// <summary>
    /// Streams a file to a presigned URL with an HTTP PUT, off the calling thread.
    /// </summary>
    public class S3Uploader
    {
        public async Task<bool> Upload(string url, string filePath, Action<int, long, long> onProgress)
        {
            await Task.Run(() =>
            {
                UploadObject(filePath, url, onProgress);
            });

            return true;
        }

        static void UploadObject(string filePath, string url, Action<int, long, long> onProgress)
        {
            var request = WebRequest.Create(url) as HttpWebRequest;
            request.Method = "PUT";
            var length = new FileInfo(filePath).Length;
            using (var reqStream = request.GetRequestStream())
            {
                // The file is copied in 8000-byte chunks, with progress reported after each one.
                byte[] buffer = new byte[8000];
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    int bytesRead = 0;
                    int bytesSent = 0;
                    while ((bytesRead = fs.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        bytesSent += bytesRead;
                        reqStream.Write(buffer, 0, bytesRead);

                        // Percentage of bytes written, for example 4000 of 16000 gives 25. A
                        // zero-length file never enters the loop, so no progress is reported.
                        onProgress(Convert.ToInt32((Convert.ToDouble(bytesSent) / Convert.ToDouble(length)) * 100), bytesSent, length);
                    }
                }
            }

            // The response is requested only to complete the PUT; an error status makes
            // GetResponse throw. Closing it hands the connection back, or after two uploads every
            // further request to that host waits for a free one.
            var response = request.GetResponse();
            response.Close();
        }
    }
}
