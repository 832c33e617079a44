/*
 * Request model naming which disclosure kind a client session asks for.
 */
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client.About
{
    /// <summary>
    /// Request for disclosure
    /// </summary>
    public class DisclosureRequest : ClientRequest
    {
        public DisclosureType DisclosureType { get; set; }

        /// <summary>
        /// Leaves ClientHeader null and DisclosureType at 0, which matches no defined
        /// DisclosureType value.
        /// </summary>
        public DisclosureRequest()
        {
            
        }

        public DisclosureRequest(ClientHeader header, DisclosureType disclosureType) : base(header)
        {
            this.DisclosureType = disclosureType;
        }
    }
}
