// Stand-in for Android.OS, Android.Net, Android.Provider, Android.Database, Android.Util and Android.Text of the Android platform assembly.
using System;

namespace Android.OS
{
    public enum BuildVersionCodes { R = 30 }

    public class Bundle : Java.Lang.Object { }

    /// <summary>What the stand-in phone reports about itself.</summary>
    public static class Build
    {
        public static string Manufacturer => "Stand-in";
        public static string Model => Environment.MachineName;
        public static string Id => Environment.OSVersion.VersionString;

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
            public static string Sdk => ((int)SdkInt).ToString();
        }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string text;
        private Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Scheme => text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null;
        public string Path => System.Uri.TryCreate(text, UriKind.Absolute, out var u) ? System.Uri.UnescapeDataString(u.AbsolutePath) : text;
        public string LastPathSegment => Path.TrimEnd('/').Split('/')[^1];
        public override string ToString() => text;
    }
}

namespace Android.Provider
{
    public static class ContactsContract
    {
        public static class Contacts
        {
            public static Net.Uri ContentUri { get; } = Net.Uri.Parse("content://com.android.contacts/contacts");

            public static class InterfaceConsts
            {
                public const string Id = "_id";
                public const string DisplayName = "display_name";
                public const string PhotoUri = "photo_uri";
                public const string PhotoThumbnailUri = "photo_thumb_uri";
            }
        }

        public static class CommonDataKinds
        {
            public static class Phone
            {
                public const string ContentType = "vnd.android.cursor.dir/phone_v2";

                public static class InterfaceConsts
                {
                    public const string Number = "data1";
                }
            }
        }
    }
}

namespace Android.Database
{
    public interface ICursor : Runtime.IJavaObject
    {
        bool MoveToFirst();
        bool MoveToNext();
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        long GetLong(int columnIndex);
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density;
        public int HeightPixels;
        public int WidthPixels;
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { TextVariationPassword = 0x80 }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : Runtime.IJavaObject { }

    public class PasswordTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}
