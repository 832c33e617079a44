/*
 * A named menu with a base URI and a list of child items. IsParent is not serialized and is true
 * when that list has at least one item.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace HomeBanking.Api.Models.Client.User
{
    public class UserMenu
    {
        public string Name { get; set; }

        public Uri BaseUri { get; set; }

        [JsonIgnore]
        public bool IsParent => MenuItems?.Count > 0;

        public IList<UserMenuItem> MenuItems { get; }

        public UserMenu()
        {
            MenuItems = new List<UserMenuItem>();
        }

        public UserMenu(Uri baseUri) : this()
        {
            BaseUri = baseUri;
        }

        /// <summary>
        /// A null list is replaced with an empty one, so every constructor leaves MenuItems
        /// non-null. The property has no setter, so the list object cannot be swapped later.
        /// </summary>
        public UserMenu(IList<UserMenuItem> menuItems)
        {
            MenuItems = menuItems ?? new List<UserMenuItem>();
        }

        public UserMenu(Uri baseUri, IList<UserMenuItem> menuItems) : this(menuItems)
        {
            BaseUri = baseUri;
        }
    }
}
