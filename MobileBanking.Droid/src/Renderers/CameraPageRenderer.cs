/*
 * Shows a full-screen live camera preview on a Forms camera page, with a shutter button and a
 * flash toggle, and stores the captured frame as JPEG bytes on the page. OnElementChanged inflates
 * the preview and overlay layouts and adds both as children; OnLayout then sizes both to the page
 * and keeps the overlay on top. The camera is opened only when the TextureView reports its surface
 * available and is released when that surface is destroyed; PrepareAndStartCamera sets the
 * orientation and starts the preview. The flash toggle and the shutter both use the shared
 * _camera, _surfaceTexture and _flashMode fields, so they depend on the surface callback having
 * run first.
 */
using Android.Content;
using Android.Graphics;
using Android.Hardware;
using Google.Android.Material.Button;
using MobileBanking.Droid.Renderers;
using System;
using System.Collections.Generic;
using Android.Views;
using Plugin.CurrentActivity;
using Android.Widget;
using Android.Content.Res;
using Android.OS;
using Android.Media;
using Android.App;
using MobileBanking.Views.Controls;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Stream = System.IO.Stream;
using MemoryStream = System.IO.MemoryStream;
using View = Android.Views.View;
using Button = Android.Widget.Button;
using Camera = Android.Hardware.Camera;
using Prism;
using Xamarin.Forms.Internals;
using Microsoft.AppCenter.Crashes;

[assembly: ExportRenderer(typeof(CameraPage), typeof(CameraPageRenderer))]
namespace MobileBanking.Droid.Renderers
{
    public class CameraPageRenderer : PageRenderer, TextureView.ISurfaceTextureListener
    {
        // 32dp

        private const int BaseBarHeight = 32;
        // 52dp
        private const int BaseTakePhotoSize = 52;

        /// <summary>
        /// The bar height converted to pixels by screen density; for example, at density 3 it is 32
        /// × 3 = 96 px.
        /// </summary>
        private readonly int _barHeight;

        /// <summary>
        /// Opened in OnSurfaceTextureAvailable and released in OnSurfaceTextureDestroyed; the flash
        /// toggle replaces it with a freshly opened instance.
        /// </summary>
        private Camera _camera;

        private View _cameraView;
        private View _cameraInterfaceView;
        private Button _takePhotoButton;
        private LinearLayout _toggleFlashLayout;
        private TextView _flashLabel;

        private Activity _activity;
        /// <summary>
        /// Set to the back camera in SetupUserInterface and reused when the flash toggle reopens
        /// the camera.
        /// </summary>
        private CameraFacing _cameraType;

        private TextureView _textureView;
        /// <summary>
        /// Kept so the flash toggle can attach the reopened camera to the same preview surface.
        /// </summary>
        private SurfaceTexture _surfaceTexture;

        /// <summary>
        /// Status bar height plus landscape navigation bar height, in pixels; either part counts as
        /// 0 when the platform dimension is not found.
        /// </summary>
        int _topMargin;
        /// <summary>
        /// Half of _topMargin plus the bar height; used to shift the resized preview upward.
        /// </summary>
        int _cameraTopMargin;

        /// <summary>
        /// True only when the camera supports automatic flash; otherwise taps on the flash toggle
        /// do nothing.
        /// </summary>
        bool _hasFlash;
        /// <summary>
        /// Current flash mode string, which the toggle cycles from auto to torch to off and back to
        /// auto.
        /// </summary>
        string _flashMode;

