using System;
using FFImageLoading.Svg.Forms;
using MobileBanking.Extensions;
using HomeBanking.Api.Models.Client;
using HomeBanking.Api.Models.Client.Security;
using Xamarin.Forms;

namespace MobileBanking.Models
{
    /// <summary>
    /// Represents single entry in the <see cref="AuthenticationFactor"/>
    /// </summary>
    public class ObservableAuthFactor
    {
        // Constants associated with display
        private const int FontSize = 16;
        /// <summary>
        /// Security questions come from the parameterless constructor and take this fixed priority
        /// instead of one from an AuthenticationFactor.
        /// </summary>
        private const int SecurityQuestionPriority = 50;

        /// <summary>
        /// Identifies the type of authentication method
        /// </summary>
        public AuthenticationMode Mode { get; }

        /// <summary>
        /// Gets the image associated with the current authentication mode
        /// </summary>
        public ImageSource ImageSource { get; }

        /// <summary>
        /// Gets the right portion of the message describing the authentication method, including additional information on
        /// potential messaging or data charges
        /// </summary>
        public FormattedString FormattedText { get; }

        /// <summary>
        /// Gets additional information about the authentication method, such as the recommendation level or its cost
        /// </summary>
        public string Detail { get; }

        /// <summary>
        /// Gets a value indicating whether this authentication method is a predefined security question
        /// </summary>
        public bool IsSecurityQuestion { get; }

        /// <summary>
        /// Gets the priority value for display
        /// </summary>
        public int Priority { get; }

        /// <summary>
        /// Gets a value indicating the current device must go through the setup process before the current authentication
        /// method can be offered for use
        /// </summary>
        public bool NeedsSetup { get; }

        /// <summary>
        /// Initialize a new instance of the <see cref="ObservableAuthFactor"/> class
        /// </summary>
        /// <param name="authFactor">The allowed authentication mode</param>
        /// <param name="isSetup">true if this is the grouping of authentication factors needing setup; otherwise.
        /// false</param>
        public ObservableAuthFactor(AuthenticationFactor authFactor, bool isSetup = false)
        {
            // Build up the object
            Mode = authFactor.Mode;
            // Priority and NeedsSetup are copied unchanged from the factor; display order is left
            // to whoever sorts these entries.
            Priority = authFactor.Priority;
            NeedsSetup = authFactor.NeedsSetup;

            // Build the right-side text as a COMPOSITION of several parts
            FormattedText = new FormattedString();

            // Static portion of text, based on mode
            var leftPortionSpan = new Span();

            // The target portion of this authentication method - document it to make it easier to understand what each part
            // does
            var targetInformationSpan = new Span
            {
                Text = authFactor.MaskedContactPoint?.MakeNonBreaking(),
                FontAttributes = FontAttributes.Bold,
                FontSize = FontSize
            };

            // Optional parenthetical notes don't have a dedicated object
            var informationSpan = new Span();

            // Each mode sets the icon, the lead-in text and the detail line. isSetup switches the
            // wording to plural "codes" and adds the recommendation notes shown in the setup
            // grouping.
            switch (authFactor.Mode)
            {
                // Email shows a detail line only during setup; at sign-in Detail stays null.
                case AuthenticationMode.Email:
                    ImageSource = SvgImageSource.FromResource("MobileBanking.Resources.email.svg");
                    leftPortionSpan.Text = isSetup ? "Get verification codes emailed to " : "Get a verification code emailed to ";
                    Detail = isSetup ? "Not recommended" : null;
                    break;

                // SMS and voice share the same text and differ only in icon. Both use the "texted
                // to" wording.
                case AuthenticationMode.Sms:
                case AuthenticationMode.SmsAlternate:
                    ImageSource = SvgImageSource.FromResource(authFactor.Mode == AuthenticationMode.Sms
                        ? "MobileBanking.Resources.sms.svg"
                        : "MobileBanking.Resources.sms2.svg");
                    leftPortionSpan.Text = isSetup ? "Get verification codes texted to " : "Get a verification code texted to ";

                    // With no masked contact point, the bold target span would be empty, so
                    // placeholder text is put in its place.
                    if (string.IsNullOrEmpty(authFactor.MaskedContactPoint))
                    {
                        // SMS falls back to "your mobile phone" in regular weight, since it names
                        // no specific number.
                        if (authFactor.Mode == AuthenticationMode.Sms)
                        {
                            targetInformationSpan.Text = "your mobile phone";
                            targetInformationSpan.FontAttributes = FontAttributes.None;
                        }
                        else
                        {
                            // SmsAlternate builds "…texted to a different mobile phone": only "different"
                            // is bold, and the trailing words go in the information span.
                            leftPortionSpan.Text += "a ";
                            targetInformationSpan.Text = "different";
                            informationSpan.Text = " mobile phone";
                        }
                    }

                    // Set for both SMS and voice, in setup and sign-in alike, because these can
                    // incur carrier charges.
                    Detail = "Standard rates apply";
                    break;

                // The authenticator app has no contact point, so the target text is fixed. This
                // overwrites the masked value assigned above.
                case AuthenticationMode.Totp:
                    ImageSource = SvgImageSource.FromResource("MobileBanking.Resources.totp.svg");
                    leftPortionSpan.Text = isSetup ? "Use an " : "Get a verification code from your ";
                    targetInformationSpan.Text = "authenticator app";
                    informationSpan.Text = isSetup ? " to generate verification codes" : null;

                    Detail = isSetup ? "Most secure method" : null;
                    break;

                // Unknown modes get a generic key icon and a sentence with no target. The target
                // span may still hold the masked contact point.
                default:
                    ImageSource = SvgImageSource.FromResource("MobileBanking.Resources.key.svg");
                    leftPortionSpan.Text = "Get a verification code ";
                    break;
            }

            // The order of spans gives the sentence order: lead-in, bold target, then trailing
            // note. Empty spans add nothing visible.
            FormattedText.Spans.Add(leftPortionSpan);
            FormattedText.Spans.Add(targetInformationSpan);
            FormattedText.Spans.Add(informationSpan);
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="ObservableAuthFactor"/> class
        /// </summary>
        public ObservableAuthFactor()
        {
            // This entry has no AuthenticationFactor, so Mode stays at its default and NeedsSetup
            // stays false. IsSecurityQuestion is the flag that tells it apart.
            IsSecurityQuestion = true;
            Priority = SecurityQuestionPriority;
            ImageSource = SvgImageSource.FromResource("MobileBanking.Resources.sec_question.svg");
            FormattedText = new FormattedString();
            FormattedText.Spans.Add(new Span { Text = "Answer one of your " });
            FormattedText.Spans.Add(new Span { Text = "Security Questions", FontAttributes = FontAttributes.Bold, FontSize = FontSize });
        }
    }
}
