/*
 * Downloads a URL with the injected HttpClient and writes the response body to a local file,
 * reporting success as a bool.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace MobileBanking.Services
{
    public class DownloadService : IDownloadService
    {
        private HttpClient _client;

        public DownloadService(HttpClient client)
        {
            _client = client;
        }

        public async Task<bool> DownloadFromUrlAsync(Uri url, string destinationFile)
        {
            // The whole response is awaited before the status is checked, and on a non-success
            // status the method returns false without creating or touching the destination file.
            HttpResponseMessage response = await _client.GetAsync(url);
            
            if (response.IsSuccessStatusCode)
            {
                // FileMode.Create overwrites any existing file at destinationFile.
                using (FileStream fileStream = new FileStream(destinationFile, FileMode.Create, FileAccess.Write))
                {
                    await response.Content.CopyToAsync(fileStream);
                }

                return true;
            }
            else
                return false;
        }

        public Task<bool> DownloadFromUrlAsync(string url, string destinationFile)
        {
            // The Uri constructor throws UriFormatException for a relative or malformed string, so
            // this overload fails before any request is sent.
            Uri uri = new Uri(url);
            return DownloadFromUrlAsync(uri, destinationFile);
        }
    }
}
