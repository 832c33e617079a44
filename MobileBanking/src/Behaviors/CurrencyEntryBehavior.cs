using System.Globalization;
using Xamarin.Forms;

namespace MobileBanking.Behaviors
{
    /// <summary>
    /// Refuses text that is not a positive amount with at most two decimals, or that exceeds
    /// MaxValue.
    /// </summary>
    public class CurrencyEntryBehavior : EntryBehavior
    {
        public decimal MaxValue { get; set; } = decimal.MaxValue;

        protected override bool Accepts(string text)
        {
            var separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            var decimals = text.Contains(separator) ? text.Length - text.IndexOf(separator) - separator.Length : 0;

            return decimals <= 2
                && decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out var amount)
                && amount <= MaxValue;
        }
    }
}
