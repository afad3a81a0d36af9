using System.Windows;
using System.Windows.Controls;
using WiDiAgentLib;

namespace WiDiApp
{
    /// <summary>
    /// Tells the user why no sound reaches the remote display.
    /// </summary>
    public partial class AudioNotification : Page
    {
        /// <summary>
        /// The _tagAudioNotifications value, set by HomePage before it navigates here.
        /// </summary>
        public static int s_nNotification;

        public AudioNotification()
        {
            InitializeComponent();

            if (s_nNotification == (int)_tagAudioNotifications.AUDIO_IN_USE)
            {
                AudioInUse.Visibility = Visibility.Visible;
                AudioProblem.Visibility = Visibility.Collapsed;
            }
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            HomePage.s_PageIdFrom = HomePage.PageId.AUDIO_NOTIFICATION;
            NavigationService?.Navigate(HomePage.s_HomePage);
        }
    }
}
