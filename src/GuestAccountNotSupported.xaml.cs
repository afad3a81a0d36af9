using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Holds the guest-account message; HomePage shows its Msg text and Title in a message box.
    /// </summary>
    public partial class GuestAccountNotSupported : Window
    {
        public GuestAccountNotSupported()
        {
            InitializeComponent();

            Title = MainWindow.s_ProductName;
        }
    }
}
