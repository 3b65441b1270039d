/*
 * Reads an inline speedometer module over a serial port, asks a web service whether its firmware
 * needs updating, lets the user derive a new correction factor from tire and gear sizes or from
 * GPS versus speedometer speed, and writes that factor into the module. The constructor loads the
 * year/make/model lookup tables. Shown connects, runs the update check and disconnects. Text and
 * selection events then feed CalculateNewOverallRatio and ValidateForProgrammingModule.
 * ProgramModule reconnects, merges the form values into the parameter image chosen from the
 * database, writes and reads it back, and reports the result to the service. A port-disconnect
 * event starts a one-shot timer that scans serial ports until a module reappears.
 */
using System;
using System.Data;
using System.IO.Ports;
using System.Windows.Forms;
using System.Net;

using UsbSerialLib;
using DeviceInternetUpdate_Net2.TunerUpdate1;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmHascCfg : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled both by SetControlsFromModuleData and by the port scan in PollTimer_Elapsed, so
        /// the serial number may be the "N/A" placeholder or the raw device value, depending on
        /// which one ran last.
        /// </summary>
        public string LastConnectSerialNumber { get { return mLastConnectedSn; } }
        public string LastConnectPartNumber { get { return mLastConnectedPn; } }

        #region // Private members //
        /// <summary>
        /// Created lazily by EnableProxy and then reused for every service call, so the cookie
        /// container set there lasts for the life of the form.
        /// </summary>
        public TunerUpdate1Service mUs;
        /// <summary>
        /// Non-null only while an operation holds the module open; DisconnectFromDevice resets the
        /// module and sets this back to null.
        /// </summary>
        private AnalogSpeedometerDeviceComm mHascComm;

        /// <summary>
        /// Request sent to the update service; HasUpdates rebuilds it from the connected module's
        /// details before each check.
        /// </summary>
        private HascUpdateInfoFromDevice mFromInlineDevice = new HascUpdateInfoFromDevice();
        /// <summary>
        /// Service reply; CheckForUpdates branches on its ForcedUpdateValue, HasSpecialUpdate,
        /// ReadFlash and HasApplicationUpdate members.
        /// </summary>
        private HascUpdateInfoToDevice mToInlineDevice = new HascUpdateInfoToDevice();

        /// <summary>
        /// Holds the Years, MAKES, MODELS, YearsToModelsToEparamFiles and EparamFiles tables that
        /// LoadAllTables gets from the service.
        /// </summary>
        private DataSet mIscTables = new DataSet();
        /// <summary>
        /// Filtered views behind the make and model combo boxes; LoadMakesByYear and
        /// LoadModelsByMake narrow them by setting RowFilter.
        /// </summary>
        private DataView mMakesDv = new DataView();
        private DataView mModelsDv = new DataView();

        /// <summary>
        /// Parameter block last read from the module; SetControlsFromModuleData reads its
        /// ProgrammedValues to refill the form.
        /// </summary>
        private AnalogSpeedometerDeviceComm.MasterParm mMasterParmReadFromDevice = new AnalogSpeedometerDeviceComm.MasterParm();
        /// <summary>
        /// Despite the name, this holds the parameter image loaded from the database for the
        /// selected vehicle. BuildMasterParmFromSelections then overwrites its programmed values,
        /// scale factor and name, and ProgramModule writes it to the module. Each combo change
        /// replaces it with an empty block.
        /// </summary>
        private AnalogSpeedometerDeviceComm.MasterParm mMasterParmReadFromFile = new AnalogSpeedometerDeviceComm.MasterParm();
        
        /// <summary>
        /// Id of the selected YearsToModelsToEparamFiles row; 0 means no complete vehicle
        /// selection, and ValidateForProgrammingModule keeps programming disabled while it is 0.
        /// </summary>
        private uint mConfigId = 0;
        /// <summary>
        /// Ratio limits for the selected vehicle, converted from thousandths stored in the database
        /// (850 becomes 0.85). ProgramModule treats a value of 0 as no limit on that side.
        /// </summary>
        private float mMinRatio = 0.5f;
        private float mMaxRatio = 0f;

        /// <summary>
        /// Result of the last write; it is sent to the service as a string by
        /// SendProgrammedValuesToHyperbase.
        /// </summary>
        private bool mSuccessfulProgram = false;
        /// <summary>
        /// Set by a successful ConnectToModule and cleared only by the disconnect event, so it
        /// tracks whether the module is attached rather than whether a port is open.
        /// </summary>
        private bool mDeviceIsConnected = false;

        /// <summary>
        /// Port handed in by the caller or found by the poll scan; an empty string makes
        /// ConnectToModule refuse to connect.
        /// </summary>
        private string mComportName = "";

        private string mLastConnectedSn = "";
        private string mLastConnectedPn = "";

        /// <summary>
        /// Unrounded result of CalculateNewOverallRatio, compared against mMinRatio before
        /// programming is enabled.
        /// </summary>
        private float mNewOverallRatio = 0f;

        /// <summary>
        /// Raises MonitoredComportDisconnected when the watched port goes away; ConnectToModule
        /// replaces this instance on each successful connect.
        /// </summary>
        private UsbSerialPorts mUsbSerialPorts = new UsbSerialPorts(false);
        #endregion

        /// <summary>
        /// File version of this assembly, appended to the title and sent to the update service as
        /// UpdateApplicationVersion.
        /// </summary>
        string mMyVersion = "?";
        /// <summary>
        /// Set when construction fails; the Shown handler then closes the form.
        /// </summary>
        private bool mCloseOnShown = false;
        /// <summary>
        /// One-shot timer that rescans serial ports after the module is unplugged; each tick
        /// restarts it when no module is found.
        /// </summary>
        private System.Timers.Timer pollTimer = new System.Timers.Timer();

        /// <summary>
        /// Builds the form for a module already found on comportName; the module is not opened
        /// here, only in the Shown handler.
        /// </summary>
        public frmHascCfg(string comportName)
        {
            mComportName = comportName;

            try  // - Form Init
            {
                // Must run before anything else, because every later step touches the designer
                // controls.
                InitializeComponent();

                // AutoReset false makes each tick fire once, so a slow port scan can't overlap the
                // next tick; PollTimer_Elapsed restarts the timer itself when it needs to.
                pollTimer.AutoReset = false;
                pollTimer.Interval = 1000;
                pollTimer.Elapsed += PollTimer_Elapsed;

                // Restores the user's "clear values on disconnect" choice; FormClosing saves it
                // back.
                chkClearScaleSettingsAfterProgram.Checked = Properties.Preferences.Default.InlineSpdometerClearSettings;

                InitControls();
                SetControls();
                // Loads the lookup tables from the service now, so GetYMMFromConfigID can map a
                // configuration id back to combo selections when Shown reads the module.
                LoadAllTables();

                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes
                              (typeof(System.Reflection.AssemblyFileVersionAttribute), false);
                // Only the first AssemblyFileVersionAttribute is used; without one, mMyVersion
                // stays "?".
                if (attributes.Length > 0)
                {
                    mMyVersion = ((System.Reflection.AssemblyFileVersionAttribute)attributes[0]).Version.ToString();
                    this.Text += " " + mMyVersion;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The configuration software could not connect to the module due to an exception.\r\n\r\nThe configuration software will now close.\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n\r\n", "Could Not Connect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // The window is not shown yet while the constructor runs, so the close is handed
                // off to the Shown handler through this flag.
                mCloseOnShown = true;
            }
        }

        #region //  Private methods  //        
        /// <summary>
        /// Runs once the window is on screen: connects with a full read, runs the update check,
        /// then releases the port so the module is only held open during an operation.
        /// </summary>
        private void frmSpeedometerCalibratorCfg_Shown(object sender, EventArgs e)
        {
            // Set by a failed constructor; closing here leaves the form without any device work.
            if (mCloseOnShown)
            {
                this.Close();
                return;
            }

            try  // - Form Init
            {
                if (ConnectToModule(true))
                {
                    CheckForUpdates();
                    // Drops the connection after the update check; ProgramModule opens a fresh one
                    // when the user programs.
                    DisconnectFromDevice();
                }
                else
                {
                    MessageBox.Show(this, "The configuration software could not connect to the module.\r\n\r\nThe configuration software will now close.\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n\r\n", "Could Not Connect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "The configuration software could not connect to the module due to an exception.\r\n\r\nThe configuration software will now close.\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n\r\n", "Could Not Connect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.Close();
            }
        }

        /// <summary>
        /// Stops the timer and unhooks the disconnect event first, so neither can run against a
        /// form that is closing, then releases the module and saves the checkbox preference.
        /// </summary>
        private void frmSpeedometerCalibratorCfg_FormClosing(object sender, FormClosingEventArgs e)
        {
            pollTimer.Stop();
            pollTimer.Elapsed -= PollTimer_Elapsed;
            if (mUsbSerialPorts != null)
            {
                mUsbSerialPorts.MonitoredComportDisconnected -= MUsbSerialPorts_MonitoredComportDisconnected;
            }
            DisconnectFromDevice();
            Properties.Preferences.Default.InlineSpdometerClearSettings = chkClearScaleSettingsAfterProgram.Checked;
            Properties.Preferences.Default.Save();
        }

        /// <summary>
        /// Asks the service whether the module needs new firmware or a diagnostic flash read, runs
        /// the update dialog if so, and then reconnects. The setup controls stay disabled until the
        /// check ends. If HasUpdates returns false, the status stays at "Checking..." and only the
        /// controls are re-enabled.
        /// </summary>
        private void CheckForUpdates()
        {
            // - Check for update for GetComVersion
            lblStatus.Text = "Checking for firmware updates for module...";
            SetStatusControlsForUpdate(false);
            if (HasUpdates())
            {
                // When bit 0x0080 of ForcedUpdateValue is set and no special update or flash read
                // is requested, updates are skipped and only the disabled message is shown.
                if (((mToInlineDevice.ForcedUpdateValue & 0x0080) == 0x0080) && (!mToInlineDevice.HasSpecialUpdate) && (!mToInlineDevice.ReadFlash))
                {
                    lblStatus.Text = "Firmware udates have been disabled for this serial number.";
                }
                else
                {
                    // Status priority is flash read first, then special update, then normal
                    // update: a reply with both ReadFlash and HasSpecialUpdate shows the
                    // diagnostic message.
                    if (mToInlineDevice.HasApplicationUpdate || mToInlineDevice.HasSpecialUpdate || mToInlineDevice.ReadFlash)
                    {
                        // - Determine message type
                        if (mToInlineDevice.ReadFlash)
                        {
                            lblStatus.Text = "A special Engineering diagnostic read is needed.\r\nDo not disconnect module from PC";
                        }
                        else if (mToInlineDevice.HasSpecialUpdate)
                        {
                            lblStatus.Text = "A special Engineering firmware update is available.\r\nDo not disconnect module from PC";
                        }
                        else
                        {
                            lblStatus.Text = "Module firmware update is available.\r\nDo not disconnect module from PC";
                        }

                        // The dialog gets the same comm object by ref and does the transfer over
                        // the open connection; its UpdateResult is read after it closes.
                        frmUpdateHascSpeedo frmUs = new frmUpdateHascSpeedo(ref mHascComm);
                        frmUs.ShowDialog(this);
                        frmUpdateHascSpeedo.UpdateResults updateResults = frmUs.UpdateResult;

                        // Resets the module so the new firmware starts, waits 100 ms, then drops
                        // and rebuilds the comm object on the same port. The new object is
                        // connected with false, and its events are not hooked here.
                        mHascComm.ResetViaCommandWithNoReturnData();
                        System.Threading.Thread.Sleep(100);

                        mHascComm.DisconnectFromDevice();
                        mHascComm = null;
                        mHascComm = new AnalogSpeedometerDeviceComm(mComportName);
                        if (mHascComm.ConnectToModule(false) != AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.Success)
                        {
                            MessageBox.Show(this, "Could not reconnect to inline module after firmware update.\r\nDisconnect the module form the computer and try again.", "Could Not Reconnect To Module", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }

                        //  Determine message
                        if (mToInlineDevice.ReadFlash)
                        {
                            // For a flash read only FlashReadSuccess counts as success; for
                            // updates only FirmwareUpdateSuccess does, and any other result is
                            // shown as failed.
                            if (updateResults == frmUpdateHascSpeedo.UpdateResults.FlashReadSuccess)
                            {
                                lblStatus.Text = "Diagnostic Read Completed.\r\nReady to Configure.";
                            }
                            else
                            {
                                lblStatus.Text = "Diagnostic Read failed.\r\nReady to Configure.";
                            }
                        }
                        else
                        {
                            if (updateResults == frmUpdateHascSpeedo.UpdateResults.FirmwareUpdateSuccess)
                            {
                                if (mToInlineDevice.HasSpecialUpdate)
                                {
                                    lblStatus.Text = "Module firmware has been updated with special engineering firmware.\r\nReady to Configure.";
                                }
                                else
                                {
                                    lblStatus.Text = "Module firmware is now up to date.\r\nReady to Configure." ;
                                }
                            }
                            else
                            {
                                lblStatus.Text = "Module firmware update failed!\r\nReady to Configure.";
                            }
                        }
                        
                    } // - End check for updates
                    else
                    {
                        lblStatus.Text = "Module firmware is up to date.\r\nReady to Configure.";
                    }
                }
            } // - End Check for Updates

            // SetStatusControlsForUpdate(true) enables the Program button unconditionally, so
            // ValidateForProgrammingModule has to run after it to disable the button again when
            // the inputs are incomplete.
            SetStatusControlsForUpdate(true);
            ValidateForProgrammingModule();
        }

        /// <summary>
        /// Opens mHascComm on mComportName and starts watching that port for removal. The module is
        /// always opened with a full connect; FullConnect only decides whether the form is refilled
        /// from the module data. ProgramModule passes false so the user's edits are not overwritten
        /// before they are written.
        /// </summary>
        private bool ConnectToModule(bool FullConnect)
        {
            bool lbRet = false;
            
            // No port means no module was found by the caller or by the poll scan; the stale comm
            // object, if any, is released.
            if (mComportName == "")
            {
                MessageBox.Show(this, "Analog Module Not Detected!", "Module not Connected", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                DisconnectFromDevice();
                return false;
            }

            lblStatus.Text = "Connecting to module...";
            mHascComm = new AnalogSpeedometerDeviceComm(mComportName);
            // Status messages from the comm layer go to lblStatus, and DoApplicationEvents keeps
            // the UI pumping during long transfers.
            mHascComm.DeviceConnectionStatus += MIscComm_DeviceConnectionStatus;
            mHascComm.DoApplicationEvents += MIscComm_DoApplicationEvents;

            if (mHascComm.ConnectToModule(true) == AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.Success)   // Try full connect - SN/GetComVersion should have been determined.
            {
                mDeviceIsConnected = true;
                // Snapshot of the parameter block read during the connect;
                // SetControlsFromModuleData compares its configuration id with mConfigId.
                mMasterParmReadFromDevice = mHascComm.DeviceDetails.MasterParamFile;

                mHascComm.DeviceConnectionStatus += MIscComm_DeviceConnectionStatus;
                mHascComm.DoApplicationEvents += MIscComm_DoApplicationEvents;

                // A new watcher per connection; the disconnect handler unsubscribes and stops
                // monitoring when the port disappears.
                mUsbSerialPorts = new UsbSerialPorts(false);
                mUsbSerialPorts.MonitoredComportDisconnected += MUsbSerialPorts_MonitoredComportDisconnected;
                mUsbSerialPorts.AddComportToMonitor(mComportName);

                lblStatus.Text = "Connected to module.";

                if (FullConnect)
                {
                    SetControlsFromModuleData();
                }
                lbRet = true;
            }
            else
            {
                lblStatus.Text = "Could not connect to module.";
                // DisconnectFromDevice sends a reset and closes the port even though the connect
                // failed.
                DisconnectFromDevice();
            }

            return lbRet;
        }

        // - For displaying error messages
        private void DisplayErrorMsg(string Msg)
        {
            MessageBox.Show(this, "An error occurred.\r\nThe program will close and please try again.\r\nIf this error continues, please report the following code to Tech Support.\r\n\r\nThe program will now close.\r\nError Code " + Msg, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.Close();
        }

        // - For disconnecting from a device
        private void DisconnectFromDevice()
        {
            if (mHascComm != null)
            {
                mHascComm.ResetViaCommandWithNoReturnData();
                System.Threading.Thread.Sleep(100);

                mHascComm.DisconnectFromDevice();
                mHascComm = null;
            }
        }

        // - Enable web proxy   
        private bool EnableProxy() // This enables the database service
        {
            try
            {
                if (mUs == null)
                {
                    mUs = new TunerUpdate1Service();
                    mUs.Timeout = 120000;
                    CookieContainer myContainer = new CookieContainer();
                    mUs.CookieContainer = myContainer;
                }

                return true;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I001 " + ex.Message);
                return false;
            }
        }

        // - Check for updates to this module from the update server
        private bool HasUpdates()
        {
            bool lbRet = false;
            uint[] DeviceInUse = new uint[0];

            try
            {
                mFromInlineDevice = new HascUpdateInfoFromDevice();
                mFromInlineDevice.ApplicationVersionString = mHascComm.DeviceDetails.Software.ApplicationVersionString;
                mFromInlineDevice.ApplicationVersionUint = mHascComm.DeviceDetails.Software.ApplicationVersionUint;

                mFromInlineDevice.MasterParam = new HascMasterParmStruct();

                // Without a valid parameter block, MasterParam is sent with default field values.
                if (mHascComm.DeviceDetails.HasValidMasterParmFile == true)
                {
                    mFromInlineDevice.MasterParam.CurrentConfigurationProgrammedName = mHascComm.DeviceDetails.MasterParamFile.Name;
                    mFromInlineDevice.MasterParam.Checksum = mHascComm.DeviceDetails.MasterParamFile.Checksum;
                    mFromInlineDevice.MasterParam.MagicNumber = mHascComm.DeviceDetails.MasterParamFile.MagicNumber;
                    mFromInlineDevice.MasterParam.Pad = mHascComm.DeviceDetails.MasterParamFile.Pad;

                    mFromInlineDevice.MasterParam.ProgrammedInfo = new TireAndGearInfo();
                    mFromInlineDevice.MasterParam.ProgrammedInfo.ConfigurationId = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.ConfigurationId;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.GpsSpeed = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.GpsSpeed;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewGearRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewGearRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeAspectRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeAspectRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeDiameter = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeDiameter;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeHeightorWidth = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeHeightorWidth;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.NewTireSizeInches = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.NewTireSizeInches;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldGearRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldGearRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeAspectRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeAspectRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeDiameter = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeDiameter;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeHeightorWidth = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeHeightorWidth;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OldTireSizeInches = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OldTireSizeInches;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.OverallRatio = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.OverallRatio;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.Settings = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.Settings;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.Signature = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.Signature;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.SpeedometerSpeed = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.SpeedometerSpeed;
                    mFromInlineDevice.MasterParam.ProgrammedInfo.Unused = mHascComm.DeviceDetails.MasterParamFile.ProgrammedValues.Unused;
                }

                mFromInlineDevice.HardwareVersion = mHascComm.DeviceDetails.Hardware.HardwareId;
                mFromInlineDevice.BootloaderVer = mHascComm.DeviceDetails.Software.BootloaderVersionString;
                mFromInlineDevice.AppIsInstalled = mHascComm.DeviceDetails.ApplicationPresent;
                mFromInlineDevice.HasValidMasterParmFile = mHascComm.DeviceDetails.HasValidMasterParmFile;
                mFromInlineDevice.SerialNumber = mHascComm.DeviceDetails.SerialNumberInt;
                mFromInlineDevice.PartNumber = mHascComm.DeviceDetails.PartNumber;
                mFromInlineDevice.UpdateApplicationVersion = mMyVersion;
                // The connected product type enum is sent as its numeric value.
                mFromInlineDevice.InlineVersion = (ulong)mHascComm.ConnectedProductType;

                if (EnableProxy() == true)
                {
                    S_Header S_HeaderValue = new S_Header();
                    // The credentials header is set before every call because the same proxy is
                    // also used with a different header in SendProgrammedValuesToHyperbase.
                    S_HeaderValue.Username = "SERVICE_USERNAME";
                    S_HeaderValue.Password = "SERVICE_PASSWORD";
                    mUs.S_HeaderValue = S_HeaderValue;
                    // DoEvents calls around the blocking service call let the status label
                    // repaint; the call itself still blocks the UI for up to the proxy timeout.
                    Application.DoEvents();

                    mToInlineDevice = mUs.GetHascUpdateInformation(mFromInlineDevice);
                    Application.DoEvents();

                    lbRet = mToInlineDevice.Success;
                }
                else
                {
                    lbRet = false;
                }

                return lbRet;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error communicating with update server - HASC9001" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Enables or disables the four setup groups and both buttons together. It is used to lock
        /// the form during an update check.
        /// </summary>
        private void SetStatusControlsForUpdate(bool IsEnabled)
        {
            gbScaleModeSelect.Enabled = IsEnabled;
            gbVehicleConfigurationSelection.Enabled = IsEnabled;
            gbTireAndGearModeSelections.Enabled = IsEnabled;
            gbGpsModeSettings.Enabled = IsEnabled;

            btnProgramModule.Enabled = IsEnabled;
            btnExit.Enabled = IsEnabled;
        }

        /// <summary>
        /// Puts every input and display back to its startup state and disables programming. It also
        /// resets mMinRatio to the 0.50 default and clears mMaxRatio to 0, meaning no upper bound.
        /// </summary>
        private void InitControls()
        {
            rbScaleModeTireGear.Checked = true;
            rbGpsFirstTimeSetup.Checked = true;            

            chkGearsNonStock.Checked = false;
            chkTiresNonStock.Checked = false;

            txtOverallRatioFromDevice.Text = "";
            txtVehicleConfigurationFromDevice.Text = "";
            lblHardwareVersionFromDevice.Text = "NA";
            lblPartNumberFromDevice.Text = "Not Available";
            lblSerialNumberFromDevice.Text = "Not Available";
            lblSoftwareVersionFromDevice.Text = "NA";
            txtNewOverallRatio.Text = "";
            txtNewVehicleConfiguration.Text = "";
            
            txtOldGearRatio.Text = "";
            txtNewGearRatio.Text = "";

            txtOldTireAspectRatio.Text = "";
            txtOldTireDiameter.Text = "";
            txtOldTireWidth.Text = "";
            txtOldTireSizeInches.Text = "";
            txtNewTireAspectRatio.Text = "";
            txtNewTireDiameter.Text = "";
            txtNewTireWidth.Text = "";
            txtNewTireSizeInches.Text = "";

            txtSpeedometerSpeed.Text = "";
            txtGpsSpeed.Text = "";

            txtGpsAdjustedRatio.Text = "";
            txtGpsAdjustedNewOverallRatio.Text = "";
            txtGpsCurrentModuleRatio.Text = "";
            
            mConfigId = 0;
            mMaxRatio = 0;
            mMinRatio = 0.50f;

            mSuccessfulProgram = false;
            btnProgramModule.Enabled = false;
        }

        /// <summary>
        /// Clears only the values shown for the last connected module, leaving the user's tire,
        /// gear and GPS inputs in place.
        /// </summary>
        private void CleardModuleInformationControls()
        {
            txtOverallRatioFromDevice.Text = "";
            txtVehicleConfigurationFromDevice.Text = "";
            lblHardwareVersionFromDevice.Text = "NA";
            lblPartNumberFromDevice.Text = "Not Available";
            lblSerialNumberFromDevice.Text = "Not Available";
            lblSoftwareVersionFromDevice.Text = "NA";
        }

        /// <summary>
        /// Same reset as InitControls except that the module's part number, serial and version
        /// labels are kept.
        /// </summary>
        private void ClearTireGearAndGPSControls()
        {
            rbScaleModeTireGear.Checked = true;
            rbGpsFirstTimeSetup.Checked = true;

            chkGearsNonStock.Checked = false;
            chkTiresNonStock.Checked = false;

            txtOverallRatioFromDevice.Text = "";
            txtVehicleConfigurationFromDevice.Text = "";
            txtNewOverallRatio.Text = "";
            txtNewVehicleConfiguration.Text = "";

            txtOldGearRatio.Text = "";
            txtNewGearRatio.Text = "";

            txtOldTireAspectRatio.Text = "";
            txtOldTireDiameter.Text = "";
            txtOldTireWidth.Text = "";
            txtOldTireSizeInches.Text = "";
            txtNewTireAspectRatio.Text = "";
            txtNewTireDiameter.Text = "";
            txtNewTireWidth.Text = "";
            txtNewTireSizeInches.Text = "";

            txtSpeedometerSpeed.Text = "";
            txtGpsSpeed.Text = "";

            txtGpsAdjustedRatio.Text = "";
            txtGpsAdjustedNewOverallRatio.Text = "";
            txtGpsCurrentModuleRatio.Text = "";

            mConfigId = 0;
            mMaxRatio = 0;
            mMinRatio = 0.50f;

            mSuccessfulProgram = false;
            btnProgramModule.Enabled = false;
        }

        /// <summary>
        /// Matches enabling to the current choices: only one correction mode group is active, the
        /// tire and gear boxes follow their non-stock checkboxes, and the adjusted-values panel is
        /// visible only in fine-tune mode.
        /// </summary>
        private void SetControls()
        {
            // - Set correction enabled and visible
            gbGpsCorrectionAdjustedValues.Visible = rbGpsCorrectionMode.Checked;

            gbGpsModeSettings.Enabled = rbScaleModeGps.Checked;
            gbTireAndGearModeSelections.Enabled = rbScaleModeTireGear.Checked;
            gbTireValues.Enabled = chkTiresNonStock.Checked;
            gbGearValues.Enabled = chkGearsNonStock.Checked;
        }

        /// <summary>
        /// Shows the connected module's identity and, when the module holds programming data,
        /// reloads the saved tire, gear and GPS inputs and the vehicle selection. After a
        /// successful program, the read-back block has a nonzero configuration id, so the form is
        /// rebuilt from what the module now holds.
        /// </summary>
        private void SetControlsFromModuleData()
        {
            bool ValueMatch = false;

            try
            {
                lblPartNumberFromDevice.Text = mHascComm.DeviceDetails.PartNumber;
                mLastConnectedPn = mHascComm.DeviceDetails.PartNumber;

                // A serial number of "" or "0" is shown as "N/A", and that placeholder is also
                // what LastConnectSerialNumber returns.
                if ((mHascComm.DeviceDetails.SerialNumber == "") || (mHascComm.DeviceDetails.SerialNumber == "0"))
                {
                    lblSerialNumberFromDevice.Text = "N/A";
                }
                else
                {
                    lblSerialNumberFromDevice.Text =  mHascComm.DeviceDetails.SerialNumber;
                }

                mLastConnectedSn = lblSerialNumberFromDevice.Text;
                lblSoftwareVersionFromDevice.Text = mHascComm.DeviceDetails.Software.FullVersionFromString;
                lblHardwareVersionFromDevice.Text = mHascComm.DeviceDetails.Hardware.HardwareVersion;

                // ValueMatch ends up true only when the clear option is off, the form already
                // holds a selection (mConfigId nonzero), and the module reports configuration id
                // 0. In that case the user's current inputs are kept for the newly attached module
                // instead of being cleared.
                if (chkClearScaleSettingsAfterProgram.Checked || (mConfigId == 0))
                {
                    ValueMatch = false;
                }
                else
                {
                    if (mMasterParmReadFromDevice.ProgrammedValues.ConfigurationId == 0)
                    {
                        // mConfigId is nonzero on this branch, so this always sets ValueMatch to
                        // true.
                        if (mConfigId == 0) ValueMatch = false;
                        else ValueMatch = true;
                    }
                    else
                    {
                        ValueMatch = false;
                    }
                }

                if (!ValueMatch)
                {
                    ClearTireGearAndGPSControls();

                    // A stored scaler below the minimum ratio (0.50 unless a vehicle row set
                    // another) is replaced by 1 before it is shown, so an unset module reads as
                    // 1.000.
                    if (mHascComm.DeviceDetails.ProgrammedScaler < mMinRatio)
                    {
                        mHascComm.DeviceDetails.ProgrammedScaler = 1;
                    }
                    // Programmed module: show its factor and name, reselect its vehicle in the
                    // combos, and refill every input from the saved values.
                    if (mMasterParmReadFromDevice.ProgrammedValues.HasValidProgrammingData)
                    {
                        txtOverallRatioFromDevice.Text = mHascComm.DeviceDetails.ProgrammedScaler.ToString("0.000");

                        // - New logic - if no ratio then its not programmed and always use first time setup otherwise allow selection of first time or correction
                        if (txtOverallRatioFromDevice.Text == "")
                        {
                            rbGpsCorrectionMode.Checked = false;
                            rbGpsCorrectionMode.Enabled = false;
                            rbGpsFirstTimeSetup.Checked = true;
                        }
                        else if ((Convert.ToSingle(txtOverallRatioFromDevice.Text) == 1.0) || (Convert.ToSingle(txtOverallRatioFromDevice.Text) == 0.0))
                        {
                            rbGpsCorrectionMode.Checked = false;
                            rbGpsCorrectionMode.Enabled = false;
                            rbGpsFirstTimeSetup.Checked = true;
                        }
                        else
                        {
                            // Otherwise the saved GPS sub-mode is restored and fine-tune becomes
                            // selectable.
                            rbGpsCorrectionMode.Checked = mMasterParmReadFromDevice.ProgrammedValues.GpsMode_FineTune;
                            rbGpsFirstTimeSetup.Checked = mMasterParmReadFromDevice.ProgrammedValues.GpsMode_FirstTimeSetupEnabled;
                            rbGpsCorrectionMode.Enabled = true;
                        }

                        txtVehicleConfigurationFromDevice.Text = mHascComm.DeviceDetails.ProgrammedConfigurationName;

                        UsbSerialLib.AnalogSpeedometerDeviceComm.TireAndGearInfo PVal = mMasterParmReadFromDevice.ProgrammedValues;
                        mConfigId = PVal.ConfigurationId;

                        // Reselecting year, make and model also fires the model handler, which
                        // reloads mConfigId, the ratio limits and the database parameter image.
                        if (mConfigId != 0) GetYMMFromConfigID(mConfigId);
                        else
                        {
                            // Index 0 is the unselected entry of the years table.
                            cmbYears.SelectedIndex = 0;
                        }

                        // Setting these controls fires their change handlers, which recalculate
                        // the ratio with partly filled inputs; the calls at the end of this branch
                        // run the calculation once more with everything in place.
                        chkGearsNonStock.Checked = PVal.GearsAreNonStock;
                        chkTiresNonStock.Checked = PVal.TiresAreNonStock;
                        rbScaleModeTireGear.Checked = PVal.TireGearModeEnabled;
                        rbScaleModeGps.Checked = PVal.GpsModeEnabled;
                        rbGpsCorrectionMode.Checked = PVal.GpsMode_FineTune;
                        rbGpsFirstTimeSetup.Checked = PVal.GpsMode_FirstTimeSetupEnabled;

                        txtOldTireSizeInches.Text = PVal.OldTireSizeInchesStr;
                        txtNewTireSizeInches.Text = PVal.NewTireSizeInchesStr;

                        txtOldTireWidth.Text = PVal.OldTireSizeHeightorWidthStr;
                        txtOldTireAspectRatio.Text = PVal.OldTireSizeAspectRatioStr;
                        txtOldTireDiameter.Text = PVal.OldTireSizeDiameterStr;
                        txtNewTireWidth.Text = PVal.NewTireSizeHeightorWidthStr;
                        txtNewTireAspectRatio.Text = PVal.NewTireSizeAspectRatioStr;
                        txtNewTireDiameter.Text = PVal.NewTireSizeDiameterStr;

                        txtOldGearRatio.Text = PVal.OldGearRatioStr;
                        txtNewGearRatio.Text = PVal.NewGearRatioStr;

                        // Saved speeds are restored only in first-time setup; in fine-tune the
                        // speeds are measured again against the current factor.
                        if ((PVal.GpsSpeed > 0) && (rbGpsFirstTimeSetup.Checked))
                        {
                            txtGpsSpeed.Text = PVal.GpsSpeedStr;
                        }

                        if ((PVal.SpeedometerSpeed > 0) && (rbGpsFirstTimeSetup.Checked))
                        {
                            txtSpeedometerSpeed.Text = PVal.SpeedometerSpeedStr;
                        }

                        // The saved overall ratio is shown first, then CalculateNewOverallRatio
                        // overwrites it with a value recomputed from the restored inputs.
                        txtNewOverallRatio.Text = PVal.OverallRatioStr;

                        SetControls();
                        CalculateNewOverallRatio();
                        ValidateForProgrammingModule();
                    }
                    else
                    {
                        // - Reset config it
                        mConfigId = 0;

                        if (mHascComm.DeviceDetails.MasterParamFile.IsValid)
                        {
                            txtVehicleConfigurationFromDevice.Text = mHascComm.DeviceDetails.MasterParamFile.Name;
                            // ScaleFactor is stored in thousandths, so 1091 is shown as 1.091.
                            txtOverallRatioFromDevice.Text = ((float)mHascComm.DeviceDetails.MasterParamFile.ScaleFactor / 1000).ToString("0.000");
                        }
                        else
                        {
                            txtVehicleConfigurationFromDevice.Text = "Module has not been programmed with a configuration";
                            txtOverallRatioFromDevice.Text = "1.000";
                        }

                        cmbYears.SelectedIndex = 0;
                        chkGearsNonStock.Checked = false;
                        chkTiresNonStock.Checked = false;
                        rbScaleModeTireGear.Checked = true;
                        rbScaleModeGps.Checked = false;
                        
                        rbGpsCorrectionMode.Checked = false;
                        rbGpsCorrectionMode.Enabled = false;
                        rbGpsFirstTimeSetup.Checked = true;

                        SetControls();
                        CalculateNewOverallRatio();
                        ValidateForProgrammingModule();
                    }
                }
                else
                {
                    // Kept inputs: only the combos are resynced to mConfigId and the button state
                    // is rechecked against the new module.
                    if (mConfigId != 0) GetYMMFromConfigID(mConfigId);
                    else
                    {
                        cmbYears.SelectedIndex = 0;
                    }

                    SetControls();
                    CalculateNewOverallRatio();
                    ValidateForProgrammingModule();
                }
                
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I016 - " + ex.Message);
            }
        }

        /// <summary>
        /// Merges the form's choices into the parameter image already loaded for the selected
        /// vehicle. It replaces the programmed values block, the scale factor and the name, and
        /// keeps the rest of the database image as it is. A failure closes the form.
        /// </summary>
        private void BuildMasterParmFromSelections()
        {
            try
            {
                mMasterParmReadFromFile.ProgrammedValues = new AnalogSpeedometerDeviceComm.TireAndGearInfo();
                // With no vehicle selected, the configuration id stays at the new block's default.
                if (mConfigId != 0)
                {
                    mMasterParmReadFromFile.ProgrammedValues.ConfigurationId = mConfigId;
                }

                // Fixed value written into every programmed block.
                mMasterParmReadFromFile.ProgrammedValues.Signature = 44973;
                if (rbScaleModeTireGear.Checked)
                {
                    mMasterParmReadFromFile.ProgrammedValues.ScaleMode = AnalogSpeedometerDeviceComm.TireAndGearInfo.ScaleModes.Vehicle;
                }
                else
                {
                    mMasterParmReadFromFile.ProgrammedValues.ScaleMode = AnalogSpeedometerDeviceComm.TireAndGearInfo.ScaleModes.Gps;
                }
                mMasterParmReadFromFile.ProgrammedValues.TiresAreNonStock = chkTiresNonStock.Checked;
                mMasterParmReadFromFile.ProgrammedValues.GearsAreNonStock = chkGearsNonStock.Checked;

                mMasterParmReadFromFile.ProgrammedValues.OldTireSizeInchesStr = txtOldTireSizeInches.Text;
                mMasterParmReadFromFile.ProgrammedValues.NewTireSizeInchesStr = txtNewTireSizeInches.Text;
                mMasterParmReadFromFile.ProgrammedValues.OldTireSizeHeightorWidthStr = txtOldTireWidth.Text;
                mMasterParmReadFromFile.ProgrammedValues.OldTireSizeAspectRatioStr = txtOldTireAspectRatio.Text;
                mMasterParmReadFromFile.ProgrammedValues.OldTireSizeDiameterStr = txtOldTireDiameter.Text;

                mMasterParmReadFromFile.ProgrammedValues.NewTireSizeHeightorWidthStr = txtNewTireWidth.Text;
                mMasterParmReadFromFile.ProgrammedValues.NewTireSizeAspectRatioStr = txtNewTireAspectRatio.Text;
                mMasterParmReadFromFile.ProgrammedValues.NewTireSizeDiameterStr = txtNewTireDiameter.Text;
                mMasterParmReadFromFile.ProgrammedValues.OldGearRatioStr = txtOldGearRatio.Text;
                mMasterParmReadFromFile.ProgrammedValues.NewGearRatioStr = txtNewGearRatio.Text;
                mMasterParmReadFromFile.ProgrammedValues.SpeedometerSpeedStr = txtSpeedometerSpeed.Text;
                mMasterParmReadFromFile.ProgrammedValues.GpsSpeedStr = txtGpsSpeed.Text;

                // - Set correction factor 
                if (rbGpsFirstTimeSetup.Checked)
                {
                    mMasterParmReadFromFile.ProgrammedValues.GpsMode = AnalogSpeedometerDeviceComm.TireAndGearInfo.GPSModes.FirstTimeSetup;
                }
                else
                {
                    mMasterParmReadFromFile.ProgrammedValues.GpsMode = AnalogSpeedometerDeviceComm.TireAndGearInfo.GPSModes.FineTune;
                }

                // The ratio is stored as an unsigned integer in thousandths: "1.091" becomes 1091.
                // With an empty box, both OverallRatio and ScaleFactor keep their current values.
                if (txtNewOverallRatio.Text != "")
                {
                    float OverallRatio = Convert.ToSingle(txtNewOverallRatio.Text);

                    mMasterParmReadFromFile.ProgrammedValues.OverallRatio = (uint)(OverallRatio * 1000);
                    mMasterParmReadFromFile.ScaleFactor = (uint)(OverallRatio * 1000);
                }

                // The vehicle name is built from the combo texts, without the "w/ACC" shortening
                // used for txtNewVehicleConfiguration.
                string Name = cmbYears.Text + " " + cmbMakes.Text + " " + cmbModels.Text;
                mMasterParmReadFromFile.Name = Name;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "An error occurred trying to build a configuration file to be programmed into the module.\r\n\r\nThe configuration software will now close.\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n\r\n", "Could Not Connect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                this.Close();
            }
        }

        /// <summary>
        /// Used when the user switches to entering the old tire height in inches; clearing each box
        /// fires its TextChanged handler.
        /// </summary>
        private void ClearOldTireMetric()
        {
            txtOldTireAspectRatio.Text = "";
            txtOldTireDiameter.Text = "";
            txtOldTireWidth.Text = "";
        }

        private void ClearNewTireMetric()
        {
            txtNewTireAspectRatio.Text = "";
            txtNewTireDiameter.Text = "";
            txtNewTireWidth.Text = "";
        }

        /// <summary>
        /// Fetches the lookup tables and binds the three cascading combos. Makes and models start
        /// disabled until a year is chosen. The selection handlers are attached after DataSource is
        /// set, so the binding itself does not trigger make or model filtering.
        /// </summary>
        private int LoadAllTables()
        {
            int RetVal = -1;
            try
            {
                if (EnableProxy() == true)      // If successfull load directly into dataset
                {
                    S_Header S_HeaderValue = new S_Header();
                    S_HeaderValue.Username = "SERVICE_USERNAME";
                    S_HeaderValue.Password = "SERVICE_PASSWORD";
                    mUs.S_HeaderValue = S_HeaderValue;
                    Application.DoEvents();

                    mIscTables = mUs.GetHascTables(true); // true for model only filter enabled
                    Application.DoEvents();
                    if (mIscTables.Tables.Count > 0)
                    {
                        // If the dataset has no Years table, the combos are left unbound and no
                        // selection events are hooked.
                        if (mIscTables.Tables["Years"] != null)
                        {
                            cmbYears.DataSource = mIscTables.Tables["Years"];
                            cmbYears.DisplayMember = "Year";
                            cmbYears.ValueMember = "Isc_YearId";
                            cmbYears.SelectedIndexChanged += new EventHandler(cmbYears_SelectedIndexChanged);

                            mMakesDv = new DataView(mIscTables.Tables["MAKES"]);
                            cmbMakes.DataSource = mMakesDv;
                            cmbMakes.DisplayMember = "Make";
                            cmbMakes.ValueMember = "Isc_MakeId";
                            cmbMakes.Enabled = false;
                            cmbMakes.SelectedIndexChanged += new EventHandler(cmbMakes_SelectedIndexChanged);

                            mModelsDv = new DataView(mIscTables.Tables["MODELS"]);
                            cmbModels.DataSource = mModelsDv;
                            cmbModels.DisplayMember = "Model";
                            cmbModels.ValueMember = "Isc_ModelId";
                            cmbModels.Enabled = false;
                            cmbModels.SelectedIndexChanged += new EventHandler(cmbModels_SelectedIndexChanged);
                        }
                    }
                    else
                    {
                        RetVal = -1;
                    }
                }
                else
                {
                    DisplayErrorMsg("Error I003 ");
                    RetVal = -1;
                }
                return RetVal;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I002 " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Filters the makes view to the chosen year and selects its first row. The "Isc_MakeId =
        /// 0" term keeps the id-0 row in the list, so index 0 remains the entry that the
        /// SelectedIndex &gt; 0 checks treat as no choice. Setting SelectedIndex fires the makes
        /// handler, which cascades into model filtering.
        /// </summary>
        private int LoadMakesByYear()
        {
            int RetVal = -1;
            int i = 0;

            try
            {
                // Index 0 is the years placeholder; choosing it resets and disables the make list.
                if (cmbYears.SelectedIndex > 0)
                {
                    i = (int)cmbYears.SelectedValue;

                    mMakesDv.RowFilter = "Isc_YearId = '" + i.ToString() + "' OR Isc_MakeId = 0";
                    Application.DoEvents();

                    if (mMakesDv.Count > 0)
                    {
                        cmbMakes.Enabled = true;
                        cmbMakes.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbMakes.Enabled = false;
                    }
                }
                else
                {
                    cmbMakes.SelectedIndex = 0;
                    cmbMakes.Enabled = false;
                }

                return RetVal;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I004 " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Same cascade one level down: models are filtered by both year and make, and the id-0 row
        /// is kept as the unselected entry.
        /// </summary>
        private int LoadModelsByMake()
        {
            int RetVal = -1;
            int i = 0;
            int j = 0;

            try
            {
                if ((cmbYears.SelectedIndex > 0) && (cmbMakes.SelectedIndex > 0))
                {
                    j = (int)cmbYears.SelectedValue;
                    i = (int)cmbMakes.SelectedValue;

                    mModelsDv.RowFilter = "(Isc_YearId = '" + j.ToString() + "' AND Isc_MakeId = '" + i.ToString() + "') OR Isc_ModelId = 0";
                    Application.DoEvents();

                    if (mModelsDv.Count > 0)
                    {
                        cmbModels.Enabled = true;
                        cmbModels.SelectedIndex = 0;
                    }
                    else
                    {
                        cmbModels.Enabled = false;
                    }
                }
                else
                {
                    cmbModels.SelectedIndex = 0;
                    cmbModels.Enabled = false;
                }

                return RetVal;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I005 " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Once year, make and model are all chosen, looks up the configuration row, takes its id
        /// and ratio limits, and loads the parameter image for it. The image must be exactly 448
        /// bytes and pass IscComm.ValidateMasterParameterFile. Each failure shows an error and
        /// closes the form. An incomplete selection clears the id, the limits and the image.
        /// </summary>
        private void GetSelectedConfigFileName()
        {
            int EpramFileId = 0;
            int ModelId = 0;
            int YearId = 0;

            // Cleared first so that a failed lookup leaves no configuration selected.
            mConfigId = 0;
            DataRow[] SelectedConfigFiles, SelectedEfs;
            byte[] Efimage = new byte[0];

            int tmpVal = 0;

            try
            {
                if ((cmbYears.SelectedIndex > 0) && (cmbMakes.SelectedIndex > 0) && (cmbModels.SelectedIndex > 0))
                {
                    YearId = (int)cmbYears.SelectedValue;
                    ModelId = (int)cmbModels.SelectedValue;

                    SelectedConfigFiles = mIscTables.Tables["YearsToModelsToEparamFiles"].Select("Isc_YearId = '" + YearId.ToString() + "' AND Isc_ModelId = '" + ModelId.ToString() + "'");
                    if ((SelectedConfigFiles == null) || (SelectedConfigFiles.Length < 1))
                    {
                        DisplayErrorMsg("Error I007 - y=" + YearId.ToString() + " md=" + ModelId.ToString());
                    }
                    else
                    {
                        // When several rows match the year and model, only the first is used.
                        EpramFileId = (int)SelectedConfigFiles[0]["Isc_EparamFileId"];
                        mConfigId = (uint)(int)SelectedConfigFiles[0]["Isc_YearsToModelsToEparamFileId"];

                        // Limits are stored in thousandths: 850 becomes 0.85 and 1200 becomes 1.2.
                        tmpVal = (int)SelectedConfigFiles[0]["Isc_MinRatio"];
                        mMinRatio = tmpVal / 1000f;
                        tmpVal = (int)SelectedConfigFiles[0]["Isc_MaxRatio"];
                        mMaxRatio = tmpVal / 1000f;

                        SelectedEfs = mIscTables.Tables["EparamFiles"].Select("Isc_EparamFileId = '" + EpramFileId.ToString() + "'");

                        string tmpYmmStr = cmbYears.Text + " " + cmbMakes.Text + " " + cmbModels.Text;
                        // Only this displayed name is shortened; the name written to the module is
                        // built again in BuildMasterParmFromSelections.
                        txtNewVehicleConfiguration.Text = tmpYmmStr.Replace("with Adaptive Cruise", "w/ACC");

                        // Copies the image out of the DataRow, so later edits to the parameter
                        // block don't touch the cached table.
                        Efimage = new byte[((byte[])SelectedEfs[0]["EpramFileImage"]).Length];
                        Array.Copy((byte[])SelectedEfs[0]["EpramFileImage"], Efimage, ((byte[])SelectedEfs[0]["EpramFileImage"]).Length);

                        if (Efimage.Length != 448)
                        {
                            DisplayErrorMsg("Error I008 Invalid parameter file size- sz=" + Efimage.Length.ToString());
                        }
                        else
                        {
                            if (IscComm.ValidateMasterParameterFile(Efimage, true) == true)
                            {
                                mMasterParmReadFromFile = new AnalogSpeedometerDeviceComm.MasterParm(Efimage, true);
                                if (mMasterParmReadFromFile.IsValid == false)
                                {
                                    DisplayErrorMsg("Error I011 Invalid parameter file from database for - y=" + YearId.ToString() + " md=" + ModelId.ToString() + " - mn=0X" + Efimage[0].ToString("X1") + Efimage[1].ToString("X1") + Efimage[2].ToString("X1") + Efimage[3].ToString("X1"));
                                }
                            }
                            else
                            {
                                DisplayErrorMsg("Error I019 - Parameter file read from database has an invalid checksum.");
                            }
                        }
                    }
                }
                else
                {
                    mMasterParmReadFromFile = new AnalogSpeedometerDeviceComm.MasterParm();
                    mConfigId = 0;
                    mMaxRatio = 0;
                    mMinRatio = 0;
                }
                
                // Rechecked here because a new selection changes mConfigId and mMinRatio, which
                // both gate the Program button.
                ValidateForProgrammingModule();
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I006 " + ex.Message);
            }
        }
        
        /// <summary>
        /// Reverse lookup from a stored configuration id to year, make and model. The year comes
        /// first because each selection refilters the next combo, and make and model can only be
        /// selected after their lists are filtered. Setting the model fires
        /// GetSelectedConfigFileName through the combo handler. A missing row shows an error and
        /// closes the form.
        /// </summary>
        private void GetYMMFromConfigID(uint ConfigId)
        {
            DataRow[] ConfigFiles,ModelFiles;
            int YearId = 0;
            int ModelId = 0;
            int MakeId = 0;

            ConfigFiles = mIscTables.Tables["YearsToModelsToEparamFiles"].Select("Isc_YearsToModelsToEparamFileId = '" + ConfigId.ToString() + "'");
            if (ConfigFiles != null && ConfigFiles.Length != 0)
            {
                YearId = (int)ConfigFiles[0]["Isc_YearId"];
                ModelId = (int)ConfigFiles[0]["Isc_ModelId"];

                ModelFiles = mIscTables.Tables["MODELS"].Select("Isc_YearId = '" + YearId.ToString() + "' AND Isc_ModelId = '" + ModelId.ToString() + "'");
                if (ModelFiles != null && ModelFiles.Length != 0)
                {
                    MakeId = (int)ModelFiles[0]["Isc_MakeId"];

                    // A zero year, model or make id matches a placeholder row, so the combos are
                    // left as they are.
                    if ((YearId > 0) && (ModelId > 0) && (MakeId > 0))
                    {
                        cmbYears.SelectedValue = YearId;
                        LoadMakesByYear();

                        cmbMakes.SelectedValue = MakeId;
                        LoadModelsByMake();

                        cmbModels.SelectedValue = ModelId;
                    }
                }
                else    // Error
                {
                    DisplayErrorMsg("Error I008 - GetYMMFromConfigID");
                }
            }
            else    // Error
            {
                DisplayErrorMsg("Error I007 - GetYMMFromConfigID");
            }
        }

        /// <summary>
        /// Computes the factor written to the module and shows it with three decimals. Tire and
        /// gear mode multiplies the gear factor (old/new) by the tire factor (new/old inches). GPS
        /// first-time setup uses GPS speed over speedometer speed. Fine-tune adds that quotient
        /// minus 1 to the current module factor. Missing inputs leave a factor at 1. A conversion
        /// error, for example an empty current ratio in fine-tune mode, closes the form.
        /// </summary>
        private void CalculateNewOverallRatio()
        {
            float NewTireSizeInches = 1;
            float NewGearRatio = 1;
            float ScaleModeValue = 1;

            try
            {
                if (rbScaleModeTireGear.Checked)
                {
                    if (chkGearsNonStock.Checked)
                    {
                        if (txtOldGearRatio.Text.Length > 0 && txtNewGearRatio.Text.Length > 0)
                        {
                            // Example: old 3.73 and new 4.10 give 0.910, because a numerically
                            // higher ratio slows the speedometer reading relative to the input.
                            NewGearRatio = (Convert.ToSingle(txtOldGearRatio.Text) / (Convert.ToSingle(txtNewGearRatio.Text)));
                        }
                        else
                        {
                            //Incomplete	
                        }
                    }

                    if (chkTiresNonStock.Checked && (txtOldTireSizeInches.Text.Length > 0 && txtNewTireSizeInches.Text.Length > 0))
                    {
                        // Example: new 31.61 over old 29.00 inches gives 1.090; multiplied by a
                        // gear factor of 0.910 this shows 0.992.
                        NewTireSizeInches = (Convert.ToSingle(txtNewTireSizeInches.Text) / Convert.ToSingle(txtOldTireSizeInches.Text));
                    }

                    ScaleModeValue = (NewTireSizeInches * NewGearRatio);
                }
                else
                {
                    if ((txtSpeedometerSpeed.Text.Length > 0 && txtGpsSpeed.Text.Length > 0))
                    {
                        // - If this is the first time set then just calculate
                        if (rbGpsFirstTimeSetup.Checked)
                        {
                            // Example: GPS 60 and speedometer 55 give 1.091.
                            ScaleModeValue = Convert.ToSingle(txtGpsSpeed.Text) / Convert.ToSingle(txtSpeedometerSpeed.Text);
                        }
                        else
                        {
                            // Example: current 1.050, GPS 60 and speedometer 62 give 1.050 +
                            // (0.968 - 1) = 1.018; the adjusted ratio box shows 0.968.
                            ScaleModeValue = Convert.ToSingle(txtGpsCurrentModuleRatio.Text) + (Convert.ToSingle(txtGpsSpeed.Text) / Convert.ToSingle(txtSpeedometerSpeed.Text) - (float)1.00);
                            txtGpsAdjustedNewOverallRatio.Text = ScaleModeValue.ToString("0.000");
                            txtGpsAdjustedRatio.Text = (Convert.ToSingle(txtGpsSpeed.Text) / Convert.ToSingle(txtSpeedometerSpeed.Text)).ToString("0.000");
                        }
                    }
                    else
                    {
                        ScaleModeValue = 1;
                    }
                }

                // Exactly 1.0 and any other value go through the same three-decimal format.
                if (ScaleModeValue == 1.0f)
                {
                    txtNewOverallRatio.Text = "1.000";
                }
                else
                {
                    txtNewOverallRatio.Text = ScaleModeValue.ToString("0.000");
                }
                mNewOverallRatio = ScaleModeValue;

                ValidateForProgrammingModule();
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I009 - " + ex.Message);
            }
        }

        /// <summary>
        /// Fills the new tire height in inches from the three metric boxes once all are filled. A
        /// width below 100 is taken as the height in inches as it stands, so 33 gives 33.00. If
        /// only some boxes are filled, the inches box is emptied. Writing the inches box fires its
        /// own TextChanged handler, which recalculates the ratio.
        /// </summary>
        private void CalculateNewTireSizeFromMetric()
        {
            float TireSize = 0;

            try
            {
                if ((txtNewTireAspectRatio.Text.Length > 0 && txtNewTireDiameter.Text.Length > 0 && txtNewTireWidth.Text.Length > 0))
                {
                    float ThsTireWidth = Convert.ToSingle(txtNewTireWidth.Text);
                    if (ThsTireWidth < 100)
                    {
                        TireSize = ThsTireWidth;
                    }
                    else
                    {
                        TireSize = ConvertMetricToInches(Convert.ToSingle(txtNewTireWidth.Text), Convert.ToSingle(txtNewTireAspectRatio.Text), Convert.ToSingle(txtNewTireDiameter.Text));
                    }

                    if (TireSize > 0)
                    {
                        txtNewTireSizeInches.Text = TireSize.ToString("0.00");
                    }
                }
                else
                {
                    if ((txtNewTireAspectRatio.Text.Length > 0 || txtNewTireDiameter.Text.Length > 0 || txtNewTireWidth.Text.Length > 0))
                    {
                        txtNewTireSizeInches.Text = "";
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I010 - " + ex.Message);
            }
        }

        /// <summary>
        /// Same derivation as CalculateNewTireSizeFromMetric, for the old tire boxes.
        /// </summary>
        private void CalculateOldTireSizeFromMetric()
        {
            float TireSize = 0;

            try
            {
                if ((txtOldTireAspectRatio.Text.Length > 0 && txtOldTireDiameter.Text.Length > 0 && txtOldTireWidth.Text.Length > 0))
                {
                    float ThsTireWidth = Convert.ToSingle(txtOldTireWidth.Text);
                    if (ThsTireWidth < 100)
                    {
                        TireSize = ThsTireWidth;
                    }
                    else
                    {
                        TireSize = ConvertMetricToInches(Convert.ToSingle(txtOldTireWidth.Text), Convert.ToSingle(txtOldTireAspectRatio.Text), Convert.ToSingle(txtOldTireDiameter.Text));
                    }

                    if (TireSize > 0)
                    {
                        txtOldTireSizeInches.Text = TireSize.ToString("0.00");
                    }
                }
                else
                {
                    if ((txtOldTireAspectRatio.Text.Length > 0 || txtOldTireDiameter.Text.Length > 0 || txtOldTireWidth.Text.Length > 0))
                    {
                        txtOldTireSizeInches.Text = "";
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I011 - " + ex.Message);
            }
        }

        /// <summary>
        /// Height is two sidewalls plus the rim diameter. Each sidewall is width times aspect
        /// percent, converted from millimetres. Example: 265, 70, 17 gives 265 * 70 / 2540 = 7.303,
        /// times 2 is 14.606, plus 17 gives 31.61 inches.
        /// </summary>
        private float ConvertMetricToInches(float Width, float AspectRatio, float Diameter)
        {
            float TireSizeInInches = 0;
            float tmpVal = 0;

            try
            {
                tmpVal  = ((Width * AspectRatio) / 2540) * 2;
                TireSizeInInches = tmpVal + Diameter;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I013 - " + ex.Message);
            }

            return TireSizeInInches;
        }

        /// <summary>
        /// Reconnects without refilling the form, checks the ratio against the vehicle's limits,
        /// builds and writes the parameter block, then reads it back and reports it to the service.
        /// The finally block always releases the module. The return value is the write result, and
        /// false on a limit rejection.
        /// </summary>
        private bool ProgramModule()
        {
            bool lbRet = false;

            btnExit.Enabled = false;

            mSuccessfulProgram = false;

            try
            {
                if (ConnectToModule(false))
                {
                    lblStatus.Text = "Programming Module\r\nDo not disconnect from PC";
                    float minR = mMinRatio;

                    // - Validate overall selected ratio
                    float tmpRatio = Convert.ToSingle(txtNewOverallRatio.Text);
                    // A limit of 0 disables that check. Example: a minimum of 0.85 with a ratio of
                    // 0.80 stops here, before anything is written.
                    if (minR > 0 && (tmpRatio < minR))
                    {
                        MessageBox.Show(this, "The Minimum Overall Ratio for this application must be equal or greater than " + minR.ToString("0.00") + ".\r\nThe Selected Overall Ratio is " + tmpRatio.ToString("0.00") + ".\r\nPlease adjust settings accordingly.", "Overall Ratio Set Too Low", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else if (mMaxRatio > 0 && (tmpRatio > mMaxRatio))
                    {
                        MessageBox.Show(this, "The Maximum Overall Ratio for this application must be equal or less than " + mMaxRatio.ToString("0.00") + ".\r\nThe Selected Overall Ratio is " + tmpRatio.ToString("0.00") + ".\r\nPlease adjust settings accordingly.", "Overall Ratio Set Too High", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else
                    {
                        BuildMasterParmFromSelections();

                        mSuccessfulProgram = mHascComm.WriteMasterParameterToModule(mMasterParmReadFromFile);
                        lbRet = mSuccessfulProgram;

                        if (mSuccessfulProgram)
                        {
                            lblStatus.Text = "Module was successfully programmed!\r\nIt is safe to disconnect the module from the PC";

                            // Reading back refreshes DeviceDetails, so SetControlsFromModuleData
                            // shows what the module actually stored rather than what the form
                            // sent.
                            mHascComm.ReadMasterParm(ref mHascComm.DeviceDetails.MasterParamFile);
                            mMasterParmReadFromDevice = mHascComm.DeviceDetails.MasterParamFile;

                            // The report comes before the form refresh, because
                            // SetControlsFromModuleData may clear the inputs the report reads
                            // from.
                            SendProgrammedValuesToHyperbase();
                            SetControlsFromModuleData();
                        }
                        else
                        {
                            lblStatus.Text = "Error programming module";
                            MessageBox.Show(this, "An error occurred while programming the inline module.\r\nThe module Was Not programmed.\r\nPlease try again.\r\n\r\nIf this problem continues, contact Tech Support.", "Program Failed", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }     

                    btnExit.Enabled = true;
                }
                else
                {
                    MessageBox.Show(this, "The configuration software could not connect to the inline module.\r\n\r\nThe configuration software will now close.\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n\r\n", "Could Not Connect", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I013 - " + ex.Message);
            }
            finally
            {
                DisconnectFromDevice();
            }

            return lbRet;
        }

        /// <summary>
        /// Sends the programmed selections, keyed by the module's serial number, to the service.
        /// Fields that don't apply to the chosen scale mode are sent as "N/A". Any exception is
        /// swallowed, so a reporting failure never changes the programming result shown to the
        /// user.
        /// </summary>
        private void SendProgrammedValuesToHyperbase()
        {
            TunerUpdate1.ISC_SerialNumbersToProgrammedInfo isi = new TunerUpdate1.ISC_SerialNumbersToProgrammedInfo();
            try
            {
                isi.Isc_YearsToModelsToEparamFileId = (int)mMasterParmReadFromFile.ProgrammedValues.ConfigurationId;
                isi.Name = txtNewVehicleConfiguration.Text;
                isi.ProgrammedSuccessfully = mSuccessfulProgram.ToString();
                isi.ScaleMode = mMasterParmReadFromFile.ProgrammedValues.ScaleMode.ToString();
                // The serial number goes as a separate argument to the insert call; this record id
                // is left at 0.
                isi.SerialNumberId = 0;
                isi.NewOverallScaleFactor = mMasterParmReadFromFile.ProgrammedValues.OverallRatioStr;

                if (mMasterParmReadFromFile.ProgrammedValues.ScaleMode == AnalogSpeedometerDeviceComm.TireAndGearInfo.ScaleModes.Vehicle)
                {
                    // - GPS fields
                    isi.GPSMode = "N/A";
                    isi.GPSSpeedEntered = "N/A";
                    isi.SpeedometerSpeedEntered = "N/A";

                    isi.GPSMode = "N/A";

                    // - Vehicle fields
                    isi.TireAreNotStock = mMasterParmReadFromFile.ProgrammedValues.TiresAreNonStock.ToString();
                    isi.GearsAreNotStock = mMasterParmReadFromFile.ProgrammedValues.GearsAreNonStock.ToString();

                    // Tire fields are sent only when the tires were marked non-stock; the gear
                    // fields below follow the same rule.
                    if (mMasterParmReadFromFile.ProgrammedValues.TiresAreNonStock == true)
                    {
                        isi.NewTireSizeAspectRatio = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeAspectRatioStr;
                        isi.NewTireSizeDiamater = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeDiameterStr;
                        isi.NewTireSizeInches = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeInchesStr;
                        isi.NewTireSizeWidthOrHeigth = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeHeightorWidthStr;
                        isi.OldTireSizeAspectRatio = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeAspectRatioStr;
                        isi.OldTireSizeDiamater = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeDiameterStr;
                        isi.OldTireSizeInches = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeInchesStr;
                        isi.OldTireSizeWidthOrHeigth = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeHeightorWidthStr;
                    }
                    else
                    {
                        isi.NewTireSizeAspectRatio = "N/A";
                        isi.NewTireSizeDiamater = "N/A";
                        isi.NewTireSizeInches = "N/A";
                        isi.NewTireSizeWidthOrHeigth = "N/A";
                        isi.OldTireSizeAspectRatio = "N/A";
                        isi.OldTireSizeDiamater = "N/A";
                        isi.OldTireSizeInches = "N/A";
                        isi.OldTireSizeWidthOrHeigth = "N/A";
                    }

                    if (mMasterParmReadFromFile.ProgrammedValues.GearsAreNonStock == true)
                    {
                        isi.OldGearRatio = mMasterParmReadFromFile.ProgrammedValues.OldGearRatioStr;
                        isi.NewGearRatio = mMasterParmReadFromFile.ProgrammedValues.NewGearRatioStr;
                    }
                    else
                    {
                        isi.OldGearRatio = "N/A";
                        isi.NewGearRatio = "N/A";
                    }
                }
                else
                {
                    // - GPS fields
                    isi.TireAreNotStock = "N/A";
                    isi.GearsAreNotStock = "N/A";
                    isi.OldGearRatio = "N/A";
                    isi.NewGearRatio = "N/A";
                    isi.NewTireSizeAspectRatio = "N/A";
                    isi.NewTireSizeDiamater = "N/A";
                    isi.NewTireSizeInches = "N/A";
                    isi.NewTireSizeWidthOrHeigth = "N/A";
                    isi.OldTireSizeAspectRatio = "N/A";
                    isi.OldTireSizeDiamater = "N/A";
                    isi.OldTireSizeInches = "N/A";
                    isi.OldTireSizeWidthOrHeigth = "N/A";

                    // - GPS fields
                    isi.GPSSpeedEntered = mMasterParmReadFromFile.ProgrammedValues.GpsSpeedStr;
                    isi.SpeedometerSpeedEntered = mMasterParmReadFromFile.ProgrammedValues.SpeedometerSpeedStr;
                    isi.GPSMode = mMasterParmReadFromFile.ProgrammedValues.GpsMode.ToString();
                }

                if (EnableProxy() == true)
                {
                    S_Header S_HeaderValue = new S_Header();
                    // A different credential header from the lookup calls, set on the shared proxy
                    // just before this call.
                    S_HeaderValue.Username = "RESULTS_SERVICE_USERNAME";
                    S_HeaderValue.Password = "RESULTS_SERVICE_PASSWORD";
                    mUs.S_HeaderValue = S_HeaderValue;
                    Application.DoEvents();

                    mUs.InsertInlineCofigProgrammedResultsBySerialNumber(mHascComm.DeviceDetails.SerialNumberInt, isi);
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region //  Helper functions   //

        /// <summary>
        /// Accepts digits, backspace (char 8) and a single decimal point; a second '.' is rejected
        /// when the box already contains one. Callers turn a false result into e.Handled so the key
        /// is dropped.
        /// </summary>
        private bool ValidateKeyPress(object sender, KeyPressEventArgs e)
        {
            bool lbRetVal = false;

            try
            {
                // - Check for cntl period.
                if ((e.KeyChar == '.') && (((TextBox)sender).Text.Contains(".")))
                {
                    lbRetVal = false;
                }
                else if (e.KeyChar != '.' && e.KeyChar != 8 && !Char.IsDigit(e.KeyChar))
                {
                    lbRetVal = false;
                }
                else
                {
                    lbRetVal = true;
                }

                return lbRetVal;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Normalises numeric text while typing. Whole numbers are reparsed to drop leading zeros
        /// ("007" becomes "7"). A value with one decimal digit keeps one ("3.7"), and longer
        /// decimals round to two ("3.735" becomes "3.74"). A trailing point is left as it is so
        /// typing can continue. The caret moves to the end after reformatting.
        /// </summary>
        private bool ValidateDataEntryOnTextChanged(object sender)
        {

            try
            {
                // Empty text is left alone and reported as invalid.
                if (((TextBox)sender).Text == "")
                {
                    return false;
                }

                try
                {
                    ((TextBox)sender).Text = Convert.ToUInt16(((TextBox)sender).Text).ToString();
                    return true;
                }
                catch
                {
                    // Whole numbers above 65535 also land here; with no '.' IndexOf returns -1,
                    // Substring throws, and the outer catch returns false with the text unchanged.
                    if (!((TextBox)sender).Text.EndsWith(".")) 
                    {
                        int i = ((TextBox)sender).Text.IndexOf(".");
                        string str = ((TextBox)sender).Text.Substring(i);

                        if (str.Length == 2)
                        {
                            ((TextBox)sender).Text = Convert.ToSingle(((TextBox)sender).Text).ToString("0.0");
                        }
                        else
                        {
                            ((TextBox)sender).Text = Convert.ToSingle(((TextBox)sender).Text).ToString("0.00");
                        }

                        ((TextBox)sender).SelectionStart = ((TextBox)sender).Text.Length;
                        ((TextBox)sender).SelectionLength = 0;
                    }

                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Final formatting when focus leaves: whole numbers stay integers and anything else gets
        /// two decimals, so "3." becomes "3.00". Unparseable or empty text returns false and is
        /// left unchanged.
        /// </summary>
        private bool ValidateDataEntry(object sender)
        {
            try
            {
                if (((TextBox)sender).Text == "")
                {
                    return false;
                }

                try
                {
                    ((TextBox)sender).Text = Convert.ToUInt16(((TextBox)sender).Text).ToString();
                    return true;
                }
                catch
                {
                    ((TextBox)sender).Text = Convert.ToSingle(((TextBox)sender).Text).ToString("0.00");
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Enables Program only with a connected module, a selected vehicle, a ratio at or above
        /// the minimum, and complete inputs for the active mode. Tire and gear mode needs at least
        /// one non-stock box checked, and both values for each checked box. GPS mode needs both
        /// speeds.
        /// </summary>
        private void ValidateForProgrammingModule()
        {
            if ((mConfigId > 0) && (mNewOverallRatio >= mMinRatio) && (txtNewOverallRatio.Text.Length > 0) && (mMasterParmReadFromFile != null) && (mDeviceIsConnected == true))
            {
                if (rbScaleModeTireGear.Checked)
                {
                    if (!chkTiresNonStock.Checked && !chkGearsNonStock.Checked) btnProgramModule.Enabled = false;
                    else if (chkTiresNonStock.Checked && ((txtOldTireSizeInches.Text == "") || (txtNewTireSizeInches.Text == ""))) btnProgramModule.Enabled = false;
                    else if (chkGearsNonStock.Checked && ((txtOldGearRatio.Text == "") || (txtNewGearRatio.Text == ""))) btnProgramModule.Enabled = false;
                    else btnProgramModule.Enabled = true;
                }
                else
                {
                    if ((txtSpeedometerSpeed.Text == "") || (txtGpsSpeed.Text == "")) btnProgramModule.Enabled = false;
                    else
                    {
                        btnProgramModule.Enabled = true;
                    }
                }
            }
            else btnProgramModule.Enabled = false;
        }
        #endregion

        /// <summary>
        /// Shared by the plain numeric boxes; a rejected key is swallowed by marking it handled.
        /// </summary>
        private void txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !ValidateKeyPress(sender, e);
        }

        /// <summary>
        /// Typing into the old inches box while any old metric box has text asks the user before
        /// clearing those boxes. Cancel drops the key. Clearing the metric boxes one by one fires
        /// their handlers, which empty this inches box, so the typed key starts a fresh value.
        /// </summary>
        private void txtBox_OldTsInchesKeyPress(object sender, KeyPressEventArgs e)
        {
            bool lbRetVal = ValidateKeyPress(sender, e);

            if (lbRetVal)
            {
                if ((txtOldTireWidth.Text != "") || (txtOldTireAspectRatio.Text != "") || (txtOldTireDiameter.Text != ""))
                {
                    if (MessageBox.Show(this, "Entering the Old tire in inches size manually will erase the previously entered Metric\\Standard Old tire values.\r\n\r\nSelect OK to continue or Cancel to cancel", "Confirm Action", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        ClearOldTireMetric();
                        lbRetVal = true;
                    }
                    else
                    {
                        lbRetVal = false;
                    }
                }
                else
                {
                    lbRetVal = true;
                }
            }

            e.Handled = !lbRetVal;
        }

        /// <summary>
        /// Same confirmation as txtBox_OldTsInchesKeyPress, applied to the new tire boxes.
        /// </summary>
        private void txtBox_NewTsInchesKeyPress(object sender, KeyPressEventArgs e)
        {
            bool lbRetVal = ValidateKeyPress(sender, e);

            if (lbRetVal)
            {
                if ((txtNewTireWidth.Text != "") || (txtNewTireAspectRatio.Text != "") || (txtNewTireDiameter.Text != ""))
                {
                    if (MessageBox.Show(this, "Entering the New tire size in inches manually will erase the previously entered Metric\\Standard New tire values.\r\n\r\nSelect OK to continue or Cancel to cancel", "Confirm Action", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        ClearNewTireMetric();
                        lbRetVal = true;
                    }
                    else
                    {
                        lbRetVal = false;
                    }
                }
                else
                {
                    lbRetVal = true;
                }
            }

            e.Handled = !lbRetVal;
        }

        /// <summary>
        /// Per-keystroke path: normalise the text, then recompute the factor, which also rechecks
        /// the Program button.
        /// </summary>
        private void txtBox_TextChanged(object sender, EventArgs e)
        {
            ValidateDataEntryOnTextChanged(sender);
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Metric edits recompute the old height in inches first, so the ratio is calculated from
        /// the updated height.
        /// </summary>
        private void txtBox_OldTsMetric_TextChanged(object sender, EventArgs e)
        {
            ValidateDataEntryOnTextChanged(sender);
            CalculateOldTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        private void txtBox_NewTsMetric_TextChanged(object sender, EventArgs e)
        {
            ValidateDataEntryOnTextChanged(sender);
            CalculateNewTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Leave applies the stricter two-decimal formatting before recalculating.
        /// </summary>
        private void txtBox_Leave(object sender, EventArgs e)
        {
            ValidateDataEntry(sender);
            CalculateNewOverallRatio();
        }

        private void txtBox_OldMetric_Leave(object sender, EventArgs e)
        {
            ValidateDataEntry(sender);
            CalculateOldTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        private void txtBox_NewMetric_Leave(object sender, EventArgs e)
        {
            ValidateDataEntry(sender);
            CalculateNewTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        private void txtConfigurationNameFromYmmSelection_TextChanged(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The button is disabled and repainted before the blocking write, so a second click can't
        /// start another write during it.
        /// </summary>
        private void btnProgramModule_Click(object sender, EventArgs e)
        {
            btnProgramModule.Enabled = false;
            Application.DoEvents();

            ProgramModule();

            btnProgramModule.Enabled = true;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            
            this.Close();
        }

        /// <summary>
        /// Checking either correction-mode radio unchecks this one, so this handler runs for both
        /// choices and rebuilds the enabling and the ratio.
        /// </summary>
        private void rbScaleModeTireGear_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
            CalculateNewOverallRatio();
        }

        private void rbScaleModeGps_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs for either GPS sub-mode, since the two radios uncheck each other. The speed boxes
        /// are unhooked while they are cleared, so clearing does not trigger a recalculation with
        /// half-empty input, and they are rehooked after one recalculation. Fine-tune starts from
        /// the module's current factor.
        /// </summary>
        private void rbGpsFirstTimeSetup_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                SetControls();

                // - Clear old ratio and settings
                txtGpsSpeed.TextChanged -= txtBox_TextChanged;
                txtSpeedometerSpeed.TextChanged -= txtBox_TextChanged;

                txtSpeedometerSpeed.Text = "";
                txtGpsSpeed.Text = "";

                if (rbGpsCorrectionMode.Checked)
                {
                    txtGpsCurrentModuleRatio.Text = txtOverallRatioFromDevice.Text;
                }
                CalculateNewOverallRatio();

                txtGpsSpeed.TextChanged += txtBox_TextChanged;
                txtSpeedometerSpeed.TextChanged += txtBox_TextChanged;
            }
            catch (Exception ex)
            {
                DisplayErrorMsg("Error I015 - " + ex.Message);
            }
        }

        private void rbGpsCorrectionMode_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void chkTiresNonStock_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
            CalculateNewOverallRatio();
        }

        private void chkGearsNonStock_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
            CalculateNewOverallRatio();
        }

        private void chkClearScaleSettingsAfterProgram_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// A new year invalidates any loaded parameter image, so it is dropped until a full
        /// selection loads a new one.
        /// </summary>
        private void cmbYears_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadMakesByYear();
            mMasterParmReadFromFile = new AnalogSpeedometerDeviceComm.MasterParm();
        }

        private void cmbMakes_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadModelsByMake();
            mMasterParmReadFromFile = new AnalogSpeedometerDeviceComm.MasterParm();
        }

        /// <summary>
        /// Only a model change loads a configuration; year and make changes only refilter the
        /// lists.
        /// </summary>
        private void cmbModels_SelectedIndexChanged(object sender, EventArgs e)
        {
            GetSelectedConfigFileName();
        }

        /// <summary>
        /// Raised from the port watcher, possibly on another thread, so it re-enters itself on the
        /// UI thread. It stops monitoring, forgets the port and marks the module absent. Depending
        /// on the clear option it either resets every input or keeps them with the groups disabled.
        /// The poll timer then starts looking for a module again.
        /// </summary>
        private void MUsbSerialPorts_MonitoredComportDisconnected(UsbSerialPorts.MonitoredComportDisconnectedEventArgs ea)
        {
            if (this.InvokeRequired)  //    Invoke if called from a worker thread
            {
                this.Invoke((MethodInvoker)delegate { MUsbSerialPorts_MonitoredComportDisconnected(ea); });
            }
            else //   No InvokeRequired
            {
                if (mUsbSerialPorts != null)
                {
                    mUsbSerialPorts.RemoveComportFromMonitor(mComportName);
                    mUsbSerialPorts.MonitoredComportDisconnected -= MUsbSerialPorts_MonitoredComportDisconnected;
                }

                mComportName = "";
                mDeviceIsConnected = false;

                DisconnectFromDevice();

                lblStatus.Text = "Module was disconnected form PC...";
                btnProgramModule.Enabled = false;
                
                // With the option off, mConfigId and the inputs survive, so
                // SetControlsFromModuleData can carry them over to a blank module plugged in next.
                if (chkClearScaleSettingsAfterProgram.Checked)
                {
                    cmbYears.SelectedIndex = 0;
                    InitControls();
                    SetControls();
                }
                else
                {
                    mSuccessfulProgram = false;
                    btnProgramModule.Enabled = false;
                    gbGpsCorrectionAdjustedValues.Enabled = false;
                    gbGpsModeSettings.Enabled = false;
                    gbTireAndGearModeSelections.Enabled = false;
                    gbTireValues.Enabled = false;
                    gbGearValues.Enabled = false;
                    gbVehicleConfigurationSelection.Enabled = false;
                    CleardModuleInformationControls();
                }

                pollTimer.Enabled = true;
                pollTimer.Start();
            }
        }

        /// <summary>
        /// Called by the comm layer during long transfers so the form keeps repainting.
        /// </summary>
        private void MIscComm_DoApplicationEvents()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Status text can come from a comm worker thread, so it is marshalled to the UI thread
        /// before touching lblStatus.
        /// </summary>
        private void MIscComm_DeviceConnectionStatus(DeviceConnectionStatusEventArgs ea)
        {
            if (this.InvokeRequired)  //    Invoke if called from a worker thread
            {
                this.Invoke((MethodInvoker)delegate { MIscComm_DeviceConnectionStatus(ea); });
            }
            else //   No InvokeRequired
            {
                lblStatus.Text = ea.Message;
            }
        }

        /// <summary>
        /// System.Timers.Timer ticks on a pool thread, so the work is marshalled to the UI thread
        /// and the pool thread waits for it. Each serial port except COM1 is probed with a full
        /// connect. The first one that answers is recorded and closed again, then opened through
        /// ConnectToModule and checked for updates. Any miss or failure restarts the one-shot
        /// timer.
        /// </summary>
        private void PollTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.InvokeRequired)  //    Invoke if called from a worker thread
            {
                this.Invoke((MethodInvoker)delegate { PollTimer_Elapsed(sender, e); });
            }
            else //   No InvokeRequired
            {
                Application.DoEvents();
                bool FoundDevice = false;

                try
                {
                    lblStatus.Text = "Waiting for module to be connected...";

                    string[] comPorts = System.IO.Ports.SerialPort.GetPortNames();
                    for (int i = 0; i < comPorts.Length; ++i)
                    {
                        // The comparison is lowercased, so "COM1" in any letter case is skipped.
                        if (comPorts[i].ToLower() == "com1") continue;
                        AnalogSpeedometerDeviceComm hiComm = new AnalogSpeedometerDeviceComm(comPorts[i]);
                        if (hiComm.ConnectToModule(true) == AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.Success)   // Try full connect - SN and version should have been determined.
                        {
                            mComportName = comPorts[i];
                            FoundDevice = true;
                            mLastConnectedSn = hiComm.DeviceDetails.SerialNumber;
                            mLastConnectedPn = hiComm.DeviceDetails.PartNumber;
                            // The probe connection is closed before ConnectToModule opens its own
                            // on the same port, with a 100 ms pause and a collection so the port
                            // handle is released first.
                            hiComm.DisconnectFromDevice();
                            System.Threading.Thread.Sleep(100);
                            hiComm = null;
                            GC.Collect();
                            Application.DoEvents();
                            break;
                        }
                        else
                        {
                            // A failed probe clears the remembered port, so mComportName holds a
                            // value only after a successful match.
                            mComportName = "";
                            hiComm.DisconnectFromDevice();
                            System.Threading.Thread.Sleep(100);
                            hiComm = null;
                            GC.Collect();
                            Application.DoEvents();
                        }
                    }

                    if (FoundDevice)
                    {
                        lblStatus.Text = "Connecting to module...";
                        if (!ConnectToModule(true))
                        {
                            pollTimer.Enabled = true;
                            pollTimer.Start();
                        }
                        else
                        {
                            CheckForUpdates();
                        }
                    }
                    else
                    {
                        pollTimer.Enabled = true;
                        pollTimer.Start();
                    }
                }
                catch(Exception ex)
                {
                    string msg = ex.Message;
                    pollTimer.Enabled = true;
                    pollTimer.Start();
                }
                finally
                {
                    // Releases the module once the update check finishes, matching the Shown
                    // handler's pattern of holding the port only during an operation.
                    DisconnectFromDevice();
                }
            }
        }

        private void lnkOpenManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            { }
            catch
            {
                MessageBox.Show(this, "An error occurred while downloading and opening the instruction manual.\r\nPlease try again.", "Could Not Open Manual", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
