namespace DeviceInternetUpdate_Net2
{
    partial class frmILSCMFirmwareUpdateTool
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmILSCMFirmwareUpdateTool));
            this.lblStatus = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.ssProgerss = new System.Windows.Forms.StatusStrip();
            this.lblFileStatus = new System.Windows.Forms.ToolStripStatusLabel();
            this.pbStatus = new System.Windows.Forms.ToolStripProgressBar();
            this.lblProgress = new System.Windows.Forms.ToolStripStatusLabel();
            this.btnStartUpdate = new System.Windows.Forms.Button();
            this.tmrPollFOrDevice = new System.Windows.Forms.Timer(this.components);
            this.ssProgerss.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Location = new System.Drawing.Point(6, 13);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(40, 13);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Status:";
            // 
            // txtStatus
            // 
            this.txtStatus.BackColor = System.Drawing.Color.White;
            this.txtStatus.Location = new System.Drawing.Point(9, 30);
            this.txtStatus.Multiline = true;
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtStatus.Size = new System.Drawing.Size(576, 476);
            this.txtStatus.TabIndex = 1;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(510, 515);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 23);
            this.btnExit.TabIndex = 4;
            this.btnExit.Text = "E&xit";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 583);
            this.splitter1.TabIndex = 5;
            this.splitter1.TabStop = false;
            // 
            // ssProgerss
            // 
            this.ssProgerss.AutoSize = false;
            this.ssProgerss.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lblFileStatus,
            this.pbStatus,
            this.lblProgress});
            this.ssProgerss.Location = new System.Drawing.Point(3, 559);
            this.ssProgerss.Name = "ssProgerss";
            this.ssProgerss.Size = new System.Drawing.Size(594, 24);
            this.ssProgerss.TabIndex = 6;
            this.ssProgerss.Text = "statusStrip1";
            // 
            // lblFileStatus
            // 
            this.lblFileStatus.AutoSize = false;
            this.lblFileStatus.Name = "lblFileStatus";
            this.lblFileStatus.Size = new System.Drawing.Size(200, 19);
            this.lblFileStatus.Text = "toolStripStatusLabel1";
            this.lblFileStatus.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pbStatus
            // 
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(220, 18);
            this.pbStatus.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // lblProgress
            // 
            this.lblProgress.AutoSize = false;
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(115, 19);
            this.lblProgress.Text = "toolStripStatusLabel1";
            this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnStartUpdate
            // 
            this.btnStartUpdate.Location = new System.Drawing.Point(12, 515);
            this.btnStartUpdate.Name = "btnStartUpdate";
            this.btnStartUpdate.Size = new System.Drawing.Size(75, 23);
            this.btnStartUpdate.TabIndex = 7;
            this.btnStartUpdate.Text = "Start Update";
            this.btnStartUpdate.UseVisualStyleBackColor = true;
            this.btnStartUpdate.Click += new System.EventHandler(this.btnStartUpdate_Click);
            // 
            // tmrPollFOrDevice
            // 
            this.tmrPollFOrDevice.Interval = 250;
            this.tmrPollFOrDevice.Tick += new System.EventHandler(this.tmrPollFOrDevice_Tick);
            // 
            // frmILSCMFirmwareUpdateTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(597, 583);
            this.ControlBox = false;
            this.Controls.Add(this.btnStartUpdate);
            this.Controls.Add(this.ssProgerss);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.lblStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmILSCMFirmwareUpdateTool";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Inline Speedometer Calibrator Firmware Update Tool";
            this.Shown += new System.EventHandler(this.frmILSCMFirmwareUpdateTool_Shown);
            this.ssProgerss.ResumeLayout(false);
            this.ssProgerss.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.StatusStrip ssProgerss;
        private System.Windows.Forms.ToolStripStatusLabel lblFileStatus;
        private System.Windows.Forms.ToolStripProgressBar pbStatus;
        private System.Windows.Forms.ToolStripStatusLabel lblProgress;
        private System.Windows.Forms.Button btnStartUpdate;
        private System.Windows.Forms.Timer tmrPollFOrDevice;
    }
}
