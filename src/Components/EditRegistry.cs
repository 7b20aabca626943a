/*
 * Adds or removes a value named after the application under the local machine's Run key, which
 * Windows reads to start programs at logon, storing the running executable's path. The key is
 * first opened read-only and reopened writable only to change it.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace KillMeWPF.Components
{
    /// <summary>
    /// A simple class for editing the registry.
    /// </summary>
    public static class EditRegistry
    {
        /// <summary>
        /// Add or remove a subkey from the registry.
        /// </summary>
        /// <param name="appName">The application name.</param>
        /// <param name="enable">Sets the subkey in the registry.</param>
        public static void SetStartup(string appName, bool enable)
        {
            RegistryKey rkApp = Registry.LocalMachine.OpenSubKey
            (@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");

            if (enable)
            {
                // A value is written only when none exists under this name, so an existing entry,
                // even one pointing to another path, is left as it is.
                if (rkApp != null && rkApp.GetValue(appName) == null)
                {
                    rkApp.Close();

                    rkApp = Registry.LocalMachine.OpenSubKey
                    (@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);

                    if (rkApp != null)
                    {
                        rkApp.SetValue(appName, Application.ExecutablePath);
                        rkApp.Close();
                    }
                }
                else if (rkApp != null)
                {
                    rkApp.Close();
                }
            }
            else
            {
                if (rkApp != null)
                {
                    rkApp.Close();
                }

                rkApp = Registry.LocalMachine.OpenSubKey
                (@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (rkApp != null)
                {
                    // Passing false makes removing an absent value a no-op instead of an
                    // exception.
                    rkApp.DeleteValue(appName, false);
                    rkApp.Close();
                }
            }
        }
    }
}
