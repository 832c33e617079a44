// Stand-in for Prism.Forms: navigation by registered names, absolute ("/A/B") and relative ("A", "../A") paths with query strings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Prism.Ioc;
using Xamarin.Forms;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }
        event EventHandler IsActiveChanged;
    }
}

namespace Prism.Navigation
{
    public enum NavigationMode { Back, New, Forward, Refresh }

    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        T GetValue<T>(string key);
        bool TryGetValue<T>(string key, out T value);
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        internal NavigationMode Mode { get; set; } = NavigationMode.New;

        public NavigationParameters() { }

        /// <summary>Reads a query string: "a=1&amp;b=x%20y" (with or without a leading '?').</summary>
        public NavigationParameters(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                Add(Uri.UnescapeDataString(parts[0]), parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : null);
            }
        }

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(e => e.Key == key);

        public T GetValue<T>(string key) => TryGetValue(key, out T value) ? value : default;

        /// <summary>Finds the key; a value of another type (e.g. text from a query string) is converted.</summary>
        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries.Where(e => e.Key == key))
            {
                if (entry.Value is T typed) { value = typed; return true; }
                if (entry.Value == null) { value = default; return true; }
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                var converter = TypeDescriptor.GetConverter(type);
                if (converter.CanConvertFrom(entry.Value.GetType())) { value = (T)converter.ConvertFrom(null, CultureInfo.InvariantCulture, entry.Value); return true; }
                if (entry.Value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) { value = (T)Convert.ChangeType(entry.Value, type, CultureInfo.InvariantCulture); return true; }
            }
            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal NavigationParameters With(INavigationParameters more, NavigationMode mode)
        {
            if (more != null) foreach (var entry in more) Add(entry.Key, entry.Value);
            Mode = mode;
            return this;
        }
    }

    public static class INavigationParametersExtensions
    {
        public static NavigationMode GetNavigationMode(this INavigationParameters parameters) => (parameters as NavigationParameters)?.Mode ?? NavigationMode.New;
    }

    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware { }

    public interface IInitialize
    {
        void Initialize(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }

    public interface IConfirmNavigation
    {
        bool CanNavigate(INavigationParameters parameters);
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);
        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);
    }

    /// <summary>
    /// Navigates from its page (or, for the application's service, from the page shown).
    /// Pages are made by the container from their registered names; each reached page and its
    /// view model get Initialize, then OnNavigatedTo once the whole path is in place; the page
    /// left gets CanNavigate first and OnNavigatedFrom after; removed pages get Destroy.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container, Page page)
        {
            _container = container;
            Page = page;
        }

        public Page Page { get; }

        static Application App => Application.Current;

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true) =>
            Run(() => Navigate(name, parameters, useModalNavigation, animated));

        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true) =>
            NavigateAsync(uri.IsAbsoluteUri ? uri.AbsolutePath + uri.Query : uri.OriginalString, parameters, useModalNavigation, animated);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true) =>
            Run(async () =>
            {
                var page = Leaf(Page ?? App.MainPage);
                var back = new NavigationParameters().With(parameters, NavigationMode.Back);
                var nav = NavigationPageOf(page);
                var modal = useModalNavigation ?? !(nav != null && nav.Navigation.NavigationStack.Count > 1);
                if (!CanNavigate(page, back)) return false;
                if (modal)
                {
                    if (App.MainPage.Navigation.ModalStack.Count == 0) return false;
                    await App.MainPage.Navigation.PopModalAsync(animated);
                }
                else
                {
                    if (nav == null || nav.Navigation.NavigationStack.Count < 2) return false;
                    await nav.PopAsync(animated);
                }
                Arrive(page, modal ? Leaf(App.MainPage) : nav.CurrentPage, back);
                Destroy(page);
                return true;
            });

        public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null) =>
            Run(async () =>
            {
                var page = Leaf(Page ?? App.MainPage);
                var nav = NavigationPageOf(page);
                var back = new NavigationParameters().With(parameters, NavigationMode.Back);
                if (nav == null || !CanNavigate(page, back)) return false;
                var removed = nav.Navigation.NavigationStack.Skip(1).ToList();
                await nav.PopToRootAsync(false);
                Arrive(page, nav.RootPage, back);
                removed.ForEach(Destroy);
                return true;
            });

        /// <summary>Shows the tab registered under the name in the TabbedPage that holds this page.</summary>
        internal Task<INavigationResult> SelectTabAsync(string name, INavigationParameters parameters) =>
            Run(() =>
            {
                var tabbed = Ancestors(Page ?? Leaf(App.MainPage)).OfType<TabbedPage>().FirstOrDefault();
                var tab = tabbed == null ? null : FindTab(tabbed, name);
                if (tab == null) return Task.FromResult(false);
                var from = tabbed.CurrentPage;
                var to = new NavigationParameters().With(parameters, NavigationMode.New);
                if (!CanNavigate(from, to)) return Task.FromResult(false);
                tabbed.CurrentPage = tab;
                Arrive(from, Leaf(tab), to);
                return Task.FromResult(true);
            });

        static async Task<INavigationResult> Run(Func<Task<bool>> navigation)
        {
            try
            {
                return new NavigationResult { Success = await navigation() };
            }
            catch (Exception e)
            {
                return new NavigationResult { Exception = e };
            }
        }

        async Task<bool> Navigate(string path, INavigationParameters parameters, bool? useModalNavigation, bool animated)
        {
            var absolute = path.StartsWith("/");
            var segments = new Queue<string>(path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            var from = Leaf(Page ?? App.MainPage);
            var pending = new List<(Page Page, INavigationParameters Parameters)>();
            if (from != null && !CanNavigate(from, Parameters(segments.LastOrDefault(), parameters))) return false;

            if (absolute)
            {
                var old = App.MainPage;
                var segment = segments.Dequeue();
                var root = Create(segment, parameters, pending);
                await Continue(root, segments, parameters, useModalNavigation, animated, pending);
                App.MainPage = root;
                Arrive(from, pending);
                if (old != null) Destroy(old);
                return true;
            }

            var current = Page ?? from;
            var removed = new List<Page>();
            while (segments.Count > 0 && segments.Peek() == "..")
            {
                segments.Dequeue();
                var nav = NavigationPageOf(current);
                var stack = nav?.Navigation.NavigationStack;
                var index = stack?.ToList().IndexOf(Ancestors(current).First(stack.Contains)) ?? -1;
                if (index < 1) throw new InvalidOperationException("Cannot go back from the first page");
                removed.Add(stack[index]);
                current = stack[index - 1];
            }
            var top = removed.Count > 0 ? NavigationPageOf(current).CurrentPage : current;
            await Continue(top, segments, parameters, useModalNavigation, animated, pending);
            foreach (var page in removed)
            {
                page.Navigation.RemovePage(page);
                Destroy(page);
            }
            Arrive(from, pending);
            return true;
        }

        /// <summary>Places the next segment's page into or over the current one, then goes on from it.</summary>
        async Task Continue(Page current, Queue<string> segments, INavigationParameters parameters, bool? useModalNavigation, bool animated, List<(Page, INavigationParameters)> pending)
        {
            if (segments.Count == 0) return;
            var segment = segments.Dequeue();
            var type = PageNavigationRegistry.GetPageType(Name(segment)) ?? throw new InvalidOperationException($"No page is registered as {Name(segment)}");
            Page next;
            switch (current)
            {
                case NavigationPage nav when useModalNavigation != true:
                    var root = nav.RootPage;
                    if (root != null && root.GetType() == type)
                    {
                        var popped = nav.Navigation.NavigationStack.Skip(1).ToList();
                        await nav.PopToRootAsync(false);
                        popped.ForEach(Destroy);
                        next = Reuse(root, segment, parameters, pending);
                    }
                    else
                    {
                        var old = nav.Navigation.NavigationStack.ToList();
                        next = Create(segment, parameters, pending);
                        await nav.PushAsync(next, animated && old.Count > 0);
                        foreach (var page in old)
                        {
                            nav.Navigation.RemovePage(page);
                            Destroy(page);
                        }
                    }
                    break;
                case TabbedPage tabbed when useModalNavigation != true && FindTab(tabbed, Name(segment)) is Page tab:
                    tabbed.CurrentPage = tab;
                    next = Reuse(tab, segment, parameters, pending);
                    break;
                case FlyoutPage flyout when useModalNavigation != true:
                    var detail = flyout.Detail;
                    if (detail != null && detail.GetType() == type)
                        next = Reuse(detail, segment, parameters, pending);
                    else
                    {
                        next = Create(segment, parameters, pending);
                        flyout.Detail = next;
                        if (detail != null) Destroy(detail);
                    }
                    flyout.IsPresented = false;
                    break;
                default:
                    next = Create(segment, parameters, pending);
                    var holder = NavigationPageOf(current);
                    if (useModalNavigation ?? holder == null)
                        await (App.MainPage ?? current).Navigation.PushModalAsync(next, animated);
                    else
                        await holder.PushAsync(next, animated);
                    break;
            }
            await Continue(next, segments, parameters, useModalNavigation, animated, pending);
        }

        Page Create(string segment, INavigationParameters parameters, List<(Page, INavigationParameters)> pending)
        {
            var page = (Page)_container.Resolve(typeof(object), Name(segment));
            var segmentParameters = Parameters(segment, parameters);
            if (page is TabbedPage tabbed && segmentParameters.TryGetValue("selectedTab", out string selected) && FindTab(tabbed, selected) is Page tab)
                tabbed.CurrentPage = tab;
            ActiveAware.Track(page);
            Call<IInitialize>(page, p => p.Initialize(segmentParameters));
            if (page is TabbedPage withTabs)
                foreach (var child in withTabs.Children) Call<IInitialize>(Leaf(child), p => p.Initialize(segmentParameters));
            pending.Add((page, segmentParameters));
            return page;
        }

        static Page Reuse(Page page, string segment, INavigationParameters parameters, List<(Page, INavigationParameters)> pending)
        {
            var segmentParameters = Parameters(segment, parameters);
            if (page is TabbedPage tabbed && segmentParameters.TryGetValue("selectedTab", out string selected) && FindTab(tabbed, selected) is Page tab)
                tabbed.CurrentPage = tab;
            pending.Add((page, segmentParameters));
            return page;
        }

        static string Name(string segment) => segment.Split('?')[0];

        static NavigationParameters Parameters(string segment, INavigationParameters parameters)
        {
            var query = segment?.IndexOf('?') >= 0 ? segment.Substring(segment.IndexOf('?')) : null;
            return new NavigationParameters(query).With(parameters, NavigationMode.New);
        }

        static Page FindTab(TabbedPage tabbed, string name)
        {
            var type = PageNavigationRegistry.GetPageType(name);
            return tabbed.Children.FirstOrDefault(child => Leaf(child).GetType() == type || child.GetType() == type);
        }

        /// <summary>The page shown inside a page: the top of a navigation stack, the selected tab, the detail, or the top modal page.</summary>
        internal static Page Leaf(Page page)
        {
            if (page == null) return null;
            if (page == App.MainPage && page.Navigation.ModalStack.Count > 0) return Leaf(page.Navigation.ModalStack.Last());
            switch (page)
            {
                case NavigationPage nav: return nav.CurrentPage == null ? nav : Leaf(nav.CurrentPage);
                case TabbedPage tabbed: return tabbed.CurrentPage == null ? tabbed : Leaf(tabbed.CurrentPage);
                case FlyoutPage flyout: return flyout.Detail == null ? flyout : Leaf(flyout.Detail);
                default: return page;
            }
        }

        static IEnumerable<Page> Ancestors(Page page)
        {
            for (Element element = page; element != null; element = element.Parent)
                if (element is Page p) yield return p;
        }

        static NavigationPage NavigationPageOf(Page page) => Ancestors(page).Skip(1).OfType<NavigationPage>().FirstOrDefault();

        static bool CanNavigate(Page page, INavigationParameters parameters)
        {
            var allowed = true;
            Call<IConfirmNavigation>(page, p => allowed &= p.CanNavigate(parameters));
            return allowed;
        }

        static void Arrive(Page from, List<(Page Page, INavigationParameters Parameters)> pending)
        {
            if (pending.Count == 0) return;
            if (from != null) Call<INavigatedAware>(from, p => p.OnNavigatedFrom(pending.Last().Parameters));
            foreach (var (page, parameters) in pending)
            {
                Call<INavigatedAware>(page, p => p.OnNavigatedTo(parameters));
                if (page is TabbedPage tabbed && tabbed.CurrentPage != null && !pending.Any(x => x.Page == tabbed.CurrentPage))
                    Call<INavigatedAware>(Leaf(tabbed.CurrentPage), p => p.OnNavigatedTo(parameters));
            }
        }

        static void Arrive(Page from, Page to, INavigationParameters parameters)
        {
            if (from != null) Call<INavigatedAware>(from, p => p.OnNavigatedFrom(parameters));
            Call<INavigatedAware>(to, p => p.OnNavigatedTo(parameters));
        }

        /// <summary>Destroys a page, the pages it holds, and their view models.</summary>
        static void Destroy(Page page)
        {
            switch (page)
            {
                case NavigationPage nav: nav.Navigation.NavigationStack.ToList().ForEach(Destroy); break;
                case TabbedPage tabbed: tabbed.Children.ToList().ForEach(Destroy); break;
                case FlyoutPage flyout: Destroy(flyout.Flyout); if (flyout.Detail != null) Destroy(flyout.Detail); break;
            }
            page.Navigation.ModalStack.ToList().ForEach(Destroy);
            Call<IDestructible>(page, p => p.Destroy());
        }

        /// <summary>Calls the page and then its own view model (not one inherited from its parent) where they implement T.</summary>
        internal static void Call<T>(Page page, Action<T> action) where T : class
        {
            if (page is T view) action(view);
            if (page?.BindingContext is T viewModel && !ReferenceEquals(viewModel, page) && page.BindingContext != page.Parent?.BindingContext) action(viewModel);
        }
    }

    /// <summary>Keeps IsActive on the page shown by each NavigationPage and TabbedPage made by navigation.</summary>
    static class ActiveAware
    {
        public static void Track(Page page)
        {
            Page shown = null;
            void Show(Page next)
            {
                if (next == shown) return;
                Set(shown, false);
                shown = next;
                Set(shown, true);
            }
            switch (page)
            {
                case NavigationPage nav:
                    nav.Pushed += (s, e) => Show(nav.CurrentPage);
                    nav.Popped += (s, e) => Show(nav.CurrentPage);
                    nav.PoppedToRoot += (s, e) => Show(nav.CurrentPage);
                    break;
                case TabbedPage tabbed:
                    tabbed.CurrentPageChanged += (s, e) => Show(tabbed.CurrentPage);
                    Show(tabbed.CurrentPage);
                    break;
            }
        }

        static void Set(Page page, bool active)
        {
            if (page is NavigationPage nav) page = nav.CurrentPage;
            if (page != null) PageNavigationService.Call<IActiveAware>(page, p => p.IsActive = active);
        }
    }
}

namespace Prism.Navigation.TabbedPages
{
    public static class TabbedNavigationExtensions
    {
        public static Task<INavigationResult> SelectTabAsync(this INavigationService navigationService, string name, INavigationParameters parameters = null) =>
            ((PageNavigationService)navigationService).SelectTabAsync(name, parameters);
    }
}
