using SQLite;
using HomeBanking.Api.Models.Client.Security;

namespace MobileBanking.Models.Entity
{
    /// <summary>
    /// Represents a database record for a <see cref="SecurityQuestion"/> stored locally
    /// </summary>
    public class KeyedSecurityQuestion : SecurityQuestion
    {
        /// <summary>
        /// Gets or sets the unique identifier key for the given row
        /// </summary>
        [PrimaryKey]
        public int SecurityQuestionKey
        {
            // Maps the SQLite primary key onto the inherited SecurityQuestionId. Both names read
            // and write the same value, so ids must be unique per table.
            get => SecurityQuestionId;
            set => SecurityQuestionId = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedSecurityQuestion"/> class
        /// </summary>
        public KeyedSecurityQuestion() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedSecurityQuestion"/> class
        /// </summary>
        /// <param name="securityQuestion">The <see cref="SecurityQuestion"/> to copy the information from</param>
        public KeyedSecurityQuestion(SecurityQuestion securityQuestion) 
            : base(securityQuestion.SecurityQuestionId, securityQuestion.SecurityQuestionNum, securityQuestion.SecurityQuestionText) 
        { }
    }
}
