namespace DeviceInternetUpdate_Net2
{
    partial class frmSpeedometerCalibratorCfg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbDeviceInfo = new System.Windows.Forms.GroupBox();
            this.label34 = new System.Windows.Forms.Label();
            this.lblHardwareVersionFromDevice = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.lblSoftwareVersionFromDevice = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lblSerialNumberFromDevice = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.lblPartNumberFromDevice = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtVehicleConfigurationFromDevice = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtOverallRatioFromDevice = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.gbNewConfigurationToBeProgrammed = new System.Windows.Forms.GroupBox();
            this.txtNewVehicleConfiguration = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtNewOverallRatio = new System.Windows.Forms.TextBox();
            this.btnProgramModule = new System.Windows.Forms.Button();
            this.gbScaleModeSelect = new System.Windows.Forms.GroupBox();
            this.rbScaleModeGps = new System.Windows.Forms.RadioButton();
            this.rbScaleModeTireGear = new System.Windows.Forms.RadioButton();
            this.gbVehicleConfigurationSelection = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbModels = new System.Windows.Forms.ComboBox();
            this.cmbMakes = new System.Windows.Forms.ComboBox();
            this.cmbYears = new System.Windows.Forms.ComboBox();
            this.gbTireAndGearModeSelections = new System.Windows.Forms.GroupBox();
            this.gbGearValues = new System.Windows.Forms.GroupBox();
            this.label27 = new System.Windows.Forms.Label();
            this.txtNewGearRatio = new System.Windows.Forms.TextBox();
            this.label26 = new System.Windows.Forms.Label();
            this.txtOldGearRatio = new System.Windows.Forms.TextBox();
            this.label25 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.gbTireValues = new System.Windows.Forms.GroupBox();
            this.label33 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.txtNewTireDiameter = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.txtNewTireAspectRatio = new System.Windows.Forms.TextBox();
            this.label21 = new System.Windows.Forms.Label();
            this.txtNewTireWidth = new System.Windows.Forms.TextBox();
            this.label18 = new System.Windows.Forms.Label();
            this.txtOldTireDiameter = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.txtOldTireAspectRatio = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.txtOldTireWidth = new System.Windows.Forms.TextBox();
            this.label15 = new System.Windows.Forms.Label();
            this.txtNewTireSizeInches = new System.Windows.Forms.TextBox();
            this.txtOldTireSizeInches = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.chkTiresNonStock = new System.Windows.Forms.CheckBox();
            this.chkGearsNonStock = new System.Windows.Forms.CheckBox();
            this.gbGpsModeSettings = new System.Windows.Forms.GroupBox();
            this.gbGpsSetupMode = new System.Windows.Forms.GroupBox();
            this.rbGpsCorrectionMode = new System.Windows.Forms.RadioButton();
            this.rbGpsFirstTimeSetup = new System.Windows.Forms.RadioButton();
            this.gbGpsCorrectionAdjustedValues = new System.Windows.Forms.GroupBox();
            this.label31 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.txtGpsAdjustedNewOverallRatio = new System.Windows.Forms.TextBox();
            this.txtGpsCurrentModuleRatio = new System.Windows.Forms.TextBox();
            this.txtGpsAdjustedRatio = new System.Windows.Forms.TextBox();
            this.label30 = new System.Windows.Forms.Label();
            this.txtGpsSpeed = new System.Windows.Forms.TextBox();
            this.txtSpeedometerSpeed = new System.Windows.Forms.TextBox();
            this.label29 = new System.Windows.Forms.Label();
            this.label28 = new System.Windows.Forms.Label();
            this.gbStatus = new System.Windows.Forms.GroupBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.lnkOpenManual = new System.Windows.Forms.LinkLabel();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.chkClearScaleSettingsAfterProgram = new System.Windows.Forms.CheckBox();
            this.gbDeviceInfo.SuspendLayout();
            this.gbNewConfigurationToBeProgrammed.SuspendLayout();
            this.gbScaleModeSelect.SuspendLayout();
            this.gbVehicleConfigurationSelection.SuspendLayout();
            this.gbTireAndGearModeSelections.SuspendLayout();
            this.gbGearValues.SuspendLayout();
            this.gbTireValues.SuspendLayout();
            this.gbGpsModeSettings.SuspendLayout();
            this.gbGpsSetupMode.SuspendLayout();
            this.gbGpsCorrectionAdjustedValues.SuspendLayout();
            this.gbStatus.SuspendLayout();
            this.gbOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbDeviceInfo
            // 
            this.gbDeviceInfo.Controls.Add(this.label34);
            this.gbDeviceInfo.Controls.Add(this.lblHardwareVersionFromDevice);
            this.gbDeviceInfo.Controls.Add(this.label6);
            this.gbDeviceInfo.Controls.Add(this.lblSoftwareVersionFromDevice);
            this.gbDeviceInfo.Controls.Add(this.label5);
            this.gbDeviceInfo.Controls.Add(this.lblSerialNumberFromDevice);
            this.gbDeviceInfo.Controls.Add(this.label4);
            this.gbDeviceInfo.Controls.Add(this.lblPartNumberFromDevice);
            this.gbDeviceInfo.Controls.Add(this.label3);
            this.gbDeviceInfo.Controls.Add(this.txtVehicleConfigurationFromDevice);
            this.gbDeviceInfo.Controls.Add(this.label2);
            this.gbDeviceInfo.Controls.Add(this.txtOverallRatioFromDevice);
            this.gbDeviceInfo.Controls.Add(this.label1);
            this.gbDeviceInfo.Location = new System.Drawing.Point(8, 92);
            this.gbDeviceInfo.Name = "gbDeviceInfo";
            this.gbDeviceInfo.Size = new System.Drawing.Size(728, 89);
            this.gbDeviceInfo.TabIndex = 0;
            this.gbDeviceInfo.TabStop = false;
            this.gbDeviceInfo.Text = "Module Information\\Configuration - Read from last connected module";
            // 
            // label34
            // 
            this.label34.AutoSize = true;
            this.label34.Location = new System.Drawing.Point(376, 67);
            this.label34.Name = "label34";
            this.label34.Size = new System.Drawing.Size(328, 13);
            this.label34.TabIndex = 12;
            this.label34.Text = "Note: Only up to 32 characters of the name are saved to the module";
            // 
            // lblHardwareVersionFromDevice
            // 
            this.lblHardwareVersionFromDevice.AutoSize = true;
            this.lblHardwareVersionFromDevice.Location = new System.Drawing.Point(604, 22);
            this.lblHardwareVersionFromDevice.Name = "lblHardwareVersionFromDevice";
            this.lblHardwareVersionFromDevice.Size = new System.Drawing.Size(70, 13);
            this.lblHardwareVersionFromDevice.TabIndex = 11;
            this.lblHardwareVersionFromDevice.Text = "Not Available";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(512, 22);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(94, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Hardware Version:";
            // 
            // lblSoftwareVersionFromDevice
            // 
            this.lblSoftwareVersionFromDevice.AutoSize = true;
            this.lblSoftwareVersionFromDevice.Location = new System.Drawing.Point(421, 22);
            this.lblSoftwareVersionFromDevice.Name = "lblSoftwareVersionFromDevice";
            this.lblSoftwareVersionFromDevice.Size = new System.Drawing.Size(70, 13);
            this.lblSoftwareVersionFromDevice.TabIndex = 9;
            this.lblSoftwareVersionFromDevice.Text = "Not Available";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(333, 22);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(93, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Software Version: ";
            // 
            // lblSerialNumberFromDevice
            // 
            this.lblSerialNumberFromDevice.AutoSize = true;
            this.lblSerialNumberFromDevice.Location = new System.Drawing.Point(235, 22);
            this.lblSerialNumberFromDevice.Name = "lblSerialNumberFromDevice";
            this.lblSerialNumberFromDevice.Size = new System.Drawing.Size(70, 13);
            this.lblSerialNumberFromDevice.TabIndex = 7;
            this.lblSerialNumberFromDevice.Text = "Not Available";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(162, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(76, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Serial Number:";
            // 
            // lblPartNumberFromDevice
            // 
            this.lblPartNumberFromDevice.AutoSize = true;
            this.lblPartNumberFromDevice.Location = new System.Drawing.Point(70, 22);
            this.lblPartNumberFromDevice.Name = "lblPartNumberFromDevice";
            this.lblPartNumberFromDevice.Size = new System.Drawing.Size(70, 13);
            this.lblPartNumberFromDevice.TabIndex = 5;
            this.lblPartNumberFromDevice.Text = "Not Available";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 22);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Part Number:";
            // 
            // txtVehicleConfigurationFromDevice
            // 
            this.txtVehicleConfigurationFromDevice.BackColor = System.Drawing.Color.White;
            this.txtVehicleConfigurationFromDevice.Enabled = false;
            this.txtVehicleConfigurationFromDevice.Location = new System.Drawing.Point(376, 45);
            this.txtVehicleConfigurationFromDevice.Name = "txtVehicleConfigurationFromDevice";
            this.txtVehicleConfigurationFromDevice.Size = new System.Drawing.Size(337, 20);
            this.txtVehicleConfigurationFromDevice.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(232, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(147, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Current Vehicle Configuration:";
            // 
            // txtOverallRatioFromDevice
            // 
            this.txtOverallRatioFromDevice.BackColor = System.Drawing.Color.White;
            this.txtOverallRatioFromDevice.Enabled = false;
            this.txtOverallRatioFromDevice.Location = new System.Drawing.Point(170, 45);
            this.txtOverallRatioFromDevice.MaxLength = 5;
            this.txtOverallRatioFromDevice.Name = "txtOverallRatioFromDevice";
            this.txtOverallRatioFromDevice.Size = new System.Drawing.Size(52, 20);
            this.txtOverallRatioFromDevice.TabIndex = 1;
            this.txtOverallRatioFromDevice.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(153, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Programmed Correction Factor:";
            // 
            // gbNewConfigurationToBeProgrammed
            // 
            this.gbNewConfigurationToBeProgrammed.Controls.Add(this.txtNewVehicleConfiguration);
            this.gbNewConfigurationToBeProgrammed.Controls.Add(this.label8);
            this.gbNewConfigurationToBeProgrammed.Controls.Add(this.label7);
            this.gbNewConfigurationToBeProgrammed.Controls.Add(this.txtNewOverallRatio);
            this.gbNewConfigurationToBeProgrammed.Location = new System.Drawing.Point(8, 184);
            this.gbNewConfigurationToBeProgrammed.Name = "gbNewConfigurationToBeProgrammed";
            this.gbNewConfigurationToBeProgrammed.Size = new System.Drawing.Size(728, 54);
            this.gbNewConfigurationToBeProgrammed.TabIndex = 5;
            this.gbNewConfigurationToBeProgrammed.TabStop = false;
            this.gbNewConfigurationToBeProgrammed.Text = "Configuration Values To Be Programmed Into Module";
            // 
            // txtNewVehicleConfiguration
            // 
            this.txtNewVehicleConfiguration.BackColor = System.Drawing.Color.White;
            this.txtNewVehicleConfiguration.Enabled = false;
            this.txtNewVehicleConfiguration.Location = new System.Drawing.Point(379, 21);
            this.txtNewVehicleConfiguration.Name = "txtNewVehicleConfiguration";
            this.txtNewVehicleConfiguration.Size = new System.Drawing.Size(334, 20);
            this.txtNewVehicleConfiguration.TabIndex = 16;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(53, 24);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(116, 13);
            this.label8.TabIndex = 13;
            this.label8.Text = "New Correction Factor:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(244, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(135, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "New Vehicle Configuration:";
            // 
            // txtNewOverallRatio
            // 
            this.txtNewOverallRatio.BackColor = System.Drawing.Color.White;
            this.txtNewOverallRatio.Enabled = false;
            this.txtNewOverallRatio.Location = new System.Drawing.Point(170, 21);
            this.txtNewOverallRatio.MaxLength = 5;
            this.txtNewOverallRatio.Name = "txtNewOverallRatio";
            this.txtNewOverallRatio.Size = new System.Drawing.Size(52, 20);
            this.txtNewOverallRatio.TabIndex = 14;
            this.txtNewOverallRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // btnProgramModule
            // 
            this.btnProgramModule.Location = new System.Drawing.Point(8, 623);
            this.btnProgramModule.Name = "btnProgramModule";
            this.btnProgramModule.Size = new System.Drawing.Size(109, 33);
            this.btnProgramModule.TabIndex = 0;
            this.btnProgramModule.Text = "&Program Module";
            this.btnProgramModule.UseVisualStyleBackColor = true;
            this.btnProgramModule.Click += new System.EventHandler(this.btnProgramModule_Click);
            // 
            // gbScaleModeSelect
            // 
            this.gbScaleModeSelect.Controls.Add(this.rbScaleModeGps);
            this.gbScaleModeSelect.Controls.Add(this.rbScaleModeTireGear);
            this.gbScaleModeSelect.Location = new System.Drawing.Point(10, 312);
            this.gbScaleModeSelect.Name = "gbScaleModeSelect";
            this.gbScaleModeSelect.Size = new System.Drawing.Size(431, 49);
            this.gbScaleModeSelect.TabIndex = 1;
            this.gbScaleModeSelect.TabStop = false;
            this.gbScaleModeSelect.Text = "Correction Mode";
            // 
            // rbScaleModeGps
            // 
            this.rbScaleModeGps.AutoSize = true;
            this.rbScaleModeGps.Location = new System.Drawing.Point(195, 19);
            this.rbScaleModeGps.Name = "rbScaleModeGps";
            this.rbScaleModeGps.Size = new System.Drawing.Size(191, 17);
            this.rbScaleModeGps.TabIndex = 1;
            this.rbScaleModeGps.Text = "Use &GPS and Speedometer Values";
            this.rbScaleModeGps.UseVisualStyleBackColor = true;
            this.rbScaleModeGps.CheckedChanged += new System.EventHandler(this.rbScaleModeGps_CheckedChanged);
            // 
            // rbScaleModeTireGear
            // 
            this.rbScaleModeTireGear.AutoSize = true;
            this.rbScaleModeTireGear.Checked = true;
            this.rbScaleModeTireGear.Location = new System.Drawing.Point(13, 19);
            this.rbScaleModeTireGear.Name = "rbScaleModeTireGear";
            this.rbScaleModeTireGear.Size = new System.Drawing.Size(161, 17);
            this.rbScaleModeTireGear.TabIndex = 0;
            this.rbScaleModeTireGear.TabStop = true;
            this.rbScaleModeTireGear.Text = "Use &Tire and\\or Gear Values";
            this.rbScaleModeTireGear.UseVisualStyleBackColor = true;
            this.rbScaleModeTireGear.CheckedChanged += new System.EventHandler(this.rbScaleModeTireGear_CheckedChanged);
            // 
            // gbVehicleConfigurationSelection
            // 
            this.gbVehicleConfigurationSelection.Controls.Add(this.label11);
            this.gbVehicleConfigurationSelection.Controls.Add(this.label10);
            this.gbVehicleConfigurationSelection.Controls.Add(this.label9);
            this.gbVehicleConfigurationSelection.Controls.Add(this.cmbModels);
            this.gbVehicleConfigurationSelection.Controls.Add(this.cmbMakes);
            this.gbVehicleConfigurationSelection.Controls.Add(this.cmbYears);
            this.gbVehicleConfigurationSelection.Location = new System.Drawing.Point(9, 240);
            this.gbVehicleConfigurationSelection.Name = "gbVehicleConfigurationSelection";
            this.gbVehicleConfigurationSelection.Size = new System.Drawing.Size(727, 71);
            this.gbVehicleConfigurationSelection.TabIndex = 2;
            this.gbVehicleConfigurationSelection.TabStop = false;
            this.gbVehicleConfigurationSelection.Text = "Vehicle Configuration Selection - Select Year, Make, And Model of Vehicle";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(240, 20);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(36, 13);
            this.label11.TabIndex = 5;
            this.label11.Text = "Model";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(107, 20);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(34, 13);
            this.label10.TabIndex = 4;
            this.label10.Text = "Make";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 20);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(29, 13);
            this.label9.TabIndex = 3;
            this.label9.Text = "Year";
            // 
            // cmbModels
            // 
            this.cmbModels.FormattingEnabled = true;
            this.cmbModels.Location = new System.Drawing.Point(243, 34);
            this.cmbModels.Name = "cmbModels";
            this.cmbModels.Size = new System.Drawing.Size(261, 21);
            this.cmbModels.TabIndex = 2;
            // 
            // cmbMakes
            // 
            this.cmbMakes.FormattingEnabled = true;
            this.cmbMakes.Location = new System.Drawing.Point(110, 34);
            this.cmbMakes.Name = "cmbMakes";
            this.cmbMakes.Size = new System.Drawing.Size(127, 21);
            this.cmbMakes.TabIndex = 1;
            // 
            // cmbYears
            // 
            this.cmbYears.FormattingEnabled = true;
            this.cmbYears.Location = new System.Drawing.Point(8, 34);
            this.cmbYears.Name = "cmbYears";
            this.cmbYears.Size = new System.Drawing.Size(91, 21);
            this.cmbYears.TabIndex = 0;
            // 
            // gbTireAndGearModeSelections
            // 
            this.gbTireAndGearModeSelections.Controls.Add(this.gbGearValues);
            this.gbTireAndGearModeSelections.Controls.Add(this.gbTireValues);
            this.gbTireAndGearModeSelections.Controls.Add(this.chkTiresNonStock);
            this.gbTireAndGearModeSelections.Controls.Add(this.chkGearsNonStock);
            this.gbTireAndGearModeSelections.Location = new System.Drawing.Point(8, 363);
            this.gbTireAndGearModeSelections.Name = "gbTireAndGearModeSelections";
            this.gbTireAndGearModeSelections.Size = new System.Drawing.Size(728, 141);
            this.gbTireAndGearModeSelections.TabIndex = 3;
            this.gbTireAndGearModeSelections.TabStop = false;
            this.gbTireAndGearModeSelections.Text = "Tire And Gear Mode Selections";
            // 
            // gbGearValues
            // 
            this.gbGearValues.Controls.Add(this.label27);
            this.gbGearValues.Controls.Add(this.txtNewGearRatio);
            this.gbGearValues.Controls.Add(this.label26);
            this.gbGearValues.Controls.Add(this.txtOldGearRatio);
            this.gbGearValues.Controls.Add(this.label25);
            this.gbGearValues.Controls.Add(this.label24);
            this.gbGearValues.Location = new System.Drawing.Point(535, 40);
            this.gbGearValues.Name = "gbGearValues";
            this.gbGearValues.Size = new System.Drawing.Size(178, 95);
            this.gbGearValues.TabIndex = 1;
            this.gbGearValues.TabStop = false;
            this.gbGearValues.Text = "Gear Values";
            // 
            // label27
            // 
            this.label27.AutoSize = true;
            this.label27.Location = new System.Drawing.Point(155, 63);
            this.label27.Name = "label27";
            this.label27.Size = new System.Drawing.Size(16, 13);
            this.label27.TabIndex = 8;
            this.label27.Text = ":1";
            // 
            // txtNewGearRatio
            // 
            this.txtNewGearRatio.Location = new System.Drawing.Point(100, 60);
            this.txtNewGearRatio.MaxLength = 4;
            this.txtNewGearRatio.Name = "txtNewGearRatio";
            this.txtNewGearRatio.Size = new System.Drawing.Size(54, 20);
            this.txtNewGearRatio.TabIndex = 7;
            this.txtNewGearRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtNewGearRatio.TextChanged += new System.EventHandler(this.txtBox_TextChanged);
            this.txtNewGearRatio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtNewGearRatio.Leave += new System.EventHandler(this.txtBox_Leave);
            // 
            // label26
            // 
            this.label26.AutoSize = true;
            this.label26.Location = new System.Drawing.Point(69, 63);
            this.label26.Name = "label26";
            this.label26.Size = new System.Drawing.Size(16, 13);
            this.label26.TabIndex = 6;
            this.label26.Text = ":1";
            // 
            // txtOldGearRatio
            // 
            this.txtOldGearRatio.Location = new System.Drawing.Point(15, 60);
            this.txtOldGearRatio.MaxLength = 4;
            this.txtOldGearRatio.Name = "txtOldGearRatio";
            this.txtOldGearRatio.Size = new System.Drawing.Size(54, 20);
            this.txtOldGearRatio.TabIndex = 5;
            this.txtOldGearRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtOldGearRatio.TextChanged += new System.EventHandler(this.txtBox_TextChanged);
            this.txtOldGearRatio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtOldGearRatio.Leave += new System.EventHandler(this.txtBox_Leave);
            // 
            // label25
            // 
            this.label25.AutoSize = true;
            this.label25.Location = new System.Drawing.Point(91, 44);
            this.label25.Name = "label25";
            this.label25.Size = new System.Drawing.Size(83, 13);
            this.label25.TabIndex = 3;
            this.label25.Text = "New Gear Ratio";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(5, 44);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(77, 13);
            this.label24.TabIndex = 2;
            this.label24.Text = "Old Gear Ratio";
            // 
            // gbTireValues
            // 
            this.gbTireValues.Controls.Add(this.label33);
            this.gbTireValues.Controls.Add(this.label23);
            this.gbTireValues.Controls.Add(this.label22);
            this.gbTireValues.Controls.Add(this.label19);
            this.gbTireValues.Controls.Add(this.txtNewTireDiameter);
            this.gbTireValues.Controls.Add(this.label20);
            this.gbTireValues.Controls.Add(this.txtNewTireAspectRatio);
            this.gbTireValues.Controls.Add(this.label21);
            this.gbTireValues.Controls.Add(this.txtNewTireWidth);
            this.gbTireValues.Controls.Add(this.label18);
            this.gbTireValues.Controls.Add(this.txtOldTireDiameter);
            this.gbTireValues.Controls.Add(this.label17);
            this.gbTireValues.Controls.Add(this.txtOldTireAspectRatio);
            this.gbTireValues.Controls.Add(this.label16);
            this.gbTireValues.Controls.Add(this.txtOldTireWidth);
            this.gbTireValues.Controls.Add(this.label15);
            this.gbTireValues.Controls.Add(this.txtNewTireSizeInches);
            this.gbTireValues.Controls.Add(this.txtOldTireSizeInches);
            this.gbTireValues.Controls.Add(this.label14);
            this.gbTireValues.Controls.Add(this.label13);
            this.gbTireValues.Location = new System.Drawing.Point(10, 40);
            this.gbTireValues.Name = "gbTireValues";
            this.gbTireValues.Size = new System.Drawing.Size(520, 95);
            this.gbTireValues.TabIndex = 0;
            this.gbTireValues.TabStop = false;
            this.gbTireValues.Text = "Tire Values ";
            // 
            // label33
            // 
            this.label33.AutoSize = true;
            this.label33.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label33.Location = new System.Drawing.Point(3, 17);
            this.label33.Name = "label33";
            this.label33.Size = new System.Drawing.Size(409, 15);
            this.label33.TabIndex = 20;
            this.label33.Text = "Enter tire size height in inches or enter metric\\standrad values ";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(143, 63);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(38, 13);
            this.label23.TabIndex = 19;
            this.label23.Text = "inches";
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(52, 63);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(38, 13);
            this.label22.TabIndex = 18;
            this.label22.Text = "inches";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(403, 44);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(73, 13);
            this.label19.TabIndex = 17;
            this.label19.Text = "New Tire Size";
            // 
            // txtNewTireDiameter
            // 
            this.txtNewTireDiameter.Location = new System.Drawing.Point(478, 60);
            this.txtNewTireDiameter.MaxLength = 5;
            this.txtNewTireDiameter.Name = "txtNewTireDiameter";
            this.txtNewTireDiameter.Size = new System.Drawing.Size(34, 20);
            this.txtNewTireDiameter.TabIndex = 16;
            this.txtNewTireDiameter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtNewTireDiameter.TextChanged += new System.EventHandler(this.txtBox_NewTsMetric_TextChanged);
            this.txtNewTireDiameter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtNewTireDiameter.Leave += new System.EventHandler(this.txtBox_NewMetric_Leave);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label20.Location = new System.Drawing.Point(459, 62);
            this.label20.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(17, 15);
            this.label20.TabIndex = 15;
            this.label20.Text = "R";
            // 
            // txtNewTireAspectRatio
            // 
            this.txtNewTireAspectRatio.Location = new System.Drawing.Point(424, 60);
            this.txtNewTireAspectRatio.MaxLength = 5;
            this.txtNewTireAspectRatio.Name = "txtNewTireAspectRatio";
            this.txtNewTireAspectRatio.Size = new System.Drawing.Size(34, 20);
            this.txtNewTireAspectRatio.TabIndex = 14;
            this.txtNewTireAspectRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtNewTireAspectRatio.TextChanged += new System.EventHandler(this.txtBox_NewTsMetric_TextChanged);
            this.txtNewTireAspectRatio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtNewTireAspectRatio.Leave += new System.EventHandler(this.txtBox_NewMetric_Leave);
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label21.Location = new System.Drawing.Point(410, 61);
            this.label21.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(13, 18);
            this.label21.TabIndex = 13;
            this.label21.Text = "/";
            // 
            // txtNewTireWidth
            // 
            this.txtNewTireWidth.Location = new System.Drawing.Point(369, 60);
            this.txtNewTireWidth.MaxLength = 6;
            this.txtNewTireWidth.Name = "txtNewTireWidth";
            this.txtNewTireWidth.Size = new System.Drawing.Size(40, 20);
            this.txtNewTireWidth.TabIndex = 12;
            this.txtNewTireWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtNewTireWidth.TextChanged += new System.EventHandler(this.txtBox_NewTsMetric_TextChanged);
            this.txtNewTireWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtNewTireWidth.Leave += new System.EventHandler(this.txtBox_NewMetric_Leave);
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(250, 44);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(67, 13);
            this.label18.TabIndex = 11;
            this.label18.Text = "Old Tire Size";
            // 
            // txtOldTireDiameter
            // 
            this.txtOldTireDiameter.Location = new System.Drawing.Point(317, 60);
            this.txtOldTireDiameter.MaxLength = 5;
            this.txtOldTireDiameter.Name = "txtOldTireDiameter";
            this.txtOldTireDiameter.Size = new System.Drawing.Size(34, 20);
            this.txtOldTireDiameter.TabIndex = 10;
            this.txtOldTireDiameter.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtOldTireDiameter.TextChanged += new System.EventHandler(this.txtBox_OldTsMetric_TextChanged);
            this.txtOldTireDiameter.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtOldTireDiameter.Leave += new System.EventHandler(this.txtBox_OldMetric_Leave);
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label17.Location = new System.Drawing.Point(298, 62);
            this.label17.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(17, 15);
            this.label17.TabIndex = 9;
            this.label17.Text = "R";
            // 
            // txtOldTireAspectRatio
            // 
            this.txtOldTireAspectRatio.AcceptsReturn = true;
            this.txtOldTireAspectRatio.Location = new System.Drawing.Point(264, 60);
            this.txtOldTireAspectRatio.MaxLength = 5;
            this.txtOldTireAspectRatio.Name = "txtOldTireAspectRatio";
            this.txtOldTireAspectRatio.Size = new System.Drawing.Size(34, 20);
            this.txtOldTireAspectRatio.TabIndex = 8;
            this.txtOldTireAspectRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtOldTireAspectRatio.TextChanged += new System.EventHandler(this.txtBox_OldTsMetric_TextChanged);
            this.txtOldTireAspectRatio.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtOldTireAspectRatio.Leave += new System.EventHandler(this.txtBox_OldMetric_Leave);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label16.Location = new System.Drawing.Point(250, 61);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(13, 18);
            this.label16.TabIndex = 7;
            this.label16.Text = "/";
            // 
            // txtOldTireWidth
            // 
            this.txtOldTireWidth.AcceptsReturn = true;
            this.txtOldTireWidth.Location = new System.Drawing.Point(210, 60);
            this.txtOldTireWidth.MaxLength = 6;
            this.txtOldTireWidth.Name = "txtOldTireWidth";
            this.txtOldTireWidth.Size = new System.Drawing.Size(40, 20);
            this.txtOldTireWidth.TabIndex = 6;
            this.txtOldTireWidth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtOldTireWidth.TextChanged += new System.EventHandler(this.txtBox_OldTsMetric_TextChanged);
            this.txtOldTireWidth.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtOldTireWidth.Leave += new System.EventHandler(this.txtBox_OldMetric_Leave);
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(183, 57);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(25, 20);
            this.label15.TabIndex = 5;
            this.label15.Text = "or";
            // 
            // txtNewTireSizeInches
            // 
            this.txtNewTireSizeInches.Location = new System.Drawing.Point(96, 60);
            this.txtNewTireSizeInches.MaxLength = 5;
            this.txtNewTireSizeInches.Name = "txtNewTireSizeInches";
            this.txtNewTireSizeInches.Size = new System.Drawing.Size(45, 20);
            this.txtNewTireSizeInches.TabIndex = 4;
            this.txtNewTireSizeInches.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtNewTireSizeInches.TextChanged += new System.EventHandler(this.txtBox_TextChanged);
            this.txtNewTireSizeInches.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_NewTsInchesKeyPress);
            this.txtNewTireSizeInches.Leave += new System.EventHandler(this.txtBox_Leave);
            // 
            // txtOldTireSizeInches
            // 
            this.txtOldTireSizeInches.Location = new System.Drawing.Point(4, 60);
            this.txtOldTireSizeInches.MaxLength = 5;
            this.txtOldTireSizeInches.Name = "txtOldTireSizeInches";
            this.txtOldTireSizeInches.Size = new System.Drawing.Size(45, 20);
            this.txtOldTireSizeInches.TabIndex = 3;
            this.txtOldTireSizeInches.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtOldTireSizeInches.TextChanged += new System.EventHandler(this.txtBox_TextChanged);
            this.txtOldTireSizeInches.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_OldTsInchesKeyPress);
            this.txtOldTireSizeInches.Leave += new System.EventHandler(this.txtBox_Leave);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(90, 44);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(73, 13);
            this.label14.TabIndex = 2;
            this.label14.Text = "New Tire Size";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(1, 44);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(67, 13);
            this.label13.TabIndex = 1;
            this.label13.Text = "Old Tire Size";
            // 
            // chkTiresNonStock
            // 
            this.chkTiresNonStock.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.chkTiresNonStock.AutoSize = true;
            this.chkTiresNonStock.Location = new System.Drawing.Point(13, 19);
            this.chkTiresNonStock.Name = "chkTiresNonStock";
            this.chkTiresNonStock.Size = new System.Drawing.Size(117, 17);
            this.chkTiresNonStock.TabIndex = 0;
            this.chkTiresNonStock.Text = "Tires are non-stock";
            this.chkTiresNonStock.UseVisualStyleBackColor = true;
            this.chkTiresNonStock.CheckedChanged += new System.EventHandler(this.chkTiresNonStock_CheckedChanged);
            // 
            // chkGearsNonStock
            // 
            this.chkGearsNonStock.AutoSize = true;
            this.chkGearsNonStock.Location = new System.Drawing.Point(535, 19);
            this.chkGearsNonStock.Name = "chkGearsNonStock";
            this.chkGearsNonStock.Size = new System.Drawing.Size(122, 17);
            this.chkGearsNonStock.TabIndex = 1;
            this.chkGearsNonStock.Text = "Gears are non-stock";
            this.chkGearsNonStock.UseVisualStyleBackColor = true;
            this.chkGearsNonStock.CheckedChanged += new System.EventHandler(this.chkGearsNonStock_CheckedChanged);
            // 
            // gbGpsModeSettings
            // 
            this.gbGpsModeSettings.Controls.Add(this.gbGpsSetupMode);
            this.gbGpsModeSettings.Controls.Add(this.gbGpsCorrectionAdjustedValues);
            this.gbGpsModeSettings.Controls.Add(this.txtGpsSpeed);
            this.gbGpsModeSettings.Controls.Add(this.txtSpeedometerSpeed);
            this.gbGpsModeSettings.Controls.Add(this.label29);
            this.gbGpsModeSettings.Controls.Add(this.label28);
            this.gbGpsModeSettings.Location = new System.Drawing.Point(10, 507);
            this.gbGpsModeSettings.Name = "gbGpsModeSettings";
            this.gbGpsModeSettings.Size = new System.Drawing.Size(726, 111);
            this.gbGpsModeSettings.TabIndex = 4;
            this.gbGpsModeSettings.TabStop = false;
            this.gbGpsModeSettings.Text = "GPS And Speedometer Mode Selections";
            // 
            // gbGpsSetupMode
            // 
            this.gbGpsSetupMode.Controls.Add(this.rbGpsCorrectionMode);
            this.gbGpsSetupMode.Controls.Add(this.rbGpsFirstTimeSetup);
            this.gbGpsSetupMode.Location = new System.Drawing.Point(9, 16);
            this.gbGpsSetupMode.Name = "gbGpsSetupMode";
            this.gbGpsSetupMode.Size = new System.Drawing.Size(249, 89);
            this.gbGpsSetupMode.TabIndex = 1;
            this.gbGpsSetupMode.TabStop = false;
            this.gbGpsSetupMode.Text = "Setup Type";
            // 
            // rbGpsCorrectionMode
            // 
            this.rbGpsCorrectionMode.Location = new System.Drawing.Point(9, 46);
            this.rbGpsCorrectionMode.Name = "rbGpsCorrectionMode";
            this.rbGpsCorrectionMode.Size = new System.Drawing.Size(233, 31);
            this.rbGpsCorrectionMode.TabIndex = 1;
            this.rbGpsCorrectionMode.Text = "Fine-Tune\\Adjust Existing Correction Factor";
            this.rbGpsCorrectionMode.UseVisualStyleBackColor = true;
            this.rbGpsCorrectionMode.CheckedChanged += new System.EventHandler(this.rbGpsCorrectionMode_CheckedChanged);
            // 
            // rbGpsFirstTimeSetup
            // 
            this.rbGpsFirstTimeSetup.AutoSize = true;
            this.rbGpsFirstTimeSetup.Checked = true;
            this.rbGpsFirstTimeSetup.Location = new System.Drawing.Point(9, 23);
            this.rbGpsFirstTimeSetup.Name = "rbGpsFirstTimeSetup";
            this.rbGpsFirstTimeSetup.Size = new System.Drawing.Size(131, 17);
            this.rbGpsFirstTimeSetup.TabIndex = 0;
            this.rbGpsFirstTimeSetup.TabStop = true;
            this.rbGpsFirstTimeSetup.Text = "&First Time Setup Mode";
            this.rbGpsFirstTimeSetup.UseVisualStyleBackColor = true;
            this.rbGpsFirstTimeSetup.CheckedChanged += new System.EventHandler(this.rbGpsFirstTimeSetup_CheckedChanged);
            // 
            // gbGpsCorrectionAdjustedValues
            // 
            this.gbGpsCorrectionAdjustedValues.Controls.Add(this.label31);
            this.gbGpsCorrectionAdjustedValues.Controls.Add(this.label12);
            this.gbGpsCorrectionAdjustedValues.Controls.Add(this.txtGpsAdjustedNewOverallRatio);
            this.gbGpsCorrectionAdjustedValues.Controls.Add(this.txtGpsCurrentModuleRatio);
            this.gbGpsCorrectionAdjustedValues.Controls.Add(this.txtGpsAdjustedRatio);
            this.gbGpsCorrectionAdjustedValues.Controls.Add(this.label30);
            this.gbGpsCorrectionAdjustedValues.Location = new System.Drawing.Point(469, 16);
            this.gbGpsCorrectionAdjustedValues.Name = "gbGpsCorrectionAdjustedValues";
            this.gbGpsCorrectionAdjustedValues.Size = new System.Drawing.Size(248, 89);
            this.gbGpsCorrectionAdjustedValues.TabIndex = 31;
            this.gbGpsCorrectionAdjustedValues.TabStop = false;
            this.gbGpsCorrectionAdjustedValues.Text = "Adjusted\\Corrected Values";
            // 
            // label31
            // 
            this.label31.Location = new System.Drawing.Point(159, 12);
            this.label31.Name = "label31";
            this.label31.Size = new System.Drawing.Size(68, 45);
            this.label31.TabIndex = 38;
            this.label31.Text = "New Correction Factor";
            this.label31.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(85, 12);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(68, 45);
            this.label12.TabIndex = 37;
            this.label12.Text = "Current Correction Factor";
            this.label12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtGpsAdjustedNewOverallRatio
            // 
            this.txtGpsAdjustedNewOverallRatio.Location = new System.Drawing.Point(170, 57);
            this.txtGpsAdjustedNewOverallRatio.MaxLength = 5;
            this.txtGpsAdjustedNewOverallRatio.Name = "txtGpsAdjustedNewOverallRatio";
            this.txtGpsAdjustedNewOverallRatio.Size = new System.Drawing.Size(54, 20);
            this.txtGpsAdjustedNewOverallRatio.TabIndex = 36;
            this.txtGpsAdjustedNewOverallRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtGpsCurrentModuleRatio
            // 
            this.txtGpsCurrentModuleRatio.Location = new System.Drawing.Point(89, 57);
            this.txtGpsCurrentModuleRatio.MaxLength = 5;
            this.txtGpsCurrentModuleRatio.Name = "txtGpsCurrentModuleRatio";
            this.txtGpsCurrentModuleRatio.Size = new System.Drawing.Size(54, 20);
            this.txtGpsCurrentModuleRatio.TabIndex = 34;
            this.txtGpsCurrentModuleRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // txtGpsAdjustedRatio
            // 
            this.txtGpsAdjustedRatio.Location = new System.Drawing.Point(8, 57);
            this.txtGpsAdjustedRatio.MaxLength = 5;
            this.txtGpsAdjustedRatio.Name = "txtGpsAdjustedRatio";
            this.txtGpsAdjustedRatio.Size = new System.Drawing.Size(54, 20);
            this.txtGpsAdjustedRatio.TabIndex = 32;
            this.txtGpsAdjustedRatio.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            // 
            // label30
            // 
            this.label30.Location = new System.Drawing.Point(5, 12);
            this.label30.Name = "label30";
            this.label30.Size = new System.Drawing.Size(68, 45);
            this.label30.TabIndex = 31;
            this.label30.Text = "Adjusted Correction Factor";
            this.label30.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtGpsSpeed
            // 
            this.txtGpsSpeed.Location = new System.Drawing.Point(377, 73);
            this.txtGpsSpeed.MaxLength = 6;
            this.txtGpsSpeed.Name = "txtGpsSpeed";
            this.txtGpsSpeed.Size = new System.Drawing.Size(58, 20);
            this.txtGpsSpeed.TabIndex = 3;
            this.txtGpsSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtGpsSpeed.TextChanged += new System.EventHandler(this.txtBox_TextChanged);
            this.txtGpsSpeed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtGpsSpeed.Leave += new System.EventHandler(this.txtBox_Leave);
            // 
            // txtSpeedometerSpeed
            // 
            this.txtSpeedometerSpeed.Location = new System.Drawing.Point(307, 73);
            this.txtSpeedometerSpeed.MaxLength = 6;
            this.txtSpeedometerSpeed.Name = "txtSpeedometerSpeed";
            this.txtSpeedometerSpeed.Size = new System.Drawing.Size(58, 20);
            this.txtSpeedometerSpeed.TabIndex = 2;
            this.txtSpeedometerSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtSpeedometerSpeed.TextChanged += new System.EventHandler(this.txtBox_TextChanged);
            this.txtSpeedometerSpeed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtBox_KeyPress);
            this.txtSpeedometerSpeed.Leave += new System.EventHandler(this.txtBox_Leave);
            // 
            // label29
            // 
            this.label29.Location = new System.Drawing.Point(295, 40);
            this.label29.Name = "label29";
            this.label29.Size = new System.Drawing.Size(80, 30);
            this.label29.TabIndex = 20;
            this.label29.Text = "Speedometer Speed";
            this.label29.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label28
            // 
            this.label28.Location = new System.Drawing.Point(381, 40);
            this.label28.Name = "label28";
            this.label28.Size = new System.Drawing.Size(52, 30);
            this.label28.TabIndex = 21;
            this.label28.Text = "GPS Speed";
            this.label28.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // gbStatus
            // 
            this.gbStatus.BackColor = System.Drawing.Color.White;
            this.gbStatus.Controls.Add(this.lblStatus);
            this.gbStatus.Location = new System.Drawing.Point(8, 3);
            this.gbStatus.Name = "gbStatus";
            this.gbStatus.Size = new System.Drawing.Size(728, 87);
            this.gbStatus.TabIndex = 7;
            this.gbStatus.TabStop = false;
            this.gbStatus.Text = "Inline Module Status";
            // 
            // lblStatus
            // 
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStatus.Location = new System.Drawing.Point(2, 13);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(722, 71);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Inline Module Not Connected or Detected";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(619, 623);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(109, 33);
            this.btnExit.TabIndex = 6;
            this.btnExit.Text = "E&xit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lnkOpenManual
            // 
            this.lnkOpenManual.AutoSize = true;
            this.lnkOpenManual.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lnkOpenManual.Location = new System.Drawing.Point(245, 630);
            this.lnkOpenManual.Name = "lnkOpenManual";
            this.lnkOpenManual.Size = new System.Drawing.Size(253, 18);
            this.lnkOpenManual.TabIndex = 11;
            this.lnkOpenManual.TabStop = true;
            this.lnkOpenManual.Text = "Click Here to Download User Manual";
            this.lnkOpenManual.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOpenManual_LinkClicked);
            // 
            // gbOptions
            // 
            this.gbOptions.Controls.Add(this.chkClearScaleSettingsAfterProgram);
            this.gbOptions.Location = new System.Drawing.Point(447, 312);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(289, 49);
            this.gbOptions.TabIndex = 12;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "Options";
            // 
            // chkClearScaleSettingsAfterProgram
            // 
            this.chkClearScaleSettingsAfterProgram.Location = new System.Drawing.Point(6, 16);
            this.chkClearScaleSettingsAfterProgram.Name = "chkClearScaleSettingsAfterProgram";
            this.chkClearScaleSettingsAfterProgram.Size = new System.Drawing.Size(273, 25);
            this.chkClearScaleSettingsAfterProgram.TabIndex = 0;
            this.chkClearScaleSettingsAfterProgram.Text = "Clear values when module is disconnected from PC";
            this.chkClearScaleSettingsAfterProgram.UseVisualStyleBackColor = true;
            // 
            // frmSpeedometerCalibratorCfg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(743, 667);
            this.ControlBox = false;
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.lnkOpenManual);
            this.Controls.Add(this.btnProgramModule);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.gbStatus);
            this.Controls.Add(this.gbGpsModeSettings);
            this.Controls.Add(this.gbTireAndGearModeSelections);
            this.Controls.Add(this.gbVehicleConfigurationSelection);
            this.Controls.Add(this.gbScaleModeSelect);
            this.Controls.Add(this.gbNewConfigurationToBeProgrammed);
            this.Controls.Add(this.gbDeviceInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSpeedometerCalibratorCfg";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Inline Speedometer Calibrator Configuration Software";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSpeedometerCalibratorCfg_FormClosing);
            this.Shown += new System.EventHandler(this.frmSpeedometerCalibratorCfg_Shown);
            this.gbDeviceInfo.ResumeLayout(false);
            this.gbDeviceInfo.PerformLayout();
            this.gbNewConfigurationToBeProgrammed.ResumeLayout(false);
            this.gbNewConfigurationToBeProgrammed.PerformLayout();
            this.gbScaleModeSelect.ResumeLayout(false);
            this.gbScaleModeSelect.PerformLayout();
            this.gbVehicleConfigurationSelection.ResumeLayout(false);
            this.gbVehicleConfigurationSelection.PerformLayout();
            this.gbTireAndGearModeSelections.ResumeLayout(false);
            this.gbTireAndGearModeSelections.PerformLayout();
            this.gbGearValues.ResumeLayout(false);
            this.gbGearValues.PerformLayout();
            this.gbTireValues.ResumeLayout(false);
            this.gbTireValues.PerformLayout();
            this.gbGpsModeSettings.ResumeLayout(false);
            this.gbGpsModeSettings.PerformLayout();
            this.gbGpsSetupMode.ResumeLayout(false);
            this.gbGpsSetupMode.PerformLayout();
            this.gbGpsCorrectionAdjustedValues.ResumeLayout(false);
            this.gbGpsCorrectionAdjustedValues.PerformLayout();
            this.gbStatus.ResumeLayout(false);
            this.gbOptions.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbDeviceInfo;
        private System.Windows.Forms.TextBox txtOverallRatioFromDevice;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblSerialNumberFromDevice;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblPartNumberFromDevice;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtVehicleConfigurationFromDevice;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblHardwareVersionFromDevice;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label lblSoftwareVersionFromDevice;
        private System.Windows.Forms.GroupBox gbNewConfigurationToBeProgrammed;
        private System.Windows.Forms.Button btnProgramModule;
        private System.Windows.Forms.TextBox txtNewVehicleConfiguration;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtNewOverallRatio;
        private System.Windows.Forms.GroupBox gbScaleModeSelect;
        private System.Windows.Forms.RadioButton rbScaleModeGps;
        private System.Windows.Forms.RadioButton rbScaleModeTireGear;
        private System.Windows.Forms.GroupBox gbVehicleConfigurationSelection;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbModels;
        private System.Windows.Forms.ComboBox cmbMakes;
        private System.Windows.Forms.ComboBox cmbYears;
        private System.Windows.Forms.GroupBox gbTireAndGearModeSelections;
        private System.Windows.Forms.GroupBox gbGearValues;
        private System.Windows.Forms.CheckBox chkGearsNonStock;
        private System.Windows.Forms.GroupBox gbTireValues;
        private System.Windows.Forms.CheckBox chkTiresNonStock;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TextBox txtOldTireWidth;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.TextBox txtNewTireSizeInches;
        private System.Windows.Forms.TextBox txtOldTireSizeInches;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.TextBox txtNewTireDiameter;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.TextBox txtNewTireAspectRatio;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TextBox txtNewTireWidth;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.TextBox txtOldTireDiameter;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.TextBox txtOldTireAspectRatio;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.TextBox txtNewGearRatio;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.TextBox txtOldGearRatio;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.GroupBox gbGpsModeSettings;
        private System.Windows.Forms.TextBox txtGpsSpeed;
        private System.Windows.Forms.TextBox txtSpeedometerSpeed;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.GroupBox gbGpsCorrectionAdjustedValues;
        private System.Windows.Forms.TextBox txtGpsAdjustedNewOverallRatio;
        private System.Windows.Forms.TextBox txtGpsCurrentModuleRatio;
        private System.Windows.Forms.TextBox txtGpsAdjustedRatio;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.GroupBox gbGpsSetupMode;
        private System.Windows.Forms.RadioButton rbGpsCorrectionMode;
        private System.Windows.Forms.RadioButton rbGpsFirstTimeSetup;
        private System.Windows.Forms.GroupBox gbStatus;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.LinkLabel lnkOpenManual;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.CheckBox chkClearScaleSettingsAfterProgram;
    }
}
