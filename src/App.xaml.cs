using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Interaction logic for App.xaml. Its resources hold the strings the program looks up with
    /// FindResource.
    /// </summary>
    public partial class App : Application
    {
    }
}
