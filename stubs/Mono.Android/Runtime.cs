// Stand-in for Android.Runtime of the Android platform assembly.
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public interface IJavaObject { IntPtr Handle { get; } }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this IJavaObject instance) where T : class, IJavaObject => (T)instance;
    }
}
