// Stand-in for XamEffects: Commands.Tap runs its command when the view is tapped; TouchEffect.Color is the touch feedback colour.
using System.Windows.Input;
using Xamarin.Forms;

namespace XamEffects
{
    public static class Commands
    {
        public static readonly BindableProperty TapProperty = BindableProperty.CreateAttached("Tap", typeof(ICommand), typeof(Commands), null, propertyChanged: TapChanged);
        public static readonly BindableProperty TapParameterProperty = BindableProperty.CreateAttached("TapParameter", typeof(object), typeof(Commands), null);

        public static ICommand GetTap(BindableObject view) => (ICommand)view.GetValue(TapProperty);
        public static void SetTap(BindableObject view, ICommand value) => view.SetValue(TapProperty, value);
        public static object GetTapParameter(BindableObject view) => view.GetValue(TapParameterProperty);
        public static void SetTapParameter(BindableObject view, object value) => view.SetValue(TapParameterProperty, value);

        /// <summary>The first command set adds the tap recognizer; it runs whatever command is set at tap time.</summary>
        static void TapChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (!(bindable is View view) || oldValue != null) return;
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) =>
            {
                var command = GetTap(view);
                var parameter = GetTapParameter(view);
                if (command?.CanExecute(parameter) == true) command.Execute(parameter);
            };
            view.GestureRecognizers.Add(tap);
        }
    }

    public static class TouchEffect
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.CreateAttached("Color", typeof(Color), typeof(TouchEffect), Color.Default);

        public static Color GetColor(BindableObject view) => (Color)view.GetValue(ColorProperty);
        public static void SetColor(BindableObject view, Color value) => view.SetValue(ColorProperty, value);
    }
}
