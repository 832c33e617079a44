using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.About
{
    /// <summary>
    /// Response for disclosure
    /// </summary>
    public class DisclosureResponse : ClientResponse
    {
        /// <summary>
        /// Does the disclosure exist
        /// </summary>
        public bool HasDisclosure { get; set; }
        /// <summary>
        /// The disclosure content
        /// </summary>
        public string DisclosureContent { get; set; }
        /// <summary>
        /// If paper is allowed for the disclosure (false for enroll)
        /// </summary>
        public bool AllowPaper { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization.
        /// </summary>
        public DisclosureResponse()
        {
        }

        /// <summary>
        /// HasDisclosure and AllowPaper start false until set.
        /// </summary>
        public DisclosureResponse(Header header)
            : base(header)
        {
        }
    }
}
