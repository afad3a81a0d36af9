using System;
using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Tells the user, while connected, that the audio format just changed to one that cannot be
    /// sent to the adapter.
    /// </summary>
    public partial class UnsupportedAudioModePopup : Window
    {
        /// <summary>
        /// True while a popup is up (HomePage sets it before showing one), so only one is shown at
        /// a time. Cleared when the popup closes.
        /// </summary>
        public static bool s_bUp = false;

        public UnsupportedAudioModePopup(int nSamplesPerSec, int nBitsPerSample)
        {
            InitializeComponent();

            Title = MainWindow.s_ProductName;
            AudioRequirements.Text = MsgBox.AudioRequirementsText(nSamplesPerSec, nBitsPerSample);
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            s_bUp = false;
        }
    }
}
