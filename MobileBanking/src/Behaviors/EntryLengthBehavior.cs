using Xamarin.Forms;

namespace MobileBanking.Behaviors
{
    /// <summary>
    /// Refuses text longer than MaxLength; zero or less means no limit.
    /// </summary>
    public class EntryLengthBehavior : EntryBehavior
    {
        public static readonly BindableProperty MaxLengthProperty = BindableProperty.Create(nameof(MaxLength), typeof(int), typeof(EntryLengthBehavior), 0);

        public int MaxLength
        {
            get => (int)GetValue(MaxLengthProperty);
            set => SetValue(MaxLengthProperty, value);
        }

        protected override bool Accepts(string text)
        {
            return MaxLength <= 0 || text.Length <= MaxLength;
        }
    }
}
