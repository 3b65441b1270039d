/*
 * Finds devices attached through USB serial ports by opening each listed port and trying a
 * product-specific handshake, keeping the ports that answer. GetConnectedHyperPacDevices probes
 * every port with HyperPacComm and returns UsbDeviceInfo records. GetConnectedDevices probes with
 * IscComm or AnalogSpeedometerDeviceComm, chosen by the product filter given to the constructor,
 * and returns ConnectedUsbDevice entries. It also raises UsbDeviceConnected with the same list.
 * When polling is on, a 500 ms System.Timers.Timer calls GetConnectedDevices over and over and
 * pauses itself while each scan runs. The DoApplicationEvents hook lets the caller run its own
 * work between the slow port probes.
 */
using System;
using System.Collections;


namespace UsbSerialLib
{
    /// <summary>
    /// One discovered device. The defaults (-1, empty strings, Unknown) mark fields a discovery
    /// path did not fill, while GetConnectedHyperPacDevices sets the Ftdi numbers to 0 and IsTi to
    /// true.
    /// </summary>
    public class UsbDeviceInfo
    {
        public ProductTypes PrirovikDeviceType = ProductTypes.Unknown;
        public string FtdiSerialNumber = "";
        public int FtdiLocation = -1;
        public int FtdiIndex = -1;
        public uint FtdiDeviceId = 0;
        public string DeviceSerialNumber = "";
        public string DevicePartNumber = "";
        public string ComportName = "";
        public bool IsFtdi = false;
        public bool IsTi = false;
        public int PID = 0;
    }


    public class DeviceDiscovery
    {
        /// <summary>
        /// Raised after each scan that matches the filter, even when no port answered, in which
        /// case the array is empty. Scans started by the polling timer raise it on a thread-pool
        /// thread.
        /// </summary>
        public event UsbDeviceConnectedEventHandler UsbDeviceConnected;

        /// <summary>
        /// Invoked only from GetConnectedHyperPacDevices, between port probes.
        /// </summary>
        public event DoApplicationEventsHandler DoApplicationEvents;

        /// <summary>
        /// Picks which branch of GetConnectedDevices runs. The parameterless constructor leaves
        /// this NotSet, so GetConnectedDevices then returns an empty array and raises no event.
        /// </summary>
        private ProductTypes mProductType = ProductTypes.NotSet;

        private bool mPollForConnectedDevices = false;

        private System.Timers.Timer mPortListTimer = new System.Timers.Timer();

        public DeviceDiscovery(bool pollForConnectedDevices, ProductTypes productTypeFilter)
        {
            mPollForConnectedDevices = pollForConnectedDevices;
            mProductType = productTypeFilter;

            if (mPollForConnectedDevices)
            {
                // Polling starts inside the constructor, so the first scan can finish before a
                // caller has attached UsbDeviceConnected.
                StartPortPolling();
            }

        }

        public DeviceDiscovery() 
        {

        }

        /// <summary>
        /// Each call adds one more Elapsed subscription, and StopPortPolling removes one.
        /// </summary>
        public void StartPortPolling( )
        {
            mPortListTimer.Interval = 500;
            mPortListTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.MPortListTimer_Elapsed);
            mPortListTimer.Enabled = true;
            mPortListTimer.Start();
        }


        /// <summary>
        /// Opens every listed port in turn, so the cost grows with the number of ports and includes
        /// each handshake's fixed sleeps.
        /// </summary>
        public UsbDeviceInfo[] GetConnectedHyperPacDevices()
        {
            UsbDeviceInfo[] devArr = new UsbDeviceInfo[0];
            ArrayList devList = new ArrayList();
            ArrayList comportList = new ArrayList();

            try
            {
                string[] portList;

                UsbSerialPorts usbPorts = new UsbSerialPorts(false);

                portList = usbPorts.ListPorts();

                for (int i = 0; i < portList.Length; i++)
                {
                    comportList.Add(portList[i]);
                }

                HandleDoApplicationEvents();

                // The port names were copied into comportList above. With no ports, the loop is
                // skipped and the empty array is returned.
                if (comportList.Count > 0)
                {
                    for (int i = 0; i < comportList.Count; i++)
                    {
                        HandleDoApplicationEvents();
                        // A fresh HyperPacComm is built for each port, and ConnectToHpac opens
                        // that port and runs the full handshake.
                        HyperPacComm hpacComm = new HyperPacComm((string)comportList[i]);

                        HyperPacComm.ConnectToHpacReturnCodes connectReturn = HyperPacComm.ConnectToHpacReturnCodes.NotSet;

                        connectReturn = hpacComm.ConnectToHpac();

                        if (connectReturn == HyperPacComm.ConnectToHpacReturnCodes.Connected)
                        {
                            UsbDeviceInfo dev = new UsbDeviceInfo();
                            dev.FtdiDeviceId = 0;
                            dev.FtdiIndex = 0;
                            dev.FtdiLocation = 0;
                            dev.FtdiSerialNumber = "";
                            dev.ComportName = (string)comportList[i];
                            dev.IsFtdi = false;
                            dev.IsTi = true;
                            dev.DevicePartNumber = "";
                            dev.DeviceSerialNumber = "";
                            dev.PrirovikDeviceType = ProductTypes.HyperPAC;
                            devList.Add(dev);
                        }

                        // Runs whether or not the handshake succeeded, so each port is released
                        // before the next one is probed.
                        hpacComm.DisconnectFromDevice();
                        hpacComm = null;
                        System.GC.Collect();

                    } // for loop
                }// if comportList.Count, valid port in list

                HandleDoApplicationEvents();

                // Converts the untyped ArrayList into the typed result. For example, if COM3 and
                // COM7 answered, the result has two entries in port-list order.
                if (devList.Count > 0)
                {
                    devArr = new UsbDeviceInfo[devList.Count];

                    for (int i = 0; i < devList.Count; i++)
                    {
                        devArr[i] = new UsbDeviceInfo();
                        devArr[i] = ((UsbDeviceInfo)devList[i]);
                    }
                }
                else
                {
                    devArr = new UsbDeviceInfo[0];
                }

                return devArr;
            }
            catch (ObjectDisposedException)
            {
                // Any exception, even from a single probe, discards the devices found so far and
                // returns an empty array.
                return new UsbDeviceInfo[0];
            }

            catch (Exception)
            {
                return new UsbDeviceInfo[0];
            }

        }


