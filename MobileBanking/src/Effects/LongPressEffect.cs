using System.Windows.Input;
using Xamarin.Forms;

namespace MobileBanking.Effects
{
    /// <summary>
    /// Captures a <see cref="Element" />'s long press action (e.g iOS - 3D Touch/Peek, Android - Long Click), effectively
    /// stopping any propagation of that event which is not swallowed upon click action
    /// </summary>
    public class LongPressEffect : RoutingEffect
    {
        /// <summary>
        /// Initializes a<see cref="LongPressEffect" /> class
        /// </summary>
        public LongPressEffect() : base("MobileBanking.LongPressEffect") { } 

        // The Command bound from XAML to execute on long press - ICommand is used to ensure full MVVM-ness in bindings
        public static readonly BindableProperty CommandProperty =
            BindableProperty.CreateAttached("Command", typeof(ICommand), typeof(LongPressEffect), null);

        /// <summary>
        /// The attached property lets any element carry a command without subclassing. The platform
        /// effect reads it on long press.
        /// </summary>
        public static ICommand GetCommand( BindableObject view ) => (ICommand)view.GetValue( CommandProperty );

        public static void SetCommand( BindableObject view, ICommand value ) => view.SetValue( CommandProperty, value );

        // The parameter which will travel in to the command every time it is executed
        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.CreateAttached("CommandParameter", typeof(object), typeof(LongPressEffect), null);

        /// <summary>
        /// Passed to the command each time it runs. It is null when not set.
        /// </summary>
        public static object GetCommandParameter( BindableObject view ) => view.GetValue( CommandParameterProperty );

        public static void SetCommandParameter( BindableObject view, object value ) => view.SetValue( CommandParameterProperty, value );
    }
}
