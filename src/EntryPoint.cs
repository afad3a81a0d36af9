using System;
using System.Windows;

namespace WiDiApp
{
    /// <summary>
    /// Starts the program. Without a switch the splash screen is shown and the main window stays
    /// hidden until HomePage has set up the agent. Each capture switch is followed by the folder
    /// the images are saved in, and is started from the exe's folder, where the backgrounds are:
    ///   /HelpScreens folder     the help screenshots, then their composites, drawn on
    ///                           backgrounds read from folder\..\..
    ///   /AllScreens folder      the help screenshots without the composites, every other screen
    ///                           and the adapter screens
    ///   /AdapterScreens folder  only the adapter (TV) screens
    /// </summary>
    public static class EntryPoint
    {
        public static bool s_bHelpScreens = false;
        public static bool s_bAllScreens = false;
        public static bool s_bAdapterScreens = false;
        public static string s_strSaveScreenPath = "";
        public static int s_nScreenShotNumber = 0;
        public static bool s_bShuttingDown = false;

        [STAThread]
        static void Main(string[] args)
        {
            // A switch counts only when a folder follows it.
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (String.Compare(args[i], "/HelpScreens", true) == 0)
                {
                    s_bHelpScreens = true;
                    s_strSaveScreenPath = args[++i];
                }
                else if (String.Compare(args[i], "/AllScreens", true) == 0)
                {
                    s_bAllScreens = true;
                    s_strSaveScreenPath = args[++i];
                }
                else if (String.Compare(args[i], "/AdapterScreens", true) == 0)
                {
                    s_bAdapterScreens = true;
                    s_strSaveScreenPath = args[++i];
                }
            }

            bool bCapture = s_bHelpScreens || s_bAllScreens || s_bAdapterScreens;

            // HomePage closes the splash screen once the main window is shown.
            if (!bCapture)
            {
                MainWindow.s_splashScreen = new SplashScreen("Resources/splash.png");
                MainWindow.s_splashScreen.Show(false);
            }

            App app = new App();
            app.InitializeComponent();

            MainWindow wnd = new MainWindow();
            app.MainWindow = wnd;

            // In the capture modes the window is shown at once, so HomePage's Page_Loaded starts
            // the capture sequence. Otherwise HomePage's InitDnsFunc shows it.
            if (bCapture)
                app.Run(wnd);
            else
                app.Run();
        }
    }
}