        public CameraPageRenderer(Context context) : base(context)
        {
            _barHeight = (int)(BaseBarHeight * Resources.DisplayMetrics.Density);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Page> e)
        {
            base.OnElementChanged(e);
            // Setup runs only when an element is first attached; a replaced element does not add
            // the views a second time.
            if (e.OldElement != null || Element == null)
                return;

            try
            {
                // Setup failures are reported to crash tracking instead of being thrown, which
                // leaves the page without camera views.
                SetupUserInterface();
                AddView(_cameraView);
                AddView(_cameraInterfaceView);

            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        void SetupUserInterface()
        {
            // A missing resource key or a value that is not a Color throws here and ends up in
            // OnElementChanged's catch.
            var iconColor = ((Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["NavigationBarTextColor"]).ToAndroid();

            // The renderer's context must be an Activity. Both layouts are inflated without
            // attaching them, because OnElementChanged adds them itself.
            _activity = Context as Activity;
            _cameraView = _activity.LayoutInflater.Inflate(Resource.Layout.CameraView1, this, false);
            _cameraInterfaceView = _activity.LayoutInflater.Inflate(Resource.Layout.CameraInterfaceView1, this, false);
            _cameraType = CameraFacing.Back;
            _textureView = _cameraView.FindViewById<TextureView>(Resource.Id.texture);
            // Registering as the listener is what later triggers OnSurfaceTextureAvailable, which
            // opens the camera.
            _textureView.SurfaceTextureListener = this;

            Android.Content.Res.Resources resources = Context.Resources;
            int resourceId = resources.GetIdentifier("status_bar_height", "dimen", "android");
            int resourceId2 = resources.GetIdentifier("navigation_bar_height_landscape", "dimen", "android");
            _topMargin = (resourceId > 0 ? resources.GetDimensionPixelSize(resourceId) : 0)
                                       + (resourceId2 > 0 ? resources.GetDimensionPixelSize(resourceId2) : 0);
            // For example, a status bar of 72 px plus a navigation bar of 144 px gives _topMargin
            // 216; with a 96 px bar, (216 + 96) / 2 = 156.
            _cameraTopMargin = (_topMargin + _barHeight) / 2;
            ((ViewGroup.MarginLayoutParams)_textureView.LayoutParameters).TopMargin = -_topMargin;

            _takePhotoButton = _cameraInterfaceView.FindViewById<Button>(Resource.Id.takePhotoButton);
            // The click sound is turned off because TakePhotoButtonTapped plays its own shutter
            // sound.
            _takePhotoButton.SoundEffectsEnabled = false;
            if (_takePhotoButton is MaterialButton)
                ((MaterialButton)_takePhotoButton).BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.White);
            _takePhotoButton.Click += TakePhotoButtonTapped;

            _toggleFlashLayout = _cameraInterfaceView.FindViewById<LinearLayout>(Resource.Id.toggleFlashLayout);
            _toggleFlashLayout.Click += ToggleFlashLayoutTapped;
            ((ImageView)_cameraInterfaceView.FindViewById(Resource.Id.flashIcon)).SetColorFilter(iconColor);

            _flashLabel = _cameraInterfaceView.FindViewById<TextView>(Resource.Id.flashMode);
            _flashLabel.SetTextColor(iconColor);
            // Matches the auto flash mode set later; OnSurfaceTextureAvailable changes it to Off
            // when auto flash is unsupported.
            _flashLabel.Text = "Auto";
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // center the take photo button relative to the camera preview
            ViewGroup.MarginLayoutParams takePhotoButtonLayoutParams = (ViewGroup.MarginLayoutParams)_takePhotoButton.LayoutParameters;
            // The preview width is 80% of the page width, or, when the width-to-height ratio
            // exceeds the constant, 80% of the constant times the height without the bar. The
            // button is then centred on the preview's right edge. For example, width 2000, height
            // 1000 and density 3 give barHeight 904 and ratio 2.21, so previewWidth is 1600 and
            // the margin is 2000 − 200 − 78 = 1722.
            double barHeight = Height - _barHeight;
            var ratio = Width / barHeight;
            var previewWidth = ratio <= 2.4688346883468837 ? (Width * .8) : (barHeight * .8 * 2.4688346883468837);
            var initialMargin = Width - ((Width - previewWidth) / 2) - (BaseTakePhotoSize * Resources.DisplayMetrics.Density / 2);
            takePhotoButtonLayoutParams.LeftMargin = (int)initialMargin;

            // Both children are measured and laid out to the renderer's full size, relative to its
            // own origin.
            var msw = MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.Exactly);
            var msh = MeasureSpec.MakeMeasureSpec(b - t, MeasureSpecMode.Exactly);

            _cameraView.Measure(msw, msh);
            _cameraInterfaceView.Measure(msw, msh);

            _cameraView.Layout(0, 0, r - l, b - t);
            _cameraInterfaceView.Layout(0, 0, r - l, b - t);

            // Keeps the button overlay above the preview.
            BringChildToFront(_cameraInterfaceView);
        }

        public void OnSurfaceTextureUpdated(SurfaceTexture surface)
        {

        }

        public void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height)
        {
            // Runs only once the preview surface exists; the CameraFacing value is used as the
            // camera id.
            _camera = Camera.Open((int)_cameraType);
            Camera.Parameters parameters = _camera.GetParameters();
            // Continuous-picture focus is applied only when the camera supports it.
            if (parameters.SupportedFocusModes.Contains(Camera.Parameters.FocusModeContinuousPicture))
                parameters.FocusMode = Camera.Parameters.FocusModeContinuousPicture;

            // A null list of flash modes counts as no flash support.
            if (parameters.SupportedFlashModes?.Contains(Camera.Parameters.FlashModeAuto) ?? false)
            {
                parameters.FlashMode = Camera.Parameters.FlashModeAuto;
                _flashMode = parameters.FlashMode;
                _hasFlash = true;
            }
            else
            {
                _flashLabel.Text = "Off";
            }

            // Picks a supported preview size close to the view's aspect ratio and height; the
            // result is assumed non-null here.
            Camera.Size bestSize = GetOptimalPreviewSize(parameters.SupportedPreviewSizes, width, height);
            parameters.SetPreviewSize(bestSize.Width, bestSize.Height);
            _camera.SetParameters(parameters);

            // Scales the preview size so its width equals the view width. For example, a 1080-wide
            // view and a 1920x1080 preview give a factor of 0.5625, so the preview becomes
            // 1080x607.
            var difference = ((double)width) / bestSize.Width;

            var newWidth = (int)((bestSize.Width) * difference);
            var newHeight = (int)((bestSize.Height) * difference);

            var layoutParams = new FrameLayout.LayoutParams(newWidth, newHeight);
            // Shifts the preview up by _cameraTopMargin and re-centres any height difference. For
            // example, newHeight 607 and height 1500 give −156 − (−446) = 290.
            layoutParams.TopMargin = (-_cameraTopMargin - ((newHeight - height) / 2));
            _textureView.LayoutParameters = layoutParams;

            // The surface is saved for the flash toggle. The preview texture must be set before
            // PrepareAndStartCamera starts the preview.
            _surfaceTexture = surface;
            _camera.SetPreviewTexture(surface);

            PrepareAndStartCamera();
        }

