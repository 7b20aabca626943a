using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using KillMeWPF.Components;
using Application = System.Windows.Application;
using FlowDirection = System.Windows.FlowDirection;

// ReSharper disable CheckNamespace
namespace KillMeWPF.Forms
{
    public partial class MainForm
    {
        /// <summary>
        /// Enum for the shutdown modes.
        /// </summary>
        public enum Actions
        {
            /// <summary>
            /// The order matches the cbMode items, because InitValuesFromXmlFile casts the saved
            /// value straight to SelectedIndex.
            /// </summary>
            Shutdown,
            Reboot,
            Logout
        } ;

        #region Fields

        /// <summary>
        /// The countdown timer.
        /// </summary>
        private DispatcherTimer _timer;
        
        /// <summary>
        /// The test mode timer.
        /// </summary>
        private DispatcherTimer _testModeChange;
        
        /// <summary>
        /// The system tray object.
        /// </summary>
        private NotifyIcon _notifyIcon;
        
        /// <summary>
        /// The time second.
        /// </summary>
        private int _intCountdown = int.MinValue;
        
        /// <summary>
        /// The shutdown options.
        /// </summary>
        private string _options = "-s -f";

        /// <summary>
        /// The options dialog.
        /// </summary>
        private OptionsForm _optForm;

        /// <summary>
        /// The daily task field.
        /// </summary>
        private readonly DailyTask _dailyTask;

        #endregion
        
        #region Constructor

        /// <summary>
        /// The mainform constructor.
        /// </summary>
        public MainForm()
        {
            // WPF command that builds the form
            InitializeComponent();

            // The options form is created before the timers, and its position depends on
            // SetWindowPosition running first.
            CreateNotifyIcon();
            SetWindowPosition();
            SetOptionFormWindow();
            InitializeTimer();
            
            // Assigned last, so handlers that fire during InitializeComponent see a null
            // _dailyTask; cbMode_SelectionChanged checks for that.
            _dailyTask = DailyTask.Instance;
        }
        
        #endregion

        #region Form Events

        /// <summary>
        /// Event for form-loaded.
        /// </summary>
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Settings are read at Loaded, after the constructor, so restored values can drive the
            // controls and timers.
            InitValuesFromXmlFile();
        }

