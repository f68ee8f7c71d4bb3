// Phone stand-in of this project (stubs/PhoneHost): the phone and its screen. It sets up Xamarin.Forms'
// platform services, drives the page life cycle a platform would (IsPlatformEnabled, Appearing/Disappearing),
// answers DisplayAlert/DisplayActionSheet/DisplayPromptAsync on the screen, prints the screen as text and
// runs the commands tap/type/pick/back/show/quit, from standard input or from tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PhoneHost
{
    public sealed class Phone
    {
        static readonly object s_subscriber = new object();
        static MainThread s_main;

        List<Page> _shown = new List<Page>();
        readonly HashSet<NavigationPage> _watched = new HashSet<NavigationPage>();
        readonly List<(Page Page, object Args)> _dialogs = new List<(Page, object)>(); // AlertArguments, ActionSheetArguments or PromptArguments and the page that opened them; newest last
        string _promptText;
        readonly List<string> _notes = new List<string>(); // toasts, opened links, errors: shown once
        string _busy;
        bool _updating, _dirty;

        // The phone started last; the app's platform services (toasts, busy indicator) talk to it.
        public static Phone Current { get; private set; }

        public Application App { get; private set; }

        public bool HasQuit { get; private set; }

        // How long settling may take at most, and how long nothing must run before the screen is printed.
        public TimeSpan SettleLimit { get; set; } = TimeSpan.FromSeconds(30);
        public TimeSpan QuietTime { get; set; } = TimeSpan.FromMilliseconds(300);

        public MainThread MainThread => s_main;

        // The page on the screen under any popups and dialogs.
        public Page CurrentPage => s_main.Invoke(() => ShownPages().LastOrDefault(p => !(p is PopupPage)));

        public void Start(Func<Application> createApp) => Start(null, createApp);

        // Makes the app data folder (a phone always has it), sets up the platform on the main thread, runs beforeApp (the start registers its services there),
        // creates the app, shows its MainPage, sends Start, and waits until the screen settles.
        public void Start(Action beforeApp, Func<Application> createApp)
        {
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            SetUpOnce();
            Current = this;
            s_main.Invoke(() =>
            {
                if (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAllAsync(false);
                beforeApp?.Invoke();
                App = createApp();
                App.SendStart();
                UpdatePages();
                return 0;
            });
            Settle();
        }

        static void SetUpOnce()
        {
            lock (s_subscriber)
            {
                if (s_main != null)
                    return;
                s_main = new MainThread();
                s_main.AfterWork += () => Current?.UpdatePages();
                s_main.Error += e => Current?.Report(e);
                HttpWatch.Start();
                s_main.Invoke(() =>
                {
                    Device.PlatformServices = new PlatformServices(s_main);
                    Device.Info = new PhoneDeviceInfo();
                    Device.SetIdiom(TargetIdiom.Phone);
                    Device.SetFlags(new string[0]);
                    DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                    MessagingCenter.Subscribe<Page, AlertArguments>(s_subscriber, Page.AlertSignalName, (page, args) => Current?._dialogs.Add((page, args)));
                    MessagingCenter.Subscribe<Page, ActionSheetArguments>(s_subscriber, Page.ActionSheetSignalName, (page, args) => Current?._dialogs.Add((page, args)));
                    MessagingCenter.Subscribe<Page, PromptArguments>(s_subscriber, Page.PromptSignalName, (page, args) => Current?.OpenPrompt(page, args));
                    PopupNavigation.Instance.StackChanged += (sender, e) => Current?.UpdatePages();
                    return 0;
                });
            }
        }

        // Runs one command on the main thread, waits until its work settles and returns the screen.
        public string Run(string command)
        {
            string error = s_main.Invoke(() =>
            {
                try { return Execute(command.Trim()); }
                catch (Exception e) { Report(e); return null; }
            });
            Settle();
            return (error != null ? "! " + error + Environment.NewLine : "") + Show();
        }

        // The screen as it is now.
        public string Show() => s_main.Invoke(() => new Screen(this).Print());

        // Prints the first screen, then reads commands after a "> " prompt until quit or the end of input.
        public void RunConsole(TextReader input, TextWriter output)
        {
            output.Write(Show());
            while (!HasQuit)
            {
                output.Write("> ");
                output.Flush();
                string line = input.ReadLine();
                if (line == null || line.Trim() == "quit")
                    break;
                if (line.Trim().Length > 0)
                    output.Write(Run(line));
            }
        }

        // A toast message; it is printed once with the next screen. Any thread.
        public void Toast(string message) => Note("(toast) " + message);

        // The busy indicator: a status text while busy (may be empty), null when hidden. Any thread.
        public void SetBusy(string status) => _busy = status;

        internal string Busy => _busy;

        internal void Note(string line)
        {
            lock (_notes)
                _notes.Add(line);
        }

        internal List<string> TakeNotes()
        {
            lock (_notes)
            {
                var notes = _notes.ToList();
                _notes.Clear();
                return notes;
            }
        }

        internal void Quit() => HasQuit = true;

        Dictionary<string, string> _glyphNames;

        // Icon-font glyphs (private-use characters) held as strings in the app's resources, by resource key.
        internal Dictionary<string, string> GlyphNames()
        {
            if (_glyphNames == null)
            {
                _glyphNames = new Dictionary<string, string>();
                if (App != null)
                    AddGlyphNames(App.Resources);
            }
            return _glyphNames;
        }

        void AddGlyphNames(ResourceDictionary resources)
        {
            foreach (var resource in resources)
                if (resource.Value is string text && text.Length > 0 && text.All(Screen.IsGlyph) && !_glyphNames.ContainsKey(text))
                    _glyphNames[text] = resource.Key;
            foreach (var merged in resources.MergedDictionaries)
                AddGlyphNames(merged);
        }

        void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            Note("! " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }

        // Waits until the main thread has nothing queued, no timer is due soon, no HTTP request is in flight
        // and nothing has run for QuietTime; at most SettleLimit.
        void Settle()
        {
            var waited = System.Diagnostics.Stopwatch.StartNew();
            while (waited.Elapsed < SettleLimit)
            {
                if (s_main.IsIdle(TimeSpan.FromSeconds(1), out var quiet) && HttpWatch.InFlight == 0 && quiet >= QuietTime)
                    return;
                Thread.Sleep(20);
            }
        }

        // ---- pages ----

        // The pages shown now: the top modal page (else MainPage) and the current page of each container
        // in it, then the popups.
        internal List<Page> ShownPages()
        {
            var pages = new List<Page>();
            if (App == null)
                return pages;
            Page page = App.NavigationProxy.ModalStack.LastOrDefault() ?? App.MainPage;
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                pages.Add(page);
            pages.AddRange(PopupNavigation.Instance.PopupStack);
            return pages;
        }

        // The newest open dialog of a page that is still in the app; a page that was taken off the screen for good
        // (e.g. the splash page once MainPage is replaced) keeps its dialog waiting, unseen.
        internal object Dialog => _dialogs.LastOrDefault(d => InApp(d.Page)).Args;

        static bool InApp(Page page)
        {
            Element element = page;
            while (element?.Parent != null)
                element = element.Parent;
            return page == null || element is Application;
        }

        // After each piece of work: pages that are gone get Disappearing, new ones are enabled and get Appearing.
        void UpdatePages()
        {
            if (_updating)
            {
                _dirty = true;
                return;
            }
            _updating = true;
            try
            {
                do
                {
                    _dirty = false;
                    var now = ShownPages();
                    var old = _shown;
                    _shown = now;
                    for (int i = old.Count - 1; i >= 0; i--)
                        if (!now.Contains(old[i]))
                            Send(old[i].SendDisappearing);
                    foreach (var page in now)
                    {
                        page.IsPlatformEnabled = true;
                        if (page is NavigationPage navigation)
                        {
                            foreach (var below in navigation.Navigation.NavigationStack)
                                below.IsPlatformEnabled = true;
                            // As on a phone, a pushed page appears while the push is under way, before the pusher's
                            // await of it returns.
                            if (_watched.Add(navigation))
                                navigation.PropertyChanged += (sender, e) =>
                                {
                                    if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName)
                                        UpdatePages();
                                };
                        }
                        if (!old.Contains(page))
                            Send(page.SendAppearing);
                    }
                }
                while (_dirty);
            }
            finally
            {
                _updating = false;
            }
        }

        void Send(Action lifeCycleEvent)
        {
            try { lifeCycleEvent(); }
            catch (Exception e) { Report(e); }
        }

        void OpenPrompt(Page page, PromptArguments args)
        {
            _dialogs.Add((page, args));
            _promptText = args.InitialValue;
        }

        internal string PromptText => _promptText;

        // ---- commands ----

        string Execute(string command)
        {
            string verb = command.Split(' ')[0];
            string rest = command.Substring(verb.Length).Trim();
            switch (verb)
            {
                case "show": return null;
                case "quit": Quit(); return null;
                case "back": return Back();
                case "tap": return Tap(rest);
                case "type": return Type(rest);
                case "pick": return Pick(rest);
                default: return "unknown command: " + command + " (tap TEXT, type FIELD TEXT, pick FIELD OPTION, back, show, quit)";
            }
        }

        string Back()
        {
            if (Dialog != null)
            {
                Answer(null);
                return null;
            }
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                if (!popups.Last().SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
                return null;
            }
            var modals = App.NavigationProxy.ModalStack;
            Page root = modals.LastOrDefault() ?? App.MainPage;
            if (root == null || root.SendBackButtonPressed())
                return null;
            if (modals.Count > 0)
            {
                App.NavigationProxy.PopModalAsync();
                return null;
            }
            return "back: nothing to go back to (a phone would leave the app)";
        }

        // Answers the open dialog with a button's text (null: dismissed).
        void Answer(string button)
        {
            object dialog = Dialog;
            _dialogs.RemoveAll(d => d.Args == dialog);
            switch (dialog)
            {
                case AlertArguments alert:
                    alert.SetResult(button != null && button == alert.Accept);
                    break;
                case ActionSheetArguments sheet:
                    sheet.SetResult(button);
                    break;
                case PromptArguments prompt:
                    prompt.SetResult(button != null && button == prompt.Accept ? _promptText : null);
                    break;
            }
        }

        string Tap(string text)
        {
            if (Dialog != null)
            {
                string button = Screen.DialogButtons(Dialog).FirstOrDefault(b => b == text)
                    ?? Screen.DialogButtons(Dialog).FirstOrDefault(b => b.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
                if (button == null)
                    return "no button \"" + text + "\" in the dialog";
                Answer(button);
                return null;
            }
            var found = new Screen(this).FindAll(text, e => true);
            if (found.Count == 0)
                return "nothing shown as \"" + text + "\"";
            // The first match that reacts to a tap, itself or through a parent.
            var target = found.Select(item => TapTarget(item.Element)).FirstOrDefault(e => e != null);
            if (target == null)
                return "\"" + found[0].Text + "\" does not react to a tap";
            if (target is VisualElement visual && !visual.IsEnabled)
                return "\"" + found[0].Text + "\" is disabled";
            switch (target)
            {
                case ToolbarItem toolbarItem:
                    ((IMenuItemController)toolbarItem).Activate();
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case CheckBox check:
                    check.IsChecked = !check.IsChecked;
                    break;
                case RefreshView refresh:
                    // The pull gesture: a refresh view starts refreshing, which runs its command.
                    refresh.IsRefreshing = true;
                    break;
                case Button button:
                    button.SendClicked();
                    break;
                case ImageButton imageButton:
                    ((IButtonController)imageButton).SendClicked();
                    break;
                case View view:
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                        tap.SendTapped(view);
                    break;
            }
            return null;
        }

        // The element itself or the nearest parent that reacts to a tap; null if none does.
        static Element TapTarget(Element element)
        {
            if (element is ToolbarItem || element is Switch || element is CheckBox || element is RefreshView)
                return element;
            for (Element e = element; e != null && !(e is Page); e = e.Parent)
                if (e is Button || e is ImageButton || (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any()))
                    return e;
            return null;
        }

        string Type(string rest)
        {
            if (Dialog is PromptArguments prompt)
            {
                // `type <anything> TEXT`: the name before TEXT is dropped.
                string text = Screen.SplitName(rest, new[] { prompt.Placeholder }).Value;
                _promptText = prompt.MaxLength > 0 && text.Length > prompt.MaxLength ? text.Substring(0, prompt.MaxLength) : text;
                return null;
            }
            var screen = new Screen(this);
            var field = screen.FindField(rest, e => e is InputView, out string value);
            if (field == null)
                return "no text field named at the start of \"" + rest + "\"";
            var input = (InputView)field.Element;
            if (!input.IsEnabled || input.IsReadOnly)
                return "\"" + field.Text + "\" cannot be typed into";
            input.Text = value;
            switch (input)
            {
                case Entry entry: entry.SendCompleted(); break;
                case Editor editor: editor.SendCompleted(); break;
                case SearchBar searchBar: searchBar.OnSearchButtonPressed(); break;
            }
            return null;
        }

        string Pick(string rest)
        {
            var field = new Screen(this).FindField(rest, e => e is Picker || e is DatePicker, out string option);
            if (field == null)
                return "no picker named at the start of \"" + rest + "\"";
            if (!((VisualElement)field.Element).IsEnabled)
                return "\"" + field.Text + "\" is disabled";
            if (field.Element is DatePicker datePicker)
            {
                if (!DateTime.TryParse(option, out var date))
                    return "not a date: " + option;
                datePicker.Date = date;
                return null;
            }
            var picker = (Picker)field.Element;
            int index = picker.Items.IndexOf(option);
            if (index < 0)
                index = picker.Items.ToList().FindIndex(item => item.IndexOf(option, StringComparison.OrdinalIgnoreCase) >= 0);
            if (index < 0)
                return "\"" + field.Text + "\" has no option \"" + option + "\" (" + string.Join(", ", picker.Items) + ")";
            picker.SelectedIndex = index;
            return null;
        }
    }
}
