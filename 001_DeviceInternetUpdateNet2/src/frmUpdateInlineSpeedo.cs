/*
 * Runs a one-shot firmware update for a connected inline speedometer calibrator module inside a
 * dialog. When the form is shown, a state machine on the UI thread first reads the module's
 * details through mIscComm and sends them to the TunerUpdate1 web service. It then checks the core
 * and application binaries the server returns, asks the user to confirm, writes the binaries to
 * the module, and reports and logs the outcome. Shared fields carry data between the steps:
 * mFromInlineDevice holds what was read from the module and mToInlineDevice holds the server's
 * reply. mUpdateResult and mInlineUpdateResult hold the outcome, which the caller reads through
 * the public properties, while Application.DoEvents calls keep the window repainting during the
 * long blocking calls.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;


namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Dialog that performs the whole update as soon as it is shown and keeps the outcome available
    /// afterwards through UpdateResult, LastErrorMsg and ProgramSuccess.
    /// </summary>
    public class frmUpdateInlineSpeedo : Form
    {
        /// <summary>
        /// Outcome codes exposed through UpdateResult. mUpdateResult starts at NotSet and only the
        /// update steps overwrite it, so a run where the user declines the update still reads
        /// NotSet at the end.
        /// </summary>
        public enum UpdateResults
        {
            NotSet = (int)0,
            NoUpdates = (int)1,
            FirmwareUpdateSuccess = (int)2,
            OsAndFirmwareUpdateSuccess = (int)3,
            CoreUpdateError = (int)4,
            FirmwareUpdateError = (int)5,
            CouldNotConnectToModule = (int)6,
            ErrorCommunicatingWithUpdateServer = (int)7,
            Error = (int)8,
        }

        /// <summary>
        /// Returns mUpdateResult, which ends as NoUpdates, Error,
        /// ErrorCommunicatingWithUpdateServer, CoreUpdateError, FirmwareUpdateError,
        /// FirmwareUpdateSuccess or OsAndFirmwareUpdateSuccess depending on which step the run
        /// stopped at.
        /// </summary>
        public UpdateResults UpdateResult

        {
            get { return mUpdateResult; }
        }
        /// <summary>
        /// Holds only the message passed to DisplayErrorMsg, which is set just before the form is
        /// asked to close. Ordinary failed updates only write to the status box, so this stays
        /// empty for them.
        /// </summary>
        public string LastErrorMsg
        {
            get { return mErrorMsg; }
        }
        /// <summary>
        /// True only when UpdateFirmWareV2 returned true after the user accepted the update; every
        /// other path leaves it false.
        /// </summary>
        public bool ProgramSuccess
        {
            get { return mInlineUpdateResult; }
        }

        /// <summary>
        /// Web service proxy, created lazily by EnableProxy and reused for every server call, so
        /// its cookies, timeout and credentials header carry over from one call to the next.
        /// </summary>
        public TunerUpdate1.TunerUpdate1Service mUs;
        /// <summary>
        /// Connection to the module, handed in by the constructor and used by
        /// CheckForFirmwareUpdate and UpdateFirmWareV2. The finally block of
        /// StartInlineUpdateProcess disconnects and nulls it, so a form instance does one run per
        /// connection.
        /// </summary>
        UsbSerialLib.IscComm mIscComm;
        /// <summary>
        /// Request describing the module; CheckForFirmwareUpdate rebuilds it from the connection on
        /// every call, and WriteInlineStatusLog reads it for the device section of the log.
        /// </summary>
        TunerUpdate1.IscUpdateInfoFromDevice mFromInlineDevice = new DeviceInternetUpdate_Net2.TunerUpdate1.IscUpdateInfoFromDevice();
        /// <summary>
        /// Server reply; the empty initial object is replaced by the result of
        /// GetIscUpdateInformation. Its HasApplicationUpdate and HasCoreUpdate flags and its
        /// binaries decide which states the machine visits.
        /// </summary>
        TunerUpdate1.IscUpdateInfoToDevice mToInlineDevice = new DeviceInternetUpdate_Net2.TunerUpdate1.IscUpdateInfoToDevice();
        bool mInlineUpdateResult = false;
        /// <summary>
        /// Replaced in the Shown handler by the executable's AssemblyFileVersion and sent to the
        /// server as UpdateApplicationVersion; it keeps "?" when that attribute is absent.
        /// </summary>
        string mMyVersion = "?";
        string mComportName = ""; // Which com port to connect to the inline, blank for auto search
        bool mSuccessfulProgram = false;
        string mErrorMsg = "";
        UpdateResults mUpdateResult = UpdateResults.NotSet;

        private System.Windows.Forms.ProgressBar pbStatus;
        private System.Windows.Forms.Label lblCompletionStatusBytes;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TextBox txtMainStatus;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Takes the caller's existing module connection. The progress bar and byte-count label
        /// start hidden and only appear while a binary is being written.
        /// </summary>
        public frmUpdateInlineSpeedo(ref UsbSerialLib.IscComm iscCommHandle)
            :base()
        {
            InitializeComponent();
            mIscComm = iscCommHandle;
            lblCompletionStatusBytes.Visible = false;
            lblCompletionStatusBytes.Text = "";
            pbStatus.Visible = false;
            return;
        }


        /// <summary>
        /// Starts the whole update synchronously from the Shown event, so the dialog is already on
        /// screen when status text begins to appear. Focus moves to Close only after the process
        /// returns and has re-enabled the button.
        /// </summary>
        private void frmUpdateInlineSpeedo_Shown(object sender, EventArgs e)
        {
            // Get this exe's version
            object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(
            typeof(System.Reflection.AssemblyFileVersionAttribute), false);
            // Reads the first AssemblyFileVersionAttribute found; when there is none, mMyVersion
            // keeps its default.
            if (attributes.Length != 0)
                mMyVersion = ((System.Reflection.AssemblyFileVersionAttribute)attributes[0]).Version.ToString();

            // Go
            StartInlineUpdateProcess();
            btnClose.Focus();
            btnClose.Select();
            return;
        }
        // Call for quick stop or for a bad error that does not need reporting to the web service (internet connection problem)
        void DisplayErrorMsg(string msg)
        {
            // Stores the message for LastErrorMsg, then asks the form to close. Callers still run
            // their own following lines after this returns, such as returning false or adding a
            // status line.
            mErrorMsg = msg;
            this.Close();
            return;
        }

        /// <summary>
        /// Builds the proxy only on the first call; later calls return true without touching it. If
        /// construction throws, it closes the form through DisplayErrorMsg and returns false.
        /// </summary>
        bool EnableProxy()
        {
            try
            {
                if (mUs == null)
                {
                    mUs = new TunerUpdate1.TunerUpdate1Service();
                    mUs.Timeout = 120 * 1000; // 120 seconds in case we are uploading a firmware file
                    System.Net.CookieContainer cc = new System.Net.CookieContainer();
                    // The cookie container lets the proxy keep cookies set by the server between
                    // GetIscUpdateInformation and the later reporting calls on the same mUs.
                    mUs.CookieContainer = cc;
                }
                return true;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error IU001 " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Appends raw text, so every caller supplies its own line breaks. Each append raises
        /// TextChanged, which scrolls the box to the end, and WriteInlineStatusLog later copies the
        /// whole box into the session record.
        /// </summary>
        void AddStatusMsg(string msg)
        {
            txtMainStatus.Text += msg;
            return;
        }
        /// <summary>
        /// Runs the update as a loop that handles one InlineUpdateSates value per pass until Exit.
        /// The path taken here is Start, ValidateSerialNumber, GetDeviceUpdateDetailsFromHyperbase,
        /// then WriteApplicationFileToDevice when an update passes the checks, followed by
        /// WriteSerialNumberToHyperBase, Success and PrepareForExit. Failed checks go to Error and
        /// then PrepareForExit. Close is disabled for the whole run and re-enabled in finally,
        /// which also disconnects the module however the loop ended.
        /// </summary>
        void StartInlineUpdateProcess()
        {
            InlineUpdateSates updateState = InlineUpdateSates.Start;
            string msg = "";
            btnClose.Enabled = false;
            try
            {
                while (updateState != InlineUpdateSates.Exit)
                {
                    // Pumps queued paint and input messages between states, so the status box
                    // updates while each step blocks.
                    Application.DoEvents();
                    switch (updateState)
                    {
                        case InlineUpdateSates.Start:
                            updateState = InlineUpdateSates.ValidateSerialNumber;
                            break;
                        case InlineUpdateSates.ConnectToDevice:
                            AddStatusMsg("Searching for connected inline speedometer calibrator module...\r\n");
                            // Makes up to three attempts, each on a fresh IscComm for mComportName
                            // with the DoApplicationEvents hook attached, and stops at the first
                            // ConnectedToInline. A failed attempt disconnects, drops the object
                            // and waits 500 ms before the next one.
                            for (int i = 0; i < 3; i++) // Try a few times
                            {
                                mIscComm = new UsbSerialLib.IscComm(mComportName);  // Connect to any
                                mIscComm.DoApplicationEvents += new UsbSerialLib.DoApplicationEventsHandler(MIscComm_DoApplicationEvents);
                                if (mIscComm.ConnectToModule() == UsbSerialLib.IscComm.ConnectToModuleReturnCodes.ConnectedToInline)
                                    break;  // Hopfully we connected
                                mIscComm.DisconnectFromDevice();
                                mIscComm = null;
                                GC.Collect();
                                Application.DoEvents();
                                System.Threading.Thread.Sleep(500);
                                Application.DoEvents();
                            }
                            // Find our module?
                            if (mIscComm.ConnectedToInLine == true)
                            { // Yes, got one
                                AddStatusMsg("Connected to inline speedometer calibrator module...\r\n");
                                updateState = InlineUpdateSates.ValidateSerialNumber;
                            }
                            else
                            { // Could not connect to our device
                                AddStatusMsg("Could not connect to inline speedometer calibrator module...\r\n" +
                                    "Disconnect module from computer and try again...\r\n");
                                updateState = InlineUpdateSates.Error;
                            }
                            break;
                        // Moves straight on to fetching update details from the server.
                        case InlineUpdateSates.ValidateSerialNumber:
                            updateState = InlineUpdateSates.GetDeviceUpdateDetailsFromHyperbase;
                            break;
                        case InlineUpdateSates.GetDeviceUpdateDetailsFromHyperbase:
                            AddStatusMsg("Checking for firmware updates, this may take a few seconds. please wait...\r\n");
                            // CheckForFirmwareUpdate replaces mToInlineDevice with the server
                            // reply and returns the reply's Success flag. A false result means a
                            // server refusal, a proxy failure or an exception.
                            if (CheckForFirmwareUpdate() == true)
                            {// Got updates
                                if ((mToInlineDevice.HasApplicationUpdate == true) ||
                             (mToInlineDevice.HasCoreUpdate == true))
                                { // Have an update
                                    if (mToInlineDevice.HasApplicationUpdate == true)
                                        AddStatusMsg("A firmware update is available for the Inline Module to version " + mToInlineDevice.ApplicationVersionString + "...\r\n");
                                    if (mToInlineDevice.HasCoreUpdate == true)
                                        AddStatusMsg("A Core update is available for the Inline Module to version " + mToInlineDevice.CoreVersionString + "...\r\n");
                                    if ((mToInlineDevice.HasCoreUpdate == true)
                                        && (mToInlineDevice.HasApplicationUpdate == false))
                                    { // Core update without an application update is not allowed
                                        AddStatusMsg("Error updating Inline Module, core update without an application update...\r\n");
                                        AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                                        updateState = InlineUpdateSates.Error;
                                        mUpdateResult = UpdateResults.Error;
                                    }
                                    else
                                    if ((mToInlineDevice.HasCoreUpdate == true)
                                        && (mToInlineDevice.HasApplicationUpdate == true))
                                    {
                                        // Core updates that also get an app update need to be sure the versions are the same,
                                        // if not the would will run core 3.x.x.x while app is 3.x.x.y??
                                        UInt16 coreFileVersion = 0;
                                        UInt16 appFileVersion = 0;
                                        // Reads a two-byte value at byte offset 0x10400 of the
                                        // core binary and at offset 16 of the application binary.
                                        // For example, if both read 0x0305 they match and the run
                                        // proceeds to writing; if they differ, it goes to Error. A
                                        // core binary too short for that offset throws here, and
                                        // the outer catch handles it.
                                        coreFileVersion = BitConverter.ToUInt16(mToInlineDevice.CoreBinary, 0x10400);
                                        appFileVersion = BitConverter.ToUInt16(mToInlineDevice.ApplicationBinary, 16);



                                        if (appFileVersion != coreFileVersion)
                                        {   // Core and application versions do not match
                                            AddStatusMsg("Error updating Inline Module, core-application version mismatch...\r\n");

                                            AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                                            updateState = InlineUpdateSates.Error;
                                            mUpdateResult = UpdateResults.Error;
                                        }
                                        else
                                        { //Core file and core app file versions are the same

                                            updateState = InlineUpdateSates.WriteApplicationFileToDevice;
                                        }
                                    }
                                    else
                                        if (mToInlineDevice.HasApplicationUpdate == true)
                                        { // No core update, safe to update
                                            updateState = InlineUpdateSates.WriteApplicationFileToDevice;
                                        }
                                }
                                else
                                { //No updates
                                    AddStatusMsg("There are no firmware updates for this Inline Module...\r\n");
                                    AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                                    // A module with no updates still goes through reporting and
                                    // logging before the Success summary.
                                    updateState = InlineUpdateSates.WriteSerialNumberToHyperBase;
                                    mUpdateResult = UpdateResults.NoUpdates;
                                }
                            }
                            else
                            {   // Bad return code
                                // When the server reports failure, or the proxy could not be
                                // built, the result becomes ErrorCommunicatingWithUpdateServer and
                                // the reply's ReturnCode is printed. After an exception inside
                                // CheckForFirmwareUpdate, the form has already been asked to
                                // close.
                                mUpdateResult = UpdateResults.ErrorCommunicatingWithUpdateServer;
                                AddStatusMsg("Error getting updates for this Inline Module...\r\nError Code: " + mToInlineDevice.ReturnCode.ToString() + "...\r\n" + "It is safe to disconnect the Inline Module from the PC...\r\n");
                                updateState = InlineUpdateSates.Error;
                            }
                            break;

                        case InlineUpdateSates.WriteApplicationFileToDevice:
                            // User confirmation gate. Choosing No writes nothing and leaves
                            // mInlineUpdateResult false and mUpdateResult unchanged, but reporting
                            // and logging still follow.
                            if (MessageBox.Show(this, "An important firmware update is available.\r\n\r\n" +
                                "Press Yes to continue with the update process\r\n" +
                                "Press No to abort the update process", "Firmware Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                            {

                                // Only the Isc2Sd and SpeedIsc product types are written to. Any
                                // other connected type gets the no-updates message and nothing is
                                // sent to the module.
                                if ((mIscComm.ConnectedProductType == UsbSerialLib.ProductTypes.Isc2Sd) ||
                                    (mIscComm.ConnectedProductType == UsbSerialLib.ProductTypes.SpeedIsc))
                                {
                                    // UpdateFirmWareV2 writes the core first when one is offered,
                                    // then the application, and returns true only when every
                                    // requested part was written.
                                    if (UpdateFirmWareV2() == true)
                                    {
                                        mInlineUpdateResult = true;
                                        AddStatusMsg("Update process completed successfully...\r\n" +
                                            "It is safe to disconnect module from PC");
                                    }
                                    else
                                    {
                                        mInlineUpdateResult = false;
                                        AddStatusMsg("Update process failed...\r\n" +
                                            "It is safe to disconnect module from PC");
                                    }
                                }
                                else
                                {
                                    AddStatusMsg("There are no firmware updates for this Inline Module...\r\n");
                                    AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                                }

                            }
                            else
                            { // Abort the update process 
                                AddStatusMsg("Firmware update was aborted by the user...\r\n");
                                AddStatusMsg("Firmware update was aborted, disconnect inline module from PC to run the update process again or connect another inline module to check for updates.\r\n");
                            }
                            // Every outcome of this state, including a user abort, continues to
                            // the reporting step.
                            updateState = InlineUpdateSates.WriteSerialNumberToHyperBase;
                            break;
                        case InlineUpdateSates.WriteSerialNumberToHyperBase:
                            // The result is posted only when the server marked the serial number
                            // valid. The status log below is written either way, and it also sends
                            // the session record under the same condition.
                            if (mToInlineDevice.HaveValidSerialNumber == true)
                                SendInlineUpdateResult(mInlineUpdateResult, 0);
                            WriteInlineStatusLog();

                            updateState = InlineUpdateSates.Success;
                            break;
                        // Builds the final summary in msg. After a successful write, it holds one
                        // line per updated part; for example, an application-only update gives
                        // just the application line. An update that was not written gives a retry
                        // line, and no update gives an up-to-date line. PrepareForExit then
                        // appends to this same msg.
                        case InlineUpdateSates.Success:
                            if ((mToInlineDevice.HasApplicationUpdate == true) || (mToInlineDevice.HasCoreUpdate == true))
                            {   // Have one or more updates
                                if (mInlineUpdateResult == true)
                                { // Module updated
                                    if (mToInlineDevice.HasApplicationUpdate == true)
                                        msg = "Inline module application firmware was successfully updated.\r\n";
                                    if (mToInlineDevice.HasCoreUpdate == true)
                                        msg += "Inline module Core firmware was successfully updated.\r\n";
                                }
                                else
                                { // Module not updated
                                    msg += "Inline module was not updated.\r\nPlease try again.\r\n";
                                }
                            }
                            else
                            { // Had no updates
                                msg = "Inline Module is already up to date, no updates available.\r\n";

                            }
                            AddStatusMsg(msg);
                            updateState = InlineUpdateSates.PrepareForExit;
                            break;
                        case InlineUpdateSates.Error:
                            // This path posts the failure without checking HaveValidSerialNumber
                            // and writes no status log. Its error box is followed by a second box
                            // from PrepareForExit.
                            SendInlineUpdateResult(mInlineUpdateResult, 0);

                            msg = "An error, error code occurred during the update process.\r\nThe Inline module was not updated.";
                            msg += "\r\n\r\nIt is now safe to disconnect the Inline Module from the computer.";
                            MessageBox.Show(this, msg, "Inline Module Update Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            AddStatusMsg("Error updating Inline Module!\r\n");
                            updateState = InlineUpdateSates.PrepareForExit;
                            break;
                        // Appends the safe-to-disconnect text to whatever msg already holds. After
                        // Error, the second box repeats the error text plus this line; after
                        // Success, it shows the summary plus this line.
                        case InlineUpdateSates.PrepareForExit:
                            AddStatusMsg("Finished\r\n");
                            msg += "\r\n\r\nIt is now safe to configure or disconnect the Inline module from the computer.\r\n";
                            MessageBox.Show(this, msg, "Inline Update Process Completed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            updateState = InlineUpdateSates.Exit;
                            break;
                        // Reached only for a state already equal to Exit; the loop condition then
                        // ends the run.
                        case InlineUpdateSates.Exit:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in a state ends the loop here. The message goes to LastErrorMsg
                // and the form is asked to close, and the status box still receives the error
                // line.
                DisplayErrorMsg("Exception error updating module - I9000 " + ex.Message);
                AddStatusMsg("Error starting update process...\r\nError: " + ex.Message + "\r\n");
            }
            finally
            {
                // Runs on every exit from the loop, so the module connection is always released
                // and Close becomes usable again.
                if (mIscComm != null)
                {
                    mIscComm.DisconnectFromDevice();
                    mIscComm = null;
                    GC.Collect();
                }
                btnClose.Enabled = true;
            }
            return;
        }


        /// <summary>
        /// Handler for IscComm's DoApplicationEvents, which lets the library pump window messages
        /// during its own long operations.
        /// </summary>
        private void MIscComm_DoApplicationEvents()
        {
            Application.DoEvents();
            return;
        }


        /// <summary>
        /// Posts the success flag and an error code to InsertInlineUpdateResults; every caller in
        /// this form passes 0 as the code. It makes sure the proxy exists, sets the credentials
        /// header and discards any exception, so reporting never changes the flow of the update.
        /// </summary>
        void SendInlineUpdateResult(bool Success, UInt32 ErrorCode)
        {
            try
            {
                EnableProxy();
                TunerUpdate1.S_Header sHeader = new DeviceInternetUpdate_Net2.TunerUpdate1.S_Header();
                sHeader.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                sHeader.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                // The header is stored on the shared proxy, so it also applies to any later call
                // on mUs until another header replaces it.
                mUs.S_HeaderValue = sHeader;
                Application.DoEvents();
                mUs.InsertInlineUpdateResults(Success, ErrorCode);
            }
            catch
            {
            }
            return;
        }

        /// <summary>
        /// Builds two texts from one shared header block. updateLogStr is appended to
        /// Logs\status_log.txt beside the executable; updateMsgStr adds the module's scaling table
        /// and the full status box and goes to WriteUpdateSessionRecord when the serial number is
        /// valid. Every failure here is swallowed, so logging never affects the update result.
        /// </summary>
        void WriteInlineStatusLog()
        {
            // Write out a status file in the exe dir
            string fileName = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + @"\Logs\status_log.txt";
            string updateLogStr = "";
            string updateMsgStr = "";
            string os = "Unknown OS";

            try
            {
                AddStatusMsg("Writing Status Logs...\r\n");
                // Creates the Logs folder next to the executable the first time a log is written.
                if (System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(fileName)) == false)
                    System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(fileName));
                // Get OS info
                os = System.Environment.OSVersion.VersionString.ToString();
                // Adds the bitness to the OS string, for example giving a version string followed
                // by " 64 bit".
                if (System.Environment.Is64BitOperatingSystem == true)
                    os = os + " 64 bit";
                else
                    os = os + " 32 bit";

                // Create initial info
                updateLogStr = System.DateTime.Now.ToString() + " - Inline Speedometer Calibrator\r\n"; // Log date and time of update
                updateLogStr += "\tVersion Info\r\n";
                updateLogStr += "\t\t" + this.Text + "\r\n";
                updateLogStr += "\t\tWeb Svc Version: " + mToInlineDevice.WebSvcVersion + "\r\n";
                updateLogStr += "\t\tDao Lib Version: " + mToInlineDevice.DaoLibVersion + "\r\n";
                updateLogStr += "\t\tOS: " + os + "\r\n";
                // This inner try keeps the rest of the entry going if the machine or user name
                // cannot be read.
                try
                {
                    updateLogStr += "\t\tPC Name: " + System.Environment.MachineName + "\r\n";
                    updateLogStr += "\t\tUser: " + System.Environment.UserName + "\r\n";
                }
                catch
                {
                }
                updateLogStr += "\r\n\tDevice Info\r\n";
                updateLogStr += "\t\tFirmware Version: " + mFromInlineDevice.ApplicationVersionString + "\r\n";
                updateLogStr += "\t\tCore Version: " + mFromInlineDevice.CoreVersionString + "\r\n";
                updateLogStr += "\t\tHardware ID: " + mFromInlineDevice.HardwareVersion.ToString() + "\r\n";
                updateLogStr += "\t\tSerial #: " + mFromInlineDevice.SerialNumber.ToString() + "\r\n";
                updateLogStr += "\t\tPart # (db): " + mToInlineDevice.PartNumber.ToString() + "\r\n";
                updateLogStr += "\t\tPart # (module): " + mFromInlineDevice.PartNumber.ToString() + "\r\n";
                updateLogStr += "\t\tSuccess Flag: " + mToInlineDevice.Success.ToString() + "\r\n";
                updateLogStr += "\t\tUpdate Result: " + mUpdateResult.ToString() + "\r\n";
                updateLogStr += "\r\n\tUpdate Info\r\n";
                updateLogStr += "\t\tUpdates Applied:\r\n ";
                // Only an application update is listed under Updates Applied. A core update gets
                // no line of its own, and with no application update the list stays empty.
                if (mToInlineDevice.HasApplicationUpdate == true)
                {
                    updateLogStr += "\t\tApplication File Updated - ";
                    updateLogStr += "From Version (Core.App)" + mFromInlineDevice.CoreVersionString +
                        "." + mFromInlineDevice.ApplicationVersionString + " to version " +
                        mToInlineDevice.CurrentSwPlatformVersionFull + "\r\n";
                }
                updateLogStr += "\r\n";
                updateLogStr += "\t\tUpdate Server Status Msg #: " + mToInlineDevice.InLineUpdateStatusMessage.ToString() + "\r\n";
                updateLogStr += "\r\n\tUpdate Error Info\r\n";
                // Copy general info to update msg string
                updateMsgStr = updateLogStr;
                // Create information about the device scaling
                updateMsgStr += "\tScaling  Info\r\n";
                updateMsgStr = updateMsgStr + "\t\tProgrammed platform: " + mFromInlineDevice.MasterParam.CurrentConfigurationProgrammedName + "\r\n";
                // AltTab is filled only when the module reported a valid master parameter file, so
                // a module without one gets just the programmed-platform line.
                if (mFromInlineDevice.MasterParam.AltTab != null)
                {
                    updateMsgStr = updateMsgStr + "\t\tScalars - (" + mFromInlineDevice.MasterParam.AltTab.Length.ToString() + ")\r\n";
                    // One line per entry, numbered from 1, with the Id shown as four hex digits
                    // and Scaler divided by 1000 to three decimals. For example, Id 26 with Scaler
                    // 1050 prints "(1) Msg Id: 001A Scalar: 1.050".
                    for (int i = 0; i < mFromInlineDevice.MasterParam.AltTab.Length; i++)
                        updateMsgStr = updateMsgStr + "\t\t(" + ((int)(i + 1)).ToString() + ") Msg Id: " +
                            mFromInlineDevice.MasterParam.AltTab[i].Id.ToString("X4") + " Scalar: " +
                            (((float)mFromInlineDevice.MasterParam.AltTab[i].Scaler) / ((float)1000)).ToString("f3") +
                            "\r\n";
                }
                updateMsgStr += "\r\n";
                // Add actual status info from this program
                updateMsgStr += "\r\n\tStatus Info From Text Status Box\r\n";

                // Indents every status-box line by two tabs so the copied text sits under its
                // heading, then closes the entry with a separator.
                updateMsgStr = updateMsgStr + "\r\n\t\t" +
                    txtMainStatus.Text.Replace("\r\n", "\r\n\t\t") +
                    "\r\nEnd of entry\r\n" +
                    "---------------------------------------------------------------------------\r\n";

                try
                {
                    // Opens the file in append mode, so each run adds a new entry below the
                    // earlier ones.
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, true);
                    sw.WriteLine(updateLogStr);
                    sw.Flush();
                    sw.Close();
                }
                catch
                { // Ignore file create errors
                }
                finally
                { // Finally send to new update server
                    // Placed in finally, so the server copy is sent even when writing the local
                    // file failed.
                    try
                    {
                        if (mToInlineDevice.HaveValidSerialNumber == true)
                        {
                            AddStatusMsg("Sending Update Status to Update Server...\r\n");
                            TunerUpdate1.S_Header sHeader = new DeviceInternetUpdate_Net2.TunerUpdate1.S_Header();
                            sHeader.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                            sHeader.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                            mUs.S_HeaderValue = sHeader;
                            // Lowers the shared proxy's timeout from the 120 seconds set in
                            // EnableProxy. It stays at 20 seconds for any later call on mUs,
                            // including the Error state's report.
                            mUs.Timeout = 20 * 1000; // 20 second timeout
                            // Sends the full text keyed by the module's serial number, with an
                            // empty byte array as the third argument. This relies on mUs already
                            // existing from CheckForFirmwareUpdate; otherwise the call throws and
                            // the empty catch absorbs it.
                            mUs.WriteUpdateSessionRecord(updateMsgStr, Convert.ToUInt64(mFromInlineDevice.SerialNumber), new byte[0]);
                        }
                    }
                    catch
                    {
                    } // End of ignore web update errors
                }
                // End of send results to web site
            }
            catch { }
            return;
        }


        /// <summary>
        /// Copies the module's details from mIscComm into a new request, sends it to
        /// GetIscUpdateInformation and returns the reply's Success flag. If the proxy fails, it
        /// returns false with a status line. On any exception it closes the form through
        /// DisplayErrorMsg and returns false.
        /// </summary>
        Boolean CheckForFirmwareUpdate()
        {
            Boolean retVar = false;
            UInt32[] errorCodes = new UInt32[0];

            try
            {
                // Rebuilt on every call, so no value from an earlier module or run carries over
                // into the request.
                mFromInlineDevice = new DeviceInternetUpdate_Net2.TunerUpdate1.IscUpdateInfoFromDevice();
                mFromInlineDevice.ApplicationVersionString = mIscComm.InlineDeviceDetails.Software.ApplicationVersionString;
                mFromInlineDevice.ApplicationVersionUint = mIscComm.InlineDeviceDetails.Software.ApplicationVersionUint;
                mFromInlineDevice.MasterParam = new DeviceInternetUpdate_Net2.TunerUpdate1.MasterParmStruct();
                // The master parameter block is copied only when the module holds a valid one.
                // Otherwise MasterParam stays a new empty object with a null AltTab, which
                // WriteInlineStatusLog checks for.
                if (mIscComm.InlineDeviceDetails.HasValidMasterParmFile == true)
                {
                    mFromInlineDevice.MasterParam.CurrentConfigurationProgrammedName = mIscComm.InlineDeviceDetails.MasterParamFile.GetName();
                    mFromInlineDevice.MasterParam.AltCnt = mIscComm.InlineDeviceDetails.MasterParamFile.AltCnt;
                    // .Alt Tab
                    mFromInlineDevice.MasterParam.AltTab = new DeviceInternetUpdate_Net2.TunerUpdate1.MsgAlter[(int)mIscComm.InlineDeviceDetails.MasterParamFile.AltCnt];
                    for (int i = 0; i < mFromInlineDevice.MasterParam.AltTab.Length; i++)
                    { // Add Master All Alt tab
                        mFromInlineDevice.MasterParam.AltTab[i] = new DeviceInternetUpdate_Net2.TunerUpdate1.MsgAlter();
                        mFromInlineDevice.MasterParam.AltTab[i].ChecksumMagicNumber = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].ChecksumMagicNumber;
                        mFromInlineDevice.MasterParam.AltTab[i].ChecksumType = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].ChecksumType;
                        mFromInlineDevice.MasterParam.AltTab[i].Flags = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Flags;
                        mFromInlineDevice.MasterParam.AltTab[i].Id = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Id;
                        mFromInlineDevice.MasterParam.AltTab[i].Len = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Len;
                        mFromInlineDevice.MasterParam.AltTab[i].Mask = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Mask;
                        mFromInlineDevice.MasterParam.AltTab[i].Scaler = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Scaler;
                        mFromInlineDevice.MasterParam.AltTab[i].Start = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Start;
                        mFromInlineDevice.MasterParam.AltTab[i].util = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].util;
                    }
                    // .CAN Speed
                    mFromInlineDevice.MasterParam.CANSpeed = new DeviceInternetUpdate_Net2.TunerUpdate1.CanSpeed();
                    mFromInlineDevice.MasterParam.CANSpeed.Bpr = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Bpr;
                    mFromInlineDevice.MasterParam.CANSpeed.Sjw = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Sjw;
                    mFromInlineDevice.MasterParam.CANSpeed.Speed = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Speed;
                    mFromInlineDevice.MasterParam.CANSpeed.Tseg1 = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Tseg1;
                    mFromInlineDevice.MasterParam.CANSpeed.Tseg2 = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Tseg2;

                    mFromInlineDevice.MasterParam.Checksum = mIscComm.InlineDeviceDetails.MasterParamFile.Checksum;
                    mFromInlineDevice.MasterParam.Flags = mIscComm.InlineDeviceDetails.MasterParamFile.Flags;
                    mFromInlineDevice.MasterParam.MagicNumber = mIscComm.InlineDeviceDetails.MasterParamFile.MagicNumber;
                    mFromInlineDevice.MasterParam.Pad = mIscComm.InlineDeviceDetails.MasterParamFile.Pad;
                    // .Programmed Info
                    mFromInlineDevice.MasterParam.ProgrammedInfo = new DeviceInternetUpdate_Net2.TunerUpdate1.TireAndGearInfo();
                    mFromInlineDevice.MasterParam.ProgrammedInfo.ConfigurationId = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.ConfigurationId;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.GpsSpeed = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.GpsSpeed;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewGearRatio = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.NewGearRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeAspectRatio = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeAspectRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeDiameter = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeDiameter;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeHeightorWidth = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeHeightorWidth;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeInches = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeInches;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldGearRatio = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.OldGearRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeAspectRatio = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeAspectRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeDiameter = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeDiameter;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeHeightorWidth = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeHeightorWidth;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeInches = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeInches;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OverallRatio = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.OverallRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.Settings = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.Settings;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.Signature = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.Signature;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.SpeedometerSpeed = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.SpeedometerSpeed;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.Unused = mIscComm.InlineDeviceDetails.MasterParamFile.ProgrammedValues.Unused;

                }

                mFromInlineDevice.HardwareVersion = mIscComm.InlineDeviceDetails.Hardware.HardwareId;
                mFromInlineDevice.CoreVersionString = mIscComm.InlineDeviceDetails.Software.CoreVersionString;
                mFromInlineDevice.CoreVersionUint = mIscComm.InlineDeviceDetails.Software.CoreVersionUint;
                mFromInlineDevice.HasCore = mIscComm.InlineDeviceDetails.Software.HasCore;
                mFromInlineDevice.AppIsInstalled = mIscComm.InlineDeviceDetails.ApplicationPresent;

                mFromInlineDevice.HasValidMasterParmFile = mIscComm.InlineDeviceDetails.HasValidMasterParmFile;
                // Always sent as false in this flow.
                mFromInlineDevice.InRecoveryMode = false;

                mFromInlineDevice.SerialNumber = mIscComm.InlineDeviceDetails.SerialNumberInt;
                mFromInlineDevice.PartNumber = mIscComm.InlineDeviceDetails.PartNumber;
                mFromInlineDevice.UpdateApplicationVersion = mMyVersion;
                // Sends the connected product type as its numeric enum value.
                mFromInlineDevice.InlineVersion = (UInt64)mIscComm.ConnectedProductType; // Connected

                AddStatusMsg("Communicating with update server...\r\n");
                // When this is false, EnableProxy has already stored the error and asked the form
                // to close.
                if (EnableProxy() == true)
                {
                    TunerUpdate1.S_Header sHeader = new DeviceInternetUpdate_Net2.TunerUpdate1.S_Header();
                    // This call uses a different credentials pair from the one used for the
                    // reporting calls.
                    sHeader.Username = "YOUR_ISC_UPDATE_SERVICE_USERNAME";
                    sHeader.Password = "YOUR_ISC_UPDATE_SERVICE_PASSWORD";
                    mUs.S_HeaderValue = sHeader;
                    Application.DoEvents(); // Allow windows message to pass through
                    // Blocking call, bounded by the 120-second proxy timeout. The reply replaces
                    // mToInlineDevice entirely, including its binaries and update flags.
                    mToInlineDevice = mUs.GetIscUpdateInformation(mFromInlineDevice);
                    Application.DoEvents();
                    retVar = mToInlineDevice.Success;
                    // Added even when the reply's Success is false; the caller then prints the
                    // reply's ReturnCode.
                    AddStatusMsg("Successfully received information from update server...\r\n");
                }
                else
                { /// Error communicating with web service
                    AddStatusMsg("Error communicating with update server Er1...\r\n");
                    retVar = false;
                }
                return retVar;
            }
            catch (Exception ex)
            {
                // The status line is written before DisplayErrorMsg, so it reaches the box before
                // the form is asked to close.
                AddStatusMsg("Error communicating with update server Er2...\r\nError: " + ex.Message + "\r\n");
                DisplayErrorMsg("Error communicating with update server - I9001" + ex.Message);
                return false;
            }
        }



    /// <summary>
    /// Writes the core binary first when the reply offers one, and writes the application only if
    /// that core write succeeded or no core update was needed. It returns true when every requested
    /// part was written and sets mUpdateResult to match. Progress reaches the UI through the
    /// PacketWritten subscription, which finally always removes.
    /// </summary>
    Boolean UpdateFirmWareV2()
    {
        Boolean retVar = false;


        // Warns once, before any write begins, not to disconnect the module.
        MessageBox.Show(this, "Firmware update process is about to start.\r\n\r\n" +
            "Disconnecting the module from the PC during this process can cause the module to become inoperable and " +
            "possibly unrecoverable.\r\nTherefore, do not disconnect the module from the PC until notified it is safe to disconnect it.",
            "Warning - Do Not Disconnect Module", MessageBoxButtons.OK, MessageBoxIcon.Warning);

        Boolean updateCoreOk = false;
        Boolean updateProgramOk = false;

        try
        {
            // Attaches the progress handler for the duration of both writes.
            mIscComm.PacketWritten += new UsbSerialLib.PacketWrittenEventHandler(MInline_PacketWritten);
           
            if (mToInlineDevice.HasCoreUpdate == true)
            {
                AddStatusMsg("Starting Core firmware update...\r\nDo Not disconnect inline module from PC until instructed to do so...\r\n");
                // Load core updater
                if (mIscComm.ConnectedToInLine == true)
                {   // Connect to our module and send the core the update file

                    AddStatusMsg("Core updater is connected to device...\r\n");
                    AddStatusMsg("Updating core application");

                    lblCompletionStatusBytes.Visible = true;
                    lblCompletionStatusBytes.Text = "";
                    pbStatus.Visible = true;
                    pbStatus.Value = 0;
                    pbStatus.Minimum = 0;
                    pbStatus.Maximum = 100;
           
                    // Blocking write of the core binary; progress arrives through
                    // MInline_PacketWritten while it runs.
                    updateCoreOk = mIscComm.WriteCoreUpdaterToModule(mToInlineDevice.CoreBinary);
                    lblCompletionStatusBytes.Visible = false;
                    lblCompletionStatusBytes.Text = "";
                    pbStatus.Visible = false;
                }
                else
                { // Could not connect to our module, disconnect and retry
                    AddStatusMsg("Inline module not connected to PC or cannot unlock or open the module for programming");
                }

            }
            
            // A requested core update that failed or never started stops here, so the application
            // is never written after a failed core write.
            if ((mToInlineDevice.HasCoreUpdate == true) && (updateCoreOk == false))
            { //there was an issue with the core update
                mUpdateResult = UpdateResults.CoreUpdateError;
                AddStatusMsg("There was an error updating the core firmware, disconnect module and try again...\r\n");
                MessageBox.Show(this, "An error occurred while updating the core application.\r\n" +
                    "Disconnect and reconnect the module from the PC and try updating again.",
                    "Core Update Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                retVar = false;

            }
            else
            { // either core updated ok or we didnt require one

            // Reached only when the core is not in question, either because it was written
            // successfully or because none was offered.
            if(mToInlineDevice.HasApplicationUpdate)
            {

                   
                    AddStatusMsg("Starting application firmware update...\r\nDo Not disconnect inline module from PC until instructed to do so...\r\n");
                    AddStatusMsg("Updating main application");

                    lblCompletionStatusBytes.Visible = true;
                    lblCompletionStatusBytes.Text = "";
                    pbStatus.Visible = true;
                    pbStatus.Value = 0;
                    pbStatus.Minimum = 0;
                    pbStatus.Maximum = 100;
                  
                                    // Blocking write of the application binary; the result decides
                                    // both the return value and mUpdateResult.
                                    updateProgramOk = mIscComm.WriteMainApplicationToModule(mToInlineDevice.ApplicationBinary);
                    lblCompletionStatusBytes.Visible = false;
                    lblCompletionStatusBytes.Text = "";
                    pbStatus.Visible = false;
                    if (updateProgramOk)
                    {
                        AddStatusMsg("Firmware was successfully updated..\r\n");
                        retVar = true;
                        // OsAndFirmwareUpdateSuccess when both parts were written,
                        // FirmwareUpdateSuccess when only the application was written.
                        if ((mToInlineDevice.HasCoreUpdate == true) && (updateCoreOk == true))
                        {
                            mUpdateResult = UpdateResults.OsAndFirmwareUpdateSuccess;
                        }
                        else
                        {
                            mUpdateResult = UpdateResults.FirmwareUpdateSuccess;
                        }
                    }
                    else
                    {
                        mUpdateResult = UpdateResults.FirmwareUpdateError;
                        AddStatusMsg("There was an error updating the application firmware, disconnect module and try again...\r\n");
                        MessageBox.Show(this, "An error occurred while updating the application firmware.\r\n" +
                            "Disconnect and reconnect the module from the PC and try updating again.",
                            "Core Update Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        retVar = false;
                    }


                }
                else
                { //no application update available.
                    // With nothing to write for the application, the method returns true.
                    AddStatusMsg("There are no application firmware updates...\r\n");
                    retVar=true;
                }
            } //else
            return retVar;

        }
        catch (Exception ex)
        {
            AddStatusMsg("Exception occurred writing files...\r\nError: " + ex.Message + "\r\n");
            DisplayErrorMsg("Exception occurred writing files - I9002" + ex.Message);
            return false;
        }
        finally
        {
            // Removing a newly built delegate for the same method on this form detaches the
            // earlier subscription, because delegate equality compares target and method. The
            // progress controls are hidden whatever happened.
            mIscComm.PacketWritten -= new UsbSerialLib.PacketWrittenEventHandler(MInline_PacketWritten);

            lblCompletionStatusBytes.Visible = false;
            lblCompletionStatusBytes.Text = "";
            pbStatus.Visible = false;
        }
    }



    /**
  * @brief This event is executed by the uart when it has finished sending a packet.  It is used so that we can visibly see when the download is making progress (or not)
  * @param EventArgs e
  * @return None
  * @see UsbSerialLib.PacketWrittenEventHandler
  */
    private void MInline_PacketWritten(UsbSerialLib.PacketWrittenEventArgs ea)
    {
        // The library may raise this from another thread. Invoke re-enters the handler on the UI
        // thread and waits until the controls are updated.
        if (InvokeRequired)
        {
            this.Invoke((MethodInvoker)delegate () { MInline_PacketWritten(ea); });
            return;
        }
        else
        {
            int val = ea.PercentageWritten;
            // Clamps the percentage into the bar's 0 to 100 range, because ProgressBar.Value
            // throws outside Minimum and Maximum. For example, 104 becomes 100 and -3 becomes 0.
            if(val < 0)
            {
                val = 0;  //enforce min val
            }
            else if(val > 100)
            {
                val = 100;  //enforce max val
            }
            pbStatus.Value = val;
            // Shows the running kilobyte counts from the event, for example "Writing 12KB of
            // 96KB".
            this.lblCompletionStatusBytes.Text = "Writing " + ea.TotalKilobytesWritten + "KB of " + ea.TotalKilobytesToWrite + "KB";

            Application.DoEvents();

        }

    }

