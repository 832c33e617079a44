/*
 * Defines a list cell whose selected-item background color is a bindable property, so XAML styles
 * or bindings can set it.
 */
using Xamarin.Forms;

namespace BraroFen.ViewModal
{
    /// <summary>
    /// CustomView ViewModel
    /// </summary>
    public class CustomViewCell : ViewCell
    {
		/// <summary>
		/// Registered with Color.Default as its default, so cells that never set it report
		/// Color.Default.
		/// </summary>
		public static readonly BindableProperty SelectedItemBackgroundColorProperty = BindableProperty.Create(
		   propertyName: "SelectedItemBackgroundColor",
		   returnType: typeof(Color),
		   declaringType: typeof(CustomViewCell),
		   defaultValue: Color.Default);

        /// <summary>
        /// Selcted Item Backgroud Color Getter Setter
        /// </summary>
		public Color SelectedItemBackgroundColor
		{
			get { return (Color)GetValue(SelectedItemBackgroundColorProperty); }
			set { SetValue(SelectedItemBackgroundColorProperty, value); }
		}
    }
}
