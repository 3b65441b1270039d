namespace DeviceInternetUpdate_Net2
{
    partial class frmUpdateHascSpeedo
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
            this.pbStatus = new System.Windows.Forms.ProgressBar();
            this.lblCompletionStatusBytes = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.txtMainStatus = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // pbStatus
            // 
            this.pbStatus.BackColor = System.Drawing.SystemColors.Control;
            this.pbStatus.ForeColor = System.Drawing.Color.Blue;
            this.pbStatus.Location = new System.Drawing.Point(9, 392);
            this.pbStatus.Name = "pbStatus";
            this.pbStatus.Size = new System.Drawing.Size(488, 21);
            this.pbStatus.TabIndex = 1;
            // 
            // lblCompletionStatusBytes
            // 
            this.lblCompletionStatusBytes.Location = new System.Drawing.Point(9, 416);
            this.lblCompletionStatusBytes.Name = "lblCompletionStatusBytes";
            this.lblCompletionStatusBytes.Size = new System.Drawing.Size(488, 18);
            this.lblCompletionStatusBytes.TabIndex = 2;
            this.lblCompletionStatusBytes.Text = "0 of 0KB written";
            this.lblCompletionStatusBytes.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(214, 484);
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
            this.txtMainStatus.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMainStatus.Location = new System.Drawing.Point(9, 12);
            this.txtMainStatus.Multiline = true;
            this.txtMainStatus.Name = "txtMainStatus";
            this.txtMainStatus.ReadOnly = true;
            this.txtMainStatus.Size = new System.Drawing.Size(488, 374);
            this.txtMainStatus.TabIndex = 6;
            this.txtMainStatus.TextChanged += new System.EventHandler(this.txtMainStatus_TextChanged);
            // 
            // frmUpdateHascSpeedo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(503, 518);
            this.ControlBox = false;
            this.Controls.Add(this.txtMainStatus);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.lblCompletionStatusBytes);
            this.Controls.Add(this.pbStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "frmUpdateHascSpeedo";
            this.ShowIcon = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update Speedometer Module's  Firmware";
            this.Shown += new System.EventHandler(this.frmUpdateInlineSpeedo_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar pbStatus;
        private System.Windows.Forms.Label lblCompletionStatusBytes;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TextBox txtMainStatus;
    }
}
