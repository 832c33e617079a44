// Stand-in for Android.Content (+ .PM, .Res) of the Android platform assembly.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Database;
using Android.Provider;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using DeviceScreen;
using Uri = Android.Net.Uri;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { GrantReadUriPermission = 0x1, NewTask = 0x10000000 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string WindowService = "window";

        private static readonly InputMethodManager inputMethods = new InputMethodManager();
        private static readonly IWindowManager windows = new WindowManagerStandIn();
        private ContentResolver contentResolver;

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public ContentResolver ContentResolver => contentResolver ??= new ContentResolver();
        public Res.Resources Resources => Res.Resources.System;
        public Context ApplicationContext => App.Application.Context;
        public PM.PackageManager PackageManager => new PM.PackageManager();
        /// <summary>The app's package: the namespace of its application or activity class, lower-cased.</summary>
        public string PackageName => GetType().Namespace?.ToLowerInvariant();

        public Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? inputMethods : name == WindowService ? (Java.Lang.Object)windows : null;

        /// <summary>Opens the other screen: the stand-in shows what it would show.</summary>
        public virtual void StartActivity(Intent intent)
        {
            var shown = intent.Target ?? intent;
            Screen.Notice(shown.Categories.Contains(Intent.CategoryHome) ? "Home screen"
                : $"Opened {shown.Data}{(shown.Type == null ? "" : " (" + shown.Type + ")")}");
        }

        private sealed class WindowManagerStandIn : Java.Lang.Object, IWindowManager
        {
            public Display DefaultDisplay { get; } = new Display();
        }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryHome = "android.intent.category.HOME";

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Uri uri) { Action = action; Data = uri; }

        public string Action { get; set; }
        public Uri Data { get; set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public IList<string> Categories { get; } = new List<string>();
        internal Intent Target { get; private set; }

        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetDataAndType(Uri data, string type) { Data = data; Type = type; return this; }

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser) { Target = target };
    }

    /// <summary>Content of the stand-in phone; its contacts come from a CSV file (BRAROFEN_CONTACTS, else contacts.csv beside this assembly) whose header names the columns.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        public Stream OpenInputStream(Uri uri) => File.OpenRead(uri.Scheme == "file" ? uri.Path : uri.ToString());

        public ICursor Query(Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var rows = Contacts();
            var id = uri.LastPathSegment;
            if (id != null && id.All(char.IsDigit))
                rows = rows.Where(r => r.TryGetValue(ContactsContract.Contacts.InterfaceConsts.Id, out var v) && v == id).ToList();
            return new ListCursor(projection, rows);
        }

        /// <summary>The contact picker: the user types the name of the contact to pick, or Cancel; null when none is picked.</summary>
        internal async Task<Intent> PickAsync(Intent pick)
        {
            var rows = Contacts();
            var name = ContactsContract.Contacts.InterfaceConsts.DisplayName;
            if (rows.Count == 0) return null;
            var chosen = await Screen.Ask("Choose a contact", rows.Select(r => r[name]).Append("Cancel").ToArray());
            var row = rows.FirstOrDefault(r => r[name] == chosen);
            var kind = pick.Type == ContactsContract.CommonDataKinds.Phone.ContentType ? "data" : "contacts";
            return row == null ? null : new Intent { Data = Uri.Parse($"content://com.android.contacts/{kind}/{row[ContactsContract.Contacts.InterfaceConsts.Id]}") };
        }

        private static List<Dictionary<string, string>> Contacts()
        {
            var path = Environment.GetEnvironmentVariable("BRAROFEN_CONTACTS") ?? Path.Combine(AppContext.BaseDirectory, "contacts.csv");
            if (!File.Exists(path)) return new List<Dictionary<string, string>>();
            var lines = File.ReadAllLines(path).Where(l => l.Trim() != "").ToArray();
            var header = lines[0].Split(',');
            return lines.Skip(1).Select(l => l.Split(',')).Select(v => header.Select((h, i) => (h, i))
                .ToDictionary(c => c.h, c => c.i < v.Length && v[c.i] != "" ? v[c.i] : null)).ToList();
        }

        private sealed class ListCursor : Java.Lang.Object, ICursor
        {
            private readonly string[] columns;
            private readonly List<Dictionary<string, string>> rows;
            private int position = -1;

            public ListCursor(string[] columns, List<Dictionary<string, string>> rows) { this.columns = columns; this.rows = rows; }

            public bool MoveToFirst() => (position = 0) < rows.Count;
            public bool MoveToNext() => ++position < rows.Count;
            public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);
            public string GetString(int columnIndex) => rows[position].TryGetValue(columns[columnIndex], out var v) ? v : null;
            public long GetLong(int columnIndex) => long.TryParse(GetString(columnIndex), out var v) ? v : 0;
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }

    [Flags]
    public enum PackageInfoFlags { MatchDefaultOnly = 0x10000 }

    public class ResolveInfo : Java.Lang.Object { }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>The stand-in screen can show any content it is asked to view.</summary>
        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags) =>
            intent.Action == Intent.ActionView && intent.Data != null ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        private ColorStateList(int color) { DefaultColor = color; }
        public int DefaultColor { get; }
        public static ColorStateList ValueOf(Graphics.Color color) => new ColorStateList(color.ToArgb());
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics
        {
            get { var metrics = new DisplayMetrics(); new Display().GetMetrics(metrics); return metrics; }
        }

        /// <summary>The stand-in screen has no system bars, so no system dimension exists.</summary>
        public int GetIdentifier(string name, string defType, string defPackage) => 0;
        public int GetDimensionPixelSize(int id) => throw new NotFoundException();

        public class NotFoundException : Exception { }
    }
}
