namespace DeviceInternetUpdate_Net2
{
    partial class frmPreferences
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtDefaultEmail = new System.Windows.Forms.TextBox();
            this.chkUseDefaultEmail = new System.Windows.Forms.CheckBox();
            this.chkHideRegistrationPrompt = new System.Windows.Forms.CheckBox();
            this.chkDefaultProxyEnable = new System.Windows.Forms.CheckBox();
            this.chkDefaultProxyUseDefaultCredentials = new System.Windows.Forms.CheckBox();
            this.chkExpect100Continue = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(11, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(109, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Default Email Address:";
            // 
            // txtDefaultEmail
            // 
            this.txtDefaultEmail.Location = new System.Drawing.Point(14, 31);
            this.txtDefaultEmail.Name = "txtDefaultEmail";
            this.txtDefaultEmail.Size = new System.Drawing.Size(330, 20);
            this.txtDefaultEmail.TabIndex = 1;
            // 
            // chkUseDefaultEmail
            // 
            this.chkUseDefaultEmail.AutoSize = true;
            this.chkUseDefaultEmail.Location = new System.Drawing.Point(14, 57);
            this.chkUseDefaultEmail.Name = "chkUseDefaultEmail";
            this.chkUseDefaultEmail.Size = new System.Drawing.Size(200, 17);
            this.chkUseDefaultEmail.TabIndex = 2;
            this.chkUseDefaultEmail.Text = "Use the default email address";
            this.chkUseDefaultEmail.UseVisualStyleBackColor = true;
            // 
            // chkHideRegistrationPrompt
            // 
            this.chkHideRegistrationPrompt.AutoSize = true;
            this.chkHideRegistrationPrompt.Location = new System.Drawing.Point(14, 87);
            this.chkHideRegistrationPrompt.Name = "chkHideRegistrationPrompt";
            this.chkHideRegistrationPrompt.Size = new System.Drawing.Size(250, 17);
            this.chkHideRegistrationPrompt.TabIndex = 3;
            this.chkHideRegistrationPrompt.Text = "Do not prompt to register the programmer";
            this.chkHideRegistrationPrompt.UseVisualStyleBackColor = true;
            // 
            // chkDefaultProxyEnable
            // 
            this.chkDefaultProxyEnable.AutoSize = true;
            this.chkDefaultProxyEnable.Location = new System.Drawing.Point(14, 117);
            this.chkDefaultProxyEnable.Name = "chkDefaultProxyEnable";
            this.chkDefaultProxyEnable.Size = new System.Drawing.Size(150, 17);
            this.chkDefaultProxyEnable.TabIndex = 4;
            this.chkDefaultProxyEnable.Text = "Use the default proxy";
            this.chkDefaultProxyEnable.UseVisualStyleBackColor = true;
            // 
            // chkDefaultProxyUseDefaultCredentials
            // 
            this.chkDefaultProxyUseDefaultCredentials.AutoSize = true;
            this.chkDefaultProxyUseDefaultCredentials.Location = new System.Drawing.Point(14, 140);
            this.chkDefaultProxyUseDefaultCredentials.Name = "chkDefaultProxyUseDefaultCredentials";
            this.chkDefaultProxyUseDefaultCredentials.Size = new System.Drawing.Size(250, 17);
            this.chkDefaultProxyUseDefaultCredentials.TabIndex = 5;
            this.chkDefaultProxyUseDefaultCredentials.Text = "Use default credentials for the proxy";
            this.chkDefaultProxyUseDefaultCredentials.UseVisualStyleBackColor = true;
            // 
            // chkExpect100Continue
            // 
            this.chkExpect100Continue.AutoSize = true;
            this.chkExpect100Continue.Location = new System.Drawing.Point(14, 163);
            this.chkExpect100Continue.Name = "chkExpect100Continue";
            this.chkExpect100Continue.Size = new System.Drawing.Size(250, 17);
            this.chkExpect100Continue.TabIndex = 6;
            this.chkExpect100Continue.Text = "Send Expect: 100-Continue";
            this.chkExpect100Continue.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(188, 196);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 7;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(269, 196);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // frmPreferences
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(356, 231);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.chkExpect100Continue);
            this.Controls.Add(this.chkDefaultProxyUseDefaultCredentials);
            this.Controls.Add(this.chkDefaultProxyEnable);
            this.Controls.Add(this.chkHideRegistrationPrompt);
            this.Controls.Add(this.chkUseDefaultEmail);
            this.Controls.Add(this.txtDefaultEmail);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPreferences";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Application Preferences";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtDefaultEmail;
        private System.Windows.Forms.CheckBox chkUseDefaultEmail;
        private System.Windows.Forms.CheckBox chkHideRegistrationPrompt;
        private System.Windows.Forms.CheckBox chkDefaultProxyEnable;
        private System.Windows.Forms.CheckBox chkDefaultProxyUseDefaultCredentials;
        private System.Windows.Forms.CheckBox chkExpect100Continue;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;
    }
}
