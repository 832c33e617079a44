using HomeBanking.Api.Models.Shared;
using System.IO;

namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    /// <summary>
    /// Check images keyed by side; each property returns null when that side is missing.
    /// </summary>
    public class ImagesResponse : FilesResponse
    {
        public MemoryStream Front
        {
            get
            {
                // Entries are stored under their full names, which end in .pdf. TryGetValue leaves
                // null on a missing key, so no exception is thrown.
                Files.TryGetValue(WellKnownData.RemoteDeposit.Front + ".pdf", out var front);
                return front;
            }
        }

        public MemoryStream Back
        {
            get
            {
                Files.TryGetValue(WellKnownData.RemoteDeposit.Back + ".pdf", out var back);
                return back;
            }
        }

        public ImagesResponse()
        {
        }

        public ImagesResponse(Header header) : base(header)
        {
        }

        public ImagesResponse(Header header, string message) : base(header, message)
        {
        }
    }
}
