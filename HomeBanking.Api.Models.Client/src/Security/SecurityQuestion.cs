/*
 * Pairs a security question id with its group and its display text.
 */
namespace HomeBanking.Api.Models.Client.Security
{
    /// <summary>
    /// This class respresents the GetSQQuestions logic from the HBBusiness layer.
    /// </summary>
    public class SecurityQuestion
    {
        public int SecurityQuestionId { get; set; }

        public SecurityQuestionGroup SecurityQuestionNum { get; set; }

        public string SecurityQuestionText { get; set; }

        public SecurityQuestion()
        {
        }

        /// <summary>
        /// Sets all three values at once. The parameterless constructor leaves SecurityQuestionId
        /// at 0 and the text null.
        /// </summary>
        public SecurityQuestion(int securityQuestionId, SecurityQuestionGroup securityQuestionNum, string securityQuestionText)
        {
            SecurityQuestionId = securityQuestionId;
            SecurityQuestionNum = securityQuestionNum;
            SecurityQuestionText = securityQuestionText;
        }
    }
}
