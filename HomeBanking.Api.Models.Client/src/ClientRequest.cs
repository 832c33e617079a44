/*
 * Request whose header is a ClientHeader. The clientId constructor passes the id to the base and
 * then sets ApplicationType on the resulting Header.
 */
using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client
{
    public class ClientRequest : Request<ClientHeader>
    {
        public ClientRequest()
        {
        }

        public ClientRequest(int clientId, ApplicationType appType) : base(clientId)
        {
            Header.ApplicationType = appType;
        }

        public ClientRequest(ClientHeader header) : base(header)
        {
        }
    }
}
