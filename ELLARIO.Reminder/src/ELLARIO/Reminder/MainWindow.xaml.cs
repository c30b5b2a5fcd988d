using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Itenso.Configuration;

using System.Windows.Interop;
using System.Windows.Shell;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;

namespace ELLARIO.Reminder {
    public partial class MainWindow : Window {

        private WindowState _previousWindowState;
        private ICalEventManager _eventManager;
        private ICollectionView _events;
        private MultipleFilter _eventsFilter;
        private int _activeCount = 0;

        public MainWindow() {
            WindowSettings settings = new WindowSettings(this);
            settings.SettingLoading += OnSettingLoading;
            settings.SettingsLoaded += OnSettingsLoaded;

            InitializeComponent();

            Console.WriteLine("CloseSplash");

            _eventManager = ICalEventManager.Get();
            DataContext = _eventManager;
            _events = CollectionViewSource.GetDefaultView(_eventManager.Events);
            _eventsFilter = new MultipleFilter();

            btnActive_Click(null, null);
            btnPending_Click(null, null);

            _events.SortDescriptions.Add(new SortDescription("StartTime", ListSortDirection.Ascending));
            Events.ItemsSource = _events;

            _eventManager.Events.CollectionChanged += OnCollectionChanged;
            _eventManager.StatusChanged += OnCollectionChanged;

            OnCollectionChanged(null, null);

            cboSnooze.ItemsSource = _eventManager.SnoozeOptions;
            cboSnooze.SelectedIndex = 0;

            Top = SystemParameters.PrimaryScreenHeight - 80 - Height; // 80 is a compensation for the Windows task bar

        }

        // Avoid the window settings from restoring the Top and Left position (we want the window to always be at the bottom right of the screen)
        private void OnSettingLoading(object sender, SettingValueCancelEventArgs e) {
            if (!e.Name.Contains("Window.")) return;
            if (e.Value.GetType() != typeof(double)) return;
            if (e.Name == "Window.Left") { Left = SystemParameters.PrimaryScreenWidth - 30 - this.Width; e.Cancel = true; } // 30 is a compensation for the border of the window
            else if (e.Name == "Window.Top") { Top = SystemParameters.PrimaryScreenHeight - 80 - this.Height; e.Cancel = true; } // 80 is a compensation for the Windows task bar
            else if (e.Name == "Window.Height") e.Cancel = true;
            else if (e.Name == "Window.Width") e.Cancel = true;
        }

        private void OnSettingsLoaded(object sender, System.Configuration.SettingsLoadedEventArgs e) {
        }

        private void OnCollectionChanged(object sender, EventArgs e) {

            int active = _eventManager.Events.Count(x => !x.IsSnoozed);
            int snoozed = _eventManager.Events.Count(x => x.IsSnoozed);

            btnActive.Content = String.Format("{0} active", active);
            btnPending.Content = String.Format("{0} snoozed", snoozed);

            _events.Filter = _eventsFilter.Filter;
            _events.Refresh();

            if (active > _activeCount) {
                WindowState = _previousWindowState;
                Visibility = Visibility.Visible;
                Activate();
            }
            _activeCount = active;

        }

        private bool Filter(ICalEvent evt) {
            if (evt.IsReminderDisplayed) return false;
            return true;
        }

        protected override void OnClosed(EventArgs e) {
            base.OnClosed(e);
        }

        protected override void OnStateChanged(EventArgs e) {
            if (WindowState == WindowState.Minimized) {
            } else {
                _previousWindowState = WindowState;
            }
        }

        private void OnNotifyIconDoubleClick(object sender, MouseButtonEventArgs e) {
            if (e.ChangedButton == MouseButton.Left) {
                Show();
                WindowState = _previousWindowState;
            }
        }

        private void OnOpenClick(object sender, RoutedEventArgs e) {
            Show();
            WindowState = _previousWindowState;
        }

        private void OnCheckForUpdateClick(object sender, RoutedEventArgs e) {
            Updater.Get().CheckForUpdates();
        }

