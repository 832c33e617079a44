/*
 * Asks to add a remote deposit user, carrying only a phone number besides the client header.
 */
namespace HomeBanking.Api.Models.Client.RemoteDeposit
{
    public class AddUserRequest : ClientRequest
    {
        public string PhoneNumber { get; set; }

        public AddUserRequest()
        {
        }

        public AddUserRequest(ClientHeader header, string phoneNumber) : base(header)
        {
            PhoneNumber = phoneNumber;
        }
    }
}
