// Stand-in for Plugin.DeviceOrientation: the screen turns to a locked orientation and stays there until unlocked.
using DeviceScreen;
using Plugin.DeviceOrientation.Abstractions;

namespace Plugin.DeviceOrientation.Abstractions
{
    public enum DeviceOrientations { Undefined, Landscape, Portrait, PortraitFlipped, LandscapeLeft, LandscapeRight }

    public interface IDeviceOrientation
    {
        DeviceOrientations CurrentOrientation { get; }
        void LockOrientation(DeviceOrientations orientation, DeviceOrientations startingOrientation = default);
        void UnlockOrientation();
    }
}

namespace Plugin.DeviceOrientation
{
    public static class CrossDeviceOrientation
    {
        public static IDeviceOrientation Current { get; } = new Orientation();

        class Orientation : IDeviceOrientation
        {
            /// <summary>The way the device is held; the text screen is upright.</summary>
            const DeviceOrientations Held = DeviceOrientations.Portrait;
            DeviceOrientations? _locked;

            public DeviceOrientations CurrentOrientation => _locked ?? Held;

            public void LockOrientation(DeviceOrientations orientation, DeviceOrientations startingOrientation = default)
            {
                if (_locked == orientation) return;
                _locked = orientation;
                Screen.Notice($"Screen turned to {orientation}");
            }

            public void UnlockOrientation()
            {
                if (_locked == null) return;
                _locked = null;
                Screen.Notice($"Screen turned to {Held}");
            }
        }
    }
}
