/*
 * Main window of the update application. On load it builds its title from the assembly file
 * version and hides the driver-install menu on Windows 10 and later. Once shown, it loads saved
 * preferences, copies proxy preferences into the exe's configuration file, checks for an
 * application update and then checks for USB drivers. A required application update disables the
 * controls and ends the Shown handler before the driver check. EnableProxy creates the web service
 * client in mUs on first use and reuses it afterwards. Failures set mErrorCode and go to
 * WriteError with a code for each method (0x10C, 0x11F, 0x125).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;
using IxnoRix;
using ICSharpCode.SharpZipLib.Zip;
using DeviceInternetUpdate_Net2.MyDataSetTableAdapters;
using FTD2XX_NET;
using ReactCommonObjects;
using System.Data.SqlClient;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.DataClasses;
using UsbSerialLib;
using System.ComponentModel;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        #region public Variables
        /// <summary>
        /// Separator placed around status messages; on Windows, Environment.NewLine is a carriage
        /// return followed by a line feed.
        /// </summary>
        public String newLine = Environment.NewLine;
        /// <summary>
        /// Read-only view of CancelUpdate, so outside code can see a cancel request but cannot set
        /// or clear it.
        /// </summary>
        public bool UserCanceled { get { return CancelUpdate; } }
        public bool DebugMode { get { return mDebugMode; } }
        #endregion
        #region private Variables
        private string mSetupExePath = "";
        private bool CancelUpdate = false;
        // Set when the PP4 update loop went through UpdateCanceledByUser; its completion reads it.
        private bool mUpdateCanceled = false;
        private bool DownLoadComplete = false;
        private const string CONFIG_SW_TITLWE = "Inline Speedometer Corrector Program";
        /// <summary>
        /// Both download arrays start empty instead of null, so their Length can be read (giving 0)
        /// before any server reply has filled them.
        /// </summary>
        private TunerUpdate1.FileDetail[] mDownLoadFileDetals = new TunerUpdate1.FileDetail[] { };
        private TunerUpdate1.FileDetail[] mTempDownLoadFileDetals = new TunerUpdate1.FileDetail[] { };
        private TunerUpdate1.CcFileDetail mCoreRpgDownLoadFileDetals = new TunerUpdate1.CcFileDetail();
        private TunerUpdate1.CalibrationUploadDetail[] mCalibrationUploadDetail = new TunerUpdate1.CalibrationUploadDetail[] { };
        public TunerUpdate1.FlashUploadDetail mFlashUploadDetail = new TunerUpdate1.FlashUploadDetail();
        public TunerUpdate1.InterceptorUpdateDetails mInterceptorUpdateDetails = new TunerUpdate1.InterceptorUpdateDetails();
        public TunerUpdate1.ReactUpdateDetails mReactUpdateDetails = new TunerUpdate1.ReactUpdateDetails();
        public TunerUpdate1.NxcadUpdateDetails mNxcadUpdateDetails = new TunerUpdate1.NxcadUpdateDetails();
        public TunerUpdate1.TpmsRepeaterUpdateDetails mTpmsRepeaterUpdateDetails = new TunerUpdate1.TpmsRepeaterUpdateDetails();
        public TunerUpdate1.PowerStayV1UpdateDetails mPowerStayV1UpdateDetails = new TunerUpdate1.PowerStayV1UpdateDetails();
        private UpdateLoopStates mUpdateLoopStatus = UpdateLoopStates.Idle;
        private TunerUpdate1.PartInfo2 mPP4_PartInfo = new TunerUpdate1.PartInfo2();
        private string mEmailAddress = "";
        private bool mGetDeviceInfoForView = false;
        private bool mGetOnlineSupportUrl = false;
        private bool mMustUpdateAppication = false;
        private bool mUpdatingMainApplication = false;
        private bool mEmailWhenSupported = false;
        /// <summary>
        /// Starts at -1, which no count can equal, so an unset value can be told apart from a count
        /// of zero.
        /// </summary>
        private int mPlatformCount = -1;
        private TunerUpdate1.DeviceDetails mDeviceDetailsOut;
        public TunerUpdate1.DeviceDetails mDeviceDetailsIn;
        public uint mErrorCode = 0;
        public string mErrorMsg = "";
        private string mMe20Debug = "";
        public bool mAutoUpdate = false;
        public bool mUpdatingBootloader = false;
        public string mRegistrationURL = "";
        public bool mFlashRead = false;
        public bool mHasFlashToUpdate = false;
        public bool mHasTuneFileToUpdate = false;
        private bool mHasPreloadToUpdate = false;
        private bool mHasExeToUpdate = false;
        private bool mHasKamDbToUpdate = false;
        private bool mYmmeNotSelected = false;
        private bool mHasPicDlcToUpdate = false;
        private bool mPartNumberMissing = false;
        private bool mRepairedPartNumber = false;
        private bool mHasPclImageFileToUpdate = false;
        private bool mReintSuccess = false;
        public bool mUpgrade = false;
        public bool mCustPaidUpgrade = false;
        public bool mByPassGettingPlatform = false;
        public int mBackToStockEnabledValue = -1;
        public bool mCoreRogTImerExpired = false;
        private string mMyVersion = "";
        /// <summary>
        /// Built once when the form is created: for an exe in folder X this is X\Logs\data_log.txt.
        /// Building the path does not create the Logs folder.
        /// </summary>
        public string dataFile = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs" + "\\data_log.txt";

        private byte[] tmpBuffer;

        private string mStrErrMsg = "";
        private string mStrExceptionMsg = "";
        private string mStrExceptionStackTrace = "";
        private uint mIntErrorCode = 0;

        private string mCurrentPlatformDesc = "";
        private string mNewPlatformDesc = "";
        private bool mIsRegistered = false;
        private bool mIgnoreRegistration = false;
        private bool mProgrammerIsUpToDate = false;
        private int mWaitTimerTicks = 0;
        private CalibrationFiles[] mCalibrationFiles;
        private int mTotalUpdateCount = 0;
        private int mFlushTime = 0;
        private int mUpdatesSent = 0;
        private FlashFile mFlashFile;
        /// <summary>
        /// Starts as an empty array, not null, so its Length is 0 until it is filled.
        /// </summary>
        private LoaderTuneFileInfo[] mLoaderTunedFileInfo = new LoaderTuneFileInfo[0];
        private string mErrorFileContents = "";
        private byte mUpdatingPcmFlags = 0;
        private byte mUpdatingTcmFlags = 0;
        private string mLoaderTunesInstalled = "";
        private bool mCancelButtonPressed = false;
        private int m100MiliSecTimerElapseCount = 0;
        private bool mMe20ReconnectTimeOutExpired = false;
        private bool mTriedReint = false;
        private bool mRepairedFiles = false;
        private bool mHasTuneFileWrittenAsKamDb = false;

        private string mClientrCfgVer = "";
        private Personalities mPersonalityId = Personalities.Prirovik;
        private string mInlineDocumentationLink = "https://manuals.example/ProductManuals/InLineSpeedo/IscInstructionMaster.htm";

        /// <summary>
        /// All eight result fields here start as NotSet, so a result that was never received can be
        /// told apart from any value a device call returns.
        /// </summary>
        private FTD2DeviceComm.GmSdRt mGmGetEcmSdResult = FTD2DeviceComm.GmSdRt.NotSet;
        private FTD2DeviceComm.GmSdRt mGmSetEcmSdResult = FTD2DeviceComm.GmSdRt.NotSet;
        private FTD2DeviceComm.GmKyRt mGmGetEcmKyResult = FTD2DeviceComm.GmKyRt.NotSet;
        private FTD2DeviceComm.GmKyRt mGmSetEcmKyResult = FTD2DeviceComm.GmKyRt.NotSet;
        private FTD2DeviceComm.GmSdRt mGmGetTcmSdResult = FTD2DeviceComm.GmSdRt.NotSet;
        private FTD2DeviceComm.GmSdRt mGmSetTcmSdResult = FTD2DeviceComm.GmSdRt.NotSet;
        private FTD2DeviceComm.GmKyRt mGmGetTcmKyResult = FTD2DeviceComm.GmKyRt.NotSet;
        private FTD2DeviceComm.GmKyRt mGmSetTcmKyResult = FTD2DeviceComm.GmKyRt.NotSet;

        internal int[] mGmSkPlt = new int[] { 491 };

        public bool mDebugMode = false;

        private string mTitle = "";
        /// <summary>
        /// Ends with a backslash, so a file name can be appended directly: an exe in folder X gives
        /// X\, and X\name for a file called name.
        /// </summary>
        private string mStartPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\";
        private ConnectedDeviceInfo mSelectedDeviceInfo = new ConnectedDeviceInfo();
        private IscComm.SerializationInfo mPartInfo = new IscComm.SerializationInfo();
        private IscComm.VersionInfo mVersionInfo = new IscComm.VersionInfo();
        private string mDebugText = "";
        private TunerUpdate1.IscUpdateInfoFromDevice mFromInlineDevice = new TunerUpdate1.IscUpdateInfoFromDevice();
        private TunerUpdate1.IscUpdateInfoToDevice mToInlineDevice = new TunerUpdate1.IscUpdateInfoToDevice();
        private bool mRunInlineConfigSw = false;
        private bool mRunHascConfigSw = false;

        private FTD2DeviceComm mPP4FtdiComm;
        public DeviceIdentificationInfoData mDeviceIdentificationInfoData;
        public DeviceStatusInfoData mDeviceStatusInfoData;
        private TunerUpdate1.ApplicationFileDetail mApplicationFileDetail;
        public TunerUpdate1.TunerUpdate1Service mUs;
        public byte[] mPclImage;
        private InstalledLoaderFiles[] mInstalledLoaderFiles;
        private InterceptorFtdiComm mInterceptorFtdiComm;
        private ReactFtdiComm mReactFtdiComm;
        private NxcadFtdiComm mNxcadFtdiComm;
        private TpmsRptrComm mTpmsComm;
        private PowerStayComm mPowerStayComm;
        private IscComm mInline;

        public int ME20UpdateWriteBytesCurrent = 0;
        public int ME20UpdateWriteBytesTotal = 0;
        /// <summary>
        /// The ME20 fields below start empty, zero, false or null, so a new session begins with
        /// nothing recorded.
        /// </summary>
        private List<string> lME20VINList = new List<string>();
        private List<ME20UpdateFileResults> lME20UpdateFilesWrittenList = new List<ME20UpdateFileResults>();
        private ME20UpdateFileResults lSpectrumCoreFile = new ME20UpdateFileResults();
        private List<string> lME20UpdateFilesReadList = new List<string>();
        private string lME20FileTransferringAtError = null;
        private ME20ProgramStatus lME20ProgramStatus = ME20ProgramStatus.NotProgrammed;
        private PCCommLink lME20Link = null;
        private TunerUpdate1.Me20ProgarmmerInfo lME20ProgarmmerInfo = null;
        private TunerUpdate1.Me20UpdateResult lME20UpdateResult = null;
        private bool lME20UpdateFilesReadFromServer = false;
        private int lME20UpdateActionStep = 0;
        private int lME20UpdateReadActionStep = 0;
        private int lME20UpdateReadActionTotal = 0;
        private int lME20UpdateWriteActionStep = 0;
        private int lME20UpdateWriteActionTotal = 0;
        private bool lME20RestartAfterUpdate = false;
        /// <summary>
        /// Evaluated once at construction by IxnoRix.FileHandler.GetTemporaryPath, so every later
        /// use in this form shares the same path.
        /// </summary>
        private string lME20TempPath = IxnoRix.FileHandler.GetTemporaryPath();
        private bool lME20CanConnectToInternet = false;
        private bool lME20DeviceDetected = false;
        private bool lSpectrumDeviceDetected = false;
        private bool lME20CNFReadIndicated = false;
        private string lME20MainExeVersion = "";
        private string lME20ImageVersion = "";
        private string lSpectrumCoreVersionStr = "0";
        private string[] lMe20SessionRecordsNeeded = new string[0];
        private bool lME20FlashRead = false;
        private string lFileWriteStatusText = "";
        #endregion

        #region Controls
        /// <summary>
        /// The control fields below have no initializers and stay null until assigned, so code that
        /// reads them must run after InitializeComponent in the constructor.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusStrip statusStrip1;
        public System.Windows.Forms.ToolStripStatusLabel tsStatusLabel;
        public System.Windows.Forms.ToolStripProgressBar tsPbar;
        private System.Windows.Forms.TextBox txtMainStatus;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuFileExit;
        private System.Windows.Forms.ToolStripMenuItem mnuHelp;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpAbout;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnCheckForUpdates;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.ToolStripMenuItem mnuTools;
        private System.Windows.Forms.ToolStripMenuItem mnuDeviceInformation;
        private System.Windows.Forms.ToolStripMenuItem mnuHelpCheckForUpdates;
        private System.Windows.Forms.ToolStripMenuItem mnuToolTestInternetConnection;
        private System.Windows.Forms.ToolTip tt1;
        private System.Windows.Forms.Label lblAlert;
        private System.Windows.Forms.Timer tmrFlash;
        private System.Windows.Forms.ContextMenuStrip cmMain;
        private System.Windows.Forms.ToolStripMenuItem updateTunerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem internetConnectionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem getDeviceInfomrationToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem checkForUpdatesToThisApplicationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutTunerUpdateApplicationToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem mnuLogs;
        private System.Windows.Forms.ToolStripMenuItem mnuToolViewErrorLog;
        private System.Windows.Forms.ToolStripMenuItem viewUpdateStatusLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem viewTunerUpdateErrorLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem viewUpdateHistoryStatusLogToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem mnuPreferences;
        private System.Windows.Forms.ToolStripMenuItem promptToRegisterProgrammerToolStripMenuItem;
        private System.Windows.Forms.Timer tmrWaitTimer;
        private System.Windows.Forms.ToolStripMenuItem applicationPreferencesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem restartProgrammerViaUSBToolStripMenuItem;
        private System.Windows.Forms.TextBox txtConnectedSerial;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripMenuItem viewFilesDirectoryToolStripMenuItem;
        private System.Windows.Forms.Timer tmr100milisec;
        public System.Windows.Forms.ToolStripStatusLabel tsStatusLabel2;
        private System.Windows.Forms.Timer tmrWebServiceKeepAlive;
        private System.Windows.Forms.Timer tmrCoreRpgWait;
        private System.Windows.Forms.Timer tmrMe20ReconnectTimeOut;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.ToolStripMenuItem onlineDocumentationToolStripMenuItem;
        private System.Windows.Forms.LinkLabel lnkRegister;
        private System.Windows.Forms.ToolStripMenuItem mnuTuaUpdate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private System.Windows.Forms.ToolStripMenuItem installUSBDriversToolStripMenuItem;
        private System.Windows.Forms.Button btnReadDeviceInfo;
        private System.Windows.Forms.ToolStripMenuItem installTunerUpdateDeviceDriversToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator13;
        private System.Windows.Forms.ToolStripMenuItem uSBTunerDeviceDetectionRepairWizardToolStripMenuItem;
        private IxnoRix.FTDISerial ftdilink;
        #endregion

        #region public Variables
        public String DebugMsg = "";
        /// <summary>
        /// The running main form, for code that reaches the form without a reference to it.
        /// </summary>
        public static frmDeviceUpdateApplicationMain lMainAppForm = null;
        #endregion

        #region private Constructors
        #endregion

        #region public Constructors
        /// <summary>
        /// Builds the controls and then publishes this instance through the static lMainAppForm; if
        /// more than one form is created, the field holds the one constructed last.
        /// </summary>
        public frmDeviceUpdateApplicationMain()
        {
            // Runs first so that every control field is assigned before the form is exposed
            // through lMainAppForm.
            InitializeComponent();
            lMainAppForm = this;
        }
        #endregion

        #region private Functions
        /// <summary>
        /// Makes sure the web service client in mUs exists. The first call creates it with a
        /// two-minute timeout and a cookie container; later calls return true without changing it.
        /// Returns false, with mErrorCode set to 0x10C, only if creating or setting up the client
        /// throws.
        /// </summary>
        private bool EnableProxy()
        {
            try
            {
                if (mUs == null)
                {
                    mUs = new TunerUpdate1.TunerUpdate1Service();
                    // Timeout is in milliseconds: 120 * 1000 = 120000, which gives each call two
                    // minutes before the client gives up.
                    mUs.Timeout = 120 * 1000;
                    // Without a CookieContainer, the generated client discards cookies the server
                    // sets. With one, those cookies are sent back on every later call through mUs,
                    // so the server can keep a session across calls.
                    System.Net.CookieContainer cookies = new System.Net.CookieContainer();
                    mUs.CookieContainer = cookies;
                }

                return true;
            }
            catch (Exception ex)
            {
                // mErrorCode is set as well as passed to WriteError, so a caller that gets false
                // can read which step failed.
                mErrorCode = 0x10C;
                WriteError(0x10C, ex);
                return false;
            }
        }
        #endregion

        #region public Functions
        
        #endregion

        #region Event Handlers
        /// <summary>
        /// Runs before the form is first displayed, so the title and the menu visibility are set
        /// before the user sees them.
        /// </summary>
        private void frmDeviceUpdateApplicationMain_Load(object sender, EventArgs e)
        {
            // Placeholder kept when the assembly has no file version attribute.
            mMyVersion = "?";
            CleanUpLog();
            // GetCustomAttributes returns an empty array, not null, when the attribute is absent;
            // the Length check below relies on that.
            object[] objectArray = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (objectArray.Length == 0)
            {
                mTitle = "Tuner Update Application V2 Release ?.?.?.?";
            }
            else
            {
                // For a file version a.b.c.d, the title ends in "Release a.b.c.d".
                mMyVersion = ((AssemblyFileVersionAttribute)objectArray[0]).Version.ToString();
                mTitle = "Tuner Update Application V2 Release " + mMyVersion;
            }

            string sMachineName = Environment.MachineName;
            string sUserName = Environment.UserName;
            this.Text = mTitle;

            mPersonalityId = Personalities.Prirovik;
            // Environment.OSVersion reports major version 10 on Windows 10 and later only when the
            // application manifest declares support for them. Without that it reports 6.2, and the
            // else branch shows the menu item.
            if (Environment.OSVersion.Version.Major >= 10)
            {
                this.installTunerUpdateDeviceDriversToolStripMenuItem.Visible = false;
            }
            else
            {
                this.installTunerUpdateDeviceDriversToolStripMenuItem.Visible = true;
            }
        }

        /// <summary>
        /// Shown fires once, after the form is first displayed, so the message boxes raised here
        /// have a visible owner window. Preferences come first, then the application update check,
        /// then the USB driver check.
        /// </summary>
        private void frmDeviceUpdateApplicationMain_Shown(object sender, EventArgs e)
        {
            GetPreferences();
            this.txtConnectedSerial.Text = "";
            try
            {
                // Set before CheckForApplicationUpdate runs and not reset in this handler.
                this.mAutoUpdate = true;
                // Only a true result together with mMustUpdateAppication stops here; a true result
                // without the flag falls through to the driver check.
                if (this.CheckForApplicationUpdate())
                {
                    if (this.mMustUpdateAppication == true)
                    {
                        // In this case the driver check and the closing status prompt are skipped.
                        this.DisableControls();
                        return;
                    }
                }
            }
            catch
            {
                // Any exception from the check clears the flag, so a failed check does not stop
                // the form; the driver check then runs as normal.
                this.mMustUpdateAppication = false;
            }
            AddStatusMsg(newLine + "Checking for required USB Device drivers." + newLine);
            // Short-lived instance used only for the driver check; it receives this form and is
            // dropped at the end of the handler.
            FTD2DeviceComm ftdi = new FTD2DeviceComm(this);
            if (ftdi.CheckForUsbDrivers() == false)
            {
                AddStatusMsg("FTDI USB Device drivers are NOT installed." + newLine);
                // OK leads to InstallFTDIUsbDeviceDrivers, which asks for a second confirmation
                // before starting the installer. Cancel skips installation and the handler
                // continues.
                if (MessageBox.Show(this, "It appears the required FTDI USB drivers are not installed.\r\nUSB drivers must be installed prior to updating your product.\r\nSelect OK to continue with the FTDI USB driver installer\r\nSelect Cancel to abort", "Install FTDI USB Device Drivers", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                {
                    AddStatusMsg("Installing FTDI USB Device drivers." + newLine);
                    InstallFTDIUsbDeviceDrivers();
                    AddStatusMsg("FTDI USB Device drivers were installed." + newLine);
                }
            }
            else
            {
                AddStatusMsg("FTDI USB Device drivers are installed." + newLine);
            }
            AddStatusMsg(newLine + "Press the Update or Configure Device button to start the update process or to configure the device." + newLine);
            ftdi = null;
            // Forces a collection right after the temporary driver-check object is released, so it
            // can be reclaimed now rather than at some later point.
            GC.Collect();
        }

        /// <summary>
        /// Pumps pending window messages when raised, so the form keeps repainting and responding
        /// while the caller is busy. Button clicks can be handled inside this call, so their
        /// handlers may run in the middle of another operation.
        /// </summary>
        private void mInterceptorFtdiComm_DoApplicationEvents()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Does nothing unless the user confirms. The installer is the setup program in the
        /// drivers\ftdi folder under the exe's folder.
        /// </summary>
        internal void InstallFTDIUsbDeviceDrivers()
        {
            if (MessageBox.Show(this, "The FTDI USB Driver installer is about to start.\r\nPlease make sure your tuning product is NOT connected to the computer's USB.\r\nYou must have Administrative rights for the USB drivers to install properly.\r\nSelect OK to continue, select Cancel to abort", "Confirm USB Driver Installation", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                Process p = new Process();
                // The "runas" verb asks Windows for elevation, because installing drivers needs
                // administrative rights. If the user declines the UAC prompt, Start throws and the
                // install is skipped.
                p.StartInfo.Verb = "runas";
                // For an exe in folder X this is X\drivers\ftdi\ftdi_Setup.exe. If the file is
                // missing, Start throws Win32Exception as well, and the catch below returns the
                // same way.
                p.StartInfo.FileName = Path.GetDirectoryName(Application.ExecutablePath) + @"\drivers\ftdi\ftdi_Setup.exe";
                try
                {
                    p.Start();
                }
                catch (Win32Exception)
                {
                    return;
                }
                // Waits at most 90 seconds (90 * 1000 ms). On timeout, WaitForExit returns false,
                // which is not checked, so the method returns while the installer may still be
                // running.
                p.WaitForExit(90 * 1000);
            }
        }

        /// <summary>
        /// Shows manual install steps, then opens Explorer on the driver folder; it does not
        /// install anything itself.
        /// </summary>
        internal void InstallStraightUsbDeviceDrivers()
        {
            string lDevicePath = "";
            try
            {
                string lMsg = "After clicking OK, File Explorer will open to the folder with the driver files.\r\nTo install the Tuner Update device drivers: \r\n\r\n1. Select (don't double-click) file usb_dev_serialHT.inf.\r\n2. Right-click the file and click Install.\r\n3. Follow screen prompts.\r\n4. Drivers may have installed even though an error message appears.";
                // Only an OK button is offered, and closing such a box also returns OK, so the
                // folder opens whatever the user does.
                DialogResult ConfirmResult = MessageBox.Show(this, lMsg, "Confirm USB Driver Installation", MessageBoxButtons.OK, MessageBoxIcon.Information);
                lDevicePath = Path.GetDirectoryName(Application.ExecutablePath) + @"\drivers\TunerUpdate";
                // If the folder is missing, nothing opens and no message is shown.
                if (Directory.Exists(lDevicePath) == true)
                {
                    Process p = new Process();
                    // /n opens a new Explorer window and /root makes the driver folder its root,
                    // so the window starts in that folder.
                    p.StartInfo.Arguments = "/n,/root, " + lDevicePath;
                    p.StartInfo.FileName = "Explorer.exe";
                    p.Start();
                }
            }
            catch (Exception e)
            {
                // Any exception, such as Explorer failing to start, ends with this warning;
                // nothing is logged here.
                MessageBox.Show(this, "Drivers may have not installed successfully!", "Exception during Tuner Update Driver Install", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Called from the Shown handler. It migrates saved settings, fills in a missing default
        /// email, hooks change notifications, syncs network settings into the exe config and
        /// applies the registration-prompt preference. Any exception is logged as 0x11F, and the
        /// steps after the failing one are skipped.
        /// </summary>
        private void GetPreferences()
        {
            try
            {
                // Settings are stored per application version. When UpgradeRequired is set,
                // Upgrade copies the previous version's values forward, and clearing and saving
                // the flag keeps this to a single run.
                if (Properties.Preferences.Default.UpgradeRequired)
                {
                    Properties.Preferences.Default.Upgrade();
                    Properties.Preferences.Default.UpgradeRequired = false;
                    Properties.Preferences.Default.Save();
                }
                // A null email becomes an empty string with UseDefaultEmail off, so later reads
                // need no null check.
                if (Properties.Preferences.Default.DefaultEmail == null)
                {
                    Properties.Preferences.Default.DefaultEmail = "";
                    Properties.Preferences.Default.UseDefaultEmail = false;
                    Properties.Preferences.Default.Save();
                }
                // A handler is added on each call; Shown fires once per form, so in this flow one
                // handler is attached.
                Properties.Preferences.Default.PropertyChanged += new PropertyChangedEventHandler(Default_PropertyChanged);
                // Runs inside this try, but UpdateNetworkSettings catches its own exceptions, so
                // its failures are reported as 0x125 and not as 0x11F.
                UpdateNetworkSettings();
                // The field and the menu check mark both come from HideRegistrationPrompt, so they
                // start in agreement.
                mIgnoreRegistration = Properties.Preferences.Default.HideRegistrationPrompt;
                promptToRegisterProgrammerToolStripMenuItem.Checked = Properties.Preferences.Default.HideRegistrationPrompt;
            }
            catch (Exception ex)
            {
                mErrorMsg = ex.Message;
                mErrorCode = 0x11f;
                WriteError(mErrorCode, ex);
            }
        }

        /// <summary>
        /// Compares three preferences with the system.net section of the exe's own configuration
        /// file (ConfigurationUserLevel.None). It copies any values that differ into that section
        /// and saves the file only if at least one changed.
        /// </summary>
        private void UpdateNetworkSettings()
        {
            bool lContainsChanges = false;
            int lChangedSettingsMask = 0;
            try
            {
                System.Configuration.Configuration Config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None);
                // The cast through object throws InvalidCastException if the group has another
                // type. A missing group gives null, so the next line throws
                // NullReferenceException. Both cases land in the catch below.
                System.Net.Configuration.NetSectionGroup netGroup = (System.Net.Configuration.NetSectionGroup)(object)Config.GetSectionGroup("system.net");

                // Each preference that differs from the exe's system.net section adds its own bit
                // to lChangedSettingsMask (0x01 credentials, 0x02 proxy enable, 0x04
                // Expect100Continue, 0x08 saved). For example, a changed proxy enable plus a save
                // leaves it at 0x0A. It is only built here and is not read afterwards in this method.
                if (netGroup.DefaultProxy.UseDefaultCredentials != Properties.Preferences.Default.DefaultProxyUseDefaultCredentials)
                {
                    lChangedSettingsMask = 0x01;
                    netGroup.DefaultProxy.UseDefaultCredentials = Properties.Preferences.Default.DefaultProxyUseDefaultCredentials;
                    lContainsChanges = true;
                }
                if (netGroup.DefaultProxy.Enabled != Properties.Preferences.Default.DefaultProxyEnable)
                {
                    lChangedSettingsMask += 0x02;
                    netGroup.DefaultProxy.Enabled = Properties.Preferences.Default.DefaultProxyEnable;
                    lContainsChanges = true;
                }
                if (netGroup.Settings.ServicePointManager.Expect100Continue != Properties.Preferences.Default.Expect100Continue)
                {
                    lChangedSettingsMask += 0x04;
                    netGroup.Settings.ServicePointManager.Expect100Continue = Properties.Preferences.Default.Expect100Continue;
                    lContainsChanges = true;
                }
                // Saving only on change avoids rewriting the config file on every start. Save
                // writes the file beside the exe; if that folder cannot be written, it throws and
                // the catch below reports 0x125.
                if (lContainsChanges == true)
                {
                    lChangedSettingsMask += 0x08;
                    Config.Save();
                }
            }
            catch (Exception ex)
            {
                mErrorMsg = ex.Message;
                mErrorCode = 0x125;
                // Unlike GetPreferences, this catch shows the full exception details to the user
                // and puts the same text on the clipboard, in addition to logging them.
                MessageBox.Show(this, ex.Message + "\r\n" + ex.Source + "\r\n" + ex.StackTrace + "\r\n" + ex.InnerException, "Error 0x125", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Clipboard.SetText(ex.Message + "\r\n" + ex.Source + "\r\n" + ex.StackTrace + "\r\n" + ex.InnerException);
                WriteError(mErrorCode, ex);
            }
        }
        #endregion
    }
}
