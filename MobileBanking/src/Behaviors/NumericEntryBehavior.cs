using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace MobileBanking.Behaviors
{
    /// <summary>
    /// While enabled, refuses text that is not digits, or with IntOnly false, not a number with at
    /// most one decimal separator.
    /// </summary>
    public class NumericEntryBehavior : EntryBehavior
    {
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(NumericEntryBehavior), true);

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public bool IntOnly { get; set; }

        protected override bool Accepts(string text)
        {
            if (!IsEnabled)
            {
                return true;
            }

            var separator = NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            var parts = text.Split(new[] { separator }, System.StringSplitOptions.None);

            return parts.All(part => part.All(char.IsDigit)) && (parts.Length == 1 || (!IntOnly && parts.Length == 2));
        }
    }
}
