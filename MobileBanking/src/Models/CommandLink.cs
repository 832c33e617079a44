/*
 * Pairs a display name with the command a view binds to, plus an optional URL. Only the
 * HelpfulLink constructor marks a link as external, and it takes the name and URL from that link.
 */
using System.Windows.Input;
using HomeBanking.Api.Models.Client.Entity;

namespace MobileBanking.Models
{
    public class CommandLink
    {
        public string LinkName { get; set; }
        public ICommand LinkCommand { get; set; }
        public string LinkUrl { get; set; }
        /// <summary>
        /// Get-only, so it stays false unless the HelpfulLink constructor sets it.
        /// </summary>
        public bool IsExternalLink { get; }

        public CommandLink(string linkName, ICommand linkCommand)
        {
            LinkName = linkName;
            LinkCommand = linkCommand;
        }

        public CommandLink(string linkName, ICommand linkCommand, string linkUrl)
            : this(linkName, linkCommand)
        {
            LinkUrl = linkUrl;
        }

        public CommandLink(HelpfulLink link, ICommand linkCommand)
            : this(link.LinkName, linkCommand, link.LinkUrl)
        {
            IsExternalLink = true;
        }
    }
}
