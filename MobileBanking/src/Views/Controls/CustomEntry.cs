/*
 * Entry subclass that carries two extra bindable settings, HasBorder (default true) and Padding
 * (default zero thickness), with no behaviour of its own here.
 */
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
	public class CustomEntry : Entry
	{
		public static readonly BindableProperty HasBorderProperty =
			BindableProperty.Create(nameof(HasBorder), typeof(bool), typeof(CustomEntry), true);

		public static readonly BindableProperty PaddingProperty =
			BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(CustomEntry),
				default(Thickness));

		public bool HasBorder
		{
			get => (bool)GetValue(HasBorderProperty);
			set => SetValue(HasBorderProperty, value);
		}

		public Thickness Padding
		{
			get => (Thickness)GetValue(PaddingProperty);
			set => SetValue(PaddingProperty, value);
		}
	}
}
