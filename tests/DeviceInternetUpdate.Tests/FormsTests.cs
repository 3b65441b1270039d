/*
 * Tests four modal dialogs by showing each one with ShowDialog and then, from its Shown event,
 * reading what it displays and pressing its buttons. ShowAndDo attaches the handler, Find and Rows
 * read controls by name, and each test stores what it read in locals and asserts only after
 * ShowDialog has returned. The tests share one collection with parallel runs turned off, so only
 * one dialog is open at a time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.DataClasses;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// Forms run one at a time: each test runs its dialog's message loop on its own thread.
    /// </summary>
    [CollectionDefinition(FormsTests.Collection, DisableParallelization = true)]
    public class FormsCollection
    {
    }

    /// <summary>
    /// The dialogs the main form and frmDeviceInfo open, each shown modally as its caller shows
    /// it, filled in and closed with its own buttons once it is on screen.
    /// </summary>
    [Collection(FormsTests.Collection)]
    public class FormsTests
    {
        /// <summary>
        /// The CollectionDefinition and Collection attributes both use this constant, so the two
        /// names always match.
        /// </summary>
        public const string Collection = "Forms";

        /// <summary>
        /// Shows Dialog with ShowDialog, runs OnShown once it is on screen, and returns what
        /// ShowDialog returns. OnShown must close the dialog (or the test hangs).
        /// </summary>
        internal static DialogResult ShowAndDo(Form Dialog, Action OnShown)
        {
            // The handler has to be attached before ShowDialog, because ShowDialog blocks until
            // the dialog closes. Shown is raised the first time the form is displayed, so OnShown
            // runs once, on the dialog's own message loop.
            Dialog.Shown += (s, e) => OnShown();
            return Dialog.ShowDialog();
        }

        /// <summary>
        /// Passing true searches nested containers as well as the form's top-level controls. The
        /// first match is taken, and if nothing matches, indexing [0] throws.
        /// </summary>
        internal static T Find<T>(Form Dialog, string Name) where T : Control
        {
            return (T)Dialog.Controls.Find(Name, true)[0];
        }

        /// <summary>
        /// Returns one string array per ListViewItem, in list order, holding the item's text
        /// followed by its column texts.
        /// </summary>
        internal static List<string[]> Rows(Form Dialog, string ListName)
        {
            List<string[]> lRows = new List<string[]>();
            foreach (ListViewItem lItem in Find<ListView>(Dialog, ListName).Items)
            {
                // SubItems[0] is the item's own text, so a list with three columns gives a
                // three-cell array.
                string[] lCells = new string[lItem.SubItems.Count];
                for (int i = 0; i < lCells.Length; i++)
                {
                    lCells[i] = lItem.SubItems[i].Text;
                }
                lRows.Add(lCells);
            }
            return lRows;
        }

        #region frmProductSlection

        /// <summary>
        /// The two devices differ in type, serial number and port, so each row and the selected
        /// index can be told apart.
        /// </summary>
        private static ConnectedDeviceInfo[] TwoDevices()
        {
            ConnectedDeviceInfo lFirst = new ConnectedDeviceInfo();
            lFirst.PrirovikDeviceType = FtdiCommunitcationsLib.Enums.PrirovikDeviceTypes.NXCAD;
            lFirst.DeviceSerialNumber = "NX000101";
            lFirst.ComportName = "COM3";
            ConnectedDeviceInfo lSecond = new ConnectedDeviceInfo();
            lSecond.PrirovikDeviceType = FtdiCommunitcationsLib.Enums.PrirovikDeviceTypes.TpmsRepeater;
            lSecond.DeviceSerialNumber = "TR000202";
            lSecond.ComportName = "COM7";
            return new ConnectedDeviceInfo[] { lFirst, lSecond };
        }

        [Fact]
        public void ProductSelection_ListsEachDeviceAndReturnsTheChosenIndex()
        {
            using (frmProductSlection lDialog = new frmProductSlection(TwoDevices()))
            {
                List<string[]> lRows = null;
                DialogResult lResult = ShowAndDo(lDialog, () =>
                {
                    lRows = Rows(lDialog, "lvDevices");
                    // Item 1 is the second device, so after OK, SelectedDeviceIndex is expected to
                    // be 1.
                    Find<ListView>(lDialog, "lvDevices").Items[1].Selected = true;
                    Find<Button>(lDialog, "btnOk").PerformClick();
                });

                // Each row is expected to hold the device type's enum name, the serial number and
                // the COM port, in that order.
                Assert.Equal(new[] { "NXCAD", "NX000101", "COM3" }, lRows[0]);
                Assert.Equal(new[] { "TpmsRepeater", "TR000202", "COM7" }, lRows[1]);
                Assert.Equal(DialogResult.OK, lResult);
                Assert.Equal(1, lDialog.SelectedDeviceIndex);
            }
        }

        [Fact]
        public void ProductSelection_OkWaitsForAChoiceAndCancelStopsTheUpdate()
        {
            using (frmProductSlection lDialog = new frmProductSlection(TwoDevices()))
            {
                bool lStillOpen = false;
                DialogResult lResult = ShowAndDo(lDialog, () =>
                {
                    // With nothing chosen OK returns no device, so it must not close the dialog.
                    Find<Button>(lDialog, "btnOk").PerformClick();
                    // The click is checked two ways: the form is still visible, and DialogResult
                    // is still None, since setting DialogResult would end the modal loop.
                    lStillOpen = lDialog.Visible && (lDialog.DialogResult == DialogResult.None);
                    // Cancel closes the dialog so that ShowDialog returns. Without this click the
                    // test would never finish.
                    Find<Button>(lDialog, "btnCancel").PerformClick();
                });

                Assert.True(lStillOpen);
                Assert.Equal(DialogResult.Cancel, lResult);
            }
        }

        #endregion

        #region frmAbout

        [Fact]
        public void About_ShowsTheAssemblysNameAndVersion()
        {
            Assembly lAssembly = typeof(frmAbout).Assembly;
            using (frmAbout lDialog = new frmAbout())
            {
                string lName = null;
                string lVersion = null;
                DialogResult lResult = ShowAndDo(lDialog, () =>
                {
                    lName = Find<Label>(lDialog, "lblProductName").Text;
                    lVersion = Find<Label>(lDialog, "lblVersion").Text;
                    Find<Button>(lDialog, "btnOk").PerformClick();
                });

                // The expected name is the Product of the first AssemblyProductAttribute on the
                // assembly that defines frmAbout.
                Assert.Equal(((AssemblyProductAttribute)lAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product, lName);
                Assert.Equal("Version " + lAssembly.GetName().Version, lVersion);
                Assert.Equal(DialogResult.OK, lResult);
            }
        }

        #endregion

        #region frmTuneFIleInfo

        [Fact]
        public void TuneFileInfo_ListsEachLoaderFileAndSkipsEmptySlots()
        {
            InstalledLoaderFiles lInstalled = new InstalledLoaderFiles();
            lInstalled.FileType = (int)DownloadFileOpTypes.TCM_TUNE_2;
            lInstalled.TuneNumber = 2;
            lInstalled.EcmType = EcmTypes.TCM;
            lInstalled.TuneFileName = "TUNE0002.BIN";
            lInstalled.CustomTuneName = "Towing";
            lInstalled.Installed = true;
            // frmDeviceInfo's array starts as four empty slots.
            InstalledLoaderFiles[] lFiles = new InstalledLoaderFiles[4];
            // Only slot 1 is filled and the other three stay null, so the single expected row
            // shows that null slots are skipped.
            lFiles[1] = lInstalled;

            using (frmTuneFIleInfo lDialog = new frmTuneFIleInfo(lFiles))
            {
                List<string[]> lRows = null;
                ShowAndDo(lDialog, () =>
                {
                    lRows = Rows(lDialog, "lvTuneFiles");
                    Find<Button>(lDialog, "btnOk").PerformClick();
                });

                Assert.Single(lRows);
                // The columns are the file type's enum name, the tune number, the ECM type, the
                // file name and the custom name, with Installed = true shown as "Yes".
                Assert.Equal(new[] { "TCM_TUNE_2", "2", "TCM", "TUNE0002.BIN", "Towing", "Yes" }, lRows[0]);
            }
        }

        #endregion

        #region frmReactModuleInfo

        [Fact]
        public void ReactModuleInfo_ShowsTheModulesFields()
        {
            ReactDeviceInfo lInfo = new ReactDeviceInfo();
            lInfo.PartNumber = "R-1000";
            lInfo.SerialNumber = "RC000202";
            lInfo.AppVersionString = "2.04";
            lInfo.DataLogging = ReactSharedObjects.OnOff.On;

            // The constructor takes the module info by ref, so it is passed as a variable.
            using (frmReactModuleInfo lDialog = new frmReactModuleInfo(ref lInfo))
            {
                List<string[]> lRows = null;
                ShowAndDo(lDialog, () =>
                {
                    lRows = Rows(lDialog, "lvModuleInfo");
                    Find<Button>(lDialog, "btnOk").PerformClick();
                });

                // Contains checks each label/value pair wherever its row appears, so row order and
                // any extra rows are not tested.
                Assert.Contains(lRows, r => r[0] == "Part Number" && r[1] == "R-1000");
                Assert.Contains(lRows, r => r[0] == "Serial Number" && r[1] == "RC000202");
                Assert.Contains(lRows, r => r[0] == "Firmware Version" && r[1] == "2.04");
                Assert.Contains(lRows, r => r[0] == "Data Logging" && r[1] == "On");
            }
        }

        #endregion
    }
}
