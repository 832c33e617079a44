/*
 * Abstract base for document requests keyed by a year and a type string. GetStatementRequest
 * passes WellKnownData.Documents.Statement as that type.
 */
namespace HomeBanking.Api.Models.Client.Statement
{
    public abstract class GetDocumentRequest : ClientRequest
    {
        public int Year { get; set; }

        public string Type { get; set; }

        public GetDocumentRequest()
        {
        }

        public GetDocumentRequest(ClientHeader header, int year, string type) : base(header)
        {
            Year = year;
            Type = type;
        }
    }
}
