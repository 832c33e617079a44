/*
 * Builds and drives a mobile top-up form on a Xamarin.Forms page. The constructor fills an account
 * picker from the session's savings balances. It then builds one grid row for each matching top-up
 * feature, each row holding a logo, a masked phone entry, a contact icon and a contact photo. Only
 * one row's entry is shown at a time, and current_provider records which row that is. Tapping a
 * logo switches rows, and tapping a contact icon or photo fills the entries from a picked phone
 * contact. Four preset amount buttons store their text in amtVal, and SubmitBtnClicked validates
 * the form, stores the top-up in HelperClasses and pushes a confirmation popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Android.Provider;
using Android.Content;
using static BraroFen.HelperClasses;

namespace BraroFen
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MobileTopUpPhone : ContentPage
    {
        /// <summary>
        /// Each preset amount handler sets this to true. OnAmtEntryTextChanged reads it to skip
        /// clearing the highlight once, then sets it back to false. Because it is static, every
        /// instance of the page shares it.
        /// </summary>
        public static bool predetermined_val { get; set; }

        /// <summary>
        /// Source accounts in the same order as the depositAcPicker items, so the picker's
        /// SelectedIndex indexes straight into this list in SubmitBtnClicked.
        /// </summary>
        private List<FundsTransferHelper> FundsTransferFromList { get; set; }

        /// <summary>
        /// Login features whose name equals one of the two top-up feature names. Their order here
        /// sets the grid row of each provider.
        /// </summary>
        private List<FeatureInfo> serviceProvidersList { get; set; }
        /// <summary>
        /// One entry per row built, in the same order as the UI lists below, so current_provider
        /// indexes both this list and those lists.
        /// </summary>
        private List<SProviders> providers { get; set; }
        /// <summary>
        /// These four lists run in parallel. AddServiceProvider appends one item to each per call,
        /// so index k in any of them belongs to the k-th provider row.
        /// </summary>
        private List<Entry> phoneNumberLines { get; set; }
        private List<Image> openPhoneBookList { get; set; }
        private List<Image> defaultUserList { get; set; }
        private List<Image> companyLogoList { get; set; }

        /// <summary>
        /// Seeded from HelperClasses.phoneContactItem in the constructor and replaced by each
        /// successful address-book pick.
        /// </summary>
        private Contact phoneContact = null;
        /// <summary>
        /// Seeded from HelperClasses.contactPhoneNoSelected and used to prefill the first entry. A
        /// contact pick writes both this field and that shared field.
        /// </summary>
        private string phoneNumbers = null;
        /// <summary>
        /// Guards the contact tap handler so taps made while a pick is in progress are ignored. It
        /// is separate from the page's IsBusy, which guards submit and the picker arrow.
        /// </summary>
        private bool busy = false;

        /// <summary>
        /// Set to 1 when a top-up is submitted and copied into fmtedEmail of the formatted summary.
        /// </summary>
        private int email_confirmation = 0;

        /// <summary>
        /// This holds the index of the last row built, not a count. The constructor sets it to -1
        /// and AddServiceProvider increments it before use, so after two rows it is 1.
        /// </summary>
        private int cnt = 0;    // count
        /// <summary>
        /// Row index parsed from the AutomationId of the tapped contact icon or photo.
        /// </summary>
        private int phoneLoc = 0;   // Phone Number Location on the Grid
        /// <summary>
        /// A value of -1 means no row is chosen, and SubmitBtnClicked rejects the form in that
        /// case. The constructor sets it to 0 once at least one row exists.
        /// </summary>
        private int current_provider = -1;
        /// <summary>
        /// Text of the last preset amount button tapped. SubmitBtnClicked strips "$" from it before
        /// parsing, and an empty value counts as a missing amount.
        /// </summary>
        private String amtVal = "";

        public MobileTopUpPhone()
        {

            // Created before the connectivity check below, so this list exists even when the
            // constructor returns early.
            serviceProvidersList = new List<FeatureInfo>();
            InitializeComponent();
            Title = "Mobile Top Up";
           

            // Prefills from shared state, so a contact or number chosen earlier carries into this
            // page.
            phoneContact = HelperClasses.phoneContactItem;
            phoneNumbers = HelperClasses.contactPhoneNoSelected;

            // Fills the CarouselAds view through the helper imported with using static
            // HelperClasses.
            loadDataforCarousel(CarouselAds);

            // All four preset boxes start unselected, with black text on white. The click handlers
            // give the same colors to the boxes that are not picked.
            val1.TextColor = Color.FromHex("#000000");
            beforeVAT1.TextColor = Color.FromHex("#000000");
            val1Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val2.TextColor = Color.FromHex("#000000");
            beforeVAT2.TextColor = Color.FromHex("#000000");
            val2Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val3.TextColor = Color.FromHex("#000000");
            beforeVAT3.TextColor = Color.FromHex("#000000");
            val3Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val4.TextColor = Color.FromHex("#000000");
            beforeVAT4.TextColor = Color.FromHex("#000000");
            val4Background.BackgroundColor = Color.FromHex("#FFFFFF");

           
            // Preset values and their beforeVAT labels all use the platform's Small size for a
            // Button.
            val1.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            val2.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            val3.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            val4.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));

            beforeVAT1.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            beforeVAT2.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            beforeVAT3.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));
            beforeVAT4.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Button));


            // Box borders use the company-configured color string from
            // HelperClasses.companyDetails.
            val1Border.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBorderColor);
            val2Border.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBorderColor);
            val3Border.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBorderColor);
            val4Border.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBorderColor);
            

            // Without connectivity the constructor stops here. The picker stays empty, no provider
            // rows are built, and phoneNumberLines and providers remain null.
            if (CheckConnectivity(this) == false)
                return;

            int numberOfEntries = HelperClasses.allBalances.SavingsBalances.Count;
            FundsTransferFromList = new List<FundsTransferHelper>();

            int fi = -1;
            for (int i = 0; i < numberOfEntries; i++)
            {
                fi = -1;
                // A savings balance becomes a source account only if a login product's Product
                // starts with the balance's Product. FindIndex returns the first such prefix
                // match, or -1 if there is none.
                fi = HelperClasses.loginResults.Products.FindIndex(y => y.Product.StartsWith(HelperClasses.allBalances.SavingsBalances[i].Product));
                if (fi > -1)
                {
                    if (HelperClasses.loginResults.Products[fi].TransferFundsSourceProduct == true)
                    {
                        // item_no keeps the balance's index in SavingsBalances. Only accepted
                        // balances reach this list and the picker, so those two stay aligned with
                        // each other but not with SavingsBalances.
                        FundsTransferHelper item = new FundsTransferHelper { item_no = i, Product = HelperClasses.allBalances.SavingsBalances[i].Product, ProductFullName = HelperClasses.allBalances.SavingsBalances[i].ProductFullName, SubAccount = HelperClasses.allBalances.SavingsBalances[i].SubAccount };
                        FundsTransferFromList.Add(item);
                        // The picker label is the trimmed full product name, then " - ", then the
                        // formatted balance.
                        depositAcPicker.Items.Add(HelperClasses.allBalances.SavingsBalances[i].ProductFullName.Trim() + " - " + HelperClasses.allBalances.SavingsBalances[i].formattedBalance);
                    }
                }
            }
            // Preselects the first source account.
            depositAcPicker.SelectedIndex = 0;




            //Load the mobile top up service providers
            for (int i = 0; i < HelperClasses.loginResults.Features.Count; i++)
            {
                // A feature is kept only when CompareTo reports its name equal to one of the two
                // top-up names. Their order in Features decides the row order.
                if ((HelperClasses.loginResults.Features[i].FeatureName.CompareTo("DigicelMobileTopUp") == 0) || (HelperClasses.loginResults.Features[i].FeatureName.CompareTo("BmobileMobileTopUp") == 0))
                {
                    serviceProvidersList.Add(HelperClasses.loginResults.Features[i]);
                }
            }

            //Add the service provider options
            if (serviceProvidersList.Count > 0)
            {
                // Three star-sized columns in the ratio 40:45:15 hold the logo, the phone entry
                // with its contact icon, and the contact photo.
                MyGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                MyGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45, GridUnitType.Star) });
                MyGrid1.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });

                int i = 0;
                for (i = 0; i < serviceProvidersList.Count; i++)
                {
                    // One fixed row of 60 units per provider, matching the 60 HeightRequest of the
                    // stack layouts AddServiceProvider puts in each cell.
                    MyGrid1.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) });
                }

                phoneNumberLines = new List<Entry>();
                openPhoneBookList = new List<Image>();
                defaultUserList = new List<Image>();
                companyLogoList = new List<Image>();

                // Reset to -1 so the first AddServiceProvider call builds index 0.
                cnt = -1;
                providers = new List<SProviders> { };

                // posInList mirrors the index in providers, because j grows only when a provider
                // is added.
                int j = -1;

                for (i = 0; i < serviceProvidersList.Count; i++)
                {
                    if (serviceProvidersList[i].FeatureName.CompareTo("DigicelMobileTopUp") == 0)
                    {
                        j++;
                        SProviders p = new SProviders {name = "Digicel", imgName="digicel_64.png", Info=serviceProvidersList[i], posInList=j };
                        providers.Add(p);
                        // The loop index i is passed as the grid row. Every feature in
                        // serviceProvidersList matches one branch, so i and j stay equal.
                        AddServiceProvider(p.imgName, i);
                    }

                    if (serviceProvidersList[i].FeatureName.CompareTo("BmobileMobileTopUp") == 0)
                    {
                        j++;
                        SProviders p = new SProviders { name = "Bmobile", imgName = "bmobile_64.png", Info = serviceProvidersList[i], posInList = j };
                        providers.Add(p);
                        AddServiceProvider(p.imgName, i);
                    }
                }

                // Shows only row 0's entry and icons and makes it the current provider. Every
                // other row is hidden and its entry blanked.
                for (i = 0; i <= cnt; i++)
                {
                    if (i != 0)
                    {
                        phoneNumberLines[i].IsVisible = false;
                        openPhoneBookList[i].IsVisible = false;
                        defaultUserList[i].IsVisible = false;
                        phoneNumberLines[i].Text = "";
                    }
                    else
                    {
                        current_provider = 0;

                        // The width comes from the application's main page at construction time.
                        // Pages 350 units wide or narrower get the Medium entry size here.
                        double w = Application.Current.MainPage.Width;
                        if (w <= 350)
                        {
                            phoneNumberLines[0].FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry));
                        }

                        phoneNumberLines[0].Text = phoneNumbers ?? "(868) 111-1111"; // the member's own number from "Top Up My Phone"
                        // MaxLength 15 leaves room for the 14-character masked form "(XXX)
                        // XXX-XXXX".
                        phoneNumberLines[0].MaxLength = 15;

                        phoneNumberLines[0].IsVisible = true;
                        openPhoneBookList[0].IsVisible = true;
                        defaultUserList[0].IsVisible = true;
          
                    }
                }
            }

        }

        /// <summary>
        /// Removes focus from the account picker, the only control this method touches.
        /// </summary>
        public void UnFocusFormDets()
        {
            depositAcPicker.Unfocus();
        }

        /// <summary>
        /// Checks Storage permission, then Contacts permission, requesting each one only if it is
        /// not already granted. Only then does it start an Android pick for a phone contact through
        /// the INative dependency service. Uri is set only when the picker returns a non-empty
        /// string. If a permission is not granted, it shows an alert and returns an empty
        /// ContactInfo, so callers test Uri first.
        /// </summary>
        private async Task<ContactInfo> GetContact()
        {
            // Check Permissions First
            Permission CurrentPermission = Permission.Storage;
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
            if (status != PermissionStatus.Granted)
            {
                // The status returned by CheckPermissions replaces the checked one, so the test
                // below uses that result.
                status = await CheckPermissions(CurrentPermission);
            }

            if (status == PermissionStatus.Granted)
            {
                CurrentPermission = Permission.Contacts;
                status = await CrossPermissions.Current.CheckPermissionStatusAsync(CurrentPermission);
                if (status != PermissionStatus.Granted)
                {
                    status = await CheckPermissions(CurrentPermission);
                }

                if (status == PermissionStatus.Granted)
                {
                    // Picks from the contacts content URI, narrowed by SetType to phone entries.
                    // The intent and request code 101 go to the native service, which returns the
                    // choice as a URI string.
                    Intent intent = new Intent(Intent.ActionPick, Android.Provider.ContactsContract.Contacts.ContentUri);
                    intent.SetType(ContactsContract.CommonDataKinds.Phone.ContentType);
                    var service = DependencyService.Get<INative>();
                    ContactInfo contact = new ContactInfo();
                    string responseCont = await service.GetContact(intent, 101);
                    if (responseCont != null && !responseCont.Equals(""))
                    {
                        contact.Uri = responseCont;
                    }
                    return contact;
                }
                else
                {
                    await DisplayAlert(this.Title, "Unable to open address book!", "OK");
                }
            }
            else
            {
                await DisplayAlert(this.Title, "Unable to open address book!", "OK");
            }
            return new ContactInfo();
        }


        // Opens the web page of the tapped advertisement.
        void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            Image senderView = (Image)sender;
            // The target address comes from the tapped image's ClassId. The Uri constructor throws
            // if that value is not a valid absolute URI.
            string bet_site = senderView.ClassId;
            Device.OpenUri(new Uri(bet_site));
        }

        // This method constructs the Display view containing image, entries and default image and a pair of icons to open address book.
        public void AddServiceProvider(string imgName, int pos)
        {
            // Incrementing first makes cnt the index of the row being built. Every list add below
            // lands at that index, and the AutomationIds carry it so the tap handlers can recover
            // the row.
            cnt++;

            // Image
            var imgStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest=60, Padding=5};
            // The logo's AutomationId is just the row index, such as "1". The logo tap handler
            // parses it back with int.Parse.
            var img = new Image { Source = imgName, HeightRequest = 100, WidthRequest=100, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Start, AutomationId = cnt.ToString() };
            companyLogoList.Add(img);

            // Entry
            var entry = new Entry { Keyboard = Keyboard.Telephone, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, TextColor = Color.FromHex("#FFFFFF"), IsVisible = false, AutomationId = cnt.ToString() + "Entry", BackgroundColor = Color.Transparent };

            entry.FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry));

            // The mask formats typed digits as "(XXX) XXX-XXXX". SubmitBtnClicked later keeps only
            // the digits of this text.
            entry.Behaviors.Add(new MaskedBehavior
            {
                Mask = "(XXX) XXX-XXXX"
            });
            entry.Text = "(868) 111-1111";
            // The default text is 14 characters long, so position 14 puts the cursor after its
            // last character.
            entry.CursorPosition = 14;
            phoneNumberLines.Add(entry);

            // Default Image
            var defaultImage = new Image();
            defaultImage.IsVisible = false;
            defaultImage.HorizontalOptions = LayoutOptions.Center;
            defaultImage.VerticalOptions = LayoutOptions.Start;
            defaultImage.HeightRequest = 40;
            defaultImage.WidthRequest = 40;
            // The contact tap handler strips the "Line" suffix before parsing, so "2Line" gives
            // row 2.
            defaultImage.AutomationId = cnt.ToString() + "Line";
            defaultImage.Source = ImageSource.FromFile("default_user_128.png");
            defaultUserList.Add(defaultImage);

            // Add Contacts
            var addContactImage = new Image
            {
                Source = "add_contacts.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                AutomationId = cnt.ToString() + "Line"
            };
            openPhoneBookList.Add(addContactImage);

            var tapGestureRecognizer = new TapGestureRecognizer();
            // This handler is shared by the row's contact icon and contact photo. After a pick, it
            // loads the contact's photo into every row's photo image, or the default image when
            // PhotoUri is null. It then writes the contact's formatted number into every entry and
            // into phoneNumbers and HelperClasses.contactPhoneNoSelected.
            tapGestureRecognizer.Tapped += async (s, e) =>
            {
                // Ignores taps while an earlier pick is still running.
                if (busy)
                    return;
                busy = true;
                Image imageSender = (Image)s;
                string autoId = imageSender.AutomationId.ToString();
                autoId = autoId.Replace("Line", "");
                int loc = int.Parse(autoId);
                phoneLoc = loc;
                var service = DependencyService.Get<INative>();
                ContactInfo ContactUri = await GetContact();
                // Nothing changes when permission was refused or the picker returned no URI.
                if (ContactUri.Uri != null && !ContactUri.Uri.Equals(""))
                {
                    Contact selectedContact = service.UritoContact(ContactUri.Uri);
                    if (selectedContact.PhotoUri == null)
                    {
                        for (int i = 0; i < serviceProvidersList.Count; i++)
                            defaultUserList[i].Source = ImageSource.FromFile("default_user_128.png");
                    }
                    else
                    {
                        // The photo bytes are read once. Each row's ImageSource gets a factory
                        // that wraps the same array in a new MemoryStream whenever the image
                        // loads.
                        byte[] imageAsBytes = service.getBytesFromUri(Android.Net.Uri.Parse(selectedContact.PhotoUri));
                        for(int i=0;i<serviceProvidersList.Count;i++)
                            defaultUserList[i].Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageAsBytes));
                    }
                    // Keeps the picked contact on the page, replacing the one seeded from
                    // HelperClasses.
                    phoneContact = selectedContact;

                    // Must do for all Entries so that a previously selected phone number is replaced
                    for (int i = 0; i < serviceProvidersList.Count; i++)
                    {
                        phoneNumberLines[i].Text = selectedContact.FormattedPhoneNumber;
                        string phoneNo = selectedContact.FormattedPhoneNumber;
                        HelperClasses.contactPhoneNoSelected = phoneNo;
                        phoneNumbers = phoneNo;
                    }


                }
                busy = false;
            };

            // Both images get the same recognizer, so tapping either one opens the address book
            // for this row.
            defaultUserList[cnt].GestureRecognizers.Add(tapGestureRecognizer);
            openPhoneBookList[cnt].GestureRecognizers.Add(tapGestureRecognizer);

            // Company Logo Tapped Listener
            var tapGestureRecognizer1 = new TapGestureRecognizer();
            // Makes the tapped row current. It hides and blanks every other row's entry and icons,
            // resets the tapped row's entry to the default text, and shows it. Switching rows
            // therefore discards any number already typed or picked.
            tapGestureRecognizer1.Tapped += (s, e) =>
            {
                Image senderView = (Image)s;
                int i = (int.Parse(senderView.AutomationId.ToString()));

                for (int j = 0; j <= cnt; j++)
                {
                    if (j != i)
                    {
                        phoneNumberLines[j].IsVisible = false;
                        openPhoneBookList[j].IsVisible = false;
                        defaultUserList[j].IsVisible = false;
                        phoneNumberLines[j].Text = "";
                    }
                    else
                    {
                        current_provider = i;

                        phoneNumberLines[i].Text = "(868) 111-1111";
                        phoneNumberLines[i].MaxLength = 15;

                        phoneNumberLines[i].IsVisible = true;
                        openPhoneBookList[i].IsVisible = true;
                        defaultUserList[i].IsVisible = true;

                        phoneNumberLines[i].FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Entry));
                    }
                }
            };
            companyLogoList[cnt].GestureRecognizers.Add(tapGestureRecognizer1);
            // Each control is added to the same cell as an empty padded StackLayout, so it sits
            // over that layout rather than inside it.
            MyGrid1.Children.Add(imgStackLayout, 0, pos);
            MyGrid1.Children.Add(companyLogoList[cnt], 0, pos);

            // Entry and Add Contact
            var formStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 60, Padding = 5 };
            MyGrid1.Children.Add(formStackLayout, 1, pos);
            MyGrid1.Children.Add(phoneNumberLines[cnt], 1, pos);
            // The contact icon shares column 1 with the entry, and its End alignment places it at
            // the right edge of the cell.
            MyGrid1.Children.Add(openPhoneBookList[cnt], 1, pos);

            // Default Image
            var imageStackLayout = new StackLayout { Orientation = StackOrientation.Horizontal, HeightRequest = 60, Padding = 5 };
            MyGrid1.Children.Add(imageStackLayout, 2, pos);
            MyGrid1.Children.Add(defaultUserList[cnt], 2, pos);
        }


        /// <summary>
        /// Selects preset amount 1. It sets predetermined_val so the next amount text change keeps
        /// the highlight, and stores the button text in amtVal. Box 1 gets the company box colors
        /// and boxes 2 to 4 go back to black on white.
        /// </summary>
        private void OnVal1Clicked(object sender, EventArgs e)
        {
            predetermined_val = true;

            amtVal = val1.Text;

            val1.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            beforeVAT1.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            val1Background.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            val2.TextColor = Color.FromHex("#000000");
            beforeVAT2.TextColor = Color.FromHex("#000000");
            val2Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val3.TextColor = Color.FromHex("#000000");
            beforeVAT3.TextColor = Color.FromHex("#000000");
            val3Background.BackgroundColor = Color.FromHex("#FFFFFF");

            beforeVAT4.TextColor = Color.FromHex("#000000");
            val4.TextColor = Color.FromHex("#000000");
            val4Background.BackgroundColor = Color.FromHex("#FFFFFF");
        }
        /// <summary>
        /// Same pattern as OnVal1Clicked, but box 2 is highlighted and the others reset.
        /// </summary>
        private void OnVal2Clicked(object sender, EventArgs e)
        {
            predetermined_val = true;

            amtVal = val2.Text;

            val2.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            beforeVAT2.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            val2Background.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            val1.TextColor = Color.FromHex("#000000");
            beforeVAT1.TextColor = Color.FromHex("#000000");
            val1Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val3.TextColor = Color.FromHex("#000000");
            beforeVAT3.TextColor = Color.FromHex("#000000");
            val3Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val4.TextColor = Color.FromHex("#000000");
            beforeVAT4.TextColor = Color.FromHex("#000000");
            val4Background.BackgroundColor = Color.FromHex("#FFFFFF");
        }
        /// <summary>
        /// Same pattern as OnVal1Clicked, but box 3 is highlighted and the others reset.
        /// </summary>
        private void OnVal3Clicked(object sender, EventArgs e)
        {
            predetermined_val = true;

            amtVal = val3.Text;

            val3.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            beforeVAT3.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            val3Background.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            val1.TextColor = Color.FromHex("#000000");
            beforeVAT1.TextColor = Color.FromHex("#000000");
            val1Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val2.TextColor = Color.FromHex("#000000");
            beforeVAT2.TextColor = Color.FromHex("#000000");
            val2Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val4.TextColor = Color.FromHex("#000000");
            beforeVAT4.TextColor = Color.FromHex("#000000");
            val4Background.BackgroundColor = Color.FromHex("#FFFFFF");
        }
        /// <summary>
        /// Same pattern as OnVal1Clicked, but box 4 is highlighted and the others reset.
        /// </summary>
        private void OnVal4Clicked(object sender, EventArgs e)
        {
            predetermined_val = true;

            amtVal = val4.Text;

            val4.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            beforeVAT4.TextColor = Color.FromHex(HelperClasses.companyDetails.BoxTextColor);
            val4Background.BackgroundColor = Color.FromHex(HelperClasses.companyDetails.BoxBackgroundColor);

            val1.TextColor = Color.FromHex("#000000");
            beforeVAT1.TextColor = Color.FromHex("#000000");
            val1Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val2.TextColor = Color.FromHex("#000000");
            beforeVAT2.TextColor = Color.FromHex("#000000");
            val2Background.BackgroundColor = Color.FromHex("#FFFFFF");

            val3.TextColor = Color.FromHex("#000000");
            beforeVAT3.TextColor = Color.FromHex("#000000");
            val3Background.BackgroundColor = Color.FromHex("#FFFFFF");
        }

        /// <summary>
        /// If a text change did not follow a preset tap, every preset box's background goes back to
        /// white. In either case the flag is then cleared, so only the first change after a preset
        /// tap is exempt. Text colors and amtVal are left as they are.
        /// </summary>
        private void OnAmtEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!predetermined_val)
            {
                val1Background.BackgroundColor = Color.FromHex("#FFFFFF");
                val2Background.BackgroundColor = Color.FromHex("#FFFFFF");
                val3Background.BackgroundColor = Color.FromHex("#FFFFFF");
                val4Background.BackgroundColor = Color.FromHex("#FFFFFF");
            }
            predetermined_val = false;
        }



        /// <summary>
        /// Validates the account, amount, provider and phone number in that order. Failures are
        /// counted in formErr rather than stopping at the first, so several alerts can come from
        /// one tap. A top-up is built only when formErr stays 0, and IsBusy blocks reentry while
        /// the body runs.
        /// </summary>
        private void SubmitBtnClicked(object sender, EventArgs e)
        {
            if (CheckConnectivity(this) == false)
                return;

            if (IsBusy)
                return;
            IsBusy = true;

            int formErr = 0;
            String amtStr = "";
            Double amt = 0;

            int fromPos = 0;

            String Dest = "";

            // The "$" is removed before parsing, so "$25.00" becomes "25.00", which parses to
            // 25.0. An empty amtVal means no preset was chosen since the page opened or was
            // cleared.
            amtStr = amtVal.Replace("$", "");

            // fromPos indexes FundsTransferFromList directly, because the picker items were added
            // in the same order.
            fromPos = depositAcPicker.SelectedIndex;
            if (fromPos < 0)
            {
                ++formErr;
                DisplayAlert(this.Title, "Please select an account to pay from.", "OK");
            }

            // Validate Fields First


            //Value Charged out 
            if (amtStr.Length == 0)
            {
                ++formErr;
                amtErrorMsg.IsVisible = true;
            }
            else
            {
                amtErrorMsg.IsVisible = false;
                amt = Double.Parse(amtStr);
            }

            //Validate Service Provider
            if (current_provider == -1)
            {
                ++formErr;
                DisplayAlert(this.Title, "Please select a service provider. Eg. Digicel", "OK");
            }
            else
            {
                // Valid phoneNo?
                Dest = phoneNumberLines[current_provider].Text;
                // Only the current row's entry is read. The logo handler has blanked the other
                // rows.
                if (Dest == null || Dest == "")
                {
                    ++formErr;
                    DisplayAlert(this.Title, "Enter your phone number", "OK");
                }
                else
                {
                    // Get Rid of everything but PhoneNo :-)
                    Dest = Dest.Trim();
                    // Keeps only the digits, so "(868) 555-0100" becomes "8685550100". That has 10
                    // digits and passes, while any other digit count is rejected.
                    Dest = new string(Dest.Where(char.IsDigit).ToArray());
                    if (Dest.Length != 10)
                    {
                        ++formErr;
                        DisplayAlert(this.Title, "Enter a valid phone number. Eg. (868) 555-0100", "OK");
                    }
                    else
                    {
                        // A ten-digit string always fits in Int64, so this conversion cannot
                        // overflow.
                        Int64 PhoneLng = Convert.ToInt64(new string(Dest.Where(char.IsDigit).ToArray()));

                        // Reject the unchanged default number
                        if (PhoneLng == 8681111111)
                        {
                            ++formErr;
                            DisplayAlert(this.Title, "Enter a valid phone number. Eg. (868) 555-0100", "OK");
                        }
                    }
                }
            }



            if (formErr == 0)
            {
                // Dest already holds only digits here, so this yields the same number checked
                // above.
                Int64 TargetMSISDN = Convert.ToInt64(new string(Dest.Where(char.IsDigit).ToArray()));
               
                email_confirmation = 1;

                double CUFee = 0.0;
                double GCT = 0.0;
                double TotalChargeForTopUp = 0.00;

                // Digicel
                if (providers[current_provider].Info.FeatureName.CompareTo("DigicelMobileTopUp") == 0)
                {
                    // Only the first top-up feature name reaches this branch. For any other
                    // provider, formErr is 0 but nothing is built or shown.
                    CUFee = providers[current_provider].Info.Local_CUFee;
                    // The amount is multiplied by 1.125 and rounded to cents, with halves rounded
                    // away from zero, so 10 becomes 11.25 and 20 becomes 22.50. This value
                    // replaces amt, and the fee is added for the total, so 22.50 with a fee of
                    // 1.00 gives 23.50.
                    GCT = Math.Round(amt * 1.125, 2, MidpointRounding.AwayFromZero); 
                    amt = GCT; // This is the amount that will be charged out for digicel
                    TotalChargeForTopUp = GCT + CUFee;
                    // The top-up carries the digits as a number, the scaled amount, the fee, and
                    // the account's SubAccount and Product taken from the picker's position.
                    HelperClasses.TopUpItem = new TopUp { TargetMSISDN = TargetMSISDN, Amount = amt, SubAccount = FundsTransferFromList[fromPos].SubAccount, Product = FundsTransferFromList[fromPos].Product, Fee = CUFee};

                    // Init formattedMobileTopUpInfo
                    HelperClasses.formattedMobileTopUpInfo = null;
                    // Display strings use US-culture currency, so 22.5 shows as "$22.50".
                    // fmtdPhoneNo holds the ten digits without the mask.
                    HelperClasses.formattedMobileTopUpInfo = new FormattedMobileTopUpInfo { fmtdPhoneNo = Dest, fmtdAmt = amt.ToString("C", new System.Globalization.CultureInfo("en-US")), fmtedEmail = email_confirmation, fmtedPaymentAc = FundsTransferFromList[fromPos].ProductFullName, fees = CUFee.ToString("C", new System.Globalization.CultureInfo("en-US")), frmtedTotalCharges = TotalChargeForTopUp.ToString("C", new System.Globalization.CultureInfo("en-US")) };

                    // Show the Confirmation Popup
                    ConfirmTopUp page = new ConfirmTopUp(this);  //this = Previous Popup Currently existing
                    // The popup is pushed through the Rg.Plugins.Popup navigation service without
                    // awaiting, so this method returns while the popup opens.
                    Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(page);
                }

            }
            IsBusy = false;
        }


        // This is called when we return from the Success Operation of Paying for the Mobile Top Up
        public void ClearTopUpPhoneForm()
        {
            // Clearing amtVal makes the next submit report a missing amount until a preset is
            // tapped again.
            amtVal = "";

            // Returns the picker to the first source account.
            depositAcPicker.SelectedIndex = 0;

            // Reset Amount
            val1Background.BackgroundColor = Color.FromHex("#FFFFFF");
            val3Background.BackgroundColor = Color.FromHex("#FFFFFF");
            val2Background.BackgroundColor = Color.FromHex("#FFFFFF");
            val4Background.BackgroundColor = Color.FromHex("#FFFFFF");

            // Only row 0 is reset, whatever current_provider is. The other rows keep their text
            // and visibility.
            phoneNumberLines[0].Text = "(868) 111-1111";
            phoneNumberLines[0].MaxLength = 15;
            defaultUserList[0].Source = ImageSource.FromFile("default_user_128.png");
        }



        /// <summary>
        /// Opens the account picker from its arrow image, with IsBusy held only around the Focus
        /// call.
        /// </summary>
        private void TappedDownArrowDepositAc(object sender, EventArgs e)
        {
            if (IsBusy)
                return;
            IsBusy = true;

            depositAcPicker.Focus();

            IsBusy = false;
        }

        /// <summary>
        /// Any property change on the picker, such as focus or selection, hides the soft keyboard
        /// through the IKeyboardHelper dependency service.
        /// </summary>
        private void DepositAcPicker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var service = DependencyService.Get<IKeyboardHelper>();
            service.HideKeyboard();
        }
    }

}
