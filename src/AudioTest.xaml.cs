/*
 * Plays a test audio clip in a loop and lets the user stop it, with a help topic for an
 * unsupported audio mode. One MediaPlayer is kept in a static field and shared by every instance
 * of the page. Play opens and starts the clip, PlayEnd restarts it each time it ends, and Stop or
 * unloading the page detaches PlayEnd and stops playback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using System.IO;

namespace WiDiApp
{
    public partial class AudioTest : System.Windows.Controls.Page
    {
        /// <summary>
        /// Relative page URI to go to on OK; when empty, OK goes back in the navigation history
        /// instead.
        /// </summary>
        public static String s_strReturnTo = "";

        private static System.Windows.Media.MediaPlayer s_mp = null;
        public static bool s_bPlay = true;

        public AudioTest()
        {
            InitializeComponent();
            // Play/Stop visibility is set from s_bPlay only when EntryPoint.s_bAllScreens is true;
            // otherwise the markup's initial visibility stands.
            if (EntryPoint.s_bAllScreens)
            {
                if(s_bPlay)
                {
                    PlayButton.Visibility = System.Windows.Visibility.Visible;
                    StopButton.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    PlayButton.Visibility = System.Windows.Visibility.Hidden;
                    StopButton.Visibility = System.Windows.Visibility.Visible;
                }
            }
            // Created once and reused by later instances of the page.
            if (s_mp == null)
            {
                s_mp = new MediaPlayer();
            }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, MainWindow.s_strHelpFile, "Required_Audio_Mode_is_Not_Supported.htm");
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            if (s_strReturnTo.Length > 0)
            {
                HomePage.s_PageIdFrom = HomePage.PageId.AUDIO_TEST;
                if (NavigationService != null)
                    NavigationService.Navigate(new System.Uri(s_strReturnTo, System.UriKind.Relative));
            }
            else
            {
                HomePage.s_PageIdFrom = HomePage.PageId.AUDIO_TEST;
                if (NavigationService != null)
                    NavigationService.GoBack();
            }
        }

        private void Button_Click_Play(object sender, RoutedEventArgs e)
        {
            // For example, a system folder of C:\Windows\System32 gives C:\Windows as its parent,
            // and the clip is opened from C:\Windows/media/town.mid.
            string strDir = Environment.GetFolderPath(System.Environment.SpecialFolder.System);

            // now get the parent directory of the system directory
            string strParentDirSys = System.IO.Path.GetDirectoryName(strDir);

            s_mp.Open(new Uri("file:///" + strParentDirSys + "/media/town.mid"));
            s_mp.MediaEnded += new EventHandler(PlayEnd);
            s_mp.Play();
            PlayButton.Visibility = System.Windows.Visibility.Hidden;
            StopButton.Visibility = System.Windows.Visibility.Visible;
        }

        private void Button_Click_Stop(object sender, RoutedEventArgs e)
        {
            if (s_mp != null)
            {
                // Removing a new delegate detaches the one with the same target and method, that
                // is, the handler this page instance attached in Button_Click_Play.
                s_mp.MediaEnded -= new EventHandler(PlayEnd);
                s_mp.Stop();
            }
            PlayButton.Visibility = System.Windows.Visibility.Visible;
            StopButton.Visibility = System.Windows.Visibility.Hidden;
        }

        public void PlayEnd(object sender,EventArgs e)
        {
            // Rewinding before Play makes the clip loop until it is stopped.
            s_mp.Position = TimeSpan.Zero;
            s_mp.Play();
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            if (s_mp != null)
            {
                s_mp.MediaEnded -= new EventHandler(PlayEnd);
                s_mp.Stop();
            }
        }
    }
}
