using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace WiDiApp
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml. The window holds the Properties and Help buttons
    /// and the frame that shows HomePage and the other pages.
    /// </summary>
    public partial class MainWindow : Window
    {
        public static MainWindow s_MainWnd;
        /// <summary>
        /// Never shown; every string lookup goes through its FindResource.
        /// </summary>
        public static MsgBox s_MsgBoxInst;
        public static SplashScreen s_splashScreen;
        public static String s_ProductName = "Wireless Display";
        public static String s_CompanyName = "Example Vendor";
        public static String s_RegProductName = "Wireless Display";
        /// <summary>
        /// Set by HomePage's constructor.
        /// </summary>
        public static String s_strHelpFile = "";
        /// <summary>
        /// True until the first discovery ends; auto connect is tried only while it is set.
        /// </summary>
        public static Boolean s_bStartup = true;
        /// <summary>
        /// No EULA screen exists, so HomePage always shows the window itself.
        /// </summary>
        public static Boolean s_bEula = false;

        private Window m_SnapshotWindow;
        private string m_strSnapshotFile;
        private DispatcherTimer m_SnapshotNext;

        public MainWindow()
        {
            // Both are set before HomePage is created, since its constructor uses them.
            s_MainWnd = this;
            InitializeComponent();
            s_MsgBoxInst = new MsgBox();

            Title = s_ProductName;
            MainClientArea.Navigate(new HomePage());
        }

        /// <summary>
        /// Un-minimises the window, brings it to the front and keeps it on top until
        /// SetNotTopmost.
        /// </summary>
        public static void RestoreWindow()
        {
            if (s_MainWnd.WindowState == WindowState.Minimized)
                s_MainWnd.WindowState = WindowState.Normal;
            s_MainWnd.Activate();
            s_MainWnd.Topmost = true;
        }

        public static void SetNotTopmost()
        {
            s_MainWnd.Topmost = false;
        }

        public static void Minimize()
        {
            s_MainWnd.WindowState = WindowState.Minimized;
        }

        public static void ShowFullScreen()
        {
            s_MainWnd.WindowState = WindowState.Maximized;
        }

        public static void ShowNormal()
        {
            s_MainWnd.WindowState = WindowState.Normal;
            s_MainWnd.Show();
        }

        public void SetConnectedIcon()
        {
            Icon = new BitmapImage(new Uri("pack://application:,,,/Resources/connected32.png"));
        }

        public void SetUnconnectedIcon()
        {
            Icon = new BitmapImage(new Uri("pack://application:,,,/Resources/disconnected32.png"));
        }

        public void ShowPropertiesMenu()
        {
            Properties_SplitButton.ContextMenu.PlacementTarget = Properties_SplitButton;
            Properties_SplitButton.ContextMenu.IsOpen = true;
        }

        public void ShowHelpMenu()
        {
            Help_SplitButton.ContextMenu.PlacementTarget = Help_SplitButton;
            Help_SplitButton.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// After delayMs saves a PNG of w, or of the whole primary screen when w is null, in the
        /// capture folder, then starts next. When w is null a message box or menu stands in front:
        /// an open menu is closed, otherwise Enter presses the box's default button, so the modal
        /// call the capture step made returns.
        /// </summary>
        public void Snapshot(Window w, string file, int delayMs, DispatcherTimer next)
        {
            // One capture is pending at a time: each sequence step starts the next from here.
            m_SnapshotWindow = w;
            m_strSnapshotFile = file;
            m_SnapshotNext = next;
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(delayMs);
            timer.Tick += new EventHandler(SnapshotTimer);
            timer.Start();
        }

        private void SnapshotTimer(object sender, EventArgs e)
        {
            ((DispatcherTimer)sender).Stop();
            Window w = m_SnapshotWindow;
            string strFile = Path.Combine(EntryPoint.s_strSaveScreenPath, m_strSnapshotFile);
            if (w != null)
            {
                // What the window shows, without its frame: the root of its template, which
                // holds the Content and its margin at the top left of the client area.
                FrameworkElement content = (FrameworkElement)VisualTreeHelper.GetChild(w, 0);
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)content.ActualWidth, (int)content.ActualHeight, 96, 96, PixelFormats.Pbgra32);
                bmp.Render(content);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                using (FileStream stream = File.Create(strFile))
                {
                    encoder.Save(stream);
                }
            }
            else
            {
                System.Drawing.Rectangle bounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
                using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(bounds.Width, bounds.Height))
                {
                    using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bmp))
                    {
                        graphics.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
                    }
                    bmp.Save(strFile, System.Drawing.Imaging.ImageFormat.Png);
                }

                // An open menu holds the mouse capture.
                ContextMenu menu = Mouse.Captured as ContextMenu;
                if (menu != null)
                    menu.IsOpen = false;
                else
                    System.Windows.Forms.SendKeys.SendWait("{ENTER}");
            }
            m_SnapshotNext.Start();
        }

        private void Properties_SplitButton_Click(object sender, RoutedEventArgs e)
        {
            ShowPropertiesMenu();
        }

        private void Help_SplitButton_Click(object sender, RoutedEventArgs e)
        {
            ShowHelpMenu();
        }

        /// <summary>
        /// Shows the given tab: switches the Properties page when it is already showing,
        /// otherwise opens it on that tab.
        /// </summary>
        private void ShowProperties(Props._PropertiesTab tab)
        {
            if (MainClientArea.Content is Props)
            {
                Props.SetTab((int)tab);
            }
            else
            {
                Props.s_PropertyTab = tab;
                MainClientArea.Navigate(new Uri("Properties.xaml", UriKind.Relative));
            }
        }

        private void MenuItem_Click_ApplicationProperties(object sender, RoutedEventArgs e)
        {
            ShowProperties(Props._PropertiesTab.APPLICATION);
        }

        private void MenuItem_Click_AdapterProperties(object sender, RoutedEventArgs e)
        {
            ShowProperties(Props._PropertiesTab.ADAPTER);
        }

        private void MenuItem_Click_Preferences(object sender, RoutedEventArgs e)
        {
            MainClientArea.Navigate(new Uri("Preferences.xaml", UriKind.Relative));
        }

        private void MenuItem_Click_HelpContents(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(null, s_strHelpFile);
        }

        private void MenuItem_Click_About(object sender, RoutedEventArgs e)
        {
            MainClientArea.Navigate(new Uri("About.xaml", UriKind.Relative));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // HomePage.Shutdown disconnects the adapter; it is skipped when a shutdown is
            // already under way.
            if (!EntryPoint.s_bShuttingDown)
                HomePage.s_HomePage.Shutdown();
        }
    }
}
