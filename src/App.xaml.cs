using System.Windows;
using KillMeWPF.Properties;

namespace KillMeWPF
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App
    {
    }
}
