/*
 * Keeps the flyout menu in step with navigation. Pushing a page onto the detail NavigationPage
 * turns the menu's swipe gesture off, and popping back to its root turns it on again. Closing the
 * menu collapses MainMenu and scrolls it to the top.
 */
#nullable enable
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : FlyoutPage
	{
		public MainPage()
		{
			InitializeComponent();

			// Together these move the push and pop handlers from the outgoing detail page to the
			// incoming one, so a replaced page stops toggling the gesture.
			FlyoutPage.PropertyChanging += FlyoutPage_PropertyChanging;
			FlyoutPage.PropertyChanged += FlyoutPage_PropertyChanged;
		}

		void HideMenu(object sender, System.EventArgs e)
		{
			FlyoutPage.IsPresented = false;
		}

		void FlyoutPage_PropertyChanging(object sender, PropertyChangingEventArgs e)
		{
			if (e.PropertyName == "Detail")
			{
				if (Detail is NavigationPage navPage)
				{
					navPage.Pushed -= NavPage_Pushed;
					navPage.Popped -= NavPage_Popped;
				}
			}
		}

		void FlyoutPage_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only closing triggers the reset; the scroll is not awaited.
			if (e.PropertyName == "IsPresented" && !FlyoutPage.IsPresented)
			{
				MainMenu.CollapseMenu();
				MainMenu.ScrollToAsync(0, 0, true);
				return;
			}

			if (e.PropertyName == "Detail")
			{
				if (Detail is NavigationPage navPage)
				{
					navPage.Pushed += NavPage_Pushed;
					navPage.Popped += NavPage_Popped;
				}
			}
		}

		void NavPage_Pushed(object? sender, NavigationEventArgs e)
		{
			FlyoutPage.IsGestureEnabled = false;
		}

		void NavPage_Popped(object? sender, NavigationEventArgs e)
		{
			// For example, pushing A then B turns the gesture off, and popping B leaves A on top,
			// so it stays off until A is popped too.
			if (sender is NavigationPage nav && nav.CurrentPage == nav.RootPage)
			{
				FlyoutPage.IsGestureEnabled = true;
			}
		}
	}
}
