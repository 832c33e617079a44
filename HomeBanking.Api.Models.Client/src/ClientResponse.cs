/*
 * Client-side response that adds no members of its own. Each constructor forwards the header, and
 * optionally a message and an error list, to the shared Response, so derived responses build
 * through one path.
 */
using HomeBanking.Api.Models.Shared;
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client
{
    public class ClientResponse : Response
    {
        public ClientResponse()
        {
        }

        public ClientResponse(Header header) : base(header)
        {
        }

        public ClientResponse(Header header, string responseMessage) : base(header, responseMessage)
        {
        }

        public ClientResponse(Header header, string responseMessage, IList<Error> errors) : base(header, responseMessage, errors)
        {
        }
    }
}
