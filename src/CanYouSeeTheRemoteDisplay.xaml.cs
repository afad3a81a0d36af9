/*
 * Asks a yes/no question in a window that closes itself on a 30-second countdown. A
 * DispatcherTimer ticks every second and writes the remaining count into AutoResponse through the
 * COUNT_DOWN_MESSAGE format. Yes, No or the countdown running out stops the timer, closes the
 * window and leaves the answer in the static s_bContinue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace WiDiApp
{
    /// <summary>
    /// Interaction logic for CanYouSeeTheRemoteDisplay.xaml
    /// </summary>
    public partial class CanYouSeeTheRemoteDisplay : Window
    {
        ///////////////////////////////////////////////////////////////////////////////
        // Countdown
        const int c_nCountdownInterval = 1;     // seconds 
        const int c_nCountdownDuration = 30;    // seconds

        /// <summary>
        /// Holds the result of the last dialog: true only when Yes was pressed, false for No and
        /// for a timeout. It is static, so it is still readable after the window has closed.
        /// </summary>
        public static bool s_bContinue = true;
        private DispatcherTimer m_CountdownTimer = null;
        private int m_nCount = 0;
        private string m_strCountdownFmt = "";

        public CanYouSeeTheRemoteDisplay()
        {
            InitializeComponent();

            Title = MainWindow.s_ProductName;

            m_nCount = c_nCountdownDuration;

            m_strCountdownFmt = MainWindow.s_MsgBoxInst.FindResource("COUNT_DOWN_MESSAGE") as string;
            m_CountdownTimer = new DispatcherTimer();
            m_CountdownTimer.Interval = TimeSpan.FromSeconds(c_nCountdownInterval);
            m_CountdownTimer.Tick += new EventHandler(CountdownHandler);
            m_CountdownTimer.Start();
        }

        private void CountdownHandler(object sender, EventArgs e)
        {
            // The count starts at 30 and is shown after each decrement, so the text runs from 29
            // down to 0. The window closes on the tick after that, about 31 seconds after opening.
            if (0 == m_nCount)
            {
                m_CountdownTimer.Stop();
                s_bContinue= false;
                this.Close();
            }
            else
            {
                --m_nCount;
                string s = String.Format(m_strCountdownFmt, m_nCount);
                AutoResponse.Text = s;
            }
        }

        private void Button_Click_Yes(object sender, RoutedEventArgs e)
        {
            m_CountdownTimer.Stop();
            s_bContinue = true;
            this.Close();
        }

        private void Button_Click_No(object sender, RoutedEventArgs e)
        {
            m_CountdownTimer.Stop();
            s_bContinue = false;
            this.Close();
        }
    }
}
