namespace DeviceInternetUpdate_Net2
{
    partial class frmTuneFIleInfo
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
            this.lvTuneFiles = new System.Windows.Forms.ListView();
            this.colFileType = new System.Windows.Forms.ColumnHeader();
            this.colTuneNumber = new System.Windows.Forms.ColumnHeader();
            this.colEcmType = new System.Windows.Forms.ColumnHeader();
            this.colTuneFileName = new System.Windows.Forms.ColumnHeader();
            this.colCustomTuneName = new System.Windows.Forms.ColumnHeader();
            this.colInstalled = new System.Windows.Forms.ColumnHeader();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvTuneFiles
            // 
            this.lvTuneFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colFileType,
            this.colTuneNumber,
            this.colEcmType,
            this.colTuneFileName,
            this.colCustomTuneName,
            this.colInstalled});
            this.lvTuneFiles.FullRowSelect = true;
            this.lvTuneFiles.Location = new System.Drawing.Point(12, 12);
            this.lvTuneFiles.Name = "lvTuneFiles";
            this.lvTuneFiles.Size = new System.Drawing.Size(600, 200);
            this.lvTuneFiles.TabIndex = 0;
            this.lvTuneFiles.UseCompatibleStateImageBehavior = false;
            this.lvTuneFiles.View = System.Windows.Forms.View.Details;
            // 
            // colFileType
            // 
            this.colFileType.Text = "Type";
            this.colFileType.Width = 50;
            // 
            // colTuneNumber
            // 
            this.colTuneNumber.Text = "Tune";
            this.colTuneNumber.Width = 50;
            // 
            // colEcmType
            // 
            this.colEcmType.Text = "ECU";
            this.colEcmType.Width = 60;
            // 
            // colTuneFileName
            // 
            this.colTuneFileName.Text = "File Name";
            this.colTuneFileName.Width = 180;
            // 
            // colCustomTuneName
            // 
            this.colCustomTuneName.Text = "Custom Name";
            this.colCustomTuneName.Width = 170;
            // 
            // colInstalled
            // 
            this.colInstalled.Text = "Installed";
            this.colInstalled.Width = 65;
            // 
            // btnOk
            // 
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(537, 222);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "&OK";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // frmTuneFIleInfo
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(624, 257);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lvTuneFiles);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmTuneFIleInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Tune File Info";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView lvTuneFiles;
        private System.Windows.Forms.ColumnHeader colFileType;
        private System.Windows.Forms.ColumnHeader colTuneNumber;
        private System.Windows.Forms.ColumnHeader colEcmType;
        private System.Windows.Forms.ColumnHeader colTuneFileName;
        private System.Windows.Forms.ColumnHeader colCustomTuneName;
        private System.Windows.Forms.ColumnHeader colInstalled;
        private System.Windows.Forms.Button btnOk;
    }
}
