/*
 * Describes one member record and its accounts. Every constructor runs the parameterless one, so
 * Accounts starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client
{
    public class Member
    {
        public string RecordNumber { get; set; }

        public string ControlAccount { get; set; }

        public MemberType Type { get; set; }

        public string Name { get; set; }

        public IList<Account> Accounts { get; set; }

        public Member()
        {
            Accounts = new List<Account>();
        }

        public Member(string recordNumber, string controlAccount, MemberType type) : this()
        {
            RecordNumber = recordNumber;
            ControlAccount = controlAccount;
            Type = type;
        }

        /// <summary>
        /// Chains through the three-argument constructor, which in turn chains to the parameterless
        /// one, so Name is the only field set here.
        /// </summary>
        public Member(string recordNumber, string controlAccount, MemberType type, string name)
            : this(recordNumber, controlAccount, type)
        {
            Name = name;
        }
    }
}
