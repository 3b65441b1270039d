/*
 * Polls the FTDI USB driver for attached devices and records what kind was found, which callers
 * read through ConnectedDeviceType. That value starts as Unknown and changes only when a scan
 * flags a device. Detection retries briefly because devices may not be listed yet, and it returns
 * how many devices it saw.
 */
using System.Threading;
using System.Windows.Forms;

using ReactDataManager;

using FTD2XX_Net;

namespace DeviceInternetUpdate_Net2
{
    public class HtDeviceDetection
    {
        //===================================
        // properties
        //===================================

        public HtDeviceTypes ConnectedDeviceType
        {
            // Returns the value set by the last scan that flagged a device; a later scan that
            // flags nothing leaves it unchanged.
            get
            {
                return mConnectedDeviceType;
            }
        }

        //===================================
        // public methods
        //===================================

        public void GetConnectedDevice()
        {
        }

        //===================================
        // private methods
        //===================================

        private int DetectHtUsbDevices()
        {
            FTD2XX_Net.SharpFTD2XX HtUsbMonitor = new FTD2XX_Net.SharpFTD2XX();

            // A failed list load and an empty list each count as one attempt, so it tries at most
            // four times, pausing 100 ms each time (about 400 ms), before returning zero.
            int ProcessAttempts = 0;
            int DeviceCount = 0;

            try
            {
                // wait for the USB devices to list
                while ((ProcessAttempts < 4) && (DeviceCount == 0))
                {
                    // list the devices currently visible
                    if (!HtUsbMonitor.LoadDeviceList(FTD2XX_Net.SharpFTD2XX.FT_Device.FT_DEVICE_LIST_ALL))
                    {
                        // retry loading the device list
                        if (ProcessAttempts < 4)
                        {
                            ProcessAttempts++;
                            Thread.Sleep(100);
                        }
                    }
                    else
                    {
                        DeviceCount = HtUsbMonitor.FtdiDevices.Length;
                        if (DeviceCount == 0)
                        {
                            ProcessAttempts++;
                            Thread.Sleep(100);
                        }
                    }
                }

                // check the devices visible
                if (DeviceCount > 0)
                {
                    // Every listed device is checked; 232R entries are skipped, and each
                    // unknown-type entry sets the same ME20 flag again.
                    for (int DeviceIndex = 0; DeviceIndex < HtUsbMonitor.FtdiDevices.Length; DeviceIndex++)
                    {
                        // omit 232R devices
                        if (HtUsbMonitor.FtdiDevices[DeviceIndex].DeviceType == FTD2XX_Net.SharpFTD2XX.FT_Device.FT_DEVICE_232R)
                        {
                        }
                        // flag the ME20 devices
                        else if (HtUsbMonitor.FtdiDevices[DeviceIndex].DeviceType == FTD2XX_Net.SharpFTD2XX.FT_Device.FT_DEVICE_UNKNOWN)
                        {
                            mConnectedDeviceType = HtDeviceTypes.ME20;
                        }
                    }
                }
                // The count includes 232R devices, so a nonzero result does not mean an ME20 was
                // flagged.
                return DeviceCount;
            }
            catch
            {
                // Any exception from the driver wrapper is reported the same as finding no
                // devices.
                return 0;
            }
        }

        //===================================
        // private data
        //===================================

        private HtDeviceTypes mConnectedDeviceType = HtDeviceTypes.Unknown;
    }
}
