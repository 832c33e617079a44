/*
 * A list cell for an image beside a label and an optional detail line, exposing image source,
 * tint, plain or formatted text and detail as bindable properties. Text changes make the cell
 * re-measure its height, and detail changes announce the derived visibility flag so bindings to it
 * refresh.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SvgCell : ViewCell
    {
        public SvgCell()
        {
            // Builds the views declared in the paired XAML, which the attribute compiles at build
            // time.
            InitializeComponent();
        }
        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create("ImageSource", typeof(ImageSource), typeof(SvgCell));

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }
        public static readonly BindableProperty ImageTintProperty =
            BindableProperty.Create("ImageTint", typeof(Color), typeof(SvgCell));

        public Color ImageTint
        {
            get => (Color)GetValue(ImageTintProperty);
            set => SetValue(ImageTintProperty, value);
        }

        public static readonly BindableProperty TextProperty =
           BindableProperty.Create("Text", typeof(string), typeof(SvgCell), propertyChanged: OnTextPropertyChanged);

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public static readonly BindableProperty FormattedTextProperty =
           BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(SvgCell), propertyChanged: OnFormattedTextPropertyChanged);

        public FormattedString FormattedText
        {
            get => (FormattedString)GetValue(FormattedTextProperty);
            set => SetValue(FormattedTextProperty, value);
        }

        public static readonly BindableProperty DetailProperty =
          BindableProperty.Create(nameof(Detail), typeof(string), typeof(SvgCell), propertyChanged: OnDetailPropertyChanged);

        public string Detail
        {
            get => (string)GetValue(DetailProperty);
            set => SetValue(DetailProperty, value);
        }

        /// <summary>
        /// Computed from Detail rather than stored, so it raises no change notice by itself; null,
        /// empty or whitespace-only detail such as "  " gives false.
        /// </summary>
        public bool IsDetailVisible => !string.IsNullOrWhiteSpace(Detail);

        /// <summary>
        /// Asks the containing list to re-measure this row, so a longer text is not clipped at the
        /// old height.
        /// </summary>
        private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SvgCell)bindable).ForceUpdateSize();
        }

        private static void OnFormattedTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SvgCell)bindable).ForceUpdateSize();
        }
        
        /// <summary>
        /// The computed flag has no bindable property of its own, so this notice is the only way
        /// its bindings learn of a new Detail.
        /// </summary>
        private static void OnDetailPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((SvgCell)bindable).OnPropertyChanged(nameof(IsDetailVisible));
        }
    }
}
