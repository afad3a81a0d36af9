/*
 * Lets the user step the connected adapter's overscan compensation between 0 and 15, shown in a
 * text box bound to HomePage's connected item. Each plus or minus press starts its own timer. The
 * value reaches HomePage.SendOverscanComp only when a timer fires with no later press in the last
 * 400 ms, so a quick burst of presses sends once. OK or Continue then leaves the page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WiDiApp
{
    /// <summary>
    /// Interaction logic for VideoOverscanAdjustment.xaml
    /// </summary>
    public partial class VideoOverscanAdjustment : Page
    {
        /// <summary>
        /// Milliseconds without a press needed before the value is sent.
        /// </summary>
        private const int debounceThreshold = 400;
        /// <summary>
        /// Environment.TickCount of the latest press; every pending timer compares against it.
        /// </summary>
        private int m_nTick;

        /// <summary>
        /// A relative page URI: when set, Continue is shown and leads there; when empty, OK is
        /// shown and goes back.
        /// </summary>
        public static string s_strReturnTo = "";
        
        public VideoOverscanAdjustment()
        {
            this.InitializeComponent();

            OverscanCompensationValue.DataContext = HomePage.s_HomePage.m_ConnectedItem;

            if (s_strReturnTo.Length > 0)
            {
                ContinueButton.Visibility = Visibility.Visible;
            }
            else
            {
                OKButton.Visibility = Visibility.Visible;
            }
        }

        private void Button_Click_OK(object sender, RoutedEventArgs e)
        {
            if (NavigationService != null)
            {
                if (s_strReturnTo.Length == 0)
                {
                    NavigationService.GoBack();
                }
                else
                {
                    NavigationService.Navigate(new Uri(s_strReturnTo, UriKind.Relative));
                }
            }
        }

        private void Button_Click_Plus(object sender, RoutedEventArgs e)
        {
            // The text box is the working copy of the value, so the step reads it and writes it
            // back.
            Int32 nOverscanCompensation = Convert.ToInt32(OverscanCompensationValue.Text);

            if (nOverscanCompensation < 15)
            {
                nOverscanCompensation++;

                OverscanCompensationValue.Text = nOverscanCompensation.ToString();

                // debounce
                DispatcherTimer dispatcherTimer = new DispatcherTimer();

                // Ten ms over the threshold, so the timer of the last press always finds more than
                // 400 ms elapsed.
                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(debounceThreshold + 10);

                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);

                dispatcherTimer.Start();

                m_nTick = Environment.TickCount;
            }
        }

        private void Button_Click_Minus(object sender, RoutedEventArgs e)
        {
            Int32 nOverscanCompensation = Convert.ToInt32(OverscanCompensationValue.Text);

            if (nOverscanCompensation > 0)
            {
                nOverscanCompensation--;

                OverscanCompensationValue.Text = nOverscanCompensation.ToString();

                // debounce
                DispatcherTimer dispatcherTimer = new DispatcherTimer();

                dispatcherTimer.Interval = TimeSpan.FromMilliseconds(debounceThreshold + 10);

                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);

                dispatcherTimer.Start();

                m_nTick = Environment.TickCount;
            }
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            DispatcherTimer dispatcherTimer = (DispatcherTimer)sender;

            dispatcherTimer.Stop();

            // Presses at 0 and 300 ms: the first timer fires at 410 ms, sees 110 ms and skips; the
            // second fires at 710 ms, sees 410 ms and sends.
            if ((Environment.TickCount - m_nTick) > debounceThreshold)
            {
                HomePage.s_HomePage.SendOverscanComp(Convert.ToInt32(OverscanCompensationValue.Text));
            }
        }

        private void RadioButton_Click_Stretch(object sender, RoutedEventArgs e)
        {
        }

        private void RadioButton_Click_Preserve(object sender, RoutedEventArgs e)
        {
        }
    }
}
