/*
 * Slides the login frame up when an entry gains focus, so the field lands in the upper half of the
 * page, and slides it back on unfocus. The constructor wires entries on this page and its child
 * views to shared handlers; each focus handler compares a reference point below the field with the
 * page's vertical midpoint. Completed on the username and new-password entries moves focus to the
 * following field.
 */
using MobileBanking.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage
    {
        #region Constants

        /// <summary>
        /// Shared by every slide so all moves look alike; the duration is in milliseconds, as
        /// TranslateTo expects.
        /// </summary>
        private static readonly Easing SlideEasing = Easing.SinInOut;
        private const int AnimationDuration = 300;

        #endregion Constants

        #region Constructor

        public LoginPage()
        {
            InitializeComponent();

            UsernameEntry.Completed += UsernameEntry_Completed;

            UsernameEntry.Focused += UsernamePasswordEntry_Focused;
            UsernameEntry.Unfocused += ResetLoginFrame;
            PasswordEntry.Focused += UsernamePasswordEntry_Focused;
            PasswordEntry.Unfocused += ResetLoginFrame;

            SecurityQuestionAnswerView.SecurityAnswerEntry.Focused += SingleEntry_Focused;
            SecurityQuestionAnswerView.SecurityAnswerEntry.Unfocused += ResetLoginFrame;

            MultiFactorAuthEnterCodeView.AuthCodeEntry.Focused += SingleEntry_Focused;
            MultiFactorAuthEnterCodeView.AuthCodeEntry.Unfocused += ResetLoginFrame;

            AddNewAuthFactorView.NewAuthFactorEntry.Focused += SingleEntry_Focused;
            AddNewAuthFactorView.NewAuthFactorEntry.Unfocused += ResetLoginFrame;

            ResetPasswordView.NewPasswordEntry.Completed += NewPasswordEntry_Completed;
            ResetPasswordView.NewPasswordEntry.Focused += NewPasswordEntry_Focused;
            ResetPasswordView.NewPasswordEntry.Unfocused += ResetLoginFrame;
            ResetPasswordView.NewPasswordRepeatEntry.Focused += NewPasswordEntry_Focused;
            ResetPasswordView.NewPasswordRepeatEntry.Unfocused += ResetLoginFrame;
        }

        #endregion Constructor

        #region Methods

        private void UsernamePasswordEntry_Focused(object sender, FocusEventArgs e)
        {
            // Measures from the entry's third ancestor, which must be a VisualElement or the cast
            // throws. Example: page height 800, ancestor Y 380, entry height 40 gives 400 - (380 +
            // 80 + 52) = -112, so the frame rises 112.
            var verticalOffset = Application.Current.MainPage.Height / 2 -
                                 (((VisualElement)e.VisualElement.Parent.Parent.Parent).GetScreenCoordinates().Y + (e.VisualElement.Height * 2) + 52);

            // A zero or positive offset means the point is already above the midpoint, so the
            // frame is left where it is.
            if (verticalOffset < 0)
            {
                LoginFrame.TranslateTo(0, verticalOffset, AnimationDuration, SlideEasing);
            }
        }

        private void UsernameEntry_Completed(object sender, System.EventArgs e)
        {
            PasswordEntry.Focus();
        }

        private void SingleEntry_Focused(object sender, FocusEventArgs e)
        {
            // Uses the entry's own position plus one height and a 20 margin.
            var verticalOffset = Application.Current.MainPage.Height / 2 -
                                 (e.VisualElement.GetScreenCoordinates().Y + e.VisualElement.Height + 20);

            if (verticalOffset < 0)
            {
                LoginFrame.TranslateTo(0, verticalOffset, AnimationDuration, SlideEasing);
            }
        }

        private void NewPasswordEntry_Focused(object sender, FocusEventArgs e)
        {
            // Measures from the direct parent plus two entry heights.
            var verticalOffset = Application.Current.MainPage.Height / 2 -
                                 (((VisualElement)e.VisualElement.Parent).GetScreenCoordinates().Y + (e.VisualElement.Height * 2));

            if (verticalOffset < 0)
            {
                LoginFrame.TranslateTo(0, verticalOffset, AnimationDuration, SlideEasing);
            }
        }

        private void NewPasswordEntry_Completed(object sender, System.EventArgs e)
        {
            ResetPasswordView.NewPasswordRepeatEntry.Focus();
        }

        /// <summary>
        /// Every unfocus returns the frame to its resting offset of zero, whatever the focus
        /// handler moved it by.
        /// </summary>
        private void ResetLoginFrame(object sender, System.EventArgs e)
        {
            LoginFrame.TranslateTo(0, 0, AnimationDuration, SlideEasing);
        }

        #endregion Methods
    }
}
