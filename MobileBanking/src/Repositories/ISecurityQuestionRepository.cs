using System.Collections.Generic;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Security;

namespace MobileBanking.Repositories
{
    public interface ISecurityQuestionRepository
    {
        void AddOrUpdate(SecurityQuestion securityQuestion);
        SecurityQuestion Get(int id);
        IList<SecurityQuestion> GetByNumber(SecurityQuestionGroup number);
    }
}
