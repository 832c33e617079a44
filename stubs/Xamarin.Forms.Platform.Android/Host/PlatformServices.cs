// Stand-in for the Xamarin.Forms Android platform services: main thread, timers, named sizes and colours, the user store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class PlatformServices : IPlatformServices, ISystemResourcesProvider, IDeserializer
    {
        private static readonly HttpClient http = new HttpClient();
        private readonly MainThread main;
        private readonly UserStore store;

        public PlatformServices(MainThread main, string folder)
        {
            this.main = main;
            store = new UserStore(folder);
        }

        public bool IsInvokeRequired => !main.IsCurrent;
        /// <summary>The phone's dark mode setting: DEVICE_THEME "dark", else light.</summary>
        public OSAppTheme RequestedTheme => Environment.GetEnvironmentVariable("DEVICE_THEME") == "dark" ? OSAppTheme.Dark : OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => main.Post(_ => action(), null);
        public Ticker CreateTicker() => new MainTicker(main);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => GetHash(input);
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => store;
        public void OpenUriAction(Uri uri) => DeviceScreen.Screen.Notice("Opened " + uri);
        public void QuitApplication() => (Forms.Context as global::Android.App.Activity)?.Finish();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body or NamedSize.Subtitle => 16, NamedSize.Caption => 12, NamedSize.Title => 24, NamedSize.Header => 96,
            _ => typeof(InputView).IsAssignableFrom(targetElementType) || targetElementType == typeof(Picker) ? 18 : 14,
        };

        /// <summary>The phone's colours by name; the stand-in knows the plain colour names.</summary>
        public Color GetNamedColor(string name) =>
            typeof(Color).GetField(name ?? "", BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase)?.GetValue(null) as Color? ?? Color.Default;

        /// <summary>Repeats the callback on the main thread after each interval while it returns true.</summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) =>
            Task.Delay(interval).ContinueWith(_ => main.Post(__ => { if (callback()) StartTimer(interval, callback); }, null));

        public IResourceDictionary GetSystemResources()
        {
            var styles = new ResourceDictionary();
            foreach (var (key, size) in new[] { (Device.Styles.TitleStyleKey, NamedSize.Title), (Device.Styles.SubtitleStyleKey, NamedSize.Subtitle),
                (Device.Styles.BodyStyleKey, NamedSize.Body), (Device.Styles.CaptionStyleKey, NamedSize.Caption),
                (Device.Styles.ListItemTextStyleKey, NamedSize.Default), (Device.Styles.ListItemDetailTextStyleKey, NamedSize.Small) })
                styles[key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = GetNamedSize(size, typeof(Label), false) } } };
            return styles;
        }

        // Application.Properties, kept in a file of the user store.
        private const string PropertyStore = "PropertyStore.forms";
        private static readonly DataContractSerializer serializer = new DataContractSerializer(typeof(Dictionary<string, object>));

        public async Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!await store.GetFileExistsAsync(PropertyStore)) return new Dictionary<string, object>();
            using var stream = await store.OpenFileAsync(PropertyStore, FileMode.Open, FileAccess.Read);
            return (IDictionary<string, object>)serializer.ReadObject(stream);
        }

        public async Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            using var stream = await store.OpenFileAsync(PropertyStore, FileMode.Create, FileAccess.Write);
            serializer.WriteObject(stream, new Dictionary<string, object>(properties));
        }

        /// <summary>Animation frames on the main thread, about sixty a second.</summary>
        private sealed class MainTicker : Ticker
        {
            private readonly MainThread main;
            private Timer timer;

            public MainTicker(MainThread main) { this.main = main; }

            protected override void EnableTimer() => timer = new Timer(_ => main.Post(__ => SendSignals(), null), null, 0, 16);
            protected override void DisableTimer() => timer?.Dispose();
        }

        /// <summary>The app's files, in its local data folder.</summary>
        private sealed class UserStore : IIsolatedStorageFile
        {
            private readonly string folder;

            public UserStore(string folder) { this.folder = Directory.CreateDirectory(folder).FullName; }

            private string PathOf(string path) => Path.Combine(folder, path);
            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(PathOf(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTime(PathOf(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
        }
    }
}
