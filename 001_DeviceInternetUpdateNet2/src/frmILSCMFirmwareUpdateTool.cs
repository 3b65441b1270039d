/*
 * Drives a firmware update of a USB-attached inline speedometer calibrator module from a single
 * dialog. A 250 ms timer polls for connected modules and enables Start Update only after a module
 * has been seen on several consecutive ticks. Pressing Start Update stops polling, connects, and
 * reads part, version and configuration data into mDeviceInfo. It then sends a summary of that
 * data to the update web service and, if the reply offers core or application images and the user
 * agrees, writes them. Core images go over a separate bootloader link while the regular connection
 * is closed; the module is then reopened by USB location for the application write and for
 * restoring the saved configuration. Every step is appended to the status text box, and polling
 * resumes when the process ends.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;

using IxnoRix;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.Enums;
using FtdiCommunitcationsLib.DataClasses;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using UsbSerialLib;
using DoApplicationEventsHandler = FtdiCommunitcationsLib.DoApplicationEventsHandler;


namespace DeviceInternetUpdate_Net2
{
    public partial class frmILSCMFirmwareUpdateTool : Form
    {
        /// <summary>
        /// Web service proxy created by EnableProxy on first use and reused for every later
        /// request, so its timeout and cookie container carry over between checks.
        /// </summary>
        public TunerUpdate1Service mUs;
        /// <summary>
        /// Current connection to the module, replaced with a fresh instance each time
        /// StartUpdateProcess or CheckForAndRecoverDeadModule begins; UpdateFirmWare expects it to
        /// be connected, or reconnectable by location, when it is called.
        /// </summary>
        private InlineSpeedoFtdiComm mInlineSpeedo;
        /// <summary>
        /// Filled through a ref parameter by ReadPartNumberInfoV1 each time the module is read.
        /// </summary>
        SerializationInfo mPartInfo = new SerializationInfo();
        /// <summary>
        /// Filled by ReadVersionInfoV1; ReadAllDataFromModule builds the SoftwareInfo and the
        /// hardware version string from it.
        /// </summary>
        VersionInfo mVersionInfo = new VersionInfo();
        /// <summary>
        /// Snapshot of what was read from the module, rebuilt empty before each connection and
        /// read. CheckForFirmwareUpdate copies it into the service request, and UpdateFirmWare
        /// writes its MasterParamFile back after an application update.
        /// </summary>
        Device mDeviceInfo = new Device();
        /// <summary>
        /// Collects every data write status message raised during one UpdateFirmWare call; cleared
        /// at the start of that call.
        /// </summary>
        string mDebugText = "";

        /// <summary>
        /// Request sent to the update service, rebuilt on every check. UpdateFirmWare later reads
        /// its HasValidMasterParmFile to decide whether to restore the configuration.
        /// </summary>
        IscUpdateInfoFromDevice mFromDevice = new IscUpdateInfoFromDevice();
        /// <summary>
        /// Service reply carrying the update flags, version strings, binaries and ReturnCode that
        /// the update and error paths read. It is only replaced when the service call returns, so
        /// after a failed call it still holds the earlier reply.
        /// </summary>
        IscUpdateInfoToDevice mToDevice = new IscUpdateInfoToDevice();
        /// <summary>
        /// Captured right after a successful connection; the core update path opens the bootloader
        /// port by this serial number.
        /// </summary>
        string mConnectedDevicesSerialNumber = "";
        /// <summary>
        /// USB location of the connected module, used to reopen that same physical module after
        /// core programming instead of searching again.
        /// </summary>
        long mConnectedDeviceLocation = 0;
        /// <summary>
        /// Module count from the most recent poll tick. The core retry loop compares a fresh count
        /// against it to tell when the module is back on the bus.
        /// </summary>
        int mInitialDeviceCount = 0;
        /// <summary>
        /// Sent to the server as InRecoveryMode. It is set true only in
        /// CheckForAndRecoverDeadModule and false in the normal path after a successful read.
        /// </summary>
        private bool mInRocveryMode = false;
        /// <summary>
        /// Number of consecutive poll ticks that saw at least one module; any tick that sees none
        /// resets it to zero.
        /// </summary>
        int mDeviceCountDebounce = 0;

        /// <summary>
        /// Argument type for EnableDisablePollTimer.
        /// </summary>
        private enum OnOffStates { ON, OFF };




        /// <summary>
        /// Polling is left off by InitControls here and only starts in the Shown handler, so no
        /// device checks run before the window is visible.
        /// </summary>
        public frmILSCMFirmwareUpdateTool()
        {
            InitializeComponent();
            InitControls();
        }




        /// <summary>
        /// Starts the poll timer once the form is on screen; from then on, tmrPollFOrDevice_Tick
        /// controls whether Start Update is enabled.
        /// </summary>
        private void frmILSCMFirmwareUpdateTool_Shown(object sender, EventArgs e)
        {
            AddStatusMsg("Connect Inline Speedometer Calibrator Module To PC and Press Start Update...\r\n");
            lblStatus.Text = "Waiting for connected Inline Module";
            EnableDisablePollTimer(OnOffStates.ON);
        }


        /// <summary>
        /// Puts the form in its idle state: no polling, hidden progress strip, empty labels and
        /// log, and Start Update disabled until the debounce in the poll tick enables it.
        /// </summary>
        private void InitControls()
        {
            EnableDisablePollTimer(OnOffStates.OFF);
            
            ssProgerss.Visible = false;
            lblFileStatus.Text = "";
            lblProgress.Text = "";
            txtStatus.Text = "";
            btnStartUpdate.Enabled = false;
        }


        /// <summary>
        /// Calls both Start/Stop and sets Enabled. For a Windows Forms Timer these are equivalent,
        /// so the timer ends up in the requested state either way.
        /// </summary>
        private void EnableDisablePollTimer(OnOffStates State)
        {
            if (State == OnOffStates.OFF)
            {
                tmrPollFOrDevice.Stop();
                tmrPollFOrDevice.Enabled = false;
            }
            else
            {
                tmrPollFOrDevice.Start();
                tmrPollFOrDevice.Enabled = true;
            }
        }


        /// <summary>
        /// Runs the whole update on the UI thread, blocking it and calling Application.DoEvents to
        /// keep the window painting. Exit, Start Update and the poll timer are turned off first.
        /// Because DoEvents can dispatch clicks and ticks, this stops the process from re-entering
        /// itself and stops the poll from probing the bus mid-update.
        /// </summary>
        private void StartUpdateProcess()
        {

            btnExit.Enabled = false;
            EnableDisablePollTimer(OnOffStates.OFF);
            btnStartUpdate.Enabled = false;
            // Starts at the enum's default value, so if every attempt throws before assigning it,
            // the connect-success branch below is skipped.
            ConnectToDeviceReturnCodes RetVal = new ConnectToDeviceReturnCodes();

            txtStatus.Text = "";
            lblStatus.Text = "Searching for connected Inline Module";
            AddStatusMsg("Searching for connected inline speedometer calibrator module...\r\n");

            try
            {
                // search for connected inline speedometer module, if not found then wait, we know a module was plugged in
                mDeviceInfo = new Device();
                // A new connection object with its own event handlers on every run, so handlers
                // from an earlier run are not reused.
                mInlineSpeedo = new InlineSpeedoFtdiComm();
                mInlineSpeedo.DoApplicationEvents += new DoApplicationEventsHandler(mInlineSpeedo_DoApplicationEvents);
                mInlineSpeedo.GetDeviceConnectionStatus += new InlineSpeedoStatusEventHandler(mInlineSpeedo_GetDeviceConnectionStatus);

                

                // Up to ten connection attempts, each preceded by a one second wait with DoEvents,
                // so a module that never answers costs at least ten seconds. A failed attempt is
                // disconnected so the next one starts from a closed port.
                for (int i = 0; i < 10; i++)
                {
                    Application.DoEvents();
                    Thread.Sleep(1000);
                    RetVal = mInlineSpeedo.SearchAndConnectToDevice(true, true, true, true);
                    if (RetVal == ConnectToDeviceReturnCodes.INLINE_SPPED_CONNECT_RC_SUCCESS) break;
                    else mInlineSpeedo.DisconnectFromDevice();
                }
                

                // After the loop, RetVal holds the result of the last attempt made: either the
                // first success or the tenth failure.
                if (RetVal ==  ConnectToDeviceReturnCodes.INLINE_SPPED_CONNECT_RC_SUCCESS)
                {
                    // Location and serial number are saved while the connection is open, because
                    // UpdateFirmWare closes and reopens the device using them.
                    mConnectedDeviceLocation = mInlineSpeedo.ConnectedFTDIDeviceLocation;
                    mConnectedDevicesSerialNumber = mInlineSpeedo.ConnectedFTDISerialNumber;
                    lblStatus.Text = "Connected to Inline Module";
                    AddStatusMsg("Connected to inline speedometer calibrator module...\r\n");

                    AddStatusMsg("Reading information from inline speedometer calibrator module...\r\n");
                    // A false result also covers a connected device that is neither ISC1 nor ISC2.
                    // In that case ReadAllDataFromModule logs nothing, and this method only
                    // disconnects.
                    if (ReadAllDataFromModule() == true)
                    {
                        // The normal path reports to the server that the module is not in recovery
                        // mode.
                        mInRocveryMode = false;
                        AddStatusMsg("Checking for firmware updates, this may take a few seconds. please wait...\r\n");
                        // True means the service answered with Success; the two update flags in
                        // the reply then decide what happens next.
                        if (CheckForFirmwareUpdate() == true)
                        {
                            // Either kind of update is enough to offer the update; UpdateFirmWare
                            // handles core and application separately.
                            if ( mToDevice.HasApplicationUpdate == true || mToDevice.HasCoreUpdate == true)
                            {
                                // found updates
                                if (mToDevice.HasApplicationUpdate == true) AddStatusMsg("A firmware update is available for the Inline Module to version " + mToDevice.ApplicationVersionString + "...\r\n");
                                if (mToDevice.HasCoreUpdate == true) AddStatusMsg("A Core update is available for the Inline Module to version " + mToDevice.CoreVersionString + "...\r\n");

                                // Nothing is written to the module unless the user answers Yes
                                // here.
                                if (MessageBox.Show(this, "An important firmware update is available.\r\n\r\nPress Yes to continue with the update process\r\nPress No to abort the update process", "Firmware Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                                {
                                    // UpdateFirmWare shows its own warning and error dialogs; only
                                    // the overall result is reported here.
                                    if (UpdateFirmWare() == true)
                                    {
                                        AddStatusMsg("Update process completed successfully...\r\nIt is safe to disconnect module from PC");
                                        MessageBox.Show(this, "The module was successfully updated!\r\n\r\nIt is now safe to disconnect the module from the PC", "Update Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    else
                                    {
                                        AddStatusMsg("Update process failed...\r\nIt is safe to disconnect module from PC");
                                        MessageBox.Show(this, "The module did NOT successfully update!\r\nPlease try again.\r\n\r\nIt is now safe to disconnect the module from the PC", "Update Failure", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                }
                                else
                                {
                                    AddStatusMsg("Firmware update was aborted by the user...\r\n");
                                    AddStatusMsg("Firmware update was aborted, disconnect inline module from PC to run the update process again or connect another inline module to check for updates.\r\n");
                                }
                            }
                            else
                            {
                                AddStatusMsg("There are no firmware updates for this Inline Module...\r\n");
                                AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                                MessageBox.Show(this, "There are no firmware updates for this inline module\r\n\r\nIt is safe to disconnect the module from the PC.", "Firmware Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            AddStatusMsg("Error getting updates for this Inline Module...\r\n");
                            // ReturnCode comes from mToDevice, which is only replaced when the
                            // service call returns, so after an exception it reflects the previous
                            // reply.
                            AddStatusMsg("Error Code: " + mToDevice.ReturnCode.ToString() + "...\r\n");
                            AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                            MessageBox.Show(this, "There was an error getting updates for this inline module\r\n\r\nIt is safe to disconnect the module from the PC.\r\n\r\nError Code:"+ mToDevice.ReturnCode.ToString(), "Firmware Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }

                    // Closes the connection on every path that got connected. The finally block
                    // below disconnects again as well.
                    mInlineSpeedo.DisconnectFromDevice();
                }
                else 
                {
                    AddStatusMsg("Could not connect to inline speedometer calibrator module...\r\nDisconnect module from computer and try again...\r\n");
                }

                        
            }
            catch (Exception ex)
            {
                // Any exception in connecting, reading, checking or writing ends here with only a
                // log line; the finally block still restores the idle state.
                AddStatusMsg("Error starting update process...\r\nError: " + ex.Message + "\r\n");
            }
            finally
            {
                // just to make sure
                ssProgerss.Visible = false;
                // Runs on every exit path: it clears the progress strip, closes the connection and
                // restarts polling, so Start Update returns only after the debounce sees a module
                // again.
                pbStatus.Value = 0;
                lblFileStatus.Text = "";
                lblProgress.Text = "";
                mInlineSpeedo.DisconnectFromDevice();
                EnableDisablePollTimer(OnOffStates.ON);
                btnExit.Enabled = true;
            }
        }

        /// <summary>
        /// Recovery variant that reverses the normal order. It asks the server first, using
        /// whatever mDeviceInfo currently holds, then makes a single connection attempt and writes
        /// any offered update without asking the user. It returns true when the update succeeded or
        /// nothing was offered. It returns false on a server error, a connection failure, an update
        /// failure or an exception.
        /// </summary>
        private bool CheckForAndRecoverDeadModule()
        {
            // this will only get called after trying to connect to a module thats dead, so look for an update and try to fix it
            bool RetVal = false;
            ConnectToDeviceReturnCodes Rc = new ConnectToDeviceReturnCodes();


            AddStatusMsg("Getting firmware updates from sever, this may take a few seconds. please wait...\r\n");


            try
            {
                // Set before the server call so the request built in CheckForFirmwareUpdate
                // reports recovery mode.
                mInRocveryMode = true;

                // mDeviceInfo is not read from the module in this path, so the request carries its
                // current contents.
                if (CheckForFirmwareUpdate() == true)
                {
                    if (mToDevice.HasApplicationUpdate == true || mToDevice.HasCoreUpdate == true)
                    {
                        // found updates
                        if (mToDevice.HasApplicationUpdate == true) AddStatusMsg("A firmware update is available for the Inline Module to version " + mToDevice.ApplicationVersionString + "...\r\n");
                        if (mToDevice.HasCoreUpdate == true) AddStatusMsg("A Core update is available for the Inline Module to version " + mToDevice.CoreVersionString + "...\r\n");

                        // The connection is built only after the server has offered an update;
                        // with no update, the module is never opened.
                        mDeviceInfo = new Device();
                        mInlineSpeedo = new InlineSpeedoFtdiComm();
                        mInlineSpeedo.DoApplicationEvents += new DoApplicationEventsHandler(mInlineSpeedo_DoApplicationEvents);
                        mInlineSpeedo.GetDeviceConnectionStatus += new InlineSpeedoStatusEventHandler(mInlineSpeedo_GetDeviceConnectionStatus);

              

                        
                        // One attempt with no retry loop, and the fourth argument is false here,
                        // whereas StartUpdateProcess passes true.
                        Rc = mInlineSpeedo.SearchAndConnectToDevice(true, true, true, false);
                        if (Rc == ConnectToDeviceReturnCodes.INLINE_SPPED_CONNECT_RC_SUCCESS)
                        {
                            mConnectedDeviceLocation = mInlineSpeedo.ConnectedFTDIDeviceLocation;
                            mConnectedDevicesSerialNumber = mInlineSpeedo.ConnectedFTDISerialNumber;
                            lblStatus.Text = "Connected to Inline Module";
                            AddStatusMsg("Connected to inline speedometer calibrator module...\r\n");

                            // Writes the offered images with the same routine as the normal path,
                            // including its warning dialog.
                            if (UpdateFirmWare() == true)
                            {
                                RetVal = true;
                                AddStatusMsg("Update process completed successfully...\r\nIt is safe to disconnect module from PC...\r\n");
                            }
                            else
                            {
                                RetVal = false;
                                AddStatusMsg("Update process failed...\r\nIt is safe to disconnect module from PC...\r\n");
                            }
                        }
                        else
                        {
                            RetVal = false;
                            AddStatusMsg("Could not connect to inline speedometer calibrator module...\r\nDisconnect module from computer and try again...\r\n");
                        }

                        // Disconnects whether or not the connection succeeded.
                        mInlineSpeedo.DisconnectFromDevice();
                    }
                    else
                    {
                        // No update offered counts as a successful recovery.
                        RetVal = true;
                        AddStatusMsg("There are no firmware updates for this Inline Module...\r\n");
                        AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                        MessageBox.Show(this, "There are no firmware updates for this inline module\r\n\r\nIt is safe to disconnect the module from the PC.", "Firmware Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    RetVal = false;
                    AddStatusMsg("Error getting updates for this Inline Module...\r\n");
                    AddStatusMsg("Error Code: " + mToDevice.ReturnCode.ToString() + "...\r\n");
                    AddStatusMsg("It is safe to disconnect the Inline Module from the PC...\r\n");
                    MessageBox.Show(this, "There was an error getting updates for this inline module\r\n\r\nIt is safe to disconnect the module from the PC.\r\n\r\nError Code:" + mToDevice.ReturnCode.ToString(), "Firmware Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // A single return covers every non-exception branch, each of which has assigned
                // RetVal.
                return RetVal;
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, and reported to the caller as a failed
                // recovery.
                AddStatusMsg("Exception trying to recover inline module...\r\nError: " + ex.Message + "\r\n");
                return (false);
            }

        }

        // just checks to see if any updates are available
        private bool CheckForFirmwareUpdate()
        {
            // Builds the request from mDeviceInfo and mInRocveryMode and asks the service. The
            // return value is the Success flag from the reply, or false if the proxy could not be
            // created or the call threw.
            bool RetVal = false;
            // check for software updates
            uint[] ConfigFileMessageIds = new uint[0];

            try
            {
                // Configuration message ids are sent only when a valid master parameter file was
                // read; otherwise the request carries an empty array.
                if (mDeviceInfo.HasValidMasterParmFile == true)
                {
                    // The array is sized by AltCnt and filled from AltTab, so AltTab must hold at
                    // least AltCnt entries. Otherwise the index error is caught below and the
                    // check fails.
                    ConfigFileMessageIds = new uint[mDeviceInfo.MasterParamFile.AltCnt];
                    for (int i = 0; i < ConfigFileMessageIds.Length; i++) ConfigFileMessageIds[i] = mDeviceInfo.MasterParamFile.AltTab[i].Id;
                }


                // A fresh request each time, so no field carries over from an earlier module.
                mFromDevice = new IscUpdateInfoFromDevice();
                mFromDevice.ApplicationVersionString = mDeviceInfo.Software.ApplicationVersionString;
                mFromDevice.ApplicationVersionUint = mDeviceInfo.Software.ApplicationVersionUint;
                mFromDevice.ConfigMessageIds = ConfigFileMessageIds;

                // Maps the hardware version string by prefix: "01.x" gives 1, "02.x" gives 2, and
                // anything else, including an empty string, gives 0.
                if (mDeviceInfo.Hardware.HardwareVersion.StartsWith("01.")) mFromDevice.HardwareVersion = 1;
                else if (mDeviceInfo.Hardware.HardwareVersion.StartsWith("02.")) mFromDevice.HardwareVersion = 2;
                else mFromDevice.HardwareVersion = 0;
                mFromDevice.CoreVersionString = mDeviceInfo.Software.CoreVersionString;
                mFromDevice.CoreVersionUint = mDeviceInfo.Software.CoreVersionUint;
                mFromDevice.CurrentConfigurationProgrammedName = mDeviceInfo.ProgrammedConfigurationName;
                mFromDevice.HasCore = mDeviceInfo.Software.HasCore;
                mFromDevice.AppIsInstalled = mDeviceInfo.ApplicationPresent;
                mFromDevice.HasValidMasterParmFile = mDeviceInfo.HasValidMasterParmFile;
                // Tells the server whether this check comes from the recovery path.
                mFromDevice.InRecoveryMode = mInRocveryMode;


                AddStatusMsg("Communicating with update server...\r\n");
                // Creates the proxy on first use; false here only means constructing it threw.
                if (EnableProxy() == true)
                {
                        // Authentication is passed as a SOAP header object attached to the proxy,
                        // and it is sent with each later call.
                        S_Header mySHeaderValue = new S_Header();
                        mySHeaderValue.Username = "YOUR_SERVICE_USERNAME";
                        mySHeaderValue.Password = "YOUR_SERVICE_PASSWORD";
                        
                        mUs.S_HeaderValue = mySHeaderValue;
                        // The service call itself blocks the UI thread for up to the proxy timeout
                        // of 120 s. The DoEvents calls only let pending messages run before and
                        // after it.
                        Application.DoEvents();
                        mToDevice  = mUs.GetIscUpdateInformation(mFromDevice);
                        Application.DoEvents();
                        // The reply is kept in mToDevice for the caller and for UpdateFirmWare;
                        // only its Success flag becomes the return value.
                        RetVal = mToDevice.Success;
                        AddStatusMsg("Successfully received information from update server...\r\n");
                }
                else
                {
                    AddStatusMsg("Error communicating with update server Er1...\r\n");
                    RetVal = false;
                }

                return RetVal;
            }
            catch (Exception ex)
            {
                // Covers failures while building the request as well as network and service
                // errors.
                AddStatusMsg("Error communicating with update server Er2...\r\nError: " + ex.Message + "\r\n");
                return(false);
            }
        }
        // this will actually update the firmware in the module
        private bool UpdateFirmWare()
        {
            mDebugText = "";
            bool RetVal = false;
            ConnectToDeviceReturnCodes Rc = new ConnectToDeviceReturnCodes();
            DataWriteReturnCodes WriteRc = new DataWriteReturnCodes();

            // Shown before any write begins, whatever the update flags say.
            MessageBox.Show(this, "Firmware update process is about to start.\r\n\r\nDisconnecting the module from the PC during this process can cause the module to become inoperable and possibly unrecoverable.\r\nTherefore, do not disconnect the module from the PC until notified it is safe to disconnect it.", "Warning - Do Not Disconnect Module", MessageBoxButtons.OK, MessageBoxIcon.Warning);

            // Only consulted when HasCoreUpdate is set; it gates whether the application write
            // runs afterwards.
            bool CoreSuccessInstalled = false;
            try
            {
                // install core updates first
                if (mToDevice.HasCoreUpdate == true)
                {
                    AddStatusMsg("Starting Core firmware update...\r\nDo Not disconnect inline module from PC until instructed to do so...\r\n");

                    // close down FDTI com port
                    AddStatusMsg("Handing USB control to core updater...\r\n");
                    // The regular FTDI connection is closed so that the bootloader serial link can
                    // open the same USB device by its serial number.
                    mInlineSpeedo.DisconnectFromDevice();

                    // Serial transport handed to LPCLink, which performs the actual core
                    // programming.
                    CommBase btllink = new FTDISerial();

                    if (btllink.OpenPort(mConnectedDevicesSerialNumber))
                    {
                        AddStatusMsg("Core updater is connected to device...\r\n");
                        // LPC link
                        LPCLink mylink = new LPCLink(btllink);
                        // Progress events drive the status strip during the core write; the
                        // opening event just keeps the UI pumping.
                        mylink.DeviceLinkWriteProgressEvent += new DeviceLinkProgressCallback(btllink_DeviceLinkWriteProgressEvent);
                        mylink.DeviceOpeningLinkProgressEvent += new DeviceOpeningLinkProgressCallback(btllink_DeviceOpeningLinkProgressEvent);
                        // Opens the bootloader protocol for the CORE1768 processor type. If this
                        // fails, the user is asked to replug the module and the whole sequence is
                        // retried once.
                        if (mylink.OpenLink(LPCLink.LPCProcessorType.CORE1768))
                        {

                            // send the file
                            byte[] CoreFile = new byte[mToDevice.CoreBinary.Length];
                            // Write takes the array by ref, so it receives a copy and the binary
                            // in the reply stays unchanged whatever the call does to its argument.
                            Array.Copy(mToDevice.CoreBinary, CoreFile, mToDevice.CoreBinary.Length);

                            if (mylink.Write(ref CoreFile, CoreFile.Length, 0, 0) == true)
                            {
                                // Link and port are closed before reconnecting, because the
                                // regular connection needs the same USB device.
                                mylink.CloseLink();
                                btllink.ClosePort();
                                mylink = null;
                                btllink = null;
                                AddStatusMsg("Successfully programmed Core\r\n");

                                AddStatusMsg("Reconnecting to module to complete the update process...\r\n");
                                // Reopens the module at its saved USB location instead of
                                // searching, so the update continues on the same physical module.
                                Rc = mInlineSpeedo.ConnectToDeviceByLocation(false, true, true, mConnectedDeviceLocation);
                                if (Rc == ConnectToDeviceReturnCodes.INLINE_SPPED_CONNECT_RC_SUCCESS || mToDevice.HasCoreUpdate == false)
                                {
                                    CoreSuccessInstalled = true;
                                    AddStatusMsg("Reconnected to module to complete the update process...\r\n");
                                }
                                else
                                {
                                    CoreSuccessInstalled = false;
                                    AddStatusMsg("Could not reconnect to inline speedometer calibrator module after core update...\r\nDisconnect module from computer and try again...\r\n");
                                }

                            }
                            else
                            {
                                mylink.CloseLink();
                                btllink.ClosePort();
                                CoreSuccessInstalled = false;
                                AddStatusMsg("Failed programming Core\r\n");

                            }

                        }
                        else
                        {
                            // Handles a bootloader link that would not open. The port is released,
                            // the user is asked to replug the module, and the serial port and link
                            // are opened a second time.
                            mylink.CloseLink();
                            btllink.ClosePort();

                            // if this occurs then try to reconnect and finish the process, they could have accidently disconnected the module

                            AddStatusMsg("Reconnecting to Core updater after module disconnect, this may take a few seconds...\r\n");
                            MessageBox.Show(this, "1. Disconnect the Inline Module from the computer.\r\n2. Wait 3-5 seconds.\r\n3. Reconnect the module to the computer.\r\n4. Press OK to continue (make sure the module has been reconnected before pressing OK).", "Disconnect and Reconnect Module", MessageBoxButtons.OK, MessageBoxIcon.Information);

                            // Ensures the extra reminder below appears at most once per pass.
                            bool WarningDisplayed = false;

                            // Polls once a second for the module count to match
                            // mInitialDeviceCount from the last poll tick. With no match by i ==
                            // 7, the reminder is shown and i is set to 5, so the loop resumes at 6
                            // and runs 6 to 9. That gives twelve checks in total. The code
                            // continues to reopen the port whether or not a match was found.
                            for (int i = 0; i < 10; i++)
                            {
                                Application.DoEvents();
                                Thread.Sleep(1000);

                                // A separate short-lived object is used for counting, so the main
                                // connection object is left alone.
                                InlineSpeedoFtdiComm isftdi = new InlineSpeedoFtdiComm();

                                int NewCount = isftdi.TestForConnectedInlineSpeedoModule();

                                if (NewCount == mInitialDeviceCount)
                                {
                                    AddStatusMsg("Module found on USB port...\r\n");
                                    break;
                                }
                                else
                                {
                                    if (i == 7 && WarningDisplayed == false)
                                    {
                                        WarningDisplayed = true;
                                        MessageBox.Show(this, "Please make sure that the inline module has been reconnected to the computer!\r\nIf not, please reconnect it now.\r\nOtherwise ignore this message", "Module Reconnect", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        i = 5;
                                    }
                                }

                            }


                            Application.DoEvents();
                            // Second attempt, following the same open, link, write and reconnect
                            // sequence as the first.
                            btllink = new FTDISerial();

                            if (btllink.OpenPort(mConnectedDevicesSerialNumber))
                            {
                                AddStatusMsg("Core updater is connected to module...\r\n");
                                // LPC link
                                mylink = new LPCLink(btllink);
                                mylink.DeviceLinkWriteProgressEvent += new DeviceLinkProgressCallback(btllink_DeviceLinkWriteProgressEvent);
                                mylink.DeviceOpeningLinkProgressEvent += new DeviceOpeningLinkProgressCallback(btllink_DeviceOpeningLinkProgressEvent);
                                if (mylink.OpenLink(LPCLink.LPCProcessorType.CORE1768))
                                {

                                    // send the file
                                    byte[] CoreFile = new byte[mToDevice.CoreBinary.Length];
                                    Array.Copy(mToDevice.CoreBinary, CoreFile, mToDevice.CoreBinary.Length);

                                    if (mylink.Write(ref CoreFile, CoreFile.Length, 0, 0) == true)
                                    {
                                        mylink.CloseLink();
                                        btllink.ClosePort();
                                        mylink = null;
                                        btllink = null;
                                        AddStatusMsg("Successfully programmed Core\r\n");

                                        AddStatusMsg("Reconnecting to module to complete the update process...\r\n");
                                        // Same reconnect by saved location as in the first
                                        // attempt.
                                        Rc = mInlineSpeedo.ConnectToDeviceByLocation(false, true, true, mConnectedDeviceLocation);
                                        if (Rc == ConnectToDeviceReturnCodes.INLINE_SPPED_CONNECT_RC_SUCCESS || mToDevice.HasCoreUpdate == false)
                                        {
                                            CoreSuccessInstalled = true;
                                            AddStatusMsg("Reconnected to module to complete the update process...\r\n");
                                        }
                                        else
                                        {
                                            CoreSuccessInstalled = false;
                                            AddStatusMsg("Could not reconnect to inline speedometer calibrator module after core update...\r\nDisconnect module from computer and try again...\r\n");
                                        }

                                    }
                                    else
                                    {
                                        mylink.CloseLink();
                                        btllink.ClosePort();
                                        CoreSuccessInstalled = false;
                                        AddStatusMsg("Failed programming Core\r\n");

                                    }
                                }
                                else
                                {
                                    // Second link failure: the core update is given up and the
                                    // user is told to replug and start again.
                                    mylink.CloseLink();
                                    btllink.ClosePort();
                                    CoreSuccessInstalled = false;
                                    AddStatusMsg("Unable to start link with the LPC processor...\r\n");
                                    AddStatusMsg("Disconnect the module from the PC and try again, it may take several attempts for some modules to get past this step...\r\n");
                                    MessageBox.Show(this, "Unable to communicate with controller.\r\n\r\nPlease disconnect the module from the PC for 3-5 seconds and try the update again.\r\nFor some modules it can take 3-4 attempts before getting past this step.\r\nContact Tech Support if the problem contuses.", "Could not Connect - Please Try Again", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }

                            }
                            else
                            {
                                // The port failed to open on the retry; LastError is printed as a
                                // decimal number.
                                btllink.ClosePort();
                                CoreSuccessInstalled = false;
                                AddStatusMsg("Unable to open the communications port (error " + btllink.LastError.ToString("D") + ").");
                            }
                        }

                    }
                    else
                    {
                        // The first port open failed, so no link or replug attempt is made and the
                        // core update fails.
                        btllink.ClosePort();
                        CoreSuccessInstalled = false;
                        AddStatusMsg("Unable to open the communications port (error " + btllink.LastError.ToString("D") + ").");
                    }

                    // Drops the transport reference once the core step is finished, whichever
                    // branch ran.
                    btllink = null;
                }

                // A core update that was needed but did not succeed skips the application write
                // entirely, so the application is never written on top of a failed core.
                if (mToDevice.HasCoreUpdate == true && CoreSuccessInstalled == false)
                {
                    AddStatusMsg("There was an error updating the core firmware, disconnect module and try again...\r\n");
                    MessageBox.Show(this, "An error occurred while updating the core application.\r\nDisconnect and reconnect the module from the PC and try updating again.", "Core Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    RetVal = false;
                }
                else
                {
                    // The application write goes through the regular mInlineSpeedo connection,
                    // which must be open at this point: either it was never closed (no core
                    // update) or it was reopened after the core write.
                    if (mToDevice.HasApplicationUpdate == true)
                    {
                        AddStatusMsg("Starting application firmware update...\r\nDo Not disconnect inline module from PC until instructed to do so...\r\n");
                        // Progress handlers are attached only for this write and removed below, so
                        // repeated runs on the same connection object do not stack duplicate
                        // handlers.
                        mInlineSpeedo.FileWriteStarted += new FileWriteStartedEventHandler(mInlineSpeedo_FileWriteStarted);
                        mInlineSpeedo.FileWriteCompleted += new FileWriteCompleteEvenHandler(mInlineSpeedo_FileWriteCompleted);
                        mInlineSpeedo.DataPacketWritten += new InlineSpeedometerFilePacketWrittenHandler(mInlineSpeedo_DataPacketWritten);
                        mInlineSpeedo.InlineSpeedoDataWriteStatus += new InlineSpeedoDataWriteEventHandler(mInlineSpeedo_InlineSpeedoDataWriteStatus);


                        // The write type WRITE_APP_DEL_ADD_APP is passed together with the
                        // application image from the reply.
                        WriteRc = mInlineSpeedo.WriteDataToModule(mToDevice.ApplicationBinary, InlineSpeedoDataWriteTypes.WRITE_APP_DEL_ADD_APP);

                        if (WriteRc == DataWriteReturnCodes.WRITE_RC_SUCCESS)
                        {
                            AddStatusMsg("Firmware was successfully updated..\r\n");
                            // Uses the flag copied into the request at check time; it matches
                            // mDeviceInfo from the same read.
                            if (mFromDevice.HasValidMasterParmFile == true)
                            {
                                AddStatusMsg("Writing configuration data back to module..\r\n");
                                //  return configuration
                                WriteRc = mInlineSpeedo.WriteDataToModule(mDeviceInfo.MasterParamFile.ToByteArrayWithChecksum, InlineSpeedoDataWriteTypes.WRITE_MASTER_PARM);
                                if (WriteRc == DataWriteReturnCodes.WRITE_RC_SUCCESS)  AddStatusMsg("Configuration data was successfully written.\r\n");
                                else
                                {
                                    AddStatusMsg("The configuration could not be written back to the module.\r\nPlease use the Inline Speedometer Calibrator Configuration Software to reload the configuration file.\r\n");
                                    MessageBox.Show(this, "The previous configuration values (selected vehicle, tire & gear values, etc.) could not be saved back to the module.\r\nPlease reload the proper configuration and values using the Inline Speedometer Calibrator COnfiguration software.", "Configuration Values Need To Be Reloaded", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                }
                            }
                            else
                            {
                                AddStatusMsg("The configuration will need to be written back to the module using the Inline Speedometer Calibrator Configuration Software..\r\n");
                                MessageBox.Show(this, "The previous configuration values (selected vehicle, tire & gear values, etc.) could not be saved back to the module.\r\nPlease reload the proper configuration and values using the Inline Speedometer Calibrator COnfiguration software.", "Configuration Values Need To Be Reloaded", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            // The result depends only on the application write; a failed
                            // configuration restore is reported to the user but still returns
                            // true.
                            RetVal = true;
                        }
                        else
                        {
                            AddStatusMsg("There was an error updating the application firmware, disconnect module and try again...\r\n");
                            MessageBox.Show(this, "An error occurred while updating the application firmware.\r\nDisconnect and reconnect the module from the PC and try updating again.", "Core Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            RetVal = false;
                        }

                        // Removing a newly built delegate works because delegate removal matches
                        // on target and method, so these undo the additions above.
                        mInlineSpeedo.FileWriteStarted -= new FileWriteStartedEventHandler(mInlineSpeedo_FileWriteStarted);
                        mInlineSpeedo.FileWriteCompleted -= new FileWriteCompleteEvenHandler(mInlineSpeedo_FileWriteCompleted);
                        mInlineSpeedo.DataPacketWritten -= new InlineSpeedometerFilePacketWrittenHandler(mInlineSpeedo_DataPacketWritten);
                        mInlineSpeedo.InlineSpeedoDataWriteStatus -= new InlineSpeedoDataWriteEventHandler(mInlineSpeedo_InlineSpeedoDataWriteStatus);
                    }
                    else
                    {
                        // A core-only update ends here as a success, once the core step has
                        // passed.
                        AddStatusMsg("There are no application firmware updates...\r\n");
                        RetVal = true;
                    }
                }


                return RetVal;

            }
            catch (Exception ex)
            {
                // The exception is logged and reported as a failed update; the finally block still
                // hides the progress strip.
                AddStatusMsg("Exception occurred writing files...\r\nError: " + ex.Message + "\r\n");

                return (false);
            }
            finally
            {
                // just to make sure
                ssProgerss.Visible = false;
                // Clears progress on every exit from this method, including after exceptions.
                pbStatus.Value = 0;
                lblFileStatus.Text = "";
                lblProgress.Text = "";
            }

        }



        /// <summary>
        /// Reads part info, then version info, then (when an application is present) the master
        /// parameter structure, filling mDeviceInfo. Only ISC1 and ISC2 device types are read; any
        /// other type returns false with no message. A part or version failure calls
        /// DisplayErrorMsg, which closes the form.
        /// </summary>
        private bool ReadAllDataFromModule()
        {
            bool RetVal = false;
            ReadMasterParmReturnCodes MstRc =  new ReadMasterParmReturnCodes();
            ReadPartInfoReturnCodes PartRc =  new ReadPartInfoReturnCodes();
            ReadVersionInfoReturnCodes VersionRc =  new ReadVersionInfoReturnCodes();

            // A fresh Device each read, so values from a previously connected module cannot leak
            // into this one.
            mDeviceInfo = new Device();

            string StrResult = "";

            try
            {
                if (mInlineSpeedo.ConnectedDeviceType == InlineSpeedoConnectedDeviceTypes.CONNECTED_DEVICE_TYPE_ISC1 || mInlineSpeedo.ConnectedDeviceType == InlineSpeedoConnectedDeviceTypes.CONNECTED_DEVICE_TYPE_ISC2)
                {
                    lblStatus.Text = "Reading module";
                    AddStatusMsg("Reading Inline Module...\r\n");

                    // False keeps the connection open for the reads that follow.
                    PartRc = ReadPartNumberInfoV1(false);
                    if (PartRc == ReadPartInfoReturnCodes.PART_READ_RC_SUCCESS)
                    {

                        VersionRc = ReadVersionInfoV1(false);

                        if (VersionRc == ReadVersionInfoReturnCodes.VERSION_READ_RC_SUCCESS)
                        {
                            // SoftwareInfo is built from the raw version data and supplies the
                            // application and core versions and the HasCore flag.
                            mDeviceInfo.Software = new SoftwareInfo(mVersionInfo.SoftwareVersion);

                            // With no valid application, the version is zeroed, so the server
                            // receives 0 and an empty string instead of whatever the module
                            // reported.
                            if (mInlineSpeedo.ApplicationIsValid == false)
                            {
                                AddStatusMsg("Software Version: Not Installed\r\n");
                                mDeviceInfo.Software.ApplicationVersionUint = 0;
                                mDeviceInfo.Software.ApplicationVersionString = "";
                            }
                            else
                            {
                                AddStatusMsg("Software Version: " + mDeviceInfo.Software.ApplicationVersionString + "\r\n");
                            }

                            if (mDeviceInfo.Software.HasCore == true) AddStatusMsg("Core Version: " + mDeviceInfo.Software.CoreVersionString + "\r\n");
                            else AddStatusMsg("Core not installed...\r\n");


                            // Builds the hardware version string by appending each element's
                            // ToString until the first 0 element or the end of the array.
                            for (int i = 0; i < mVersionInfo.HardwareVersion.Length; i++)
                            {
                                if (mVersionInfo.HardwareVersion[i] == 0) break;
                                else StrResult = StrResult + mVersionInfo.HardwareVersion[i].ToString();
                            }
                            mDeviceInfo.Hardware.HardwareVersion = StrResult;
                            AddStatusMsg("Hardware Version: " + StrResult + "\r\n");



                            // With no application, the configuration read is skipped and the read
                            // still counts as a success, so the server can offer a full install.
                            if ((mDeviceInfo.Software.ApplicationVersionUint == 0) || (mInlineSpeedo.ApplicationIsValid == false ))
                            {
                                mDeviceInfo.ApplicationPresent = false;
                                mDeviceInfo.HasValidMasterParmFile = false;
                                AddStatusMsg("Read success...\r\n");
                                AddStatusMsg("Application not installed...\r\n");
                                lblStatus.Text = "Read Success";
                                RetVal = true;
                            }
                            else
                            {
                                // Try to read Masterpam structure, master config file - V1
                                MstRc = ReadMasterParmStructureVersion1();

                                // A valid configuration supplies the config ids for the server
                                // request and the data restored after the application write.
                                if (MstRc == ReadMasterParmReturnCodes.MASTER_PARM_RC_SUCCESS)
                                {
                                    mDeviceInfo.HasValidMasterParmFile = true;
                                    mDeviceInfo.ApplicationPresent = true;
                                    AddStatusMsg("Read success...\r\n");
                                    AddStatusMsg("Configuration was read...\r\n");
                                    lblStatus.Text = "Read Success";
                                    RetVal = true;
                                }
                                else
                                {
                                    // A missing or invalid configuration is not an error. The
                                    // update goes ahead, but no config ids are sent and nothing is
                                    // restored afterwards.
                                    RetVal = true;
                                    mDeviceInfo.HasValidMasterParmFile = false;
                                    mDeviceInfo.ApplicationPresent = true;
                                    AddStatusMsg("Read success...\r\n");
                                    AddStatusMsg("Configuration was not valid or present...\r\n");
                                    lblStatus.Text = "Read Success";
                                }
                            }
                        }
                        else
                        {
                            // A version read failure leaves both flags false and ends the read
                            // with an error dialog.
                            RetVal = false;
                            mDeviceInfo.HasValidMasterParmFile = false;
                            mDeviceInfo.ApplicationPresent = false;
                            // DisplayErrorMsg shows a modal box and then closes the form.
                            DisplayErrorMsg("Error I014 - " + VersionRc.ToString());
                            AddStatusMsg("Error I014 - " + VersionRc.ToString() + "\r\n");
                        }
                    }
                    else
                    {
                        RetVal = false;
                        DisplayErrorMsg("Error I013 - " + PartRc.ToString());
                        AddStatusMsg("Error I013 - " + PartRc.ToString() + "\r\n");
                    }
                }

                // Also reached for unsupported device types, with RetVal still false.
                return RetVal;
            }
            catch (Exception ex)
            {
                AddStatusMsg("Exception occurred reading data from the module...\r\nError: " + ex.Message + "\r\n");
                return (false);
            }
        }
        /// <summary>
        /// Resets the master parameter structure in place, then reads it from the device by ref. On
        /// success, it extracts the configuration name, id and scaler into mDeviceInfo.
        /// </summary>
        private ReadMasterParmReturnCodes ReadMasterParmStructureVersion1()
        {
            InlineSpeedometer.InitMasterParamStructure(ref mDeviceInfo.MasterParamFile);
            ReadMasterParmReturnCodes RC = mInlineSpeedo.GetMasterParmFromDevice(ref mDeviceInfo.MasterParamFile, false, false);
            try
            {
                // The null check guards against the ref read leaving the structure unset.
                if (RC == ReadMasterParmReturnCodes.MASTER_PARM_RC_SUCCESS && mDeviceInfo.MasterParamFile != null)
                {
                    String Result = "";

                    // Collects characters up to the first NUL; bytes 'A','B',0,'C' give "AB".
                    for (int i = 0; i < mDeviceInfo.MasterParamFile.Name.Length; i++)
                    {
                        if (mDeviceInfo.MasterParamFile.Name[i] == '\0') break;
                        else Result = Result + ((char)mDeviceInfo.MasterParamFile.Name[i]).ToString();
                    }

                    mDeviceInfo.ProgrammedConfigurationName = Result;

                    // The configuration id is taken from the first Pad element.
                    mDeviceInfo.ProgrammedConfigurationId = mDeviceInfo.MasterParamFile.Pad[0];
                    // The first scaler is stored as thousandths, so a stored 1250 becomes 1.25.
                    // With an empty AltTab, ProgrammedScaler keeps its previous value.
                    if (mDeviceInfo.MasterParamFile.AltTab.Length != 0) mDeviceInfo.ProgrammedScaler = (float)mDeviceInfo.MasterParamFile.AltTab[0].Scaler / 1000;
                }
                else
                {
                    // An empty name is what CheckForFirmwareUpdate sends when no configuration was
                    // read.
                    mDeviceInfo.ProgrammedConfigurationName = "";
                }

                return RC;
            }
            catch (Exception ex)
            {
                AddStatusMsg("Exception occurred ReadMasterParmStructureVersion1 data from the module...\r\nError: " + ex.Message + "\r\n");
                // Exceptions during name extraction become an exception return code, which
                // ReadAllDataFromModule treats as configuration not present.
                return ReadMasterParmReturnCodes.MASTER_PARM_RC_READ_EXCEPTION;
            }
        }
        /// <summary>
        /// Wraps the library read so an exception becomes PART_READ_RC_EXCEPTION instead of
        /// propagating to the caller.
        /// </summary>
        private ReadPartInfoReturnCodes ReadPartNumberInfoV1(bool DisconnectFromModuleAfterRead)
        {

            ReadPartInfoReturnCodes Rc = new ReadPartInfoReturnCodes();
            try
            {
                // The result lands in mPartInfo through the ref argument.
                Rc = mInlineSpeedo.GetPartInfoFromDevice(ref mPartInfo, false, DisconnectFromModuleAfterRead);

                return Rc;
            }
            catch (Exception ex)
            {
                AddStatusMsg("Exception occurred ReadPartNumberInfoV1 data from the module...\r\nError: " + ex.Message + "\r\n");
                return ReadPartInfoReturnCodes.PART_READ_RC_EXCEPTION;
            }
        }
        /// <summary>
        /// Same wrapping as ReadPartNumberInfoV1, filling mVersionInfo; the caller checks only the
        /// return code before using it.
        /// </summary>
        private ReadVersionInfoReturnCodes ReadVersionInfoV1(bool DisconnectFromModuleAfterRead)
        {
            ReadVersionInfoReturnCodes RC = new ReadVersionInfoReturnCodes();
            try
            {
                RC =  mInlineSpeedo.GetVersionInfoFromDevice(ref mVersionInfo, false, DisconnectFromModuleAfterRead);
                return RC;
            }
            catch (Exception ex)
            {
                AddStatusMsg("Exception occurred ReadVersionInfoV1 data from the module...\r\nError: " + ex.Message + "\r\n");

                return ReadVersionInfoReturnCodes.VERSION_READ_RC_EXCEPTION;
            }
        }



        /// <summary>
        /// Creates the service proxy only once; later calls return true immediately. The timeout of
        /// 120000 ms allows the service two minutes to reply. A cookie container lets cookies set
        /// by the service persist across calls on this proxy.
        /// </summary>
        private bool EnableProxy()
        {
            try
            {
                if (this.mUs == null)
                {
                    mUs = new TunerUpdate1Service();
                    mUs.Timeout = 120000;
                    CookieContainer myContainer = new CookieContainer();
                    mUs.CookieContainer = myContainer;
                }
                return (true);
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I001 " + ex.Message);

                return (false);
            }
        }



        /// <summary>
        /// Shows the code in a modal stop box, then closes the form. The calling code keeps running
        /// after Close returns.
        /// </summary>
        private void DisplayErrorMsg(string Msg)
        {
            MessageBox.Show(this, "An error occurred.\r\nThe program will close and please try again.\r\nIf this error continues, please report the following code to Tech Support.\r\n\r\n" + Msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            Close();
        }


        /// <summary>
        /// Appends by placing an empty selection at the end of the text and replacing it, which
        /// adds the message and moves the caret to the new end. Must run on the UI thread; event
        /// handlers raised from other threads marshal before calling it.
        /// </summary>
        public void AddStatusMsg(string Msg)
        {
            int textLength = txtStatus.TextLength;
            txtStatus.Select(textLength, 0);
            txtStatus.SelectedText = Msg;
            lblStatus.Select();
        }

        /// <summary>
        /// The form has no control box, so this button is the normal way to close it; it is
        /// disabled while an update runs.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Runs the whole update synchronously inside the click handler.
        /// </summary>
        private void btnStartUpdate_Click(object sender, EventArgs e)
        {
            StartUpdateProcess();
        }






        /// <summary>
        /// May be raised off the UI thread, so it re-invokes itself synchronously on the UI thread
        /// first. The percentage is Current/Total times 100, truncated and clamped to 0..100: 30000
        /// of 120000 gives 25. Kilobytes use integer division, so 1500 bytes shows as 1KB.
        /// </summary>
        void btllink_DeviceLinkWriteProgressEvent(object caller, DeviceLinkProgressArgs progressargs)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => btllink_DeviceLinkWriteProgressEvent(caller, progressargs)));
                return;
            }


            ssProgerss.Visible = true;
            pbStatus.Minimum = 0;
            pbStatus.Maximum = 100;

            float DataMaxD = (float)progressargs.CurrentValue / (float)progressargs.TotalValue;
            int PercentsComplete = (int)(DataMaxD * 100);

            if (PercentsComplete < 0) PercentsComplete = 0;
            else if (PercentsComplete > 100) PercentsComplete = 100;

            pbStatus.Value = PercentsComplete;
            lblFileStatus.Text = "Updating core application";
            lblProgress.Text = "Writing " + (progressargs.CurrentValue / 1024).ToString() + "KB of " + (progressargs.TotalValue / 1024).ToString() + "KB";

            // Lets the progress bar repaint while the core write blocks the UI thread.
            Application.DoEvents();
        }

        /// <summary>
        /// Only keeps the UI responsive while the bootloader link is being opened.
        /// </summary>
        void btllink_DeviceOpeningLinkProgressEvent(object sender)
        {
            Application.DoEvents(); 
        }

        /// <summary>
        /// Marshals to the UI thread before logging the library's connection status text.
        /// </summary>
        void mInlineSpeedo_GetDeviceConnectionStatus(InlineSpeedoStatusEventArgs ea)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => mInlineSpeedo_GetDeviceConnectionStatus(ea)));
                return;
            }

            AddStatusMsg("Connection Status: " + ea.StatusText + "\r\n");
        }

        /// <summary>
        /// Called by the library during long operations so the blocked UI thread keeps processing
        /// messages.
        /// </summary>
        void mInlineSpeedo_DoApplicationEvents()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the latest write status and keeps the full history in mDebugText for the current
        /// UpdateFirmWare call.
        /// </summary>
        void mInlineSpeedo_InlineSpeedoDataWriteStatus(InlineSpeedometerDataWriteStatusEventArgs ea)
        {
            lblFileStatus.Text = ea.Message;
            mDebugText = mDebugText + ea.Message + "\r\n";
        }

        /// <summary>
        /// Clamps the library's percentage into the bar's 0..100 range before assigning it, because
        /// an out-of-range Value throws.
        /// </summary>
        void mInlineSpeedo_DataPacketWritten(InlineSpeedometerFilePacketWrittenEventArgs ea)
        {
            if (ea.PercentageWritten > 100) pbStatus.Value = 100;
            else if (ea.PercentageWritten < 0) pbStatus.Value = 0;
            else pbStatus.Value = ea.PercentageWritten;
            lblProgress.Text = "Writing " + ea.TotalKilobytesWritten.ToString() + "KB of " + ea.TotalKilobytesToWrite.ToString() + "KB";
        }

        /// <summary>
        /// Hides and resets the progress strip when the library reports the file write finished.
        /// </summary>
        void mInlineSpeedo_FileWriteCompleted(FileWriteCompleteEventArgs ea)
        {
            ssProgerss.Visible = false;
            pbStatus.Value = 0;
            lblFileStatus.Text = "";
            lblProgress.Text = "";
        }

        /// <summary>
        /// Shows the strip with a 0..100 range before packet events start setting Value.
        /// </summary>
        void mInlineSpeedo_FileWriteStarted(FileWriteStartedEventArgs ea)
        {
            ssProgerss.Visible = true;
            pbStatus.Minimum = 0;
            pbStatus.Maximum = 100;
            pbStatus.Value = 0;
            lblFileStatus.Text = "Starting write process";
            lblProgress.Text = "Waiting";
        }

        /// <summary>
        /// A local object shadows the field, so polling never touches the update connection. The
        /// timer is stopped during the check so a slow check cannot overlap with the next tick.
        /// Start Update is enabled only once the counter exceeds 10. It climbs to 11 over eleven
        /// ticks with a module present, so the twelfth tick, about three seconds at 250 ms, enables
        /// it.
        /// </summary>
        private void tmrPollFOrDevice_Tick(object sender, EventArgs e)
        {
            InlineSpeedoFtdiComm mInlineSpeedo = new InlineSpeedoFtdiComm();
            // this function will pole for an attached unit, so we can act as soon as it is plugged in...
            EnableDisablePollTimer(OnOffStates.OFF);
            // This count is also the reference that UpdateFirmWare's replug loop waits to see
            // again.
            mInitialDeviceCount = mInlineSpeedo.TestForConnectedInlineSpeedoModule();

            if (mInitialDeviceCount > 0)
            {
                // this will debounce a connection so we do not try to connect to the device while it is still getting plugged in
                if (mDeviceCountDebounce > 10)
                {
                    btnStartUpdate.Enabled = true;
                }
                else
                {
                    mDeviceCountDebounce++;
                    btnStartUpdate.Enabled = false;
                }
            }
            else
            {
                // Unplugging resets the debounce, so a replugged module must again be present for
                // the full run of ticks.
                mDeviceCountDebounce = 0;
                btnStartUpdate.Enabled = false;
            }
            // Restarted after every check, including when no module was found.
            EnableDisablePollTimer(OnOffStates.ON);
        }






    }
}
