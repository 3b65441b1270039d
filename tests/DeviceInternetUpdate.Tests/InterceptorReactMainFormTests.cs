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
    /// The main form's "Read Device Info" and "Update or Configure Device" jobs with a simulated
    /// Interceptor (APP or MAP module) or React module plugged in, against the update service
    /// stand-in where the job asks it.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class InterceptorReactMainFormTests
    {
        #region Helpers

        /// <summary>
        /// What one job showed: each dialog as "caption: text" (frmDeviceInfo its status text,
        /// frmReactModuleInfo its rows as "name = value"), the texts of the status bar's label (the
        /// write progress) and the main form's status at the end.
        /// </summary>
        private sealed class JobRun
        {
            public readonly List<string> Dialogs = new List<string>();
            public string Status = "";
            public string SerialText = "";
            public readonly List<string> StatusLabels = new List<string>();

            /// <summary>
            /// The text of the first dialog with this caption; null when none showed.
            /// </summary>
            public string Dialog(string Caption)
            {
                string lDialog = Dialogs.FirstOrDefault(d => d.StartsWith(Caption + ": "));
                return (lDialog == null) ? null : lDialog.Substring(Caption.Length + 2);
            }
        }

        private static object Member(object Owner, string Name)
        {
            for (Type lType = Owner.GetType(); lType != null; lType = lType.BaseType)
            {
                FieldInfo lField = lType.GetField(Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (lField != null)
                {
                    return lField.GetValue(Owner);
                }
            }
            return null;
        }

        /// <summary>
        /// Clicks after the timer's tick has returned, so that a dialog the click opens is
        /// answered by later ticks.
        /// </summary>
        private static void Click(Button Target)
        {
            Target.BeginInvoke((Action)Target.PerformClick);
        }

        /// <summary>
        /// Starts the main form, presses Button once it is shown and answers the dialogs that open
        /// meanwhile: the device selection with the device of SerialNumber, a message box with its first button (OK, Yes), the platform selection with
        /// the platform at PlatformIndex (-1: the one preselected), any other form by closing it.
        /// </summary>
        private static JobRun RunJob(string Button, string SerialNumber, int PlatformIndex = -1)
        {
            JobRun lRun = new JobRun();

            using (frmDeviceUpdateApplicationMain lForm = new frmDeviceUpdateApplicationMain())
            using (Timer lAnswer = new Timer { Interval = 150 })
            {
                HashSet<Form> lSeen = new HashSet<Form>();
                ToolStripStatusLabel lLabel = (ToolStripStatusLabel)Member(lForm, "tsStatusLabel");

                lLabel.TextChanged += (s, e) => lRun.StatusLabels.Add(lLabel.Text);
                lAnswer.Tick += (s, e) =>
                {
                    foreach (Form lOpen in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A dialog is answered on the tick after the one that first sees it.
                        if (lOpen == lForm || !lOpen.Visible || lSeen.Add(lOpen))
                        {
                            continue;
                        }
                        if (lOpen is frmDeviceInfo)
                        {
                            lRun.Dialogs.Add(lOpen.Text + ": " + ((TextBox)Member(lOpen, "txtStatus")).Text);
                            lOpen.Close();
                        }
                        else if (lOpen is frmReactModuleInfo)
                        {
                            ListView lRows = (ListView)Member(lOpen, "lvModuleInfo");
                            lRun.Dialogs.Add(lOpen.Text + ": " + string.Join("\r\n", lRows.Items.Cast<ListViewItem>().Select(i => i.Text + " = " + i.SubItems[1].Text)));
                            lOpen.Close();
                        }
                        else if (lOpen is frmProductSlection)
                        {
                            // Other simulated devices on this machine: the one of this test
                            ListView lDevices = (ListView)Member(lOpen, "lvDevices");
                            lDevices.Items.Cast<ListViewItem>().First(i => i.SubItems[1].Text == SerialNumber).Selected = true;
                            Click((Button)Member(lOpen, "btnOk"));
                        }
                        else if (lOpen is frmPlatformSelection)
                        {
                            lRun.Dialogs.Add(lOpen.Text + ": ");
                            if (PlatformIndex >= 0)
                            {
                                ((ListBox)Member(lOpen, "lbPlatforms")).SelectedIndex = PlatformIndex;
                            }
                            Click((Button)Member(lOpen, "btnOk"));
                        }
                        else if (Member(lOpen, "msgbox_text") != null)
                        {
                            lRun.Dialogs.Add(lOpen.Text + ": " + Member(lOpen, "msgbox_text"));
                            Click(((Button[])Member(lOpen, "buttons"))[0]);
                        }
                        else
                        {
                            lRun.Dialogs.Add(lOpen.Text + ": ");
                            lOpen.Close();
                        }
                    }
                };
                lForm.Shown += (s, e) =>
                {
                    // Returns when the job has ended.
                    ((Button)Member(lForm, Button)).PerformClick();
                    lRun.Status = ((TextBox)Member(lForm, "txtMainStatus")).Text;
                    lRun.SerialText = ((TextBox)Member(lForm, "txtConnectedSerial")).Text;
                    lForm.Close();
                };
                lAnswer.Start();
                lForm.ShowDialog();
            }
            return lRun;
        }

        /// <summary>
        /// An Interceptor module: info.bin names the family, params.bin holds its production
        /// record (module type, serial number, part number, bootloader version, firmware version,
        /// tune id).
        /// </summary>
        private static SimulatedDevice StartInterceptor(byte ModuleType, string SerialNumber, string FirmwareVersion, string TuneId)
        {
            SimulatedDevice lDevice = SimulatedDevice.Start(0x0860, SerialNumber);
            File.WriteAllBytes(lDevice.PathOf("params.bin"), new[] { ModuleType }.Concat(Encoding.ASCII.GetBytes(
                SerialNumber + "\0" + "41001\0" + "1.2\0" + FirmwareVersion + "\0" + TuneId + "\0")).ToArray());
            return lDevice;
        }

        /// <summary>
        /// A React module: info.bin adds the PCL version, auto-learn mode, raw personality type,
        /// data logging, LED setting, curve set type, part number and personality description.
        /// </summary>
        private static SimulatedDevice StartReact(string SerialNumber, ushort AppVersion, byte Personality)
        {
            byte[] lExtra = new byte[] { 0x01, 0x07, 1, Personality, 1, 0, 2 }.Concat(Encoding.ASCII.GetBytes("69001\0" + "Street\0")).ToArray();
            return SimulatedDevice.Start(0x0870, SerialNumber, 0x0102, AppVersion, lExtra, ChipType: "FT_DEVICE_X_SERIES");
        }

        private static byte[] ServiceFile(UpdateServiceFixture Service, string Name)
        {
            return File.ReadAllBytes(Path.Combine(Service.DataFolder, "files", Name));
        }

        #endregion

        #region Interceptor

        // "Read Device Info" with an Interceptor APP module: detection finds it among the FT232R
        // chips, GetInterceptorStatus reads its production record and shows it.
        [Fact]
        public void ReadDeviceInfo_OfAnInterceptor_ShowsItsProductionRecord()
        {
            JobRun lRun;

            using (SimulatedDevice lDevice = StartInterceptor(2, "400001", "2.3.0", "21.2"))
            {
                lRun = RunJob("btnReadDeviceInfo", "400001");
            }

            string lInfo = lRun.Dialog("Device & Status Information");
            Assert.Contains("400001", lInfo);
            Assert.Contains("41001", lInfo);
            Assert.Contains("2.3.0", lInfo);
            Assert.Contains("21.2", lInfo);
            Assert.Matches("Device Status: +APP\r\n", lInfo);
            Assert.Equal("Connected to Serial Number 400001", lRun.SerialText);
        }

        // "Update or Configure Device" with an Interceptor module: the service is asked, the
        // platform chosen, the application (less its bootloader area) and then the tune written
        // with their progress shown, the result and the session record sent. The APP module gets
        // the reprogram flag first and the APP files, the MAP module the MAP files; a module
        // moved to another platform gets that platform's files though it is current on its own.
        [Theory]
        [InlineData(2, "400001", "2.3.0", "21.2", -1, "interceptor-app-21.bin", "interceptor-tune-21.bin")]
        [InlineData(4, "400002", "2.3.0", "21.2", -1, "interceptor-map-app-21.bin", "interceptor-map-tune-21.bin")]
        [InlineData(2, "400001", "2.4.0", "21.3", 1, "interceptor-app-22.bin", "interceptor-tune-22.bin")]
        public void Update_OfAnInterceptorModule_WritesTheApplicationAndTuneOfItsPlatform(byte ModuleType, string SerialNumber,
            string FirmwareVersion, string TuneId, int PlatformIndex, string Application, string Tune)
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartInterceptor(ModuleType, SerialNumber, FirmwareVersion, TuneId))
            {
                JobRun lRun = RunJob("btnCheckForUpdates", SerialNumber, PlatformIndex);

                byte[] lApplication = ServiceFile(lService, Application).Skip(5376).ToArray();
                Assert.Contains("Vehicle Platform Selection: ", lRun.Dialogs);
                Assert.StartsWith((ModuleType == 4 ? "MAP" : "APP") + " module was successfully updated", lRun.Dialog("Interceptor Update Success"));
                Assert.Equal(lApplication, lDevice.ReadFile("program.bin"));
                Assert.Equal(ServiceFile(lService, Tune), lDevice.ReadFile("files/tune.bin"));
                Assert.Equal(ModuleType == 2, lDevice.Log.Contains("RX A0 C9 00 81 "));
                Assert.Contains("Writing " + lApplication.Length + ".0 of " + lApplication.Length + ".0 bytes", lRun.StatusLabels);
                Assert.Contains("INTERCEPTOR\t" + SerialNumber + "\tsuccess", lService.Record("update-results.txt"));
                Assert.Contains(Directory.GetFiles(Path.Combine(lService.RecordsFolder, "sessions")), f => Path.GetFileName(f).StartsWith(SerialNumber + "-"));
                Assert.Contains("Successfully updated Interceptor!", lRun.Status);
                Assert.Equal("Last Connected to Serial Number " + SerialNumber, lRun.SerialText);
            }
        }

        // The service's answer decides: a module current on its platform is told so, one whose
        // updates are disabled (bit 0x80 of ForcedUpdateValue) is told that; nothing is written
        // and the result goes to the service.
        [Theory]
        [InlineData("400001", "2.4.0", "21.3", "Interceptor Is Up To Date", "There are no updates available for this APP module", "success")]
        [InlineData("400003", "2.3.0", "21.2", "Interceptor Update Message", "Updates for this serial number are currently disabled", "failure")]
        public void Update_OfAnInterceptorModule_TheServiceHasNothingToWrite(string SerialNumber, string FirmwareVersion, string TuneId,
            string Caption, string Message, string Result)
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartInterceptor(2, SerialNumber, FirmwareVersion, TuneId))
            {
                JobRun lRun = RunJob("btnCheckForUpdates", SerialNumber);

                Assert.StartsWith(Message, lRun.Dialog(Caption));
                Assert.Null(lRun.Dialog("Interceptor Update Error"));
                Assert.False(File.Exists(lDevice.PathOf("program.bin")));
                Assert.DoesNotContain("RX A0 C9 05 82 ", lDevice.Log);
                Assert.Contains("INTERCEPTOR\t" + SerialNumber + "\t" + Result, lService.Record("update-results.txt"));
            }
        }

        #endregion

        #region React

        // "Read Device Info" with a React module: UpdateReactDevice connects and, in view mode,
        // shows the module's information (frmReactModuleInfo) without asking the service.
        [Fact]
        public void ReadDeviceInfo_OfAReactModule_ShowsItsInformation()
        {
            JobRun lRun;

            using (SimulatedDevice lDevice = StartReact("320001", 0x0200, 3))
            {
                lRun = RunJob("btnReadDeviceInfo", "320001");
            }

            string lInfo = lRun.Dialog("React Module Information");
            Assert.Contains("Serial Number = 320001", lInfo);
            Assert.Contains("Part Number = 69001", lInfo);
            Assert.Contains("Firmware Version = 512", lInfo);
            Assert.Contains("Personality Desc. = Street", lInfo);
            Assert.Equal("Last Connected to Serial Number 320001", lRun.SerialText);
        }

        // "Update or Configure Device" with a React module older than the service's application:
        // its EEPROM and parameters go to the service, the application and the tune are written,
        // the result reported.
        [Fact]
        public void Update_OfAReactModule_WritesApplicationAndTune()
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartReact("320001", 0x0200, 3))
            {
                JobRun lRun = RunJob("btnCheckForUpdates", "320001");

                Assert.StartsWith("REACT module was successfully updated", lRun.Dialog("REACT Update Success"));
                byte[] lApplication = ServiceFile(lService, "react-app-515.bin");
                Assert.Equal(lApplication, lDevice.ReadFile("program.bin").Take(lApplication.Length).ToArray());
                Assert.Equal(ServiceFile(lService, "react-tune-4.bin"), lDevice.ReadFile("files/curves.bin"));
                Assert.Contains("Writing 6KB of 6KB", lRun.StatusLabels);
                Assert.Contains("REACT\t320001\tsuccess", lService.Record("update-results.txt"));
                Assert.Contains(Directory.GetFiles(Path.Combine(lService.RecordsFolder, "sessions")), f => Path.GetFileName(f).StartsWith("320001-"));
                Assert.Contains("Successfully updated REACT!", lRun.Status);
            }
        }

        // As for the Interceptor: a React module with the service's application and tune is told
        // it is up to date, one whose updates are disabled is told that; nothing is written.
        [Theory]
        [InlineData("320001", 0x0203, 4, "REACT Is Up To Date", "There are no updates available for this REACT Module", "success")]
        [InlineData("320002", 0x0200, 3, "REACT Update Message", "Updates for this serial number are currently disabled", "failure")]
        public void Update_OfAReactModule_TheServiceHasNothingToWrite(string SerialNumber, ushort AppVersion, byte Personality,
            string Caption, string Message, string Result)
        {
            using (UpdateServiceFixture lService = new UpdateServiceFixture())
            using (SimulatedDevice lDevice = StartReact(SerialNumber, AppVersion, Personality))
            {
                JobRun lRun = RunJob("btnCheckForUpdates", SerialNumber);

                Assert.StartsWith(Message, lRun.Dialog(Caption));
                Assert.Null(lRun.Dialog("REACT Update Error"));
                Assert.False(File.Exists(lDevice.PathOf("program.bin")));
                Assert.False(File.Exists(lDevice.PathOf("files/curves.bin")));
                Assert.Contains("REACT\t" + SerialNumber + "\t" + Result, lService.Record("update-results.txt"));
            }
        }

        #endregion
    }
}
