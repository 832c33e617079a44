// Stand-in for Android.Graphics (+ .Drawables), Android.Hardware and Android.Media of the Android platform assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DeviceScreen;
using SkiaSharp;

namespace Android.Graphics
{
    public struct Color
    {
        private readonly int argb;
        public Color(int argb) { this.argb = argb; }

        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Transparent => new Color(0);
        public static Color Rgb(int red, int green, int blue) => new Color(unchecked((int)0xFF000000) | (red << 16) | (green << 8) | blue);
        public int ToArgb() => argb;
        public static implicit operator int(Color color) => color.argb;
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode { SrcAtop = 9, DstIn = 6 }
    }

    public class Xfermode : Java.Lang.Object { }

    public class PorterDuffXfermode : Xfermode
    {
        public PorterDuffXfermode(PorterDuff.Mode mode) { Mode = mode; }
        public PorterDuff.Mode Mode { get; }
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode { Clamp = 0 }
    }

    public class LinearGradient : Shader
    {
        public LinearGradient(float x0, float y0, float x1, float y1, int color0, int color1, TileMode tile) { }
    }

    public class Paint : Java.Lang.Object
    {
        public Xfermode Xfermode { get; private set; }
        public Shader Shader { get; private set; }
        public Xfermode SetXfermode(Xfermode xfermode) => Xfermode = xfermode;
        public Shader SetShader(Shader shader) => Shader = shader;
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public int Width() => Right - Left;
    }

    public class SurfaceTexture : Java.Lang.Object { }

    public class Bitmap : Java.Lang.Object
    {
        /// <summary>An encoded image (a file's bytes) the bitmap shows, else it is black.</summary>
        private readonly byte[] picture;

        internal Bitmap(int width, int height, byte[] picture = null) { Width = width; Height = height; this.picture = picture; }

        public enum CompressFormat { Jpeg = 0, Png = 1 }

        public class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }

        public int Width { get; }
        public int Height { get; }
        public bool IsRecycled { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);

        /// <summary>Encodes the bitmap (through SkiaSharp) into the stream; a picture that is no image throws.</summary>
        public Task<bool> CompressAsync(CompressFormat format, int quality, Stream stream)
        {
            using var image = picture == null ? new SKBitmap(Width, Height) : SKBitmap.Decode(picture) ?? throw new ArgumentException("The picture is not an image.");
            image.Encode(stream, format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Png, quality);
            return Task.FromResult(true);
        }
        public void Recycle() => IsRecycled = true;
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap) { }
        public void DrawBitmap(Bitmap bitmap, float left, float top, Paint paint) { }
        public void DrawPaint(Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new Rect();
        public Color? ColorFilter { get; private set; }
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = color;
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
            Bounds = new Rect { Right = bitmap?.Width ?? 0, Bottom = bitmap?.Height ?? 0 };
        }
        public Bitmap Bitmap { get; }
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }
        public float CornerRadius { get; private set; }
        public void SetColor(int argb) => Color = argb;
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetStroke(int width, int color) { }
    }
}

namespace Android.Hardware
{
    public enum CameraFacing { Back = 0, Front = 1 }

    /// <summary>The stand-in phone's camera: continuous focus, a flash, two preview sizes.</summary>
    public class Camera : Java.Lang.Object
    {
        private Parameters parameters = new Parameters();

        /// <summary>The stand-in's: the picture in front of the camera (an image file's bytes), put there by the text screen.</summary>
        public static byte[] InFront { get; set; }

        public static Camera Open(int cameraId) => new Camera();
        public Parameters GetParameters() => parameters;
        public void SetParameters(Parameters value) => parameters = value;
        public void SetPreviewTexture(Graphics.SurfaceTexture surface) { }
        public void StartPreview() { }
        public void StopPreview() { }
        public void Release() { }
        public void SetDisplayOrientation(int degrees) { }

        public class Size : Java.Lang.Object
        {
            public Size(int width, int height) { Width = width; Height = height; }
            public int Width { get; }
            public int Height { get; }
        }

        public class Parameters : Java.Lang.Object
        {
            public const string FocusModeContinuousPicture = "continuous-picture";
            public const string FlashModeAuto = "auto";
            public const string FlashModeTorch = "torch";
            public const string FlashModeOff = "off";

            public IList<string> SupportedFocusModes { get; } = new List<string> { FocusModeContinuousPicture };
            public IList<string> SupportedFlashModes { get; } = new List<string> { FlashModeAuto, FlashModeTorch, FlashModeOff };
            public IList<Size> SupportedPreviewSizes { get; } = new List<Size> { new Size(1920, 1080), new Size(1280, 720) };
            public string FocusMode { get; set; }
            public string FlashMode { get; set; }
            public Size PreviewSize { get; private set; }
            public void SetPreviewSize(int width, int height) => PreviewSize = new Size(width, height);
        }
    }
}

namespace Android.Media
{
    public enum MediaActionSoundType { ShutterClick = 0 }

    public class MediaActionSound : Java.Lang.Object
    {
        public void Play(MediaActionSoundType soundName) => Screen.Notice("Camera shutter sound");
    }
}
