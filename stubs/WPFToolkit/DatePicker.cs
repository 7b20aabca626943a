// Stand-in for the WPF Toolkit assembly (WPFToolkit.dll), which no package registry here serves.
// It maps the toolkit's XAML namespace to Microsoft.Windows.Controls and hands the date picker on
// to the one that WPF itself holds since .NET 4, so SelectedDate and SelectedDateChanged are WPF's own.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/wpf/2008/toolkit", "Microsoft.Windows.Controls")]

namespace Microsoft.Windows.Controls
{
    /// <summary>
    /// The toolkit's date picker, which is WPF's own date picker.
    /// </summary>
    public class DatePicker : System.Windows.Controls.DatePicker
    {
    }
}
