using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using DeviceInternetUpdate_Net2.Properties;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The main form's jobs with a simulated PP4 tuner (stubs/DeviceSim, FamilyPp4) plugged in:
    /// detection finds it as a CTS tuner and StartUpdateProcess runs UpdateProcessLoop. The dialogs
    /// the form opens on the way are noted and closed as they come up (OK, or the first choice).
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class Pp4MainFormTests
    {
        /// <summary>
        /// A tuner with the serial number and core version: flash in segment 2 (tune slots at
        /// 0x100000, 0x101000, 0x102000), the loader configuration in segment 5 (part number at
        /// 0x480), the KAM database in segment 7; firmware 341 on the platform, data file 7.
        /// </summary>
        private static SimulatedDevice StartTuner(string SerialNumber, uint CoreVersion, string Extra = "", int Platform = 12, string PartNumber = "38500")
        {
            SimulatedDevice tuner = SimulatedDevice.Start(0x0410, SerialNumber, 0x022A, 0x0155);
            Pp4TunerLinkTests.WriteImage(tuner,
                "InfoVersion=1\nInitializationFlag=1\nHardwareVersion=P52\nSoftwareVersion=2.42.1\nCommSpeedMask=0x18\n" +
                "MaxPacketSize=128\nFirmwareVersion=341\nProductType=3\nPlatform=" + Platform + "\nCoreVersion=0x" + CoreVersion.ToString("X8") + "\n" +
                "DataFileVersion=7\nDeviceType=1\nUseCount=5\nStatusVersion=1\nStatusMask=0x0004\nVin=1GCHK23U12F123456\n" +
                "PcmFlags=0\nTcmFlags=0\n" + Extra, PartNumber);
            return tuner;
        }

        /// <summary>
        /// Presses the button once the main form is on screen. Each dialog that opens meanwhile
        /// is noted in Dialogs (its caption) on the tick after the one that first sees it, then
        /// given to Answer; one that Answer does not take (false) is closed, but in a device
        /// selection the tuner with the Serial number is chosen. With Then, the button is pressed
        /// again after it. Returns the main status text.
        /// </summary>
        private static string RunMainForm(string Button, string Serial, List<string> Dialogs, Func<Form, bool> Answer = null, Action<frmDeviceUpdateApplicationMain> Then = null)
        {
            string lStatus = null;
            using (frmDeviceUpdateApplicationMain lForm = new frmDeviceUpdateApplicationMain())
            using (Timer lCloser = new Timer { Interval = 200 })
            {
                HashSet<Form> lSeen = new HashSet<Form>();
                HashSet<Form> lDone = new HashSet<Form>();
                lCloser.Tick += (s, e) =>
                {
                    foreach (Form lOpen in new List<Form>(Application.OpenForms.Cast<Form>()))
                    {
                        if (lOpen == lForm || !lOpen.Visible || lSeen.Add(lOpen) || !lDone.Add(lOpen))
                        {
                            continue;
                        }
                        Dialogs.Add(lOpen.Text);
                        if (Answer != null && Answer(lOpen))
                        {
                            continue;
                        }
                        if (lOpen is frmProductSlection)
                        {
                            // Devices of tests running beside these are listed too: take the tuner.
                            ListViewItem lTuner = MainFormMenuTests.Field<ListView>(lOpen, "lvDevices").Items.Cast<ListViewItem>()
                                .FirstOrDefault(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Any(t => t.Text == Serial));
                            if (lTuner != null)
                            {
                                lTuner.Selected = true;
                                lOpen.BeginInvoke((Action)(() => MainFormMenuTests.Field<Button>(lOpen, "btnOk").PerformClick()));
                                continue;
                            }
                        }
                        lOpen.Close();
                    }
                };
                lForm.Shown += (s, e) =>
                {
                    MainFormMenuTests.Field<Button>(lForm, Button).PerformClick();
                    if (Then != null)
                    {
                        Then(lForm);
                        MainFormMenuTests.Field<Button>(lForm, Button).PerformClick();
                    }
                    lStatus = MainFormMenuTests.Field<TextBox>(lForm, "txtMainStatus").Text;
                    lForm.Close();
                };
                lCloser.Start();
                lForm.ShowDialog();
            }
            return lStatus;
        }

        /// <summary>
        /// Chooses the platform in the platform selection and presses OK.
        /// </summary>
        private static Func<Form, bool> ChoosePlatform(int Platform)
        {
            return f =>
            {
                if (!(f is frmPlatformSelection))
                {
                    return false;
                }
                MainFormMenuTests.Field<ListBox>(f, "lbPlatforms").SelectedValue = Platform;
                f.BeginInvoke((Action)(() => MainFormMenuTests.Field<Button>(f, "btnOk").PerformClick()));
                return true;
            };
        }

        // "Read Device Info": UpdateProcessLoop reads the tuner (identification, status, versions,
        // the loader's installed tunes) and frmDeviceInfo shows it; its "View Tune File Info"
        // opens frmTuneFIleInfo with the tune slots as the loader reports them.
        [Fact]
        public void ReadDeviceInfo_OfAPp4Tuner_ShowsItAndItsTuneFiles()
        {
            List<string> lDialogs = new List<string>();
            string lInfo = null;
            List<string> lTunes = new List<string>();
            string lStatus;

            using (StartTuner("100001", 0x021C0000, "PcmFlags=1\nFileName.512=economy.tun\nCustomName.0=Economy\n"))
            {
                lStatus = RunMainForm("btnReadDeviceInfo", "100001", lDialogs, f =>
                {
                    if (f is frmDeviceInfo)
                    {
                        lInfo = MainFormMenuTests.Field<TextBox>(f, "txtStatus").Text;
                        LinkLabel lLink = MainFormMenuTests.Field<LinkLabel>(f, "lnkViewTuneFileInfo");
                        if (lLink.Visible)
                        {
                            MethodInfo lClick = typeof(frmDeviceInfo).GetMethod("lnkViewTuneFileInfo_LinkClicked", BindingFlags.Instance | BindingFlags.NonPublic);
                            f.BeginInvoke((Action)(() => lClick.Invoke(f, new object[] { lLink, null })));
                            return true;
                        }
                    }
                    else if (f is frmTuneFIleInfo)
                    {
                        foreach (ListViewItem lItem in MainFormMenuTests.Field<ListView>(f, "lvTuneFiles").Items)
                        {
                            lTunes.Add(string.Join("|", lItem.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text)));
                        }
                        f.Close();
                        f.Owner.Close();
                        return true;
                    }
                    return false;
                });
            }

            Assert.Contains("Serial Number: 100001", lInfo);
            Assert.Contains("Part Number: 38500", lInfo);
            Assert.Contains("Firmware Version: 12.540.341.7", lInfo);
            Assert.Contains("1GCHK23U12F123456", lInfo);
            Assert.Contains("PCM_TUNE_1|1|PCM|economy.tun|Economy|Yes", lTunes);
            Assert.Contains("PCM_TUNE_2|2|PCM|NA|NA|No", lTunes);
            Assert.Contains("Press the Update or Configure Device button", lStatus);
        }

        // "Update or Configure Device" of a tuner with an older core, application and no KAM
        // database: the core goes first (the tuner restarts and reports the new core), then the
        // application and the KAM database merged into the tuner's; the result reaches the service.
        [Fact]
        public void Update_OfAPp4Tuner_WritesCoreApplicationAndKamDatabase()
        {
            List<string> lDialogs = new List<string>();
            string lStatus;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lTuner = StartTuner("100001", 0x02160000))
            {
                lStatus = RunMainForm("btnCheckForUpdates", "100001", lDialogs);

                byte[] lCore = File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "pp4-core-540.bin"));
                byte[] lApplication = File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "pp4-app-3.2.0.bin"));
                Assert.Equal(lCore, lTuner.ReadFile("segments/1.bin").Take(lCore.Length));
                Assert.Equal(lApplication, lTuner.ReadFile("segments/0.bin").Take(lApplication.Length));
                Assert.Contains("PP4 wrote segment 7 type 13", lTuner.Log);
                Assert.Contains("CoreVersion=0x021C0000", File.ReadAllText(lTuner.PathOf("pp4.txt")));
                Assert.Contains("PP4\t100001\tsuccess", lService.Record("update-results.txt"));
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(lService.RecordsFolder, "sessions"), "100001-*.txt"));
            }
            Assert.Contains("Tuner Update Success", lDialogs);
            Assert.Contains("Core successfully updated...", lStatus);
            Assert.Contains("new version is 12.540.342.7", lStatus);
        }

        // A tuner with the service's core, application and KAM database (KAM 7, sent as 0.0.0.7)
        // is told it is up to date, and nothing is written.
        [Fact]
        public void Update_OfACurrentPp4Tuner_TellsItIsUpToDate()
        {
            string lStatus;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lTuner = StartTuner("100001", 0x021C0000, "FirmwareVersion=342\nKamDataFileVersion=7\n"))
            {
                lStatus = RunMainForm("btnCheckForUpdates", "100001", new List<string>());
                Assert.DoesNotContain("PP4 wrote", lTuner.Log);
            }
            Assert.Contains("The Tuner's firmware is up to date.", lStatus);
        }

        // A part of part type 0x1c chooses the vehicle by year, make, model and engine: the 2016
        // Chevrolet Camaro takes the tuner to platform 14, whose loader tune is written.
        [Fact]
        public void Update_OfAYmmePart_GoesOnWithTheChosenVehicle()
        {
            List<string> lDialogs = new List<string>();

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lTuner = StartTuner("100006", 0x021C0000, PartNumber: "38800"))
            {
                RunMainForm("btnCheckForUpdates", "100006", lDialogs, f =>
                {
                    if (f is frmYMMESelection)
                    {
                        MainFormMenuTests.Field<ComboBox>(f, "cmbYears").SelectedIndex = 1;
                        MainFormMenuTests.Field<ComboBox>(f, "cmbModels").SelectedIndex = 2;
                        f.BeginInvoke((Action)(() => MainFormMenuTests.Field<Button>(f, "btnSelect").PerformClick()));
                        return true;
                    }
                    return f.Text == "Confirm Selection" && SerialModulesMainFormTests.Press(f, "Yes");
                });
                Assert.Contains("FileName.512=pp4-tune-14-pcm1.bin", File.ReadAllText(lTuner.PathOf("pp4.txt")));
                Assert.Contains("PP4\t100006\tsuccess", lService.Record("update-results.txt"));
            }
            Assert.Contains("Select Vehcile Application", lDialogs);
        }

        // A calibration the vehicle requires that neither the tuner nor the service knows: the
        // tuner reads it for the service, and the e-mail address entered reaches its records.
        [Fact]
        public void Update_WithACalibrationNotFound_SendsItAndTheEmailAddress()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lTuner = StartTuner("100001", 0x021C0000))
            {
                File.WriteAllText(lTuner.PathOf("cals.txt"), "1 0 2 0x104000 0x200 12659999\n");
                RunMainForm("btnCheckForUpdates", "100001", new List<string>(), f =>
                {
                    if (f is frmEmailEntry)
                    {
                        MainFormMenuTests.Field<TextBox>(f, "txtEmailAddress").Text = "owner@example.org";
                        f.BeginInvoke((Action)(() => MainFormMenuTests.Field<Button>(f, "btnOk").PerformClick()));
                        return true;
                    }
                    return f.Text == "Email Notification When Calibration Is Supported" && SerialModulesMainFormTests.Press(f, "Yes");
                });
                Assert.Contains("cal-100001-12659999-segment1", lService.Record("uploads.txt"));
                Assert.Contains("cal-not-found\t100001\towner@example.org\t100001\t", lService.Record("customer-info.txt"));
            }
        }

        // Switching the tuner to another platform brings that platform's loader tune: the loader
        // tune-file actions set it up, write it to its slot and name it, and set the PCM flags.
        // The next session, on the platform it had, records only its own files.
        [Fact]
        public void Update_ToAnotherPlatform_WritesItsLoaderTune()
        {
            List<string> lDialogs = new List<string>();
            string lStatus = null;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lTuner = StartTuner("100001", 0x021C0000))
            {
                Func<Form, bool> lChoose = ChoosePlatform(14);
                bool lChosen = false;
                RunMainForm("btnCheckForUpdates", "100001", lDialogs, f => !lChosen && (lChosen = lChoose(f)),
                    f => lStatus = MainFormMenuTests.Field<TextBox>(f, "txtMainStatus").Text);
                string[] lRecords = Directory.GetFiles(Path.Combine(lService.RecordsFolder, "sessions"), "100001-*.txt").OrderBy(f => f).ToArray();
                Assert.Contains("pp4-app-3.2.1.bin", File.ReadAllText(lRecords[0]));
                Assert.DoesNotContain("pp4-app-3.2.1.bin", File.ReadAllText(lRecords[1]));
                byte[] lTune = File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "pp4-tune-14-pcm1.bin"));
                Assert.Equal(lTune, lTuner.ReadFile("segments/2.bin").Skip(0x1000).Take(lTune.Length));
                string lLoader = File.ReadAllText(lTuner.PathOf("pp4.txt"));
                Assert.Contains("FileName.512=pp4-tune-14-pcm1.bin", lLoader);
                Assert.Contains("CustomName.0=pp4-tune-14-pcm1", lLoader);
                Assert.Contains("PcmFlags=1", lLoader);
                Assert.Contains("PP4\t100001\tsuccess", lService.Record("update-results.txt"));
            }
            Assert.Contains("Tuner Update Success", lDialogs);
            Assert.Contains("Loader Tune File(s)\r\n\t\tTune 1", lStatus);
        }

        // "Update or Configure Device" of a tuner the service has as unregistered: after the ping
        // the registration page opens (xdg-open), unless Preferences > Hide Prompt To Register
        // Device is checked; the update ends as one that cannot be updated, with the reason, not
        // as a success.
        [Theory]
        [InlineData(false, "http://127.0.0.1/register?part=38500&serial=100002")]
        [InlineData(true, null)]
        public void Update_OfAnUnregisteredTuner_PromptsToRegisterUnlessHiddenAndSaysItCannotBeUpdated(bool Hidden, string Page)
        {
            List<string> lDialogs = new List<string>();
            string lOpened;
            string lStatus = null;

            // As after an earlier start: the preferences are not upgraded again, which would
            // reload them over this choice.
            Preferences.Default.UpgradeRequired = false;
            Preferences.Default.HideRegistrationPrompt = Hidden;
            try
            {
                using (UpdateServiceFixture lService = new UpdateServiceFixture())
                using (StartTuner("100002", 0x021C0000))
                {
                    lOpened = MainFormMenuTests.Opened(() => lStatus = RunMainForm("btnCheckForUpdates", "100002", lDialogs));
                }
            }
            finally
            {
                Preferences.Default.Reset();
            }
            Assert.Equal(Page, lOpened);
            Assert.Contains("Tuner Cannot Be Updated At This Time", lDialogs);
            Assert.DoesNotContain("Tuner Update Success", lDialogs);
            Assert.Contains("This Tuner cannot be updated because it has not been registered.", lStatus);
        }

        // On platform 419 the KAM database from the service takes over the KAM values the loader
        // holds (VerifyKamDatabase, KamDbUpdate) before it is written to the tuner.
        [Fact]
        public void Update_OnPlatform419_KeepsTheLoadersKamValues()
        {
            List<string> lDialogs = new List<string>();
            string lStatus;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lTuner = StartTuner("100005", 0x021C0000, Platform: 419, PartNumber: "38700"))
            {
                // The loader's database: strategy STRAT1, gas 14.7 and alternate 12.5 (the
                // service's has 14.1 and 11.0), big-endian floats at 320 and 324.
                byte[] lKam = File.ReadAllBytes(Path.Combine(lService.DataFolder, "files", "pp4-kam-419-8.bin"));
                byte[] lLoaderKam = (byte[])lKam.Clone();
                lLoaderKam[1] = 3;
                Array.Copy(BitConverter.GetBytes(14.7f).Reverse().ToArray(), 0, lLoaderKam, 320, 4);
                Array.Copy(BitConverter.GetBytes(12.5f).Reverse().ToArray(), 0, lLoaderKam, 324, 4);
                File.WriteAllBytes(lTuner.PathOf("segments/7.bin"), lLoaderKam);

                lStatus = RunMainForm("btnCheckForUpdates", "100005", lDialogs);

                byte[] lWritten = lTuner.ReadFile("segments/7.bin");
                Assert.Equal(14.7f, BitConverter.ToSingle(lWritten.Skip(320).Take(4).Reverse().ToArray(), 0));
                Assert.Equal(12.5f, BitConverter.ToSingle(lWritten.Skip(324).Take(4).Reverse().ToArray(), 0));
                Assert.Contains("PP4\t100005\tsuccess", lService.Record("update-results.txt"));
            }
            Assert.Contains("KAM Database Updated with Loader Values...", lStatus);
        }

        // Cancel pressed once the service answered: asked once; Yes ends the update as canceled,
        // No lets it go on, not asked again, to its real end.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Update_CancelPressed_EndsAsTheUserAnswered(bool Yes)
        {
            List<string> lDialogs = new List<string>();
            string lStatus;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (StartTuner("100001", 0x021C0000))
            {
                lStatus = RunMainForm("btnCheckForUpdates", "100001", lDialogs, f =>
                {
                    PressCancelOnStatus(f, "Connected to Web Service");
                    if (f.Text != "Cancel Update")
                    {
                        return false;
                    }
                    Button lAnswer = MainFormMenuTests.Field<Button[]>(f, "buttons")[Yes ? 0 : 1];
                    f.BeginInvoke((Action)lAnswer.PerformClick);
                    return true;
                });
            }
            Assert.Single(lDialogs, "Cancel Update");
            Assert.Equal(!Yes, lDialogs.Contains("Tuner Update Success"));
            Assert.Equal(Yes, lStatus.Contains("The upgrade process was canceled by the user and did not complete."));
        }

        // Cancel pressed while the application is written, past the last point that reads it:
        // nothing asks, and the update ends as it really did, in success with its session record.
        [Fact]
        public void Update_CancelPressedDuringTheApplicationWrite_EndsInSuccess()
        {
            List<string> lDialogs = new List<string>();
            string lStatus;

            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (StartTuner("100001", 0x021C0000))
            {
                lStatus = RunMainForm("btnCheckForUpdates", "100001", lDialogs, f =>
                {
                    PressCancelOnStatus(f, "Writing Application");
                    return false;
                });
                Assert.Contains("PP4\t100001\tsuccess", lService.Record("update-results.txt"));
                Assert.NotEmpty(Directory.GetFiles(Path.Combine(lService.RecordsFolder, "sessions"), "100001-*.txt"));
            }
            Assert.DoesNotContain("Cancel Update", lDialogs);
            Assert.Contains("Tuner Update Success", lDialogs);
            Assert.DoesNotContain("canceled by the user", lStatus);
        }

        /// <summary>
        /// On the "Do Not Disconnect" notice: presses the main form's Cancel once its status shows
        /// Text.
        /// </summary>
        private static void PressCancelOnStatus(Form Dialog, string Text)
        {
            if (Dialog.Text != "Do Not Disconnect Tuner From Computer")
            {
                return;
            }
            frmDeviceUpdateApplicationMain lMain = Application.OpenForms.OfType<frmDeviceUpdateApplicationMain>().First();
            TextBox lText = MainFormMenuTests.Field<TextBox>(lMain, "txtMainStatus");
            EventHandler lPress = null;
            lPress = (s, e) =>
            {
                if (lText.Text.Contains(Text))
                {
                    lText.TextChanged -= lPress;
                    // The button's handler: its DialogResult would also close the main form,
                    // which the tests show modally.
                    typeof(frmDeviceUpdateApplicationMain).GetMethod("btnCancel_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(lMain, new object[] { null, EventArgs.Empty });
                }
            };
            lText.TextChanged += lPress;
        }
    }
}
