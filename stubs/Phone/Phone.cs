// The phone stand-in: starts the app the way a phone does (platform services, the app's platform interfaces,
// the registration server setting), shows its pages and carries out what the user does on the screen.
// The CLI (Program.cs) and the tests drive the same class.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Plugin.Connectivity.Abstractions;
using Rg.Plugins.Popup.Services;
using Syncfusion.SfNumericTextBox.XForms;
using Syncfusion.XForms.ComboBox;
using TalriTra;
using TalriTra.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace PhoneStandIn
{
    public sealed class PhoneSettings
    {
        /// <summary>The registration server's URL (this machine's server stand-in).</summary>
        public string ServerUrl { get; set; }
        public string DataFolder { get; set; }
        /// <summary>
        /// Unless set, every phone reports this same id through GetImei, whereas a real device
        /// reports its own.
        /// </summary>
        public string DeviceId { get; set; } = "358240051111110";

        /// <summary>Where the connectivity probe connects: the registration server's host and port.</summary>
        internal string ProbeHost => new Uri(ServerUrl).Host;
        internal int ProbePort => new Uri(ServerUrl).Port;
    }

    public sealed class PhoneException : Exception
    {
        public PhoneException(string message) : base(message) { }
    }

    public sealed class Phone : IDisposable
    {
        static readonly HttpWatch httpWatch = new HttpWatch();
        readonly List<string> log = new List<string>();
        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        readonly List<ActionSheetArguments> sheets = new List<ActionSheetArguments>();
        readonly List<Exception> crashes = new List<Exception>();
        PhoneDevice device;
        Page shown;
        Page acted;

        Phone(PhoneSettings settings)
        {
            Settings = settings;
            Main = new MainThread(Crash);
        }

        public static Phone Current { get; private set; }
        public PhoneSettings Settings { get; }
        internal MainThread Main { get; }
        public Application App { get; private set; }
        public bool RadioOn { get; private set; } = true;
        public bool Closed { get; private set; }

        /// <summary>Every line the device showed besides the screen: sounds, speech, the browser, crashes.</summary>
        public IReadOnlyList<string> Log { get { lock (log) return log.ToList(); } }

        public IReadOnlyList<Exception> Crashes { get { lock (crashes) return crashes.ToList(); } }

        public static Phone Start(PhoneSettings settings)
        {
            Directory.CreateDirectory(settings.DataFolder);
            var phone = new Phone(settings);
            Current = phone;
            httpWatch.Phone = phone;
            PhoneDevice.SetRadio(true);
            phone.Main.Invoke(phone.Boot);
            return phone;
        }

        void Boot()
        {
            // A new process starts with no subscribers and no popups.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                PopupNavigation.Instance.PopAsync(false);

            // Loaded before the DependencyService first looks for [Dependency] classes (XAML's resource loader).
            GC.KeepAlive(typeof(Xamarin.Forms.Xaml.Extensions).Assembly);
            Device.PlatformServices = new PhonePlatform(this);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            device = new PhoneDevice(this);
            DependencyService.RegisterSingleton<ISqLiteConnection>(device);
            DependencyService.RegisterSingleton<IServiceImei>(device);
            DependencyService.RegisterSingleton<IAndroidMethods>(device);
            DependencyService.RegisterSingleton<IConnectivity>(device);

            MessagingCenter.Subscribe<object, string>(this, "Phone", (sender, line) => Tell(line));
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => alerts.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => sheets.Add(sheet));

            TalriTra.DB.Constants.ApplicationURL = Settings.ServerUrl;
            App = new App();
            App.ModalPushed += (s, e) => Main.Enqueue(ShowTop);
            App.ModalPopped += (s, e) => Main.Enqueue(() =>
            {
                e.Modal.SendDisappearing();
                ShowTop();
            });
            App.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                    Main.Enqueue(ShowTop);
            };
            App.SendStart();
            ShowTop();
        }

        /// <summary>Shows the top page (not a popup): the one shown before disappears, the new one appears.</summary>
        void ShowTop()
        {
            IReadOnlyList<Page> modals = App.NavigationProxy.ModalStack;
            Page top = modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
            if (top == shown || top == null)
                return;
            shown?.SendDisappearing();
            shown = top;
            // On a device the platform sets this flag when it gives the page a renderer; no
            // renderer exists here, so it is set by hand before the page appears.
            top.IsPlatformEnabled = true;
            top.SendAppearing();
        }

        internal Page TopPage()
        {
            if (Closed)
                return null;
            var popups = PopupNavigation.Instance.PopupStack;
            if (popups.Count > 0)
            {
                popups[popups.Count - 1].IsPlatformEnabled = true;
                return popups[popups.Count - 1];
            }
            IReadOnlyList<Page> modals = App.NavigationProxy.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : App.MainPage;
        }

        internal IEnumerable<string> AlertLines()
        {
            foreach (AlertArguments alert in alerts)
                yield return "ALERT " + alert.Title + ": " + alert.Message + "   (answer: " + string.Join(" / ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)) + ")";
            foreach (ActionSheetArguments sheet in sheets)
                yield return "CHOOSE " + sheet.Title + "   (answer: " + string.Join(" / ", sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null)) + ")";
        }

        internal void Tell(string line)
        {
            lock (log) log.Add(line);
        }

        void Crash(Exception e)
        {
            lock (crashes) crashes.Add(e);
            Tell("(the app crashed) " + e.GetType().Name + ": " + e.Message);
        }

        internal void Close()
        {
            Closed = true;
            Tell("(the app closed)");
        }

        #region what the user does

        public Screen Read() => Main.Invoke(() => Screen.Of(this));

        /// <summary>Types the text into a field, as the keyboard does: focus, text, the Done key, focus gone.</summary>
        public void Type(string target, string text) => Act(target, t =>
        {
            var element = (IElementController)t.Element;
            switch (t.Element)
            {
                case InputView input:
                    // A real keyboard changes the text one keystroke at a time; here the whole
                    // text is set at once, so TextChanged fires once with the full text.
                    element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    input.Text = text;
                    (input as Entry)?.SendCompleted();
                    (input as SearchBar)?.OnSearchButtonPressed();
                    element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    break;
                case DatePicker date:
                    date.Date = DateTime.Parse(text);
                    break;
                case SfNumericTextBox number:
                    element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    number.Value = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                    number.SendCompleted();
                    element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    break;
                default:
                    throw new PhoneException("[" + t.Number + "] is not a field");
            }
        });

        public void Tap(string target) => Act(target, t =>
        {
            if (t.Tap == null)
                throw new PhoneException("[" + t.Number + "] can't be tapped; type into it");
            t.Tap();
        });

        public void Pick(string target, string item) => Act(target, t =>
        {
            if (t.Element is SfComboBox combo)
            {
                var items = combo.DataSource?.Cast<object>().ToList() ?? new List<object>();
                combo.SelectedItem = (int.TryParse(item, out int i) && i >= 1 && i <= items.Count ? items[i - 1] : null)
                    ?? items.FirstOrDefault(o => string.Equals(Screen.ComboText(combo, o), item, StringComparison.OrdinalIgnoreCase))
                    ?? items.FirstOrDefault(o => Screen.ComboText(combo, o).IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0)
                    ?? throw new PhoneException("no item " + item);
                return;
            }
            if (!(t.Element is Picker picker))
                throw new PhoneException("[" + t.Number + "] is not a picker");
            int index = int.TryParse(item, out int n) ? n - 1 : picker.Items.IndexOf(picker.Items.FirstOrDefault(i => string.Equals(i, item, StringComparison.OrdinalIgnoreCase))
                ?? picker.Items.FirstOrDefault(i => i.IndexOf(item, StringComparison.OrdinalIgnoreCase) >= 0));
            if (index < 0 || index >= picker.Items.Count)
                throw new PhoneException("no item " + item);
            picker.SelectedIndex = index;
        });

        /// <summary>The camera reads a code while a scanner page is shown.</summary>
        public void Scan(string code, BarcodeFormat format = BarcodeFormat.EAN_13) => Ready().Invoke(() =>
        {
            if (!(TopPage() is ZXingScannerPage))
                throw new PhoneException("no scanner is open");
            MessagingCenter.Send<object, Result>(this, "Camera", new Result(code, null, null, format));
        });

        /// <summary>The hardware back button: an alert is cancelled, else the top page may handle it, else it closes.</summary>
        public void Back() => Ready().Invoke(() =>
        {
            if (alerts.Count > 0 || sheets.Count > 0)
            {
                Answer(null);
                return;
            }
            Page top = TopPage();
            if (top == null || top.SendBackButtonPressed())
                return;
            if (PopupNavigation.Instance.PopupStack.Contains(top))
                PopupNavigation.Instance.PopAsync();
            else if (App.NavigationProxy.ModalStack.Count > 0)
                App.NavigationProxy.PopModalAsync();
            else
                Close();
        });

        /// <summary>Answers the oldest alert with one of its buttons (null: cancel).</summary>
        public void Answer(string button) => Ready().Invoke(() =>
        {
            if (alerts.Count > 0)
            {
                AlertArguments alert = alerts[0];
                bool accept = button != null && string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase);
                if (!accept && button != null && !string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                    throw new PhoneException("the alert has no button " + button);
                alerts.RemoveAt(0);
                alert.SetResult(accept);
            }
            else if (sheets.Count > 0)
            {
                ActionSheetArguments sheet = sheets[0];
                string choice = button == null ? sheet.Cancel
                    : sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase))
                    ?? throw new PhoneException("no choice " + button);
                sheets.RemoveAt(0);
                sheet.SetResult(choice);
            }
            else
                throw new PhoneException("no alert is shown");
        });

        public void Radio(bool on)
        {
            RadioOn = on;
            PhoneDevice.SetRadio(on);
            Tell("(radio " + (on ? "on" : "off") + ")");
        }

        void Act(string what, Action<Target> action) => Ready().Invoke(() =>
        {
            if (alerts.Count > 0 || sheets.Count > 0)
                throw new PhoneException("answer the alert first");
            Screen screen = Screen.Of(this);
            Target target = screen.Find(what) ?? throw new PhoneException("nothing on the screen is " + what);
            if (!target.Enabled)
                throw new PhoneException("[" + target.Number + "] is disabled");
            action(target);
        });

        /// <summary>
        /// A user acts on a page only once it has been shown: after the top page changes, the first action
        /// waits until the app is done with the page's appearing.
        /// </summary>
        MainThread Ready()
        {
            if (Main.Invoke(TopPage) != acted)
            {
                Settle(150, 5000);
                acted = Main.Invoke(TopPage);
            }
            return Main;
        }

        #endregion

        /// <summary>Waits until the app has done its work: nothing queued or under way for a while.</summary>
        public void Settle(int quietMs = 250, int maxMs = 30000)
        {
            var watch = Stopwatch.StartNew();
            while (!Main.IdleFor(TimeSpan.FromMilliseconds(quietMs)) && watch.ElapsedMilliseconds < maxMs)
                Thread.Sleep(20);
        }

        /// <summary>Waits until the screen shows the text, and returns it.</summary>
        public Screen WaitFor(string text, int timeoutMs = 15000) => WaitFor(s => s.Contains(text), "\"" + text + "\"", timeoutMs);

        public Screen WaitFor(Func<Screen, bool> condition, string what, int timeoutMs = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                Screen screen = Read();
                if (condition(screen))
                    return screen;
                if (watch.ElapsedMilliseconds > timeoutMs)
                    throw new TimeoutException("The screen never showed " + what + ":" + Environment.NewLine + screen.Text
                        + Environment.NewLine + string.Join(Environment.NewLine, Log));
                Thread.Sleep(25);
            }
        }

        public void Dispose()
        {
            Closed = true;
            try { Main.Invoke(() => device?.CloseConnection()); }
            finally { Main.Dispose(); }
            if (Current == this)
                Current = null;
        }

        /// <summary>Counts the app's HTTP requests in flight, so that the phone knows when the app is waiting.</summary>
        sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            public HttpWatch() => DiagnosticListener.AllListeners.Subscribe(this);

            public Phone Phone { get; set; }

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
            }

            public void OnNext(KeyValuePair<string, object> value)
            {
                if (value.Key.EndsWith(".Start", StringComparison.Ordinal))
                    Phone?.Main.BeginOutside();
                else if (value.Key.EndsWith(".Stop", StringComparison.Ordinal))
                    Phone?.Main.EndOutside();
            }

            public void OnCompleted() { }

            public void OnError(Exception error) { }
        }
    }
}
