using System;
using System.Threading.Tasks;

namespace MobileBanking.Services
{
    public interface IDownloadService
    {
        Task<bool> DownloadFromUrlAsync(Uri url, string destinationFile);
        Task<bool> DownloadFromUrlAsync(string url, string destinationFile);
    }
}
