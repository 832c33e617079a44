// Stand-in for the phone's display and touch: prints the page on top as text and takes the user's commands, one a line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;
using Screen = DeviceScreen.Screen;

namespace Xamarin.Forms.Platform.Android
{
    internal sealed class TextScreen
    {
        private const int Quiet = 200, Patience = 10000;
        private readonly TextWriter output;
        private readonly MainThread main;
        private readonly List<object> dialogs = new List<object>();
        private readonly List<object> targets = new List<object>();
        private readonly StringBuilder page = new StringBuilder();
        private readonly object gate = new object();
        private readonly ConditionalWeakTable<WebView, Browser> browsers = new ConditionalWeakTable<WebView, Browser>();
        private readonly ConditionalWeakTable<Page, PageRenderer> renderers = new ConditionalWeakTable<Page, PageRenderer>();
        private readonly HttpClient web = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        private Activity activity;
        private List<Page> appeared = new List<Page>();
        private string shown;
        private long seen = -1;
        private volatile bool changed;

        private TextScreen(TextWriter output)
        {
            this.output = TextWriter.Synchronized(output);
            main = MainThread.Current = new MainThread(Report);
        }

        public static TextScreen Current { get; private set; }

        /// <summary>Starts the activity as Android does, then draws the app and takes commands until the input ends or says quit.</summary>
        public static int Run(Type activityType, TextReader input, TextWriter output)
        {
            var screen = Current = new TextScreen(output);
            Screen.TakeNotices();
            HttpWatch.Start();
            MessagingCenter.Subscribe<Page, AlertArguments>(screen, Page.AlertSignalName, (_, a) => screen.Open(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(screen, Page.ActionSheetSignalName, (_, a) => screen.Open(a));
            Action poke = () => screen.changed = true;
            Screen.Changed += poke;
            var watch = new Timer(_ => screen.Watch(), null, 100, 100);
            try
            {
                lock (screen.gate)
                {
                    if (!screen.Do(() =>
                    {
                        screen.activity = (Activity)Activator.CreateInstance(activityType);
                        screen.Life("OnCreate", (Bundle)null);
                        screen.Life("OnStart");
                        screen.Life("OnResume");
                    }))
                        return 1;
                    screen.Settle();
                }
                for (string line; (line = input.ReadLine()?.Trim()) != null && line != "quit";)
                    if (line.Length > 0)
                        lock (screen.gate)
                        {
                            screen.output.WriteLine("> " + line);
                            screen.Await(line);
                            screen.Do(() => { screen.activity.OnUserInteraction(); screen.Command(line); });
                            screen.Settle();
                        }
                return 0;
            }
            finally
            {
                lock (screen.gate)
                {
                    watch.Dispose();
                    Current = null;
                }
                Screen.Changed -= poke;
                MessagingCenter.Unsubscribe<Page, AlertArguments>(screen, Page.AlertSignalName);
                MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(screen, Page.ActionSheetSignalName);
                screen.main.Stop();
                Application.ClearCurrent();
                MainThread.Current = null;
                screen.output.Flush();
            }
        }

        /// <summary>Connects the activity that loaded the application.</summary>
        public void Show(Activity activity)
        {
            this.activity = activity;
            changed = true;
        }

        private void Open(object dialog)
        {
            dialogs.Add(dialog);
            changed = true;
        }

        private void Life(string name, params object[] args) =>
            typeof(Activity).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, args.Length == 0 ? null : args);

        private void Report(Exception e)
        {
            e = e is TargetInvocationException { InnerException: { } inner } ? inner : e;
            if (e is Refused or FormatException) output.WriteLine("? " + e.Message);
            else
            {
                output.WriteLine($"! crash: {e.GetType().Name}: {e.Message}");
                Console.Error.WriteLine(e);
            }
        }

        /// <summary>Runs the work on the main thread; false when it failed or the app stopped responding.</summary>
        private bool Do(Action work, bool look = false)
        {
            try
            {
                if (main.Run(work, Patience, look)) return true;
                output.WriteLine("! App not responding");
            }
            catch (Exception e) { Report(e); }
            return false;
        }

        private bool Settled => main.Quiet(Quiet) && HttpWatch.InFlight == 0 && (Screen.Progress == null || Screen.Open != null || dialogs.Count > 0);

        /// <summary>Waits until the app is idle (or a while at most) and draws the screen.</summary>
        private void Settle()
        {
            // Drawing may start work (a web view shown the first time loads its page); that is waited for too.
            for (var round = 0; round < 3 && (round == 0 || main.Posted != seen); round++)
            {
                for (var waited = 0; !Settled && waited < Patience; waited += 20) Thread.Sleep(20);
                Draw();
            }
        }

        /// <summary>Waits, as a user looks before acting, until the app is idle and the screen shows what the command needs (its element, tabs,
        /// menu, camera or button), up to the screen's patience; then the command runs or is refused.</summary>
        private void Await(string line)
        {
            var ready = false;
            for (var waited = 0; waited < Patience; waited += 20)
            {
                if (Settled)
                {
                    if (changed || main.Posted != seen) Draw();
                    if (Do(() => ready = Shows(line), true) && ready) return;
                }
                Thread.Sleep(20);
            }
        }

        private bool Shows(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            return words[0] switch
            {
                "tap" or "tap2" or "hold" or "type" or "pick" or "item" => !int.TryParse(words.ElementAtOrDefault(1), out var n) || n <= targets.Count,
                "tab" => Shown().OfType<TabbedPage>().Any(),
                "menu" => Shown().OfType<FlyoutPage>().Any(),
                "photo" => Shown().LastOrDefault() is { } page && renderers.TryGetValue(page, out _), // the camera's page
                "back" or "sleep" or "resume" or "theme" => true,
                _ => dialogs.Any(d => Offers(d, line)) || Screen.Open?.Answers.Contains(line) == true,
            };
        }

        /// <summary>Redraws what the app changed by itself (timers, answers from the network, notices).</summary>
        private void Watch()
        {
            if (!Monitor.TryEnter(gate)) return;
            try { if (Current == this && (changed || main.Posted != seen) && Settled) Draw(); }
            finally { Monitor.Exit(gate); }
        }

        private void Draw()
        {
            changed = false;
            seen = main.Posted;
            string text = null;
            var drawn = Do(() =>
            {
                for (var i = 0; i < 5; i++)
                {
                    var now = Screen.OverlayPages().Concat(Shown(false)).Distinct().ToList();
                    var gone = appeared.Except(now).Reverse().ToList();
                    var come = now.Except(appeared).ToList();
                    if (gone.Count + come.Count == 0) break;
                    appeared = now;
                    gone.ForEach(p => p.SendDisappearing());
                    come.ForEach(p => p.SendAppearing());
                    come.ForEach(Attach);
                }
                text = Render();
            }, true);
            foreach (var notice in Screen.TakeNotices()) output.WriteLine("! " + notice);
            if (drawn && text != shown) output.Write(shown = text);
            output.Flush();
        }

        /// <summary>A page the app exports a renderer for gets it as the platform makes it: on the activity, given the page, laid out on the screen.</summary>
        private void Attach(Page page)
        {
            var type = Registrar.Registered.GetHandlerType(page.GetType());
            if (!typeof(PageRenderer).IsAssignableFrom(type) || renderers.TryGetValue(page, out _)) return;
            var renderer = (PageRenderer)Activator.CreateInstance(type, activity);
            renderers.Add(page, renderer);
            renderer.SetElement(page);
            var screen = new global::Android.Util.DisplayMetrics();
            activity.WindowManager.DefaultDisplay.GetMetrics(screen);
            renderer.Layout(0, 0, screen.WidthPixels, screen.HeightPixels);
        }

        private static Page Top(bool overlays)
        {
            var app = Application.Current;
            return (overlays ? Screen.OverlayPages().LastOrDefault() : null) ?? app?.NavigationProxy.ModalStack.LastOrDefault() ?? app?.MainPage;
        }

        /// <summary>The pages shown, from the one on top down to the innermost.</summary>
        private static IEnumerable<Page> Shown(bool overlays = true)
        {
            for (var p = Top(overlays); p != null; p = p switch
            {
                FlyoutPage f => f.IsPresented ? f.Flyout : f.Detail,
                NavigationPage n => n.CurrentPage,
                MultiPage<Page> m => m.CurrentPage,
                _ => null,
            })
                yield return p;
        }

        private string Render()
        {
            page.Clear();
            targets.Clear();
            var shownPages = Shown().ToList();
            foreach (var shownPage in shownPages) shownPage.IsPlatformEnabled = true;
            var inner = shownPages.LastOrDefault();
            Line(inner == null ? "== (no page) ==" : $"== {inner.Title} ({inner.GetType().Name}) ==".Replace("==  (", "== ("));
            foreach (var tabs in shownPages.OfType<TabbedPage>())
                Line("Tabs: " + string.Join(" | ", tabs.Children.Select((c, i) => (c == tabs.CurrentPage ? "*" : "") + i + " " + c.Title)));
            foreach (var item in shownPages.SelectMany(p => p.ToolbarItems)) Target(item, "Toolbar: " + item.Text);
            if (inner != null) View(inner, false);
            if (inner != null && renderers.TryGetValue(inner, out var native)) Native(native);
            foreach (var a in dialogs.OfType<AlertArguments>()) Line($"! Alert {a.Title}: {a.Message}{Buttons(a.Accept, a.Cancel)}");
            foreach (var s in dialogs.OfType<ActionSheetArguments>()) Line($"! Sheet {s.Title}:{Buttons(s.Buttons.Append(s.Destruction).Append(s.Cancel).ToArray())}");
            if (Screen.Progress != null) Line("! Progress: " + Screen.Progress);
            if (Screen.Open is { } q) Line($"! Ask: {q.Text}{Buttons(q.Answers)}");
            return page.ToString();
        }

        private static string Buttons(params string[] answers) => string.Concat(answers.Where(b => b != null).Select(b => $" [{b}]"));

        private void Line(string text) => page.AppendLine(text.Replace("\r", "").Replace('\n', ' ').TrimEnd());

        private void Target(object element, string text)
        {
            targets.Add(element);
            Line($"[{targets.Count}] {text}{(element is VisualElement { IsEnabled: false } ? " (disabled)" : "")}");
        }

        private static string OnOff(object on) => on is true ? "on" : "off";

        /// <summary>The property of that name the element offers (the most derived one), if any.</summary>
        private static PropertyInfo Property(object o, string name) => o?.GetType().GetProperties().FirstOrDefault(p => p.Name == name && p.GetIndexParameters().Length == 0);

        private static object Get(object o, string property) => Property(o, property)?.GetValue(o);

        private static string LabelText(Label l) => l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;

        /// <summary>The text a user reads in an element: its labels, or the image it shows.</summary>
        private static string Texts(Element e) =>
            e is VisualElement { IsVisible: false } ? ""
            : e is Label l ? LabelText(l)
            : Get(e, "Source") is ImageSource source ? ImageName(source)
            : string.Join(" ", ((IElementController)e).LogicalChildren.Select(Texts).Where(t => !string.IsNullOrWhiteSpace(t)));

        private static string ImageName(ImageSource source) => (source as FileImageSource)?.File ?? (source as UriImageSource)?.Uri?.ToString() ?? (source is StreamImageSource s ? Picture(s) : "");

        /// <summary>A picture the app hands over as bytes (a photo, a downloaded image), by its size.</summary>
        private static string Picture(StreamImageSource source)
        {
            try { return source.Stream(CancellationToken.None).Result is { CanSeek: true } s ? $"(picture, {s.Length} bytes)" : "(picture)"; }
            catch (Exception) { return ""; }
        }

        private static bool Taps(Element e) => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static string CellText(Cell cell) => cell switch
        {
            TextCell t => t.Text + (string.IsNullOrEmpty(t.Detail) ? "" : " - " + t.Detail),
            ViewCell v => Texts(v.View),
            _ => cell?.BindingContext?.ToString(),
        };

        private static string ItemText(object item, DataTemplate template, BindableObject container)
        {
            var made = ((template as DataTemplateSelector)?.SelectTemplate(item, container) ?? template)?.CreateContent();
            if (made is BindableObject bindable) bindable.BindingContext = item;
            return made is Cell c ? CellText(c) : made is Element shown ? Texts(shown) : item?.ToString();
        }

        private void View(Element e, bool textShown)
        {
            if (e is VisualElement { IsVisible: false }) return;
            if (e is VisualElement drawn) drawn.IsPlatformEnabled = true;
            var tap = Taps(e);
            switch (e)
            {
                case Label l:
                    var text = LabelText(l);
                    if (tap) Target(l, "Tap: " + text);
                    else if (!textShown && !string.IsNullOrWhiteSpace(text)) Line(text);
                    foreach (var span in l.FormattedText?.Spans.Where(s => s.GestureRecognizers.Any()) ?? Enumerable.Empty<Span>()) Target(span, "Tap: " + span.Text);
                    return;
                case Button b:
                    Target(b, "Button: " + (string.IsNullOrEmpty(b.Text) ? ImageName(b.ImageSource) : b.Text));
                    return;
                case ImageButton ib:
                    Target(ib, "ImageButton: " + ImageName(ib.Source));
                    return;
                case InputView input:
                    var value = input is Entry { IsPassword: true } ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    Target(input, $"{(input is Editor ? "Editor" : input is SearchBar ? "Search" : "Entry")} {input.Placeholder}: {value}".Replace(" :", ":"));
                    return;
                case Picker p:
                    Target(p, $"Picker {p.Title}: {(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "-")} ({string.Join(" | ", p.Items.Select((t, i) => i + " " + t))})".Replace(" :", ":"));
                    return;
                case DatePicker d:
                    Target(d, $"Date: {d.Date:yyyy-MM-dd}");
                    return;
                case Switch s:
                    Target(s, "Switch: " + OnOff(s.IsToggled));
                    return;
                case ListView list:
                    if (list.Header is View header) View(header, textShown);
                    Target(list, "List:");
                    var n = 0;
                    foreach (var cell in list.TemplatedItems)
                    {
                        Line($"  {n++} {CellText(cell)}");
                        if (cell is ViewCell { View: { } inside }) View(inside, true);
                    }
                    if (list.Footer is View footer) View(footer, textShown);
                    return;
                case WebView w:
                    var browser = browsers.GetValue(w, v => new Browser(v, web));
                    if (browser.Url != null)
                    {
                        Line($"WebView: {browser.Url}");
                        if (browser.Title.Length > 0) Line("  " + browser.Title);
                        foreach (var link in browser.Links) Target(link, $"Link: {link.Text} ({link.Href})");
                    }
                    else Line("WebView: " + (Get(w, "Uri") ?? (w.Source as UrlWebViewSource)?.Url ?? (w.Source is HtmlWebViewSource { Html: { } html }
                        ? System.Net.WebUtility.HtmlDecode(Regex.Replace(Regex.Replace(html, "<(style|script)[^>]*>.*?</\\1>|<[^>]+>", " ", RegexOptions.Singleline), "\\s+", " ")).Trim() : "(page)")));
                    return;
                case Image i when !tap && AutomationProperties.GetName(i) is { Length: > 0 } name:
                    Line("Image: " + name);
                    return;
                case ActivityIndicator { IsRunning: true }:
                    Line("(busy)");
                    return;
            }
            // Controls of other packages, known by what they offer: check box, carousel, map.
            if (!tap && Property(e, "IsChecked")?.PropertyType == typeof(bool))
            {
                Target(e, $"CheckBox {Get(e, "Text")}: {OnOff(Get(e, "IsChecked"))}".Replace(" :", ":"));
                return;
            }
            if (Get(e, "ItemsSource") is IEnumerable items && Property(e, "SelectedIndex") != null)
            {
                var all = items.Cast<object>().ToList();
                var at = (int)Get(e, "SelectedIndex");
                Target(e, $"Carousel {at + 1}/{all.Count}: {(at >= 0 && at < all.Count ? ItemText(all[at], Get(e, "ItemTemplate") as DataTemplate, e) : "")}");
                return;
            }
            if (Get(e, "Pins") is IEnumerable pins)
            {
                Line("Map:");
                foreach (var pin in pins)
                    Line($"  pin {Get(pin, "Label")}, {Get(pin, "Address")} ({Get(Get(pin, "Position"), "Latitude")}, {Get(Get(pin, "Position"), "Longitude")})");
                return;
            }
            if (tap && !(e is Page))
            {
                var said = Texts(e);
                Target(e, "Tap: " + (said.Length > 0 ? said : "(" + e.GetType().Name + ")"));
                textShown = true;
            }
            foreach (var child in ((IElementController)e).LogicalChildren.ToList()) View(child, textShown);
        }

        /// <summary>The native views of a page's renderer that take a tap: buttons by their text or description, others by the text inside.</summary>
        private void Native(global::Android.Views.View view)
        {
            if (view.HasOnClickListeners)
                Target(view, view is global::Android.Widget.Button b ? "Button: " + (b.Text is { Length: > 0 } ? b.Text : b.ContentDescription) : "Tap: " + NativeText(view));
            else if (view is global::Android.Views.ViewGroup group)
                for (var i = 0; i < group.ChildCount; i++) Native(group.GetChildAt(i));
        }

        private static string NativeText(global::Android.Views.View view) => view is global::Android.Widget.TextView t ? t.Text
            : view is global::Android.Views.ViewGroup g ? string.Join(" ", Enumerable.Range(0, g.ChildCount).Select(i => NativeText(g.GetChildAt(i))).Where(s => s.Length > 0)) : "";

        private void Command(string line)
        {
            var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            int Number(int i) => int.Parse(words[i], CultureInfo.InvariantCulture);
            object Element()
            {
                var n = Number(1);
                if (n < 1 || n > targets.Count) throw new Refused("no element " + n);
                if (targets[n - 1] is VisualElement { IsEnabled: false }) throw new Refused($"element {n} is disabled");
                return targets[n - 1];
            }
            switch (words[0])
            {
                case "tap": Tap(Element(), 1); break;
                case "tap2": Tap(Element(), 2); break;
                case "hold": Hold((Element)Element()); break;
                case "type": Type(Element(), words.Length > 2 ? words[2] : ""); break;
                case "pick": Pick(Element(), Number(2)); break;
                case "item": Item(Element(), Number(2)); break;
                case "tab":
                    var tabs = Shown().OfType<TabbedPage>().LastOrDefault() ?? throw new Refused("no tabs");
                    tabs.CurrentPage = tabs.Children.ElementAtOrDefault(Number(1)) ?? throw new Refused("no such tab");
                    break;
                case "menu": (Shown().OfType<FlyoutPage>().LastOrDefault() ?? throw new Refused("no menu")).IsPresented = true; break;
                case "back": activity.OnBackPressed(); break;
                case "sleep": Life("OnPause"); Life("OnStop"); break;
                case "resume": Life("OnStart"); Life("OnResume"); break;
                // The camera, when open, sees the picture in an image file.
                case "photo" when words.Length > 1 && Shows(line): global::Android.Hardware.Camera.InFront = File.ReadAllBytes(line.Substring(6)); break;
                case "theme" when words.Length > 1 && words[1] is "dark" or "light": Environment.SetEnvironmentVariable("DEVICE_THEME", words[1]); break;
                default:
                    if (!Answer(line)) throw new Refused("unknown command: " + line);
                    break;
            }
        }

        private static bool Offers(object dialog, string text) => dialog is AlertArguments a ? text == a.Accept || text == a.Cancel
            : dialog is ActionSheetArguments s && (s.Buttons.Contains(text) || text == s.Cancel || text == s.Destruction);

        private bool Answer(string text)
        {
            var i = dialogs.FindLastIndex(d => Offers(d, text));
            if (i < 0) return Screen.Answer(text);
            if (dialogs[i] is AlertArguments a) a.SetResult(text == a.Accept);
            else ((ActionSheetArguments)dialogs[i]).SetResult(text);
            dialogs.RemoveAt(i);
            return true;
        }

        /// <summary>A long press: the element's effects attach to a native view, which takes the long click.</summary>
        private static void Hold(Element element)
        {
            var view = new global::Android.Views.ViewGroup(global::Android.App.Application.Context);
            element.EffectControlProvider = new NativeEffects(view);
            if (!view.PerformLongClick()) throw new Refused("nothing to hold there");
        }

        private sealed class NativeEffects(global::Android.Views.ViewGroup view) : IEffectControlProvider
        {
            public void RegisterEffect(Effect effect)
            {
                var native = (PlatformEffect<global::Android.Views.ViewGroup, global::Android.Views.View>)effect;
                native.SetContainer(view);
                native.SetControl(view);
            }
        }

        /// <summary>A tap (taps 1) or a double tap (taps 2): the tap recognisers that need that many taps fire.</summary>
        private static void Tap(object element, int taps)
        {
            switch (element)
            {
                case IButtonController button:
                    button.SendPressed();
                    button.SendReleased();
                    button.SendClicked();
                    break;
                case Switch s: s.IsToggled = !s.IsToggled; break;
                case Link link: link.Browser.Go(new Uri(new Uri(link.Browser.Url), link.Href).ToString(), WebNavigationEvent.NewPage); break;
                case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
                case global::Android.Views.View native: native.PerformClick(); break;
                case Span span:
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == taps).ToList()) tap.SendTapped(null);
                    break;
                case View view when Taps(view):
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired == taps).ToList()) tap.SendTapped(view);
                    break;
                default:
                    var isChecked = Property(element, "IsChecked");
                    if (isChecked?.PropertyType != typeof(bool)) throw new Refused("nothing to tap there");
                    isChecked.SetValue(element, !(bool)isChecked.GetValue(element));
                    break;
            }
        }

        /// <summary>Types into a field as the keyboard does: focus, text, leave.</summary>
        private static void Type(object element, string text)
        {
            switch (element)
            {
                case InputView input:
                    ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
                    ((IElementController)input).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    break;
                case DatePicker date: date.Date = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                default: throw new Refused("nothing to type into there");
            }
        }

        private static void Pick(object element, int index)
        {
            if (element is Picker picker) picker.SelectedIndex = index;
            else if (Property(element, "SelectedIndex") is { } selected && Property(element, "ItemsSource") != null) selected.SetValue(element, index);
            else throw new Refused("nothing to pick there");
        }

        private static void Item(object element, int index)
        {
            if (element is ListView list) list.NotifyRowTapped(index, index >= 0 && index < list.TemplatedItems.Count ? list.TemplatedItems[index] : throw new Refused("no such item"));
            else Pick(element, index);
        }

        private sealed record Link(Browser Browser, string Text, string Href);

        /// <summary>
        /// The browser in a web view: loads http(s) pages with the screen's cookies, raising Navigating (cancelable) for each load and
        /// redirect and Navigated once the page is in; shows the page's title and links. It runs no scripts.
        /// </summary>
        private sealed class Browser : IWebViewDelegate
        {
            private static readonly Regex TitleTag = new Regex("<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase),
                Anchor = new Regex("<a\\s[^>]*?href=\"([^\"]*)\"[^>]*>(.*?)</a>", RegexOptions.Singleline | RegexOptions.IgnoreCase), Tag = new Regex("<[^>]*>"),
                PdfTitle = new Regex("/Title\\s*\\((.*?)\\)");
            private readonly WebView view;
            private readonly HttpClient web;
            private readonly Stack<string> history = new Stack<string>();
            private int loads;

            public Browser(WebView view, HttpClient web)
            {
                this.view = view;
                this.web = web;
                var control = (IWebViewController)view;
                view.PropertyChanged += (_, e) => { if (e.PropertyName == WebView.SourceProperty.PropertyName) view.Source?.Load(this); };
                control.GoBackRequested += (_, e) => { if (history.Count > 0) Go(history.Pop(), WebNavigationEvent.Back); };
                control.ReloadRequested += (_, e) => { if (Url != null) Go(Url, WebNavigationEvent.Refresh); };
                control.EvaluateJavaScriptRequested += script => Task.FromResult<string>(null);
                MainThread.Current.Post(_ => view.Source?.Load(this), null);
            }

            public string Url { get; private set; }
            public string Title { get; private set; } = "";
            public List<Link> Links { get; private set; } = new List<Link>();

            public void LoadUrl(string url) => Go(url, WebNavigationEvent.NewPage);

            /// <summary>Pages the app hands over as HTML are shown from their source, as the screen draws them.</summary>
            public void LoadHtml(string html, string baseUrl) { }

            private static string Text(string html) => WebUtility.HtmlDecode(Tag.Replace(html, " ")).Trim();

            public async void Go(string url, WebNavigationEvent how)
            {
                // A name alone is a file the app ships among its assets.
                var asset = Uri.TryCreate(url, UriKind.Absolute, out var uri) ? null : Path.Combine(AppContext.BaseDirectory, "Assets", url);
                if (asset == null && !uri.Scheme.StartsWith("http")) return;
                var load = ++loads;
                var control = (IWebViewController)view;
                var result = WebNavigationResult.Failure;
                for (var hops = 0; hops < 10; hops++)
                {
                    var asked = new WebNavigatingEventArgs(how, view.Source, url);
                    control.SendNavigating(asked);
                    if (asked.Cancel) return;
                    var html = "<title>Web page not available</title>";
                    if (asset != null)
                    {
                        // A document shows its title.
                        if (!File.Exists(asset)) html = "<title>Not found</title>";
                        else (html, result) = ($"<title>{PdfTitle.Match(File.ReadAllText(asset, Encoding.Latin1)).Groups[1].Value}</title>", WebNavigationResult.Success);
                    }
                    else try
                    {
                        using var answer = await web.GetAsync(url);
                        if (load != loads) return;
                        if ((int)answer.StatusCode / 100 == 3 && answer.Headers.Location is { } to)
                        {
                            url = new Uri(new Uri(url), to).ToString();
                            continue;
                        }
                        html = await answer.Content.ReadAsStringAsync();
                        if (load != loads) return;
                        if (answer.IsSuccessStatusCode) result = WebNavigationResult.Success;
                    }
                    catch (Exception e) when (e is HttpRequestException or TaskCanceledException) { }
                    if (how == WebNavigationEvent.NewPage && Url != null && Url != url) history.Push(Url);
                    Title = Text(TitleTag.Match(html).Groups[1].Value);
                    Links = Anchor.Matches(html).Select(m => new Link(this, Text(m.Groups[2].Value), WebUtility.HtmlDecode(m.Groups[1].Value))).ToList();
                    Url = url;
                    break;
                }
                control.CanGoBack = history.Count > 0;
                control.SendNavigated(new WebNavigatedEventArgs(how, view.Source, url, result));
            }
        }

        /// <summary>A command the screen cannot carry out.</summary>
        private sealed class Refused : Exception
        {
            public Refused(string message) : base(message) { }
        }
    }
}
