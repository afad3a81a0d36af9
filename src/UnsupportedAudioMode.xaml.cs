using System.Windows;
using System.Windows.Controls;

namespace WiDiApp
{
    /// <summary>
    /// Shown when the computer's audio format cannot be sent to the adapter.
    /// </summary>
    public partial class UnsupportedAudioMode : Page
    {
        /// <summary>
        /// The current audio format, set by HomePage before it navigates here.
        /// </summary>
        public static int s_nSampleRate;
        public static int s_nSampleSize;

        public UnsupportedAudioMode()
        {
            InitializeComponent();

            AudioRequirements.Text = MsgBox.AudioRequirementsText(s_nSampleRate, s_nSampleSize);
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, MainWindow.s_strHelpFile, "Required_Audio_Mode_is_Not_Supported.htm");
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            HomePage.s_PageIdFrom = HomePage.PageId.UNSUPPORTED_AUDIO;
            NavigationService?.Navigate(HomePage.s_HomePage);
        }
    }
}
