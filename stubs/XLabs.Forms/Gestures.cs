// Stand-in for XLabs.Forms: the gesture result the app's handler reads; the other namespaces are imported only.
namespace XLabs.Forms
{
    public enum GestureType { SingleTap, DoubleTap, LongPress }
}

namespace XLabs.Forms.Behaviors
{
    public class GestureResult
    {
        public GestureType GestureType { get; set; }
    }
}

namespace XLabs.Forms.Controls { internal static class Imported { } }

namespace XLabs.Forms.Mvvm { internal static class Imported { } }

namespace XLabs.Forms.Extensions { internal static class Imported { } }
