/*
 * Describes each account-number entry format: the allowed digit range and a tooltip that explains
 * it. Both switches cover the same four formats and throw ArgumentOutOfRangeException for any
 * other value, so a new format must be added to both.
 */
using HomeBanking.Api.Models.Shared;
using System;
using Xamarin.Forms;

namespace MobileBanking.Extensions
{
    public static class ControlAccountFormatExtensions
    {
        /// <summary>
        /// Inclusive digit-count range. Worked from the tooltips for account 1/1002.0: control 1
        /// becomes "01" and account 1002.0 becomes "0010020", giving 9 digits. Without the decimal
        /// it is "01" plus "001002", giving 8. The account-only forms "10020" (5) and "1002" (4)
        /// fall inside 2..7 and 1..6.
        /// </summary>
        public static (int minimumLength, int maximumLength) GetLengthRange(this ControlAccountFormat controlAccountFormat)
        {
            switch (controlAccountFormat)
            {
                case ControlAccountFormat.ControlAndAccountNumberWithDecimal:
                    return (9, 9);
                case ControlAccountFormat.ControlAndAccountNumberWithoutDecimal:
                    return (8, 8);
                case ControlAccountFormat.AccountNumberWithDecimal:
                    return (2, 7);
                case ControlAccountFormat.AccountNumberOnly:
                    return (1, 6);
            }

            // Reached only for a value outside the four cases.
            throw new ArgumentOutOfRangeException(nameof(controlAccountFormat));
        }

        public static FormattedString GetFormattedTooltip(this ControlAccountFormat controlAccountFormat)
        {
            // Each case adds two spans: the rule in default style, then an italic 14-point example
            // on a new line.
            var toolTip = new FormattedString();

            switch (controlAccountFormat)
            {
                case ControlAccountFormat.ControlAndAccountNumberWithDecimal:
                    toolTip.Spans.Add(new Span {Text = "Your Account # is generated from your 2-digit Member Control and your 7-digit Account Number " });
                    toolTip.Spans.Add(new Span {Text = $"{Environment.NewLine}(e.g. for account 1/1002.0 enter 010010020)", FontAttributes = FontAttributes.Italic, FontSize = 14});

                    break;

                case ControlAccountFormat.ControlAndAccountNumberWithoutDecimal:
                    toolTip.Spans.Add(new Span {Text = "Your Account # is generated from your 2-digit Member Control and your 6-digit Account Number " });
                    toolTip.Spans.Add(new Span {Text = $"{Environment.NewLine}(e.g. for account 1/1002.0 enter 01001002)", FontAttributes = FontAttributes.Italic, FontSize = 14});

                    break;

                case ControlAccountFormat.AccountNumberWithDecimal:
                    toolTip.Spans.Add(new Span {Text = "Enter your 2 to 7 digit Account Number (with decimal value) " });
                    toolTip.Spans.Add(new Span {Text = $"{Environment.NewLine}(e.g. for account 1/1002.0 enter 10020)", FontAttributes = FontAttributes.Italic, FontSize = 14});

                    break;

                case ControlAccountFormat.AccountNumberOnly:
                    toolTip.Spans.Add(new Span {Text = "Enter your 1 to 6 digit Account Number " });
                    toolTip.Spans.Add(new Span {Text = $"{Environment.NewLine}(e.g. for account 1/1002.0 enter 1002)", FontAttributes = FontAttributes.Italic, FontSize = 14});

                    break;

                // Throws here, not after the switch, so an unknown format never returns an empty
                // tooltip.
                default:
                    throw new ArgumentOutOfRangeException(nameof(controlAccountFormat));
            }

            return toolTip;
        }
    }
}
