/*
 * Builds the side menu of the app's master-detail navigation for the logged-in member. The
 * constructor styles the header from the shared company details, shows the member's name and last
 * login time, then binds a view model whose menu entries depend on the features granted in the
 * login results. The ListView field exposes the XAML list so other code can react to item
 * selection. LogoutTapped tears down the navigation stacks, returns to the login page and clears
 * the logged-in and tracking state. HelperClasses.loginResults and HelperClasses.companyDetails
 * must both be set before this page is constructed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile) ]
    public partial class MainNavPageMaster : ContentPage
    {
        /// <summary>
        /// Holds the reference found in HelperClasses.loginResults at construction time; it must be
        /// non-null because the constructor reads Firstname, Surname and LastLoginDate from it.
        /// </summary>
        private HelperClasses.LoginResults loginResults = null;

        /// <summary>
        /// Points at MenuItemsListView once the constructor finishes; it is null until then.
        /// </summary>
        public ListView ListView;

        /// <summary>
        /// InitializeComponent has to run before any named XAML element (creditUnionLogo, logout,
        /// name, lastLoggedIn, MenuItemsListView) is touched, so the logo and label setup follows
        /// it.
        /// </summary>
        public MainNavPageMaster()
        {
            // Gets the latest login results and assigns to a variable
            loginResults = HelperClasses.loginResults;

            // Initiate the XAML UI
            InitializeComponent();

            // Sets the credit union logo from the company details json
            creditUnionLogo.Source = HelperClasses.companyDetails.CreditUnionCompanyLogo;

            // Specific logo layout for one credit union
            if (HelperClasses.companyDetails.serial.CompareTo("101-610-lnx") == 0)
            {
                // The negative top margin pulls the logo up by 50 units to sit inside the header.
                creditUnionLogo.Margin = new Thickness(0, -50, 0, 0);
                creditUnionLogo.HeightRequest = 180;
                creditUnionLogo.WidthRequest = 230;
            }

            // Specific logo layout for another credit union
            if (HelperClasses.companyDetails.serial.CompareTo("082-570-ucp") == 0)
            {

                // A serial can match at most one of these two checks, so at most one layout
                // override applies; any other serial keeps the XAML defaults.
                creditUnionLogo.HeightRequest = 70;
                creditUnionLogo.WidthRequest = 70;

                creditUnionLogo.Margin = new Thickness(15, 5, 0, 0);
            }


            // Sets the colour for the title for logout and users name as well as last logged in.
            logout.TextColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundTxtColor);
            // All three header labels share BarBackgroundTxtColor so they read against the bar
            // background.
            name.TextColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundTxtColor);
            lastLoggedIn.TextColor = Color.FromHex(HelperClasses.companyDetails.BarBackgroundTxtColor);

            // Formats the string taking away any extra spaces or unnecessary caps and sets the title to this.
            string firstName = HelperClasses.FormatName(this.loginResults.Firstname);
            string surname = HelperClasses.FormatName(this.loginResults.Surname);
            // The first name and surname are each passed through FormatName separately and then
            // joined with a single space.
            name.Text = firstName + " " + surname;

            // Format the string with the correct date
            string fullDate = string.Format("Last Logged In: {0:dd/MM/yyyy h:mm tt}", this.loginResults.LastLoginDate);
            // In the format, "h" gives the hour without a leading zero on a 12-hour clock, and
            // "tt" adds the AM/PM designator of the current culture.
            lastLoggedIn.Text = fullDate;

            // A new view model is created per page instance, so the menu reflects the login
            // results current at that moment; the XAML list binds to its MenuItems.
            this.BindingContext = new MainNavPageMasterViewModel();
            ListView = MenuItemsListView;
        }

        class MainNavPageMasterViewModel : INotifyPropertyChanged
        {
            /// <summary>
            /// The list is filled only in the constructor; entries appear in the order they are
            /// added, not in Id order.
            /// </summary>
            public ObservableCollection<MainNavPageMenuItem> MenuItems { get; set; }

            // Main nav menu view, set the items in
            public MainNavPageMasterViewModel()
            {
                // Features must be non-null, since FindIndex is called on it directly for every
                // optional entry.
                HelperClasses.LoginResults loginResults = null;
                loginResults = HelperClasses.loginResults;
                int index = -1;
                int indexMIFT = -1;
                int indexMALP = -1;
                // AllMenuItems is reset to an empty list each time the view model is built.
                HelperClasses.AllMenuItems = new List<MainNavPageMenuItem>();
                MenuItems = new ObservableCollection<MainNavPageMenuItem>();

                // Home is added unconditionally and is always the first entry.
                MenuItems.Add(new MainNavPageMenuItem
                {
                    Id = 0,
                    Title = "Home",
                    Icon = "home_64.png",
                    TargetType = typeof(HomePage)
                });


                // Matching uses StartsWith, so any feature whose name begins with "BalanceEnquiry"
                // enables the entry; a null FeatureName would throw here.
                index = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("BalanceEnquiry"));
                if (index > -1)
                {
                    // Ids do not follow display order. A member with only BillPayment and
                    // TransferWithinMember would see Home, Pay a Bill, Transfer Funds, Find Us,
                    // Settings and Help, which carry Ids 0, 2, 4, 6, 7 and 8.
                    MenuItems.Add(new MainNavPageMenuItem
                    {
                        Id = 1,
                        Title = "Check Balance",
                        Icon = "chat.png",
                        TargetType = typeof(CheckBalancePage)

                    });
                }

                {
                    index = -1;
                    index = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("Letters"));
                    if (index > -1)
                    {
                        MenuItems.Add(new MainNavPageMenuItem
                        {
                            Id = 9,
                            Title = "Request Letters",
                            Icon = "request_letter_64.png",
                            TargetType = typeof(RequestLetters)

                        });
                    }

                }

                index = -1;
                index = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("ChequeRequest"));
                if (index > -1)
                {
                    MenuItems.Add(new MainNavPageMenuItem
                    {
                        Id = 10,
                        Title = "Request Cheque",
                        Icon = "cheq_req.png",
                        TargetType = typeof(RequestCheque)

                    });
                }


                {

                    index = -1;
                    index = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("BillPayment"));
                    if (index > -1)
                    {
                        MenuItems.Add(new MainNavPageMenuItem
                        {
                            Id = 2,
                            Title = "Pay a Bill",
                            Icon = "bill_payment_64.png",
                            TargetType = typeof(BillPaymentPage)

                        });
                    }
                }

                index = -1;
                // Both transfer lookups are stored in their own variables before index is reused
                // for LoanPayment, so the Transfer Funds decision below is not affected.
                indexMIFT = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferWithinMember"));
                indexMALP = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("TransferAnotherMember"));

                index = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("LoanPayment"));
                if (index > -1)
                {
                    MenuItems.Add(new MainNavPageMenuItem
                    {
                        Id = 3,
                        Title = "Pay a Loan",
                        Icon = "pay_loan_64.png",
                        TargetType = typeof(PayLoanPage)

                    });
                }

                // One Transfer Funds entry covers both features; it appears if either transfer
                // lookup found a match.
                if(indexMIFT > -1|| indexMALP > -1)
                { 
                    {
                        MenuItems.Add(new MainNavPageMenuItem
                        {
                            Id = 4,
                            Title = "Transfer Funds",
                            Icon = "transfer_64.png",
                            TargetType = typeof(FundsTransferPage)
                        });
                    }
                }

                // Only show the cell option if the member can use it.
                {
                    index = -1;
                    index = loginResults.Features.FindIndex(x => x.FeatureName.StartsWith("DigicelMobileTopUp"));
                    if (index > -1)
                    {
                        MenuItems.Add(new MainNavPageMenuItem
                        {
                            Id = 5,
                            Title = "Mobile Top Up",
                            Icon = "smartphone_64.png",
                            TargetType = typeof(MobileTopUpPage)

                        });
                    }
                }


                {
                    // Find Us, Settings and Help are added whatever features the member has, so
                    // they always close the menu.
                    MenuItems.Add(new MainNavPageMenuItem
                    {
                        Id = 6,
                        Title = "Find Us",
                        Icon = "compass_64.png",
                        TargetType = typeof(FindUsTabbedPage)

                    });


                    {

                        {
                            MenuItems.Add(new MainNavPageMenuItem
                            {
                                Id = 7,
                                Title = "Settings",
                                Icon = "settings_64.png",
                                TargetType = typeof(SettingsPage)

                            });
                        }

                        MenuItems.Add(new MainNavPageMenuItem
                        {
                            Id = 8,
                            Title = "Help",
                            Icon = "info_64.png",
                            TargetType = typeof(HelperPage)

                        });
                    }
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;
            void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
 

        /// <summary>
        /// Logout clears the detail page, empties this page's navigation stack, shows a fresh login
        /// page, then unsets the login state, shows a toast and ends tracking.
        /// </summary>
        void LogoutTapped(object sender, EventArgs e)
        {
            // The cast assumes Application.Current is the app's App class.
            var app = (App)Xamarin.Forms.Application.Current;
            var navPage = app.AppNavigation;
            // Check to see if there is a navPage object
            if (navPage != null)
            {
                // The silent pop is only attempted when the detail page is a NavigationPage.
                var navPage1 = navPage.Detail as NavigationPage;
                if (navPage1 != null)
                {
                    // Pop the page off the stack silently.
                    navPage1.Navigation.PopAsync(false);
                }
            }

            // Set current navigaton value to null
            ((App)Xamarin.Forms.Application.Current).AppNavigation = null;

            // This is not a pop but a push back to the login page.
            // The navigation is cleared here to stop the user navigating back to pages once logged out.
            List<Page> pageStack = Navigation.NavigationStack.ToList();
            // Loop through the pages, deleting each one.
            foreach(Page page in pageStack)
            {
                // The loop runs over a ToList snapshot because removing pages while enumerating
                // NavigationStack itself would change the collection during the loop.
                Navigation.RemovePage(page);
            }

            // The modal push is not awaited, so the steps after it run before the push completes.
            Xamarin.Forms
            .Application
            .Current
            .MainPage
            .Navigation
            .PushModalAsync(new MainPage(), false);

            // This PopToRootAsync is also not awaited.
            Xamarin.Forms
                .Application
                .Current
                .MainPage
                .Navigation.PopToRootAsync();

            // Unset the logged in state.
            Xamarin.Forms.DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            // The toast is shown right after the login state is unset, without waiting for the
            // navigation calls above to finish.
            Xamarin.Forms.DependencyService.Get<IToast>().Show("You have successfully logged out");

            // End our tracking session if we are tracking.
            Xamarin.Forms.DependencyService.Get<MySessionManager>().EndTrackSession();
        }


        /// <summary>
        /// Has an empty body, so the event wired to it causes no action.
        /// </summary>
        public void OnAppearingViewCell(object sender, EventArgs e)
        {
        }
    }


}
