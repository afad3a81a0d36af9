/*
 * Shows the application's modal message boxes. Each one's text is built from a string resource
 * found through MainWindow.s_MsgBoxInst, and each is titled with MainWindow.s_ProductName. Every
 * helper that returns a MessageBoxResult follows one sequence: call MainWindow.RestoreWindow, show
 * a box owned by MainWindow.s_MainWnd and block until it closes, call MainWindow.SetNotTopmost,
 * then return the pressed button. The owner's FlowDirection picks the reading options, so a
 * right-to-left main window gets right-to-left, right-aligned text. AudioRequirementsText builds
 * the one message that depends on numbers, and a loaded instance records its window handle in
 * s_hwnd.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
namespace WiDiApp
{
    /// <summary>
    /// Interaction logic for MsgBox.xaml
    /// </summary>
    public partial class MsgBox : System.Windows.Window
    {
        /// <summary>
        /// Window handle of the most recently loaded MsgBox instance. It stays 0 until
        /// Window_Loaded runs, and each later load overwrites it. None of the static helpers in
        /// this class read or set it.
        /// </summary>
        public static nint s_hwnd = 0;
        /// <summary>
        /// Only loads the XAML-defined content. The helpers below are static and need no instance
        /// of their own, apart from MainWindow.s_MsgBoxInst, whose resource lookup supplies every
        /// text.
        /// </summary>
        public MsgBox()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Plain notice with no icon, where OK is both the only button and the default result.
        /// </summary>
        public static MessageBoxResult ADAPTER_NAME_CANNOT_BE_EMPTY()
        {
            // RestoreWindow runs before the box is shown and SetNotTopmost after it closes, and
            // every helper in this class keeps that order around its MessageBox.Show call.
            MainWindow.RestoreWindow();
            // FindResource searches this instance's resources and then the application's, and
            // throws ResourceReferenceKeyNotFoundException when no entry matches. In that case the
            // exception leaves after RestoreWindow has run but before SetNotTopmost. The options
            // argument is 0 for a left-to-right owner, otherwise RtlReading combined with
            // RightAlign. Because an owner is passed, the call is modal to the main window and
            // returns only once the box is dismissed.
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("ADAPTER_NAME_CANNOT_BE_EMPTY") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        /// <summary>
        /// Asks a yes-or-no question with Yes as the default button, so callers compare the result
        /// with MessageBoxResult.Yes or No rather than OK.
        /// </summary>
        public static MessageBoxResult ADAPTER_PROPERTIES_OPTIONS_CHANGED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("ADAPTER_PROPERTIES_OPTIONS_CHANGED") as string, MainWindow.s_ProductName, MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.Yes, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult APPLICATION_WILL_NOW_BE_SHUTDOWN()
        {
            MainWindow.RestoreWindow();
            // Helpers differ only in resource key, button set, icon and default result; this one
            // pairs a single OK button with the Warning icon.
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("APPLICATION_WILL_NOW_BE_SHUTDOWN") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult ADAPTER_PAIRINGS_DELETED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("ADAPTER_PAIRINGS_DELETED") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult MYWIFI_TURNED_OFF()
        {
            MainWindow.RestoreWindow();
            // Same yes-or-no shape as ADAPTER_PROPERTIES_OPTIONS_CHANGED, with no icon and Yes as
            // the default button.
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("MYWIFI_TURNED_OFF") as string, MainWindow.s_ProductName, MessageBoxButton.YesNo, MessageBoxImage.None, MessageBoxResult.Yes, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult MYWIFI_NOT_ENABLED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("MYWIFI_NOT_ENABLED") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult UNABLE_TO_START_MYWIFI()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("UNABLE_TO_START_MYWIFI") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult UNABLE_TO_LOAD_MYWIFI()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("UNABLE_TO_LOAD_MYWIFI") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult CONNECTING_WILL_DISCONNECT_CURRENT()
        {
            MainWindow.RestoreWindow();
            // Yes stays the default button even with the Warning icon, so pressing Enter answers
            // Yes.
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("CONNECTING_WILL_DISCONNECT_CURRENT") as string, MainWindow.s_ProductName, MessageBoxButton.YesNo, MessageBoxImage.Warning, MessageBoxResult.Yes, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult NO_AUDIO_DEVICE_DETECTED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("NO_AUDIO_DEVICE_DETECTED") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult AUDIO_DEVICE_OPEN_FAILED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUDIO_DEVICE_OPEN_FAILED") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        /// <summary>
        /// Picks a quality label from the sample rate and bit depth, then formats the requirements
        /// message. Only 16-bit audio can get the CD or DVD label. Every other depth or rate falls
        /// to STUDIO_QUALITY, including 8-bit and rates below 44100. AUDIO_REQUIREMENTS, the
        /// UnsupportedAudioMode page and UnsupportedAudioModePopup all show this text.
        /// </summary>
        public static string AudioRequirementsText(int nSamplesPerSec, int nBitsPerSample)
        {
            string sQualityIndicator;

            // Rates from 44100 up to 47999 count as CD quality only at exactly 16 bits. For
            // example, 44100 Hz at 16 bits and 47999 Hz at 16 bits both take this branch, while
            // 44100 Hz at 24 bits falls to the studio label.
            if (nSamplesPerSec >= 44100 && nSamplesPerSec < 48000 && 16 == nBitsPerSample)
            {
                sQualityIndicator = MainWindow.s_MsgBoxInst.FindResource("CD_QUALITY") as string;
            }
            else if (nSamplesPerSec == 48000 && 16 == nBitsPerSample)
            {
                // Only exactly 48000 Hz at 16 bits gets the DVD label. For example, 48000 Hz at 24
                // bits and 96000 Hz at 16 bits both reach the else branch.
                sQualityIndicator = MainWindow.s_MsgBoxInst.FindResource("DVD_QUALITY") as string;
            }
            else
            {
                sQualityIndicator = MainWindow.s_MsgBoxInst.FindResource("STUDIO_QUALITY") as string;
            }
            // The three arguments fill placeholders 0, 1 and 2 in that order: sample rate, quality
            // label, bit depth. For 48000 and 16 that is 48000, the DVD_QUALITY text and 16.
            // Replace turns each two-character backslash-n sequence into a real line break, so the
            // resource text can carry line breaks. If the resource is not a string, the as cast
            // gives null and String.Format throws ArgumentNullException.
            string sMsg = String.Format(MainWindow.s_MsgBoxInst.FindResource("AUDIO_REQUIREMENTS") as string, nSamplesPerSec, sQualityIndicator, nBitsPerSample).Replace("\\n", "\n");
            return sMsg;
        }
        public static MessageBoxResult AUDIO_REQUIREMENTS(int nSamplesPerSec, int nBitsPerSample)
        {
            // The text is built before RestoreWindow, so a lookup or formatting exception is
            // thrown before any window call is made.
            string sMsg = AudioRequirementsText(nSamplesPerSec, nBitsPerSample);
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, sMsg, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        /// <summary>
        /// Of the audio notices from here down, AUDIO_SETTINGS_CHANGED shows no icon, the two
        /// tampering notices show Warning, and the rest show Error.
        /// </summary>
        public static MessageBoxResult AUDIO_ISSUE_ENCOUNTERED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUDIO_ISSUE_ENCOUNTERED") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult AUDIO_SETTINGS_CHANGED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUDIO_SETTINGS_CHANGED") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult AUDIO_MODE_CHANGE_EXCEPTION()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUDIO_MODE_CHANGE_EXCEPTION") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult AUDIO_MODE_CHECK_EXCEPTION()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUDIO_MODE_CHECK_EXCEPTION") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult AUDIO_MUTE_TAMPERING()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUDIO_MUTE_TAMPERING") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult AUDIO_VOLUME_TAMPERING()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUDIO_VOLUME_TAMPERING") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult UNEXPECTED_AUDIO_ERROR()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("UNEXPECTED_AUDIO_ERROR") as string, MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        public static MessageBoxResult UNABLE_TO_LOCATE_HELP_FILE(string strHelp)
        {
            MainWindow.RestoreWindow();
            // strHelp fills placeholder 0 of the resource text, and a null strHelp formats as an
            // empty string. If the resource is missing or not a string, this line throws, as in
            // AudioRequirementsText.
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, string.Format(MainWindow.s_MsgBoxInst.FindResource("UNABLE_TO_LOCATE_HELP_FILE") as string, strHelp), MainWindow.s_ProductName, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }
        /// <summary>
        /// The only OKCancel helper in this class. OK is the default, and callers also have to
        /// handle Cancel.
        /// </summary>
        public static MessageBoxResult AUTO_CONNECT_ADAPTER_CHANGED()
        {
            MainWindow.RestoreWindow();
            MessageBoxResult MBRet = MessageBox.Show(MainWindow.s_MainWnd, MainWindow.s_MsgBoxInst.FindResource("AUTO_CONNECT_ADAPTER_CHANGED") as string, MainWindow.s_ProductName, MessageBoxButton.OKCancel, MessageBoxImage.None, MessageBoxResult.OK, MainWindow.s_MainWnd.FlowDirection == FlowDirection.LeftToRight ? 0 : MessageBoxOptions.RtlReading | MessageBoxOptions.RightAlign);
            MainWindow.SetNotTopmost();
            return MBRet;
        }

        /// <summary>
        /// The handle is read here because WindowInteropHelper.Handle is 0 until the window's
        /// native window exists, and that window exists by the time Loaded fires.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            s_hwnd = new WindowInteropHelper(this).Handle;
        }
    }
}
