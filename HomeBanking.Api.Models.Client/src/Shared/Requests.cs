namespace HomeBanking.Api.Models.Shared
{
    /// <summary>
    /// Marks a body the gateway client can send.
    /// </summary>
    public interface IRequest
    {
    }

    /// <summary>
    /// Request whose header type is chosen by the caller; the header travels as "Header".
    /// </summary>
    public class Request<THeader> : IRequest where THeader : Header, new()
    {
        public Request()
        {
        }

        public Request(int clientId)
        {
            Header = new THeader { ClientId = clientId };
        }

        public Request(THeader header)
        {
            Header = header;
        }

        public THeader Header { get; set; }
    }

    public abstract class Request : IRequest
    {
    }

    public class Header
    {
        public Header()
        {
        }

        public Header(int clientId)
        {
            ClientId = clientId;
        }

        public int ClientId { get; set; }
    }
}
