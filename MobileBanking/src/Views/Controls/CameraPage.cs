/*
 * Page base that pushes a captured photo out through a bindable byte array and runs a bound
 * command when one arrives; subclasses may supply an overlay image whose size changes are relayed.
 */
using System;
using System.Windows.Input;
using FFImageLoading.Forms;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
	public class CameraPage : ContentPage
	{

		/// <summary>
		/// OneWayToSource: the page writes Photo, and the binding passes it to the source.
		/// </summary>
		public static BindableProperty PhotoProperty = BindableProperty.Create(nameof(Photo),typeof(byte[]), typeof(CameraPage),
			defaultBindingMode: BindingMode.OneWayToSource, propertyChanged:OnPhotoPropertyChanged);

		public static BindableProperty PhotoCommandProperty = BindableProperty.Create(nameof(PhotoCommand), typeof(ICommand), typeof(CameraPage),
			defaultBindingMode: BindingMode.OneWay);


		public static BindableProperty PhotoCommandParameterProperty = BindableProperty.Create(nameof(PhotoCommandParameter),
			typeof(object), typeof(CameraPage),
			defaultBindingMode: BindingMode.OneWay);

		public EventHandler OverlaySizeChanged;

		public byte[] Photo
		{
			get => (byte[])GetValue(PhotoProperty);
			set => SetValue(PhotoProperty, value);
		}

		public ICommand PhotoCommand
		{
			get => (ICommand)GetValue(PhotoCommandProperty);
			set => SetValue(PhotoCommandProperty, value);
		}

		public object PhotoCommandParameter
		{
			get => GetValue(PhotoCommandParameterProperty);
			set => SetValue(PhotoCommandParameterProperty, value);
		}

		/// <summary>
		/// Executes PhotoCommand with PhotoCommandParameter only for a non-null photo and only when
		/// the command's CanExecute returns true; setting Photo to null does nothing.
		/// </summary>
		static void OnPhotoPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var view = (CameraPage)bindable;

			if (newValue != null)
			{
				if (view.PhotoCommand?.CanExecute(view.PhotoCommandParameter) == true)
				{
					view.PhotoCommand?.Execute(view.PhotoCommandParameter);
				}
			}
		}

		/// <summary>
		/// Null here; subclasses override it to supply an overlay.
		/// </summary>
		public virtual Image Overlay
		{
			get => null;
		}

		public CameraPage()
		{
			// Read once in the base constructor; an overlay that is null at that moment is never
			// hooked.
			if(Overlay != null)
			{
				Overlay.SizeChanged += (sender, e) =>
				{
					OverlaySizeChanged?.Invoke(sender, e);
				};
			}
		
		}
	}
}