        public bool OnSurfaceTextureDestroyed(SurfaceTexture surface)
        {
            // The camera is stopped and released before the surface goes away; returning true lets
            // the TextureView release the surface itself.
            _camera.StopPreview();
            _camera.Release();

            return true;
        }

        public void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height)
        {
            // A size change only restarts the preview with the orientation applied again; the
            // preview size and layout are not recomputed.
            PrepareAndStartCamera();
        }

        /// <summary>
        /// Among sizes whose width/height ratio is within 0.2 of w/h, returns the one whose height
        /// is closest to h; on ties the earlier size wins. For example, w=1080 and h=1920 give a
        /// target ratio of 0.5625, so a 1920x1080 size (ratio 1.78) is skipped. Returns null only
        /// when the list is null.
        /// </summary>
        Camera.Size GetOptimalPreviewSize(IList<Camera.Size> sizes, int w, int h)
        {
            const double AspectTolerance = 0.2;
            double targetRatio = (double)w / h;

            if (sizes == null)
                return null;

            Camera.Size optimalSize = null;
            double minDiff = double.MaxValue;

            int targetHeight = h;

            foreach (Camera.Size size in sizes)
            {
                double ratio = (double)size.Width / size.Height;

                if (Math.Abs(ratio - targetRatio) > AspectTolerance)
                    continue;
                if (Math.Abs(size.Height - targetHeight) < minDiff)
                {
                    optimalSize = size;
                    minDiff = Math.Abs(size.Height - targetHeight);
                }
            }

            // No size was close enough in ratio, so the ratio test is dropped and only height
            // closeness counts.
            if (optimalSize == null)
            {
                minDiff = double.MaxValue;
                foreach (Camera.Size size in sizes)
                {
                    if (Math.Abs(size.Height - targetHeight) < minDiff)
                    {
                        optimalSize = size;
                        minDiff = Math.Abs(size.Height - targetHeight);
                    }
                }
            }

            return optimalSize;
        }

