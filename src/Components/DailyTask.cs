using System;
using System.IO;
using System.Xml.Serialization;
using KillMeWPF.Forms;

namespace KillMeWPF.Components
{
    /// <summary>
    /// The DailyTask class for xml serialization.
    /// This singleton object contains all values for saving in the xml file.
    /// The xml file is using for loading while the application is restartetd.
    /// </summary>
    [XmlRoot("DailyTask")]
    public sealed class DailyTask
    {
        /// <summary>
        /// Singleton properties, because the object will serialize the xml file
        /// from the same instance.
        /// </summary>
        public static DailyTask Instance
        {
            // The nested holder class creates the single instance on first access, so MainForm and
            // OptionsForm share and save the same object.
            get { return Nested.Instance; }
        }

        /// <summary>
        /// The selected time from the main form.
        /// </summary>
        [XmlElement("ActionTime")]
        public DateTime ActionTime { get; set; }

        /// <summary>
        /// The shutdown-mode: shutdown, reboot, logout.
        /// </summary>
        [XmlElement("ActionMode")]
        public MainForm.Actions ActionMode { get; set; }

        /// <summary>
        /// The application-mode: Normal, Daily, Appointment.
        /// </summary>
        [XmlElement("ApplicationMode")]
        public OptionsForm.ApplicationModes ApplicationMode { get; set; }

        /// <summary>
        /// The daily task bool, for the autostart.
        /// </summary>
        [XmlElement("IsDailyTaskActivated")]
        public bool IsTaskActivated { get; set; }

        /// <summary>
        /// The checker bool, if the value has changed.
        /// </summary>
        [XmlElement("IsTimerSliderValueChanged")]
        public bool IsTimerSliderValueChanged { get; set; }

        /// <summary>
        /// The selected dateTime from the options dialog.
        /// </summary>
        [XmlElement("AppointmentDate")]
        public DateTime AppointmentDate { get; set; }

        /// <summary>
        /// This propertie handle the filepath.
        /// If its empty or null then set the path and give it back.
        /// After read the propertie the filepath will be checked, if it not exist
        /// then create a folder in the Users/User/AppData/Roming/KillMe.
        /// </summary>
        public string SaveFolder
        {
            get
            {
                // The path is built once and cached, so later reads only check that the folder
                // still exists.
                if (string.IsNullOrEmpty(savePath))
                    savePath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)
                               + Path.DirectorySeparatorChar + "KillMe";

                // The folder is recreated on every read if it was removed, so SaveTask and
                // LoadTask can always open the file path.
                if (!Directory.Exists(savePath))
                    Directory.CreateDirectory(savePath);

                return savePath;
            }
        }

        /// <summary>
        /// This method save the object to the file.
        /// </summary>
        public void SaveTask()
        {
            // Create the serializer
            var serializer = new XmlSerializer(typeof (DailyTask));
            // StreamWriter overwrites options.xml, so each save replaces the whole file with the
            // current state.
            TextWriter textWriter = new StreamWriter(SaveFolder + Path.DirectorySeparatorChar + "options.xml");
            
            // Serialize the database
            serializer.Serialize(textWriter, this);
            textWriter.Close();
        }

        /// <summary>
        /// This method load from the xml file the last values.
        /// </summary>
        public void LoadTask()
        {
            // Create the serializer
            if (File.Exists(SaveFolder + Path.DirectorySeparatorChar + "options.xml"))
            {
                // The serializer builds a separate DailyTask, and only the listed fields are
                // copied onto this instance, which keeps the singleton reference unchanged.
                var serializer = new XmlSerializer(typeof(DailyTask));
                var fileStream = new FileStream(SaveFolder + Path.DirectorySeparatorChar + "options.xml", FileMode.Open);

                // An empty file would make Deserialize throw, so a zero-length file is treated as
                // having no saved settings.
                if (fileStream.Length <= 0)
                {
                    fileStream.Close();
                    return;
                }

                // Load the file content; the file is closed even when Deserialize throws.
                DailyTask dailyTask;
                try
                {
                    dailyTask = (DailyTask) serializer.Deserialize(fileStream);
                }
                finally
                {
                    fileStream.Close();
                }
                // IsTimerSliderValueChanged is not copied back, so it keeps its in-memory value
                // across loads.
                this.ActionTime = dailyTask.ActionTime;
                this.IsTaskActivated = dailyTask.IsTaskActivated;
                this.ActionMode = dailyTask.ActionMode;
                this.ApplicationMode = dailyTask.ApplicationMode;
                this.AppointmentDate = dailyTask.AppointmentDate;
            }
        }

        /// <summary>
        /// Nested class for the singleton.
        /// </summary>
        private class Nested
        {
            // Nested class initialiser.
            public Nested()
            {
            }

            /// <summary>
            /// Created when Nested is first touched, which happens only through DailyTask.Instance.
            /// </summary>
            internal static readonly DailyTask Instance = new DailyTask();
        }

        /// <summary>
        /// The file save path.
        /// </summary>
        private string savePath;
    }
}
