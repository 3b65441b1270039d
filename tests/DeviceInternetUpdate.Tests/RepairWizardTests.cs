using System;
using System.IO;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2;
using Xunit;
using static DeviceInternetUpdate.Tests.FormsTests;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The USB tuner device detection repair wizard (frmUsb_Dcrw_Parent) over simulated devices:
    /// what it lists, and its reset of the FTDI devices.
    /// </summary>
    [Collection(SimulatedDevice.Collection)]
    public class RepairWizardTests
    {
        private const ushort Pp4HardwareId = 0x0410;

        /// <summary>
        /// Shows the wizard, runs Steps on it once it is on screen, and gives its status text.
        /// </summary>
        private static string StatusAfter(Action<frmUsb_Dcrw_Parent> Steps)
        {
            using (frmUsb_Dcrw_Parent lWizard = new frmUsb_Dcrw_Parent())
            {
                string lStatus = null;
                ShowAndDo(lWizard, () =>
                {
                    Steps(lWizard);
                    lStatus = Find<TextBox>(lWizard, "txtStatus").Text;
                    Find<Button>(lWizard, "btnClose").PerformClick();
                });
                return lStatus;
            }
        }

        [Fact]
        public void ListDevicesShowsTheFtdiDevicesAndSerialPortsPluggedIn()
        {
            SimulatedDevice lFtdi = null;
            SimulatedDevice lSerial = null;
            try
            {
                string lBefore = null;
                string lAfter = StatusAfter(w =>
                {
                    lBefore = Find<TextBox>(w, "txtStatus").Text;
                    lFtdi = SimulatedDevice.Start(Pp4HardwareId, "PP000001", ComPort: "COM8");
                    // Mono lists serial ports from /dev.
                    lSerial = SimulatedDevice.Start(Pp4HardwareId, "PP000002", Ftdi: false, Link: "/dev/ttyUSB47");
                    Find<Button>(w, "btnListDevices").PerformClick();
                });

                Assert.Contains("FTDI USB devices:\r\n    none found", lBefore);
                Assert.Contains(lFtdi.FtdiSerialNumber + "  " + FTD2XX_Net.SharpFTD2XX.FT_Device.FT_DEVICE_232R + "  COM8", lAfter);
                Assert.Contains("/dev/ttyUSB47", lAfter.Substring(lAfter.IndexOf("Serial ports:")));
            }
            finally
            {
                if (lFtdi != null)
                {
                    lFtdi.Dispose();
                }
                if (lSerial != null)
                {
                    lSerial.Dispose();
                }
            }
        }

        /// <summary>
        /// Step 2 resets each listed FTDI device it can open and lists them again; one whose port
        /// has gone is reported and does not stop the rest.
        /// </summary>
        [Theory]
        [InlineData(true, "Reset ")]
        [InlineData(false, "Could not reset ")]
        public void ResetResetsEachFtdiDeviceAndListsThemAgain(bool PortPresent, string Expected)
        {
            using (SimulatedDevice lDevice = SimulatedDevice.Start(Pp4HardwareId, "PP000003"))
            using (SimulatedDevice lOther = SimulatedDevice.Start(Pp4HardwareId, "PP000004"))
            {
                if (!PortPresent)
                {
                    File.Delete(lDevice.Link);
                }

                string lStatus = StatusAfter(w =>
                {
                    Find<Button>(w, "btnNext").PerformClick();
                    Find<Button>(w, "btnResetFtdi").PerformClick();
                });

                Assert.Contains(Expected + lDevice.FtdiSerialNumber + "\r\n", lStatus);
                Assert.Contains("Reset " + lOther.FtdiSerialNumber + "\r\n", lStatus);
                Assert.Contains("FTDI USB devices:\r\n    " + lDevice.FtdiSerialNumber, lStatus);
            }
        }
    }
}