        private void OnAboutClick(object sender, RoutedEventArgs e) {
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string buildSuffix = string.Empty;
            #if DEBUG
                buildSuffix = "(debug)";
            #endif
            notifyIcon.BalloonTipText = string.Format("Version {0} {1}", assembly.GetName().Version, buildSuffix);
            notifyIcon.ShowBalloonTip(10000);
        }

        private void OnExitClick(object sender, RoutedEventArgs e) {

            ThreadStart starter = delegate () {
                this.Dispatcher.BeginInvoke(new Action(() => {
                    if (Updater.UpdateOnClose) new UpdateWindow().ShowDialog(true);
                    Application.Current.Shutdown();
                }));
            };

            Thread t = new Thread(starter);
            t.Start();

        }

        private void btnSnooze_Click(object sender, RoutedEventArgs e) {
            ICalEventManager.Get().SnoozeAll(cboSnooze.Text);
            Hide();
        }

        private void btnDismiss_Click(object sender, RoutedEventArgs e) {
            ICalEventManager.Get().DismissAll();
            Hide();
        }

        private void cboSnooze_PreviewKeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return) {
                btnSnooze_Click(sender, new RoutedEventArgs());
            }
        }

        private void Events_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (_events.IsEmpty) Hide();
        }

        private void btnPin_Click(object sender, RoutedEventArgs e) {
            Topmost = !Topmost;
            if (Topmost) {
                btnPin.Background = new SolidColorBrush(Color.FromRgb(40, 40, 40));
            }
            else {
                btnPin.Background = Brushes.Black;
            }

        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e) {
            WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e) {
            if (Debugger.IsAttached) Application.Current.Shutdown(0); else Hide();
        }

        private void Resize(object sender, DragDeltaEventArgs e) {
            var thumb = sender as FrameworkElement;
            var sizeGripName = thumb.Name.ToLower();
            if (sizeGripName.Contains("left") || sizeGripName.Contains("right")) {
                var p = this.Width;
                if (sizeGripName.Contains("left")) p -= e.HorizontalChange; else p += e.HorizontalChange;
                if (p <= this.MinWidth) this.Width = this.MinWidth; else
                    if (p >= this.MaxWidth) this.Width = this.MaxWidth;
                else {
                    this.Width = Math.Max(this.MinWidth, Math.Min(this.MaxWidth, p));
                    if (sizeGripName.Contains("left")) Left += e.HorizontalChange;
                }
            }

            if (sizeGripName.Contains("top") || sizeGripName.Contains("bottom")) {
                var p = this.Height;
                if (sizeGripName.Contains("top")) p -= e.VerticalChange; else p += e.VerticalChange;
                if (p <= this.MinHeight) this.Height = this.MinHeight; else
                    if (p >= this.MaxHeight) this.Height = this.MaxHeight;
                else {
                    this.Height = Math.Max(this.MinHeight, Math.Min(this.MaxHeight, p));
                    if (sizeGripName.Contains("top")) Top += e.VerticalChange;
                }
            }
        }

        private void dragMove(object sender, MouseButtonEventArgs e) {
            if (e.ButtonState != MouseButtonState.Pressed) return;
            DragMove();
        }

        private void btnActive_Click(object sender, RoutedEventArgs e) {
            Predicate<object> isSnoozed = (object x) => { return ((ICalEvent)x).IsSnoozed; };
            if (btnActive.IsChecked == true) { _eventsFilter.AddFilter(isSnoozed);
            } else { _eventsFilter.RemoveFilter(isSnoozed);
            }
            _events.Filter = _eventsFilter.Filter;
            _events.Refresh();
        }

        private void btnPending_Click(object sender, RoutedEventArgs e) {
            Predicate<object> isActive = (object x) => { return !((ICalEvent)x).IsSnoozed; };
            if (btnPending.IsChecked == true) { _eventsFilter.AddFilter(isActive);
            } else { _eventsFilter.RemoveFilter(isActive);
            }
            _events.Filter = _eventsFilter.Filter;
            _events.Refresh();
        }
    }
}
