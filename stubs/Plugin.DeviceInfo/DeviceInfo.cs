// Stand-in for Xam.Plugin.DeviceInfo: the app imports the namespace only.
namespace Plugin.DeviceInfo { internal static class Imported { } }
