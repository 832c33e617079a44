// Stand-in for Android.Widget of the Android platform assembly: text and image views, layouts, toasts.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using DeviceScreen;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        private readonly string text;
        private Toast(string text) { this.text = text; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Screen.Notice(text);
    }

    public class TextView : View
    {
        private Drawable[] drawables = new Drawable[4];

        public TextView(Context context) : base(context) { }

        public string Text { get; set; } = "";
        public int CurrentTextColor { get; private set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public ActionMode.ICallback CustomSelectionActionModeCallback { get; set; }
        public InputTypes InputType { get; set; }

        public int Length() => Text?.Length ?? 0;
        public void SetTextColor(Color color) => CurrentTextColor = color;
        public void SetRawInputType(InputTypes type) => InputType = type;
        public Drawable[] GetCompoundDrawables() => (Drawable[])drawables.Clone();

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) =>
            drawables = new[] { left, top, right, bottom };

        /// <summary>Start and end are left and right on the stand-in's left-to-right screen.</summary>
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) =>
            SetCompoundDrawablesWithIntrinsicBounds(start, top, end, bottom);
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }

        public void SetSelection(int index) => SetSelection(index, index);
        public void SetSelection(int start, int stop)
        {
            if (start < 0 || stop > Length() || start > Length()) throw new IndexOutOfRangeException();
            SelectionStart = start;
            SelectionEnd = stop;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public Drawable Drawable { get; private set; }
        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Resources, bm);
        public void SetColorFilter(Color color) => Drawable?.SetColorFilter(color, PorterDuff.Mode.SrcAtop);
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}
