namespace HomeBanking.Api.Models.Client.Statement
{
    /// <summary>
    /// Requests one monthly statement; the type is always the statement code.
    /// </summary>
    public class GetStatementRequest : GetDocumentRequest
    {
        public int Month { get; set; }

        /// <summary>
		/// When used, we do not want to move this statement to the viewed statements table 
		/// </summary>
        public bool InsertOnly { get; set; }

        public GetStatementRequest()
        {
        }

        /// <summary>
        /// Month is not range-checked here.
        /// </summary>
        public GetStatementRequest(ClientHeader header, int year, int month, bool insertOnly = false) : base(header, year, WellKnownData.Documents.Statement)
        {
            Month = month;
            InsertOnly = insertOnly;
        }
    }
}
