using KillMeWPF.Components;
using Microsoft.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
// ReSharper disable CheckNamespace

namespace KillMeWPF.Forms
{
    /// <summary>
    /// Options-Form class.
    /// </summary>
    public partial class OptionsForm
    {
        /// <summary>
        /// The three application-modes.
        /// Normal, Daily, Appointment.
        /// </summary>
        public enum ApplicationModes
        {
            Normal,
            Daily,
            Appointment
        }

        /// <summary>
        /// The daily task object.
        /// </summary>
        private readonly DailyTask _dailyTask;

        /// <summary>
        /// The test property for the timer event
        /// wear test if the user change the mode.
        /// </summary>
        public bool ModeChangeFlag { get; set; }

        #region Constructor
        /// <summary>
        /// OptionForms class constructor.
        /// </summary>
        public OptionsForm()
        {
            InitializeComponent();
            // _dailyTask is set before SetButtonStatus, but the radio buttons' Checked handlers
            // may fire during InitializeComponent. Only the Normal handler guards against null.
            _dailyTask = DailyTask.Instance;
            
            // Needs if you press the x-button in the corner on top and open it again
            // Important for initialize the controls.
            SetButtonStatus();
        }
        #endregion

        #region Event Radiobuttons Time Mode Chooser
        /// <summary>
        /// The Normal-Daily-Mode.
        /// </summary>
        private void rbtnNormalMode_Checked(object sender, RoutedEventArgs e)
        {
            if (_dailyTask == null) return;
            _dailyTask.ApplicationMode = ApplicationModes.Normal;
            // Normal mode removes the startup entry and marks the task inactive, so nothing
            // resumes at the next start.
            DoTask(false);
        }

        /// <summary>
        /// The "Switch on daily-task Mode on" Radiobutton event method.
        /// </summary>
        private void rbtnDailyTaskMode_Checked(object sender, RoutedEventArgs e)
        {
            _dailyTask.ApplicationMode = ApplicationModes.Daily;
            DoTask(true);
        }

        /// <summary>
        /// The "Switch on appointment-Mode on" Radiobutton event method.
        /// </summary>
        private void rbtnAppointmentMode_Checked(object sender, RoutedEventArgs e)
        { 
            _dailyTask.ApplicationMode = ApplicationModes.Appointment;
            // A saved future date is kept, and otherwise the picker starts at now. Setting it
            // raises SelectedDateChanged, which saves the file.
            dtpAppointmentDate.SelectedDate = _dailyTask.AppointmentDate > DateTime.Now
                                                  ? _dailyTask.AppointmentDate
                                                  : DateTime.Now;
            
            // Daily and appointment modes both register the app to start with Windows so the
            // countdown resumes after a restart.
            DoTask(true);
        }
        #endregion
        
        #region Event Date Picker
        /// <summary>
        /// The date-picker.
        /// </summary>
        private void dtpAppointmentDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dtpAppointmentDate.SelectedDate != null)
            {
                // A cleared picker gives null, and then the previous date is kept.
                _dailyTask.AppointmentDate = dtpAppointmentDate.SelectedDate.Value;
                _dailyTask.SaveTask();
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// The startup registry entry and IsTaskActivated always change together and are saved
        /// right away.
        /// </summary>
        private void DoTask(bool doTask)
        {
            if (doTask)
            {
                EditRegistry.SetStartup("KillMe", true);
                _dailyTask.IsTaskActivated = true;
            }
            else
            {
                EditRegistry.SetStartup("KillMe", false);
                _dailyTask.IsTaskActivated = false;
            }

            _dailyTask.SaveTask();
            SetButtonStatus();            
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// This is the controller if one of the modes are active.
        /// After the controller it check the combobox mode from the MainForm.
        /// It puts the value from time on the screen.
        /// </summary>
        internal void SetButtonStatus()
        {
            // The date picker is shown only in appointment mode.
            dtpAppointmentDate.Visibility = rbtnAppointmentMode.IsChecked.Value
                                                ? Visibility.Visible
                                                : Visibility.Collapsed;

            // Setting IsChecked can raise the Checked handlers again, which save and call back
            // into this method. This stops once the selected button is already checked.
            switch (_dailyTask.ApplicationMode)
            {
                case ApplicationModes.Normal:
                    rbtnNormalMode.IsChecked = true;
                    break;
                case ApplicationModes.Daily:
                    rbtnDailyTaskMode.IsChecked = true;
                    break;
                case ApplicationModes.Appointment:
                    rbtnAppointmentMode.IsChecked = true;
                    break;
                default:
                    rbtnNormalMode.IsChecked = true;
                    break;
            }

            // MainForm's 100 ms timer picks this up and recalculates the countdown.
            ModeChangeFlag = true;
        }

        #endregion
    }
}
