// Stand-in for Android.Views (+ .InputMethods) of the Android platform assembly: an in-memory view tree.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Widget;

namespace Android.OS
{
    public interface IBinder : Runtime.IJavaObject { }
}

namespace Android.Views
{
    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }
    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = int.MinValue }

    public interface IMenu : Runtime.IJavaObject { }
    public interface IMenuItem : Runtime.IJavaObject { }

    public interface IWindowManager : Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    /// <summary>The stand-in phone's screen: 1080 × 1920 pixels at density 3, upright.</summary>
    public class Display : Java.Lang.Object
    {
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.WidthPixels = 1080;
            outMetrics.HeightPixels = 1920;
            outMetrics.Density = 3f;
        }
    }

    public class Window : Java.Lang.Object
    {
        public Color StatusBarColor { get; private set; }
        public void SetStatusBarColor(Color color) => StatusBarColor = color;
    }

    public class MotionEvent : Java.Lang.Object
    {
        readonly float x;
        public MotionEvent(MotionEventActions action, float x) { Action = action; this.x = x; }
        public MotionEventActions Action { get; }
        /// <summary>Where the touch is across the view, from its left edge.</summary>
        public float GetX() => x;
    }

    public abstract class ActionMode : Java.Lang.Object
    {
        public interface ICallback : Runtime.IJavaObject
        {
            bool OnActionItemClicked(ActionMode mode, IMenuItem item);
            bool OnCreateActionMode(ActionMode mode, IMenu menu);
            void OnDestroyActionMode(ActionMode mode);
            bool OnPrepareActionMode(ActionMode mode, IMenu menu);
        }
    }

    public class GestureDetector : Java.Lang.Object
    {
        public GestureDetector(IOnGestureListener listener) { Listener = listener; }
        public IOnGestureListener Listener { get; }

        public interface IOnGestureListener : Runtime.IJavaObject { }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener
        {
            public virtual void OnLongPress(MotionEvent e) { }
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY) => false;
            public virtual bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY) => false;
            public virtual void OnShowPress(MotionEvent e) { }
            public virtual bool OnSingleTapConfirmed(MotionEvent e) => false;
        }
    }

    public class View : Java.Lang.Object
    {
        private readonly Context context;
        private Drawable background;

        public View() : this(App.Application.Context) { }
        public View(Context context) { this.context = context; }

        public interface IOnTouchListener : Runtime.IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }

        public event EventHandler Click;
        public event EventHandler LongClick;
        /// <summary>A tap on the view: its click handlers run; false when it has none.</summary>
        public bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }
        public bool HasOnClickListeners => Click != null;
        /// <summary>A long press on the view: its long-click handlers run; false when it has none.</summary>
        public bool PerformLongClick() { LongClick?.Invoke(this, EventArgs.Empty); return LongClick != null; }

        public Context Context => context;
        public Resources Resources => Resources.System;
        public int Id { get; set; }
        public string ContentDescription { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public bool LongClickable { get; set; } = true;
        public bool SoundEffectsEnabled { get; set; } = true;
        public LayerType LayerType { get; private set; }
        public ColorStateList BackgroundTintList { get; set; }
        public IOnTouchListener TouchListener { get; private set; }
        /// <summary>Views of the stand-in are never attached to a native window.</summary>
        public IBinder WindowToken => null;

        public Drawable Background { get => background; set => background = value; }
        public void SetBackground(Drawable drawable) => background = drawable;
        public void SetBackgroundDrawable(Drawable drawable) => background = drawable;
        public void SetBackgroundColor(Color color) { var d = new GradientDrawable(); d.SetColor(color); background = d; }
        public void SetOnTouchListener(IOnTouchListener listener) => TouchListener = listener;
        public void SetLayerType(LayerType layerType, Paint paint) => LayerType = layerType;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = widthMeasureSpec & 0x3FFFFFFF;
            MeasuredHeight = heightMeasureSpec & 0x3FFFFFFF;
        }

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l; Top = t; Right = r; Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        public View FindViewById(int id) => Id == id ? this : (this as ViewGroup)?.Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup() { }
        public ViewGroup(Context context) : base(context) { }

        public void AddView(View child) { Children.Add(child); child.Parent = this; }
        public int ChildCount => Children.Count;
        public View GetChildAt(int index) => Children[index];

        /// <summary>Each child fills the group, or takes the size its layout parameters give.</summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            foreach (var child in Children)
                child.Layout(0, 0, child.LayoutParameters?.Width > 0 ? child.LayoutParameters.Width : right - left,
                    child.LayoutParameters?.Height > 0 ? child.LayoutParameters.Height : bottom - top);
        }

        public void BringChildToFront(View child)
        {
            if (Children.Remove(child)) Children.Add(child);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }

    /// <summary>Builds views from the app's layout files (Resources/layout/NAME.xml beside the program), the layout and view ids
    /// named as in the app's Resource class.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private const string Android = "{http://schemas.android.com/apk/res/android}";
        private readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }

        private Type Resource(string kind) =>
            context.GetType().Assembly.GetTypes().Single(t => t.Name == "Resource" && t.GetNestedType(kind) != null).GetNestedType(kind);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = Resource("Layout").GetFields().Single(f => (int)f.GetValue(null) == resource).Name;
            var view = Build(XElement.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml")));
            if (attachToRoot) root?.AddView(view);
            return view;
        }

        private View Build(XElement e)
        {
            var tag = e.Name.LocalName;
            var type = typeof(View).Assembly.GetType("Android.Widget." + tag) ?? typeof(View).Assembly.GetType("Android.Views." + tag);
            var view = (View)Activator.CreateInstance(type, context);
            view.LayoutParameters = new ViewGroup.MarginLayoutParams(Size((string)e.Attribute(Android + "layout_width")), Size((string)e.Attribute(Android + "layout_height")));
            if (((string)e.Attribute(Android + "id"))?.Split('/')[1] is { } id) view.Id = (int)Resource("Id").GetField(id).GetValue(null);
            view.ContentDescription = (string)e.Attribute(Android + "contentDescription");
            if (view is TextView text) text.Text = (string)e.Attribute(Android + "text") ?? "";
            foreach (var child in e.Elements()) ((ViewGroup)view).AddView(Build(child));
            return view;
        }

        private int Size(string size) => size switch
        {
            "match_parent" or "fill_parent" => -1,
            "wrap_content" => -2,
            _ => (int)(float.Parse(size.Replace("dp", ""), System.Globalization.CultureInfo.InvariantCulture) * context.Resources.DisplayMetrics.Density),
        };
    }

    public class TextureView : View
    {
        public TextureView(Context context) : base(context) { }

        public interface ISurfaceTextureListener : Runtime.IJavaObject
        {
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }

        private SurfaceTexture surface;

        public ISurfaceTextureListener SurfaceTextureListener { get; set; }
        /// <summary>What the view shows: the picture in front of the camera.</summary>
        public Bitmap Bitmap => new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1), Hardware.Camera.InFront);

        /// <summary>Once laid out with a size, the view's surface is ready and its listener is told.</summary>
        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            if (surface != null || SurfaceTextureListener == null || Width == 0 || Height == 0) return;
            surface = new SurfaceTexture();
            SurfaceTextureListener.OnSurfaceTextureAvailable(surface, Width, Height);
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0 }

    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>The stand-in shows no soft keyboard; a window is told to hide it only when there is one.</summary>
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}
