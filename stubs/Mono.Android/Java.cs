// Stand-in for the Java interop base types of the Android platform assembly.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IJavaObject, IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; }
        public void Dispose() { }
    }
}

namespace Java.Lang.Reflect
{
    public static class Array { }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public string Name => System.IO.Path.GetFileName(Path);
    }
}

namespace Java.Interop
{
    // Namespaces show only through a type; the heads import these two for no member.
    public interface IJavaPeerable { }
}

namespace Org.W3c.Dom
{
    public interface INode { }
}
