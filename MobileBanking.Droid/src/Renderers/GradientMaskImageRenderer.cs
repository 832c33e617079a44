/*
 * Fades an image along a linear gradient by masking its bitmap. The native bitmap is kept in
 * _source when the element is attached or when a source finishes loading. TransformImage draws it
 * into a new ARGB bitmap and then scales its alpha with a gradient from white to the second
 * colour, using DstIn compositing. A Gradient change reruns the mask on the kept source. A null
 * gradient, or one whose start equals its end, shows the source unmasked.
 */
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using MobileBanking.Droid.Renderers;
using MobileBanking.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using LinearGradient = Android.Graphics.LinearGradient;
using Shader = Android.Graphics.Shader;
using Point = Xamarin.Forms.Point;

[assembly: ExportRenderer(typeof(GradientMaskImage), typeof(GradientMaskImageRenderer))]
namespace MobileBanking.Droid.Renderers
{
	public class GradientMaskImageRenderer : ImageRenderer
	{
		private Bitmap _source;

		public GradientMaskImageRenderer(Context context) : base(context)
		{
            // Required for xfermode composition
			SetLayerType(LayerType.Software, null);
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged(e);

			_source?.Dispose();

			if (Control?.Drawable is BitmapDrawable drawable)
			{
				_source = drawable.Bitmap;
				if (_source != null)
					TransformImage();
			}
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);

			// Acts only after loading has finished and the control holds a bitmap drawable.
			if ((e.PropertyName == nameof(Image.Source) || e.PropertyName == nameof(Image.IsLoading)) && 
                Control.Drawable is BitmapDrawable drawable && !Element.IsLoading)
			{
				_source?.Dispose();
				_source = drawable.Bitmap;
				if (_source != null)
					TransformImage();
			}
			else if (e.PropertyName == nameof(GradientMaskImage.Gradient))
			{
				if (_source != null)
					TransformImage();
			}
		}

		private void TransformImage()
		{
			if (Element is GradientMaskImage image && image.Gradient != null && image.Gradient.StartPoint != image.Gradient.EndPoint)
			{
				// Relative points are fractions of the bitmap size; for example, StartPoint (0,
				// 0.5) on a 400x200 bitmap becomes (0, 100).
				var startPoint = image.Gradient.ArePointsRelative
					? new Point(_source.Width * image.Gradient.StartPoint.X, _source.Height * image.Gradient.StartPoint.Y)
					: image.Gradient.StartPoint;

                var endPoint = image.Gradient.ArePointsRelative
                    ? new Point(_source.Width * image.Gradient.EndPoint.X, _source.Height * image.Gradient.EndPoint.Y)
                    : image.Gradient.EndPoint;

				var dest = Bitmap.CreateBitmap(_source.Width, _source.Height, Bitmap.Config.Argb8888);
                using (var canvas = new Canvas(dest))
				using (var p = new Paint())
				using (var shader = new LinearGradient((float) startPoint.X, (float) startPoint.Y, (float) endPoint.X, (float) endPoint.Y, 
                    Color.White, new Color(16777215), Shader.TileMode.Clamp))
				{
					// The order matters: the image is drawn first, then the gradient paint with
					// DstIn keeps each image pixel in proportion to the gradient's alpha at that
					// point.
					canvas.DrawBitmap(_source, 0, 0, p);
					p.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.DstIn));
					p.SetShader(shader);
					canvas.DrawPaint(p);
				}
				// The masked copy is displayed while _source still holds the original, so later
				// gradient changes start from the unmasked image.
				Control.SetImageBitmap(dest);
			}
			else
			{
				Control.SetImageBitmap(_source);
			}
		}
	}
}
