namespace DeviceInternetUpdate_Net2
{
    partial class frmUsb_Dcrw_Parent
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblStepTitle = new System.Windows.Forms.Label();
            this.lblInstructions = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.btnListDevices = new System.Windows.Forms.Button();
            this.btnResetFtdi = new System.Windows.Forms.Button();
            this.btnInstallFtdiDrivers = new System.Windows.Forms.Button();
            this.btnInstallTunerDrivers = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblStepTitle
            // 
            this.lblStepTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStepTitle.Location = new System.Drawing.Point(12, 9);
            this.lblStepTitle.Name = "lblStepTitle";
            this.lblStepTitle.Size = new System.Drawing.Size(460, 20);
            this.lblStepTitle.TabIndex = 0;
            // 
            // lblInstructions
            // 
            this.lblInstructions.Location = new System.Drawing.Point(12, 33);
            this.lblInstructions.Name = "lblInstructions";
            this.lblInstructions.Size = new System.Drawing.Size(460, 44);
            this.lblInstructions.TabIndex = 1;
            // 
            // txtStatus
            // 
            this.txtStatus.BackColor = System.Drawing.Color.White;
            this.txtStatus.Location = new System.Drawing.Point(15, 80);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtStatus.Size = new System.Drawing.Size(457, 160);
            this.txtStatus.TabIndex = 2;
            // 
            // btnListDevices
            // 
            this.btnListDevices.Location = new System.Drawing.Point(15, 248);
            this.btnListDevices.Name = "btnListDevices";
            this.btnListDevices.Size = new System.Drawing.Size(150, 23);
            this.btnListDevices.TabIndex = 3;
            this.btnListDevices.Text = "List Devices";
            this.btnListDevices.UseVisualStyleBackColor = true;
            this.btnListDevices.Click += new System.EventHandler(this.btnListDevices_Click);
            // 
            // btnResetFtdi
            // 
            this.btnResetFtdi.Location = new System.Drawing.Point(15, 248);
            this.btnResetFtdi.Name = "btnResetFtdi";
            this.btnResetFtdi.Size = new System.Drawing.Size(150, 23);
            this.btnResetFtdi.TabIndex = 4;
            this.btnResetFtdi.Text = "Reset USB Devices";
            this.btnResetFtdi.UseVisualStyleBackColor = true;
            this.btnResetFtdi.Click += new System.EventHandler(this.btnResetFtdi_Click);
            // 
            // btnInstallFtdiDrivers
            // 
            this.btnInstallFtdiDrivers.Location = new System.Drawing.Point(15, 248);
            this.btnInstallFtdiDrivers.Name = "btnInstallFtdiDrivers";
            this.btnInstallFtdiDrivers.Size = new System.Drawing.Size(150, 23);
            this.btnInstallFtdiDrivers.TabIndex = 5;
            this.btnInstallFtdiDrivers.Text = "Install FTDI USB Drivers";
            this.btnInstallFtdiDrivers.UseVisualStyleBackColor = true;
            this.btnInstallFtdiDrivers.Click += new System.EventHandler(this.btnInstallFtdiDrivers_Click);
            // 
            // btnInstallTunerDrivers
            // 
            this.btnInstallTunerDrivers.Location = new System.Drawing.Point(171, 248);
            this.btnInstallTunerDrivers.Name = "btnInstallTunerDrivers";
            this.btnInstallTunerDrivers.Size = new System.Drawing.Size(190, 23);
            this.btnInstallTunerDrivers.TabIndex = 6;
            this.btnInstallTunerDrivers.Text = "Install Tuner Update Device Drivers";
            this.btnInstallTunerDrivers.UseVisualStyleBackColor = true;
            this.btnInstallTunerDrivers.Click += new System.EventHandler(this.btnInstallTunerDrivers_Click);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(235, 287);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(75, 23);
            this.btnBack.TabIndex = 7;
            this.btnBack.Text = "< &Back";
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(316, 287);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 23);
            this.btnNext.TabIndex = 8;
            this.btnNext.Text = "&Next >";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnClose
            // 
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(397, 287);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 9;
            this.btnClose.Text = "&Close";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // frmUsb_Dcrw_Parent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(484, 322);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.btnInstallTunerDrivers);
            this.Controls.Add(this.btnInstallFtdiDrivers);
            this.Controls.Add(this.btnResetFtdi);
            this.Controls.Add(this.btnListDevices);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.lblInstructions);
            this.Controls.Add(this.lblStepTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmUsb_Dcrw_Parent";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "USB Tuner Device Detection Repair Wizard";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblStepTitle;
        private System.Windows.Forms.Label lblInstructions;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Button btnListDevices;
        private System.Windows.Forms.Button btnResetFtdi;
        private System.Windows.Forms.Button btnInstallFtdiDrivers;
        private System.Windows.Forms.Button btnInstallTunerDrivers;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnClose;
    }
}
