using System;
using System.Windows.Forms;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Lists the tune files that the loader reports, one row a slot.
    /// </summary>
    public partial class frmTuneFIleInfo : Form
    {
        #region Constructors

        public frmTuneFIleInfo(InstalledLoaderFiles[] LoaderFiles)
        {
            InitializeComponent();

            for (int i = 0; i < LoaderFiles.Length; i++)
            {
                // frmDeviceInfo starts with four empty slots until the main form fills them.
                if (LoaderFiles[i] == null)
                {
                    continue;
                }

                ListViewItem lItem = new ListViewItem(((DownloadFileOpTypes)LoaderFiles[i].FileType).ToString());
                lItem.SubItems.Add(LoaderFiles[i].TuneNumber.ToString());
                lItem.SubItems.Add(LoaderFiles[i].EcmType.ToString());
                lItem.SubItems.Add(LoaderFiles[i].TuneFileName);
                lItem.SubItems.Add(LoaderFiles[i].CustomTuneName);
                lItem.SubItems.Add(LoaderFiles[i].Installed ? "Yes" : "No");
                lvTuneFiles.Items.Add(lItem);
            }
        }

        #endregion
    }
}
