/*
 * Shows one calendar reminder: its title, its start-time text and a snooze box, and passes Dismiss
 * and Snooze on to the bound event model. When the panel loads, it reads the event from
 * DataContext, fills in the texts and starts a repeating timer. Each tick runs on the UI thread,
 * picks the next interval from how close the start is, and refreshes the start text. Hovering the
 * start text swaps the relative wording for the exact date and time, and a flag stops the timer
 * from overwriting it meanwhile. Unloading stops the timer, and loading again restarts it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Timers;

namespace ELLARIO.Reminder
{
	/// <summary>
	/// Interaction logic for ICalEventView.xaml
	/// </summary>
	public partial class ICalEventView : UserControl
	{
		Timer textUpdateTimer = null;
		/// <summary>
		/// Casts DataContext on first read and caches it; StackPanel_Loaded overwrites the cache
		/// with the current DataContext each time the panel loads.
		/// </summary>
		private ICalEvent Model
		{
			get
			{
				if(_model == null)
				{
				   _model = (ICalEvent) this.DataContext;				
                }

				return _model;
			}
		}
		ICalEvent _model = null;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);


        }

		public ICalEventView()
		{
			InitializeComponent();
			// Out of the tree, the view's texts need no updates; Loaded starts the timer again.
			this.Unloaded += (s, e) => textUpdateTimer?.Stop();
			// The snooze choices come from the shared manager, and index 0 is preselected so a
			// choice shows from the start.
			this.cboSnooze.ItemsSource = ICalEventManager.Get().SnoozeOptions;
			this.cboSnooze.SelectedIndex = 0;
		}
		
		private void StackPanel_Loaded(object sender, RoutedEventArgs e)
		{
			this._model = (ICalEvent)this.DataContext;
			this.tbTitle.Text = this.Model.Title;
            UpdateText();
            if (textUpdateTimer == null)
			{
				textUpdateTimer = new Timer();
                // System.Timers raises Elapsed on a pool thread, so the handler goes through the
                // Dispatcher before it touches any control.
                textUpdateTimer.Elapsed += new ElapsedEventHandler((s, _e) => this.Dispatcher.Invoke(new ElapsedEventHandler(this.textUpdateTimer_Elapsed), new object[] { sender, _e }));
                textUpdateTimer.AutoReset = true;
				textUpdateTimer.Start();
			}
			else
				textUpdateTimer.Start();
			// Sets the interval right after the timer starts, so the first tick follows the same
			// distance-based schedule as later ticks.
			this.SetTextUpdateTimerInterval();
		}

		private void btnDismiss_Click(object sender, RoutedEventArgs e)
		{
			this.Model.Dismiss();
		}

		private void btnSnooze_Click(object sender, RoutedEventArgs e)
		{
			this.Model.Snooze(cboSnooze.Text);
		}

		private void cboSnooze_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}

        private void cboSnooze_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Pressing Enter in the snooze box snoozes with whatever text it holds, whether
                // typed or chosen.
                btnSnooze_Click(sender, new RoutedEventArgs());
            }
        }

		/// <summary>
		/// True while the relative wording is shown; UpdateText rewrites tbStart only while this is
		/// set, so a hover keeps the exact text.
		/// </summary>
		private bool showingNaturalDateTime = true;
		
        private void tbStart_MouseEnter(object sender, MouseEventArgs e)
		{
            this.tbStart.Text = Model.GetDateTimeText();
            showingNaturalDateTime = false;
        }

        private void tbStart_MouseLeave(object sender, MouseEventArgs e)
		{
            this.tbStart.Text = Model.GetNaturalDateTimeText();
            showingNaturalDateTime = true;
        }

		private void textUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			SetTextUpdateTimerInterval();
			UpdateText();
		}

		protected void SetTextUpdateTimerInterval()
		{
			if(textUpdateTimer == null) return;
			int interval = 60;
			// Distance from the start in either direction: 5 minutes before or after the start
			// gives 300 seconds, which selects a 10-second interval.
			int numSeconds = Math.Abs((int)new TimeSpan(DateTime.Now.Ticks - (Model.StartTime.Ticks)).TotalSeconds);
			if (numSeconds <= (60 + 30))
				interval = 1;
			else if(numSeconds < (10 * 60))
				interval = 10;
			textUpdateTimer.Interval = interval * 1000;
		}

		protected void UpdateText()
		{
            if (showingNaturalDateTime)
                this.tbStart.Text = Model.GetNaturalDateTimeText();
			// Once the start has passed, each update repaints the background and border with a
			// warm left-to-right gradient.
			if (Model.StartTime < DateTime.Now)
			{
				LinearGradientBrush gradient = new LinearGradientBrush();
				gradient.StartPoint = new Point(0, .5);
				gradient.EndPoint = new Point(1, .5);
				gradient.GradientStops.Add(new GradientStop(Color.FromRgb(200, 100, 60), 0.0 ));
				gradient.GradientStops.Add(new GradientStop(Color.FromRgb(240, 200, 150), 1.0 ));
				this.Background = gradient;
				this.BorderBrush = gradient;
			}
		}
		

	}
}
