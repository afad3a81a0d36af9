/*
 * Runs an adapter firmware update through the agent and shows its progress on one page. The
 * constructor reads the adapter's firmware version and the update INI versions, fills them into
 * the start text, and shows Update and Cancel. Update starts the transfer through the agent, then
 * a 500 ms DispatcherTimer polls the agent's status until its response turns nonzero. At that
 * point the timer shows success or error and the OK button. OK re-enables the main window buttons,
 * clears HomePage.s_bFirmwareUpdateInProgress, and goes home after success or back otherwise. With
 * EntryPoint.s_bAllScreens set, s_nScreenState instead draws a fixed state without calling the
 * agent.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Runtime.InteropServices;
using WiDiAgentLib;
using Microsoft.VisualBasic;
using System.Windows.Interop;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;


namespace WiDiApp
{
  public partial class FirmwareUpdate : System.Windows.Controls.Page
  {
    /// <summary>
    /// Filled from the connected item on each Update click, just before the start call.
    /// </summary>
    private static string Adapter_IPAddress;
    private static string Adapter_Firmware_Update_INI_File;
    /// <summary>
    /// Static, so it outlives page instances. Only the timer sets it true, when UpdateStatus is 0,
    /// and the OK click reads it to choose between home and back.
    /// </summary>
    private static bool SuccessfulUpdate = false;
    /// <summary>
    /// A new timer is created and assigned on every successful start. The Tick handler stops and
    /// unhooks it when the agent reports an end.
    /// </summary>
    private static System.Windows.Threading.DispatcherTimer UpdateStatusTimer;

    //******** connected screen state is tracked for auto update                     
    // 0 = small window initially after connecting if auto update is set (state not used)
    //     this is an expanded mode of the initial window
    // 1 = Update in progress window
    // 2 = Update complete successfully
    // 3 = No update needed
    // 4 = update failed, could not start
    // 5 = update failed 
    /// <value>State of connected screen.</value>
    public static int s_nScreenState = 0;

    /// <summary>
    /// Sets up the start view, which shows the adapter version and the update version, with Cancel
    /// focused.
    /// </summary>
    public FirmwareUpdate()
    {
      // **** initialization  ************
      InitializeComponent();

      //initial state of ProgressBar
      this.ProgressBar.Visibility = System.Windows.Visibility.Hidden;

      //*** scope encompasses the below StringBuilders ***
      StringBuilder sbIniFW = new StringBuilder(255);
      // Holds the second version that the agent call writes into. It is not shown on the page.
      StringBuilder sbIniFile = new StringBuilder(255);

      // The same INI name is set again in the Update click before it is passed to FWUpdateStart.
      Adapter_Firmware_Update_INI_File = "FWUpdate.ini"; //Firmware Update File Name
      //**************** Check Firmware version on the Adapter ********************
      //Get Firmware version on the Adapter
      string Adapter_FW_Version =
        HomePage.s_HomePage.m_ConnectedItem.AdapterFirmwareVersion;
      int hr;
      // In test mode the agent is not queried, and both builders get the adapter's own version.
      if (EntryPoint.s_bAllScreens)
      {
        sbIniFW.Append(Adapter_FW_Version);
        sbIniFile.Append(Adapter_FW_Version);
      }
      else
      {
        // If this call throws, the exception is only logged or handled, and construction goes on
        // with whatever the builders hold.
        try
        {
          //Get Firmware Update Version from the Firmware Update File
          HomePage.s_HomePage.m_Agent.FWUpdateINIVersions(
            Adapter_Firmware_Update_INI_File, 
            sbIniFW, 256, 
            sbIniFile, 256);
        }
        catch (Exception ex)
        {
          hr = Marshal.GetHRForException(ex);
          // One specific HRESULT is logged as missing firmware files. Every other failure goes to
          // Utils.HandleException.
          if (hr == -2146086901)
            Utils.logMsg("Firmware file(s) missing");
          else
            Utils.HandleException(ex);
        }
      }

      //after getting the FWUPdate version need to write string with Version Numbers.
      string Adapter_FW_Update_Version = sbIniFW.ToString();
      string Adapter_FW_Update_Version2 = sbIniFile.ToString();

      //Hide all lines 8/23/2012
      HideAllLabels();

      //********* Update Start Lines 2 Text ***********************/
      string sLines1234 = 
        string.Format
          (StartLine2.Text.ToString(),
           Adapter_FW_Version);
      // StartLine2's XAML text acts as a composite format string. For example, "{0}" with adapter
      // version 2.1 becomes "2.1". Writing the result back consumes the template, so each page
      // instance formats it once.
      StartLine2.Text = sLines1234;

      // StartLine3 takes the update version read from the INI file through the agent.
      sLines1234 = string.Format(StartLine3.Text.ToString(),
        Adapter_FW_Update_Version);
      StartLine3.Text = sLines1234;

      //make the page visible
      StartLine1.Visibility = System.Windows.Visibility.Visible;
      StartLine2.Visibility = System.Windows.Visibility.Visible;
      StartLine3.Visibility = System.Windows.Visibility.Visible;
      StartLine4.Visibility = System.Windows.Visibility.Visible;

      //update buttons
      FirmwareUpdateButton.Visibility = System.Windows.Visibility.Visible;
      FirmwareCancelButton.Visibility = System.Windows.Visibility.Visible;

      // Focus goes to Cancel, so keyboard input starts there rather than on Update.
      FirmwareCancelButton.Focus();

      // Test mode draws one fixed state over the start view. A value of 0 or any unlisted value
      // leaves the start view as it is.
      if ( EntryPoint.s_bAllScreens ) //Hardcoded Tests
      {
        switch ( s_nScreenState )
        {
          // Simulates a transfer at 5 of 5 units and 50 percent. It sets the in-progress flag, but
          // no timer is started.
          case 1: // Update in progress
            this.HideAllLabels();
            this.TransferLine1.Visibility = System.Windows.Visibility.Visible;
            this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
            SuccessfulUpdate = false;
            HomePage.s_bFirmwareUpdateInProgress = true;
            this.FirmwareUpdateButton.Visibility = System.Windows.Visibility.Hidden;
            this.FirmwareCancelButton.Visibility = System.Windows.Visibility.Hidden;
            this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
            this.ProgressBar.Value = 50;
            // The template is read from a separate hidden element, not from TransferLine4, so it
            // stays intact and can be formatted again on every tick.
            sLines1234 = string.Format(TransferLine4_static_format_str.Text.ToString(),
                                                             5, 5, 50);
            TransferLine4.Text = sLines1234;
            this.TransferLine4.Visibility = System.Windows.Visibility.Visible;
            break;

          // Simulated finished transfer at 100 percent. It leaves SuccessfulUpdate as it was, so
          // OK follows its current value.
          case 2: // Update OK
            this.HideAllLabels();
            this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
            this.ProgressBar.Value = 100;
            sLines1234 = string.Format(TransferLine4_static_format_str.Text.ToString(),
                                                             6, 6, 100);
            TransferLine4.Text = sLines1234;
            this.TransferLine4.Visibility = System.Windows.Visibility.Visible;
            this.TransferLine2.Visibility = System.Windows.Visibility.Visible;
            this.CompleteLine1_success.Visibility = System.Windows.Visibility.Visible;
            this.FirmwareUpdateButton.Visibility = System.Windows.Visibility.Hidden;
            this.FirmwareCancelButton.Visibility = System.Windows.Visibility.Hidden;
            this.FwrUpdateOKButton.Visibility = System.Windows.Visibility.Visible;
            this.FwrUpdateOKButton.Focus();
            break;

          // Shows only the success line and OK.
          case 3: // Update path
            this.HideAllLabels();
            this.FirmwareUpdateButton.Visibility = System.Windows.Visibility.Hidden;
            this.FirmwareCancelButton.Visibility = System.Windows.Visibility.Hidden;
            this.CompleteLine1_success.Visibility = System.Windows.Visibility.Visible;
            this.FwrUpdateOKButton.Visibility = System.Windows.Visibility.Visible;
            this.FwrUpdateOKButton.Focus();
            break;

          // Shows the start-failed line, as the Update click does when FWUpdateStart returns
          // nonzero.
          case 4: // failure path
            this.HideAllLabels();
            this.FirmwareUpdateButton.Visibility = System.Windows.Visibility.Hidden;
            this.FirmwareCancelButton.Visibility = System.Windows.Visibility.Hidden;
            this.TransferLine1_err.Visibility = System.Windows.Visibility.Visible;
            this.FwrUpdateOKButton.Visibility = System.Windows.Visibility.Visible;
            this.FwrUpdateOKButton.Focus();
            break;

          // Shows the completion error line, as the timer does for a nonzero UpdateStatus.
          case 5: // failure path - update failed
            this.HideAllLabels();
            this.FirmwareUpdateButton.Visibility = System.Windows.Visibility.Hidden;
            this.FirmwareCancelButton.Visibility = System.Windows.Visibility.Hidden;
            this.CompleteLine1_error.Visibility = System.Windows.Visibility.Visible;
            this.FwrUpdateOKButton.Visibility = System.Windows.Visibility.Visible;
            this.FwrUpdateOKButton.Focus();
            break;

          default:
            break;
        }
      }
    }

    /// <summary>
    /// Tick handler. It reads all six status values from the agent in a single call, refreshes the
    /// progress display, and ends the update once the response is nonzero.
    /// </summary>
    private void
    FWUpdateTimer(Object sender, EventArgs e)
    {
      int _FWResp;
      int CurByteCount;
      int TotalByteCount;
      int CurPercentage;
      int ReadyForReset;
      int UpdateStatus;

      HomePage.s_HomePage.m_Agent.
        get_FWUpdateStatus(out _FWResp, out CurByteCount, out TotalByteCount, out CurPercentage, out ReadyForReset, out UpdateStatus);

      //update the progress bar ansd the Current byte status
      this.ProgressBar.Value = CurPercentage;
      // The format gets current bytes, total bytes and percent. For example, 1000, 4000, 25 might
      // read "1000 of 4000 (25%)".
      String sLines1234 = string.Format(TransferLine4_static_format_str.Text.ToString(),
                                                      CurByteCount, TotalByteCount, CurPercentage);
      TransferLine4.Text = sLines1234;

      this.TransferLine4.Visibility = System.Windows.Visibility.Visible;
      // The transfer-done line appears only when all bytes are counted and the percent has reached
      // 100. HideAllLabels hides it again once the response turns nonzero.
      if (CurByteCount == TotalByteCount && CurPercentage >= 100)
      {
        TransferLine2.Visibility = System.Windows.Visibility.Visible;
      }

      // A response of zero means keep polling. Any other value ends the update, and UpdateStatus
      // then decides success or failure.
      if (_FWResp != 0)
      {
        //Stop Timer
        UpdateStatusTimer.Stop();
        // Unhooking this handler means no later tick from this timer calls back into this page.
        UpdateStatusTimer.Tick -= new EventHandler(FWUpdateTimer);

        //Call cleanup func fw_update_cleanup()  - for thread join and 
        HomePage.s_HomePage.m_Agent.FWUpdateCleanUp();

        this.ProgressBar.Visibility = System.Windows.Visibility.Hidden;
        // Clears the progress lines so that only the result line remains next to OK.
        this.HideAllLabels();
        // Only an UpdateStatus of 0 counts as success. Every other value shows the error line and
        // leaves SuccessfulUpdate false.
        if (UpdateStatus == 0) // success
        {
          SuccessfulUpdate = true;
          this.CompleteLine1_success.Visibility = System.Windows.Visibility.Visible;
        }
        else
        {
          this.CompleteLine1_error.Visibility = System.Windows.Visibility.Visible;
        }

        // Update and Cancel were hidden at start, so OK is the only way to leave the page.
        this.FwrUpdateOKButton.Visibility = System.Windows.Visibility.Visible;
        this.FwrUpdateOKButton.Focus();
      }
    }

    /// <summary>
    /// Undoes the locks set by the Update click, then leaves the page.
    /// </summary>
    private void
    FwrUpdateOKButton_Click(object sender, RoutedEventArgs e)
    {
      this.FwrUpdateOKButton.Visibility = System.Windows.Visibility.Hidden;
      // Enable Properties and Help Buttons
      MainWindow.s_MainWnd.Properties_SplitButton.IsEnabled = true;
      MainWindow.s_MainWnd.Help_SplitButton.IsEnabled = true;
      // Clears the flag that the Update click set.
      HomePage.s_bFirmwareUpdateInProgress = false;

      // Success navigates to the home page instance. Failure returns through the journal to the
      // page shown before this one.
      if (SuccessfulUpdate)
      {
        //go back to the main screen
        NavigationService?.Navigate(HomePage.s_HomePage);
      }
      else
      {
        //Go back to the previous screen
        NavigationService?.GoBack();
      }
			// Runs in both branches, after navigation has been requested.
			HomePage.s_HomePage.AutoHide();
		}

		/// <summary>
		/// Locks the main window buttons, starts the agent transfer, and either shows the start
		/// error or begins polling.
		/// </summary>
		private void
    FirmwareUpdateButton_Click(object sender, RoutedEventArgs e)
    {
      //Disable Properties and Help Buttons
      MainWindow.s_MainWnd.Properties_SplitButton.IsEnabled = false;
      // These buttons stay disabled until OK or Cancel is clicked.
      MainWindow.s_MainWnd.Help_SplitButton.IsEnabled = false;

      //show the progress bar
      this.ProgressBar.Visibility = System.Windows.Visibility.Visible;

      // Reset here so a success from an earlier run cannot carry over to this one.
      SuccessfulUpdate = false;
      HomePage.s_bFirmwareUpdateInProgress = true;

      // Hides the start text. Buttons and the progress bar are set separately below.
      this.HideAllLabels();

      this.FirmwareUpdateButton.Visibility = System.Windows.Visibility.Hidden;
      this.FirmwareCancelButton.Visibility = System.Windows.Visibility.Hidden;

      //show the progress bar
      this.ProgressBar.Visibility = System.Windows.Visibility.Visible;
      this.ProgressBar.Value = 0;

      Debug.WriteLine("UIApp FW Update start");

      Adapter_IPAddress = HomePage.s_HomePage.m_ConnectedItem.IPAddress;
      Adapter_Firmware_Update_INI_File = "FWUpdate.ini";  //Firmware Update File Name

      //Start the Firmware Update
      int _FWResp;
      // The adapter address and INI name are passed with two fixed numeric arguments. A nonzero
      // _FWResp reports that the start failed.
      HomePage.s_HomePage.m_Agent.FWUpdateStart(Adapter_Firmware_Update_INI_File,
        Adapter_IPAddress, 1020, 524288, out _FWResp);

      // On a failed start, cleanup runs at once and no timer is created. SuccessfulUpdate stays
      // false, so OK goes back.
      if (_FWResp != 0)  //error when start processing
      {
        //Call cleanup func fw_update_cleanup()  - for join
        HomePage.s_HomePage.m_Agent.FWUpdateCleanUp();

        TransferLine1_err.Visibility = System.Windows.Visibility.Visible;
        this.FwrUpdateOKButton.Visibility = System.Windows.Visibility.Visible;
      }
      else
      {
        // Shows the in-progress line while the timer polls.
        this.TransferLine1.Visibility = System.Windows.Visibility.Visible;

        //start the threaded timer
        UpdateStatusTimer = new System.Windows.Threading.DispatcherTimer();
        // Status is polled twice per second.
        UpdateStatusTimer.Interval = TimeSpan.FromMilliseconds(500);
        UpdateStatusTimer.Tick += new EventHandler(FWUpdateTimer);
        UpdateStatusTimer.Start();
      }
    }

    /// <summary>
    /// Available only before an update starts, since the Update click hides this button.
    /// </summary>
    private void
    FirmwareCancelButton_Click(object sender, RoutedEventArgs e)
    {
      // Enable Properties and Help Buttons
      MainWindow.s_MainWnd.Properties_SplitButton.IsEnabled = true;
      MainWindow.s_MainWnd.Help_SplitButton.IsEnabled = true;

      // Goes back without touching the in-progress flag, because no update was started.
      NavigationService?.GoBack();
			HomePage.s_HomePage.AutoHide();
		}

		/// <summary>
		/// Hides every text line the page uses but leaves buttons and the progress bar alone, so
		/// callers must set those themselves.
		/// </summary>
		private void HideAllLabels()
    {
      StartLine1.Visibility = System.Windows.Visibility.Hidden;
      StartLine2.Visibility = System.Windows.Visibility.Hidden;
      StartLine3.Visibility = System.Windows.Visibility.Hidden;
      StartLine4.Visibility = System.Windows.Visibility.Hidden;
      TransferLine1.Visibility = System.Windows.Visibility.Hidden;
      TransferLine1_err.Visibility = System.Windows.Visibility.Hidden;
      TransferLine2.Visibility = System.Windows.Visibility.Hidden;
      TransferLine4.Visibility = System.Windows.Visibility.Hidden;
      CompleteLine1_success.Visibility = System.Windows.Visibility.Hidden;
      CompleteLine1_error.Visibility = System.Windows.Visibility.Hidden;
    }
  }
} // end namespace
