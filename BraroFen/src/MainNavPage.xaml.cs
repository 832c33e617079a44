/*
 * Drives the app's side-menu shell. Each tap in the master list becomes a page pushed onto the
 * detail NavigationPage. Item 0 goes back to the root, item 6 asks for location permission first,
 * and item 1 loads balances before its page opens. After each push, ResetStack trims the detail
 * stack to the root plus the newest page. The page registers itself on App as AppNavigation.
 * ContactPage and DisplayFindUsSection repeat the menu's location-permission check, and NavigateTo
 * replaces the detail page outright.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static BraroFen.HelperClasses;
using Rg.Plugins.Popup.Services;
using Plugin.Permissions.Abstractions;
using Plugin.Permissions;
using System.Threading.Tasks;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainNavPage : MasterDetailPage
	{
        public MainNavPage ()
		{
			InitializeComponent ();
            MasterPage.ListView.ItemSelected += ListView_ItemSelected;
            // The detail starts as a NavigationPage rooted at HomePage, which PopToRootAsync and
            // ResetStack keep at the bottom; the bar colours come from hex strings in
            // companyDetails.
            Detail = new NavigationPage((Page)Activator.CreateInstance(typeof(HomePage))) {
               
            BarBackgroundColor = Xamarin.Forms.Color.FromHex(companyDetails.BarBackgroundColor),
            BarTextColor = Xamarin.Forms.Color.FromHex(companyDetails.BarBackgroundTxtColor)                           };

            var app = (App)Application.Current;

            // This page is published on the App instance so code elsewhere can reach this
            // navigation shell.
            app.AppNavigation = this;
        }

        /// <summary>
        /// Each handled path sets SelectedItem to null so the same item can be tapped again; that
        /// reset raises this event once more with a null item, which the check below ignores.
        /// </summary>
        async void ListView_ItemSelected (object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MainNavPageMenuItem;
            if (item == null)
                return;
            // Id 0 returns to HomePage by popping every page above the root.
            if (item.Id == 0)
            {
               
                   await Detail.Navigation.PopToRootAsync();
                
                IsPresented = false;
                MasterPage.ListView.SelectedItem = null;
            }
            else if (item.Id == 6)
            {
                //Find Us
               
                Permission CurrentPermission = Permission.Location;
                PermissionStatus status;
                status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
                // The user is prompted only when access isn't already granted, and the status
                // returned by CheckPermissions replaces the checked one.
                if (status != PermissionStatus.Granted)
                {

                    // Request location permission only if the permission isn't granted
                    
                    status = await CheckPermissions(CurrentPermission);
                }

                if (status == PermissionStatus.Granted)//Can access location
                {                  
                      // Item 6 must target a TabbedPage type, or this cast throws.
                      var page = (TabbedPage)Activator.CreateInstance(item.TargetType);
                      page.Title = item.Title;

                      DependencyService.Get<ILocDetHelper>().SetLoggedIn();
                      await Detail.Navigation.PushAsync(page);       
                      // The stack is trimmed to the root plus this page, so Back from here returns
                      // straight to HomePage.
                      this.ResetStack();
                      IsPresented = false;
                      MasterPage.ListView.SelectedItem = null;
                   
                }
              
                // This is also reached when permission is denied, clearing the highlight without
                // navigating.
                MasterPage.ListView.SelectedItem = null;
            }           
            else
            {
                if (item.Id == 1)
                {

                    DependencyService.Get<IProgressInterface>().Show("Loading");
                    HelperClasses.ErrorResponse resp = null;
                    // GetAllBalances runs on a worker thread while the loading indicator shows,
                    // and it fills resp through the out parameter for the error branch.
                    bool isSuccess = await Task<bool>.Run(() => HelperClasses.GetAllBalances(out resp));
                    if (isSuccess)//got balances
                    {
                        DependencyService.Get<IProgressInterface>().Hide();
                        var page = (ContentPage)Activator.CreateInstance(item.TargetType);
                        page.Title = item.Title;

                        IsPresented = false;
                        MasterPage.ListView.SelectedItem = null;
                        await Detail.Navigation.PushAsync(page);
                        this.ResetStack();
                    }
                    else//show error msg
                    {
                        DependencyService.Get<IProgressInterface>().Hide();
                        // A timeout is recognised by its exact message text and only gets a toast,
                        // skipping the logout check.
                        if (resp.Message.CompareTo("The connection took to long to respond. Please try again!") == 0)
                        {
                            DependencyService.Get<IToast>().Show(resp.Message);
                            MasterPage.ListView.SelectedItem = null;
                            return;
                        }
                        // A null or empty result shows nothing further; only "not_specified" leads
                        // to the formatted error below.
                        string logoutMsg = DependencyService.Get<ICheckMobStatHelper>().LogoutUserCheck(new LoginPage(), this, resp.Message, false).Result;
                        if (logoutMsg != null && logoutMsg.CompareTo("") != 0)
                        {
                            if (logoutMsg.CompareTo("not_specified") == 0)
                            {
                                HelperClasses.formattedErrMsg = null;
                                // When CErrFormatter yields a message, ErrMsgPopUp shows it;
                                // otherwise the raw message is toasted.
                                HelperClasses.formattedErrMsg = HelperClasses.CErrFormatter(resp);
                                if (HelperClasses.formattedErrMsg != null)//formatted error msg exists
                                {
                                    ErrMsgPopUp ErrMsg = new ErrMsgPopUp(this, "MainNavPage");
                                    await PopupNavigation.Instance.PushAsync(ErrMsg);
                                }
                                else
                                    DependencyService.Get<IToast>().Show(resp.Message);
                            }

                        }

                        MasterPage.ListView.SelectedItem = null;
                        return;
                    }
                    return;
                }
                // Every other id opens a ContentPage of the item's TargetType and follows the same
                // push, trim and close steps.
                var page2 = (ContentPage)Activator.CreateInstance(item.TargetType);
                page2.Title = item.Title;


                await Detail.Navigation.PushAsync(page2);
                this.ResetStack();
                IsPresented = false;
                MasterPage.ListView.SelectedItem = null;
            }
        }
        public void ContactPage()
        {
            // IsBusy stops repeated taps from running this twice at once.
            if (IsBusy) return;
            IsBusy = true;
            string contactNo = "";

            HelperClasses.GetAllLocationsResults();
            bool phonenoAvail = false;
            List<HelperClasses.BranchLocation> BranchLocations = new List<HelperClasses.BranchLocation>();
            if (HelperClasses.AllLocations != null)
            {
                if (HelperClasses.AllLocations.BranchLocations.Count > 0)
                {
                    BranchLocations = HelperClasses.AllLocations.BranchLocations;
                    // Sorting by Id fixes which number is dialled: the lowest-Id branch with a
                    // non-blank number wins. For example, with Ids 2 (blank number) and 4 (number
                    // set), branch 4's number is dialled.
                    BranchLocations = BranchLocations.OrderBy(BranchLocation => BranchLocation.Id).ToList();
                    for (int i = 0; i < BranchLocations.Count; i++)
                    {
                        if (BranchLocations[i].phoneNumber.Trim().Length > 0)
                        {
                            contactNo = BranchLocations[i].phoneNumber.ToString();
                            phonenoAvail = true;
                            break;
                        }
                    }
                    if (phonenoAvail)
                    {
                        // The tel: URI hands the number to the platform dialer.
                        Device.OpenUri(new Uri(string.Format("tel:{0}", contactNo)));

                        IsBusy = false;
                        return;
                    }
                }

            }
            // With no locations or no non-blank number, this falls back to the Find Us page.
            DisplayFindUsSection();

            IsBusy = false;
        }

        public async void DisplayFindUsSection()
        {

            // Both location-detail flags are cleared here, whereas the menu path sets the
            // logged-in flag instead.
            DependencyService.Get<ILocDetHelper>().UnsetLocDetFlag();
			DependencyService.Get<ILocDetHelper>().UnsetLoggedIn();

            Permission CurrentPermission = Permission.Location;
			PermissionStatus status;
			status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
			if (status != PermissionStatus.Granted)
			{
				
						status = await CheckPermissions(CurrentPermission);	
			}
			if (status == PermissionStatus.Granted)//Can access location
			{
                // Find Us opens only when location access is granted; a denial leaves the current
                // page unchanged.
                await HelperClasses.SetCurrentPageMain(new FindUsTabbedPage(), false);
            }

			
        }

        /// <summary>
        /// Removes every page between the root and the top. For example, [Home, A, B, C] loses B
        /// and then A, leaving [Home, C]; stacks of one or two pages are left unchanged.
        /// </summary>
        public void ResetStack()
        {
            var length = this.Detail.Navigation.NavigationStack.Count;
            
            for (int i = 1; i < length; i++)
            {
                // The count is read again on each pass because RemovePage shrinks the stack, and
                // the page just below the top is the one removed.
                var currentIndex = this.Detail.Navigation.NavigationStack.Count;
              
                if (currentIndex == 2)
                {
                    break;
                }

                this.Detail.Navigation.RemovePage(this.Detail.Navigation.NavigationStack[currentIndex - 2]);
            }
            
        }

        public void NavigateTo(ContentPage TargetPage) 
        {
            // Replaces the whole detail, discarding the NavigationPage and its stack rather than
            // pushing onto it.
            this.Detail = TargetPage;
            this.Title = TargetPage.Title;
            this.IsPresented = false;
        }



    }
}
