/*
 * Drop-down list whose rows are MemberAccount items, each shown either as a bold member-name
 * header or as an account name with its available balance. Selection is filtered before it reaches
 * the base drop-down: only rows that have an account and differ from the current selection are
 * accepted, and other taps snap the list back.
 */
using MobileBanking.Models;
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public sealed class DropDownAccountListView : DropDownListView
    {
        public DropDownAccountListView() : base()
        {
            ListView.ItemTemplate = new DataTemplate(() => { return GenerateItem(); });
        }

        /// <summary>
        /// Assigned values are discarded; rows bind through the fixed paths set in GenerateItem.
        /// </summary>
        public override string ItemNameBindingPath { set => _ = value; }

        /// <summary>
        /// Example: tapping a member-name header row (HasAccount false) or the account already
        /// selected resets the list's SelectedItem to the current one instead of calling the base;
        /// a null selection is ignored.
        /// </summary>
        protected override void OnListViewItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var memberAccount = (MemberAccount)e.SelectedItem;
            if (memberAccount != null)
            {
                if (memberAccount.HasAccount && memberAccount != SelectedItem)
                {
                    base.OnListViewItemSelected(sender, e);
                }
                else
                {
                    ((ListView)sender).SelectedItem = SelectedItem;
                }
            }
        }

        /// <summary>
        /// Each row holds both parts and toggles them by HasMemberName and HasAccount, so one
        /// template serves header rows and account rows.
        /// </summary>
        public ViewCell GenerateItem()
        {
            var memberNameLabel = new Label
            {
                Margin = new Thickness(8, 0),
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 27.5,
                FontAttributes = FontAttributes.Bold,
            };
            memberNameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, nameof(MemberAccount.MemberName));
            memberNameLabel.SetBinding(IsVisibleProperty, nameof(MemberAccount.HasMemberName));

            var accountNameLabel = new Label
            {
                Margin = new Thickness(8, 0),
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 27.5,
            };
            accountNameLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Account.Name");

            var balanceLabel = new Label
            {
                Margin = new Thickness(8, 0),
                FontSize = 15,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 27.5,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                TextColor = Color.Green,
            };
            // The C format renders the balance as currency in the current culture.
            balanceLabel.SetBinding(Xamarin.Forms.Label.TextProperty, "Account.AvailableBalance",
                stringFormat: "{0:C}");

            var accountLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    accountNameLabel,
                    balanceLabel
                }
            };

            accountLayout.SetBinding(IsVisibleProperty, nameof(MemberAccount.HasAccount));

            var mainLayout = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    memberNameLabel,
                    accountLayout,
                    new BoxView
                    {
                        HeightRequest = 0.5,
                    }
                }
            };

            var cell = new ViewCell { View = mainLayout };
            return cell;
        }
    }
}
