/*
 * Stores security questions locally by wrapping them in KeyedSecurityQuestion rows, and reads them
 * back as SecurityQuestion either by id or by question group.
 */
using System.Collections.Generic;
using System.Linq;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Security;
using MobileBanking.Databases;
using MobileBanking.Models.Entity;

namespace MobileBanking.Repositories
{
    public class SecurityQuestionRepository : BaseRepository, ISecurityQuestionRepository
    {
        public SecurityQuestionRepository(IDatabase database)
            : base(database)
        {
        }

        public void AddOrUpdate(SecurityQuestion securityQuestion)
        {
            // InsertOrReplace overwrites an existing row with the same primary key instead of
            // adding a duplicate.
            Connection.InsertOrReplace(new KeyedSecurityQuestion(securityQuestion));
        }

        public SecurityQuestion Get(int id)
        {
            // Returns null when no question has this id.
            return Connection.Table<KeyedSecurityQuestion>().Where(q => q.SecurityQuestionId == id).FirstOrDefault();
        }

        public IList<SecurityQuestion> GetByNumber(SecurityQuestionGroup number)
        {
            return Connection.Table<KeyedSecurityQuestion>().Where(q => q.SecurityQuestionNum == number).Cast<SecurityQuestion>().ToList();
        }
    }
}
