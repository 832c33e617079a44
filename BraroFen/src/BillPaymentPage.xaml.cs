/*
 * Builds a three-column grid of bill-payee tiles for the logged-in member. A fixed "Manage Payee"
 * button comes first, followed by the member's saved payees matched against the companies in the
 * login results and sorted by name. Each tile stores its position in HelperClasses.billsPayeeList
 * as its AutomationId. The tap, click and long-press handlers parse that index back, set
 * HelperClasses.billPayeesItem, and then open the details page or a delete-confirmation popup. The
 * shared static lists are rebuilt on every PopulatePayees call, so a stored index only points to
 * the right payee until the next rebuild.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using XLabs.Forms.Behaviors;
using XLabs.Forms.Controls;
using PanCardView;
using XLabs.Forms;
using Rg.Plugins.Popup.Services;

namespace BraroFen
{
    public partial class BillPaymentPage : ContentPage
    {
        private ObservableCollection<HelperClasses.BillPayees> allPayees = new ObservableCollection<HelperClasses.BillPayees>();
        /// <summary>
        /// Companies matched to the member's saved payees, collected during PopulatePayees and then
        /// sorted by name before being appended after the placeholder.
        /// </summary>
        private List<HelperClasses.BillPayees> companyListSorted = new List<HelperClasses.BillPayees>();

        /// <summary>
        /// Resets the shared payee lists, then calls InitializeComponent before touching
        /// CarouselAds or gridLayout, because those named elements exist only once the XAML is
        /// loaded.
        /// </summary>
        public BillPaymentPage()
        {
            HelperClasses.billsPayeeList = new List<HelperClasses.BillPayees>();
            companyListSorted = new List<HelperClasses.BillPayees>();
            HelperClasses.userBillPayeeList = new List<MyBillPayees>();

			Title = "Bill Payment";
            InitializeComponent();
            HelperClasses.loadDataforCarousel(this.CarouselAds);
            this.PopulatePayees();
		}

        public void PopulatePayees()
        {
            // Removes the previous tiles so a rebuild does not draw new tiles over old ones.
            gridLayout.Children.Clear();
            Button holdButton = new Button();

            // Starts from empty lists so repeated calls do not duplicate payees or shift the tile
            // indexes.
            HelperClasses.billsPayeeList = new List<HelperClasses.BillPayees>();
            companyListSorted = new List<HelperClasses.BillPayees>();
            HelperClasses.userBillPayeeList = new List<MyBillPayees>();

            // Placeholder entry that is always added first, so it sits at index 0 and becomes the
            // top-left "Manage Payee" button.
            HelperClasses.BillPayees addPayee = new HelperClasses.BillPayees()
            {
                CompanyName = "Add Payee",
                CompanyId = "addPayee"
            };

            HelperClasses.billsPayeeList.Add(addPayee);
            // Waits for the database read to finish before any tiles are built.
            List<MyBillPayees> payees = App.BillPaymentDatabase.GetAllItemsAsync().Result;
            for (int i = 0; i < payees.Count; i++)
            {
                // Keeps only payees whose MemberAcNo equals the logged-in member id as a string.
                if (payees[i].MemberAcNo == HelperClasses.loggedInUserDetails.Memberid.ToString())
                {
                    // Adds every company whose CompanyId matches the payee. A payee with no
                    // matching company produces no tile, and a payee matching two companies is
                    // added twice.
                    for (int j = 0; j < HelperClasses.loginResults.BillCompanies.Count; j++)
                    {
                        if (HelperClasses.loginResults.BillCompanies[j].CompanyId == payees[i].CompanyID)
                        {
                            companyListSorted.Add(HelperClasses.loginResults.BillCompanies[j]);
                            // userBillPayeeList stays in database order while companyListSorted is
                            // sorted below, so positions in the two lists do not correspond.
                            HelperClasses.userBillPayeeList.Add(payees[i]);
                        }
                    }
                }
            }

            companyListSorted = companyListSorted.OrderBy(o => o.CompanyName).ToList();
            HelperClasses.billsPayeeList.AddRange(companyListSorted);
            var numberOfBtns = HelperClasses.billsPayeeList.Count;
            // Ceiling of count divided by three; count is at least 1 because of the placeholder.
            // For example, 7 entries give (6/3)+1 = 3 rows, and 3 entries give (2/3)+1 = 1 row.
            var rows = (((numberOfBtns - 1) / 3) + 1);

            gridLayout.ColumnDefinitions.Add(new ColumnDefinition());
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition());
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition());

            for (var r = 0; r < rows; r++)
            {
                gridLayout.RowDefinitions.Add(new RowDefinition());
                gridLayout.RowDefinitions[r].Height = new GridLength(85);
            }

            // The counter starts at -1 and is incremented before use, so the first tile reads
            // index 0 and each tile's counter value equals its list index.
            int ctr = -1;
            for (var row = 0; row < rows; row++)
            {
                for (var column = 0; column < 3; ++column)
                {
                    ctr++;
                    if (ctr >= HelperClasses.billsPayeeList.Count)
                    {
                        // Leaves only the column loop, so the last row may be partly filled; later
                        // rows find the list already exhausted.
                        break;
                    }
                    var x = HelperClasses.billsPayeeList[ctr];

                    // The placeholder is recognised by its CompanyId rather than by its position.
                    if (HelperClasses.billsPayeeList[ctr].CompanyId.CompareTo("addPayee") == 0)
                    {
                        holdButton = new Button()
                        {
                            Text = "Manage Payee",
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.Center,
                            TextColor = Color.FromHex(HelperClasses.companyDetails.ButtonBackgroundColor),
                            FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                            BackgroundColor = Color.FromHex("#FFFFFF"),
                            Image = "plus_symbol_24.png",
                            BorderColor = Color.FromHex(HelperClasses.companyDetails.ButtonBackgroundColor),
                            HeightRequest = 60,
                            WidthRequest = 100,
                            BorderWidth = 2,
                            CornerRadius = 20,
                            AutomationId = "addPayeeBtn"
                        };

                        // Places the plus image above the text with no spacing.
                        holdButton.ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Top, 0);
                        holdButton.Clicked += OnAddPayeeBtnClicked;
                        gridLayout.Children.Add(holdButton, column, row);
                    }
                    else
                    {
                        // Payees with an image get a tappable image tile; all others get a text
                        // button.
                        if (HelperClasses.billsPayeeList[ctr].Image != null)
                        {
                            // The image's AutomationId carries the list index that the tap handler
                            // parses back.
                            var imageHolder = new Image
                            {
                                Source = HelperClasses.billsPayeeList[ctr].Image,
                                MinimumHeightRequest = 100,
                                MinimumWidthRequest = 80,
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.Center,
                                AutomationId = ctr.ToString()
                            };

                            var longPress = new BraroFen.Effects.LongPressedEffect();
                            imageHolder.Effects.Add(longPress);

                            var tapImageGestureRecognizer = new TapGestureRecognizer();
                            // Recovers the index from the tapped image, records the selected
                            // payee, and opens the details page.
                            tapImageGestureRecognizer.Tapped += (s, e) => {
                                Image imageSender = (Image)s;
                                int loc = int.Parse(imageSender.AutomationId.ToString());
                                HelperClasses.billPayeesItem = HelperClasses.billsPayeeList[loc];
                                HelperClasses.SetCurrentPage(new BillPaymentDetails(), false);
                            };
                            imageHolder.GestureRecognizers.Add(tapImageGestureRecognizer);
                            gridLayout.Children.Add(imageHolder, column, row);
                        }
                        else
                        {
                            string myButtonTitle = "";
                            // A non-empty ButtonTitle is preferred over CompanyName. Either text
                            // over 19 characters is cut to 17 and given "..", so a 25-character
                            // name becomes 17 characters plus "..", 19 in all.
                            if (HelperClasses.billsPayeeList[ctr].ButtonTitle.Length > 0)
                            {
                                myButtonTitle = HelperClasses.billsPayeeList[ctr].ButtonTitle;
                                if (myButtonTitle.Length > 19)
                                {
                                    myButtonTitle = myButtonTitle.Substring(0, 17);
                                    myButtonTitle = myButtonTitle + "..";
                                }
                            }
                            else
                            {
                                myButtonTitle = HelperClasses.billsPayeeList[ctr].CompanyName;
                                if (myButtonTitle.Length > 19)
                                {
                                    myButtonTitle = myButtonTitle.Substring(0, 17);
                                    myButtonTitle = myButtonTitle + "..";
                                }
                            }
                            // The shortened title is passed through FormatBillPayeeName before
                            // display, and the AutomationId holds the list index for the click
                            // handler.
                            var btnHolder = new Button
                            {
                                Text = HelperClasses.FormatBillPayeeName(myButtonTitle),
                                VerticalOptions = LayoutOptions.CenterAndExpand,
                                HorizontalOptions = LayoutOptions.Center,
                                TextColor = Color.FromHex("#FFFFFF"),
                                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Button)),
                                BackgroundColor = Color.FromHex("#0060BF"),
                                BorderColor = Color.FromHex("#999999"),
                                HeightRequest = 60,
                                WidthRequest = 100,
                                BorderWidth = 2,
                                CornerRadius = 20,
                                AutomationId = ctr.ToString()
                            };

                            holdButton = btnHolder;

                            // Adds the long-press effect so the button reacts to a long press as
                            // well as to a click.
                            var longPress = new BraroFen.Effects.LongPressedEffect();
                            holdButton.Effects.Add(longPress);
                            holdButton.Clicked += OnSelectedPayeeBtnClicked;
                            gridLayout.Children.Add(holdButton, column, row);
                        }
                    }
                }
            }
        }

        void GesturesContentView_GestureRecognized(object sender, GestureResult e)
        {
            switch (e.GestureType)
            {
                case GestureType.DoubleTap:
                    break;
                case GestureType.LongPress:
                    break;
                case GestureType.SingleTap:
                    break;
            }
        }

        /// <summary>
        /// Static, so it can be called with only the tile's AutomationId. It opens the delete
        /// confirmation only when no popup is showing, which keeps repeated long presses from
        /// stacking popups.
        /// </summary>
        public static async void BillPayeeBtnLongPressed(string automationId)
        {
            if (PopupNavigation.Instance.PopupStack.Count == 0)
            {
                HelperClasses.billPayeesItem = null;
                String id = automationId;
                int loc = int.Parse(id);
                // The AutomationId is parsed as an index into billsPayeeList, so it must come from
                // the current grid.
                HelperClasses.billPayeesItem = HelperClasses.billsPayeeList[loc];

                DeletePayeeConfirmationPage deletePayeeConfirmationPage = new DeletePayeeConfirmationPage();
                await PopupNavigation.Instance.PushAsync(deletePayeeConfirmationPage);
            }
        }

        /// <summary>
        /// Opens the URL held in the tapped image's ClassId. IsBusy ignores further taps until the
        /// call returns.
        /// </summary>
        private void OnTapGestureRecognizerTapped(object sender, EventArgs args)
        {
            if (IsBusy) return;
            IsBusy = true;

            Image holder = (Image)sender;
            String url = holder.ClassId;
            Device.OpenUri(new Uri(url));

            IsBusy = false;
        }

        /// <summary>
        /// Same path as the image tap lambda, but it awaits the page change.
        /// </summary>
        private async void OnImageTapped(object s, EventArgs e)
        {
            Image imageSender = (Image)s;
            int loc = int.Parse(imageSender.AutomationId.ToString());
            HelperClasses.billPayeesItem = HelperClasses.billsPayeeList[loc];
            await HelperClasses.SetCurrentPage(new BillPaymentDetails(), false);
        }

        /// <summary>
        /// IsBusy is set before navigation and cleared only after the awaited page change, so
        /// clicks arriving during navigation are ignored.
        /// </summary>
        private async void OnSelectedPayeeBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            Xamarin.Forms.Button holder = sender as Xamarin.Forms.Button;
            Xamarin.Forms.Element currentTapped = holder.Parent;
            String id = holder.AutomationId.ToString();
            // The selection is cleared first, then replaced with the payee at the button's list
            // index.
            HelperClasses.billPayeesItem = null;
            int loc = int.Parse(id);
            HelperClasses.billPayeesItem = HelperClasses.billsPayeeList[loc];
            await HelperClasses.SetCurrentPage(new BillPaymentDetails(), false);

            IsBusy = false;
        }

        /// <summary>
        /// Clears the selected payee so the manage page opens with no payee selected, guarded by
        /// IsBusy like the payee buttons.
        /// </summary>
        private async void OnAddPayeeBtnClicked(object sender, EventArgs e)
        {
            if (IsBusy) return;
            IsBusy = true;

            HelperClasses.billPayeesItem = null;
            await HelperClasses.SetCurrentPage(new ManagePayeePage(), false);

            IsBusy = false;
        }
    }
}
