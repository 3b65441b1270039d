/*
 * Runs one firmware-update or diagnostic-read session for a connected speedometer calibrator
 * module and reports progress in a modal dialog. When the form is shown it reads its own file
 * version, then drives a state machine that sends the module's details to the update web service
 * and acts on the reply. The reply either triggers a flash read that is uploaded to the server, or
 * a firmware write with a user prompt, or nothing. It then logs the outcome locally and to the
 * server. The device handle, the service proxy and the request/reply objects are fields shared by
 * every step, and the device's worker-thread events are marshalled back onto the UI thread to
 * drive the progress bar and status text. After the session the device is reset and disconnected,
 * and the outcome is exposed through UpdateResult, ProgramSuccess and LastErrorMsg.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Resources;
using System.Windows.Forms;
using System.Reflection;
using UsbSerialLib;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// This module provides utilities for updating and Diag-Reading the Inline Speedo Calibrator
    /// </summary>


    public partial class frmUpdateHascSpeedo : Form
    {
        // Objects
        private TunerUpdate1.TunerUpdate1Service mUs = null;           // Update service
        /// <summary>
        /// Request sent to the update server; CheckForFirmwareUpdate rebuilds it from the device on
        /// every check, and it starts non-null so WriteStatusLog can read it even if no check ran.
        /// </summary>
        private TunerUpdate1.HascUpdateInfoFromDevice mFromDevice = new TunerUpdate1.HascUpdateInfoFromDevice();
        /// <summary>
        /// Server reply that steers every later state (ReadFlash, HasApplicationUpdate,
        /// HasSpecialUpdate, HaveValidSerialNumber). It is replaced only when
        /// GetHascUpdateInformation returns, so after a failed call it still holds the earlier or
        /// default instance.
        /// </summary>
        private TunerUpdate1.HascUpdateInfoToDevice mToDevice = new TunerUpdate1.HascUpdateInfoToDevice();

        /// <summary>
        /// Device connection taken from the caller; StartUpdateProcess resets, disconnects and
        /// drops it when the session ends, so the caller's object is not usable for I/O afterwards.
        /// </summary>
        private AnalogSpeedometerDeviceComm mHascComm = null;


        // Result
        public enum UpdateResults
        {
            /// <summary>
            /// Initial value; it stays NotSet when a firmware update is declined by the user, since
            /// only the branches below assign a result.
            /// </summary>
            NotSet,
            /// <summary>
            /// Set when the server reports neither an application nor a special update.
            /// </summary>
            NoUpdates,
            /// <summary>
            /// Set by UpdateFirmWare when WriteMainApplicationToModule returns true.
            /// </summary>
            FirmwareUpdateSuccess,
            /// <summary>
            /// Set by UpdateFirmWare when the module write returns false.
            /// </summary>
            FirmwareUpdateError,
            CouldNotConnectToModule,
            /// <summary>
            /// Set when CheckForFirmwareUpdate returns false, whether the call failed or the server
            /// answered with Success false.
            /// </summary>
            ErrorCommunicatingWithUpdateServer,
            /// <summary>
            /// Set only after the flash images have been uploaded without an exception.
            /// </summary>
            FlashReadSuccess,
            Error
        }
        /// <summary>
        /// Read by the owner after the dialog closes to learn which outcome the session reached.
        /// </summary>
        public UpdateResults UpdateResult { get { return mUpdateResult; } }

        // Variables
        private bool mInlineUpdateResult = false;
        /// <summary>
        /// Stays "?" when the executing assembly carries no AssemblyFileVersionAttribute; it is
        /// sent to the server as UpdateApplicationVersion.
        /// </summary>
        private string mMyVersion = "?";    // My Dll Version Number
        /// <summary>
        /// Passed to each new AnalogSpeedometerDeviceComm created in the connection retry loop.
        /// </summary>
        private string mComportName = "";   // COM com port name that connects to a module
        private bool mSuccessfulProgram = false;    // Flag: true if a successful programming of the module was done
        /// <summary>
        /// Filled by DisplayErrorMsg just before the form closes, so the owner can show why.
        /// </summary>
        private string mErrorMsg = "";       // Last error message.
        private UpdateResults mUpdateResult = UpdateResults.NotSet;

        /// <summary>
        /// Empty unless one of the error paths called DisplayErrorMsg.
        /// </summary>
        public string LastErrorMsg { get { return mErrorMsg; } } // Expose this call
        /// <summary>
        /// True only when the user accepted the update and UpdateFirmWare returned true.
        /// </summary>
        public bool ProgramSuccess { get { return mInlineUpdateResult; } } // Expose this call


        /// <summary>
        /// The ref parameter is read once; later setting mHascComm to null does not clear the
        /// caller's variable, but the disconnect in StartUpdateProcess acts on the same device
        /// object.
        /// </summary>
        public frmUpdateHascSpeedo(ref AnalogSpeedometerDeviceComm hascCommHandle)
        {

            // Must run first so the progress controls exist before they are hidden below.
            InitializeComponent();

            mHascComm = hascCommHandle;

            // Progress bar and byte label stay hidden until a flash read or firmware write starts;
            // the event handlers show them.
            lblCompletionStatusBytes.Visible = false;
            lblCompletionStatusBytes.Text = "";
            pbStatus.Visible = false;

        }


        /// <summary>
        /// The whole session runs synchronously inside this handler; Application.DoEvents calls in
        /// the loops keep the form painting while it runs.
        /// </summary>
        private void frmUpdateInlineSpeedo_Shown(object sender, EventArgs e)
        {

            // Get the version number (using the AssemblyInfo.cs file)

            object[] attributes;
            // Passing false skips inherited attributes; with no file-version attribute the array
            // is empty and the version stays "?".
            attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes.Length > 0)
            {
                // The version must be read before StartUpdateProcess, because
                // CheckForFirmwareUpdate copies mMyVersion into the server request.
                mMyVersion = ((AssemblyFileVersionAttribute)attributes[0]).Version.ToString();
            }

            // Start the update process
            StartUpdateProcess();

            // Runs after the session has finished and the Close button has been re-enabled by the
            // finally block, so the user can close with Enter.
            btnClose.Focus();
            btnClose.Select();

        }

        // -----------------------------------------------------------------
        private void DisplayErrorMsg(string msg)
        {
            // -----------------------------------------------------------------     
            mErrorMsg = msg;
            // Closing is the whole error report: the message is only stored, and the owner reads
            // it through LastErrorMsg.
            this.Close();

        }



        // -----------------------------------------------------------------
        private bool EnableProxy()
        {
            // -----------------------------------------------------------------     
            try
            {


                // The proxy is created once and reused, so the cookie container and any timeout
                // change persist across all later calls.
                if (mUs == null)
                {
                    mUs = new TunerUpdate1.TunerUpdate1Service();
                    // 120000 ms; WriteStatusLog later lowers this to 20000 ms on the same proxy,
                    // and that lower value stays for any later call.
                    mUs.Timeout = 120000;   // 120 seconds

                    // Enable cookies - This is how the authentication session id is tracked
                    CookieContainer c = new CookieContainer();
                    // Keeps the server's session cookie between the separate web-service calls in
                    // one session.
                    mUs.CookieContainer = c;

                }
                // Also returns true when the proxy already exists, without contacting the server.
                return true;
            }
            catch (Exception Ex)
            {
                // A construction failure closes the form; callers that ignore the false return
                // continue with a null proxy.
                DisplayErrorMsg("Error IU001 " + Ex.Message);
                return false;
            }
        }

        // -----------------------------------------------------------------
        private void AddStatusMsg(string msg)
        {
            // -----------------------------------------------------------------     
            txtMainStatus.Text += msg;
        }

        // -----------------------------------------------------------------
        private void StartUpdateProcess()
        {
            // -----------------------------------------------------------------     
            string resultMsg = "";
            // Close is disabled for the whole session and the designer sets ControlBox to false,
            // so the user cannot close the form mid-write; the finally block re-enables it.
            btnClose.Enabled = false;

            // This is the state machine that controls the update process

            InlineUpdateSates mInlineState = InlineUpdateSates.Start;

            // Each case sets the next state and breaks, so one loop pass performs exactly one
            // step; the path always ends through PrepareForExit into Exit.
            try
            {
                while (mInlineState != InlineUpdateSates.Exit)
                {
                    // Pumps pending window messages between steps so the status text box repaints
                    // while the loop blocks the UI thread.
                    Application.DoEvents();     // Keeps the user interface alive

                    // This is the programming state machine that operates on each query
                    switch (mInlineState)
                    {
                        // Initialize, this is the starting point
                        case InlineUpdateSates.Start:

                            // Decide what to do after initialization
                            mInlineState = InlineUpdateSates.ValidateSerialNumber;
                            // Goes straight to serial validation and reuses the device handle from
                            // the constructor rather than the ConnectToDevice search.
                            break;

                        // Check to see if a module is connected to the PC
                        case InlineUpdateSates.ConnectToDevice:

                            AddStatusMsg("Searching for connected speedometer calibrator module...\r\n");

                            // Up to three attempts, each with a fresh connection object; a valid
                            // module breaks out with mHascComm still set to that connection.
                            for (int i = 0; i < 3; i++)
                            {
                                mHascComm = new AnalogSpeedometerDeviceComm(mComportName);
                                // Lets the device code pump UI messages during its long blocking
                                // operations.
                                mHascComm.DoApplicationEvents += MIscComm_DoApplicationEvents;

                                // Passing false to ConnectToModule and checking for
                                // ValidAnalogSpeedoModuleConnected decides success; any other
                                // return code counts as a failed attempt.
                                if ((mHascComm.ConnectToModule(false) == AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.ValidAnalogSpeedoModuleConnected))
                                {
                                    break;
                                }

                                // A failed attempt releases the port before the next try so the
                                // new object can open it again.
                                mHascComm.DisconnectFromDevice();
                                mHascComm = null;
                                GC.Collect();

                                // DoEvents on both sides of the 500 ms pause keeps the window
                                // responsive between attempts.
                                Application.DoEvents();
                                System.Threading.Thread.Sleep(500);
                                Application.DoEvents();
                            }

                            // Decides the next state from ConnectedToInLine rather than from the
                            // last return code.
                            if (mHascComm.ConnectedToInLine)
                            {
                                AddStatusMsg("Connected to speedometer calibrator module...\r\n");

                                // Decide what to do after checking for a module is connected
                                mInlineState = InlineUpdateSates.ValidateSerialNumber;

                            }
                            else
                            {
                                AddStatusMsg("Could not connect to speedometer calibrator module...\r\n"
                                    + "Disconnect module from computer and try again...\r\n");
                                mInlineState = InlineUpdateSates.Error;
                            }
                            break;

                        // No check is made here; the state only forwards to the server query.
                        case InlineUpdateSates.ValidateSerialNumber:

                            mInlineState = InlineUpdateSates.GetDeviceUpdateDetailsFromHyperbase;

                            break;

                        // One server round trip decides the whole remaining path: diagnostic read,
                        // firmware write, or no update.
                        case InlineUpdateSates.GetDeviceUpdateDetailsFromHyperbase:


                            AddStatusMsg("Checking for firmware updates and diagnostic reads, this may take a few seconds. please wait...\r\n");

                            // True only when the call completed and the reply's Success flag was
                            // set.
                            if (CheckForFirmwareUpdate())
                            {

                                // Is a diagnostic read requested?
                                if (mToDevice.ReadFlash)
                                {
                                    // A requested flash read takes priority over any firmware
                                    // update in the same reply; no update is offered in that case.
                                    MessageBox.Show(this, "Engineering has requested an advanced diagnostic read for this module.\r\n\r\n"
                                        + "Do not disconnect module from PC during the read process.", "Diagnostic Read Needed", MessageBoxButtons.OK, MessageBoxIcon.Information);

                                    // Runs its own state machine and reports through the status
                                    // box; the main flow moves to PrepareForExit whatever the
                                    // read's outcome.
                                    DiagnosticRead();

                                    mInlineState = InlineUpdateSates.PrepareForExit;


                                }
                                else
                                {

                                    // Is the device up to date?
                                    if (mToDevice.HasApplicationUpdate || mToDevice.HasSpecialUpdate)
                                    {
                                        // A special update is named by file name, a normal one by
                                        // the server's target version string.
                                        if (mToDevice.HasSpecialUpdate)
                                        {
                                            AddStatusMsg("A special Engineering firmware update is available for this Module.\r\nEngineering firmware file name: "
                                                + mToDevice.SpecialUpdateFileName + "...\r\n");
                                        }
                                        else
                                        {
                                            AddStatusMsg("A firmware update is available for the Module to version "
                                                + mToDevice.ApplicationVersionString + "...\r\n");
                                        }

                                        // The user is asked before any write; see
                                        // WriteApplicationFileToDevice.
                                        mInlineState = InlineUpdateSates.WriteApplicationFileToDevice;

                                    }
                                    else
                                    {
                                        AddStatusMsg("There are no firmware updates for this Module...\r\n");
                                        AddStatusMsg("It is safe to disconnect the Module from the PC...\r\n");

                                        // Skips the write and goes straight to logging and result
                                        // reporting.
                                        mInlineState = InlineUpdateSates.WriteSerialNumberToHyperBase;
                                        mUpdateResult = UpdateResults.NoUpdates;
                                    }
                                }

                            }
                            else
                            {
                                // Error state sends a result to the server regardless of serial
                                // number and shows the error dialog.
                                mUpdateResult = UpdateResults.ErrorCommunicatingWithUpdateServer;
                                AddStatusMsg("Error getting updates for this Module...\r\n");
                                // ReturnCode comes from whatever mToDevice holds; if the server
                                // call threw, that is the earlier or default instance.
                                AddStatusMsg("Error Code: " + mToDevice.ReturnCode.ToString() + "...\r\n");
                                AddStatusMsg("It is safe to disconnect the Module from the PC...\r\n");

                                mInlineState = InlineUpdateSates.Error;
                            }
                            break;


                        // The user must answer Yes before UpdateFirmWare runs; No leaves the
                        // module untouched and mInlineUpdateResult false.
                        case InlineUpdateSates.WriteApplicationFileToDevice:

                            // Display a warning that we are about to start
                            if (MessageBox.Show(this, "An important firmware update is available.\r\n\r\nPress Yes to continue with the update process\r\n"
                                + "Press No to abort the update process", "Firmware Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                            {

                                // For a reply with only a special update UpdateFirmWare returns
                                // false, so this path reports failure.
                                if (UpdateFirmWare())
                                {
                                    // It worked
                                    mInlineUpdateResult = true;
                                    // The message has no trailing line break, so the next status
                                    // text continues on the same line.
                                    AddStatusMsg("Update process completed successfully...\r\nIt is safe to disconnect module from PC");

                                }
                                else
                                {
                                    // It did not work
                                    mInlineUpdateResult = false;
                                    AddStatusMsg("Update process failed...\r\nIt is safe to disconnect module from PC");

                                }

                            }
                            else
                            {
                                // Declining still goes on to logging and server reporting, with
                                // mInlineUpdateResult left false.
                                AddStatusMsg("Firmware update was aborted by the user...\r\n");
                                AddStatusMsg("Firmware update was aborted, disconnect module from PC to run the update process again or connect another module to check for updates.\r\n");
                            }

                            // Both outcomes and a decline all converge on the logging state.
                            mInlineState = InlineUpdateSates.WriteSerialNumberToHyperBase;
                            break;


                        // Reached from a no-update reply and after any write attempt.
                        case InlineUpdateSates.WriteSerialNumberToHyperBase:
                            if (mToDevice.HaveValidSerialNumber)
                            {
                                // Only modules the server recognised by serial number get a result
                                // record; ErrorCode is always passed as 0.
                                SendUpdateResult(mInlineUpdateResult, 0);
                            }
                            // Writes the local log and also sends the session record to the
                            // server, again only when the serial number is valid.
                            WriteStatusLog();

                            mInlineState = InlineUpdateSates.Success;
                            break;

                        // Builds the final summary from the reply flags and mInlineUpdateResult,
                        // and PrepareForExit shows it in a dialog.
                        case InlineUpdateSates.Success:

                            // What was done?

                            if (mToDevice.HasApplicationUpdate)
                            {
                                // When mInlineUpdateResult is true the inner test always passes,
                                // because HasApplicationUpdate was already checked above.
                                if (mInlineUpdateResult)
                                {
                                    if (mToDevice.HasApplicationUpdate || mToDevice.HasSpecialUpdate)
                                    {
                                        if (mToDevice.HasSpecialUpdate)
                                        {
                                            resultMsg = "The special Engineering Module firmware was successfully updated.\r\n";
                                        }
                                        else
                                        {
                                            resultMsg = "Module application firmware was successfully updated.\r\n";
                                        }
                                    }
                                }
                                else
                                {
                                    // Appends rather than assigns; resultMsg is still empty at
                                    // this point, so the result is the same.
                                    resultMsg += "Module was not updated.\r\nPlease try again.\r\n";
                                }
                            }
                            else
                            {
                                // Also reached after a reply with only a special update, since
                                // that case has HasApplicationUpdate false.
                                resultMsg = "Module is already up to date, no updates available.\r\n";
                            }
                            AddStatusMsg(resultMsg);

                            mInlineState = InlineUpdateSates.PrepareForExit;
                            break;

                        // Reached when the server check fails or the connection search fails.
                        case InlineUpdateSates.Error:

                            // Unlike WriteSerialNumberToHyperBase, this report is sent without a
                            // serial-number check, and mInlineUpdateResult is still false on every
                            // path into this state.
                            SendUpdateResult(mInlineUpdateResult, 0);

                            // Tell the user about the problem - 
                            resultMsg = "An error, error code occurred during the update process.\r\nThe module was not updated.";
                            resultMsg += "\r\n\r\nIt is now safe to disconnect the Module from the computer.";
                            // This dialog is shown before the common PrepareForExit dialog, so an
                            // error run shows two message boxes.
                            MessageBox.Show(this, resultMsg, "Module Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            AddStatusMsg("Error updating Module!\r\n");

                            mInlineState = InlineUpdateSates.PrepareForExit;
                            break;

                        // Prepare to exit the wizard
                        case InlineUpdateSates.PrepareForExit:

                            // Every path through the machine reaches this state before Exit, so
                            // the final dialog always appears unless an exception left the loop.
                            AddStatusMsg("Finished\r\n");

                            // Always show a message saying we are finished
                            resultMsg += "\r\n\r\nIt is now safe to configure or disconnect the module from the computer.\r\n";
                            // The dialog title follows the reply's ReadFlash flag; the body is
                            // resultMsg from the earlier states plus the safe-to-disconnect
                            // sentence.
                            if (mToDevice.ReadFlash)
                            {
                                MessageBox.Show(this, resultMsg, "Diagnostic Read Process Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            }
                            else
                            {
                                MessageBox.Show(this, resultMsg, "Update Process Completed", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            }
                            mInlineState = InlineUpdateSates.Exit;
                            break;

                        // Cancel the wizard
                        case InlineUpdateSates.Exit:
                            // Only reached if the state is Exit at the switch, which the while
                            // condition already prevents.
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Closes the form first, so the following status line is added to a closing form
                // and is only kept in the text box's state.
                DisplayErrorMsg("Exception error updating module - HASC9000 " + ex.Message);
                AddStatusMsg("Error starting update process...\r\nError: " + ex.Message + "\r\n");
            }

            finally
            {
                // Runs on every path, including exceptions, so the module is always taken out of
                // its current mode and released.
                if (mHascComm != null)
                {
                    // Cancel Test mode
                    mHascComm.ResetViaCommandWithNoReturnData();
                    // Gives the module 100 ms to act on the reset command before the port is
                    // closed.
                    System.Threading.Thread.Sleep(100);
                    // Disconnects the same object the caller passed in, unless the retry loop
                    // replaced it with a new one.
                    mHascComm.DisconnectFromDevice();
                    mHascComm = null;
                    GC.Collect();
                }

                // The only place Close is re-enabled, covering DiagnosticRead too, which disables
                // it but never re-enables it.
                btnClose.Enabled = true;
            }
        }

        // -------------------------------------------------------------------
        private void DiagnosticRead()
        {
            // -------------------------------------------------------------------
            byte[] main = new byte[0];
            // Empty arrays so the out parameters and the upload never see null if the read state
            // is skipped.
            byte[] data = new byte[0];
            byte[] eerom = new byte[0];
            byte[] mfg = new byte[0];

            // Already disabled by StartUpdateProcess; repeated here because this method blocks the
            // UI thread for the whole read.
            btnClose.Enabled = false;

            // This is the state machine that controls the update process
            HascFlashReadStates mHascDiagnosticState = HascFlashReadStates.Start;

            // Any exception inside the read or upload is swallowed, so the caller only learns the
            // outcome from the status text and mUpdateResult.
            try
            {
                // Same one-step-per-pass pattern as the update loop; Error and Success both go to
                // PrepareForExit and then Exit.
                while (mHascDiagnosticState != HascFlashReadStates.Exit)
                {
                    Application.DoEvents();     // Keeps the user interface alive

                    switch (mHascDiagnosticState)
                    {
                        case HascFlashReadStates.Start:

                            mHascDiagnosticState = HascFlashReadStates.ReadDeviceFlash;

                            break;

                        // Requires an open connection; a null handle or a disconnected module
                        // fails without touching the device.
                        case HascFlashReadStates.ReadDeviceFlash:

                            // Null is possible if the connection retry loop found no module.
                            if (mHascComm != null)
                            {
                                if (mHascComm.ConnectedToInLine)
                                {
                                    // Register for Hasc comm events
                                    mHascComm.FlashReadStatus += MHascComm_FlashReadStatus;
                                    // The started handler sizes the progress bar, segment events
                                    // advance it and the finished handler hides it; all four run
                                    // on the UI thread via Invoke.
                                    mHascComm.FlashReadStarted += MHascComm_FlashReadStarted;
                                    mHascComm.FlashReadFinished += MHascComm_FlashReadFinished;
                                    mHascComm.FlashSegmentRead += MHascComm_FlashSegmentRead;

                                    AddStatusMsg("Diagnostic Read started.\r\n");
                                    // Returns the four flash images through out parameters; they
                                    // are uploaded together in the next state.
                                    if (mHascComm.ReadFlash(out main, out data, out eerom, out mfg))
                                    {
                                        AddStatusMsg("Diagnostic Read success.\r\nSending data to the update server.\r\n");
                                        // The upload happens only after a complete, successful
                                        // read.
                                        mHascDiagnosticState = HascFlashReadStates.WriteFlashToHyperBase;  // Next state
                                    }
                                    else
                                    {
                                        AddStatusMsg("Diagnostic Read failed.\r\n");
                                        mHascDiagnosticState = HascFlashReadStates.Error;
                                    }

                                }
                                else
                                {
                                    AddStatusMsg("Diagnostic Read failed, not conected to module.\r\n");
                                    mHascDiagnosticState = HascFlashReadStates.Error;
                                }
                            }
                            else
                            {
                                AddStatusMsg("Diagnostic Read failed, object is null.\r\n");
                                mHascDiagnosticState = HascFlashReadStates.Error;
                            }

                            break;

                        // Uploads the four images in one call; any exception moves to Error with
                        // mUpdateResult left unchanged.
                        case HascFlashReadStates.WriteFlashToHyperBase:

                            try
                            {
                                // Its return value is ignored; if it failed, the form is already
                                // closing and the null proxy throws into the catch below.
                                EnableProxy();
                                TunerUpdate1.S_Header mSoapHeader = new TunerUpdate1.S_Header();
                                mSoapHeader.Username = "<update-service-user>";    // A web services user
                                mSoapHeader.Password = "<update-service-password>";    // Some password
                                // The header is rebuilt and assigned before each call, so this
                                // call carries the credentials set just above it.
                                mUs.S_HeaderValue = mSoapHeader;
                                Application.DoEvents();

                                // main, data, eerom and mfg go to the server exactly as ReadFlash
                                // returned them.
                                mUs.UploadHascFlashFiles(main, data, eerom, mfg);
                                AddStatusMsg("Diagnostic read was sent to the update server.\r\nDiagnostic read process is finished.\r\n");
                                // Set only after the upload returns without throwing.
                                mUpdateResult = UpdateResults.FlashReadSuccess;
                                mHascDiagnosticState = HascFlashReadStates.Success;
                            }
                            catch
                            {
                                // Failures are not written to the status box here; the read and
                                // upload messages already shown are all the user sees.
                                mHascDiagnosticState = HascFlashReadStates.Error;
                            }
                            break;


                        // Error and Success do nothing but move on; the distinction is kept only
                        // in the status text and mUpdateResult.
                        case HascFlashReadStates.Error:
                            mHascDiagnosticState = HascFlashReadStates.PrepareForExit;
                            break;

                        case HascFlashReadStates.Success:
                            mHascDiagnosticState = HascFlashReadStates.PrepareForExit;
                            break;

                        // One extra pass before Exit, so the loop pumps UI messages once more
                        // before returning.
                        case HascFlashReadStates.PrepareForExit:
                            mHascDiagnosticState = HascFlashReadStates.Exit;
                            break;

                        case HascFlashReadStates.Exit:
                            break;
                    }
                }
            }
            catch
            {
            }

        }


        // ----------------------------------------------------------------
        private void MIscComm_DoApplicationEvents()
        { // End DoAppEvents
            // ----------------------------------------------------------------
            Application.DoEvents();
        }

        /// <summary>
        /// Reports the final outcome to the server; every exception, including a missing proxy, is
        /// swallowed so reporting never stops the session.
        /// </summary>
        private void SendUpdateResult(bool Success, uint ErrorCode)
        {
            try
            {
                // Creates the proxy if no earlier step did, for instance when the server check
                // never ran.
                EnableProxy();
                TunerUpdate1.S_Header mSoapHeader = new TunerUpdate1.S_Header();
                mSoapHeader.Username = "<update-service-user>";    // A web services user
                mSoapHeader.Password = "<update-service-password>";    // Some password
                mUs.S_HeaderValue = mSoapHeader;
                Application.DoEvents();
                // The server learns the outcome as a pass/fail flag and a numeric code; both
                // callers pass 0 for the code.
                mUs.InsertHascUpdateResults(Success, ErrorCode);
            }
            catch
            {
            }
        }

        // -----------------------------------------------------------------
        private void WriteStatusLog()
        {
            // --------------------------------------------------------------     

            string path = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_log.txt";
            // txt is written to the local log file, and txt2 is txt plus scaling data and the full
            // status box text, sent to the server.
            string txt = "";
            string txt2 = "";
            string os = "Unknown OS";

            try
            {
                // Show them the status
                AddStatusMsg("Writing Status Logs...\r\n");

                // Does the directory exist?
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    // The Logs folder sits next to the executable and is created on first use; the
                    // file is then opened in append mode.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }


                // Get some info
                os = Environment.OSVersion.VersionString.ToString();

                // Keep it short and let the user deal with how many bit info they really want
                if (Environment.Is64BitOperatingSystem)
                {
                    // Only the OS bitness is appended, not the process bitness.
                    os += " 64 bit";
                }
                else
                {
                    os += " 32 bit";
                }

                // Formatted string to write in the file header
                txt = DateTime.Now.ToString() + " - Inline Speedometer Calibrator\r\n";
                // The form's Text, the window title, is logged as the application identification
                // line.
                txt += "\tVersion Info\r\n";
                // WebSvcVersion and DaoLibVersion come from the server reply, so they hold default
                // values when no reply was received.
                txt += "\t\t" + Text + "\r\n"
                    + "\t\tWeb Svc Version: " + mToDevice.WebSvcVersion + "\r\n"
                    + "\t\tDao Lib Version: " + mToDevice.DaoLibVersion + "\r\n"
                    + "\t\tOS: " + os + "\r\n";

                // Machine and user names are optional; if reading them throws, the log entry is
                // written without them.
                try
                {
                    txt += "\t\tPC Name: " + Environment.MachineName + "\r\n"
                        + "\t\tUser: " + Environment.UserName + "\r\n";
                }
                catch
                {

                }

                txt += "\r\n\tDevice Info\r\n";
                // Device values come from the request built by CheckForFirmwareUpdate, and the
                // part number appears twice: as the server knows it and as the module reports it.
                txt += "\t\tFirmware Version: " + mFromDevice.ApplicationVersionString + "\r\n"
                    + "\t\tBtl Version: " + mFromDevice.BootloaderVer + "\r\n"
                    + "\t\tHardware ID: " + mFromDevice.HardwareVersion.ToString() + "\r\n"
                    + "\t\tSerial #: " + mFromDevice.SerialNumber.ToString() + "\r\n"
                    + "\t\tPart # (db): " + mToDevice.PartNumber.ToString() + "\r\n"
                    + "\t\tPart # (module): " + mFromDevice.PartNumber.ToString() + "\r\n"
                    + "\t\tSuccess Flag: " + mToDevice.Success.ToString() + "\r\n"
                    + "\t\tUpdate Result: " + mUpdateResult.ToString() + "\r\n";


                // Lists only the application update; a special update is not named in this
                // section.
                txt += "\r\n\tUpdate Info\r\n";
                txt += "\t\tUpdates Applied:\r\n ";


                if (mToDevice.HasApplicationUpdate)
                {
                    txt += "\t\tApplication File Updated - ";
                    txt += "From Version (Btl.App)" + mToDevice.CurrentSwPlatformVersionFull + "\r\n";

                }

                txt += "\r\n";

                // The server's status message number is logged so a session can be matched with
                // the server's records.
                txt += "\t\tUpdate Server Status Msg #: " + mToDevice.InLineUpdateStatusMessage.ToString() + "\r\n";

                txt += "\r\n\tUpdate Error Info\r\n";

                // The text log
                txt2 = txt + "\tScaling  Info\r\n"
                        + "\t\tProgrammed platform: " + mFromDevice.MasterParam.CurrentConfigurationProgrammedName + "\r\n"
                        + "\t\tScalar  - " + mFromDevice.MasterParam.ScaleFactor.ToString() + "\r\n";

                // From here only txt2 grows, so the scaling data and the status-box copy go to the
                // server but never into the local file.
                txt2 += "\r\n";

                // Add the status from the text box on the user interface
                txt2 += "\r\n\tStatus Info From Text Status Box\r\n";
                // Each line of the status box is indented by two tabs; for example "A\r\nB"
                // becomes "\r\n\t\tA\r\n\t\tB".
                txt2 += "\r\n\t\t" + txtMainStatus.Text.Replace("\r\n", "\r\n\t\t")
                    + "\r\nEnd of entry\r\n"
                     + "---------------------------------------------------------------------------\r\n";

                // A failed file write is ignored and the server upload in the finally block still
                // runs.
                try
                {
                    // Open a text stream
                    StreamWriter sw = new StreamWriter(path, true);

                    // Write to the text stream
                    sw.WriteLine(txt);

                    // Commit changes and close the text stream
                    sw.Flush();
                    // Close also flushes, so Flush before it only makes the commit explicit.
                    sw.Close();
                }
                catch
                {
                }
                finally
                {

                    // Send a status msg to the server
                    try
                    {
                        // Same serial-number gate as the result report; unrecognised modules send
                        // no session record.
                        if (mToDevice.HaveValidSerialNumber)
                        {
                            AddStatusMsg("Sending Update Status to Update Server...\r\n");
                            TunerUpdate1.S_Header mSoapHeader = new TunerUpdate1.S_Header();
                            mSoapHeader.Username = "<update-service-user>";    // A web services user
                            mSoapHeader.Password = "<update-service-password>";    // Some password
                            mUs.S_HeaderValue = mSoapHeader;
                            // Lowers the timeout on the shared proxy to 20 seconds; the change
                            // stays for every later call on this proxy.
                            mUs.Timeout = 20000; // 20 seconds
                            // Uses mUs without EnableProxy, so it relies on a proxy created
                            // earlier; a null proxy throws and the catch drops the record. The
                            // empty byte array is sent as the binary payload.
                            mUs.WriteUpdateSessionRecord(txt2, Convert.ToUInt64(mFromDevice.SerialNumber), new byte[0]);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        // -----------------------------------------------------------------
        private bool CheckForFirmwareUpdate()
        {
            // -----------------------------------------------------------------     
            bool success = false;

            // Any exception, including a null device handle, closes the form through
            // DisplayErrorMsg and returns false.
            try
            {

                // Fill in the version information before sending it
                mFromDevice = new TunerUpdate1.HascUpdateInfoFromDevice();

                // Starts from a fresh request object so no value from an earlier check is carried
                // over.
                mFromDevice.ApplicationVersionString = mHascComm.DeviceDetails.Software.ApplicationVersionString;
                mFromDevice.ApplicationVersionUint = mHascComm.DeviceDetails.Software.ApplicationVersionUint;

                // The master-parameter structure is always sent; its fields stay default when the
                // module reports no valid master parameter file.
                mFromDevice.MasterParam = new TunerUpdate1.HascMasterParmStruct();
                // Each programmed value is copied one by one from the device details into the
                // service type below.
                if (mHascComm.DeviceDetails.HasValidMasterParmFile)
                {
                    mFromDevice.MasterParam.CurrentConfigurationProgrammedName = mHascComm.DeviceDetails.MasterParamFile.Name;
                    mFromDevice.MasterParam.ScaleFactor = mHascComm.DeviceDetails.MasterParamFile.ScaleFactor;

                    // Programmed values
                    mFromDevice.MasterParam.ProgrammedInfo = new TunerUpdate1.TireAndGearInfo();
                    mFromDevice.MasterParam.ProgrammedInfo.ConfigurationId = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.ConfigurationId;
                    mFromDevice.MasterParam.ProgrammedInfo.GpsSpeed = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.GpsSpeed;
                    mFromDevice.MasterParam.ProgrammedInfo.NewGearRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewGearRatio;
                    mFromDevice.MasterParam.ProgrammedInfo.NewTireSizeAspectRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeAspectRatio;
                    mFromDevice.MasterParam.ProgrammedInfo.NewTireSizeDiameter = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeDiameter;
                    mFromDevice.MasterParam.ProgrammedInfo.NewTireSizeHeightorWidth = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeHeightorWidth;
                    mFromDevice.MasterParam.ProgrammedInfo.NewTireSizeInches = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeInches;
                    mFromDevice.MasterParam.ProgrammedInfo.OldGearRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldGearRatio;
                    mFromDevice.MasterParam.ProgrammedInfo.OldTireSizeAspectRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeAspectRatio;
                    mFromDevice.MasterParam.ProgrammedInfo.OldTireSizeDiameter = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeDiameter;
                    mFromDevice.MasterParam.ProgrammedInfo.OldTireSizeHeightorWidth = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeHeightorWidth;
                    mFromDevice.MasterParam.ProgrammedInfo.OldTireSizeInches = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeInches;
                    mFromDevice.MasterParam.ProgrammedInfo.OverallRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OverallRatio;
                    mFromDevice.MasterParam.ProgrammedInfo.Settings = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.Settings;
                    mFromDevice.MasterParam.ProgrammedInfo.Signature = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.Signature;
                    mFromDevice.MasterParam.ProgrammedInfo.SpeedometerSpeed = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.SpeedometerSpeed;
                    mFromDevice.MasterParam.ProgrammedInfo.Unused = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.Unused;
                }

                // These fields are filled whether or not a master parameter file exists.
                mFromDevice.HardwareVersion = mHascComm.DeviceDetails.Hardware.HardwareId;
                mFromDevice.AppIsInstalled = mHascComm.DeviceDetails.ApplicationPresent;
                mFromDevice.HasValidMasterParmFile = mHascComm.DeviceDetails.HasValidMasterParmFile;
                // This serial number is later converted with Convert.ToUInt64 when the session
                // record is sent.
                mFromDevice.SerialNumber = mHascComm.DeviceDetails.SerialNumberInt;
                mFromDevice.PartNumber = mHascComm.DeviceDetails.PartNumber;
                mFromDevice.UpdateApplicationVersion = mMyVersion;
                // The connected product type is sent as InlineVersion through an unsigned cast.
                mFromDevice.InlineVersion = (ulong)mHascComm.ConnectedProductType;

                AddStatusMsg("Communicating with update server...\r\n");
                // A false return means the form is already closing; the request is not sent.
                if (EnableProxy())
                {
                    TunerUpdate1.S_Header mSoapHeader = new TunerUpdate1.S_Header();
                    mSoapHeader.Username = "<calibrator-service-user>";    // A web services user
                    mSoapHeader.Password = "<calibrator-service-password>";    // Some password
                    mUs.S_HeaderValue = mSoapHeader;
                    Application.DoEvents();
                    // The reply replaces mToDevice completely, so every flag the state machine
                    // reads comes from this call.
                    mToDevice = mUs.GetHascUpdateInformation(mFromDevice);
                    Application.DoEvents();
                    // The server's own Success flag decides the result, even though the call
                    // itself returned; "Successfully received" is shown in both cases.
                    success = mToDevice.Success;
                    AddStatusMsg("Successfully received information from update server...\r\n");
                }
                else
                {
                    // Only reached after EnableProxy failed, and that path has already closed the
                    // form.
                    AddStatusMsg("Error communicating with update server Er1...\r\n");
                    success = false;
                }

                // Return path for both the server reply and the proxy failure; the catch below
                // handles exceptions.
                return success;
            }
            catch (Exception Ex)
            {
                // The status line is added before the form closes, so it still reaches the text
                // box.
                AddStatusMsg("Error communicating with update server Er2...\r\nError: " + Ex.Message + "\r\n");
                // Closes the form; StartUpdateProcess then sees false and moves to its Error
                // state.
                DisplayErrorMsg("Error communicating with update server - I9001" + Ex.Message);
                return false;
            }
        }

        // -----------------------------------------------------------------
        private bool UpdateFirmWare()
        {
            //  -----------------------------------------------------------------     
            bool success = false;

            // Display a warning that we are about to start
            MessageBox.Show(this, "Firmware update process is about to start.\r\n\r\nDisconnecting the module from the PC during this process can cause the module to become inoperable and possibly unrecoverable.\r\nTherefore, do not disconnect the module from the PC until notified it is safe to disconnect it.",
                "Warning - Do Not Disconnect Module", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // Result of the module write; the method's own result also depends on which update the
            // reply offered.
            bool success_main = false;

            // Progress handlers are attached only for the write; the finally block always detaches
            // them so later device events do not touch this form.
            try
            {
                // Register for Hasc comm events
                mHascComm.PacketWritten += MInline_PacketWritten;
                // Status messages from the device are added to the status box as they arrive.
                mHascComm.ApplicationUpdateStatus += MHascComm_ApplicationUpdateStatus;
                mHascComm.WriteDataFinished += MHascComm_WriteDataFinished;

                // Are we writing the main application?
                if (mToDevice.HasApplicationUpdate)
                {
                    AddStatusMsg("Starting application firmware update...\r\nDo Not disconnect module from PC until instructed to do so...\r\n");
                    AddStatusMsg("Updating main application");  // The dots will be added with this message . . . etc

                    // The label and bar are shown only while the main application is written.
                    lblCompletionStatusBytes.Visible = true;
                    lblCompletionStatusBytes.Text = "";
                    pbStatus.Visible = true;

                    // Set the limit to 100 and write the raw file to the device
                    pbStatus.Value = 0;
                    // The bar is scaled 0 to 100 so PacketWritten can put PercentageWritten
                    // straight into it.
                    pbStatus.Minimum = 0;
                    this.pbStatus.Maximum = 100;

                    // Blocks until the device finishes writing the server-supplied binary;
                    // progress arrives meanwhile through the attached events.
                    success_main = mHascComm.WriteMainApplicationToModule(mToDevice.ApplicationBinary, AnalogSpeedometerDeviceComm.AnalogSpeedoDeviceApplicationTypes.Application);
                    // Clean up
                    lblCompletionStatusBytes.Visible = false;
                    lblCompletionStatusBytes.Text = "";
                    pbStatus.Visible = false;

                    // Report the status
                    if (success_main)
                    {
                        // Only this branch sets FirmwareUpdateSuccess and returns true.
                        AddStatusMsg("Firmware was successfully updated..\r\n");
                        success = true;
                        mUpdateResult = UpdateResults.FirmwareUpdateSuccess;
                    }
                    else
                    {
                        // A failed write is reported three ways: result enum, status line and a
                        // dialog asking the user to reconnect and retry.
                        mUpdateResult = UpdateResults.FirmwareUpdateError;
                        AddStatusMsg("There was an error updating the application firmware, disconnect module and try again...\r\n");
                        MessageBox.Show(this, "An error occurred while updating the application firmware.\r\n"
                            + "Disconnect and reconnect the module from the PC and try updating again.", "Core Update Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        success = false;
                    }
                }
                else
                {
                    // Reached when the reply offered only a special update.
                    AddStatusMsg("There are no application firmware updates...\r\n");
                    // With a special update pending and no application update the result is false,
                    // and no special file is written here.
                    success = !mToDevice.HasSpecialUpdate;
                }

                // The finally block still runs before this value is returned.
                return success;
            }
            catch (Exception Ex)
            {
                // The status line comes first, because DisplayErrorMsg closes the form.
                AddStatusMsg("Exception occurred writing files...\r\nError: " + Ex.Message + "\r\n");
                DisplayErrorMsg("Exception occurred writing files - I9002" + Ex.Message);
                return false;
            }

            finally
            {
                // Detaches the handlers on every exit path, so a later session on the same device
                // object does not double-report.
                mHascComm.PacketWritten -= MInline_PacketWritten;
                mHascComm.ApplicationUpdateStatus -= MHascComm_ApplicationUpdateStatus;
                mHascComm.WriteDataFinished -= MHascComm_WriteDataFinished;


                // Clean up the progress bar and text status
                lblCompletionStatusBytes.Visible = false;
                // Repeats the cleanup from the success path so the controls are also hidden after
                // an exception.
                lblCompletionStatusBytes.Text = "";
                pbStatus.Visible = false;
            }

        }

        /// <summary>
        /// Called by the device when the flash read ends; hides the progress bar and clears the
        /// label.
        /// </summary>
        private void MHascComm_FlashReadFinished(AnalogSpeedometerDeviceComm.FlashReadDataFinishedEventArgs ea)
        {
            // Device events may come from a worker thread; the handler re-invokes itself on the UI
            // thread and does the work there.
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run the call.
                this.Invoke((MethodInvoker)delegate
                {
                    MHascComm_FlashReadFinished(ea);
                });
            }
            else
            {
                // Clean up the progress bar and text status
                pbStatus.Visible = false;
                lblCompletionStatusBytes.Text = "";
                Application.DoEvents();
            }

        }

        /// <summary>
        /// Advances the progress bar during a flash read; its Maximum was set to SizeToRead by the
        /// started handler.
        /// </summary>
        private void MHascComm_FlashSegmentRead(AnalogSpeedometerDeviceComm.FlashSegmentReadEventArgs ea)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    MHascComm_FlashSegmentRead(ea);
                });
            }
            else
            {
                lblCompletionStatusBytes.Text = ea.Message;
                // Only the upper end is bounded; for example with Maximum 4096 and TotalSizeRead
                // 5000 the bar shows 4096 and avoids the out-of-range error.
                if (pbStatus.Maximum < ea.TotalSizeRead)
                {
                    pbStatus.Value = pbStatus.Maximum;
                }
                else
                {
                    pbStatus.Value = ea.TotalSizeRead;
                }

                Application.DoEvents();
            }
        }

        /// <summary>
        /// Prepares the progress bar for a flash read of SizeToRead units, with the value
        /// restarting at 0.
        /// </summary>
        private void MHascComm_FlashReadStarted(AnalogSpeedometerDeviceComm.FlashReadDataStartedEventArgs ea)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    MHascComm_FlashReadStarted(ea);
                });
            }
            else
            {
                // The label is shown here because the form hides it until a transfer begins.
                lblCompletionStatusBytes.Visible = true;
                lblCompletionStatusBytes.Text = ea.Message;
                pbStatus.Minimum = 0;
                // Maximum is set before Value is reset so the later segment values are measured
                // against the new size.
                pbStatus.Maximum = ea.SizeToRead;
                pbStatus.Value = 0;
                pbStatus.Visible = true;
                Application.DoEvents();
            }

        }

        /// <summary>
        /// Appends the device's read-status text to the status box, with a line break only when the
        /// event asks for one.
        /// </summary>
        private void MHascComm_FlashReadStatus(GenericStatusEventArgs ea)
        {

            // If not in a user interface thread, go to the user interface thread and call this event
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    MHascComm_FlashReadStatus(ea);
                });
            }
            else
            {

                // Each append raises TextChanged, which scrolls the box to the newest text.
                txtMainStatus.Text += ea.Message;
                if (ea.AppendCrLf)
                {
                    txtMainStatus.Text += "\r\n";
                }
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Called by the device when the application file write finishes; the message reflects the
        /// event's own Success flag.
        /// </summary>
        private void MHascComm_WriteDataFinished(WriteDataFinishedEventArgs ea)
        {
            // If not in a user interface thread, go to the user interface thread and call this event
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    MHascComm_WriteDataFinished(ea);
                });
            }
            else
            {
                // The result shown here is the device's report; UpdateFirmWare still decides the
                // session result from WriteMainApplicationToModule.
                if (ea.Success)
                {
                    lblCompletionStatusBytes.Text = "Application file was written successfully. Resetting to program secondar MPU, please wait.";
                    txtMainStatus.Text += "Application file was written successfully.\r\n";
                }
                else
                {
                    lblCompletionStatusBytes.Text = "Application file write failed";
                    txtMainStatus.Text += "Application file write failed.\r\n";
                }
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Same append pattern as the flash-read status, for messages during a firmware write.
        /// </summary>
        private void MHascComm_ApplicationUpdateStatus(GenericStatusEventArgs ea)
        {
            // If not in a user interface thread, go to the user interface thread and call this event
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    MHascComm_ApplicationUpdateStatus(ea);
                });
            }
            else
            {
                txtMainStatus.Text += ea.Message;
                if (ea.AppendCrLf)
                {
                    txtMainStatus.Text += "\r\n";
                }
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Reports write progress as a percentage on the 0 to 100 bar that UpdateFirmWare set up.
        /// </summary>
        private void MInline_PacketWritten(PacketWrittenEventArgs ea)
        {

            // If not in a user interface thread, go to the user interface thread and call this event
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    MInline_PacketWritten(ea);
                });

            }
            else
            {
                // Bound the value
                int val = ea.PercentageWritten;

                // Clamps the percentage into the bar's range; for example 105 becomes 100 and -3
                // becomes 0, which keeps setting Value from throwing.
                if (val < pbStatus.Minimum)
                {
                    val = pbStatus.Minimum;
                }
                else if (val > pbStatus.Maximum)
                {
                    val = pbStatus.Maximum;
                }

                // Show the number of bytes
                pbStatus.Value = val;
                // Shows kilobytes written against the total, for example "Writing 48KB of 120KB".
                lblCompletionStatusBytes.Text = "Writing " + ea.TotalKilobytesWritten.ToString() + "KB of " + ea.TotalKilobytesToWrite.ToString() + "KB";
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Only usable after the session has finished, because Close stays disabled until
        /// StartUpdateProcess's finally block.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs after every append to the read-only status box.
        /// </summary>
        private void txtMainStatus_TextChanged(object sender, EventArgs e)
        {
            // Moves the caret to the end and scrolls there, so the newest status line stays in
            // view.
            txtMainStatus.SelectionStart = txtMainStatus.Text.Length;
            txtMainStatus.SelectionLength = 0;
            txtMainStatus.ScrollToCaret();
        }


    }
}
