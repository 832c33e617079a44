/*
 * A menu entry that is itself a menu, so entries can nest. An item with no name, no destination
 * and no children counts as a separator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.User
{
    public class UserMenuItem : UserMenu
    {
        /// <summary>
        /// One shared instance built by the parameterless constructor. The base gives it an empty
        /// list, and Name and DestinationUri stay null, so IsSeparator is true.
        /// </summary>
        public static UserMenuItem Separator { get; } = new UserMenuItem();

        public Uri DestinationUri { get; set; }

        [JsonIgnore]
        public bool IsSeparator => DestinationUri == null && string.IsNullOrEmpty(Name) && !IsParent;

        public UserMenuItem()
        {
        }

        public UserMenuItem(string name, IList<UserMenuItem> menuItems) : base(menuItems)
        {
            Name = name;
        }

        public UserMenuItem(string name, Uri destinationUri) : this()
        {
            Name = name;
            DestinationUri = destinationUri;
        }

        public UserMenuItem(string name, Uri baseUri, IList<UserMenuItem> menuItems) : base(baseUri, menuItems)
        {
            Name = name;
        }
    }
}
