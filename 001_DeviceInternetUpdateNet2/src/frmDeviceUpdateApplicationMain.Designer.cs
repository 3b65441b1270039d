namespace DeviceInternetUpdate_Net2
{
    partial class frmDeviceUpdateApplicationMain
    {
        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDeviceUpdateApplicationMain));
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tsStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.tsPbar = new System.Windows.Forms.ToolStripProgressBar();
            this.tsStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
            this.txtMainStatus = new System.Windows.Forms.TextBox();
            this.cmMain = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.updateTunerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.internetConnectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.getDeviceInfomrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.checkForUpdatesToThisApplicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutTunerUpdateApplicationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.viewTunerUpdateErrorLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewUpdateHistoryStatusLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeviceInformation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuToolTestInternetConnection = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.restartProgrammerViaUSBToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.onlineDocumentationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.installUSBDriversToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.installTunerUpdateDeviceDriversToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLogs = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolViewErrorLog = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.viewUpdateStatusLogToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.viewFilesDirectoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPreferences = new System.Windows.Forms.ToolStripMenuItem();
            this.promptToRegisterProgrammerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.applicationPreferencesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuHelpCheckForUpdates = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTuaUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCheckForUpdates = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.tt1 = new System.Windows.Forms.ToolTip(this.components);
            this.btnReadDeviceInfo = new System.Windows.Forms.Button();
            this.lblAlert = new System.Windows.Forms.Label();
            this.tmrFlash = new System.Windows.Forms.Timer(this.components);
            this.tmrCoreRpgWait = new System.Windows.Forms.Timer(this.components);
            this.tmrWaitTimer = new System.Windows.Forms.Timer(this.components);
            this.txtConnectedSerial = new System.Windows.Forms.TextBox();
            this.tmr100milisec = new System.Windows.Forms.Timer(this.components);
            this.tmrWebServiceKeepAlive = new System.Windows.Forms.Timer(this.components);
            this.tmrMe20ReconnectTimeOut = new System.Windows.Forms.Timer(this.components);
            this.lnkRegister = new System.Windows.Forms.LinkLabel();
            this.statusStrip1.SuspendLayout();
            this.cmMain.SuspendLayout();
            this.mnuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // statusStrip1
            // 
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsStatusLabel,
            this.tsPbar,
            this.tsStatusLabel2});
            this.statusStrip1.Location = new System.Drawing.Point(0, 602);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 18, 0);
            this.statusStrip1.Size = new System.Drawing.Size(866, 28);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tsStatusLabel
            // 
            this.tsStatusLabel.AutoSize = false;
            this.tsStatusLabel.Name = "tsStatusLabel";
            this.tsStatusLabel.Size = new System.Drawing.Size(260, 23);
            this.tsStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tsPbar
            // 
            this.tsPbar.BackColor = System.Drawing.SystemColors.Control;
            this.tsPbar.Name = "tsPbar";
            this.tsPbar.Size = new System.Drawing.Size(300, 22);
            this.tsPbar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.tsPbar.Visible = false;
            // 
            // tsStatusLabel2
            // 
            this.tsStatusLabel2.AutoSize = false;
            this.tsStatusLabel2.Name = "tsStatusLabel2";
            this.tsStatusLabel2.Size = new System.Drawing.Size(100, 23);
            this.tsStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtMainStatus
            // 
            this.txtMainStatus.BackColor = System.Drawing.Color.White;
            this.txtMainStatus.ContextMenuStrip = this.cmMain;
            this.txtMainStatus.Location = new System.Drawing.Point(10, 62);
            this.txtMainStatus.Margin = new System.Windows.Forms.Padding(4);
            this.txtMainStatus.Multiline = true;
            this.txtMainStatus.Name = "txtMainStatus";
            this.txtMainStatus.ReadOnly = true;
            this.txtMainStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMainStatus.Size = new System.Drawing.Size(843, 428);
            this.txtMainStatus.TabIndex = 5;
            this.txtMainStatus.Tag = "";
            this.txtMainStatus.TextChanged += new System.EventHandler(this.txtMainStatus_TextChanged);
            // 
            // cmMain
            // 
            this.cmMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.cmMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updateTunerToolStripMenuItem,
            this.toolStripSeparator1,
            this.internetConnectionToolStripMenuItem,
            this.getDeviceInfomrationToolStripMenuItem,
            this.toolStripSeparator2,
            this.checkForUpdatesToThisApplicationToolStripMenuItem,
            this.toolStripSeparator3,
            this.aboutTunerUpdateApplicationToolStripMenuItem,
            this.toolStripSeparator8,
            this.viewTunerUpdateErrorLogToolStripMenuItem,
            this.viewUpdateHistoryStatusLogToolStripMenuItem,
            this.toolStripSeparator9,
            this.exitToolStripMenuItem});
            this.cmMain.Name = "cmMain";
            this.cmMain.Size = new System.Drawing.Size(333, 226);
            // 
            // updateTunerToolStripMenuItem
            // 
            this.updateTunerToolStripMenuItem.Name = "updateTunerToolStripMenuItem";
            this.updateTunerToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.updateTunerToolStripMenuItem.Text = "&Update Tuner";
            this.updateTunerToolStripMenuItem.Click += new System.EventHandler(this.updateTunerToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(329, 6);
            // 
            // internetConnectionToolStripMenuItem
            // 
            this.internetConnectionToolStripMenuItem.Name = "internetConnectionToolStripMenuItem";
            this.internetConnectionToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.internetConnectionToolStripMenuItem.Text = "&Test Internet Connection";
            this.internetConnectionToolStripMenuItem.Click += new System.EventHandler(this.internetConnectionToolStripMenuItem_Click);
            // 
            // getDeviceInfomrationToolStripMenuItem
            // 
            this.getDeviceInfomrationToolStripMenuItem.Name = "getDeviceInfomrationToolStripMenuItem";
            this.getDeviceInfomrationToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.getDeviceInfomrationToolStripMenuItem.Text = "&Get Device Information";
            this.getDeviceInfomrationToolStripMenuItem.Click += new System.EventHandler(this.getDeviceInfomrationToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(329, 6);
            // 
            // checkForUpdatesToThisApplicationToolStripMenuItem
            // 
            this.checkForUpdatesToThisApplicationToolStripMenuItem.Name = "checkForUpdatesToThisApplicationToolStripMenuItem";
            this.checkForUpdatesToThisApplicationToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.checkForUpdatesToThisApplicationToolStripMenuItem.Text = "&Check For Updates To This Application";
            this.checkForUpdatesToThisApplicationToolStripMenuItem.Click += new System.EventHandler(this.checkForUpdatesToThisApplicationToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(329, 6);
            // 
            // aboutTunerUpdateApplicationToolStripMenuItem
            // 
            this.aboutTunerUpdateApplicationToolStripMenuItem.Name = "aboutTunerUpdateApplicationToolStripMenuItem";
            this.aboutTunerUpdateApplicationToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.aboutTunerUpdateApplicationToolStripMenuItem.Text = "&About Tuner Update Application";
            this.aboutTunerUpdateApplicationToolStripMenuItem.Click += new System.EventHandler(this.aboutTunerUpdateApplicationToolStripMenuItem_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(329, 6);
            // 
            // viewTunerUpdateErrorLogToolStripMenuItem
            // 
            this.viewTunerUpdateErrorLogToolStripMenuItem.Name = "viewTunerUpdateErrorLogToolStripMenuItem";
            this.viewTunerUpdateErrorLogToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.viewTunerUpdateErrorLogToolStripMenuItem.Text = "&View programmer Update Error Log";
            this.viewTunerUpdateErrorLogToolStripMenuItem.Click += new System.EventHandler(this.viewTunerUpdateErrorLogToolStripMenuItem_Click);
            // 
            // viewUpdateHistoryStatusLogToolStripMenuItem
            // 
            this.viewUpdateHistoryStatusLogToolStripMenuItem.Name = "viewUpdateHistoryStatusLogToolStripMenuItem";
            this.viewUpdateHistoryStatusLogToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.viewUpdateHistoryStatusLogToolStripMenuItem.Text = "View Update &History Status Log";
            this.viewUpdateHistoryStatusLogToolStripMenuItem.Click += new System.EventHandler(this.viewUpdateHistoryStatusLogToolStripMenuItem_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Size = new System.Drawing.Size(329, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(332, 24);
            this.exitToolStripMenuItem.Text = "E&xit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // mnuMain
            // 
            this.mnuMain.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuTools,
            this.mnuLogs,
            this.mnuPreferences,
            this.mnuHelp,
            this.mnuTuaUpdate});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Padding = new System.Windows.Forms.Padding(8, 2, 0, 2);
            this.mnuMain.Size = new System.Drawing.Size(866, 28);
            this.mnuMain.TabIndex = 6;
            this.mnuMain.Text = "menuStrip1";
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Size = new System.Drawing.Size(44, 24);
            this.mnuFile.Text = "&File";
            // 
            // mnuFileExit
            // 
            this.mnuFileExit.Name = "mnuFileExit";
            this.mnuFileExit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.X | System.Windows.Forms.Keys.Alt)));
            this.mnuFileExit.Size = new System.Drawing.Size(155, 26);
            this.mnuFileExit.Text = "E&xit";
            this.mnuFileExit.Click += new System.EventHandler(this.mnuFileExit_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDeviceInformation,
            this.toolStripSeparator4,
            this.mnuToolTestInternetConnection,
            this.toolStripSeparator6,
            this.restartProgrammerViaUSBToolStripMenuItem,
            this.toolStripSeparator12,
            this.onlineDocumentationToolStripMenuItem,
            this.toolStripSeparator11,
            this.installUSBDriversToolStripMenuItem,
            this.installTunerUpdateDeviceDriversToolStripMenuItem,
            this.toolStripSeparator13,
            this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem});
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Size = new System.Drawing.Size(56, 24);
            this.mnuTools.Text = "&Tools";
            // 
            // mnuDeviceInformation
            // 
            this.mnuDeviceInformation.Name = "mnuDeviceInformation";
            this.mnuDeviceInformation.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.S | System.Windows.Forms.Keys.Alt)));
            this.mnuDeviceInformation.Size = new System.Drawing.Size(503, 26);
            this.mnuDeviceInformation.Text = "&Get Device Status Information";
            this.mnuDeviceInformation.Click += new System.EventHandler(this.mnuDeviceInformation_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(500, 6);
            // 
            // mnuToolTestInternetConnection
            // 
            this.mnuToolTestInternetConnection.Name = "mnuToolTestInternetConnection";
            this.mnuToolTestInternetConnection.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.T | System.Windows.Forms.Keys.Alt)));
            this.mnuToolTestInternetConnection.Size = new System.Drawing.Size(503, 26);
            this.mnuToolTestInternetConnection.Text = "&Test Internet Connection";
            this.mnuToolTestInternetConnection.Click += new System.EventHandler(this.mnuToolTestInternetConnection_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(500, 6);
            // 
            // restartProgrammerViaUSBToolStripMenuItem
            // 
            this.restartProgrammerViaUSBToolStripMenuItem.Name = "restartProgrammerViaUSBToolStripMenuItem";
            this.restartProgrammerViaUSBToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.R | System.Windows.Forms.Keys.Alt)));
            this.restartProgrammerViaUSBToolStripMenuItem.Size = new System.Drawing.Size(503, 26);
            this.restartProgrammerViaUSBToolStripMenuItem.Text = "&Restart Device Via USB";
            this.restartProgrammerViaUSBToolStripMenuItem.Click += new System.EventHandler(this.restartProgrammerViaUSBToolStripMenuItem_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Size = new System.Drawing.Size(500, 6);
            // 
            // onlineDocumentationToolStripMenuItem
            // 
            this.onlineDocumentationToolStripMenuItem.Name = "onlineDocumentationToolStripMenuItem";
            this.onlineDocumentationToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.D | System.Windows.Forms.Keys.Alt)));
            this.onlineDocumentationToolStripMenuItem.Size = new System.Drawing.Size(503, 26);
            this.onlineDocumentationToolStripMenuItem.Text = "Inline Speedometer Calibrator &Documentation (On-line)";
            this.onlineDocumentationToolStripMenuItem.Click += new System.EventHandler(this.onlineDocumentationToolStripMenuItem_Click);
            // 
            // toolStripSeparator11
            // 
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Size = new System.Drawing.Size(500, 6);
            // 
            // installUSBDriversToolStripMenuItem
            // 
            this.installUSBDriversToolStripMenuItem.Name = "installUSBDriversToolStripMenuItem";
            this.installUSBDriversToolStripMenuItem.Size = new System.Drawing.Size(503, 26);
            this.installUSBDriversToolStripMenuItem.Text = "Install FTDI USB Drivers";
            this.installUSBDriversToolStripMenuItem.Click += new System.EventHandler(this.installUSBDriversToolStripMenuItem_Click);
            // 
            // installTunerUpdateDeviceDriversToolStripMenuItem
            // 
            this.installTunerUpdateDeviceDriversToolStripMenuItem.Name = "installTunerUpdateDeviceDriversToolStripMenuItem";
            this.installTunerUpdateDeviceDriversToolStripMenuItem.Size = new System.Drawing.Size(503, 26);
            this.installTunerUpdateDeviceDriversToolStripMenuItem.Text = "Install Tuner Update Device Drivers";
            this.installTunerUpdateDeviceDriversToolStripMenuItem.Click += new System.EventHandler(this.installTunerUpdateDeviceDriversToolStripMenuItem_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            this.toolStripSeparator13.Size = new System.Drawing.Size(500, 6);
            // 
            // uSBTunerDeviceDetectionRepairWizardToolStripMenuItem
            // 
            this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem.Name = "uSBTunerDeviceDetectionRepairWizardToolStripMenuItem";
            this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem.Size = new System.Drawing.Size(503, 26);
            this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem.Text = "USB Tuner Device Detection Repair Wizard";
            this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem.Visible = false;
            this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem.Click += new System.EventHandler(this.uSBTunerDeviceDetectionRepairWizardToolStripMenuItem_Click);
            // 
            // mnuLogs
            // 
            this.mnuLogs.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolViewErrorLog,
            this.toolStripSeparator7,
            this.viewUpdateStatusLogToolStripMenuItem,
            this.toolStripSeparator10,
            this.viewFilesDirectoryToolStripMenuItem});
            this.mnuLogs.Name = "mnuLogs";
            this.mnuLogs.Size = new System.Drawing.Size(52, 24);
            this.mnuLogs.Text = "&Logs";
            // 
            // mnuToolViewErrorLog
            // 
            this.mnuToolViewErrorLog.Name = "mnuToolViewErrorLog";
            this.mnuToolViewErrorLog.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.V | System.Windows.Forms.Keys.Alt)));
            this.mnuToolViewErrorLog.Size = new System.Drawing.Size(342, 26);
            this.mnuToolViewErrorLog.Text = "&View Device Update Error Log";
            this.mnuToolViewErrorLog.Click += new System.EventHandler(this.mnuToolViewErrorLog_Click_1);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(339, 6);
            // 
            // viewUpdateStatusLogToolStripMenuItem
            // 
            this.viewUpdateStatusLogToolStripMenuItem.Name = "viewUpdateStatusLogToolStripMenuItem";
            this.viewUpdateStatusLogToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.H | System.Windows.Forms.Keys.Alt)));
            this.viewUpdateStatusLogToolStripMenuItem.Size = new System.Drawing.Size(342, 26);
            this.viewUpdateStatusLogToolStripMenuItem.Text = "View Update &History Status Log";
            this.viewUpdateStatusLogToolStripMenuItem.Click += new System.EventHandler(this.viewUpdateStatusLogToolStripMenuItem_Click_1);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Size = new System.Drawing.Size(339, 6);
            // 
            // viewFilesDirectoryToolStripMenuItem
            // 
            this.viewFilesDirectoryToolStripMenuItem.Name = "viewFilesDirectoryToolStripMenuItem";
            this.viewFilesDirectoryToolStripMenuItem.Size = new System.Drawing.Size(342, 26);
            this.viewFilesDirectoryToolStripMenuItem.Text = "View Files Directory";
            this.viewFilesDirectoryToolStripMenuItem.Click += new System.EventHandler(this.viewFilesDirectoryToolStripMenuItem_Click);
            // 
            // mnuPreferences
            // 
            this.mnuPreferences.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.promptToRegisterProgrammerToolStripMenuItem,
            this.applicationPreferencesToolStripMenuItem});
            this.mnuPreferences.Name = "mnuPreferences";
            this.mnuPreferences.Size = new System.Drawing.Size(97, 24);
            this.mnuPreferences.Text = "&Preferences";
            // 
            // promptToRegisterProgrammerToolStripMenuItem
            // 
            this.promptToRegisterProgrammerToolStripMenuItem.Checked = true;
            this.promptToRegisterProgrammerToolStripMenuItem.CheckOnClick = true;
            this.promptToRegisterProgrammerToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.promptToRegisterProgrammerToolStripMenuItem.Name = "promptToRegisterProgrammerToolStripMenuItem";
            this.promptToRegisterProgrammerToolStripMenuItem.Size = new System.Drawing.Size(296, 26);
            this.promptToRegisterProgrammerToolStripMenuItem.Text = "Hide Prompt To Register Device";
            this.promptToRegisterProgrammerToolStripMenuItem.CheckedChanged += new System.EventHandler(this.promptToRegisterProgrammerToolStripMenuItem_CheckedChanged);
            // 
            // applicationPreferencesToolStripMenuItem
            // 
            this.applicationPreferencesToolStripMenuItem.Name = "applicationPreferencesToolStripMenuItem";
            this.applicationPreferencesToolStripMenuItem.ShortcutKeyDisplayString = "";
            this.applicationPreferencesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.P | System.Windows.Forms.Keys.Alt)));
            this.applicationPreferencesToolStripMenuItem.Size = new System.Drawing.Size(296, 26);
            this.applicationPreferencesToolStripMenuItem.Text = "Application Preferences";
            this.applicationPreferencesToolStripMenuItem.Click += new System.EventHandler(this.applicationPreferencesToolStripMenuItem_Click);
            // 
            // mnuHelp
            // 
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpAbout,
            this.toolStripSeparator5,
            this.mnuHelpCheckForUpdates});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Size = new System.Drawing.Size(53, 24);
            this.mnuHelp.Text = "&Help";
            // 
            // mnuHelpAbout
            // 
            this.mnuHelpAbout.Name = "mnuHelpAbout";
            this.mnuHelpAbout.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.A | System.Windows.Forms.Keys.Alt)));
            this.mnuHelpAbout.Size = new System.Drawing.Size(451, 26);
            this.mnuHelpAbout.Text = "&About Tuner Update Application";
            this.mnuHelpAbout.Click += new System.EventHandler(this.mnuHelpAbout_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(448, 6);
            // 
            // mnuHelpCheckForUpdates
            // 
            this.mnuHelpCheckForUpdates.Name = "mnuHelpCheckForUpdates";
            this.mnuHelpCheckForUpdates.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.O | System.Windows.Forms.Keys.Alt)));
            this.mnuHelpCheckForUpdates.Size = new System.Drawing.Size(451, 26);
            this.mnuHelpCheckForUpdates.Text = "&Check For Updates To Tuner Update Application";
            this.mnuHelpCheckForUpdates.ToolTipText = "Checks for updates to this application.";
            this.mnuHelpCheckForUpdates.Click += new System.EventHandler(this.mnuHelpCheckForUpdates_Click);
            // 
            // mnuTuaUpdate
            // 
            this.mnuTuaUpdate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mnuTuaUpdate.ForeColor = System.Drawing.Color.Blue;
            this.mnuTuaUpdate.Name = "mnuTuaUpdate";
            this.mnuTuaUpdate.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.mnuTuaUpdate.Size = new System.Drawing.Size(434, 24);
            this.mnuTuaUpdate.Text = "A new version of Tuner Update is Available - Click Here to Update";
            this.mnuTuaUpdate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.mnuTuaUpdate.Visible = false;
            this.mnuTuaUpdate.Click += new System.EventHandler(this.mnuTuaUpdate_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 42);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 17);
            this.label1.TabIndex = 7;
            this.label1.Text = "Update Status:";
            // 
            // btnCheckForUpdates
            // 
            this.btnCheckForUpdates.Location = new System.Drawing.Point(10, 499);
            this.btnCheckForUpdates.Margin = new System.Windows.Forms.Padding(4);
            this.btnCheckForUpdates.Name = "btnCheckForUpdates";
            this.btnCheckForUpdates.Size = new System.Drawing.Size(138, 45);
            this.btnCheckForUpdates.TabIndex = 0;
            this.btnCheckForUpdates.Text = "&Update or Configure Device ";
            this.tt1.SetToolTip(this.btnCheckForUpdates, "Click to check for updates to the Tuner. Note: Must have Tuner connected to PC an" +
        "d PC connected to Internet.");
            this.btnCheckForUpdates.UseVisualStyleBackColor = true;
            this.btnCheckForUpdates.Click += new System.EventHandler(this.btnCheckForUpdates_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(318, 499);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(138, 45);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "C&ancel Update";
            this.tt1.SetToolTip(this.btnCancel, "Cancels the current Tuner update.");
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(716, 499);
            this.btnExit.Margin = new System.Windows.Forms.Padding(4);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(138, 45);
            this.btnExit.TabIndex = 2;
            this.btnExit.Text = "E&xit";
            this.tt1.SetToolTip(this.btnExit, "Exits this application.");
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // tt1
            // 
            this.tt1.AutoPopDelay = 5000;
            this.tt1.InitialDelay = 3000;
            this.tt1.ReshowDelay = 100;
            this.tt1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.tt1.ToolTipTitle = "Tuner Update Application";
            // 
            // btnReadDeviceInfo
            // 
            this.btnReadDeviceInfo.Location = new System.Drawing.Point(160, 499);
            this.btnReadDeviceInfo.Margin = new System.Windows.Forms.Padding(4);
            this.btnReadDeviceInfo.Name = "btnReadDeviceInfo";
            this.btnReadDeviceInfo.Size = new System.Drawing.Size(138, 45);
            this.btnReadDeviceInfo.TabIndex = 15;
            this.btnReadDeviceInfo.Text = "&Read Device Info";
            this.tt1.SetToolTip(this.btnReadDeviceInfo, "Click to check for updates to the Tuner. Note: Must have Tuner connected to PC an" +
        "d PC connected to Internet.");
            this.btnReadDeviceInfo.UseVisualStyleBackColor = true;
            this.btnReadDeviceInfo.Click += new System.EventHandler(this.btnReadDeviceInfo_Click);
            // 
            // lblAlert
            // 
            this.lblAlert.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblAlert.Location = new System.Drawing.Point(10, 558);
            this.lblAlert.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblAlert.Name = "lblAlert";
            this.lblAlert.Size = new System.Drawing.Size(856, 34);
            this.lblAlert.TabIndex = 8;
            this.lblAlert.Text = "Do Not Disconnect Device From PC";
            this.lblAlert.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAlert.Visible = false;
            // 
            // tmrFlash
            // 
            this.tmrFlash.Interval = 750;
            this.tmrFlash.Tick += new System.EventHandler(this.tmrFlash_Tick);
            // 
            // tmrCoreRpgWait
            // 
            this.tmrCoreRpgWait.Interval = 30000;
            this.tmrCoreRpgWait.Tick += new System.EventHandler(this.tmrCoreRpgWait_Tick);
            // 
            // tmrWaitTimer
            // 
            this.tmrWaitTimer.Tick += new System.EventHandler(this.tmrWaitTimer_Tick);
            // 
            // txtConnectedSerial
            // 
            this.txtConnectedSerial.BackColor = System.Drawing.SystemColors.Control;
            this.txtConnectedSerial.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtConnectedSerial.Location = new System.Drawing.Point(129, 42);
            this.txtConnectedSerial.Margin = new System.Windows.Forms.Padding(4);
            this.txtConnectedSerial.Name = "txtConnectedSerial";
            this.txtConnectedSerial.ReadOnly = true;
            this.txtConnectedSerial.Size = new System.Drawing.Size(706, 15);
            this.txtConnectedSerial.TabIndex = 13;
            this.txtConnectedSerial.Text = "Last Connected To Serial ";
            this.txtConnectedSerial.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // tmr100milisec
            // 
            this.tmr100milisec.Tick += new System.EventHandler(this.tmr100milisec_Tick);
            // 
            // tmrWebServiceKeepAlive
            // 
            this.tmrWebServiceKeepAlive.Interval = 90000;
            this.tmrWebServiceKeepAlive.Tick += new System.EventHandler(this.tmrWebServiceKeepAlive_Tick);
            // 
            // tmrMe20ReconnectTimeOut
            // 
            this.tmrMe20ReconnectTimeOut.Interval = 25000;
            this.tmrMe20ReconnectTimeOut.Tick += new System.EventHandler(this.tmrMe20ReconnectTimeOut_Tick);
            // 
            // lnkRegister
            // 
            this.lnkRegister.AutoSize = true;
            this.lnkRegister.Location = new System.Drawing.Point(492, 514);
            this.lnkRegister.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lnkRegister.Name = "lnkRegister";
            this.lnkRegister.Size = new System.Drawing.Size(190, 17);
            this.lnkRegister.TabIndex = 14;
            this.lnkRegister.TabStop = true;
            this.lnkRegister.Text = "Click here to Register Device";
            this.lnkRegister.Visible = false;
            this.lnkRegister.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.btnRegister_LinkClicked);
            // 
            // frmDeviceUpdateApplicationMain
            // 
            this.AcceptButton = this.btnCheckForUpdates;
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(866, 630);
            this.ContextMenuStrip = this.cmMain;
            this.Controls.Add(this.btnReadDeviceInfo);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.txtMainStatus);
            this.Controls.Add(this.mnuMain);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtConnectedSerial);
            this.Controls.Add(this.lblAlert);
            this.Controls.Add(this.lnkRegister);
            this.Controls.Add(this.btnCheckForUpdates);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExit);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.mnuMain;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmDeviceUpdateApplicationMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tuner Update Application V2";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmDeviceUpdateApplicationMain_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmDeviceUpdateApplicationMain_FormClosed);
            this.Load += new System.EventHandler(this.frmDeviceUpdateApplicationMain_Load);
            this.Shown += new System.EventHandler(this.frmDeviceUpdateApplicationMain_Shown);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.cmMain.ResumeLayout(false);
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
