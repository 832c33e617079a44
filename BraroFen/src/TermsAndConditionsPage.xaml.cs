/*
 * Builds the terms page from XAML, shows the logo from shared company details, and adds top margin
 * for one serial.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraroFen
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TermsAndConditionsPage : ContentPage
    {
		public TermsAndConditionsPage ()
		{
			InitializeComponent ();
            // Must follow InitializeComponent, which creates creditunionlogo from the XAML.
            creditunionlogo.Source = HelperClasses.companyDetails.CreditUnionCompanyLogo;
            // A result of 0 means the strings match under culture-sensitive comparison.
            if (HelperClasses.companyDetails.serial.CompareTo("082-570-ucp") == 0)
                creditunionlogo.Margin = new Thickness(0, 40, 0, 0);
        }
	}
}
