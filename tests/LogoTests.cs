using System.Drawing;
using KillMeWPF.Components;
using Xunit;

namespace KillMeWPF.Tests
{
    /// <summary>
    /// The tray icon's image, which MainForm loads from the program's resources.
    /// </summary>
    public class LogoTests
    {
        [Fact]
        public void LogoResourceLoadsAsIcon()
        {
            using (var stream = typeof(EditRegistry).Assembly.GetManifestResourceStream("KillMeWPF.Logo.ico"))
            using (var icon = new Icon(stream))
            {
                Assert.Equal(16, icon.Width);
            }
        }
    }
}
