using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using DeviceInternetUpdate_Net2.Properties;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.DataClasses;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The dialogs the main form and frmDeviceInfo open, each shown modally as its caller shows
    /// it, filled in and closed with its own buttons once it is on screen.
    /// </summary>
    public class FormsTests : IDisposable
    {
        /// <summary>
        /// xunit calls this after each test: it drops the preference values a test set but did
        /// not save.
        /// </summary>
        public void Dispose()
        {
            Preferences.Default.Reload();
        }

        /// <summary>
        /// Shows Dialog with ShowDialog, runs OnShown once it is on screen, and returns what
        /// ShowDialog returns. OnShown must close the dialog (or the test hangs).
        /// </summary>
        private static DialogResult ShowAndDo(Form Dialog, Action OnShown)
        {
            Dialog.Shown += (s, e) => OnShown();
            return Dialog.ShowDialog();
        }

        private static T Find<T>(Form Dialog, string Name) where T : Control
        {
            return (T)Dialog.Controls.Find(Name, true)[0];
        }

        private static List<string[]> Rows(Form Dialog, string ListName)
        {
            List<string[]> lRows = new List<string[]>();
            foreach (ListViewItem lItem in Find<ListView>(Dialog, ListName).Items)
            {
                string[] lCells = new string[lItem.SubItems.Count];
                for (int i = 0; i < lCells.Length; i++)
                {
                    lCells[i] = lItem.SubItems[i].Text;
                }
                lRows.Add(lCells);
            }
            return lRows;
        }

        #region frmEmailEntry

        [Theory]
        [InlineData("btnOk", "  owner@example.org ", DialogResult.OK, "owner@example.org")]
        [InlineData("btnCancel", "owner@example.org", DialogResult.Cancel, "")]
        public void EmailEntry_GivesTheTypedAddressOnOkOnly(string Button, string Typed, DialogResult Expected, string Address)
        {
            Preferences.Default.UseDefaultEmail = false;
            using (frmEmailEntry lDialog = new frmEmailEntry())
            {
                DialogResult lResult = ShowAndDo(lDialog, () =>
                {
                    Find<TextBox>(lDialog, "txtEmailAddress").Text = Typed;
                    Find<Button>(lDialog, Button).PerformClick();
                });

                Assert.Equal(Expected, lResult);
                // The callers read EmailAddress.Length, so a cancel gives "", not null.
                Assert.Equal(Address, lDialog.EmailAddress);
            }
        }

        [Theory]
        [InlineData(true, "saved@example.org")]
        [InlineData(false, "")]
        public void EmailEntry_StartsFromTheDefaultAddressWhenItsUseIsSet(bool UseDefault, string Expected)
        {
            Preferences.Default.DefaultEmail = "saved@example.org";
            Preferences.Default.UseDefaultEmail = UseDefault;
            using (frmEmailEntry lDialog = new frmEmailEntry())
            {
                ShowAndDo(lDialog, () => Find<Button>(lDialog, "btnOk").PerformClick());

                Assert.Equal(Expected, lDialog.EmailAddress);
            }
        }

        #endregion

        #region frmProductSlection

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
                    Find<ListView>(lDialog, "lvDevices").Items[1].Selected = true;
                    Find<Button>(lDialog, "btnOk").PerformClick();
                });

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
                    lStillOpen = lDialog.Visible && (lDialog.DialogResult == DialogResult.None);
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

                Assert.Equal(((AssemblyProductAttribute)lAssembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)[0]).Product, lName);
                Assert.Equal("Version " + lAssembly.GetName().Version, lVersion);
                Assert.Equal(DialogResult.OK, lResult);
            }
        }

        #endregion

        #region frmPreferences

        private static void SetPreferences(bool Value)
        {
            Preferences.Default.DefaultEmail = "";
            Preferences.Default.UseDefaultEmail = Value;
            Preferences.Default.HideRegistrationPrompt = Value;
            Preferences.Default.DefaultProxyEnable = Value;
            Preferences.Default.DefaultProxyUseDefaultCredentials = Value;
            Preferences.Default.Expect100Continue = Value;
        }

        private static void Edit(frmPreferences Dialog, bool Value)
        {
            Find<TextBox>(Dialog, "txtDefaultEmail").Text = "me@example.org";
            Find<CheckBox>(Dialog, "chkUseDefaultEmail").Checked = Value;
            Find<CheckBox>(Dialog, "chkHideRegistrationPrompt").Checked = Value;
            Find<CheckBox>(Dialog, "chkDefaultProxyEnable").Checked = Value;
            Find<CheckBox>(Dialog, "chkDefaultProxyUseDefaultCredentials").Checked = Value;
            Find<CheckBox>(Dialog, "chkExpect100Continue").Checked = Value;
        }

        [Fact]
        public void Preferences_OkSavesEachValueAndTellsTheMainForm()
        {
            List<string> lChanged = new List<string>();
            System.ComponentModel.PropertyChangedEventHandler lHandler = (s, e) => lChanged.Add(e.PropertyName);
            try
            {
                SetPreferences(false);
                Preferences.Default.Save();
                Preferences.Default.PropertyChanged += lHandler;
                using (frmPreferences lDialog = new frmPreferences())
                {
                    ShowAndDo(lDialog, () =>
                    {
                        Edit(lDialog, true);
                        Find<Button>(lDialog, "btnOk").PerformClick();
                    });
                }
                Preferences.Default.PropertyChanged -= lHandler;

                // Reload reads back what Save wrote.
                Preferences.Default.Reload();
                Assert.Equal("me@example.org", Preferences.Default.DefaultEmail);
                Assert.True(Preferences.Default.UseDefaultEmail);
                Assert.True(Preferences.Default.HideRegistrationPrompt);
                Assert.True(Preferences.Default.DefaultProxyEnable);
                Assert.True(Preferences.Default.DefaultProxyUseDefaultCredentials);
                Assert.True(Preferences.Default.Expect100Continue);
                Assert.Contains("HideRegistrationPrompt", lChanged);
                Assert.Contains("DefaultProxyEnable", lChanged);
            }
            finally
            {
                Preferences.Default.PropertyChanged -= lHandler;
                // Leaves the stored settings at their defaults for whatever runs next.
                Preferences.Default.Reset();
            }
        }

        [Fact]
        public void Preferences_StartFromTheStoredValuesAndCancelKeepsThem()
        {
            SetPreferences(true);
            Preferences.Default.DefaultEmail = "kept@example.org";
            using (frmPreferences lDialog = new frmPreferences())
            {
                bool lShownHide = false;
                string lShownEmail = null;
                DialogResult lResult = ShowAndDo(lDialog, () =>
                {
                    lShownHide = Find<CheckBox>(lDialog, "chkHideRegistrationPrompt").Checked;
                    lShownEmail = Find<TextBox>(lDialog, "txtDefaultEmail").Text;
                    Edit(lDialog, false);
                    Find<Button>(lDialog, "btnCancel").PerformClick();
                });

                Assert.True(lShownHide);
                Assert.Equal("kept@example.org", lShownEmail);
                Assert.Equal(DialogResult.Cancel, lResult);
            }
            Assert.Equal("kept@example.org", Preferences.Default.DefaultEmail);
            Assert.True(Preferences.Default.HideRegistrationPrompt);
            Assert.True(Preferences.Default.Expect100Continue);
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

            using (frmReactModuleInfo lDialog = new frmReactModuleInfo(ref lInfo))
            {
                List<string[]> lRows = null;
                ShowAndDo(lDialog, () =>
                {
                    lRows = Rows(lDialog, "lvModuleInfo");
                    Find<Button>(lDialog, "btnOk").PerformClick();
                });

                Assert.Contains(lRows, r => r[0] == "Part Number" && r[1] == "R-1000");
                Assert.Contains(lRows, r => r[0] == "Serial Number" && r[1] == "RC000202");
                Assert.Contains(lRows, r => r[0] == "Firmware Version" && r[1] == "2.04");
                Assert.Contains(lRows, r => r[0] == "Data Logging" && r[1] == "On");
            }
        }

        #endregion
    }
}
