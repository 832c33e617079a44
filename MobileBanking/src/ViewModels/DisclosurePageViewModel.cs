/*
 * Shows a disclosure's HTML in a web view styled with the app's colors and records the user's
 * agreement, collecting a phone number first when asked. Initialize reads the navigation
 * parameters; with no disclosure it marks the page to return to root once it is navigated to.
 * Agreeing validates the phone number if one is collected, then passes agreed=true, plus the
 * number, either to a named next page or back to the caller.
 */
using Xamarin.Forms;
using Prism.Commands;
using Prism.Services;
using Prism.Navigation;
using MobileBanking.Extensions;
using MobileBanking.Validators;

namespace MobileBanking.ViewModels
{
    public class DisclosurePageViewModel : BaseDialogViewModel
    {
        string _nextPage;
        bool _goBackOnLoad;

        DisclosurePageValidator _validator;

        public DisclosurePageViewModel(INavigationService navigationService, IPageDialogService pageDialogService) : base(navigationService, pageDialogService)
        {
        }

        public override void Initialize(INavigationParameters parameters)
        {
            base.Initialize(parameters);
            
            if (parameters.TryGetValue<string>("disclosure", out string disclosureContent))
            {
                DisclosureContent = new HtmlWebViewSource
                {
                    Html = InjectStyle(disclosureContent)
                };

                // nextPage is read only when a disclosure is given; if it is absent, _nextPage
                // stays null and agreeing goes back instead.
                parameters.TryGetValue<string>("nextPage", out _nextPage);
            }
            else
            {
                _goBackOnLoad = true;
            }

            // A missing key leaves _collectPhoneNumber false, so no number is collected or
            // validated.
            parameters.TryGetValue<bool>("collectPhoneNumber", out _collectPhoneNumber);

            if (_collectPhoneNumber)
            {
                // Gives the phone entry row a height of 56; without phone collection EntryHeight
                // keeps its default value.
                EntryHeight = 56;
            }

            _validator = new DisclosurePageValidator();
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // The return to root happens here rather than in Initialize, so it runs only once the
            // page has been navigated to.
            if (_goBackOnLoad)
            {
                await NavigationService.GoBackToRootAsync();
            }
        }

        string InjectStyle(string content)
        {
            // The style goes just before </head>; if that tag is missing, or sits at index 0, the
            // block goes at the very start. Example: "<html><head></head>" gets it at index 12.
            int headEndIndex = content.IndexOf("</head>");

            headEndIndex = headEndIndex > 0 ? headEndIndex : 0;

            // Colors come from the app's TextColor and BackgroundColor resources, so the page
            // follows the current theme. The doubled braces produce literal CSS braces inside the
            // interpolated string.
            return content.Insert(headEndIndex, @$"
<meta name=""viewport"" content=""width=device-width, initial-scale=1.0"">
<style type=""text/css"">
    body {{ 
        font-family: ""Helvetica Neue"", Helvetica, Arial, sans-serif;
        color: {((Color)Application.Current.Resources["TextColor"]).ToHexString()};
        background-color: {((Color)Application.Current.Resources["BackgroundColor"]).ToHexString()};
    }}
</style>");
        }

        public HtmlWebViewSource DisclosureContent
        {
            get { return _disclosureContent; }
            set { SetProperty(ref _disclosureContent, value); }
        }

        HtmlWebViewSource _disclosureContent;

        public GridLength EntryHeight
        {
            get { return _entryHeight; }
            set { SetProperty(ref _entryHeight, value); }
        }

        GridLength _entryHeight;

        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set { SetProperty(ref _phoneNumber, value); }
        }

        bool _collectPhoneNumber;
        string _phoneNumber;

        public DelegateCommand AgreeCommand => _agreeCommand ?? (_agreeCommand = new DelegateCommand(ExecuteAgreeCommand));

        DelegateCommand _agreeCommand;

        async void ExecuteAgreeCommand()
        {
            var parameters = new NavigationParameters
            {
                { "agreed", true }
            };

            if (_collectPhoneNumber)
            {
                // Validates this view model, which includes the bound PhoneNumber; only the first
                // error is shown, and the method stops without navigating.
                var validationResult = _validator.Validate(this);

                if (!validationResult.IsValid)
                {
                    await PageDialogService.DisplayAlertAsync(string.Empty, validationResult.Errors[0].ErrorMessage, "Close");
                    return;
                }

                parameters.Add("phoneNumber", PhoneNumber);
            }

            if (_nextPage != null)
            {
                await NavigationService.NavigateAsync(_nextPage, parameters);
            }
            else
            {
                await NavigationService.GoBackAsync(parameters);
            }
        }
    }
}
