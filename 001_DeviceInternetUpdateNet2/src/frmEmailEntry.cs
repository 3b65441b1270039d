using System;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2.Properties;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Asks for the e-mail address that is told when the vehicle's calibration is supported.
    /// </summary>
    public partial class frmEmailEntry : Form
    {
        #region Private Data

        private string mEmailAddress = "";

        #endregion

        #region Constructors

        public frmEmailEntry()
        {
            InitializeComponent();

            // The saved address is offered only when the user chose to use it by default.
            if (Preferences.Default.UseDefaultEmail)
            {
                txtEmailAddress.Text = Preferences.Default.DefaultEmail;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The address entered, or "" when the dialog was cancelled. Never null, because the
        /// callers read its Length.
        /// </summary>
        public string EmailAddress
        {
            get { return mEmailAddress; }
        }

        #endregion

        #region Event Handlers

        private void btnOk_Click(object sender, EventArgs e)
        {
            mEmailAddress = txtEmailAddress.Text.Trim();
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            mEmailAddress = "";
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion
    }
}
