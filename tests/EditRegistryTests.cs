using System.Windows.Forms;
using KillMeWPF.Components;
using Microsoft.Win32;
using Xunit;

namespace KillMeWPF.Tests
{
    /// <summary>
    /// The autostart entry that the daily and appointment modes add and Normal removes.
    /// </summary>
    public class EditRegistryTests
    {
        private const string RunKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        private const string RunKeyPath = @"HKEY_LOCAL_MACHINE\" + RunKey;

        [Fact]
        public void SetStartupAddsKeepsAndRemovesTheRunEntry()
        {
            // Windows always has the Run key; Mono's own registry starts without it.
            using (var runKey = Registry.LocalMachine.CreateSubKey(RunKey))
            {
                runKey.DeleteValue("KillMe", false);
            }

            EditRegistry.SetStartup("KillMe", false);
            Assert.Null(Registry.GetValue(RunKeyPath, "KillMe", null));

            EditRegistry.SetStartup("KillMe", true);
            Assert.Equal(Application.ExecutablePath, Registry.GetValue(RunKeyPath, "KillMe", null));

            Registry.SetValue(RunKeyPath, "KillMe", "other.exe");
            EditRegistry.SetStartup("KillMe", true);
            Assert.Equal("other.exe", Registry.GetValue(RunKeyPath, "KillMe", null));

            EditRegistry.SetStartup("KillMe", false);
            Assert.Null(Registry.GetValue(RunKeyPath, "KillMe", null));
        }
    }
}
