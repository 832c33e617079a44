/*
 * A Xamarin.Forms content view that exposes bindable command, colour and image properties and,
 * when its two-way CommandResult becomes Success or Fail, briefly shows the matching image. A new
 * result cancels running fades through the stored cancellation sources, fades out the opposite
 * image, then runs a fade-in, hold and fade-out tracked under a new GUID. It finally sets
 * CommandResult back to None, so the same result can fire again.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileBanking.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileBanking.Views.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImageButton : ContentView
	{
		public static readonly BindableProperty CommandProperty =
			BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton));

		public ICommand Command
		{
			get => (ICommand)GetValue(CommandProperty);
			set => SetValue(CommandProperty, value);
		}

		public static readonly BindableProperty CommandParameterProperty =
			BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageButton));

		public object CommandParameter
		{
			get => GetValue(CommandParameterProperty);
			set => SetValue(CommandParameterProperty, value);
		}

		/// <summary>
		/// Two-way, so the handler's reset to None flows back to the bound source.
		/// </summary>
		public static readonly BindableProperty CommandResultProperty =
			BindableProperty.Create(
				nameof(CommandResult),
				typeof(CommandResult),
				typeof(ImageButton),
				CommandResult.None,
				BindingMode.TwoWay,
				propertyChanged: OnCommandResultChanged);

		public CommandResult CommandResult
		{
			get => (CommandResult)GetValue(CommandResultProperty);
			set => SetValue(CommandResultProperty, value);
		}

		public static readonly BindableProperty CornerRadiusProperty =
			BindableProperty.Create(
				nameof(CornerRadius),
				typeof(float),
				typeof(ImageButton),
				Frame.CornerRadiusProperty.DefaultValue);

		public float CornerRadius
		{
			get => (float)GetValue(CornerRadiusProperty);
			set => SetValue(CornerRadiusProperty, value);
		}

		public static readonly BindableProperty BackgroundColorProperty =
			BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(ImageButton));

		public Color BackgroundColor
		{
			get => (Color)GetValue(BackgroundColorProperty);
			set => SetValue(BackgroundColorProperty, value);
		}

		public static readonly BindableProperty ImageSourceProperty =
			BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageButton));

		public ImageSource ImageSource
		{
			get => (ImageSource)GetValue(ImageSourceProperty);
			set => SetValue(ImageSourceProperty, value);
		}

		public static readonly BindableProperty ImageColorProperty =
			BindableProperty.Create(nameof(ImageColor), typeof(Color), typeof(ImageButton));

		public Color ImageColor
		{
			get => (Color)GetValue(ImageColorProperty);
			set => SetValue(ImageColorProperty, value);
		}

		/// <summary>
		/// One cancellation source per fade in progress, so a new result can cancel every earlier
		/// fade while each continuation removes and disposes only its own.
		/// </summary>
		private readonly ConcurrentDictionary<Guid, CancellationTokenSource> _ctsDict =
			new ConcurrentDictionary<Guid, CancellationTokenSource>();

		public ImageButton()
		{
			InitializeComponent();
		}

		private static void OnCommandResultChanged(BindableObject bindable, object oldValue, object newValue)
		{
			var imageButton = (ImageButton)bindable;
			var result = (CommandResult)newValue;

			// Skips None, which this handler itself assigns at the end.
			if (result != CommandResult.None)
			{
				// Not awaited, so the opposite image fades out alongside the new fade-in.
				imageButton.ResetImagesAsync(result == CommandResult.Success);

				var cts = new CancellationTokenSource();
				var guid = Guid.NewGuid();

				// TryAdd fails only when the key already exists.
				while (!imageButton._ctsDict.TryAdd(guid, cts))
				{
				}

				// The continuation runs whether the fade finishes, is cancelled or faults, so the
				// entry is always removed.
				imageButton.FadeImageAsync(cts.Token, result == CommandResult.Success)
					.ContinueWith(
						_ =>
						{
							while (!imageButton._ctsDict.TryRemove(guid, out cts))
							{
							}
							cts.Dispose();
						});

				// Re-enters this handler, which then stops at the None check.
				imageButton.CommandResult = CommandResult.None;
			}
		}

		private Task ResetImagesAsync(bool isSuccess)
		{
			SuccessImage.CancelAnimations();
			FailImage.CancelAnimations();

			// Cancels all tracked fades, including ones for the same result.
			foreach (var cts in _ctsDict.Values)
			{
				if (!cts.IsCancellationRequested)
				{
					try
					{
						cts.Cancel();
					}
					catch (ObjectDisposedException)
					{
						// Its fade has already ended and the continuation disposed it.
					}
				}
			}

			// For Success, FailImage fades to 0 over 160 ms.
			return (isSuccess ? FailImage : SuccessImage).FadeTo(0, 160);
		}

		private async Task FadeImageAsync(CancellationToken token, bool isSuccess)
		{
			var image = isSuccess ? SuccessImage : FailImage;

			await image.FadeTo(1, 160);

			if (!token.IsCancellationRequested)
			{
				// Cancellation during the 2000 ms hold throws, ending the method and skipping the
				// 500 ms fade-out.
				await Task.Delay(2000, token);
			}

			// Checked again because the token may be cancelled right as the hold ends.
			if (!token.IsCancellationRequested)
			{
				await image.FadeTo(0, 500);
			}
		}
	}
}