        private void HandleDoApplicationEvents()
        {
            if (DoApplicationEvents != null)
            {
                DoApplicationEvents();
            }
        }


        private void MPortListTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            try
            {

                // Stopping first keeps another tick from starting a second scan while this one
                // runs, since one scan can take longer than the 500 ms interval.
                this.mPortListTimer.Enabled = false;
                this.mPortListTimer.Stop();

                this.GetConnectedDevices();

            }
            catch (Exception)
            {

            }
            finally
            {
                // In finally, so polling resumes even when the scan throws.
                this.mPortListTimer.Enabled = true;
                this.mPortListTimer.Start();
            }

        }

        public void StopPortPolling()
        {

            // Removing a newly built delegate works because delegates compare equal by target and
            // method. This removes exactly one subscription.
            this.mPortListTimer.Elapsed -= new System.Timers.ElapsedEventHandler(this.MPortListTimer_Elapsed);
            this.mPortListTimer.Enabled = false;
            this.mPortListTimer.Stop();
        }


        public ConnectedUsbDevice[] GetConnectedDevices()
        {

            string[] serialPortNames = new string[0];

            int connectedDeviceCount = 0;

            try
            {
                UsbSerialPorts usbPorts = new UsbSerialPorts(false);

                // Uses the CurrentPortList property, whereas GetConnectedHyperPacDevices calls
                // ListPorts.
                serialPortNames = usbPorts.CurrentPortList;


                ConnectedUsbDevice[] connectedDeviceList = new ConnectedUsbDevice[0];



                // Accepts any product type IscComm reports. Filters that match neither branch fall
                // through and return the empty array without raising the event.
                if (mProductType == ProductTypes.InlineSpeedometerCalibratorAll)
                {

                    connectedDeviceCount = 0;
                    // Sized for the worst case of one device per port; only the first
                    // connectedDeviceCount slots are filled and copied out.
                    ConnectedUsbDevice[] devList = new ConnectedUsbDevice[serialPortNames.Length];



                    for (int i = 0; i < serialPortNames.Length; i++)
                    {
                        try
                        {
                            // Each port has its own try, so a port that throws is skipped and the
                            // scan goes on.
                            IscComm iscComm = new IscComm(serialPortNames[i]);

                            if (iscComm.ConnectToModule() == IscComm.ConnectToModuleReturnCodes.Connected)
                            {
                                devList[connectedDeviceCount] = new ConnectedUsbDevice(iscComm.ConnectedProductType, serialPortNames[i]);
                                connectedDeviceCount++;
                            }

                            iscComm.DisconnectFromDevice();
                        }

                        catch (Exception)
                        {
                        }

                    }

                    // Example: with ports COM3, COM4 and COM5 where only COM4 and COM5 answer,
                    // devList holds two entries and one null, and the first two are copied out.
                    if (connectedDeviceCount > 0)
                    {
                        connectedDeviceList = new ConnectedUsbDevice[connectedDeviceCount];
                        Array.Copy(devList, 0, connectedDeviceList, 0, connectedDeviceCount);
                    }

                    if (UsbDeviceConnected != null)
                    {
                        UsbDeviceConnected(new UsbDeviceConnectedEventArgs(connectedDeviceList));
                    }


                }


                if (mProductType == ProductTypes.AnalogSpeedometerDevice1)
                {

                    connectedDeviceCount = 0;
                    ConnectedUsbDevice[] devList = new ConnectedUsbDevice[serialPortNames.Length];



                    for (int i = 0; i < serialPortNames.Length; i++)
                    {
                        try
                        {
                            AnalogSpeedometerDeviceComm spdmComm = new AnalogSpeedometerDeviceComm(serialPortNames[i]);

                            // Unlike the branch above, a connected module is kept only if it
                            // reports exactly AnalogSpeedometerDevice1.
                            if (spdmComm.QuickConnectToModule(true) == AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.Connected)
                            {
                                if (spdmComm.ConnectedProductType == ProductTypes.AnalogSpeedometerDevice1)
                                {
                                    devList[connectedDeviceCount] = new ConnectedUsbDevice(spdmComm.ConnectedProductType, serialPortNames[i]);
                                    connectedDeviceCount++;
                                }
                            }

                            spdmComm.DisconnectFromDevice();
                        }

                        catch (Exception)
                        {
                        }

                    }

                    if (connectedDeviceCount > 0)
                    {
                        connectedDeviceList = new ConnectedUsbDevice[connectedDeviceCount];
                        Array.Copy(devList, 0, connectedDeviceList, 0, connectedDeviceCount);
                    }

                    if (UsbDeviceConnected != null)
                    {
                        UsbDeviceConnected(new UsbDeviceConnectedEventArgs(connectedDeviceList));
                    }


                }

                return connectedDeviceList;


            }

            catch (Exception)

            {
                // A failure outside the per-port tries, such as reading the port list, returns an
                // empty array and raises no event.
                return new ConnectedUsbDevice[0];
            }
        }




    }
}
