/*
 * Hosts the app's main tabs, with the tab bar at the bottom and swipe paging turned off on
 * Android. Two boolean properties, bound to same-named values on the binding context, remove the
 * transfer tab or the remote deposit tab once their value turns false. Reselecting a web-view tab
 * sends it home, and back navigation is passed on to the current tab's binding context.
 */
using System.Linq;
using MobileBanking.Views.Pages;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Device = Xamarin.Forms.Device;
using TabbedPage = Xamarin.Forms.TabbedPage;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabbedMainPage : TabbedPage, INavigatedAware
    {
        /// <summary>
        /// Defaults to true, so the tab stays until a false value arrives through the binding.
        /// </summary>
        public static BindableProperty HasTransferProperty = BindableProperty.Create(nameof(HasTransfer),
            typeof(bool), typeof(TabbedMainPage), true, BindingMode.TwoWay, propertyChanged: HasTransferChanged);

        public static BindableProperty HasFullRemoteDepositProperty = BindableProperty.Create(nameof(HasFullRemoteDeposit),
            typeof(bool), typeof(TabbedMainPage), true, BindingMode.TwoWay, propertyChanged: HasFullRemoteDepositChanged);

        public bool HasTransfer   
        {
            get => (bool)GetValue(HasTransferProperty);

            set => SetValue(HasTransferProperty, value);
        }

        public bool HasFullRemoteDeposit
        {
            get => (bool)GetValue(HasFullRemoteDepositProperty);

            set => SetValue(HasFullRemoteDepositProperty, value);
        }

        public TabbedMainPage()
        {
            InitializeComponent();
            // Android-specific settings; on other platforms these calls have no visible effect.
            On<Android>()
                .SetToolbarPlacement(ToolbarPlacement.Bottom)
                .SetIsSwipePagingEnabled(false);

            if (Device.RuntimePlatform == Device.Android)
            {
                SetDynamicResource(BarBackgroundColorProperty, "AndroidTabBarBackgroundColor");
                SetDynamicResource(UnselectedTabColorProperty, "AndroidUnselectedTabColor");
            }

            // Binds each property to a same-named property on the binding context; the change
            // handlers then decide whether the tab is removed.
            SetBinding(HasTransferProperty, new Binding(nameof(HasTransfer)));
            SetBinding(HasFullRemoteDepositProperty, new Binding(nameof(HasFullRemoteDeposit)));
        }

        public void TabReselected(System.Guid elementId)
        {
            // Finds the child by its element Id; only WebViewPage children respond, and only when
            // GoHomeCommand is set.
            if (Children.FirstOrDefault(child => child.Id == elementId) is WebViewPage webView)
            {
                webView.GoHomeCommand?.Execute();
            }
        }

        public void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public void OnNavigatedTo(INavigationParameters parameters)
        {
            // Only back navigation is forwarded, and only when the current tab's binding context
            // implements INavigationAware.
            if (parameters.GetNavigationMode() == NavigationMode.Back)
            {
                (CurrentPage?.BindingContext as INavigationAware)?.OnNavigatedTo(parameters);
            }
        }

        static void HasTransferChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only a false value acts; setting true again does not put the removed tab back.
            if (bindable is TabbedMainPage page && !(bool) newValue)
            {
                if (page.Children.Contains(page.TransferPageTab))
                {
                    page.Children.Remove(page.TransferPageTab);
                }
            }
        }

        static void HasFullRemoteDepositChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TabbedMainPage page && !(bool)newValue)
            {
                // The Contains check keeps repeated false values from removing the same tab twice.
                if (page.Children.Contains(page.RemoteDepositPage1Tab))
                {
                    page.Children.Remove(page.RemoteDepositPage1Tab);
                }
            }
        }
    }
}
