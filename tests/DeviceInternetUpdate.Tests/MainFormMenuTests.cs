using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using DeviceInternetUpdate_Net2.Properties;
using FtdiCommunitcationsLib.DataClasses;
using Xunit;
using Timer = System.Windows.Forms.Timer;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The main form's menu and context-menu items, clicked once the form is on screen (after
    /// its start-up check against the update service stand-in).
    /// </summary>
    [Collection("UpdateService")]
    public class MainFormMenuTests : IDisposable
    {
        private const string PressUpdate = "Press the Update or Configure Device button to start the update process or to configure the device.";

        public MainFormMenuTests(UpdateServiceFixture Service)
        {
        }

        /// <summary>xunit calls this after each test: the stored preferences go back to their defaults.</summary>
        public void Dispose()
        {
            Preferences.Default.Reset();
        }

        internal static T Field<T>(object Owner, string Name)
        {
            return (T)Owner.GetType().GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(Owner);
        }

        /// <summary>
        /// Clicks the item Item of the main form once it is on screen; each dialog that opens
        /// (start-up's too) is handed to OnDialog (by default closed), and the captions of those
        /// the click opened are returned. After reads the form once the click is done.
        /// </summary>
        internal static List<string> Click(string Item, Action<frmDeviceUpdateApplicationMain> Before = null, Action<frmDeviceUpdateApplicationMain> After = null, Action<Form> OnDialog = null)
        {
            List<string> lDialogs = new List<string>();
            using (frmDeviceUpdateApplicationMain lForm = new frmDeviceUpdateApplicationMain())
            using (Timer lCloser = new Timer { Interval = 200 })
            {
                HashSet<Form> lSeen = new HashSet<Form>();
                lCloser.Tick += (s, e) =>
                {
                    foreach (Form lOpen in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (lOpen != lForm && lOpen.Visible && lSeen.Add(lOpen))
                        {
                            lDialogs.Add(lOpen.Text);
                            (OnDialog ?? (f => f.Close()))(lOpen);
                        }
                    }
                };
                // Runs after the form's own Shown handler (start-up); what start-up showed is not kept.
                lForm.Shown += (s, e) =>
                {
                    lDialogs.Clear();
                    Before?.Invoke(lForm);
                    Field<ToolStripMenuItem>(lForm, Item).PerformClick();
                    After?.Invoke(lForm);
                    lForm.Close();
                };
                lCloser.Start();
                lForm.ShowDialog();
            }
            return lDialogs;
        }

        // Help > Check For Updates (and the notify menu's item) ask the service; it has a newer
        // version, so the user is asked whether to update (a check of one's own answers with
        // dialogs, unlike the start-up one); No leaves the form as it was.
        [Theory]
        [InlineData("mnuHelpCheckForUpdates")]
        [InlineData("checkForUpdatesToThisApplicationToolStripMenuItem")]
        public void CheckForApplicationUpdates_OffersTheServicesNewerVersion(string Item)
        {
            string lStatus = null;
            bool lLinkShown = true;
            List<string> lDialogs = Click(Item, After: f =>
            {
                lStatus = Field<TextBox>(f, "txtMainStatus").Text;
                lLinkShown = Field<ToolStripMenuItem>(f, "mnuTuaUpdate").Available;
            });

            Assert.Equal(new[] { "Update Available" }, lDialogs);
            Assert.StartsWith(PressUpdate, lStatus);
            Assert.False(lLinkShown);
        }

        // Tools > Test Internet Connection (and the notify menu's item): the service answers, or
        // (at an address where none listens) the failure is told; the status is reset either way.
        [Theory]
        [InlineData("mnuToolTestInternetConnection", true, "Internet Connection Success")]
        [InlineData("internetConnectionToolStripMenuItem", true, "Internet Connection Success")]
        [InlineData("mnuToolTestInternetConnection", false, "Internet Connection Failure")]
        public void TestInternetConnection_TellsWhetherTheServiceAnswers(string Item, bool ServiceThere, string Expected)
        {
            string lStatus = null;
            bool lControlsBack = false;
            List<string> lDialogs = Click(Item,
                Before: f =>
                {
                    if (!ServiceThere)
                        Field<DeviceInternetUpdate_Net2.TunerUpdate1.TunerUpdate1Service>(f, "mUs").Url = "http://127.0.0.1:9/TunerUpdate1.asmx";
                },
                After: f =>
                {
                    lStatus = Field<TextBox>(f, "txtMainStatus").Text;
                    lControlsBack = Field<Button>(f, "btnCheckForUpdates").Enabled && Field<Button>(f, "btnReadDeviceInfo").Enabled;
                });

            Assert.Equal(new[] { Expected }, lDialogs);
            Assert.StartsWith(PressUpdate, lStatus);
            Assert.True(lControlsBack);
        }

        // Tools > Restart Device Via USB with nothing plugged in: it looks for a tuner until
        // Cancel is pressed, then gives the controls and the item itself back.
        [Fact]
        public void RestartDeviceViaUsb_LooksForATunerUntilCanceled()
        {
            string lStatus = null;
            bool lItemEnabled = false;
            bool lControlsBack = false;
            Timer lCancel = new Timer { Interval = 300 };
            Click("restartProgrammerViaUSBToolStripMenuItem",
                Before: f =>
                {
                    lCancel.Tick += (s, e) =>
                    {
                        lCancel.Stop();
                        Field<Button>(f, "btnCancel").PerformClick();
                    };
                    lCancel.Start();
                },
                After: f =>
                {
                    lStatus = Field<TextBox>(f, "txtMainStatus").Text;
                    lItemEnabled = Field<ToolStripMenuItem>(f, "restartProgrammerViaUSBToolStripMenuItem").Enabled;
                    lControlsBack = Field<Button>(f, "btnCheckForUpdates").Enabled;
                });
            lCancel.Dispose();

            Assert.Equal("Looking for a connected tuner device....\r\nUser canceled update process while looking for a tuner device....\r\n", lStatus);
            Assert.True(lItemEnabled);
            Assert.True(lControlsBack);
        }

        // Preferences > Hide Prompt To Register Device: a click flips the item, stores the
        // choice at once, and the form's registration rule follows it.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HideRegistrationPrompt_StoresTheToggledChoice(bool Hidden)
        {
            Preferences.Default.HideRegistrationPrompt = Hidden;
            Preferences.Default.Save();
            bool lIgnoreRegistration = Hidden;
            bool lChecked = Hidden;

            Click("promptToRegisterProgrammerToolStripMenuItem", After: f =>
            {
                lIgnoreRegistration = Field<bool>(f, "mIgnoreRegistration");
                lChecked = Field<ToolStripMenuItem>(f, "promptToRegisterProgrammerToolStripMenuItem").Checked;
            });
            Preferences.Default.Reload();

            Assert.Equal(!Hidden, Preferences.Default.HideRegistrationPrompt);
            Assert.Equal(!Hidden, lIgnoreRegistration);
            Assert.Equal(!Hidden, lChecked);
        }

        // Preferences > Application Preferences: what OK saves reaches the main form through
        // the settings' PropertyChanged (its menu check and registration rule).
        [Fact]
        public void ApplicationPreferences_SavedChangeReachesTheMainForm()
        {
            Preferences.Default.HideRegistrationPrompt = false;
            Preferences.Default.Save();
            bool lIgnoreRegistration = false;
            bool lChecked = false;

            List<string> lDialogs = Click("applicationPreferencesToolStripMenuItem",
                After: f =>
                {
                    lIgnoreRegistration = Field<bool>(f, "mIgnoreRegistration");
                    lChecked = Field<ToolStripMenuItem>(f, "promptToRegisterProgrammerToolStripMenuItem").Checked;
                },
                OnDialog: d =>
                {
                    FormsTests.Find<CheckBox>(d, "chkHideRegistrationPrompt").Checked = true;
                    FormsTests.Find<Button>(d, "btnOk").PerformClick();
                });
            Preferences.Default.Reload();

            Assert.Single(lDialogs);
            Assert.True(Preferences.Default.HideRegistrationPrompt);
            Assert.True(lIgnoreRegistration);
            Assert.True(lChecked);
        }

        // Logs > View ... Log (and the notify menu's two items): the log beside the program is
        // handed to the desktop's opener (xdg-open here, a stand-in on PATH that notes what it
        // is given); with no log, the user is told so.
        [Theory]
        [InlineData("mnuToolViewErrorLog", "error_log.txt", "Could Not Find Error Log")]
        [InlineData("viewTunerUpdateErrorLogToolStripMenuItem", "error_log.txt", "Could Not Find Error Log")]
        [InlineData("viewUpdateStatusLogToolStripMenuItem", "status_log.txt", "Could Not Find Status Log")]
        [InlineData("viewUpdateHistoryStatusLogToolStripMenuItem", "status_log.txt", "Could Not Find Status Log")]
        public void ViewLog_OpensTheLogOrSaysThereIsNone(string Item, string Log, string NoLogCaption)
        {
            string lLog = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Logs", Log);
            string lKept = File.Exists(lLog) ? lLog + ".kept-" + Guid.NewGuid().ToString("N") : null;
            try
            {
                if (lKept != null)
                    File.Move(lLog, lKept);
                Assert.Equal(new[] { NoLogCaption }, Click(Item));

                Directory.CreateDirectory(Path.GetDirectoryName(lLog));
                File.WriteAllText(lLog, "a line\r\n");
                Assert.Equal(lLog, Opened(() => Assert.Empty(Click(Item))));
            }
            finally
            {
                File.Delete(lLog);
                if (lKept != null)
                    File.Move(lKept, lLog);
            }
        }

        /// <summary>
        /// Runs Job with a stand-in xdg-open first on PATH that notes what it is given, and
        /// returns that (waiting up to 5 s for it), or null when nothing was opened.
        /// </summary>
        internal static string Opened(Action Job)
        {
            string lBin = Path.Combine(Path.GetTempPath(), "xdg-open-" + Guid.NewGuid().ToString("N"));
            string lOpened = Path.Combine(lBin, "opened.txt");
            string lPath = Environment.GetEnvironmentVariable("PATH");
            Directory.CreateDirectory(lBin);
            File.WriteAllText(Path.Combine(lBin, "xdg-open"), "#!/bin/sh\necho \"$1\" > \"" + lOpened + "\"\n");
            Process.Start("chmod", "+x \"" + Path.Combine(lBin, "xdg-open") + "\"").WaitForExit();
            Environment.SetEnvironmentVariable("PATH", lBin + ":" + lPath);
            try
            {
                Job();
                for (int i = 0; i < 50 && !File.Exists(lOpened); i++)
                    Thread.Sleep(100);
                return File.Exists(lOpened) ? File.ReadAllText(lOpened).Trim() : null;
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", lPath);
                Directory.Delete(lBin, true);
            }
        }
    }

    /// <summary>
    /// Menu items that talk to a simulated device (no update service here: start-up only notes
    /// that it could not ask for application updates).
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class MainFormMenuDeviceTests
    {
        // Tools > Restart Device Via USB after a session with another tuner (whose FTDI serial
        // number is still selected): the PP4 tuner plugged in now is found, opened on a fresh
        // link, reset by its hardware lines and closed (its session ended), and the form is given
        // back with a clear status; when no tuner answers (an NXCAD module), the user is told.
        [Theory]
        [InlineData((ushort)0x0410, new string[0])]
        [InlineData((ushort)0x0100, new[] { "Tuner Not Found" })]
        public void RestartDeviceViaUsb_ResetsThePp4TunerPluggedInNow(ushort HardwareId, string[] Dialogs)
        {
            using (SimulatedDevice lDevice = SimulatedDevice.Start(HardwareId, "100042"))
            {
                string lStatus = null;
                bool lItemEnabled = false;
                List<string> lDialogs = MainFormMenuTests.Click("restartProgrammerViaUSBToolStripMenuItem",
                    Before: f => MainFormMenuTests.Field<ConnectedDeviceInfo>(f, "mSelectedDeviceInfo").FtdiSerialNumber = "FT000000",
                    After: f =>
                    {
                        lStatus = MainFormMenuTests.Field<TextBox>(f, "txtMainStatus").Text;
                        lItemEnabled = MainFormMenuTests.Field<ToolStripMenuItem>(f, "restartProgrammerViaUSBToolStripMenuItem").Enabled;
                    });
                string[] lCommands = File.ReadAllLines(lDevice.PathOf("log.txt")).Where(l => l.StartsWith("RX ")).Select(l => l.Split(' ')[4]).ToArray();

                Assert.Equal(Dialogs, lDialogs);
                Assert.Equal("", lStatus);
                Assert.True(lItemEnabled);
                if (Dialogs.Length == 0)
                {
                    Assert.Equal(new[] { "30", "31" }, lCommands.Where(c => c == "30" || c == "31").ToArray());
                    Assert.Equal("31", lCommands.Last());
                }
            }
        }
    }
}
