using System;
using System.Windows.Forms;
using FtdiCommunitcationsLib.DataClasses;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Lets the user pick one device when several are plugged in. The list keeps the order of the
    /// array passed in, so SelectedDeviceIndex indexes that same array.
    /// </summary>
    public partial class frmProductSlection : Form
    {
        #region Private Data

        private int mSelectedDeviceIndex = -1;

        #endregion

        #region Constructors

        public frmProductSlection(ConnectedDeviceInfo[] ConnectedDevices)
        {
            InitializeComponent();

            for (int i = 0; i < ConnectedDevices.Length; i++)
            {
                ListViewItem lItem = new ListViewItem(ConnectedDevices[i].PrirovikDeviceType.ToString());
                lItem.SubItems.Add(ConnectedDevices[i].DeviceSerialNumber);
                lItem.SubItems.Add(ConnectedDevices[i].ComportName);
                lvDevices.Items.Add(lItem);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The index, in the array given to the constructor, of the device chosen with OK.
        /// </summary>
        public int SelectedDeviceIndex
        {
            get { return mSelectedDeviceIndex; }
        }

        #endregion

        #region Event Handlers

        private void lvDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK needs a device to return.
            btnOk.Enabled = (lvDevices.SelectedIndices.Count > 0);
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (lvDevices.SelectedIndices.Count > 0)
            {
                mSelectedDeviceIndex = lvDevices.SelectedIndices[0];
                this.DialogResult = DialogResult.OK;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        #endregion
    }
}
