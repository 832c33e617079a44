/*
 * Requests a tax form for a year and a type, with an Index to pick one form.
 */
namespace HomeBanking.Api.Models.Client.Statement
{
    public class GetTaxFormRequest : GetDocumentRequest
    {
        public int Index { get; set; }

        public GetTaxFormRequest()
        {
        }

        public GetTaxFormRequest(ClientHeader header, int year, string type) : base(header, year, type)
        {
        }

        /// <summary>
        /// Chains to the three-argument form and then sets Index, which stays 0 when the shorter
        /// form is used.
        /// </summary>
        public GetTaxFormRequest(ClientHeader header, int year, string type, int index) : this(header, year, type)
        {
            Index = index;
        }
    }
}