        /// <summary>
        /// Label-Options left-mouse-click event.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void lblOptions_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_optForm.IsVisible == false)
            {
                lblOptionsImage.FlowDirection = FlowDirection.RightToLeft;
                _optForm.Show();
            }
            else
            {
                lblOptionsImage.FlowDirection = FlowDirection.LeftToRight;
                _optForm.Hide();
            }
        }

        /// <summary>
        /// Notify-Icon left-mouse-click event.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void NotifyIconClick(object sender, EventArgs e)
        {
            FormShow();
        }

        /// <summary>
        /// Label-Minimize-Application left-mouse-click event.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void lblMinimizeApp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FormShow();
        }

        /// <summary>
        /// Label-Close-Application left-mouse-click event.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void lblCloseApp_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // StopShutdown runs after the windows close, so any pending shutdown is cancelled when
            // the app exits.
            Close();
            _optForm.Close();
            _notifyIcon.Dispose();
            StopShutdown();
        }

        /// <summary>
        /// Slider-Time value-changed event method.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void slider1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DoTimeCalculations();
        }

        /// <summary>
        /// Button-Start click event method.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            // int.MinValue means no countdown has been computed yet, so Start does nothing until
            // the slider has set a time.
            if (_intCountdown > int.MinValue)
                _timer.Start();
        }

        /// <summary>
        /// Button-Stop click event method.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void btnStop_Click(object sender, RoutedEventArgs e)
        {
            StopShutdown();
        }
        
        #endregion

        #region Timer Events

        /// <summary>
        /// Timer-Tick event method.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            // The countdown shows zero once, then the next tick starts Shutdown.exe, so the action
            // runs about one second after 00:00:00.
            if (_intCountdown >= 0)
            {
                txtClock.Text = Anzeige(_intCountdown--);
                pgrbTimer.Value = pgrbTimer.Value + 1;
                _notifyIcon.Text = txtClock.Text;
            }
            else
            {
                _timer.Stop();
                _notifyIcon.Text = "KillMe";
                // _options was set by cbMode: "-s -f" shutdown, "-r -f" reboot, "-l" logout.
                Process.Start("Shutdown.exe", _options);
            }
        }

        /// <summary>
        /// Test-Mode-Change tick event method.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void TestModeChange(object sender, EventArgs e)
        {
            // Polled every 100 ms, because OptionsForm sets this flag instead of calling MainForm
            // directly.
            if (_optForm.ModeChangeFlag)
            {
                // Setting the slider already triggers DoTimeCalculations through ValueChanged; the
                // explicit call also covers an unchanged value.
                SliderTime.Value = _dailyTask.ActionTime.TimeOfDay.TotalSeconds;
                DoTimeCalculations();
                _optForm.ModeChangeFlag = false;
            }
        }

        #endregion

        #region Combobox Mode Events

        /// <summary>
        /// Combobox-Mode selection change event.
        /// <param name="sender">The object.</param>
        /// <param name="e">The event.</param>
        /// </summary>
        private void cbMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_dailyTask != null) 
                switch (cbMode.SelectedIndex)
                {
                    // Each choice is saved at once, so the action survives a restart.
                    case 0:
                        _dailyTask.ActionMode = Actions.Shutdown;
                        _dailyTask.SaveTask();
                        _options = "-s -f";
                        break;
                    case 1:
                        _dailyTask.ActionMode = Actions.Reboot;
                        _dailyTask.SaveTask();
                        _options = "-r -f";
                        break;
                    case 2:
                        _dailyTask.ActionMode = Actions.Logout;
                        _dailyTask.SaveTask();
                        _options = "-l";
                        break;
                }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Test if daily-mode or appointment-mode was activate and 
        /// set the value of the label.
        /// </summary>
        private void DoTimeCalculations()
        {
            pgrbTimer.Value = 0;

            // An appointment date in the past falls back to the daily calculation.
            if (_dailyTask.ApplicationMode == OptionsForm.ApplicationModes.Appointment
                && _dailyTask.AppointmentDate >= DateTime.Now)
            {
                // The date is cut to midnight so that the slider value adds the time of day.
                // Example: midnight two days ahead minus now, plus 3600, gives a countdown to
                // 01:00 on that day.
                _dailyTask.AppointmentDate = new DateTime(_dailyTask.AppointmentDate.Year,
                                                          _dailyTask.AppointmentDate.Month,
                                                          _dailyTask.AppointmentDate.Day);

                _intCountdown = (int) _dailyTask.AppointmentDate.Subtract(DateTime.Now).TotalSeconds
                                + (int) SliderTime.Value;
            }
            else
            {
                // When the chosen time has passed today, the countdown runs to that time tomorrow.
                // Example: now 23:00 (82800), slider 3600 gives 86399 - 82800 + 3600 = 7199
                // seconds.
                if ((int) DateTime.Now.TimeOfDay.TotalSeconds > (int) SliderTime.Value)
                    _intCountdown = (24*3600 - 1) - ((int) DateTime.Now.TimeOfDay.TotalSeconds)
                                    + (int) SliderTime.Value;
                else
                    _intCountdown = (int) SliderTime.Value - ((int) DateTime.Now.TimeOfDay.TotalSeconds);
            }

            lblTitle.Content = Anzeige((int) SliderTime.Value);
            // ActionTime keeps only the time of day, parsed from the "hh:mm:ss" text, which
            // DateTime.Parse puts on today's date.
            _dailyTask.ActionTime = DateTime.Parse(Anzeige((int) SliderTime.Value));
            _dailyTask.IsTimerSliderValueChanged = true;
            _dailyTask.SaveTask();
            _optForm.SetButtonStatus();
            txtClock.Text = Anzeige(_intCountdown);
            // The progress bar counts up one step per tick, so its maximum is the number of ticks.
            pgrbTimer.Maximum = _intCountdown;
        }

        /// <summary>
        /// Initialize the values from the xml configuration file.
        /// </summary>
        private void InitValuesFromXmlFile()
        {
            _dailyTask.LoadTask();
            // The saved action is always shown, so the Mode box matches what is saved.
            // Changing the selection saves the file again via cbMode_SelectionChanged.
            cbMode.SelectedIndex = (int) _dailyTask.ActionMode;
            // The time is restored only when a daily or appointment mode was active, and then
            // the countdown starts without pressing Start.
            if (_dailyTask.IsTaskActivated)
            {
                SliderTime.Value = _dailyTask.ActionTime.TimeOfDay.TotalSeconds;
                // An unchanged slider raises no ValueChanged, so the countdown is computed here.
                DoTimeCalculations();
                _timer.Start();
            }
            // The options form's mode changes are polled in every mode.
            _testModeChange.Start();
        }

        /// <summary>
        ///  Helper method for the screen output.
        /// </summary>
        /// <param name="intCountdown">The number of second.</param>
        /// <returns>Converts the seconds to output format (00:00:00).</returns>
        private static string Anzeige(int intCountdown)
        {
            // Hours are not limited to 24, so appointment countdowns show values such as 49:00:00.
            var intHour = intCountdown/3600;
            int intMin;
            int intSec;
            string hour;
            string min;
            string sec;

            intCountdown %= 3600;
            intMin = intCountdown/60;
            intCountdown %= 60;
            intSec = intCountdown;

            // Pads single digits to two characters. Example: 3725 seconds gives 01:02:05.
            if (Convert.ToString(intHour).Length < 2)
                hour = "0" + Convert.ToString(intHour);
            else
                hour = Convert.ToString(intHour);

            if (Convert.ToString(intMin).Length < 2)
                min = "0" + Convert.ToString(intMin);
            else
                min = Convert.ToString(intMin);

            if (Convert.ToString(intSec).Length < 2)
                sec = "0" + Convert.ToString(intSec);
            else
                sec = Convert.ToString(intSec);

            return hour + ":" + min + ":" + sec;
        }

        /// <summary>
        /// Toggle the mainform:
        /// Give me back the mainform if it was Hide.
        /// Give me back the mainform with off the optform if it was VISIBLE.
        /// </summary>
        private void FormShow()
        {
            // Both the notify icon and the "_" label act as a toggle, and hiding the main window
            // also hides the options form.
            if (IsVisible)
            {
                Hide();
                _optForm.Hide();
                lblOptionsImage.FlowDirection = FlowDirection.LeftToRight;
            }
            else
                Show();
        }
        #endregion
        #region Action Operation Methods

        /// <summary>
        /// Create the system tray icon.
        /// </summary>
        private void CreateNotifyIcon()
        {
            _notifyIcon = new NotifyIcon();
            var file = Assembly.GetExecutingAssembly().GetManifestResourceStream("KillMeWPF.Logo.ico");
            if (file != null)
                _notifyIcon.Icon = new System.Drawing.Icon(file);

            _notifyIcon.Text = "KillMe";
            _notifyIcon.Click += NotifyIconClick;
            _notifyIcon.Visible = true;
        }

        /// <summary>
        /// Position the WPF form to the right and bottom coroner.
        /// </summary>
        private void SetWindowPosition()
        {
            // The window is placed in the bottom-right of the work area, using the fixed Width and
            // Height.
            Left = SystemParameters.WorkArea.Width - Width;
            Top = SystemParameters.WorkArea.Height - Height;
        }

        /// <summary>
        /// Create the form if it is empty.
        /// Position the options form 250px to the left side.
        /// </summary>
        private void SetOptionFormWindow()
        {
            if (_optForm == null)
            {
                _optForm = new OptionsForm();
                _optForm.Hide();
                // The options form opens directly to the left of the main window, which is also
                // 250 wide.
                _optForm.Left = Left - 250;
                _optForm.Top = Top;
            }
        }

        /// <summary>
        /// Create and initialize the dispatcher timers.
        /// </summary>
        private void InitializeTimer()
        {
            _timer = new DispatcherTimer();
            _timer.Interval = TimeSpan.FromSeconds(1);
            _timer.Tick += TimerTick;
            _testModeChange = new DispatcherTimer();
            _testModeChange.Interval = TimeSpan.FromMilliseconds(100);
            _testModeChange.Tick += TestModeChange;
        }

        /// <summary>
        /// Stop the shutdown operation and cancel the countdown it it runs.
        /// </summary>
        private void StopShutdown()
        {
            _timer.Stop();
            // shutdown -a is issued only when the countdown reached zero, which is when
            // Shutdown.exe has already been started.
            if (_intCountdown <= 0)
            {
                Process.Start("Shutdown.exe", "-a");
            }
        }

        #endregion
    }
}
