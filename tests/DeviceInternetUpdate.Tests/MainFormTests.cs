using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;
using System.Linq;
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
                    lStatus = MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text;
                    lUpdateItemShown = MainFormMenuTests.Field<ToolStripMenuItem>(lForm, "mnuTuaUpdate").Available;
                    lControlsEnabled = MainFormMenuTests.Field<Button>(lForm, "btnCheckForUpdates").Enabled;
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
                    if (MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text.Contains("No Tuner devices found..."))
                    {
                        lCancelWhenNoneFound.Stop();
                        MainFormMenuTests.Field<Button>(lForm, "btnCancel").PerformClick();
                    }
                };
                lForm.Shown += (s, e) =>
                {
                    lCancelWhenNoneFound.Start();
                    // Returns once the search has ended.
                    MainFormMenuTests.Field<Button>(lForm, StartButton).PerformClick();
                    lStatus = MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text;
                    lControlsEnabled = MainFormMenuTests.Field<Button>(lForm, "btnReadDeviceInfo").Enabled && MainFormMenuTests.Field<Button>(lForm, "btnCheckForUpdates").Enabled;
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

    /// <summary>
    /// The main form with a simulated device plugged in. The dialogs the form opens on the way are
    /// noted and closed as they come up (OK, or the first choice); no update service runs here, so
    /// start-up reports that it could not ask for application updates.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class MainFormDeviceTests
    {
        /// <summary>
        /// Runs Job once the main form is on screen, closing the dialogs that open meanwhile; what
        /// a frmDeviceInfo showed goes to DeviceInfo, the captions of the other dialogs to Dialogs.
        /// </summary>
        private static void RunMainForm(Action<frmDeviceUpdateApplicationMain> Job, List<string> DeviceInfo, List<string> Dialogs)
        {
            using (frmDeviceUpdateApplicationMain lForm = new frmDeviceUpdateApplicationMain())
            using (Timer lCloser = new Timer { Interval = 200 })
            {
                HashSet<Form> lSeen = new HashSet<Form>();

                // A dialog is read and closed on the tick after the one that first sees it, when
                // it has filled itself in.
                lCloser.Tick += (s, e) =>
                {
                    foreach (Form lOpen in new List<Form>(Application.OpenForms.Cast<Form>()))
                    {
                        if (lOpen == lForm || !lOpen.Visible || lSeen.Add(lOpen))
                        {
                            continue;
                        }
                        if (lOpen is frmDeviceInfo)
                        {
                            DeviceInfo.Add(MainFormMenuTests.Field<TextBox>(lOpen, "txtStatus").Text);
                        }
                        else
                        {
                            Dialogs.Add(lOpen.Text);
                        }
                        lOpen.Close();
                    }
                };
                lForm.Shown += (s, e) =>
                {
                    Job(lForm);
                    lForm.Close();
                };
                lCloser.Start();
                lForm.ShowDialog();
            }
        }

        // "Read Device Info" with a Spectrum programmer: detection hands it to the ME20/Spectrum
        // loop (lME20UpdateProcessLoop), which opens the link, reads the programmer (its newest
        // session record, when it has one, and the VIN usage of a multi-load part) and shows it.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ReadDeviceInfo_OfASpectrumProgrammer_ShowsItThroughTheMe20Loop(bool WithSessionRecord)
        {
            List<byte> lExtra = new List<byte> { 2, 5, 3, 0 };
            lExtra.AddRange(Encoding.ASCII.GetBytes("54608\0" + "5.1.7\0"));
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();
            string lSerialText = null;
            string lStatus = null;

            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0520, "1234567", CoreVersion: 0x0102, AppVersion: 0x0017, InfoExtra: lExtra.ToArray(), ChipType: "FT_DEVICE_X_SERIES"))
            {
                // A programmed multi-load tuner: its VIN list, its VIN usage (3 used, 7 left) and a
                // session record (married and current VIN, one calibration, one preload id, one
                // error), the newest of the session files by its hex prefix.
                Directory.CreateDirectory(lDevice.PathOf("files/01/op"));
                Directory.CreateDirectory(lDevice.PathOf("files/01/sessions"));
                File.WriteAllBytes(lDevice.PathOf("files/01/op/vins.bin"), Encoding.ASCII.GetBytes("1G1YY22G965100001\0"));
                File.WriteAllBytes(lDevice.PathOf("files/01/op/vinuse.bin"), new byte[] { 3, 0, 0, 0, 7, 0, 0, 0 });
                List<byte> lSession = new List<byte>();
                lSession.AddRange(Encoding.ASCII.GetBytes("1G1YY22G965100001\0"));
                lSession.AddRange(Encoding.ASCII.GetBytes("1G1YY22G965100002\0"));
                lSession.Add(1);
                lSession.AddRange(Encoding.ASCII.GetBytes("12612345\0\0\0\0\0\0\0\0"));
                lSession.AddRange(new byte[] { 0x03, 1, 0, 0 });
                lSession.AddRange(new byte[] { 1, 0x2A, 0, 0, 0 });
                lSession.Add(1);
                lSession.AddRange(Encoding.ASCII.GetBytes("P0300\0Random misfire\0"));
                if (WithSessionRecord)
                {
                    File.WriteAllBytes(lDevice.PathOf("files/01/sessions/0002.ses"), lSession.ToArray());
                    File.WriteAllBytes(lDevice.PathOf("files/01/sessions/0001.ses"), new byte[] { 0 });
                }

                RunMainForm(lForm =>
                {
                    MainFormMenuTests.Field<Button>(lForm, "btnReadDeviceInfo").PerformClick();
                    lSerialText = MainFormMenuTests.Field<TextBox>(lForm, "txtConnectedSerial").Text;
                    lStatus = MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text;
                }, lDeviceInfo, lDialogs);
            }

            Assert.Single(lDeviceInfo);
            Assert.Contains("1234567", lDeviceInfo[0]);
            if (WithSessionRecord)
            {
                Assert.Contains("1G1YY22G965100002", lDeviceInfo[0]);
                Assert.Contains("12612345", lDeviceInfo[0]);
                Assert.Contains("P0300: Random misfire", lDeviceInfo[0]);
            }
            else
            {
                Assert.Matches("Last Read VIN:\\s*NA", lDeviceInfo[0]);
            }
            Assert.Matches("Usage Info:\\s*3", lDeviceInfo[0]);
            Assert.Matches("Remaining Credits:\\s*7", lDeviceInfo[0]);
            Assert.Equal("Last Connected to Serial Number 1234567", lSerialText);
            Assert.Contains("Press the Update Tuner button to start the update process.", lStatus);
            Assert.DoesNotContain("Tuner Not Found", lDialogs);
        }
    

        // Two programmers plugged in, an NXCAD first in the FTDI list: the Spectrum picked from the
        // list (the second) is the one the ME20/Spectrum loop opens and reads.
        [Fact]
        public void ReadDeviceInfo_OfThePickedSpectrumListedSecond_ReadsIt()
        {
            List<byte> lExtra = new List<byte> { 2, 5, 3, 0 };
            lExtra.AddRange(Encoding.ASCII.GetBytes("54608\0" + "5.1.7\0"));
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();

            using (SimulatedDevice lNxcad = SimulatedDevice.Start(0x0100, "200001", CoreVersion: 0x0065, AppVersion: 0x0100, ChipType: "FT_DEVICE_X_SERIES"))
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0520, "1234567", CoreVersion: 0x0102, AppVersion: 0x0017, InfoExtra: lExtra.ToArray(), ChipType: "FT_DEVICE_X_SERIES"))
            using (Timer lPicker = new Timer { Interval = 50 })
            {
                Directory.CreateDirectory(lDevice.PathOf("files/01/op"));
                File.WriteAllBytes(lDevice.PathOf("files/01/op/vins.bin"), new byte[] { 0 });
                // Picks the second device before RunMainForm would close the list.
                lPicker.Tick += (s, e) =>
                {
                    frmProductSlection lPick = Application.OpenForms.OfType<frmProductSlection>().FirstOrDefault();
                    if (lPick != null && lPick.Visible)
                    {
                        MainFormMenuTests.Field<ListView>(lPick, "lvDevices").Items[1].Selected = true;
                        MainFormMenuTests.Field<Button>(lPick, "btnOk").PerformClick();
                    }
                };
                lPicker.Start();
                RunMainForm(lForm => MainFormMenuTests.Field<Button>(lForm, "btnReadDeviceInfo").PerformClick(), lDeviceInfo, lDialogs);
            }

            Assert.Single(lDeviceInfo);
            Assert.Contains("1234567", lDeviceInfo[0]);
            Assert.DoesNotContain("Tuner Not Found", lDialogs);
        }
    

        // "Update or Configure Device" with a Spectrum programmer whose image is older than the
        // service's: the ME20/Spectrum loop sends the programmer's information, downloads the
        // image package, writes its files to the programmer and reports the update to the service.
        [Fact]
        public void Update_OfASpectrumProgrammer_WritesTheServicesImageFiles()
        {
            List<byte> lExtra = new List<byte> { 2, 5, 3, 0 };
            lExtra.AddRange(Encoding.ASCII.GetBytes("52101\0" + "1.9.0\0"));
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();
            string lStatus = null;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0520, "610001", CoreVersion: 0x0102, AppVersion: 0x0017, InfoExtra: lExtra.ToArray(), ChipType: "FT_DEVICE_X_SERIES"))
            {
                Directory.CreateDirectory(lDevice.PathOf("files/01/op"));
                File.WriteAllBytes(lDevice.PathOf("files/01/op/vins.bin"), new byte[] { 0 });

                RunMainForm(lForm =>
                {
                    MainFormMenuTests.Field<Button>(lForm, "btnCheckForUpdates").PerformClick();
                    lStatus = MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text;
                }, lDeviceInfo, lDialogs);

                Assert.Contains("Tuner Update Success", lDialogs);
                Assert.Contains("The Tuner was successfully updated to version 2.0.0.", lStatus);
                Assert.True(File.Exists(lDevice.PathOf("files/01/updates/image-2.0.0.txt")));
                Assert.Contains(Directory.GetFiles(Path.Combine(lService.RecordsFolder, "sessions")), f => Path.GetFileName(f).StartsWith("610001-"));
            }
        }

        // A Spectrum programmer whose core is older than the service's: the core package's OS
        // updater is written as the application and run, and once it reports back the package's
        // application is written.
        [Fact]
        public void Update_OfASpectrumProgrammerWithAnOlderCore_RunsTheOsUpdater()
        {
            List<byte> lExtra = new List<byte> { 2, 5, 3, 0 };
            lExtra.AddRange(Encoding.ASCII.GetBytes("52101\0" + "2.0.0\0"));
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0520, "610001", CoreVersion: 0x0101, AppVersion: 0x0017, InfoExtra: lExtra.ToArray(), ChipType: "FT_DEVICE_X_SERIES"))
            {
                Directory.CreateDirectory(lDevice.PathOf("files/01/op"));
                Directory.CreateDirectory(lDevice.PathOf("files/01/updates"));
                File.WriteAllBytes(lDevice.PathOf("files/01/op/vins.bin"), new byte[] { 0 });

                RunMainForm(lForm => MainFormMenuTests.Field<Button>(lForm, "btnCheckForUpdates").PerformClick(), lDeviceInfo, lDialogs);

                Assert.Contains("Important Information - Please Read", lDialogs);
                Assert.Contains("Tuner Update Success", lDialogs);
                Assert.Equal(new byte[] { 0x01, 0x02 }, lDevice.ReadFile("info.bin").Take(2).ToArray());
                Assert.Equal("stand-in file m2capp.bin\n", File.ReadAllText(lDevice.PathOf("files/01/updates/m2capp.bin")));
            }
        }
    

        // "Update or Configure Device" with an ME20 programmer whose main program is older than the
        // service's: the application, a file that is not a zip, is written to the programmer as
        // 01\updates\me2app.bin, and the programmer is restarted and found again.
        [Fact]
        public void Update_OfAnMe20Programmer_WritesTheServicesApplication()
        {
            List<byte> lExtra = new List<byte> { 8, 1, 3, 0 };
            lExtra.AddRange(Encoding.ASCII.GetBytes("52001\0" + "8.1.0\0"));
            List<string> lDialogs = new List<string>();

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0521, "600001", CoreVersion: 0x0102, AppVersion: 0x0001, InfoExtra: lExtra.ToArray(), ChipType: "FT_DEVICE_X_SERIES"))
            {
                Directory.CreateDirectory(lDevice.PathOf("files/01/op"));
                File.WriteAllBytes(lDevice.PathOf("files/01/op/vins.bin"), new byte[] { 0 });
                File.WriteAllBytes(lDevice.PathOf("files/01/op/cursess.bin"), Encoding.ASCII.GetBytes("0:\\01\\sessions\\0001.ses\0"));

                RunMainForm(lForm =>
                {
                    // The simulated programmer is back at once: the 30 s the program gives it
                    // after the restart are cut short.
                    Timer lReconnect = MainFormMenuTests.Field<Timer>(lForm, "tmrMe20ReconnectTimeOut");
                    using (Timer lHurry = new Timer { Interval = 200 })
                    {
                        lHurry.Tick += (s, e) =>
                        {
                            if (lReconnect.Interval > 10000)
                            {
                                lReconnect.Interval = 100;
                            }
                        };
                        lHurry.Start();
                        MainFormMenuTests.Field<Button>(lForm, "btnCheckForUpdates").PerformClick();
                    }
                }, new List<string>(), lDialogs);

                Assert.Equal(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "me20-main-8.1.2.bin")), lDevice.ReadFile("files/01/updates/me2app.bin"));
                Assert.Contains("Tuner Update Success", lDialogs);
            }
        }
    

        // "Read Device Info" with an NXCAD module: GetNxcadDeviceInfo connects and shows it.
        [Fact]
        public void ReadDeviceInfo_OfAnNxcadModule_ShowsIt()
        {
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();
            string lSerialText = null;

            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0100, "200001", CoreVersion: 0x0065, AppVersion: 0x0100, ChipType: "FT_DEVICE_X_SERIES"))
            {
                RunMainForm(lForm =>
                {
                    MainFormMenuTests.Field<Button>(lForm, "btnReadDeviceInfo").PerformClick();
                    lSerialText = MainFormMenuTests.Field<TextBox>(lForm, "txtConnectedSerial").Text;
                }, lDeviceInfo, lDialogs);
            }

            Assert.Single(lDeviceInfo);
            Assert.Contains("200001", lDeviceInfo[0]);
            Assert.Contains("256", lDeviceInfo[0]);
            Assert.Equal("Last Connected to Serial Number 200001", lSerialText);
        }

        // "Update or Configure Device" with an NXCAD module older than the service's application:
        // UpdateNXCADDevice writes the application into the module, puts its serial number back
        // and reports the result to the service.
        [Fact]
        public void Update_OfAnNxcadModule_WritesTheServicesApplication()
        {
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0100, "200001", CoreVersion: 0x0065, AppVersion: 0x0100, ChipType: "FT_DEVICE_X_SERIES"))
            {
                RunMainForm(lForm => MainFormMenuTests.Field<Button>(lForm, "btnCheckForUpdates").PerformClick(), lDeviceInfo, lDialogs);

                Assert.Contains("NXCAD Update Success", lDialogs);
                Assert.Equal(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "nxcad-app-260.bin")),
                    lDevice.ReadFile("program.bin").Take(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "nxcad-app-260.bin")).Length).ToArray());
                Assert.Contains("NXCAD\t200001\tsuccess", lService.Record("update-results.txt"));
            }
        }

        // The same with the module's core one release behind: the module runs the core updater
        // written first (it then reports the new core), and the application follows.
        [Fact]
        public void Update_OfAnNxcadModuleWithAnOlderCore_WritesCoreAndApplication()
        {
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();
            string lStatus = null;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0100, "200001", CoreVersion: 0x0064, AppVersion: 0x0103, ChipType: "FT_DEVICE_X_SERIES"))
            {
                RunMainForm(lForm =>
                {
                    MainFormMenuTests.Field<Button>(lForm, "btnCheckForUpdates").PerformClick();
                    lStatus = MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text;
                }, lDeviceInfo, lDialogs);

                Assert.Contains("NXCAD Update Success", lDialogs);
                Assert.Contains("\tCore File", lStatus);
                Assert.Contains("\tApplication File", lStatus);
                Assert.Equal(new byte[] { 0x00, 0x65 }, lDevice.ReadFile("info.bin").Take(2).ToArray());
                Assert.StartsWith("stand-in file nxcad-app-260.bin", Encoding.ASCII.GetString(lDevice.ReadFile("program.bin")));
                Assert.Contains("NXCAD\t200001\tsuccess", lService.Record("update-results.txt"));
            }
        }
    

        // "Read Device Info" with a HASC analog speedometer calibrator (found through its FTDI
        // entry's COM port): GetHascSpeedoDeviceInfo connects over the port, shows the module and
        // asks whether to configure it (here: no).
        [Fact]
        public void ReadDeviceInfo_OfAHascModule_ShowsItAndAsksToConfigure()
        {
            List<string> lDeviceInfo = new List<string>();
            List<string> lDialogs = new List<string>();
            string lSerialText = null;

            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0750, "510001", 0x0102, 0x0203, Encoding.ASCII.GetBytes("HASC-2\0" + "01.00\0"),
                ChipType: "FT_DEVICE_X_SERIES", ComPort: "/dev/ttyUSB59", Link: "/dev/ttyUSB59"))
            {
                RunMainForm(lForm =>
                {
                    MainFormMenuTests.Field<Button>(lForm, "btnReadDeviceInfo").PerformClick();
                    lSerialText = MainFormMenuTests.Field<TextBox>(lForm, "txtConnectedSerial").Text;
                }, lDeviceInfo, lDialogs);
            }

            Assert.Single(lDeviceInfo);
            Assert.Contains("510001", lDeviceInfo[0]);
            Assert.Contains("HASC-2", lDeviceInfo[0]);
            Assert.Contains("Configure Module", lDialogs);
            Assert.Equal("Last Connected to Serial Number 510001", lSerialText);
        }
    }
}
