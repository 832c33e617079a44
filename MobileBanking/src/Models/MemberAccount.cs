/*
 * Each constructor sets only one of member name or account; HasMemberName and HasAccount report
 * which one is present, and an empty name counts as absent.
 */
using HomeBanking.Api.Models.Client;

namespace MobileBanking.Models
{
    public class MemberAccount
    {
        public string MemberName { get; set; }
        public Account Account { get; set; }

        public bool HasMemberName => !string.IsNullOrEmpty(MemberName);
        public bool HasAccount => Account != null;

        public MemberAccount(string memberName)
        {
            MemberName = memberName;
        }

        public MemberAccount(Account account)
        {
            Account = account;
        }
    }
}
