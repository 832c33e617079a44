using System;
using System.Linq;
using HomeBanking.Api.Models.Client.User;

namespace MobileBanking.Helpers
{
    /// <summary>
    /// Methods for dealing with navigation paths by static string or determining a path from other objects
    /// </summary>
    public static class NavigationHelper
    {
        #region Methods

        /// <summary>
        /// Returns a value indicating the specified <see cref="UserPermissions"/> warrants the use of a <see cref="MobileBanking.Views.TabbedMainPage"></see>
        /// as the default home page
        /// </summary>
        /// <param name="permissions">The <see cref="UserPermissions"/> to evaluate against</param>
        /// <returns>true if the menu warrants the use of a <see cref="MobileBanking.Views.TabbedMainPage"></see>; otherwise, false</returns>
        public static bool UsesTabbedPage( UserPermissions permissions )
            => permissions.HasTransfer || permissions.RemoteDepositMethod == RemoteDepositMethod.Full;

        /// <summary>
        /// Gets a fully qualified page URI for the content page HomeBankingPage given the information
        /// </summary>
        /// <param name="isTabbedPage">true to use the default tabbed frame; otherwise false for plain tabbed content</param>
        /// <param name="asRoot">A value indicating the Uri should be relative to the root search path (true) or as relative to the current
        /// page (false)</param>
        /// <returns>A fully qualified URI path</returns>
        public static string GetHomeBankingPage( bool isTabbedPage, bool asRoot )
        {
            // Root paths reset the stack from /Index/; relative paths push from the current page.
            var preTabbed = asRoot ? "/Index/" : string.Empty;
            if( !isTabbedPage )
            {
                // Without tabs, the home page sits directly inside the navigation page. For
                // example, (false, true) gives "/Index/Navigation/HomeBankingPage".
                return $"{preTabbed}Navigation/HomeBankingPage";
            }

            // The selectedTab query tells the tabbed page which child to show first.
            return $"{preTabbed}Navigation/TabbedMainPage?selectedTab=HomeBankingPage";
        }

        /// <summary>
        /// Gets a fully qualified page URI for the content page HomeBankingPage given the specified
        /// user's <paramref name="permissions" />
        /// </summary>
        /// <param name="permissions">The <see cref="UserPermissions"/> to evaluate the menu against</param>
        /// <param name="asRoot">A value indicating the Uri should be relative to the root search path (true) or as relative to the
        /// current page (false)</param>
        /// <returns>A fully qualified URI path</returns>
        public static string GetHomeBankingPage( UserPermissions permissions, bool asRoot )
            => GetHomeBankingPage( UsesTabbedPage( permissions ), asRoot );

        /// <summary>
        /// Gets a fully qualified URI path to the Transfer Page
        /// </summary>
        public static string GetTransferPage()
            => "Navigation/TabbedMainPage?selectedTab=TransferPage";

        /// <summary>
        /// Gets a fully qualified URI path to the Remote Deposit Page
        /// </summary>
        public static string GetRemoteDepositPage()
            => "Navigation/TabbedMainPage?selectedTab=RemoteDepositPage1";
        #endregion
    }
}
