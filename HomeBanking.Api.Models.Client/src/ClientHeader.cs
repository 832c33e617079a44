/*
 * Extends the shared Header with the calling application type, which stays Agent unless the
 * two-argument constructor sets it.
 */
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client
{
    public class ClientHeader : Header
    {
        public ClientHeader()
        {
        }

        public ClientHeader(int clientId, ApplicationType applicationType) : base(clientId)
        {
            ApplicationType = applicationType;
        }

        public ApplicationType ApplicationType { get; set; } = ApplicationType.Agent;
    }
}
