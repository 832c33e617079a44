/*
 * Gives derived services the IGatewayClient they send their calls through.
 */
namespace HomeBanking.Api.Gateway.Shared
{
    public abstract class BaseService
    {
        protected internal IGatewayClient Client { get; }

        public BaseService(IGatewayClient client)
        {
            Client = client;
        }
    }
}
