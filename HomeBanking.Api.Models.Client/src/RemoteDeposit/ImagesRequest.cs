/*
 * Asks for the images of one remote deposit item, identified by ItemId.
 */
namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class ImagesRequest : ClientRequest
    {
        public string ItemId { get; set; }

        public ImagesRequest()
        {
        }

        public ImagesRequest(ClientHeader header, string itemId) : base(header)
        {
            ItemId = itemId;
        }
    }
}
