using System;
using HomeBanking.Api.Models.Client.Entity;
using SQLite;

namespace MobileBanking.Models.Entity
{
    /// <summary>
    /// Represents a database record for a <see cref="HelpfulLink"/> stored locally
    /// </summary>
    public class KeyedHelpfulLink : HelpfulLink
    {
        /// <summary>
        /// Gets or sets the unique identifier key for the given row
        /// </summary>
        [PrimaryKey]
        public Guid Id { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedHelpfulLink"/> class
        /// </summary>
        public KeyedHelpfulLink()
        {
            // Each new record gets its own key, so inserting the same link twice creates two rows.
            Id = Guid.NewGuid();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyedHelpfulLink"/> class
        /// </summary>
        /// <param name="link">The link to copy content from</param>
        public KeyedHelpfulLink( HelpfulLink link ) : this()
        {
            // Only name, URL and priority are copied. The copy always has a fresh Id.
            LinkName = link.LinkName;
            LinkUrl = link.LinkUrl;
            Priority = link.Priority;
        }
    }
}
