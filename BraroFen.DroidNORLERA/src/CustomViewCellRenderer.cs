/*
 * Registered for CustomViewCell, this renderer paints a selected cell with the cell's
 * SelectedItemBackgroundColor and puts back the view's original background when selection ends.
 * GetCellCore stores the view and its background and resets the flag; OnCellPropertyChanged then
 * reacts to IsSelected changes.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BraroFen.ViewModal;
using BraroFen.DroidNORLERA;
using View = Android.Views.View;

[assembly: ExportRenderer(typeof(CustomViewCell), typeof(CustomViewCellRenderer))]
namespace BraroFen.DroidNORLERA
{
    public class CustomViewCellRenderer : ViewCellRenderer
    {
        View _cellCore;
        Drawable _unselectedBackground;
        bool _selected;

        protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, Context context)
        {
            _cellCore = base.GetCellCore(item, convertView, parent, context);

            _selected = false;

            _unselectedBackground = _cellCore.Background;

            return _cellCore;
        }

        protected override void OnCellPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            base.OnCellPropertyChanged(sender, args);

            if (args.PropertyName == "IsSelected")
            {
                // The flag flips on every IsSelected change instead of reading the new value. For
                // example, the first change applies the colour, the second restores the saved
                // background, and the third applies the colour again.
                _selected = !_selected;

                if (_selected)
                {
                    var cell = sender as CustomViewCell;
                    _cellCore.SetBackgroundColor(cell.SelectedItemBackgroundColor.ToAndroid());
                }
                else
                {
                    _cellCore.SetBackground(_unselectedBackground);
                }
            }
        }
    }
}
