/*
 * Fills a read-only two-column list with one row per field of a ReactDeviceInfo, all added once in
 * the constructor; the list is never changed afterwards.
 */
using System;
using System.Windows.Forms;
using FtdiCommunitcationsLib;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Shows the information read from a connected React module.
    /// </summary>
    public partial class frmReactModuleInfo : Form
    {
        #region Constructors

        public frmReactModuleInfo(ref ReactDeviceInfo DeviceInfo)
        {
            // Must run before any AddInfo call, because it creates the lvModuleInfo list that
            // AddInfo appends to.
            InitializeComponent();

            // Rows appear in the order of these calls.
            AddInfo("Part Number", DeviceInfo.PartNumber);
            AddInfo("Serial Number", DeviceInfo.SerialNumber);
            AddInfo("Firmware Version", DeviceInfo.AppVersionString);
            AddInfo("BTL Version", DeviceInfo.PclVersion);
            AddInfo("Hardware ID", DeviceInfo.HardwareId);
            AddInfo("Data Logging", DeviceInfo.DataLogging);
            AddInfo("LED Mode", DeviceInfo.LedSetting);
            AddInfo("Auto Learn Mode", DeviceInfo.AutoLearnModeValue);
            AddInfo("Personality Raw Value", DeviceInfo.RawPersonalityTypeValue);
            AddInfo("Personality", DeviceInfo.Personality);
            AddInfo("Personality Desc.", DeviceInfo.PersonalityDescription);
            AddInfo("Curve Set Type", DeviceInfo.CurveSetType);
        }

        #endregion

        #region Private Functions

        private void AddInfo(string Name, object Value)
        {
            ListViewItem lItem = new ListViewItem(Name);
            // A null value gets an empty Value cell rather than throwing; any other value is shown
            // through its ToString.
            lItem.SubItems.Add(Value == null ? "" : Value.ToString());
            lvModuleInfo.Items.Add(lItem);
        }

        #endregion
    }
}
