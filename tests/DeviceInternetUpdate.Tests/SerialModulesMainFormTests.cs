using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The main form's "Read Device Info" and "Update or Configure Device" with a simulated
    /// serial-port module plugged in: the TPMS repeater and PowerStay (PcLink 2.0), the inline
    /// speedometer calibrator (ISC) and the analog speedometer calibrator (HASC). The modules sit
    /// at /dev/ttyUSB69-74, where detection finds them in Mono's port list.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class SerialModulesMainFormTests
    {
        private const string Link = "/dev/ttyUSB69";

        /// <summary>
        /// The dialogs the main form opened while a job ran: their captions, the text of each
        /// frmDeviceInfo and the main form's status text at the end.
        /// </summary>
        private class Run
        {
            public readonly List<string> Dialogs = new List<string>();
            public readonly List<string> DeviceInfo = new List<string>();
            public string Status;
            public string SerialText;

            public bool Saw(string Caption)
            {
                return Dialogs.Contains(Caption);
            }
        }

        /// <summary>
        /// Presses StartButton on the main form and works each dialog that opens: Answer gets it
        /// first (true: leave it open, ask again on the next tick); otherwise it is closed.
        /// </summary>
        private static Run PressOnMainForm(string StartButton, Func<Form, bool> Answer = null)
        {
            Run lRun = new Run();

            using (frmDeviceUpdateApplicationMain lForm = new frmDeviceUpdateApplicationMain())
            using (Timer lCloser = new Timer { Interval = 200 })
            {
                HashSet<Form> lSeen = new HashSet<Form>();
                HashSet<Form> lRead = new HashSet<Form>();

                // A dialog is worked on the tick after the one that first sees it, when it has
                // filled itself in; the one on top first. Answer is asked again each tick while it
                // says it is still working on the dialog.
                lCloser.Tick += (s, e) =>
                {
                    List<Form> lOpen = Application.OpenForms.Cast<Form>().Where(f => f != lForm && f.Visible).ToList();
                    Form lTop = lOpen.LastOrDefault();
                    if (lTop == null || lSeen.Add(lTop))
                    {
                        return;
                    }
                    if (lRead.Add(lTop))
                    {
                        lRun.Dialogs.Add(lTop.Text);
                        if (lTop is frmDeviceInfo)
                        {
                            lRun.DeviceInfo.Add(MainFormMenuTests.Field<TextBox>(lTop, "txtStatus").Text);
                        }
                    }
                    if (Answer == null || !Answer(lTop))
                    {
                        lTop.Close();
                    }
                };
                lForm.Shown += (s, e) =>
                {
                    MainFormMenuTests.Field<Button>(lForm, StartButton).PerformClick();
                    lRun.Status = MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text;
                    lRun.SerialText = MainFormMenuTests.Field<TextBox>(lForm, "txtConnectedSerial").Text;
                    lForm.Close();
                };
                lCloser.Start();
                lForm.ShowDialog();
            }
            return lRun;
        }

        /// <summary>
        /// Presses the button of a message box (or any form) whose text is Text ("Yes", "No").
        /// </summary>
        internal static bool Press(Form Dialog, string Text)
        {
            Button lButton = AllControls(Dialog).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == Text);
            if (lButton == null)
            {
                return false;
            }
            lButton.PerformClick();
            return true;
        }

        private static IEnumerable<Control> AllControls(Control Parent)
        {
            foreach (Control lChild in Parent.Controls)
            {
                yield return lChild;
                foreach (Control lGrandChild in AllControls(lChild))
                {
                    yield return lGrandChild;
                }
            }
        }

        /// <summary>
        /// A PcLink 2.0, ISC or HASC module: info.bin goes on with the part number and the board
        /// id; not in the FTDI list, so detection finds it on the serial ports.
        /// </summary>
        private static SimulatedDevice StartModule(ushort HardwareId, string SerialNumber, string PartNumber, string BoardId, ushort AppVersion, ushort CoreVersion = 0x0102)
        {
            return SimulatedDevice.Start(HardwareId, SerialNumber, CoreVersion, AppVersion,
                Encoding.ASCII.GetBytes(PartNumber + "\0" + BoardId + "\0"), Link: Link, Ftdi: false);
        }

        #region TPMS repeater and PowerStay (PcLink 2.0)

        // "Read Device Info" with a TPMS repeater or a PowerStay: GetTpmsRepeaterDeviceInfo or
        // GetPowerStayV1DeviceInfo connects on the port detection found it on and shows the module.
        [Theory]
        [InlineData((ushort)0x0630, "300001", "66001")]
        [InlineData((ushort)0x0631, "310001", "66101")]
        public void ReadDeviceInfo_OfAPcLink2Module_ShowsIt(ushort HardwareId, string SerialNumber, string PartNumber)
        {
            Run lRun;

            using (StartModule(HardwareId, SerialNumber, PartNumber, "B2", 11))
            {
                lRun = PressOnMainForm("btnReadDeviceInfo");
            }

            Assert.Single(lRun.DeviceInfo);
            Assert.Contains(SerialNumber, lRun.DeviceInfo[0]);
            Assert.Contains(PartNumber, lRun.DeviceInfo[0]);
            Assert.Equal("Last Connected to Serial Number " + SerialNumber, lRun.SerialText);
        }

        // "Update or Configure Device" with a TPMS repeater or a PowerStay older than the service's
        // application: UpdateTpmsRepeater or UpdatePowerStayV1 writes it into the module and
        // reports the result to the service.
        [Theory]
        [InlineData((ushort)0x0630, "300001", "66001", (ushort)32, "tpms-app-33.bin", "TPMS", "TPMS Repeater Update Success")]
        [InlineData((ushort)0x0631, "310001", "66101", (ushort)11, "powerstay-app-12.bin", "POWERSTAY", "Power Stay Update Success")]
        public void Update_OfAPcLink2Module_WritesTheServicesApplication(ushort HardwareId, string SerialNumber, string PartNumber, ushort AppVersion,
            string Application, string Family, string SuccessDialog)
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartModule(HardwareId, SerialNumber, PartNumber, "B2", AppVersion))
            {
                Run lRun = PressOnMainForm("btnCheckForUpdates");

                Assert.Equal(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", Application)), lDevice.ReadFile("program.bin"));
                Assert.Contains(SuccessDialog, lRun.Dialogs);
                Assert.Contains(Family + "\t" + SerialNumber + "\tsuccess", lService.Record("update-results.txt"));
            }
        }

        // A TPMS repeater already at the service's version: nothing is written, the module is
        // reported up to date, and that counts as a success.
        [Fact]
        public void Update_OfACurrentTpmsRepeater_WritesNothing()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartModule(0x0630, "300001", "66001", "RPTR-B2", 33))
            {
                Run lRun = PressOnMainForm("btnCheckForUpdates");

                Assert.False(File.Exists(lDevice.PathOf("program.bin")));
                Assert.Contains("TPMS Repeater module is Up To Date", lRun.Dialogs);
                Assert.Contains("TPMS\t300001\tsuccess", lService.Record("update-results.txt"));
            }
        }

        // A PcLink 2.0 module that refuses the application write: the update ends in its error
        // state, which reports the failure under the module's own family.
        [Theory]
        [InlineData((ushort)0x0630, "300001", "66001", "TPMS", "TPMS Repeater module Update Error")]
        [InlineData((ushort)0x0631, "310001", "66101", "POWERSTAY", "Power Stay module Update Error")]
        public void Update_RefusedByTheModule_IsReportedAsItsFamilysFailure(ushort HardwareId, string SerialNumber, string PartNumber, string Family, string ErrorDialog)
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartModule(HardwareId, SerialNumber, PartNumber, "B1", 1))
            {
                // The module cannot keep the file it is sent.
                Directory.CreateDirectory(lDevice.PathOf("program.bin.new"));

                Run lRun = PressOnMainForm("btnCheckForUpdates");

                Assert.Contains(ErrorDialog, lRun.Dialogs);
                Assert.Contains(Family + "\t" + SerialNumber + "\tfailure", lService.Record("update-results.txt"));
                Assert.DoesNotContain("REACT", lService.Record("update-results.txt"));
            }
        }

        #endregion

        #region Inline speedometer calibrator (ISC)

        // "Read Device Info" with an ISC: GetInlineSpeedoDeviceInfo connects on the port detection
        // found it on, shows the module and asks whether to configure it (here: no).
        [Fact]
        public void ReadDeviceInfo_OfAnIsc_ShowsItAndAsksToConfigure()
        {
            Run lRun;

            using (StartModule(0x0740, "500001", "84001", "02.01", 0x0203))
            {
                lRun = PressOnMainForm("btnReadDeviceInfo", f => f.Text == "Configure Module" && Press(f, "No"));
            }

            Assert.Single(lRun.DeviceInfo);
            Assert.Contains("500001", lRun.DeviceInfo[0]);
            Assert.Contains("84001", lRun.DeviceInfo[0]);
            Assert.Contains("Configure Module", lRun.Dialogs);
            Assert.DoesNotContain(lRun.Dialogs, d => d.StartsWith("Speedometer Calibrator"));
            Assert.Equal("Last Connected to Serial Number 500001", lRun.SerialText);
        }

        // "Update or Configure Device" with an ISC whose application is older than the service's:
        // the calibrator configuration screen updates its firmware and sends the session record of
        // the module, not yet configured, then programs the chosen vehicle's configuration (the
        // master parameter file) into it.
        [Fact]
        public void Update_OfAnIsc_UpdatesItsFirmwareAndProgramsAConfiguration()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartModule(0x0740, "500001", "84001", "02.01", 100))
            {
                Run lRun = PressOnMainForm("btnCheckForUpdates", f => f is frmSpeedometerCalibratorCfg ? Configure(f, "500001") : Press(f, "Yes"));

                Assert.Equal(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "isc-app-120.bin")), lDevice.ReadFile("program.bin"));
                Assert.Contains("Inline Update Process Completed", lRun.Dialogs);
                Assert.Equal("2016 Chevrolet Silverado 1500", new UsbSerialLib.IscComm.MasterParm(lDevice.ReadFile("params.bin"), true).GetName());
                Assert.Single(Directory.GetFiles(Path.Combine(lService.RecordsFolder, "programmed"), "500001-*.xml"));
                Assert.Contains("ISC\t500001\tsuccess", lService.Record("update-results.txt"));
                Assert.Single(Directory.GetFiles(Path.Combine(lService.RecordsFolder, "sessions"), "500001-*.txt"));
                Assert.Equal("Last Connected to Serial Number 500001", lRun.SerialText);
            }
        }

        // An ISC whose core is older than the service's too: the service's core, whose version word
        // at 0x10400 matches the application's at 16, is written, then the application.
        [Fact]
        public void Update_OfAnIscWithAnOlderCore_WritesTheCoreAndTheApplication()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartModule(0x0740, "500001", "84001", "02.01", 100, 14))
            {
                Run lRun = PressOnMainForm("btnCheckForUpdates", f => f is frmSpeedometerCalibratorCfg ? Configure(f, "500001") : Press(f, "Yes"));

                Assert.Equal(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "isc-core-15.bin")), lDevice.ReadFile("files/core.bin"));
                Assert.Equal(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "isc-app-120.bin")), lDevice.ReadFile("program.bin"));
                Assert.Contains("Inline Update Process Completed", lRun.Dialogs);
            }
        }

        // A configuration whose correction factor (3.73 / 2.00 = 1.865) is above the selected
        // vehicle's maximum (1.5) is not programmed: the screen says so and the module keeps its
        // master parameter file.
        [Fact]
        public void Configure_AnIscBeyondTheVehiclesRatioLimit_IsNotProgrammed()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartModule(0x0740, "500001", "84001", "02.01", 120))
            {
                Run lRun = PressOnMainForm("btnCheckForUpdates", f => f is frmSpeedometerCalibratorCfg ? Configure(f, "500001", "2.00") : Press(f, "Yes"));

                Assert.Contains("Overall Ratio Set Too High", lRun.Dialogs);
                Assert.False(File.Exists(lDevice.PathOf("params.bin")));
                Assert.DoesNotMatch("RX A0 C9 [0-9A-F]{2} 71 ", lDevice.Log);
            }
        }

        // "Read Device Info" answered Yes to "Configure Module": the family's configuration
        // screen opens on the module's port.
        [Theory]
        [InlineData((ushort)0x0740, false, typeof(frmSpeedometerCalibratorCfg))]
        [InlineData((ushort)0x0750, true, typeof(frmHascCfg))]
        public void ReadDeviceInfo_AnsweredYes_OpensTheConfigurationScreen(ushort HardwareId, bool Ftdi, Type Screen)
        {
            string lShownSerial = null;
            int lTicks = 0;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice.Start(HardwareId, "500001", 0x0102, 0x0203, Encoding.ASCII.GetBytes("84001\0" + "02.01\0"),
                ChipType: "FT_DEVICE_X_SERIES", ComPort: Link, Link: Link, Ftdi: Ftdi))
            {
                Run lRun = PressOnMainForm("btnReadDeviceInfo", f =>
                {
                    if (f.GetType() == Screen)
                    {
                        // Left open until it has read the module (or 20 s have passed).
                        lShownSerial = MainFormMenuTests.Field<Label>(f, "lblSerialNumberFromDevice").Text;
                        return lShownSerial != "500001" && ++lTicks < 100;
                    }
                    return f.Text == "Configure Module" && Press(f, "Yes");
                });

                Assert.Single(lRun.DeviceInfo);
                Assert.Equal("500001", lShownSerial);
            }
        }

        // "Read Device Info" with an ISC1 or ISC2 over FTDI, answered Yes: IscComm reads it on its
        // COM port, and its configuration screen programs the chosen vehicle's configuration.
        [Theory]
        [InlineData((ushort)0x0741)]
        [InlineData((ushort)0x0742)]
        public void ReadDeviceInfo_OfAnIscOverFtdi_ConfiguresIt(ushort HardwareId)
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(HardwareId, "520001", InfoExtra: Encoding.ASCII.GetBytes("84101\0" + "01.03\0"), ComPort: Link, Link: Link))
            {
                Run lRun = PressOnMainForm("btnReadDeviceInfo", f => f is frmSpeedometerCalibratorCfg ? Configure(f, "520001") : f.Text == "Configure Module" && Press(f, "Yes"));

                Assert.Contains("520001", Assert.Single(lRun.DeviceInfo));
                Assert.Matches("Part Number: *84101\r\n", lRun.DeviceInfo[0]);
                Assert.Equal("2016 Chevrolet Silverado 1500", new UsbSerialLib.IscComm.MasterParm(lDevice.ReadFile("params.bin"), true).GetName());
            }
        }

        // The ISC screen's disconnect after programming leaves its final message on screen.
        [Fact]
        public void Configure_AnIsc_KeepsTheFinalMessage()
        {
            string lStatus = null;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (StartModule(0x0740, "500001", "84001", "02.01", 120))
            {
                PressOnMainForm("btnCheckForUpdates", f =>
                {
                    if (!(f is frmSpeedometerCalibratorCfg))
                    {
                        return Press(f, "Yes");
                    }
                    lStatus = MainFormMenuTests.Field<Label>(f, "lblStatus").Text;
                    return Configure(f, "500001");
                });
            }

            Assert.StartsWith("Module was successfully programmed!", lStatus);
        }

        /// <summary>
        /// Works a calibrator configuration screen once it has read the module SerialNumber: the
        /// first year, make and model of the service's tables, gears changed from 3.73 to 4.10 (or
        /// NewGearRatio; null: nothing chosen),
        /// then Program (posted, so the dialogs it opens are worked meanwhile); closes it after.
        /// </summary>
        private static bool Configure(Form Screen, string SerialNumber, string NewGearRatio = "4.10")
        {
            if (Screen.Tag as string == "programmed")
            {
                return false;
            }
            if (Screen.Tag == null && MainFormMenuTests.Field<Label>(Screen, "lblSerialNumberFromDevice").Text == SerialNumber)
            {
                Screen.Tag = "programming";
                Screen.BeginInvoke((Action)(() =>
                {
                    if (NewGearRatio != null)
                    {
                        MainFormMenuTests.Field<ComboBox>(Screen, "cmbYears").SelectedIndex = 1;
                        MainFormMenuTests.Field<ComboBox>(Screen, "cmbMakes").SelectedIndex = 1;
                        MainFormMenuTests.Field<ComboBox>(Screen, "cmbModels").SelectedIndex = 1;
                        MainFormMenuTests.Field<CheckBox>(Screen, "chkGearsNonStock").Checked = true;
                        MainFormMenuTests.Field<TextBox>(Screen, "txtOldGearRatio").Text = "3.73";
                        MainFormMenuTests.Field<TextBox>(Screen, "txtNewGearRatio").Text = NewGearRatio;
                    }
                    MainFormMenuTests.Field<Button>(Screen, "btnProgramModule").PerformClick();
                    Screen.Tag = "programmed";
                }));
            }
            return true;
        }

        #endregion

        #region Analog speedometer calibrator (HASC)

        // "Update or Configure Device" with a HASC (found through its FTDI entry's COM port) whose
        // application is older than the service's: frmHascCfg updates its firmware through
        // frmUpdateHascSpeedo, then programs the chosen vehicle's configuration into it.
        [Fact]
        public void Update_OfAHasc_UpdatesItsFirmwareAndProgramsAConfiguration()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0750, "510001", 0x0102, 40, Encoding.ASCII.GetBytes("84101\0" + "01.00\0"),
                ChipType: "FT_DEVICE_X_SERIES", ComPort: "/dev/ttyUSB70", Link: "/dev/ttyUSB70"))
            {
                Run lRun = PressOnMainForm("btnCheckForUpdates", f => f is frmHascCfg ? Configure(f, "510001") : Press(f, "Yes"));

                Assert.Equal(File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "hasc-app-45.bin")), lDevice.ReadFile("program.bin"));
                Assert.Equal("2016 Chevrolet Silverado 1500", new UsbSerialLib.AnalogSpeedometerDeviceComm.MasterParm(lDevice.ReadFile("params.bin"), true).Name);
                Assert.Contains("HASC\t510001\tsuccess", lService.Record("update-results.txt"));
                Assert.Equal("Last Connected to Serial Number 510001", lRun.SerialText);
            }
        }

        // A HASC screen with nothing chosen (no year, make or model, factor 1.000): its own
        // validation keeps Program off, so pressing it writes nothing into the module.
        [Fact]
        public void Configure_AHascWithNothingChosen_WritesNothing()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = SimulatedDevice.Start(0x0750, "510001", 0x0102, 45, Encoding.ASCII.GetBytes("84101\0" + "01.00\0"),
                ChipType: "FT_DEVICE_X_SERIES", ComPort: "/dev/ttyUSB70", Link: "/dev/ttyUSB70"))
            {
                PressOnMainForm("btnCheckForUpdates", f => f is frmHascCfg ? Configure(f, "510001", null) : Press(f, "Yes"));

                Assert.False(File.Exists(lDevice.PathOf("params.bin")));
            }
        }

        #endregion
    }
}