        /// <summary>
        /// Needs an open _camera. Rotation0 gets a 90° display orientation and Rotation270 gets
        /// 180°; other rotations keep the camera's current setting.
        /// </summary>
        void PrepareAndStartCamera()
        {
            _camera.StopPreview();

            var display = _activity.WindowManager.DefaultDisplay;
            if (display.Rotation == SurfaceOrientation.Rotation0)
            {
                _camera.SetDisplayOrientation(90);
            }

            if (display.Rotation == SurfaceOrientation.Rotation270)
            {
                _camera.SetDisplayOrientation(180);
            }

            _camera.StartPreview();
        }

        /// <summary>
        /// The flash mode is changed by releasing and reopening the camera, copying the old preview
        /// size and focus mode onto the new parameters, then reattaching the saved surface.
        /// </summary>
        void ToggleFlashLayoutTapped(object sender, EventArgs e)
        {
            if (_hasFlash)
            {
                // The old parameters must be read before Release, because they are copied into the
                // reopened camera.
                var oldParameters = _camera.GetParameters();
                _camera.StopPreview();
                _camera.Release();
                _camera = Camera.Open((int)_cameraType);
                var parameters = _camera.GetParameters();
                parameters.SetPreviewSize(oldParameters.PreviewSize.Width, oldParameters.PreviewSize.Height);
                parameters.FocusMode = oldParameters.FocusMode;
                // A stored mode outside these three leaves the new camera's default flash mode and
                // does not change the label.
                switch (_flashMode)
                {
                    case Camera.Parameters.FlashModeAuto:
                        parameters.FlashMode = Camera.Parameters.FlashModeTorch;
                        _flashLabel.Text = "On";
                        break;
                    case Camera.Parameters.FlashModeTorch:
                        parameters.FlashMode = Camera.Parameters.FlashModeOff;
                        _flashLabel.Text = "Off";
                        break;
                    case Camera.Parameters.FlashModeOff:
                        parameters.FlashMode = Camera.Parameters.FlashModeAuto;
                        _flashLabel.Text = "Auto";
                        break;
                }
                // Read back from the parameters so the next tap continues the cycle.
                _flashMode = parameters.FlashMode;
                _camera.SetParameters(parameters);

                _camera.SetPreviewTexture(_surfaceTexture);
                PrepareAndStartCamera();
            }
        }

        /// <summary>
        /// Stops the preview, takes the TextureView's current frame as a bitmap, plays a shutter
        /// sound and stores a quality-50 JPEG in CameraPage.Photo.
        /// </summary>
        async void TakePhotoButtonTapped(object s, EventArgs e)
        {
            var cameraPage = (CameraPage)Element;
            _camera.StopPreview();
            using (var image = _textureView.Bitmap)
            {
                var sound = new MediaActionSound();
                sound.Play(MediaActionSoundType.ShutterClick);

                try
                {
                    using (MemoryStream imageStream = new MemoryStream())
                    {
                        await image.CompressAsync(Bitmap.CompressFormat.Jpeg, 50, imageStream);
                        cameraPage.Photo = imageStream.ToArray();
                        imageStream.Close();
                        image.Recycle();
                        // After one successful capture the handler is removed, so later taps do
                        // nothing and the preview stays stopped.
                        _takePhotoButton.Click -= TakePhotoButtonTapped;
                    }
                }
                catch (Exception exc)
                {
                    // On failure the error is reported and the preview restarts so another capture
                    // can be attempted.
                    Crashes.TrackError(exc);
                    _camera.StartPreview();
                }
            }
        }
    }
}
