/*
 * Flattens a list of members into observable account collections for list display. One form puts a
 * name heading before a member's accounts; the other lists only the accounts. Both keep the order
 * of the members and of each member's accounts. A null member list gives an empty collection, not
 * null.
 */
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Shared;
using MobileBanking.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MobileBanking.Extensions
{
    public static class AccountCollectionExtensions
    {
        public static ObservableCollection<MemberAccount> ToMemberAccountCollection(this IList<Member> members)
        {
            var accounts = new ObservableCollection<MemberAccount>();

            var lastRecordNumber = string.Empty;

            if (members != null)
            {
                foreach (var member in members)
                {
                    // A member of type Attached gets no heading, so its accounts appear under the
                    // heading that came before them.
                    if (member.Type != MemberType.Attached && member.RecordNumber != lastRecordNumber)
                    {
                        accounts.Add(new MemberAccount(member.Name));
                    }

                    // Each member's Accounts must be non-null. Example: A (2 accounts) followed by
                    // Attached member B (1 account) gives [A's name, a1, a2, b1].
                    foreach (var account in member.Accounts)
                    {
                        accounts.Add(new MemberAccount(account));
                    }
                }
            }

            return accounts;
        }

        /// <summary>
        /// Same walk without headings, so the example above gives [a1, a2, b1].
        /// </summary>
        public static ObservableCollection<Account> ToAccountCollection(this IList<Member> members)
        {
            var accounts = new ObservableCollection<Account>();

            if (members != null)
            {
                foreach (var member in members)
                {
                    foreach (var account in member.Accounts)
                    {
                        accounts.Add(account);
                    }
                }
            }

            return accounts;
        }
    }
}
