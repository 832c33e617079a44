// Stand-in for Xamarin.Forms.InputKit: its check box, built on the Forms check box.
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class CheckBox : Xamarin.Forms.CheckBox
    {
        public enum CheckType { Material }

        public string Text { get; set; }
        public CheckType Type { get; set; }
        public Color TextColor { get; set; }

        /// <summary>A disabled check box keeps its state and takes no taps.</summary>
        public bool IsDisabled { get => !IsEnabled; set => IsEnabled = !value; }
    }
}
