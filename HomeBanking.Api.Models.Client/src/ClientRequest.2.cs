using HomeBanking.Api.Models.Shared;

namespace HomeBanking.Api.Models.Client
{
    /// <summary>
    /// Represents a request from the HomeBanking.Client.  This abstract class requires a client header to verify the session.
    /// </summary>
    public abstract class ClientRequest : Request
    {
        /// <summary>
        /// ClientHeader filled with session data
        /// </summary>
        public ClientHeader ClientHeader { get; set; }

        /// <summary>
        /// Parameterless constructor for deserialization; ClientHeader stays null.
        /// </summary>
        protected ClientRequest()
        {
            
        }

        /// <summary>
        /// The header is stored as given.
        /// </summary>
        protected ClientRequest(ClientHeader header)
        {
            ClientHeader = header;
        }
        
        /// <summary>
        /// Builds a fresh header holding only the client id and app type.
        /// </summary>
        protected ClientRequest(int clientId, ApplicationType appType)
        {
            ClientHeader = new ClientHeader{ClientId = clientId, AppType = appType};
        }
    }
}
