/*
 * Tests whether a device answers on the given FTDI serial port by opening the port and a
 * PCCommLink over it, and keeps a working link in a field with read and write progress handlers
 * attached.
 */
using DeviceInternetUpdate_Net.Util;
using IxnoRix;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using System.Windows.Forms;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        private FTDISerial ftdilink;
        private PCCommLink lME20Link;
        private bool lSpectrumDeviceDetected;

        private bool lME20TestForConnectedDevice(string FtdiSerialNumber)  // is ME20 here
        {
            bool found = false;
            // Cleared first, so a failed test leaves no earlier link in place.
            lME20Link = null;


            ftdilink = new FTDISerial();
            if (ftdilink.OpenPort (FtdiSerialNumber))
            {
                PCCommLink link = new PCCommLink(ftdilink, false );
                if (lSpectrumDeviceDetected)
                {
                    // Reset only when the Spectrum flag is set, and the two-second sleep gives the
                    // device time before the link is opened.
                    link.ResetDevice (true );
                    Thread.Sleep (2000);
                }

                if (link.OpenLink(true))
                {
                    lME20Link = link;
                    lME20Link.DeviceLinkReadProgressEvent += new DeviceLinkProgressCallback(lME20ReadStatusHandler);
                    lME20Link.DeviceLinkWriteProgressEvent += new DeviceLinkProgressCallback(lME20WriteStatusHandler);

                    found = true;
                }
                else
                {
                    // On failure both link and port are closed.
                    link.CloseLinkQuiet();
                    ftdilink.ClosePort();
                }
            }

            return found;
        }

    }

}
