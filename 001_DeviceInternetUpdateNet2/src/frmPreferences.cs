using System;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2.Properties;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Edits the stored preferences. OK writes them to Preferences.Default and saves; each value
    /// written raises Preferences.Default.PropertyChanged, which the main form uses to apply the
    /// network settings and the registration prompt choice. Cancel leaves them as they were.
    /// </summary>
    public partial class frmPreferences : Form
    {
        #region Constructors

        public frmPreferences()
        {
            InitializeComponent();

            txtDefaultEmail.Text = Preferences.Default.DefaultEmail;
            chkUseDefaultEmail.Checked = Preferences.Default.UseDefaultEmail;
            chkHideRegistrationPrompt.Checked = Preferences.Default.HideRegistrationPrompt;
            chkDefaultProxyEnable.Checked = Preferences.Default.DefaultProxyEnable;
            chkDefaultProxyUseDefaultCredentials.Checked = Preferences.Default.DefaultProxyUseDefaultCredentials;
            chkExpect100Continue.Checked = Preferences.Default.Expect100Continue;
        }

        #endregion

        #region Event Handlers

        private void btnOk_Click(object sender, EventArgs e)
        {
            Preferences.Default.DefaultEmail = txtDefaultEmail.Text.Trim();
            Preferences.Default.UseDefaultEmail = chkUseDefaultEmail.Checked;
            Preferences.Default.HideRegistrationPrompt = chkHideRegistrationPrompt.Checked;
            Preferences.Default.DefaultProxyEnable = chkDefaultProxyEnable.Checked;
            Preferences.Default.DefaultProxyUseDefaultCredentials = chkDefaultProxyUseDefaultCredentials.Checked;
            Preferences.Default.Expect100Continue = chkExpect100Continue.Checked;
            Preferences.Default.Save();

            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion
    }
}
