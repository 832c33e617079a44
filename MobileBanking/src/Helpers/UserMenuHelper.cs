using System;
using System.Collections.Generic;
using System.Linq;
using HomeBanking.Api.Models.Client.Entity;
using HomeBanking.Api.Models.Client.User;
using HomeBanking.Api.Models.Client.Website;

namespace MobileBanking.Helpers
{
    /// <summary>
    /// Helpful methods for dealing with the user menu
    /// </summary>
    public static class UserMenuHelper
    {
        #region Private Fields

        /// <summary>
        /// Set by each BuildAppMenu call and read during recursion, so they reflect the permissions
        /// of the most recent build.
        /// </summary>
        private static Uri _homeBankingPageUri;
        private static Uri _transferPageUri;

        #endregion

        #region Methods

        #region Menu / Overrides AND Rules

        /// <summary>
        /// Configures the <see cref="UserMenuItem"/> and any child menu items (recursively) making the <see cref="UrlCatalog.MobileUrl"/> as absolute Uri's
        /// </summary>
        /// <param name="bankingMenuItem">The <see cref="UserMenuItem"/> to configure</param>
        /// <param name="baseUri">A fallback base Uri to use if the <paramref name="bankingMenuItem"/> does not have any specific Base Uri's along the way</param>
        /// <param name="transferUrls">A collection of <see cref="UrlCatalog.TransferUrls"/>, when matched, items will be configured to navigate to <see cref="NavigationHelper.GetTransferPage"/></param>
        private static void ConfigureBankingMenuItem( UserMenuItem bankingMenuItem, Uri baseUri, List<string> transferUrls )
        {
            // If URI passed on self have Base URI, they WIN!
            if( bankingMenuItem.BaseUri != null ) baseUri = bankingMenuItem.BaseUri;

            // If the current destination URI is relative, it must then use a base URI, either one of self's own or one passed on
            if( bankingMenuItem.DestinationUri != null && !bankingMenuItem.DestinationUri.IsAbsoluteUri )
            {
                bankingMenuItem.DestinationUri = new Uri( baseUri, bankingMenuItem.DestinationUri );
            }

            // Determine if this must go to a home banking page or a transfer page
            bankingMenuItem.BaseUri = transferUrls.Any( url => bankingMenuItem.DestinationUri?.ToString().Contains( url, StringComparison.OrdinalIgnoreCase ) ?? false )
                ? _transferPageUri
                : _homeBankingPageUri;

            // Recurse item to configure child menu items
            foreach( UserMenuItem item in bankingMenuItem.MenuItems )
            {
                // Children inherit this item's resolved base, not the caller's.
                ConfigureBankingMenuItem( item, baseUri, transferUrls );
            }
        }

