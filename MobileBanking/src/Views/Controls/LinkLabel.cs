/*
 * A Label that runs a bindable command when tapped. The constructor removes any existing gesture
 * recognizers and adds a single tap recognizer. On each tap that recognizer checks
 * Command.CanExecute with CommandParameter and calls Execute only if it returns true.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileBanking.Views.Controls
{
    public class LinkLabel : Label
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LinkLabel));

        public System.Windows.Input.ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }

            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(LinkLabel));

        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }

            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        #region Constructors

        public LinkLabel()
        {
            Initialize();
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Each read of this property builds a new Command, but Initialize reads it only once. The
        /// lambda reads Command and CommandParameter at tap time, so bindings set after
        /// construction still take effect.
        /// </summary>
        private System.Windows.Input.ICommand TapCommand => new Command(() =>
        {
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        });

        #endregion

        #region Private methods

        private void Initialize()
        {
            // Clearing first leaves the tap recognizer as the only gesture on the label.
            GestureRecognizers.Clear();
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = TapCommand,
            });
        }

        #endregion
    }
}
