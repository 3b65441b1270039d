/*
 * Drives a configuration dialog for an inline speedometer-correction module attached on a serial
 * port. When the form is shown it connects and asks a web service whether firmware updates exist.
 * It then loads the module's stored programming into the controls and closes the port session. The
 * operator picks year, make and model from tables downloaded from the same service, which selects
 * a parameter file and ratio limits, and then enters tire, gear or GPS and speedometer values;
 * every edit recomputes the correction factor and re-checks whether programming is allowed.
 * Programming reconnects, checks the factor against the limits, rewrites the file's scalers and
 * name, writes it, reads it back and reports the result to the server. A USB port monitor signals
 * disconnection, after which a one-shot timer rescans ports until a module answers and the connect
 * sequence runs again.
 */
using System;
using System.Data;
using System.IO.Ports;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using DeviceInternetUpdate_Net2.TunerUpdate1;
using UsbSerialLib;
using DeviceInternetUpdate_Net2.Properties;


namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// The primary form used to configure the active comport.
    /// </summary>
    public partial class frmSpeedometerCalibratorCfg : Form
    {
        #region Control Variables

        /// <summary>
        /// The webservice proxy object to use to access the server.
        /// </summary>
        public TunerUpdate1Service mUs = null;

        /// <summary>
        /// A container which holds the update information read from the active module.
        /// </summary>
        private IscUpdateInfoFromDevice mFromInlineDevice = new IscUpdateInfoFromDevice();

        /// <summary>
        /// A container which holds the update information provided from the server, including update files.
        /// </summary>
        private IscUpdateInfoToDevice mToInlineDevice = new IscUpdateInfoToDevice();

        /// <summary>
        /// The DataSet  containing the programming data layout AND DATA.
        /// </summary>
        private DataSet mIscTables = new DataSet();

        /// <summary>
        /// The DATAVIEW for the makes contained in the database.
        /// </summary>
        private DataView mMakesDv = new DataView();

        /// <summary>
        /// The DATAVIEW for the models contained in the database.
        /// </summary>
        private DataView mModelsDv = new DataView();

        /// <summary>
        ///The active Isc API object.
        /// </summary>
        private IscComm mIscComm = null;

        /// <summary>
        /// The data structure containing the TYPdb info from the device.
        /// </summary>
        private IscComm.MasterParm mMasterParmReadFromDevice = new IscComm.MasterParm();

        /// <summary>
        /// The data structure containing the TYPdb info as selected by the operator from the GUI.
        /// </summary>
        private IscComm.MasterParm mMasterParmReadFromFile = new IscComm.MasterParm();

        /// <summary>
        /// The active configuration identifier.
        /// </summary>
        private uint mConfigId = 0;

        /// <summary>
        /// The minimum ratio assigned to the Inline configurations at the database.
        /// </summary>
        private float mMinRatio = .5F;

        /// <summary>
        /// The maximum ratio assigned to the Inline configurations at the database.
        /// </summary>
        private float mMaxRatio = 0.0F;

        /// <summary>
        /// A flag set when a successful TPV write was performed.
        /// </summary>
        private bool mSuccessfulProgram = false;

        /// <summary>
        /// A flag set when an active  device is connected.
        /// </summary>
        private bool mDeviceIsConnected = false;    // added to prevent unwanted poll

        /// <summary>
        /// The active comPort name to which the active device is connected.
        /// </summary>
        private string mComportName = "";

        /// <summary>
        /// The last reported S/N of the inline device.
        /// </summary>
        private string mLastConnectedSn = "";

        /// <summary>
        /// The last reported PN of the inline device.
        /// </summary>
        private string mLastConnectedPn = "";   //v1.8.0.0

        /// <summary>
        /// public variable to send the last connected serial number back to the caller of this module.
        /// </summary>
        public string LastConnectSerialNumber //v1.8.0.0
        {
            // Filled on each full connect by SetControlsFromModuleData, which stores "N/A" when
            // the module reports an empty or "0" serial. A successful port scan in
            // PollTimer_Elapsed stores the raw value instead. It stays empty until a module has
            // answered.
            get { return mLastConnectedSn; }
        }

        /// <summary>
        /// public variable to send the last connected part number back to the caller of this module.
        /// </summary>
        public string LastConnectPartNumber
        {
            // Set by SetControlsFromModuleData and by a successful port scan. It stays empty until
            // a module has answered.
            get { return mLastConnectedPn; }
        }

        /// <summary>
        /// The New overall ratio to be programmed into the INLINE.
        /// </summary>
        private float mNewOverallRatio = 0.0F;

        /// <summary>
        /// The USB serial port monitor used to detect the module being disconnected.
        /// </summary>
        private UsbSerialPorts mUsbSerialPorts = new UsbSerialPorts(false);

        //variables for  USB plug detection
        private string mMyVersion = "?";
        /// <summary>
        /// Set when the constructor catches an exception. The Shown handler checks this flag and
        /// closes the form, because the dialog has already told the user it will close.
        /// </summary>
        private bool mCloseOnShown = false;
        /// <summary>
        /// One-shot timer that rescans serial ports after the module is unplugged. Elapsed runs on
        /// a thread-pool thread, which is why PollTimer_Elapsed marshals itself onto the UI thread.
        /// </summary>
        private System.Timers.Timer pollTimer = new System.Timers.Timer();
        #endregion
        #region Constructors
        /// <summary>
        /// class constructor
        /// </summary>
        public frmSpeedometerCalibratorCfg(string comportName)
        {
            // Stored first because ConnectToModule refuses to run while the port name is empty.
            mComportName = comportName;

            try
            {
                InitializeComponent();

                // With AutoReset false the timer fires once per Start. Every path of
                // PollTimer_Elapsed that should keep scanning restarts it explicitly, so scans
                // never overlap.
                pollTimer.AutoReset = false;
                // One second passes between the end of one scan and the start of the next.
                pollTimer.Interval = 1000;
                pollTimer.Elapsed += PollTimer_Elapsed;

                // Restores the saved "clear values" choice before any device data is read, because
                // SetControlsFromModuleData branches on it. FormClosing writes it back.
                chkClearScaleSettingsAfterProgram.Checked = Preferences.Default.InlineSpdometerClearSettings;      // v1.7.4.1
                // InitControls resets every value and mode, and SetControls then enables the group
                // boxes to match those defaults. LoadAllTables runs last: it binds the combo boxes
                // and only then attaches their SelectedIndexChanged handlers, so binding does not
                // start the year, make and model cascade.
                InitControls();
                SetControls();
                LoadAllTables();

                // Get the version for the caption
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                // Appends the file version to the caption. The same string is later sent to the
                // server as UpdateApplicationVersion, and it stays "?" when the attribute is
                // absent.
                if (attributes.Length > 0)
                {
                    mMyVersion = ((AssemblyFileVersionAttribute)attributes[0]).Version;
                    Text = Text + " " + mMyVersion;
                }

            }
            catch (Exception)
            {
                MessageBox.Show(this, "The configuration software could not connect to the inline module due to an exception.\r\n" +
                                    "\r\nThe configuration software will now close." +
                                    "\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n" +
                                    "\r\n", "Could Not Connect",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The close itself happens in the Shown handler.
                mCloseOnShown = true;
            }
        }

        /// <summary>
        /// Event handler triggered when the application starts.
        /// </summary>
        private void frmSpeedometerCalibratorCfg_Shown(object sender, EventArgs e)
        {
            if (mCloseOnShown)
            {
                Close();
                return;
            }

            try
            {
                // A full connect checks firmware, fills the controls from the module and starts
                // watching the port. The session is dropped right after, so the port is not held
                // open while the user edits; ProgramModule opens a new session when needed.
                if (ConnectToModule(true))
                {
                    DisconnectFromDevice();
                }
                else
                {
                    MessageBox.Show(this, "The configuration software could not connect to the inline module.\r\n" +
                                        "\r\nThe configuration software will now close." +
                                        "\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n" +
                                        "\r\n", "Could Not Connect",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, "The configuration software could not connect to the inline module due to an exception.\r\n" +
                                    "\r\nThe configuration software will now close." +
                                    "\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n" +
                                    "\r\n", "Could Not Connect",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
                // In this path the exception message is followed by closing the form.
                Close();
            }
        }
        #endregion

        #region Form Event Handlers

        /// <summary>
        /// Event handler triggered when the active form closes, used to disconnect
        /// from the active device.
        /// </summary>
        private void frmSpeedometerCalibratorCfg_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Stops the timer and detaches its handler first so a scan cannot start on a form that
            // is being torn down.
            pollTimer.Stop();
            pollTimer.Elapsed -= PollTimer_Elapsed;
            if (mUsbSerialPorts != null)
            {
                // Detached so that a late disconnect notice does not reach a closed form.
                mUsbSerialPorts.MonitoredComportDisconnected -= MUsbSerialPorts_MonitoredComportDisconnected;
            }
            // Releases any serial session still open. It does nothing when mIscComm is already
            // null.
            DisconnectFromDevice();
            // Persists the checkbox so the next instance of the dialog starts with the same
            // choice.
            Preferences.Default.InlineSpdometerClearSettings = chkClearScaleSettingsAfterProgram.Checked;       // v1.7.4.1
            Preferences.Default.Save();
        }

        /// <summary>
        /// Method to try to connect to the active module. If the connection
        /// fails, the module will be disconnected.
        /// </summary>
        private bool ConnectToModule(bool FullConnect)
        {
            // An empty name means no module is known, for example after the disconnect handler
            // cleared it. The warning is shown and false is returned, so callers take their
            // failure path.
            if (mComportName == "")
            {
                MessageBox.Show(this, "Inline Module Not Detected!", "Module not Connected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DisconnectFromDevice();
                return false;
            }

            lblStatus.Text = "Connecting to module...";

            // A new IscComm is created on every connect, and DisconnectFromDevice sets it back to
            // null. mIscComm is therefore non-null only during a session.
            mIscComm = new IscComm(mComportName);
            mIscComm.DeviceConnectionStatus += MIscComm_DeviceConnectionStatus;
            mIscComm.DoApplicationEvents += MIscComm_DoApplicationEvents;

            // Only the Connected return code counts as success. Any other code tears down the
            // session and returns false.
            if (mIscComm.ConnectToModule() == IscComm.ConnectToModuleReturnCodes.Connected)
            {

                lblStatus.Text = "Checking for firmware updates for module...";

                // This flag gates ValidateForProgrammingModule, and the disconnect handler clears
                // it.
                mDeviceIsConnected = true;      // added to prevent unwanted poll

                // Snapshot of the device's parameter file, taken before any firmware update.
                // SetControlsFromModuleData reads the stored tire, gear and GPS values from it.
                mMasterParmReadFromDevice = mIscComm.InlineDeviceDetails.MasterParamFile;

                // The firmware check runs only on a full connect and only for the two scaler
                // product types. Other product types get only a status message.
                if ((FullConnect) && ((mIscComm.ConnectedProductType == ProductTypes.ScalerV1) || (mIscComm.ConnectedProductType == ProductTypes.ScalerV2)))
                {
                    // Disables editing, Program and Exit while the server is queried and a
                    // possible update runs. They are enabled again after the check whatever its
                    // outcome.
                    SetStatusControlsForUpdate(false);
                    // Returns false when the server reports failure or when the check throws; a
                    // thrown error also closes the form through DisplayErrorMsg. On false no
                    // update is offered.
                    if (CheckForFirmwareUpdate())
                    {
                        if ((mToInlineDevice.HasApplicationUpdate) || (mToInlineDevice.HasCoreUpdate))
                        {
                            lblStatus.Text = "Module firmware update is available\r\nDo not disconnect module from PC";
                            // The update dialog receives the session by reference and runs the
                            // update. Afterwards this code closes that session and opens a new one
                            // on the same port, so later reads see the module as it is after the
                            // update.
                            frmUpdateInlineSpeedo updateDialog = new frmUpdateInlineSpeedo(ref mIscComm);
                            updateDialog.ShowDialog(this);
                            frmUpdateInlineSpeedo.UpdateResults results = updateDialog.UpdateResult;
                            mIscComm.DisconnectFromDevice();
                            mIscComm = null;
                            mIscComm = new IscComm(mComportName);
                            if (mIscComm.ConnectToModule() != IscComm.ConnectToModuleReturnCodes.Connected)
                            {
                                MessageBox.Show(this, "Could not reconnect to inline module after firmware update.\r\nDisconnect the module form the computer and try again.", "Could Not Reconnect To Module", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                        }
                        else
                        {
                            lblStatus.Text = "Module firmware is up to date.\r\nIt is safe to disconnect the module from the PC.";
                        }
                    }
                    SetStatusControlsForUpdate(true);
                }
                else
                {
                    if (FullConnect)
                    {
                        lblStatus.Text = "Module firmware is up to date\r\nIt is safe to disconnect the module from the PC";
                    }
                }

                // setup events to watch for serial port disconnecting from PC                                                                               
                mIscComm.DeviceConnectionStatus += MIscComm_DeviceConnectionStatus;
                // Attaches to the instance in use now, which after a firmware update is a
                // different object from the one subscribed at the start of the method.
                mIscComm.DoApplicationEvents += MIscComm_DoApplicationEvents;
                // A fresh monitor is created on each connect. It watches this port and raises
                // MonitoredComportDisconnected when the port disappears; FormClosing and the
                // disconnect handler detach from it.
                mUsbSerialPorts = new UsbSerialPorts(false);
                mUsbSerialPorts.MonitoredComportDisconnected += MUsbSerialPorts_MonitoredComportDisconnected;
                mUsbSerialPorts.AddComportToMonitor(mComportName);

                if (FullConnect)
                {
                    // Get the master parameter file from the connected Inline module
                    SetControlsFromModuleData();
                }

                // True means connected. The caller then owns the open session and must end it with
                // DisconnectFromDevice.
                return true;
            }
            else
            {
                DisconnectFromDevice();
                return false;
            }
        }

        /// <summary>
        /// Display an error message that something wrong.
        /// </summary>
        /// <param name="Msg">Unique error message number.</param>
        private void DisplayErrorMsg(string Msg)
        {
            DialogResult result;

            // Shows the code in a modal box and then closes the form, so any error reported this
            // way ends the dialog. Callers still run their own remaining statements after this
            // returns.
            result = MessageBox.Show(this, "An error occurred.\r\nThe program will close and please try again." +
                                "\r\nIf this error continues, please report the following code to Tech Support." +
                                "\r\n\r\nThe program will now close." +
                                "\r\nError Code " + Msg,
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            Close();    // we either made it or quit
        }

        /// <summary>
        /// Disconnect from the active device.
        /// </summary>
        private void DisconnectFromDevice()
        {
            // The null check makes repeated calls harmless. Setting the field to null is how other
            // code tells that no session is open.
            if (mIscComm != null)
            {
                mIscComm.DisconnectFromDevice();
                mIscComm = null;
            }
        }

        /// <summary>
        /// Note: Before calling any proxy methods, this must be called.
        /// Enable the proxy server to be used to communicate with the active and can
        /// update the device and check the Internet for updates.
        /// </summary>
        /// <returns>True if the webserver is accessible, false if not</returns>
        private bool EnableProxy()
        {
            try
            {
                // The proxy is created once and reused for every later call. Its cookie container
                // keeps cookies across calls, and the timeout of 120000 ms allows two minutes per
                // call.
                if (mUs == null)
                {
                    mUs = new TunerUpdate1Service();
                    mUs.Timeout = 120000;
                    CookieContainer cookies = new CookieContainer();
                    mUs.CookieContainer = cookies;
                }
                return true;
            }
            catch (Exception e)
            {
                // A failure to construct the proxy closes the form through DisplayErrorMsg.
                DisplayErrorMsg("Error I001 " + e.Message);
                return false;
            }
        }

        private bool CheckForFirmwareUpdate()
        {
            // Builds an IscUpdateInfoFromDevice from the connected module's details and sends it
            // to GetIscUpdateInformation. The reply is stored in mToInlineDevice, whose
            // HasApplicationUpdate and HasCoreUpdate flags ConnectToModule inspects. Returns the
            // reply's Success flag; it also returns false when the proxy cannot be made or when
            // any step throws.
            bool success = false;
            uint[] apiVersion = new uint[0];

            try
            {
                // Rebuilt on every check so that no field from an earlier module carries over.
                mFromInlineDevice = new IscUpdateInfoFromDevice();
                mFromInlineDevice.ApplicationVersionString = mIscComm.InlineDeviceDetails.Software.ApplicationVersionString;
                mFromInlineDevice.ApplicationVersionUint = mIscComm.InlineDeviceDetails.Software.ApplicationVersionUint;
                mFromInlineDevice.MasterParam = new TunerUpdate1.MasterParmStruct();
                // The parameter block is copied field by field into the web service's own proxy
                // types. Without a valid file only an empty MasterParmStruct is sent.
                if (mIscComm.InlineDeviceDetails.HasValidMasterParmFile)
                {
                    mFromInlineDevice.MasterParam.CurrentConfigurationProgrammedName = mIscComm.InlineDeviceDetails.MasterParamFile.GetName();
                    mFromInlineDevice.MasterParam.AltCnt = mIscComm.InlineDeviceDetails.MasterParamFile.AltCnt;
                    // The array length follows AltCnt, and the loop copies each alteration entry
                    // into the proxy type.
                    mFromInlineDevice.MasterParam.AltTab = new TunerUpdate1.MsgAlter[mIscComm.InlineDeviceDetails.MasterParamFile.AltCnt];
                    for (int i = 0; i < mFromInlineDevice.MasterParam.AltTab.Length; i++)
                    {
                        mFromInlineDevice.MasterParam.AltTab[i] = new TunerUpdate1.MsgAlter();
                        mFromInlineDevice.MasterParam.AltTab[i].ChecksumMagicNumber = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].ChecksumMagicNumber;
                        mFromInlineDevice.MasterParam.AltTab[i].ChecksumType = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].ChecksumType;
                        mFromInlineDevice.MasterParam.AltTab[i].Flags = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Flags;
                        mFromInlineDevice.MasterParam.AltTab[i].Id = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Id;         //uint
                        mFromInlineDevice.MasterParam.AltTab[i].Len = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Len;         //byte
                        mFromInlineDevice.MasterParam.AltTab[i].Mask = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Mask;         //uint
                        mFromInlineDevice.MasterParam.AltTab[i].Scaler = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Scaler;         //uint
                        mFromInlineDevice.MasterParam.AltTab[i].Start = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].Start;         //byte
                        mFromInlineDevice.MasterParam.AltTab[i].util = mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[i].util;        //byte 
                    }

                    // The CAN timing fields are copied into the proxy's CanSpeed type in the same
                    // way.
                    mFromInlineDevice.MasterParam.CANSpeed = new TunerUpdate1.CanSpeed();
                    mFromInlineDevice.MasterParam.CANSpeed.Bpr = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Bpr;        // uint
                    mFromInlineDevice.MasterParam.CANSpeed.Sjw = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Sjw;        // uint
                    mFromInlineDevice.MasterParam.CANSpeed.Speed = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Speed;       // uint
                    mFromInlineDevice.MasterParam.CANSpeed.Tseg1 = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Tseg1;       // uint
                    mFromInlineDevice.MasterParam.CANSpeed.Tseg2 = mIscComm.InlineDeviceDetails.MasterParamFile.CANSpeed.Tseg2;       // uint
                    mFromInlineDevice.MasterParam.Checksum = mIscComm.InlineDeviceDetails.MasterParamFile.Checksum;       //uint 
                    mFromInlineDevice.MasterParam.Flags = mIscComm.InlineDeviceDetails.MasterParamFile.Flags;        //uint
                    mFromInlineDevice.MasterParam.MagicNumber = mIscComm.InlineDeviceDetails.MasterParamFile.MagicNumber;        // uint
                    mFromInlineDevice.MasterParam.Pad = mIscComm.InlineDeviceDetails.MasterParamFile.Pad;        //byte

                    // The stored tire, gear and GPS programming is copied too, so the server sees
                    // what the module currently holds.
                    mFromInlineDevice.MasterParam.ProgrammedInfo = new TunerUpdate1.TireAndGearInfo();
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
                mFromInlineDevice.InRecoveryMode = false; // no recovery mode for this module
                mFromInlineDevice.SerialNumber = mIscComm.InlineDeviceDetails.SerialNumberInt;
                mFromInlineDevice.PartNumber = mIscComm.InlineDeviceDetails.PartNumber;
                mFromInlineDevice.UpdateApplicationVersion = mMyVersion;
                // The product type enum is sent as its numeric value.
                mFromInlineDevice.InlineVersion = (ulong)mIscComm.ConnectedProductType;

                // after this enter do the Get MEthos to the server
                if (EnableProxy())
                {
                    // The header is assigned to the proxy before the call and rebuilt on each use.
                    TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                    header.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                    header.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                    mUs.S_HeaderValue = header;
                    // DoEvents before and after the blocking web call lets the status text set
                    // earlier repaint. The call itself still blocks the UI thread until it returns
                    // or times out.
                    System.Windows.Forms.Application.DoEvents();
                    mToInlineDevice = mUs.GetIscUpdateInformation(mFromInlineDevice);
                    System.Windows.Forms.Application.DoEvents();
                    success = mToInlineDevice.Success;
                }
                else
                {
                    // Handled by error returned from enableProxy();
                    success = false;
                }
                return success;
            }
            catch (Exception e)
            {
                // Any exception, including a network or timeout error, closes the form.
                DisplayErrorMsg("Error communicating with update server - I9001" + e.Message);
                return false;
            }
        }

        #endregion

        private void SetStatusControlsForUpdate(bool IsEnabled)
        {
            // Toggles the input groups and both buttons together. It is called with false while
            // the firmware check runs, so the dialog cannot be closed or edited during an update.
            // The device information and options boxes are not affected.
            gbScaleModeSelect.Enabled = IsEnabled;
            gbVehicleConfigurationSelection.Enabled = IsEnabled;
            gbTireAndGearModeSelections.Enabled = IsEnabled;
            gbGpsModeSettings.Enabled = IsEnabled;
            btnProgramModule.Enabled = IsEnabled;
            btnExit.Enabled = IsEnabled;
        }

        /// <summary>
        /// Method to set the initial value of the controls on the GUI when
        /// the module is config[ured for the first time and there is no existing data
        /// </summary>
        private void InitControls()
        {
            // Resets modes, entries and selection state to a blank first-time configuration.
            // Unlike ClearTireGearAndGPSControls, it also resets the version, part and serial
            // labels. mMinRatio returns to 0.5 and mMaxRatio to 0, which ProgramModule treats as
            // no upper bound.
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

            // mConfigId 0 means no vehicle configuration is selected, and
            // ValidateForProgrammingModule then keeps Program disabled.
            mConfigId = 0;
            mMaxRatio = 0.0F;
            mMinRatio = 0.5F;
            mSuccessfulProgram = false;
            btnProgramModule.Enabled = false;
        }

        /// <summary>
        /// Method to clear the controls on the GUI when
        /// we are disconnected from the module and the clear settings option is select
        /// </summary>
        private void CleardModuleInformationControls()
        {
            // Clears only the read-from-module display. It is used on disconnect when the user
            // chose to keep the values already entered.
            txtOverallRatioFromDevice.Text = "";
            txtVehicleConfigurationFromDevice.Text = "";

            lblHardwareVersionFromDevice.Text = "NA";
            lblPartNumberFromDevice.Text = "Not Available";
            lblSerialNumberFromDevice.Text = "Not Available";
            lblSoftwareVersionFromDevice.Text = "NA";
        }

        private void ClearTireGearAndGPSControls()
        {
            // Performs the same resets as InitControls except the version, part and serial labels.
            // SetControlsFromModuleData fills those labels just before calling this.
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

            // Forgets the selected configuration. SetControlsFromModuleData restores it from the
            // device when stored programming exists.
            mConfigId = 0;
            mMaxRatio = 0.0F;
            mMinRatio = 0.5F;
            mSuccessfulProgram = false;
            btnProgramModule.Enabled = false;
        }


        /// <summary>
        /// Method to set the status of the controls on the GUI when
        /// the mode selects are changed.
        /// </summary>
        private void SetControls()
        {
            // Derives enabled and visible states only from the radio buttons and check boxes, so
            // it must run after any code that changes them. Each group stays editable only while
            // its mode is selected, and the adjusted-values panel is shown only in fine-tune mode.
            gbGpsCorrectionAdjustedValues.Visible = rbGpsCorrectionMode.Checked;
            gbGpsModeSettings.Enabled = rbScaleModeGps.Checked;
            gbTireAndGearModeSelections.Enabled = rbScaleModeTireGear.Checked;
            gbTireValues.Enabled = chkTiresNonStock.Checked;
            gbGearValues.Enabled = chkGearsNonStock.Checked;
        }

        /// <summary>
        /// Method to set the GUI controls status and values to what is read from
        /// the connected module.
        /// </summary>
        private void SetControlsFromModuleData()
        {
            // Fills the information labels from the connected module. It then either reloads every
            // entry field from the device's stored programming, or keeps the user's current
            // entries and only reselects the vehicle. It ends by recomputing the factor and
            // re-validating. It needs an open session because it reads mIscComm.
            bool clearControls = false;

            try
            {
                lblPartNumberFromDevice.Text = mIscComm.InlineDeviceDetails.PartNumber;
                mLastConnectedPn = mIscComm.InlineDeviceDetails.PartNumber;     //v1.8.0.0

                // An empty or "0" serial is shown as "N/A", and that display text is what
                // LastConnectSerialNumber returns.
                if ((mIscComm.InlineDeviceDetails.SerialNumber == "") || (mIscComm.InlineDeviceDetails.SerialNumber == "0"))
                {
                    lblSerialNumberFromDevice.Text = "N/A";
                }
                else
                {
                    lblSerialNumberFromDevice.Text = mIscComm.InlineDeviceDetails.SerialNumber;
                }
                mLastConnectedSn = lblSerialNumberFromDevice.Text;          //v1.8.0.0
                lblSoftwareVersionFromDevice.Text = mIscComm.InlineDeviceDetails.Software.FullVersionFromString;
                lblHardwareVersionFromDevice.Text = mIscComm.InlineDeviceDetails.Hardware.HardwareVersion;

                // This next check is needed to check if the current state of the inline is versus the user decision to
                // not clear settings
                if ((chkClearScaleSettingsAfterProgram.Checked) || mConfigId == 0)
                {
                    // With the clear option on, or with no configuration selected yet,
                    // clearControls stays false and the fields are reloaded from the device. With
                    // the option off and a vehicle already selected, the user's entries are kept
                    // only when the device holds no configuration id. A device that holds an id
                    // still overwrites them.
                    clearControls = false;
                }
                else
                {
                    // Reached only when the clear option is off and a configuration is already
                    // selected.
                    if (mMasterParmReadFromDevice.ProgrammedValues.ConfigurationId == 0)
                    {
                        if (mConfigId == 0)
                        {
                            clearControls = false;
                        }
                        else
                        {
                            clearControls = true;
                        }
                    }
                    else
                    {
                        clearControls = false;
                    }
                }
                if (!clearControls)
                {
                    // Reload path. Everything is cleared first so that no value from a previous
                    // module survives.
                    ClearTireGearAndGPSControls();
                    // A stored scaler below the current minimum is replaced by 1 in the cached
                    // device details before display. For example, 0 on a blank module is below the
                    // default minimum of 0.5.
                    if (mIscComm.InlineDeviceDetails.ProgrammedScaler < mMinRatio)
                    {
                        mIscComm.InlineDeviceDetails.ProgrammedScaler = 1;
                    }
                    // When stored programming data is present it is displayed and restored.
                    if (mMasterParmReadFromDevice.ProgrammedValues.HasValidProgrammingData)
                    {
                        // Formatted with three decimals, so 1.05 shows as "1.050". The text is
                        // parsed back in the checks that follow.
                        txtOverallRatioFromDevice.Text = mIscComm.InlineDeviceDetails.ProgrammedScaler.ToString("0.000");
                        // An empty value, or exactly 1.000 or 0.000, means no correction has been
                        // applied. Fine-tune mode, which adjusts an existing factor, is then
                        // disabled and first-time setup is forced.
                        if (txtOverallRatioFromDevice.Text == "")
                        {
                            rbGpsCorrectionMode.Checked = false;
                            rbGpsCorrectionMode.Enabled = false;
                            rbGpsFirstTimeSetup.Checked = true;
                        }
                        else if ((Convert.ToSingle(txtOverallRatioFromDevice.Text) == 1.0F) || (Convert.ToSingle(txtOverallRatioFromDevice.Text) == 0.0F))
                        {
                            rbGpsCorrectionMode.Checked = false;
                            rbGpsCorrectionMode.Enabled = false;
                            rbGpsFirstTimeSetup.Checked = true;
                        }
                        else
                        {
                            // Otherwise the stored GPS sub-mode is restored and fine-tune becomes
                            // selectable.
                            rbGpsCorrectionMode.Checked = mMasterParmReadFromDevice.ProgrammedValues.GpsMode_FineTune;
                            rbGpsFirstTimeSetup.Checked = mMasterParmReadFromDevice.ProgrammedValues.GpsMode_FirstTimeSetupEnabled;
                            rbGpsCorrectionMode.Enabled = true;
                        }
                        txtVehicleConfigurationFromDevice.Text = mIscComm.InlineDeviceDetails.ProgrammedConfigurationName;

                        IscComm.TireAndGearInfo tgrDevice = mMasterParmReadFromDevice.ProgrammedValues;
                        // The stored id becomes the current selection. GetYMMFromConfigID sets the
                        // combo boxes, and their handlers load the matching parameter file and
                        // ratio limits.
                        mConfigId = tgrDevice.ConfigurationId;

                        if (mConfigId != 0)
                        {
                            GetYMMFromConfigID(mConfigId);
                        }
                        else
                        {
                            // Index 0 is treated as "no selection" throughout the year, make and
                            // model cascade.
                            cmbYears.SelectedIndex = 0;
                        }
                        // Setting Checked raises the designer-wired handlers, which recompute the
                        // ratio several times along the way. The explicit SetControls and
                        // CalculateNewOverallRatio calls after all values are loaded give the
                        // final state.
                        chkGearsNonStock.Checked = tgrDevice.GearsAreNonStock;
                        chkTiresNonStock.Checked = tgrDevice.TiresAreNonStock;
                        // The two scale-mode radio buttons share a group, so setting one true
                        // clears the other. If both stored flags are true, the GPS assignment that
                        // follows wins.
                        rbScaleModeTireGear.Checked = tgrDevice.TireGearModeEnabled;
                        rbScaleModeGps.Checked = tgrDevice.GpsModeEnabled;
                        rbGpsCorrectionMode.Checked = tgrDevice.GpsMode_FineTune;
                        rbGpsFirstTimeSetup.Checked = tgrDevice.GpsMode_FirstTimeSetupEnabled;
                        txtOldTireSizeInches.Text = tgrDevice.OldTireSizeInchesStr;
                        txtNewTireSizeInches.Text = tgrDevice.NewTireSizeInchesStr;
                        txtOldTireWidth.Text = tgrDevice.OldTireSizeHeightorWidthStr;
                        txtOldTireAspectRatio.Text = tgrDevice.OldTireSizeAspectRatioStr;
                        txtOldTireDiameter.Text = tgrDevice.OldTireSizeDiameterStr;
                        txtNewTireWidth.Text = tgrDevice.NewTireSizeHeightorWidthStr;
                        txtNewTireAspectRatio.Text = tgrDevice.NewTireSizeAspectRatioStr;
                        txtNewTireDiameter.Text = tgrDevice.NewTireSizeDiameterStr;
                        txtOldGearRatio.Text = tgrDevice.OldGearRatioStr;
                        txtNewGearRatio.Text = tgrDevice.NewGearRatioStr;

                        // Stored speeds are restored only in first-time mode. In fine-tune mode
                        // the speed fields stay empty, so fresh readings must be entered against
                        // the current factor.
                        if ((tgrDevice.GpsSpeed > 0) && (rbGpsFirstTimeSetup.Checked))
                        {
                            txtGpsSpeed.Text = tgrDevice.GpsSpeedStr;
                        }
                        if ((tgrDevice.SpeedometerSpeed > 0) && (rbGpsFirstTimeSetup.Checked))
                        {
                            txtSpeedometerSpeed.Text = tgrDevice.SpeedometerSpeedStr;
                        }
                        // The stored factor is shown first; CalculateNewOverallRatio then
                        // overwrites it with the value derived from the restored inputs.
                        txtNewOverallRatio.Text = tgrDevice.OverallRatioStr;
                        SetControls();
                        CalculateNewOverallRatio();
                        ValidateForProgrammingModule();
                    }
                    else
                    {
                        // No stored programming: the selection is cleared, and the module's own
                        // name and first alteration scaler are shown. The scaler is divided by
                        // 1000, so 1050 displays as "1.050".
                        mConfigId = 0;
                        if (mIscComm.InlineDeviceDetails.MasterParamFile.IsValid)
                        {
                            txtVehicleConfigurationFromDevice.Text = mIscComm.InlineDeviceDetails.MasterParamFile.GetName();
                            txtOverallRatioFromDevice.Text = ((float)mIscComm.InlineDeviceDetails.MasterParamFile.AltTab[0].Scaler / 1000.0F).ToString("0.000");
                        }
                        else
                        {
                            txtVehicleConfigurationFromDevice.Text = "Module has not been programmed with a configuration";
                            // A module without a valid parameter file is shown with a factor of
                            // 1.000, meaning no correction.
                            txtOverallRatioFromDevice.Text = "1.000";
                        }
                        // Defaults are tire and gear mode with nothing marked non-stock, and
                        // fine-tune disabled because there is no existing factor to adjust.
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

                    // Kept-entries path. Only the vehicle selection is applied again, and that
                    // reselection reloads the parameter file through the combo handlers.
                    if (mConfigId != 0)
                    {
                        GetYMMFromConfigID(mConfigId);
                    }
                    else
                    {
                        cmbYears.SelectedIndex = 0;
                    }
                    SetControls();
                    CalculateNewOverallRatio();
                    ValidateForProgrammingModule();
                }
            }
            catch (Exception e)
            {
                // Any failure while reading the device details closes the form.
                DisplayErrorMsg("Error I016 - " + e.Message);
            }
        }

        /// <summary>
        /// Build a configuration file to be programmed into the inline module
        /// based on the values entered in the controls on the GUI.
        /// </summary>
        private void BuildMasterParmFromSelections()
        {
            // Turns the current entries into the parameter block held in mMasterParmReadFromFile,
            // which already holds the file loaded for the selected vehicle. The programmed values
            // are replaced, the alteration scalers are rewritten and the name is overwritten;
            // ProgramModule then writes the result.
            try
            {
                // A fresh ProgrammedValues object discards any values left from an earlier write
                // of the same file.
                mMasterParmReadFromFile.ProgrammedValues = new IscComm.TireAndGearInfo();

                // The id keeps its default when no configuration is selected.
                if (mConfigId != 0) mMasterParmReadFromFile.ProgrammedValues.ConfigurationId = mConfigId;
                // The same fixed value is written with every programming.
                mMasterParmReadFromFile.ProgrammedValues.Signature = 44973;

                if (rbScaleModeTireGear.Checked) mMasterParmReadFromFile.ProgrammedValues.ScaleMode = IscComm.TireAndGearInfo.ScaleModes.TireAndOrGearRatioEntryMode;
                else mMasterParmReadFromFile.ProgrammedValues.ScaleMode = IscComm.TireAndGearInfo.ScaleModes.GpsMode;

                mMasterParmReadFromFile.ProgrammedValues.TiresAreNonStock = chkTiresNonStock.Checked;
                mMasterParmReadFromFile.ProgrammedValues.GearsAreNonStock = chkGearsNonStock.Checked;

                // All entry texts are stored through the Str properties, whatever mode is
                // selected.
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

                if (rbGpsFirstTimeSetup.Checked) mMasterParmReadFromFile.ProgrammedValues.GpsMode = IscComm.TireAndGearInfo.GPSModes.FirstTimeModeEnabled;
                else mMasterParmReadFromFile.ProgrammedValues.GpsMode = IscComm.TireAndGearInfo.GPSModes.FineTunedMode;

                string descString;
                // Without factor text the alteration table keeps the scalers from the loaded file.
                if (txtNewOverallRatio.Text != "")
                {
                    // The factor is stored in thousandths, so "0.968" gives 968.
                    float val = Convert.ToSingle(txtNewOverallRatio.Text);
                    mMasterParmReadFromFile.ProgrammedValues.OverallRatio = (uint)(val * 1000.0F);

                    //now have to update the device alterations

                    uint val3scaler = (uint)(val * 1000.0F);
                    // Rounds the scaler to the nearest ten. For 968: 96.8 + 0.5 = 97.3, truncated
                    // to 97, giving 970. For 1234: 123.4 + 0.5 = 123.9, truncated to 123, giving
                    // 1230.
                    uint qSpeedo = ((uint)(((float)mMasterParmReadFromFile.ProgrammedValues.OverallRatio / 10.0F) + 0.5F)) * 10;

                    // Rewrites at most the first eight alteration entries, and never more than
                    // AltCnt.
                    for (int i = 0; ((i < mMasterParmReadFromFile.AltCnt) && (i < 8)); i++)
                    {
                        // When the file's CAN speed field holds that marker, an entry whose Id is
                        // 0x3D1 or 0x370 gets the Bpr value if the scaler lies strictly between
                        // Tseg1 and Tseg2. Every other entry then gets the rounded qSpeedo.
                        // Without the marker, each entry gets the unrounded scaler.
                        if (mMasterParmReadFromFile.CANSpeed.Speed == 0xBADFADE)     // this is a correction factor for all CAN bus vehicles using 500k motorsport
                        {
                            if ((val3scaler > mMasterParmReadFromFile.CANSpeed.Tseg1)
                                 && (val3scaler < mMasterParmReadFromFile.CANSpeed.Tseg2) &&
                                 ((mMasterParmReadFromFile.AltTab[i].Id == 0x3D1) || (mMasterParmReadFromFile.AltTab[i].Id == 0x370)))
                            {
                                mMasterParmReadFromFile.AltTab[i].Scaler = mMasterParmReadFromFile.CANSpeed.Bpr;
                            }
                            else mMasterParmReadFromFile.AltTab[i].Scaler = qSpeedo;
                        }
                        else mMasterParmReadFromFile.AltTab[i].Scaler = val3scaler;
                    }
                }

                // The name is built the same way as txtNewVehicleConfiguration, so "2015 Make
                // Model with Adaptive Cruise" becomes "2015 Make Model w/ACC".
                descString = cmbYears.Text + " " + cmbMakes.Text + " " + cmbModels.Text;
                descString = descString.Replace("with Adaptive Cruise", "w/ACC");   // Condense name
                int i1;
                // The name buffer is zeroed first so that a shorter new name leaves no tail of the
                // old one.
                for (i1 = 0; (i1 < mMasterParmReadFromFile.Name.Length); i1++)
                {
                    mMasterParmReadFromFile.Name[i1] = 0;
                };
                // Copies at most Name.Length characters, so longer names are cut off. Each char is
                // narrowed to a byte, which keeps only its low eight bits.
                for (i1 = 0; ((i1 < mMasterParmReadFromFile.Name.Length) && (i1 < descString.Length)); i1++)
                {
                    mMasterParmReadFromFile.Name[i1] = (byte)descString[i1];
                };
            }
            catch (Exception)
            {
                // Any failure while building the block shows this message and closes the form.
                MessageBox.Show(this, "An error occurred trying to build a configuration file to be programmed into the module.\r\n" +
                                    "\r\nThe configuration software will now close." +
                                    "\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n" +
                                    "\r\n", "Could Not Connect",
                MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
        }

        private void ClearOldTireMetric()
        {
            // Each assignment raises txtBox_OldTsMetric_TextChanged. While the other fields are
            // still filled, that handler blanks the inch box, so the confirmed keystroke lands in
            // an empty box.
            txtOldTireAspectRatio.Text = "";
            txtOldTireDiameter.Text = "";
            txtOldTireWidth.Text = "";
        }

        private void ClearNewTireMetric()
        {
            // Mirrors ClearOldTireMetric for the new tire. Each cleared field raises its handler,
            // which blanks the new inch box while the other metric fields still hold text.
            txtNewTireAspectRatio.Text = "";
            txtNewTireDiameter.Text = "";
            txtNewTireWidth.Text = "";
        }

        #region Data Base functions
        /// <summary>
        /// Method to load all tables from the server and populate all controls
        /// with the data from the tables (Years, Makes, Models). Once the database is loaded
        /// it will be updated with the latest inmformation from the server as it becomes available at the server
        /// </summary>
        private int LoadAllTables()
        {
            // Downloads the lookup tables in one call and binds Years, MAKES and MODELS to the
            // three combo boxes. Makes and models are bound through DataViews whose RowFilter
            // narrows them later. The selection handlers are attached only after binding.
            int result = -1;
            try
            {
                if (EnableProxy())
                {
                    TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                    header.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                    header.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                    mUs.S_HeaderValue = header;
                    System.Windows.Forms.Application.DoEvents();
                    mIscTables = mUs.GetIscTables(true);
                    System.Windows.Forms.Application.DoEvents();
                    // Without a Years table nothing is bound. No configuration can then be
                    // selected, so Program stays disabled.
                    if ((mIscTables.Tables.Count > 0) && (mIscTables.Tables["Years"] != null))
                    {
                        cmbYears.DataSource = mIscTables.Tables["Years"];
                        cmbYears.DisplayMember = "Year";
                        cmbYears.ValueMember = "Isc_YearId";
                        cmbYears.SelectedIndexChanged += cmbYears_SelectedIndexChanged;

                        mMakesDv = new DataView(mIscTables.Tables["MAKES"]);
                        cmbMakes.DataSource = mMakesDv;
                        cmbMakes.DisplayMember = "Make";
                        cmbMakes.ValueMember = "Isc_MakeId";
                        // Makes and models start disabled. LoadMakesByYear and LoadModelsByMake
                        // enable them once a parent value is picked.
                        cmbMakes.Enabled = false;
                        cmbMakes.SelectedIndexChanged += cmbMakes_SelectedIndexChanged;

                        mModelsDv = new DataView(mIscTables.Tables["MODELS"]);
                        cmbModels.DataSource = mModelsDv;
                        cmbModels.DisplayMember = "Model";
                        cmbModels.ValueMember = "Isc_ModelId";
                        cmbModels.Enabled = false;
                        cmbModels.SelectedIndexChanged += cmbModels_SelectedIndexChanged;
                    }
                    else
                    {
                        result = -1;
                    }
                }
                else
                {
                    // A proxy failure closes the form.
                    DisplayErrorMsg("Error I003 ");
                    result = -1;
                }
                return result;
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I002 " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Method to load the makes table by the selected year. Makes will be available based on the selected year.
        /// </summary>
        private int LoadMakesByYear()
        {
            int result = -1;
            int yearId = 0;
            try
            {
                // Index 0 counts as no year. In that case the makes list is reset to index 0 and
                // disabled.
                if (cmbYears.SelectedIndex > 0)
                {
                    // SelectedValue holds the Isc_YearId column, and the cast expects an int.
                    yearId = (int)cmbYears.SelectedValue;
                    // Keeps the makes for that year plus the row whose Isc_MakeId is 0. For year
                    // id 7 the filter is "Isc_YearId = '7' OR Isc_MakeId = 0".
                    mMakesDv.RowFilter = "Isc_YearId = '" + yearId.ToString() + "' OR Isc_MakeId = 0";
                    System.Windows.Forms.Application.DoEvents();
                    if (mMakesDv.Count > 0)
                    {
                        cmbMakes.Enabled = true;
                        // A change of index raises cmbMakes_SelectedIndexChanged, which in turn
                        // refilters or resets the models list.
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
                return result;
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I004 " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Method to load the models table by the selected make and year. Models will be available based on the selected year and make.
        /// </summary>
        private int LoadModelsByMake()
        {
            int result = -1;
            int makeId = 0;
            int yearId = 0;
            try
            {
                // Models are narrowed only when both a year and a make beyond index 0 are
                // selected.
                if ((cmbYears.SelectedIndex > 0) && (cmbMakes.SelectedIndex > 0))
                {
                    yearId = (int)cmbYears.SelectedValue;
                    makeId = (int)cmbMakes.SelectedValue;
                    // For year 7 and make 3 the filter is "(Isc_YearId = '7' AND Isc_MakeId = '3')
                    // OR Isc_ModelId = 0", so the row with id 0 is always kept.
                    mModelsDv.RowFilter = "(Isc_YearId = '" + yearId.ToString() + "' AND Isc_MakeId = '" + makeId.ToString() + "') OR Isc_ModelId = 0";
                    System.Windows.Forms.Application.DoEvents();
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
                return result;
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I005 " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Method to fill the mConfigId variable with the configuration identifier based
        /// on the year, make, and model selections. The configuration identifier is used in
        /// the EparamFile table to identify the configuration parameter file.
        /// </summary>
        private void GetSelectedConfigFileName()
        {
            // Resolves a complete year, make and model choice to a configuration. It looks up the
            // YearsToModelsToEparamFiles row, which supplies mConfigId and the ratio limits, and
            // loads that row's parameter file image into mMasterParmReadFromFile after size,
            // checksum and validity checks. An incomplete choice clears the configuration, and
            // both paths end by re-validating Program.
            int eparamfileId = 0;
            int i = 0;
            int modelsId = 0;
            // Cleared at the start so that a failed lookup leaves no configuration selected.
            mConfigId = 0;
            DataRow[] data;
            DataRow[] eparamData;
            byte[] configFile = new byte[0];
            int min;

            try
            {
                if ((cmbYears.SelectedIndex > 0) && (cmbMakes.SelectedIndex > 0) && (cmbModels.SelectedIndex > 0))
                {

                    modelsId = (int)cmbModels.SelectedValue;
                    i = (int)cmbYears.SelectedValue;
                    // Make is not part of this filter, because the link table is matched by year
                    // and model only.
                    data = mIscTables.Tables["YearsToModelsToEparamFiles"].Select("Isc_YearId = '" + i.ToString() + "' AND Isc_ModelId = '" + modelsId.ToString() + "'");
                    if ((data == null) || (data.Length < 1))
                    {
                        DisplayErrorMsg("Error I007 - y=" + i.ToString() + " md=" + modelsId.ToString());
                    }
                    else
                    {
                        eparamfileId = (int)data[0]["Isc_EparamFileId"];
                        mConfigId = (uint)((int)data[0]["Isc_YearsToModelsToEparamFileId"]);
                        // Limits are stored in thousandths, so 850 and 1500 become 0.85 and 1.5.
                        min = (int)data[0]["Isc_MinRatio"];
                        mMinRatio = (float)min / 1000.0F;
                        min = (int)data[0]["Isc_MaxRatio"];
                        mMaxRatio = (float)min / 1000.0F;
                        eparamData = mIscTables.Tables["EparamFiles"].Select("Isc_EparamFileId = '" + eparamfileId.ToString() + "'");
                        string descString = cmbYears.Text + " " + cmbMakes.Text + " " + cmbModels.Text;
                        txtNewVehicleConfiguration.Text = descString.Replace("with Adaptive Cruise", "w/ACC");   // Condense name
                        configFile = new byte[((byte[])eparamData[0]["EpramFileImage"]).Length];
                        Array.Copy((byte[])eparamData[0]["EpramFileImage"], configFile, ((byte[])eparamData[0]["EpramFileImage"]).Length);
                        // The image must be exactly 448 bytes. Any other length is reported and
                        // closes the form.
                        if (configFile.Length != 448)
                        {
                            DisplayErrorMsg("Error I008 Invalid parameter file size- sz=" + configFile.Length.ToString());
                        }
                        else
                        {
                            // The checksum is checked on the raw bytes before they are parsed.
                            if (IscComm.ValidateMasterParameterFile(configFile, true))
                            {
                                mMasterParmReadFromFile = new IscComm.MasterParm(configFile, true);
                                if (!mMasterParmReadFromFile.IsValid)
                                {
                                    // The error text includes the first four bytes in hex to help
                                    // diagnose a bad file.
                                    DisplayErrorMsg("Error I011 Invalid parameter file from database for - y=" + i.ToString() + " md=" + modelsId.ToString() + " - mn=0X" + configFile[0].ToString("X1") + configFile[1].ToString("X1") + configFile[2].ToString("X1") + configFile[3].ToString("X1"));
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
                    // Incomplete selection: the block is emptied and both limits are set to 0.
                    // ProgramModule enforces a limit only when it is above 0.
                    mMasterParmReadFromFile = new IscComm.MasterParm();
                    mConfigId = 0;
                    mMaxRatio = 0.0F;
                    mMinRatio = 0.0F;
                }
                ValidateForProgrammingModule();
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I006 " + e.Message);
            }
        }

        /// <summary>
        /// Method to set selections in the controls of the GUI based on the
        /// passed configuration identifiers.
        /// </summary>
        /// <param name="ConfigId">The configuration identifier to lookup in the
        /// years, makes, models lists.</param>
        private void GetYMMFromConfigID(uint ConfigId)
        {
            // Looks up year, make and model from a stored configuration id. The link row gives the
            // year and the model, and the make comes from the MODELS row for that pair. The combo
            // boxes are then set from parent to child.
            DataRow[] data;
            DataRow[] moData;
            int yearsId = 0;
            int modelsId = 0;
            int makesId = 0;

            data = mIscTables.Tables["YearsToModelsToEparamFiles"].Select("Isc_YearsToModelsToEparamFileId = '" + ConfigId.ToString() + "'");
            if ((data != null) && (data.Length != 0))
            {
                yearsId = (int)data[0]["Isc_YearId"];
                modelsId = (int)data[0]["Isc_ModelId"];
                moData = mIscTables.Tables["MODELS"].Select("Isc_YearId = '" + yearsId.ToString() + "' AND Isc_ModelId = '" + modelsId.ToString() + "'");

                if ((moData != null) && (moData.Length != 0))
                {
                    makesId = (int)moData[0]["Isc_MakeId"];
                    // All three ids must be positive. Otherwise the combo boxes are left unchanged
                    // and no error is shown.
                    if ((yearsId > 0) && (modelsId > 0) && (makesId > 0))
                    {
                        // Setting the year raises cmbYears_SelectedIndexChanged, which filters the
                        // makes and resets mMasterParmReadFromFile. The explicit LoadMakesByYear
                        // repeats the filter so that the make exists in the list before it is set.
                        // Setting the model last triggers GetSelectedConfigFileName, which loads
                        // the file and the limits.
                        cmbYears.SelectedValue = yearsId;
                        LoadMakesByYear();
                        cmbMakes.SelectedValue = makesId;
                        LoadModelsByMake();
                        cmbModels.SelectedValue = modelsId;
                    }
                }
                else
                {
                    // A missing MODELS row closes the form through DisplayErrorMsg.
                    DisplayErrorMsg("Error I008 - GetYMMFromConfigID");
                }
            }
            else
            {
                // An unknown configuration id closes the form through DisplayErrorMsg.
                DisplayErrorMsg("Error I007 - GetYMMFromConfigID");
            }
        }
        #endregion

        #region Event Handlers for Form Controls
        /// <summary>
        /// Method to calculate the new overall scale factor based on the values of the
        /// selcions in the controls of the GUI.
        /// </summary>
        private void CalculateNewOverallRatio()
        {
            // Computes the factor for the selected mode, writes it to txtNewOverallRatio and
            // mNewOverallRatio, then re-validates Program. Both partial factors start at 1, so an
            // unchecked or incomplete part makes no change.
            float curTireSize = 1.0F;
            float gearRatio = 1.0F;
            float calcValue = 1.0F;

            try
            {
                if (rbScaleModeTireGear.Checked)
                {
                    if (chkGearsNonStock.Checked)
                    {
                        if ((txtOldGearRatio.Text.Length > 0) && (txtNewGearRatio.Text.Length > 0))
                        {
                            // The gear factor is old over new, so 3.73 / 4.10 gives 0.9098.
                            gearRatio = (Convert.ToSingle(txtOldGearRatio.Text) / Convert.ToSingle(txtNewGearRatio.Text));
                        }
                    }
                    if (chkTiresNonStock.Checked)
                    {
                        if ((txtOldTireSizeInches.Text.Length > 0) && (txtNewTireSizeInches.Text.Length > 0))
                        {
                            // The tire factor is new over old, so 33 / 31 gives 1.0645. Combined
                            // with the gear example, 1.0645 × 0.9098 = 0.96845, which displays as
                            // "0.968".
                            curTireSize = (Convert.ToSingle(txtNewTireSizeInches.Text) / Convert.ToSingle(txtOldTireSizeInches.Text));
                        }
                    }
                    calcValue = curTireSize * gearRatio;
                }
                else
                {
                    if ((txtSpeedometerSpeed.Text.Length > 0) && (txtGpsSpeed.Text.Length > 0))
                    {
                        if (rbGpsFirstTimeSetup.Checked)
                        {
                            // First-time setup divides GPS speed by speedometer speed, so 60 / 65
                            // gives 0.923.
                            calcValue = (Convert.ToSingle(txtGpsSpeed.Text) / Convert.ToSingle(txtSpeedometerSpeed.Text));
                        }
                        else
                        {
                            // Fine-tune shifts the current factor by the relative error: 0.923 +
                            // (60 / 62 − 1) = 0.923 − 0.032 = 0.891. This relies on
                            // txtGpsCurrentModuleRatio having been filled when fine-tune was
                            // selected; both intermediate values are also shown.
                            calcValue = (Convert.ToSingle(txtGpsCurrentModuleRatio.Text) + ((Convert.ToSingle(txtGpsSpeed.Text) / Convert.ToSingle(txtSpeedometerSpeed.Text)) - 1.0F));
                            txtGpsAdjustedNewOverallRatio.Text = calcValue.ToString("0.000");
                            txtGpsAdjustedRatio.Text = (Convert.ToSingle(txtGpsSpeed.Text) / Convert.ToSingle(txtSpeedometerSpeed.Text)).ToString("0.000");
                        }
                    }
                    else
                    {
                        // If either speed is missing, the factor stays at 1.
                        calcValue = 1.0F;
                    }
                }
                if (calcValue == 1.0F)
                {
                    txtNewOverallRatio.Text = "1.000";
                }
                else
                {
                    txtNewOverallRatio.Text = calcValue.ToString("0.000");
                }
                // ValidateForProgrammingModule compares mNewOverallRatio with the minimum ratio.
                mNewOverallRatio = calcValue;
                ValidateForProgrammingModule();
            }
            catch (Exception e)
            {
                // A parse failure closes the form.
                DisplayErrorMsg("Error I009 - " + e.Message);
            }
        }

        /// <summary>
        /// Method to calculate the new tire size from metric values.
        /// </summary>
        private void CalculateNewTireSizeFromMetric()
        {
            // Derives the inch size once all three metric fields are filled. If only some are
            // filled, the inch box is blanked so a stale size is not used. A width below 100 is
            // taken as the overall size itself, so "33" in the width box gives 33.00 whatever the
            // other fields hold.
            float TireSize = 0.0F;
            try
            {
                if ((txtNewTireAspectRatio.Text.Length > 0) && (txtNewTireDiameter.Text.Length > 0) && (txtNewTireWidth.Text.Length > 0))
                {
                    float Width = Convert.ToSingle(txtNewTireWidth.Text);
                    if (Width < 100)
                    {
                        TireSize = Width;
                    }
                    else
                    {
                        TireSize = ConvertMetricToInches(Convert.ToSingle(txtNewTireWidth.Text), Convert.ToSingle(txtNewTireAspectRatio.Text), Convert.ToSingle(txtNewTireDiameter.Text));

                    }
                    // A result of zero or less leaves the inch box unchanged.
                    if (TireSize > 0.0)
                    {
                        txtNewTireSizeInches.Text = TireSize.ToString("0.00");
                    }
                }
                else
                {
                    if (((txtNewTireAspectRatio.Text.Length > 0) || (txtNewTireDiameter.Text.Length > 0)) || (txtNewTireWidth.Text.Length > 0))
                    {
                        txtNewTireSizeInches.Text = "";
                    }
                }
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I010 - " + e.Message);
            }
        }

        /// <summary>
        /// Method to calculate the old tire size from metric values.
        /// </summary>
        private void CalculateOldTireSizeFromMetric()
        {
            // Same rules as CalculateNewTireSizeFromMetric, applied to the old tire fields.
            float TireSize = 0.0F;
            try
            {
                if ((txtOldTireAspectRatio.Text.Length > 0) && (txtOldTireDiameter.Text.Length > 0) && (txtOldTireWidth.Text.Length > 0))
                {
                    float Width = Convert.ToSingle(txtOldTireWidth.Text);
                    if (Width < 100)
                    {
                        TireSize = Width;
                    }
                    else
                    {
                        TireSize = ConvertMetricToInches(Convert.ToSingle(txtOldTireWidth.Text), Convert.ToSingle(txtOldTireAspectRatio.Text), Convert.ToSingle(txtOldTireDiameter.Text));
                    }

                    if (TireSize > 0.0)
                    {
                        txtOldTireSizeInches.Text = TireSize.ToString("0.00");
                    }
                }
                else
                {
                    if (((txtOldTireAspectRatio.Text.Length > 0) || (txtOldTireDiameter.Text.Length > 0)) || (txtOldTireWidth.Text.Length > 0))
                    {
                        txtOldTireSizeInches.Text = "";
                    }
                }
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I011 - " + e.Message);
            }
        }

        /// <summary>
        /// Method to convert Metric to inches.
        /// </summary>
        /// <param name="Width">The tore width in metric.</param>
        /// <param name="AspectRatio">The tire profile or aspect ratio.</param>
        /// <param name="Diameter">The tire wheel diameter.</param>
        private float ConvertMetricToInches(float Width, float AspectRatio, float Diameter)
        {
            // The sidewall in millimetres is width times aspect percent; dividing by 2540 turns it
            // into inches and removes the percent, then it is doubled for top and bottom and the
            // rim is added. For 265/70R17: 265 × 70 / 2540 = 7.30, × 2 = 14.61, + 17 = 31.61.
            float TireSize = 0.0F;
            try
            {
                TireSize = (((Width * AspectRatio) / 2540.0F) * 2.0F) + Diameter;
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I013 - " + e.Message);
            }
            return TireSize;
        }

        /// <summary>
        /// Method to program the configuration file and tire and gear
        /// selections to the connected module.
        /// </summary>
        private bool ProgramModule()
        {
            // Opens a session without the firmware check, checks the factor against the limits,
            // then builds and writes the block. On success it reads the module back, reports to
            // the server and refreshes the controls. Exit is disabled meanwhile, and the finally
            // block closes the session on every path.
            bool result = false;

            btnExit.Enabled = false;
            mSuccessfulProgram = false;

            try
            {
                if (ConnectToModule(false))
                {
                    lblStatus.Text = "Programming Module\r\nDo not disconnect from PC";
                    // Checks the text box value, not mNewOverallRatio. Each bound applies only
                    // when it is above 0, so a minimum of 0.85 rejects 0.80 while a maximum of 0
                    // allows any value.
                    float maxOverallRatio = Convert.ToSingle(txtNewOverallRatio.Text);
                    if ((mMinRatio > 0.0) && (maxOverallRatio < mMinRatio))
                    {
                        MessageBox.Show(this, "The Minimum Overall Ratio for this application must be equal or greater than " + mMinRatio.ToString("0.00") + ".\r\nThe Selected Overall Ratio is " + maxOverallRatio.ToString("0.00") + ".\r\nPlease adjust settings accordingly.", "Overall Ratio Set Too Low", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else if ((mMaxRatio > 0.0) && (maxOverallRatio > mMaxRatio))
                    {
                        MessageBox.Show(this, "The Maximum Overall Ratio for this application must be equal or less than " + mMaxRatio.ToString("0.00") + ".\r\nThe Selected Overall Ratio is " + maxOverallRatio.ToString("0.00") + ".\r\nPlease adjust settings accordingly.", "Overall Ratio Set Too High", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Create the configuration file to program from the selections
                        BuildMasterParmFromSelections();
                        mSuccessfulProgram = mIscComm.WriteMasterParameterToModule(mMasterParmReadFromFile);

                        result = mSuccessfulProgram;
                        if (mSuccessfulProgram)
                        {
                            lblStatus.Text = "Module was successfully programmed!\r\nIt is safe to disconnect the module from the PC";
                            // The read-back replaces the cached file, so the refresh below shows
                            // what the module actually holds.
                            mIscComm.ReadMasterParm(ref mIscComm.InlineDeviceDetails.MasterParamFile);
                            mMasterParmReadFromDevice = mIscComm.InlineDeviceDetails.MasterParamFile;
                            // Reporting happens while the session is still open, because it reads
                            // the serial number from mIscComm.
                            SendProgrammedValuesToPellevel();
                            SetControlsFromModuleData();
                        }
                        else
                        {
                            lblStatus.Text = "Error programming module";
                            MessageBox.Show(this, "An error occurred while programming the inline module.\r\nThe module Was Not programmed.\r\nPlease try again.\r\n\r\nIf this problem continues, contact Tech Support.", "Program Failed", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                    btnExit.Enabled = true;
                }
                else
                {
                    MessageBox.Show(this, "The configuration software could not connect to the inline module.\r\n" +
                                        "\r\nThe configuration software will now close." +
                                        "\r\nTo reconfigure the module, or configure another module, reconnect the module to the PC and click the Update or Configure button in the Tuner Update application.\r\n" +
                                        "\r\n", "Could Not Connect",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception e)
            {
                DisplayErrorMsg("Error I013 - " + e.Message);
            }
            finally
            {
                // Closes the session on success, failure and exception alike.
                DisconnectFromDevice();
            }

            return result;
        }

        private void SendProgrammedValuesToPellevel()
        {
            // Reports the programmed settings to the server, keyed by the module's serial number.
            // Fields that the chosen mode does not use are sent as "N/A". Exceptions are
            // swallowed, so a reporting failure never changes the programming outcome shown to the
            // user.
            TunerUpdate1.ISC_SerialNumbersToProgrammedInfo tp = new TunerUpdate1.ISC_SerialNumbersToProgrammedInfo();

            // Pull in common data
            try
            {
                // Common fields are taken from the block that was just written, not from the
                // read-back.
                tp.Isc_YearsToModelsToEparamFileId = (int)mMasterParmReadFromFile.ProgrammedValues.ConfigurationId;
                tp.Name = txtNewVehicleConfiguration.Text;
                tp.ProgrammedSuccessfully = mSuccessfulProgram.ToString();
                tp.ScaleMode = mMasterParmReadFromFile.ProgrammedValues.ScaleMode.ToString();
                tp.SerialNumberId = 0; // This is set at the server
                tp.NewOverallScaleFactor = mMasterParmReadFromFile.ProgrammedValues.OverallRatioStr;


                if (mMasterParmReadFromFile.ProgrammedValues.ScaleMode == IscComm.TireAndGearInfo.ScaleModes.TireAndOrGearRatioEntryMode)
                {
                    tp.GPSMode = "N/A"; // Is not used by this mode
                    tp.GPSSpeedEntered = "N/A";
                    tp.SpeedometerSpeedEntered = "N/A";
                    tp.GPSMode = "N/A";

                    tp.TireAreNotStock = mMasterParmReadFromFile.ProgrammedValues.TiresAreNonStock.ToString();
                    tp.GearsAreNotStock = mMasterParmReadFromFile.ProgrammedValues.GearsAreNonStock.ToString();

                    if (mMasterParmReadFromFile.ProgrammedValues.TiresAreNonStock)
                    {
                        tp.NewTireSizeAspectRatio = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeAspectRatioStr;
                        tp.NewTireSizeDiamater = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeDiameterStr;
                        tp.NewTireSizeInches = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeInchesStr;
                        tp.NewTireSizeWidthOrHeigth = mMasterParmReadFromFile.ProgrammedValues.NewTireSizeHeightorWidthStr;
                        tp.OldTireSizeAspectRatio = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeAspectRatioStr;
                        tp.OldTireSizeDiamater = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeDiameterStr;
                        tp.OldTireSizeInches = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeInchesStr;
                        tp.OldTireSizeWidthOrHeigth = mMasterParmReadFromFile.ProgrammedValues.OldTireSizeHeightorWidthStr;
                    }
                    else
                    {
                        tp.NewTireSizeAspectRatio = "N/A";
                        tp.NewTireSizeDiamater = "N/A";
                        tp.NewTireSizeInches = "N/A";
                        tp.NewTireSizeWidthOrHeigth = "N/A";
                        tp.OldTireSizeAspectRatio = "N/A";
                        tp.OldTireSizeDiamater = "N/A";
                        tp.OldTireSizeInches = "N/A";
                        tp.OldTireSizeWidthOrHeigth = "N/A";
                    }

                    if (mMasterParmReadFromFile.ProgrammedValues.GearsAreNonStock)
                    {
                        tp.OldGearRatio = mMasterParmReadFromFile.ProgrammedValues.OldGearRatioStr;
                        tp.NewGearRatio = mMasterParmReadFromFile.ProgrammedValues.NewGearRatioStr;
                    }
                    else
                    {
                        tp.OldGearRatio = "N/A";
                        tp.NewGearRatio = "N/A";
                    }
                }
                else
                {
                    tp.TireAreNotStock = "N/A";
                    tp.GearsAreNotStock = "N/A";
                    tp.OldGearRatio = "N/A";
                    tp.NewGearRatio = "N/A";

                    tp.NewTireSizeAspectRatio = "N/A";
                    tp.NewTireSizeDiamater = "N/A";
                    tp.NewTireSizeInches = "N/A";
                    tp.NewTireSizeWidthOrHeigth = "N/A";
                    tp.OldTireSizeAspectRatio = "N/A";
                    tp.OldTireSizeDiamater = "N/A";
                    tp.OldTireSizeInches = "N/A";
                    tp.OldTireSizeWidthOrHeigth = "N/A";

                    tp.GPSSpeedEntered = mMasterParmReadFromFile.ProgrammedValues.GpsSpeedStr;
                    tp.SpeedometerSpeedEntered = mMasterParmReadFromFile.ProgrammedValues.SpeedometerSpeedStr;
                    tp.GPSMode = mMasterParmReadFromFile.ProgrammedValues.GpsMode.ToString();
                }

                // Attaches a different header from the one used for update checks and table
                // downloads.
                if (EnableProxy())
                {
                    TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                    header.Username = "YOUR_RESULTS_SERVICE_USERNAME";
                    header.Password = "YOUR_RESULTS_SERVICE_PASSWORD";
                    mUs.S_HeaderValue = header;

                    System.Windows.Forms.Application.DoEvents();
                    mUs.InsertInlineCofigProgrammedResultsBySerialNumber(mIscComm.InlineDeviceDetails.SerialNumberInt, tp);
                    System.Windows.Forms.Application.DoEvents();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Controls Validation
        /// <summary>
        /// Method to validate key pressed is between 0-9 or decimal point or backspace
        ///    ASCII set.
        /// </summary>
        /// <param name="sender">The object source from which the event event came.</param>
        /// <param name="e">Key press event arguments (such as key character value).</param>
        private bool ValidateKeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts digits, backspace (character 8) and one decimal point. A second '.' is
            // refused when the box already contains one. An exception, such as a sender that is
            // not a TextBox, rejects the key.
            bool isValid = false;
            try
            {
                if ((e.KeyChar == '.') && (((TextBox)sender).Text.Contains(".")))
                {
                    isValid = false;
                }
                else if ((e.KeyChar != '.') && (e.KeyChar != 8) && (!Char.IsDigit(e.KeyChar)))
                {
                    isValid = false;
                }
                else
                {
                    isValid = true;
                }
                return isValid;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Method to validate text changed. If text is not numeric, it will display 0.0 or 0
        /// </summary>
        /// <param name="sender">The object source from which the event event came.</param>
        private bool ValidateDataEntryOnTextChanged(object sender)
        {
            // Normalizes text while it is typed. A whole number is re-rendered through UInt16, so
            // "007" becomes "7". Anything else falls to the catch block below.
            try
            {
                if (((TextBox)sender).Text == "")
                {
                    return false;
                }
                ((TextBox)sender).Text = Convert.ToUInt16(((TextBox)sender).Text).ToString();
                return true;
            }
            catch
            {
                try
                {
                    // Text ending in "." is left alone so the user can keep typing decimals.
                    // Otherwise one digit after the point keeps one decimal, as in "3.7", and two
                    // or more are formatted to two decimals.
                    if (!((TextBox)sender).Text.EndsWith("."))
                    {
                        int index = ((TextBox)sender).Text.IndexOf(".");
                        String substring = ((TextBox)sender).Text.Substring(index);

                        if (substring.Length == 2)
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
                    // The caret is moved to the end because reassigning Text moves it.
                    return true;
                }
                catch
                {
                    // Unparseable text returns false and is left as typed. An example is "65536",
                    // which overflows UInt16 and has no point.
                    return false;
                }
            }
        }

        /// <summary>
        /// Method to validate text. If text is not numeric, it will display 0.00 or 0
        /// </summary>
        /// <param name="sender">The object source from which the event event came.</param>
        private bool ValidateDataEntry(object sender)
        {

            // On leaving a box, a whole number is normalized as above and any other number is
            // forced to two decimals, so "3.7" becomes "3.70" and "3." becomes "3.00". Unparseable
            // text returns false and is left unchanged.
            try
            {
                if (((TextBox)sender).Text == "")
                {
                    return false;
                }
                ((TextBox)sender).Text = Convert.ToUInt16(((TextBox)sender).Text).ToString();
                return true;
            }
            catch
            {
                try
                {
                    ((TextBox)sender).Text = Convert.ToSingle(((TextBox)sender).Text).ToString("0.00");
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Method validate all inputs are valid before enabling Program Module button.
        /// </summary>
        private void ValidateForProgrammingModule()
        {
            // Program is enabled only with a selected configuration, a factor not below the
            // minimum, factor text present, a parameter block and a connected device. Tire and
            // gear mode also needs at least one non-stock box checked, with both its old and new
            // values filled; GPS mode needs both speeds. The maximum is checked only in
            // ProgramModule.
            if ((mConfigId > 0) && (mNewOverallRatio >= mMinRatio) && ((int)txtNewOverallRatio.Text.Length > 0) && (mMasterParmReadFromFile != null) && mDeviceIsConnected)
            {

                if (rbScaleModeTireGear.Checked)
                {
                    if (!chkTiresNonStock.Checked && !chkGearsNonStock.Checked)
                    {
                        btnProgramModule.Enabled = false;
                    }
                    else
                    {
                        if (chkTiresNonStock.Checked && ((txtOldTireSizeInches.Text == "") || (txtNewTireSizeInches.Text == "")))
                        {
                            btnProgramModule.Enabled = false;
                        }
                        else
                        {
                            if (chkGearsNonStock.Checked && ((txtOldGearRatio.Text == "") || (txtNewGearRatio.Text == "")))
                            {
                                btnProgramModule.Enabled = false;
                            }
                            else btnProgramModule.Enabled = true;
                        }
                    }
                }
                else
                {
                    if ((txtSpeedometerSpeed.Text == "") || (txtGpsSpeed.Text == ""))
                    {
                        btnProgramModule.Enabled = false;
                    }
                    else
                    {
                        btnProgramModule.Enabled = true;
                    }
                }
            }
            else
            {
                btnProgramModule.Enabled = false;
            }
        }
        #endregion
        #region GUI Control Events
        /// <summary>
        /// Method to validate key pressed is between 0-9 or decimal point or backspace
        /// ASCII set. Everything Else is rejected.
        /// </summary>
        private void txtBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Setting Handled to true discards the typed character.
            e.Handled = !ValidateKeyPress(sender, e);
        }

        /// <summary>
        /// Method to validate key pressed is between 0-9 or decimal point or backspace
        /// ASCII set. Everything Else is rejected. Entering a value clears the old metric tire values
        /// after confirmation.
        /// </summary>
        private void txtBox_OldTsInchesKeyPress(object sender, KeyPressEventArgs e)
        {
            // Typing into the inch box while any old metric field holds text asks for confirmation
            // first. OK clears the metric fields and lets the key through, and Cancel drops the
            // key. The prompt appears for every accepted key, backspace included, while a metric
            // field is filled.
            bool isValid = ValidateKeyPress(sender, e);
            if (isValid)
            {
                if (((txtOldTireWidth.Text != "") || (txtOldTireAspectRatio.Text != "")) || (txtOldTireDiameter.Text != ""))
                {
                    if (MessageBox.Show(this, "Entering the Old tire in inches size manually will erase the previously entered Metric\\Standard Old tire values.\r\n\r\nSelect OK to continue or Cancel to cancel", "Confirm Action", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        ClearOldTireMetric();
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                else isValid = true;
            }
            e.Handled = !isValid;
        }

        /// <summary>
        /// Method to validate key pressed is between 0-9 or decimal point or backspace
        /// ASCII set. Everything Else is rejected. Entering a value clears the new metric tire values
        /// after confirmation.
        /// </summary>
        private void txtBox_NewTsInchesKeyPress(object sender, KeyPressEventArgs e)
        {
            // Same confirmation rule as the old-tire handler, applied to the new tire's inch and
            // metric fields.
            bool isValid = ValidateKeyPress(sender, e);
            if (isValid)
            {
                if (((txtNewTireWidth.Text != "") || (txtNewTireAspectRatio.Text != "")) || (txtNewTireDiameter.Text != ""))
                {
                    if (MessageBox.Show(this, "Entering the New tire size in inches manually will erase the previously entered Metric\\Standard New tire values.\r\n\r\nSelect OK to continue or Cancel to cancel", "Confirm Action", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        ClearNewTireMetric();
                        isValid = true;
                    }
                    else
                    {
                        isValid = false;
                    }
                }
                else isValid = true;
            }
            e.Handled = !isValid;
        }

        /// <summary>
        /// Event handler tiggered when the text in control is changed. If the text does
        /// contain a decimal point, the value is formatted with 1 or 2 decimal places.
        /// </summary>
        private void txtBox_TextChanged(object sender, EventArgs e)
        {
            // Normalizes before recomputing, so the factor is calculated from the formatted text.
            ValidateDataEntryOnTextChanged(sender);
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Event handler tiggered when the text in control is changed. This variation will
        /// recalculate the old tire size from metric changes.
        /// </summary>
        private void txtBox_OldTsMetric_TextChanged(object sender, EventArgs e)
        {
            // Normalize, refresh the old inch size, then compute the factor. This order matters
            // because the factor reads only the inch boxes.
            ValidateDataEntryOnTextChanged(sender);
            CalculateOldTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Event handler tiggered when the text in control is changed. This variation will
        /// recalculate the new tire size from metric changes.
        /// </summary>
        private void txtBox_NewTsMetric_TextChanged(object sender, EventArgs e)
        {
            // Same order as the old-tire handler, for the new tire fields.
            ValidateDataEntryOnTextChanged(sender);
            CalculateNewTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Event handler tiggered when the control has lost focus. If the text does
        /// contain a decimal point, the value is formatted with 2 decimal places.
        /// </summary>
        private void txtBox_Leave(object sender, EventArgs e)
        {
            // Applies the stricter two-decimal formatting when focus leaves, then recomputes the
            // factor.
            ValidateDataEntry(sender);
            CalculateNewOverallRatio();
        }
        /// <summary>
        /// Event handler tiggered when the control has lost focus. This variation will
        /// recalculate the old tire size from metric changes.
        /// </summary>
        private void txtBox_OldMetric_Leave(object sender, EventArgs e)
        {
            // Formats the field on leaving, then updates the old inch size before the factor.
            ValidateDataEntry(sender);
            CalculateOldTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Event handler tiggered when the control has lost focus. This variation will
        /// recalculate the new tire size from metric changes.
        /// </summary>
        private void txtBox_NewMetric_Leave(object sender, EventArgs e)
        {
            // Formats the field on leaving, then updates the new inch size before the factor.
            ValidateDataEntry(sender);
            CalculateNewTireSizeFromMetric();
            CalculateNewOverallRatio();
        }

        private void txtConfigurationNameFromYmmSelection_TextChanged(object sender, EventArgs e)
        {
        }
        #endregion
        #region Form Event Handlers
        /// <summary>
        /// Event handler tiggered when the Program Module button is clicked.
        /// </summary>
        private void btnProgramModule_Click(object sender, System.EventArgs e)
        {
            // Disabled and repainted before the blocking run so that a second click cannot start
            // another run. It is enabled again afterwards whatever the result.
            btnProgramModule.Enabled = false;
            System.Windows.Forms.Application.DoEvents();
            ProgramModule();
            btnProgramModule.Enabled = true;
        }

        /// <summary>
        /// Event handler tiggered when the Exit button is clicked.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            // Closing runs FormClosing, which disconnects and saves the preference.
            this.Close();
        }

        private void rbScaleModeTireGear_CheckedChanged(object sender, EventArgs e)
        {
            // The two scale-mode radio buttons share a group, so switching either way changes this
            // button's state. This handler therefore covers the GPS mode change as well.
            SetControls();
            CalculateNewOverallRatio();
        }

        private void rbScaleModeGps_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event handler tiggered when the Setup Type GPS setting is changed.
        /// Either First Time Setup, or Fin-Tuning modes.
        /// </summary>
        private void rbGpsFirstTimeSetup_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs when first-time setup is selected and when it is cleared by choosing
                // fine-tune. The speed handlers are detached while the fields are cleared so each
                // clear does not recompute, then attached again.
                SetControls();
                txtGpsSpeed.TextChanged -= txtBox_TextChanged;
                txtSpeedometerSpeed.TextChanged -= txtBox_TextChanged;
                txtSpeedometerSpeed.Text = "";
                txtGpsSpeed.Text = "";
                if (rbGpsCorrectionMode.Checked)
                {
                    // In fine-tune mode, the factor read from the device becomes the base that the
                    // adjustment is added to.
                    txtGpsCurrentModuleRatio.Text = txtOverallRatioFromDevice.Text;
                }
                CalculateNewOverallRatio();
                txtGpsSpeed.TextChanged += txtBox_TextChanged;
                txtSpeedometerSpeed.TextChanged += txtBox_TextChanged;
            }
            catch (Exception e1)
            {
                // Any failure while switching GPS modes closes the form.
                DisplayErrorMsg("Error I015 - " + e1.Message);
            }

        }

        private void rbGpsCorrectionMode_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event handler tiggered when the chkTiresNonStock check box changes.
        /// </summary>
        private void chkTiresNonStock_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Event handler tiggered when the chkGearsNonStock check box changes.
        /// </summary>
        private void chkGearsNonStock_CheckedChanged(object sender, EventArgs e)
        {
            SetControls();
            CalculateNewOverallRatio();
        }

        /// <summary>
        /// Event handler for the chkClearScaleSettingsAfterProgram check box.
        /// </summary>
        private void chkClearScaleSettingsAfterProgram_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Event handler tiggered when the selected years item
        /// changes.
        /// </summary>
        private void cmbYears_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any year change refilters the makes and discards the loaded parameter block, so a
            // previous vehicle's file cannot be written after the selection has moved.
            LoadMakesByYear();
            mMasterParmReadFromFile = new IscComm.MasterParm();
        }

        /// <summary>
        /// Event handler tiggered when the selected makes item
        /// changes.
        /// </summary>
        private void cmbMakes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A make change refilters the models and likewise discards the loaded block.
            LoadModelsByMake();
            mMasterParmReadFromFile = new IscComm.MasterParm();
        }

        /// <summary>
        /// Event handler tiggered when the selected model item
        /// changes.
        /// </summary>
        private void cmbModels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only a model change completes a selection and loads its file.
            GetSelectedConfigFileName();
        }
        #endregion

        private void MUsbSerialPorts_MonitoredComportDisconnected(UsbSerialPorts.MonitoredComportDisconnectedEventArgs ea)
        {
            // The monitor's event may arrive off the UI thread, so the handler runs itself again
            // through Invoke before touching controls.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate {
                    MUsbSerialPorts_MonitoredComportDisconnected(ea);
                }));
                return;
            }

            if (mUsbSerialPorts != null)
            {
                // Stops watching the port and detaches, because the next connect creates a new
                // monitor.
                mUsbSerialPorts.RemoveComportFromMonitor(mComportName);
                mUsbSerialPorts.MonitoredComportDisconnected -= MUsbSerialPorts_MonitoredComportDisconnected;       //don't get event again after creating another
            }
            // The empty port name also makes ConnectToModule refuse until a scan finds a module.
            mComportName = "";  // prevent unwanted poll
            mDeviceIsConnected = false;
            DisconnectFromDevice();
            lblStatus.Text = "Module was disconnected form PC...";
            btnProgramModule.Enabled = false;

            // reset status if chose to not clear
            if (chkClearScaleSettingsAfterProgram.Checked)
            {
                // With the clear option checked, the selection and all fields return to defaults,
                // and setting the year index starts the make and model reset cascade. With it
                // unchecked, the entries are kept but every input group is disabled and only the
                // module information is blanked.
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
            // Starts the one-shot scan that waits for a module to be connected.
            pollTimer.Enabled = true;
            pollTimer.Start();

        }
        private void MIscComm_DoApplicationEvents()
        {
            Application.DoEvents();   // must be visible, allowed to do window functions when not in API call (on save start)
        }

        /// <summary>
        /// Event handler for device connection notifications sent from the API.
        /// </summary>
        /// <param name="ea">The string version of the API data transaction.</param>
        private void MIscComm_DeviceConnectionStatus(UsbSerialLib.DeviceConnectionStatusEventArgs ea)   // v1.7.9
        {
            // IscComm may raise status messages off the UI thread, so the label update is
            // marshalled with Invoke.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                {
                    MIscComm_DeviceConnectionStatus(ea);
                }));
                return;
            }
            lblStatus.Text = ea.Message;
        }

        // button to test the base timer functionality
        private void button1_Click(object sender, EventArgs e)
        {
            // Tries each port listed by UsbSerialPorts and stops at the first that answers
            // Connected. It then runs a full connect on that port, and the finally block closes
            // any session left open.
            lblStatus.Text = "Connecting to module...";
            System.Windows.Forms.Application.DoEvents();

            UsbSerialPorts usbPortsTest = new UsbSerialPorts(false);
            bool success = false;
            try
            {
                string[] serialPortList = usbPortsTest.ListPorts();
                for (int i = 0; i < serialPortList.Length; ++i)
                {
                    IscComm mIscCommTest = new IscComm(serialPortList[i]);

                    if (mIscCommTest.ConnectToModule() == IscComm.ConnectToModuleReturnCodes.Connected)
                    {
                        mIscCommTest.DisconnectFromDevice();
                        mComportName = serialPortList[i];
                        success = true;
                        break;
                    }
                    else
                    {
                        mIscCommTest = null;
                        // A failed probe object is released and the message queue is pumped before
                        // the next port is tried.
                        GC.Collect();
                        Application.DoEvents();
                    }
                }
                if (success)
                {
                    ConnectToModule(true);
                }
            }
            catch
            {
            }
            finally
            {
                DisconnectFromDevice();
            }
        }

        /// <summary>
        /// Polled routine to determine if there is an Inline module actively connected.
        /// </summary>
        /// <param name="source">The timer source from which the event event came.</param>
        private void PollTimer_Elapsed(object source, ElapsedEventArgs e)
        {
            // The timer fires on a pool thread, so the scan is moved onto the UI thread. Each port
            // probe then blocks that thread, and the DoEvents calls between probes keep the window
            // repainting.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate {
                    PollTimer_Elapsed(source, e);
                }));
                return;
            }
            Application.DoEvents();
            bool success = false;
            try
            {
                // Loop through all valid comports and try to connect to device
                lblStatus.Text = "Waiting for module to be connected...";
                // Uses the framework's port list and skips com1, compared in lower case.
                string[] serialPortList = SerialPort.GetPortNames();
                for (int i = 0; i < serialPortList.Length; ++i)
                {
                    if (serialPortList[i].ToLower() == "com1") continue;   // saves time testing 

                    IscComm mIscCommTest = new IscComm(serialPortList[i]);

                    if (mIscCommTest.ConnectToModule() == IscComm.ConnectToModuleReturnCodes.Connected)
                    {
                        // Records the port, serial and part number of the first module that
                        // answers, then closes the probe and waits 100 ms before the full connect
                        // reopens the port.
                        mComportName = serialPortList[i];
                        success = true;
                        mLastConnectedSn = mIscCommTest.InlineDeviceDetails.SerialNumber;       // v1.8.0.52
                        mLastConnectedPn = mIscCommTest.InlineDeviceDetails.PartNumber;       // v1.8.0.52
                        mIscCommTest.DisconnectFromDevice();
                        Thread.Sleep(100);
                        mIscCommTest = null;
                        GC.Collect();
                        Application.DoEvents();
                        break;
                    }
                    else
                    {
                        // After a failed probe the name is cleared, the probe is closed and the
                        // same 100 ms pause follows, so a port is free before the next attempt.
                        mComportName = "";
                        mIscCommTest.DisconnectFromDevice();
                        Thread.Sleep(100);
                        mIscCommTest = null;
                        GC.Collect();
                        Application.DoEvents();
                    }
                }

                // On success a full connect reloads the controls, and the timer is restarted only
                // if that connect fails. Otherwise it stays stopped until the next disconnect
                // restarts it.
                if (success)
                {
                    lblStatus.Text = "Connecting to module...";
                    if (!ConnectToModule(true))
                    {
                        pollTimer.Enabled = true;
                        pollTimer.Start();
                    }
                }
                else
                {
                    pollTimer.Enabled = true;
                    pollTimer.Start();
                }
            }
            catch (Exception Excep)
            {
                // An exception anywhere in the scan also restarts the timer, so scanning goes on.
                string s = Excep.Message;
                pollTimer.Enabled = true;
                pollTimer.Start();
            }
            finally
            {
                // Closes the session that ConnectToModule left open. The new port monitor keeps
                // watching for disconnection.
                DisconnectFromDevice();
            }
        }

        #region Downloading the User Manual
        /// <summary>
        /// Open the user manual from the website using the default handler.
        /// </summary>
        private void lnkOpenManual_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Hands the manual's address to Process.Start. Any exception while starting the
                // process is shown as a message instead of propagating.
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "https://www.manuals.example/downloads/tunerupdateapplication/docs/NewInlineSpeedometerCalibratorConfigurationSoftwareUserManual.pdf";
                p.Start();
            }
            catch
            {
                MessageBox.Show(this, "An error occurred while downloading and opening the instruction manual.\r\nPlease try again.", "Could Not Open Manual", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

    }
}