        /// <summary>
        /// Build a <see cref="UserMenu"/> that supports Browseable Mobile, the mobile application, or other capabilities with the given banking <see cref="UserMenu"/>,
        /// a <see cref="UrlCatalog"/>, and <see cref="UserPermissions"/>
        /// </summary>
        /// <param name="bankingMenu">The banking <see cref="UserMenu"/></param>
        /// <param name="urlCatalog">The mobile <see cref="UrlCatalog"/></param>
        /// <param name="permissions">The <see cref="UserPermissions"/> of the user</param>
        /// <param name="hasAtmLocator">A value indicating the institution has an ATM locator</param>
        /// <param name="helpfulLinks">A <see cref="IEnumerable{HelpfulLink}"/> collection to place the user on the menu, usually found on
        /// <see cref="IAppInformationCacheService.Links"/></param>
        /// <returns>A Mobile Application capable <see cref="UserMenu"/></returns>
        public static UserMenu BuildAppMenu( UserMenu bankingMenu, UrlCatalog urlCatalog, UserPermissions permissions, bool hasAtmLocator, IEnumerable<HelpfulLink> helpfulLinks )
        {
            // Root (Navigate To) Urls using the proper fully qualified path to the TabbedPage
            _homeBankingPageUri = new Uri( NavigationHelper.GetHomeBankingPage( permissions, false ), UriKind.Relative );
            // Must be set before ConfigureBankingMenuItem runs, because it assigns these as each
            // item's BaseUri.
            _transferPageUri = new Uri( NavigationHelper.GetTransferPage(), UriKind.Relative );

            // Step through the menu and rebuild it with Mobile Banking-specific enhancements
            int feebackIndex = -1;
            // Stays -1 when there is no separator, which is how the deposit step detects that no
            // insertion point was found.
            var mobileMenu = new UserMenu();

            // Scan the user's menu
            if( bankingMenu.IsParent )
            {
                // Necessary in overrides - determine if a base uri was supplied, otherwise is assumed based off the Mobile Url
                var fallbackUri = new Uri( urlCatalog.MobileUrl );
                // A base URI on the menu itself overrides the catalog's MobileUrl.
                if( bankingMenu.BaseUri != null ) fallbackUri = bankingMenu.BaseUri;

                // Scan the menu items
                foreach( var item in bankingMenu.MenuItems )
                {
                    // Configure the menu item
                    ConfigureBankingMenuItem( item, fallbackUri, urlCatalog.TransferUrls );
                    // Items are added in their original order, so the recorded index matches the
                    // position in the new menu.
                    mobileMenu.MenuItems.Add( item );

                    // Take note of the first instance of a separator, to use as a starting point later when better 
                    // ordering of the menu is possible
                    if( feebackIndex < 0 && item.IsSeparator )
                    {
                        // Stores the index of the separator itself, so an insert there places the
                        // new item just before it.
                        feebackIndex = mobileMenu.MenuItems.Count - 1;
                    }
                }

                // After parsing the user menu, add separator
                mobileMenu.MenuItems.Add( UserMenuItem.Separator );
            }

            // Add Remote Deposit, if applicable
            if( permissions.RemoteDepositMethod == RemoteDepositMethod.Full )
            {
                // Without a recorded separator, the deposit item is appended to the end and gets
                // its own separator after it.
                var hadIndex = feebackIndex >= 0;
                feebackIndex = hadIndex ? feebackIndex : mobileMenu.MenuItems.Count;
                // Inserting at the separator index places "Mobile Deposit" right before the first
                // separator of the banking menu.
                mobileMenu.MenuItems.Insert( feebackIndex, new UserMenuItem( "Mobile Deposit", new Uri( NavigationHelper.GetRemoteDepositPage(), UriKind.Relative ) ) );

                // Add separator, if one was not present in the feedback mechanism
                if( !hadIndex )
                {
                    mobileMenu.MenuItems.Add( UserMenuItem.Separator );
                }
            }

            // Add native menu items 
            mobileMenu.MenuItems.Add( new UserMenuItem( $"Branch{( hasAtmLocator ? " & ATM" : null )} Locations", new Uri( "Navigation/LocationsPage", UriKind.Relative ) ) );
            // The native items always appear, whatever the permissions.
            mobileMenu.MenuItems.Add( new UserMenuItem( "Contact Us", new Uri( "Navigation/ContactPage", UriKind.Relative ) ) );

            // Then add any listed links
            foreach( var link in helpfulLinks ?? Enumerable.Empty<HelpfulLink>() )
            {
                // Only links with a valid absolute address are added
                if( Uri.TryCreate( link.LinkUrl, UriKind.Absolute, out var uri ) )
                {
                    // Helpful links open against the home banking page as their base.
                    mobileMenu.MenuItems.Add( new UserMenuItem( link.LinkName, uri ) { BaseUri = _homeBankingPageUri } );
                }
            }

            // Finally, add end-of-app items
            mobileMenu.MenuItems.Add( UserMenuItem.Separator );
            // Always last, after a closing separator.
            mobileMenu.MenuItems.Add( new UserMenuItem( "Log Out", new Uri( "/Navigation/Login" ) ) );

            return mobileMenu;
        }
        #endregion
        #endregion
    }
}
