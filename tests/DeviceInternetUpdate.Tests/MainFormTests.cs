using System;
using System.Reflection;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The main form as Program.Main runs it, against the update service stand-in.
    /// </summary>
    [Collection("UpdateService")]
    public class MainFormTests
    {
        private readonly UpdateServiceFixture mService;

        public MainFormTests(UpdateServiceFixture Service)
        {
            mService = Service;
        }

        private static T Field<T>(Form MainForm, string Name)
        {
            return (T)typeof(frmDeviceUpdateApplicationMain).GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(MainForm);
        }

        // Start-up (Load, then Shown): the application-update check asks the service, which has a
        // newer version than this build, so the status tells of it and the update menu item
        // appears; the device controls stay enabled, and the driver check follows.
        [Fact]
        public void StartUp_AsksTheServiceForApplicationUpdates()
        {
            using (frmDeviceUpdateApplicationMain lForm = new frmDeviceUpdateApplicationMain())
            {
                string lStatus = null;
                bool lUpdateItemShown = false;
                bool lControlsEnabled = false;

                // Runs after the form's own Shown handler, which does the start-up work.
                lForm.Shown += (s, e) =>
                {
                    lStatus = Field<TextBox>(lForm, "txtMainStatus").Text;
                    lUpdateItemShown = Field<ToolStripMenuItem>(lForm, "mnuTuaUpdate").Available;
                    lControlsEnabled = Field<Button>(lForm, "btnCheckForUpdates").Enabled;
                    lForm.Close();
                };
                lForm.ShowDialog();

                Assert.StartsWith("Tuner Update Application V2 Release ", lForm.Text);
                Assert.Contains("Checking For Updates To Tuner Internet Update Application.", lStatus);
                Assert.Contains("A newer version of the Tuner Internet Update Application is available for update.", lStatus);
                Assert.Contains("FTDI USB Device drivers are installed.", lStatus);
                Assert.Contains("Press the Update or Configure Device button", lStatus);
                Assert.True(lUpdateItemShown, "update menu item");
                Assert.True(lControlsEnabled, "device controls");
            }
        }
    

        // With nothing plugged in, "Read Device Info" and "Update or Configure Device" look for a
        // device, say that none was found and look again until Cancel is pressed; Cancel ends the
        // search and gives the controls back.
        [Theory]
        [InlineData("btnReadDeviceInfo")]
        [InlineData("btnCheckForUpdates")]
        public void SearchWithoutDevice_SaysNoneFoundUntilCanceled(string StartButton)
        {
            using (frmDeviceUpdateApplicationMain lForm = new frmDeviceUpdateApplicationMain())
            {
                string lStatus = null;
                bool lControlsEnabled = false;
                Timer lCancelWhenNoneFound = new Timer { Interval = 100 };

                lCancelWhenNoneFound.Tick += (s, e) =>
                {
                    if (Field<TextBox>(lForm, "txtMainStatus").Text.Contains("No Tuner devices found..."))
                    {
                        lCancelWhenNoneFound.Stop();
                        Field<Button>(lForm, "btnCancel").PerformClick();
                    }
                };
                lForm.Shown += (s, e) =>
                {
                    lCancelWhenNoneFound.Start();
                    // Returns once the search has ended.
                    Field<Button>(lForm, StartButton).PerformClick();
                    lStatus = Field<TextBox>(lForm, "txtMainStatus").Text;
                    lControlsEnabled = Field<Button>(lForm, "btnReadDeviceInfo").Enabled && Field<Button>(lForm, "btnCheckForUpdates").Enabled;
                    lForm.Close();
                };
                lForm.ShowDialog();
                lCancelWhenNoneFound.Dispose();

                Assert.Contains("Looking for connected devices....", lStatus);
                Assert.Contains("No Tuner devices found...", lStatus);
                Assert.EndsWith("User canceled update process while looking for a tuner device....\r\n", lStatus);
                Assert.True(lControlsEnabled);
            }
        }
    }
}
