/*
 * Backs a contact page: the constructor copies the phone number, email address, website, hours and
 * helpful links from the settings service into bindable properties, and three lazily created
 * commands act on them. The call command turns the phone number into a dial string. The email
 * command lets the user choose between composing a message and copying the address. The link
 * command opens web links in the external browser and hands other schemes to the platform
 * launcher. When the dialer, email or link cannot be opened, the user sees an error dialog.
 */
using System;
using System.Linq;
using System.Text;

using MobileBanking.Extensions;
using MobileBanking.Models;
using MobileBanking.Services;

using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

using Xamarin.Essentials;

namespace MobileBanking.ViewModels
{
    public class ContactPageViewModel : BaseDialogViewModel
    {
        private string _phoneNumber;
        private string _emailAddress;
        private string _website;
        private string _hours;
        private SmartObservableCollection<CommandLink> _helpfulLinks;
        private DelegateCommand _callPhoneCommand;
        private DelegateCommand _emailCommand;
        private DelegateCommand<string> _openUriCommand;

        public ContactPageViewModel(INavigationService navigationService, IPageDialogService pageDialogService, ISettingsService settingsService) : base(navigationService, pageDialogService)
        {
            Title = "Contact Us";
            PhoneNumber = settingsService.Settings.CUContactPhone;
            EmailAddress = settingsService.Settings.CUContactEmail;
            Website = settingsService.Settings.CUWebsite;
            Hours = settingsService.Settings.CUContactHours;
            // Each helpful link is wrapped with OpenUriCommand, and reading that property here
            // creates the shared command instance on first use.
            HelpfulLinks = new SmartObservableCollection<CommandLink>(settingsService.GetHelpfulLinks().Select(link => new CommandLink(link, OpenUriCommand)));
        }

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        public string EmailAddress
        {
            get => _emailAddress;
            set => SetProperty(ref _emailAddress, value);
        }

        public string Website
        {
            get => _website;
            set => SetProperty(ref _website, value);
        }

        public string Hours
        {
            get => _hours;
            // The callback raises HasHours so that bindings showing or hiding the hours refresh
            // whenever Hours changes.
            set => SetProperty(ref _hours, value, () => RaisePropertyChanged(nameof(HasHours)));
        }

        public bool HasHours => !String.IsNullOrWhiteSpace(Hours);

        public SmartObservableCollection<CommandLink> HelpfulLinks
        {
            get => _helpfulLinks;
            set => SetProperty(ref _helpfulLinks, value, () => RaisePropertyChanged(nameof(HasHelpfulLinks)));
        }

        /// <summary>
        /// With a null collection the comparison is null &gt; 0, which is false, so a missing
        /// collection and an empty one both read as false.
        /// </summary>
        public bool HasHelpfulLinks => HelpfulLinks?.Count > 0;

        public DelegateCommand CallPhoneCommand =>
            _callPhoneCommand ?? (_callPhoneCommand = new DelegateCommand(ExecuteCallPhoneCommand));

        private void ExecuteCallPhoneCommand()
        {
            // Only digit characters are kept after a +1 prefix, so "(555) 123-4567" becomes
            // "+15551234567".
            var b = new StringBuilder("+1");
            foreach (var c in PhoneNumber)
                if (char.IsNumber(c))
                    b.Append(c);

            try
            {
                PhoneDialer.Open(b.ToString());
            }
            catch (Exception)
            {
                // The command handler is synchronous, so the error dialog task is started and
                // discarded rather than awaited.
                _ = ShowErrorAsync("Could not open Phone Dialer.", "");
            }
        }

        public DelegateCommand EmailCommand =>
            _emailCommand ?? (_emailCommand = new DelegateCommand(ExecuteEmailCommand));

        private async void ExecuteEmailCommand()
        {
            const string copyAddressActionTitle = "Copy Address";
            const string sendEmailActionTitle = "Send Email";

            // The returned string is the title of the chosen button. Cancel or dismissing the
            // sheet matches neither branch, so nothing happens.
            var result = await PageDialogService.DisplayActionSheetAsync(EmailAddress, "Cancel",
                sendEmailActionTitle, copyAddressActionTitle);
            if (result == sendEmailActionTitle)
            {
                try
                {
                    await Xamarin.Essentials.Email.ComposeAsync(null, null, EmailAddress);
                }
                catch (Exception)
                {
                    // If the compose API throws, a mailto link through the launcher is tried next.
                    // The error appears only when that also reports failure.
                    if (!await Xamarin.Essentials.Launcher.TryOpenAsync($"mailto:{EmailAddress}"))
                        await ShowErrorAsync("Email is not supported on this device.", "");
                }
            }
            else if (result == copyAddressActionTitle)
            {
                await Xamarin.Essentials.Clipboard.SetTextAsync(EmailAddress);
            }
        }

        public DelegateCommand<string> OpenUriCommand =>
            _openUriCommand ?? (_openUriCommand = new DelegateCommand<string>(ExecuteOpenUriCommand));

        private async void ExecuteOpenUriCommand(string uriString)
        {
            var uri = new Uri(uriString);
            // Links accepted by IsHttpScheme open in the external browser. Any other scheme goes
            // to the launcher, which returns false when nothing can handle it.
            if (uri.IsHttpScheme())
            {
                await Xamarin.Essentials.Browser.OpenAsync(uri, BrowserLaunchMode.External);
            }
            else if (!await Xamarin.Essentials.Launcher.TryOpenAsync(uri))
            {
                await ShowErrorAsync("Could not open the requested link. Please contact the credit union.", "Error");
            }
        }
    }
}