#region Gui  Controls



    /// <summary>
    /// Usable only after StartInlineUpdateProcess re-enables the button in its finally block.
    /// </summary>
    private void btnClose_Click(object sender, EventArgs e)
    {
        Close();
    }
    private void txtMainStatus_TextChanged(object sender, EventArgs e)
    {
        // Moves the caret to the end after every append and scrolls to it, so the newest status
        // line stays in view.
        txtMainStatus.SelectionStart = txtMainStatus.Text.Length; //Set the current caret position at the end
        txtMainStatus.SelectionLength = 0;
        txtMainStatus.ScrollToCaret(); //Now scroll it automatically
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// Disposes the designer component container when there is one, then lets the base form release
    /// its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a fixed-size dialog with no control box, so the Close button is the only close
    /// control on the form. That button is disabled while the update runs. Shown is wired here to
    /// start the update as soon as the dialog appears.
    /// </summary>
    private void InitializeComponent()
    {
        this.pbStatus = new System.Windows.Forms.ProgressBar();
        this.lblCompletionStatusBytes = new System.Windows.Forms.Label();
        this.btnClose = new System.Windows.Forms.Button();
        this.txtMainStatus = new System.Windows.Forms.TextBox();
        this.SuspendLayout();
        // 
        // pbStatus
        // 
        this.pbStatus.Location = new System.Drawing.Point(2, 361);
        this.pbStatus.Name = "pbStatus";
        this.pbStatus.Size = new System.Drawing.Size(471, 21);
        this.pbStatus.TabIndex = 1;
        // 
        // lblCompletionStatusBytes
        // 
        this.lblCompletionStatusBytes.Location = new System.Drawing.Point(2, 385);
        this.lblCompletionStatusBytes.Name = "lblCompletionStatusBytes";
        this.lblCompletionStatusBytes.Size = new System.Drawing.Size(471, 18);
        this.lblCompletionStatusBytes.TabIndex = 2;
        this.lblCompletionStatusBytes.Text = "0 of 0KB written";
        this.lblCompletionStatusBytes.TextAlign = System.Drawing.ContentAlignment.TopRight;
        // 
        // btnClose
        // 
        this.btnClose.Location = new System.Drawing.Point(207, 455);
        this.btnClose.Name = "btnClose";
        this.btnClose.Size = new System.Drawing.Size(75, 23);
        this.btnClose.TabIndex = 3;
        this.btnClose.Text = "C&lose";
        this.btnClose.UseVisualStyleBackColor = true;
        this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
        // 
        // txtMainStatus
        // 
        this.txtMainStatus.BackColor = System.Drawing.Color.White;
        this.txtMainStatus.Location = new System.Drawing.Point(2, 12);
        this.txtMainStatus.Multiline = true;
        this.txtMainStatus.Name = "txtMainStatus";
        this.txtMainStatus.ReadOnly = true;
        this.txtMainStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        this.txtMainStatus.Size = new System.Drawing.Size(473, 343);
        this.txtMainStatus.TabIndex = 6;
        this.txtMainStatus.TextChanged += new System.EventHandler(this.txtMainStatus_TextChanged);
        // 
        // frmUpdateInlineSpeedo
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(485, 493);
        this.ControlBox = false;
        this.Controls.Add(this.txtMainStatus);
        this.Controls.Add(this.btnClose);
        this.Controls.Add(this.lblCompletionStatusBytes);
        this.Controls.Add(this.pbStatus);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Name = "frmUpdateInlineSpeedo";
        this.ShowIcon = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Update Inline Speedometer Firmware";
        this.Shown += new System.EventHandler(this.frmUpdateInlineSpeedo_Shown);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
}
