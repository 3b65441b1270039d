/*
 * Finds attached tuning devices by probing hardware, and returns one ConnectedDeviceInfo for each
 * device that answers. Four scans list the USB serial ports through UsbSerialPorts and try a
 * single device protocol on every port. One scan walks FTDI X-series devices looking only for A1
 * or Spectrum units. GetConnectedDevices combines the approaches: it probes FTDI 232R devices,
 * then X-series devices, then the serial ports not already taken by an FTDI hit. Every scan clears
 * the shared mUserCanceled flag, which is set from DoEventsWithReturn's return value; a set flag
 * makes the scan return an empty array, and any exception does the same.
 */
using System;
using System.Collections;
using System.Threading;

using FTD2XX_Net;


using FtdiCommunitcationsLib.DataClasses;
using FtdiCommunitcationsLib.Enums;

using ReactSharedObjects;

using UsbSerialLib;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// This class provides  methods used to detect connected tuning devices.
    /// </summary>
    public class DeviceDetectFtdiComm
    {
        #region DoEvents Event Support

        /// <summary>
        /// This event is done periodically during operations.
        /// </summary>
        /// <remarks>Used to prevent application freeze.</remarks>
        public event DoApplicationEventsWithMessageAndReturnHandler DoEventsWithReturn;

        /// <summary>
        /// This event is done periodically during operations.
        /// </summary>
        /// <remarks>Used to prevent application freeze.</remarks>
        public event DoApplicationEventsHandler DoEvents;

        #endregion

        #region Private Storage

        /// <summary>
        /// Used to indicate the user has canceled the operation.
        /// </summary>
        private bool mUserCanceled = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DeviceDetectFtdiComm()
        {
            // End of method
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a list of connected TPMS repeater devices.
        /// </summary>
        /// <returns>ConnectedDeviceInfo</returns>
        public ConnectedDeviceInfo[] GetConnectedTpmsRepeaterDevices()
        {
            // Clear any cancel left from an earlier scan

            mUserCanceled = false;

            // Set default return values

            ConnectedDeviceInfo[] _ConnectedDevices = new ConnectedDeviceInfo[0];

            // Create container to hold returned
            // devices

            ArrayList _ConnectedDeviceList = new ArrayList();

            // Create list to contain discovered device information

            UsbSerialPorts _UsbSerialPorts;

            // Holds the port names as objects so the probe loop can index a list; each entry is
            // cast back to string to build the probe object and to fill ComportName.
            ArrayList _PortList = new ArrayList();

            // Filled by ListPorts; an empty array skips the probe loop and leads to the empty
            // result.
            string[] _Ports;

            // Any exception from listing, probing or disconnecting ends the scan in the catches
            // below, which return an empty array and drop any devices found so far.
            try
            {
                // Get list of all available serial usb ports on the
                // device

                _UsbSerialPorts =
                    new UsbSerialPorts(false);

                // No filtering by device type happens here, so every listed port gets a repeater
                // connection attempt.
                _Ports = _UsbSerialPorts.ListPorts();

                for (int _EntryIndex = 0; _EntryIndex < _Ports.Length; _EntryIndex++)
                {
                    _PortList.Add(_Ports[_EntryIndex]);
                }

                // Do events

                if (DoEvents != null)
                {

                    // Raised once before probing so the host application can process its messages;
                    // it carries no text and returns nothing.
                    DoEvents();
                }

                // With no ports the loop is skipped and the method falls through to the
                // empty-array result.
                if (_PortList.Count > 0)
                {
                    for (int _EntryIndex = 0; _EntryIndex < _PortList.Count; _EntryIndex++)
                    {
                        // Test for user cancel

                        if (DoEventsWithReturn != null)
                        {
                            // After a handler has returned true, the flag stays set and the
                            // handler is not asked again. The loop itself keeps going, so the
                            // remaining ports are still probed, and the cancel only takes effect
                            // when the result is built.
                            if (!mUserCanceled)
                            {
                                // The empty message only asks the handler to pump events and
                                // report whether the user canceled.
                                mUserCanceled =
                                    DoEventsWithReturn("");
                            }
                        }

                        // Do events

                        if (DoEvents != null)
                        {

                            DoEvents();
                        }

                        //
                        // Try to connect to this device
                        //

                        TpmsRptrComm _Rptr =
                            new TpmsRptrComm((string)_PortList[_EntryIndex]);

                        // ConnectToTpmsRptr opens the port and talks to the device; only a true
                        // result adds an entry, so ports with other hardware or nothing attached
                        // are passed over.
                        if
                            (_Rptr.ConnectToTpmsRptr())
                        {
                            // A new record is made for each hit, so list entries never share an
                            // object.
                            ConnectedDeviceInfo _ConnectedDeviceInfo =
                                new ConnectedDeviceInfo();

                            // Set the classes default values

                            _ConnectedDeviceInfo.FtdiDeviceId = 0;
                            // The FTDI index, id and location stay zero and the FTDI serial number
                            // stays empty, because this device was reached through a plain serial
                            // port and not through the FTDI driver list.
                            _ConnectedDeviceInfo.FtdiIndex = 0;
                            _ConnectedDeviceInfo.FtdiLocation = 0;
                            _ConnectedDeviceInfo.FtdiSerialNumber = "";
                            _ConnectedDeviceInfo.ComportName =
                                (string)_PortList[_EntryIndex];
                            // IsFtdi false and IsTi true tell callers to reach this unit by
                            // ComportName rather than by an FTDI serial number.
                            _ConnectedDeviceInfo.IsFtdi = false;
                            _ConnectedDeviceInfo.IsTi = true;
                            // Part and serial numbers come from the ConnectedDeviceInfo that the
                            // repeater object filled during the successful connect.
                            _ConnectedDeviceInfo.DevicePartNumber =
                                _Rptr.ConnectedDeviceInfo.PartNumber;
                            _ConnectedDeviceInfo.DeviceSerialNumber =
                                _Rptr.ConnectedDeviceInfo.SerialNumberStr;
                            // The type is fixed to TpmsRepeater because only the repeater protocol
                            // was tried on this port.
                            _ConnectedDeviceInfo.PrirovikDeviceType =
                                Enums.PrirovikDeviceTypes.TpmsRepeater;

                            // Store

                            _ConnectedDeviceList.Add(_ConnectedDeviceInfo);
                        }

                        // Done

                        _Rptr.DisconnectFromDevice(true);

                        // The disconnect above runs whether or not the connect succeeded, so the
                        // port is released before the next port is tried.
                        _Rptr = null;

                        // Dropping the reference and forcing a collection lets the probe object be
                        // reclaimed before the next one opens a port.
                        GC.Collect();
                    }
                }

                // Do events

                if (DoEvents != null)
                {

                    // One more DoEvents after the last probe lets the host update before the
                    // result is assembled.
                    DoEvents();
                }

                // A cancel seen at any point in the scan discards every hit. For example, with
                // three ports, a repeater found on the first and a cancel while the second is
                // probed, the returned array has length 0.
                if (_ConnectedDeviceList.Count > 0 && !mUserCanceled)
                {
                    // Convert the list into array

                    _ConnectedDevices =
                        new ConnectedDeviceInfo[_ConnectedDeviceList.Count];

                    for (int _EntryIndex = 0; _EntryIndex < _ConnectedDeviceList.Count; ++_EntryIndex)
                    {
                        // The object created here is replaced on the next line, so each array slot
                        // ends up pointing at the same ConnectedDeviceInfo that was stored in the
                        // list.
                        _ConnectedDevices[_EntryIndex] = new ConnectedDeviceInfo();

                        _ConnectedDevices[_EntryIndex] =
                            (ConnectedDeviceInfo)_ConnectedDeviceList[_EntryIndex];
                    }
                }
                else
                {
                    // Covers both cases: no hits, or a cancel.
                    _ConnectedDevices = new ConnectedDeviceInfo[0];
                }

                // Done

                return _ConnectedDevices;
            }
            catch (ObjectDisposedException _ODE)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }
            catch (Exception _EX)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }

        }

        /// <summary>
        /// Returns a list of connected Power Stay devices.
        /// </summary>
        /// <returns>ConnectedDeviceInfo</returns>
        public ConnectedDeviceInfo[] GetConnectedPowerStayV1Devices()
        {
            // Clear any cancel left from an earlier scan

            mUserCanceled = false;

            // Set default return values

            ConnectedDeviceInfo[] _ConnectedDevices = new ConnectedDeviceInfo[0];

            // Create container to hold returned
            // devices

            ArrayList _ConnectedDeviceList = new ArrayList();

            // Create list to contain discovered device information

            UsbSerialPorts _UsbSerialPorts;

            // Port names are copied into this list so the probe loop can index them the same way
            // the repeater scan does.
            ArrayList _PortList = new ArrayList();

            string[] _Ports;

            // Same error policy as the repeater scan: any exception returns an empty array, and
            // the hits gathered so far are lost.
            try
            {
                // Get list of all available serial usb ports on the
                // device

                _UsbSerialPorts =
                    new UsbSerialPorts(false);

                // Every listed port is a candidate; the PowerStay protocol is tried on each one in
                // turn.
                _Ports = _UsbSerialPorts.ListPorts();

                for (int _EntryIndex = 0; _EntryIndex < _Ports.Length; _EntryIndex++)
                {
                    _PortList.Add(_Ports[_EntryIndex]);
                }

                // Do events

                if (DoEvents != null)
                {

                    // A single pump before probing starts.
                    DoEvents();
                }

                if (_PortList.Count > 0)
                {
                    for (int _EntryIndex = 0; _EntryIndex < _PortList.Count; _EntryIndex++)
                    {
                        // Test for user cancel

                        if (DoEventsWithReturn != null)
                        {
                            // The cancel flag is polled only until it first turns true; later
                            // ports are still probed, and their results are discarded at the end.
                            if (!mUserCanceled)
                            {
                                mUserCanceled =
                                    DoEventsWithReturn("");
                            }
                        }

                        // Do events

                        if (DoEvents != null)
                        {

                            DoEvents();
                        }

                        //
                        // Try to connect to this device
                        //

                        PowerStayComm _Device =
                            new PowerStayComm((string)_PortList[_EntryIndex]);

                        // ConnectToPowerStay decides whether this port is a hit; a false result
                        // adds nothing for this port.
                        if
                            (_Device.ConnectToPowerStay())
                        {
                            ConnectedDeviceInfo _ConnectedDeviceInfo =
                                new ConnectedDeviceInfo();

                            // Set the classes default values

                            _ConnectedDeviceInfo.FtdiDeviceId = 0;
                            // No FTDI identity is recorded for serial-port hits, so the FTDI
                            // fields keep their zero and empty values.
                            _ConnectedDeviceInfo.FtdiIndex = 0;
                            _ConnectedDeviceInfo.FtdiLocation = 0;
                            _ConnectedDeviceInfo.FtdiSerialNumber = "";
                            _ConnectedDeviceInfo.ComportName =
                                (string)_PortList[_EntryIndex];
                            // These flags mark the record as a serial-port device addressed by
                            // ComportName.
                            _ConnectedDeviceInfo.IsFtdi = false;
                            _ConnectedDeviceInfo.IsTi = true;
                            // Identity strings are read from the PowerStay object's
                            // ConnectedDeviceInfo, which the successful connect has populated.
                            _ConnectedDeviceInfo.DevicePartNumber =
                                _Device.ConnectedDeviceInfo.PartNumber;
                            _ConnectedDeviceInfo.DeviceSerialNumber =
                                _Device.ConnectedDeviceInfo.SerialNumberStr;
                            // Every hit from this scan is recorded as PowerStayV1.
                            _ConnectedDeviceInfo.PrirovikDeviceType =
                                Enums.PrirovikDeviceTypes.PowerStayV1;

                            // Store

                            _ConnectedDeviceList.Add(_ConnectedDeviceInfo);
                        }

                        // Done

                        _Device.DisconnectFromDevice(true);

                        // DisconnectFromDevice(true) runs for hits and misses alike; the object is
                        // then dropped so its port is not held while the next port is opened.
                        _Device = null;

                        // The forced collection after each port matches the other scans in this
                        // class.
                        GC.Collect();
                    }
                }

                // Do events

                if (DoEvents != null)
                {

                    DoEvents();
                }

                // As in the other scans, a cancel empties the result however many PowerStay units
                // answered.
                if (_ConnectedDeviceList.Count > 0 && !mUserCanceled)
                {
                    // Convert the list into array

                    _ConnectedDevices =
                        new ConnectedDeviceInfo[_ConnectedDeviceList.Count];

                    for (int _EntryIndex = 0; _EntryIndex < _ConnectedDeviceList.Count; ++_EntryIndex)
                    {
                        // This placeholder is overwritten at once by the list element.
                        _ConnectedDevices[_EntryIndex] = new ConnectedDeviceInfo();

                        _ConnectedDevices[_EntryIndex] =
                            (ConnectedDeviceInfo)_ConnectedDeviceList[_EntryIndex];
                    }
                }
                else
                {
                    // Reached when nothing answered or the user canceled.
                    _ConnectedDevices = new ConnectedDeviceInfo[0];
                }

                // Done

                return _ConnectedDevices;
            }
            catch (ObjectDisposedException _ODE)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }
            catch (Exception _EX)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }

        }

        /// <summary>
        /// Returns a list of connected Analog Speedometer Device
        /// devices.
        /// </summary>
        /// <returns>ConnectedDeviceInfo</returns>
        public ConnectedDeviceInfo[] GetConnectedAnalogSpeedoDevices()
        {
            // Clear any cancel left from an earlier scan

            mUserCanceled = false;

            // Set default return values

            ConnectedDeviceInfo[] _ConnectedDevices = new ConnectedDeviceInfo[0];

            // Create container to hold returned analog device
            // devices

            ArrayList _ConnectedDeviceList = new ArrayList();

            // Create list to contain discovered device information

            UsbSerialPorts _UsbSerialPorts;

            // Same port-list pattern as the repeater and PowerStay scans.
            ArrayList _PortList = new ArrayList();

            string[] _Ports;

            // Exceptions end the scan with an empty array and no message to the handler.
            try
            {
                // Get list of all available serial usb ports on the
                // device

                _UsbSerialPorts =
                    new UsbSerialPorts(false);

                // Every port returned by ListPorts is offered to the analog speedometer protocol.
                _Ports = _UsbSerialPorts.ListPorts();

                for (int _EntryIndex = 0; _EntryIndex < _Ports.Length; _EntryIndex++)
                {
                    _PortList.Add(_Ports[_EntryIndex]);
                }

                // Do events

                if (DoEvents != null)
                {

                    DoEvents();
                }

                // No ports means no probes and an empty result.
                if (_PortList.Count > 0)
                {
                    for (int _EntryIndex = 0; _EntryIndex < _PortList.Count; _EntryIndex++)
                    {
                        // Test for user cancel

                        if (DoEventsWithReturn != null)
                        {
                            // The handler is polled for cancel only until it first returns true;
                            // the loop does not break on it.
                            if (!mUserCanceled)
                            {
                                mUserCanceled =
                                    DoEventsWithReturn("");
                            }
                        }

                        // Do events

                        if (DoEvents != null)
                        {

                            DoEvents();
                        }

                        //
                        // Try to connect to this device
                        //

                        AnalogSpeedometerDeviceComm _Device =
                            new AnalogSpeedometerDeviceComm((string)_PortList[_EntryIndex]);

                        // The variable starts at the enum's default value and is replaced by
                        // ConnectToModule's result two lines down.
                        AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes _ReturnCode =
                            new AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes();

                        // Set for bootloader support

                        _ReturnCode = _Device.ConnectToModule(true);

                        // Only ConnectToModuleOk counts as a hit; any other return code, whatever
                        // its cause, leaves this port out of the result.
                        if (_ReturnCode ==
                            AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.ConnectToModuleOk)
                        {
                            ConnectedDeviceInfo _ConnectedDeviceInfo =
                                new ConnectedDeviceInfo();

                            // Add basic comport info

                            _ConnectedDeviceInfo.FtdiDeviceId = 0;
                            // No FTDI identity is known for this path, so the FTDI fields are
                            // zeroed.
                            _ConnectedDeviceInfo.FtdiIndex = 0;
                            _ConnectedDeviceInfo.FtdiLocation = 0;
                            _ConnectedDeviceInfo.FtdiSerialNumber = "";
                            _ConnectedDeviceInfo.ComportName =
                                (string)_PortList[_EntryIndex];
                            // IsFtdi false and IsTi true mark the record as a serial-port device.
                            _ConnectedDeviceInfo.IsFtdi = false;
                            _ConnectedDeviceInfo.IsTi = true;
                            // Analog units report their identity through DeviceDetails, whose
                            // SerialNumber field is used here; the repeater and PowerStay objects
                            // expose SerialNumberStr instead.
                            _ConnectedDeviceInfo.DevicePartNumber =
                                _Device.DeviceDetails.PartNumber;
                            _ConnectedDeviceInfo.DeviceSerialNumber =
                                _Device.DeviceDetails.SerialNumber;
                            // Every hit is recorded as AnalogSpeedoDevice1; this scan does not
                            // tell variants apart.
                            _ConnectedDeviceInfo.PrirovikDeviceType =
                                Enums.PrirovikDeviceTypes.AnalogSpeedoDevice1;

                            // Store

                            _ConnectedDeviceList.Add(_ConnectedDeviceInfo);
                        }

                        // Done

                        _Device.DisconnectFromDevice();

                        // DisconnectFromDevice takes no argument on this class and runs after
                        // every attempt; the object is then released and collected.
                        _Device = null;

                        GC.Collect();
                    }
                }

                // Do events

                if (DoEvents != null)
                {

                    DoEvents();
                }

                // A cancel at any point returns an empty array even if units answered.
                if (_ConnectedDeviceList.Count > 0 && !mUserCanceled)
                {
                    // Convert the list into array

                    _ConnectedDevices =
                        new ConnectedDeviceInfo[_ConnectedDeviceList.Count];

                    for (int _EntryIndex = 0; _EntryIndex < _ConnectedDeviceList.Count; ++_EntryIndex)
                    {
                        // Replaced immediately by the stored record.
                        _ConnectedDevices[_EntryIndex] = new ConnectedDeviceInfo();

                        _ConnectedDevices[_EntryIndex] =
                            (ConnectedDeviceInfo)_ConnectedDeviceList[_EntryIndex];
                    }
                }
                else
                {
                    // Empty result for no hits or a cancel.
                    _ConnectedDevices = new ConnectedDeviceInfo[0];
                }

                // Done

                return _ConnectedDevices;
            }
            catch (ObjectDisposedException _ODE)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }
            catch (Exception _EX)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }
        }

        /// <summary>
        /// Returns a list of connected Inline Speedo V4 devices.
        /// </summary>
        /// <returns>ConnectedDeviceInfo</returns>
        public ConnectedDeviceInfo[] GetConnectedInlineSpeedoDevices()
        {
            // Clear any cancel left from an earlier scan

            mUserCanceled = false;

            // Set default return values

            ConnectedDeviceInfo[] _ConnectedDevices = new ConnectedDeviceInfo[0];

            // Create container to hold returned inline device
            // devices

            ArrayList _ConnectedDeviceList = new ArrayList();

            // Create list to contain discovered device information

            UsbSerialPorts _UsbSerialPorts;

            // Same port-list pattern as the other serial-port scans.
            ArrayList _PortList = new ArrayList();

            string[] _Ports;

            // Any exception returns an empty array without reporting it.
            try
            {
                // Get list of all available serial usb ports on the
                // device

                _UsbSerialPorts =
                    new UsbSerialPorts(false);

                // Each listed port is offered to the inline V4 protocol through IscComm.
                _Ports = _UsbSerialPorts.ListPorts();

                for (int _EntryIndex = 0; _EntryIndex < _Ports.Length; _EntryIndex++)
                {
                    _PortList.Add(_Ports[_EntryIndex]);
                }

                // Do events

                if (DoEvents != null)
                {

                    DoEvents();
                }

                // With no ports the method returns an empty array.
                if (_PortList.Count > 0)
                {
                    for (int _EntryIndex = 0; _EntryIndex < _PortList.Count; _EntryIndex++)
                    {
                        // Test for user cancel

                        if (DoEventsWithReturn != null)
                        {
                            // The cancel flag is polled until it first turns true; the loop still
                            // visits every port.
                            if (!mUserCanceled)
                            {
                                mUserCanceled =
                                    DoEventsWithReturn("");
                            }
                        }

                        // Do events

                        if (DoEvents != null)
                        {

                            DoEvents();
                        }

                        //
                        // Try to connect to this device
                        //

                        IscComm _Device =
                            new IscComm((string)_PortList[_EntryIndex]);

                        // Works like the analog scan's return code, except that ConnectToModule
                        // here takes no argument.
                        IscComm.ConnectToModuleReturnCodes _ReturnCode =
                            new IscComm.ConnectToModuleReturnCodes();

                        _ReturnCode = _Device.ConnectToModule();

                        // Only ConnectToModuleOk is treated as a connected device.
                        if (_ReturnCode ==
                            IscComm.ConnectToModuleReturnCodes.ConnectToModuleOk)
                        {
                            ConnectedDeviceInfo _ConnectedDeviceInfo =
                                new ConnectedDeviceInfo();

                            // Add basic comport info

                            _ConnectedDeviceInfo.FtdiDeviceId = 0;
                            // Serial-port hits carry no FTDI identity, so these stay at zero and
                            // empty.
                            _ConnectedDeviceInfo.FtdiIndex = 0;
                            _ConnectedDeviceInfo.FtdiLocation = 0;
                            _ConnectedDeviceInfo.FtdiSerialNumber = "";
                            _ConnectedDeviceInfo.ComportName =
                                (string)_PortList[_EntryIndex];
                            _ConnectedDeviceInfo.IsFtdi = false;
                            _ConnectedDeviceInfo.IsTi = true;
                            // InlineDeviceDetails carries the part and serial numbers read during
                            // the connect.
                            _ConnectedDeviceInfo.DevicePartNumber =
                                _Device.InlineDeviceDetails.PartNumber;
                            _ConnectedDeviceInfo.DeviceSerialNumber =
                                _Device.InlineDeviceDetails.SerialNumber;
                            // Every hit from this scan is recorded as InlineSpeedoCalV4; inline V1
                            // to V3 units are detected only in the FTDI 232R phase of
                            // GetConnectedDevices.
                            _ConnectedDeviceInfo.PrirovikDeviceType =
                                Enums.PrirovikDeviceTypes.InlineSpeedoCalV4;

                            // Store

                            _ConnectedDeviceList.Add(_ConnectedDeviceInfo);
                        }

                        // Done

                        _Device.DisconnectFromDevice();

                        // The device is disconnected after hits and misses, then released and
                        // collected before the next port.
                        _Device = null;

                        GC.Collect();
                    }
                }

                // Do events

                if (DoEvents != null)
                {

                    DoEvents();
                }

                // A cancel anywhere in the loop empties the result.
                if (_ConnectedDeviceList.Count > 0 && !mUserCanceled)
                {
                    // Convert the list into array

                    _ConnectedDevices =
                        new ConnectedDeviceInfo[_ConnectedDeviceList.Count];

                    for (int _EntryIndex = 0; _EntryIndex < _ConnectedDeviceList.Count; ++_EntryIndex)
                    {
                        // Placeholder replaced by the stored record on the next line.
                        _ConnectedDevices[_EntryIndex] = new ConnectedDeviceInfo();

                        _ConnectedDevices[_EntryIndex] =
                            (ConnectedDeviceInfo)_ConnectedDeviceList[_EntryIndex];
                    }
                }
                else
                {
                    // Returned when nothing answered or the user canceled.
                    _ConnectedDevices = new ConnectedDeviceInfo[0];
                }

                // Done

                return _ConnectedDevices;
            }
            catch (ObjectDisposedException _ODE)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }
            catch (Exception _EX)
            {
                // Return error

                return new ConnectedDeviceInfo[0];
            }
        }

        /// <summary>
        /// Returns a list of connected Spectrum or A1 Devices

        /// </summary>
        /// <remarks>Used to detect Spectrum and/or A1 devices connected to FT232R devices.</remarks>
        /// <returns>ConnectedDeviceInfo</returns>
        public ConnectedDeviceInfo[] GetConnectedSpectrumMe20Devices()
        {
            // Clear any cancel left from an earlier scan

            mUserCanceled = false;

            // Set default return values

            ConnectedDeviceInfo[] _ConnectedDevices = new ConnectedDeviceInfo[0];

            // Holds at most one entry, because the loop below stops at the first A1 or Spectrum
            // device it finds.
            ArrayList _ConnectedDeviceList = new ArrayList();

            // SharpFTD2XX enumerates FTDI chips through the driver and exposes them in
            // FtdiDevices.
            SharpFTD2XX _Ftdi;

            // These receive TestForConnectedA1Device's out values for the device currently being
            // probed.
            string _SerialNumber = "";

            string _PartNumber = "";

            bool _IsSpectrum = false;

            bool _HasConnectedDevice = false;

            // Exceptions are reported through the handler in the catches below, unlike the
            // serial-port scans, which stay silent.
            try
            {
                _Ftdi = new SharpFTD2XX();

                _Ftdi.PollForDeviceCount = false;

                // Look for FTDI devices

                _Ftdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_X_SERIES);

                // Only devices of the X-series type requested above are listed; an empty list
                // skips probing and sends the "No Tuner Devices" message instead.
                if (_Ftdi.FtdiDevices.Length != 0)
                {
                    // Unlike the serial-port scans, this loop stops as soon as the cancel flag is
                    // set, checked both in the loop condition and after the pause at the bottom.
                    for (int _EntryIndex = 0; _EntryIndex < _Ftdi.FtdiDevices.Length &&
                        !mUserCanceled; ++_EntryIndex)
                    {
                        // Test for user cancel

                        if (DoEventsWithReturn != null)
                        {
                            // The handler is polled twice per device, before and after clearing
                            // the hit flag, and both polls send an empty message.
                            if (!mUserCanceled)
                            {
                                mUserCanceled =
                                    DoEventsWithReturn("");
                            }
                        }

                        // Cleared for each device before it is probed.
                        _HasConnectedDevice = false;

                        if (DoEventsWithReturn != null)
                        {
                            if (!mUserCanceled)
                            {
                                mUserCanceled =
                                    DoEventsWithReturn("");
                            }
                        }

                        // See if an A1 or Spectrum device is
                        // connected

                        _IsSpectrum = false;

                        // TestForConnectedA1Device also sets its out values to empty and false on
                        // entry, so these resets only matter to code that reads the variables
                        // before that call.
                        _SerialNumber = "";

                        _PartNumber = "";

                        // The probe addresses the chip by its FTDI serial number, not by COM port
                        // name; it resets the device and waits 500 ms before opening a link, so
                        // each device takes at least half a second.
                        _HasConnectedDevice =
                            TestForConnectedA1Device
                            (
                                _Ftdi.FtdiDevices[_EntryIndex].SerialNumber,
                                out
                                    _SerialNumber,
                                out
                                    _PartNumber,
                                out
                                    _IsSpectrum
                            );
                        if (_HasConnectedDevice)
                        {
                            // For FTDI hits the driver's id, index, location, serial number and
                            // COM port name are copied from the enumerated entry, so callers can
                            // reopen the same chip.
                            ConnectedDeviceInfo _Device =
                                new ConnectedDeviceInfo();

                            // Add basic comport info

                            _Device.FtdiDeviceId =
                                _Ftdi.FtdiDevices[_EntryIndex].DeviceId;
                            // DeviceIndex and DeviceLocation are cast to int for storage in the
                            // record.
                            _Device.FtdiIndex =
                                (int)_Ftdi.FtdiDevices[_EntryIndex].DeviceIndex;
                            _Device.FtdiLocation =
                                (int)_Ftdi.FtdiDevices[_EntryIndex].DeviceLocation;
                            _Device.FtdiSerialNumber =
                                _Ftdi.FtdiDevices[_EntryIndex].SerialNumber;
                            _Device.ComportName =
                                _Ftdi.FtdiDevices[_EntryIndex].ComportName;
                            // IsFtdi true and IsTi false mark the record as reached through the
                            // FTDI driver.
                            _Device.IsFtdi = true;
                            _Device.IsTi = false;
                            // IsSpectrum comes from the link's IsSpectrumDevice; false means the
                            // unit is recorded as an A1.
                            if (_IsSpectrum)
                            {
                                _Device.PrirovikDeviceType =
                                    Enums.PrirovikDeviceTypes.Spectrum;
                            }
                            else
                            {
                                _Device.PrirovikDeviceType =
                                     Enums.PrirovikDeviceTypes.A1;
                            }

                            // These are the identity values the device reported over the link,
                            // kept separate from FtdiSerialNumber, the chip's driver-level serial
                            // number.
                            _Device.DeviceSerialNumber = _SerialNumber;
                            _Device.DevicePartNumber = _PartNumber;

                            // Store

                            _ConnectedDeviceList.Add(_Device);

                            // We only allow 1 spectrum device over an FT232R

                            break;
                        }

                        // A little sleep...

                        Thread.Sleep(100);

                        // A cancel picked up by the polls or inside the probe ends the loop here,
                        // before the 100 ms pause is repeated for the next device.
                        if (mUserCanceled)
                        {
                            // Exit

                            break;
                        }
                    }

                    // Test for user cancel

                    if (DoEventsWithReturn != null)
                    {
                        // A last poll after the loop lets a late cancel still empty the result.
                        if (!mUserCanceled)
                        {
                            mUserCanceled =
                                DoEventsWithReturn("");
                        }
                    }

                    // Either zero or one record reaches this point, because of the break after a
                    // hit.
                    if (_ConnectedDeviceList.Count > 0 && !mUserCanceled)
                    {
                        // Convert the list into array

                        _ConnectedDevices =
                            new ConnectedDeviceInfo[_ConnectedDeviceList.Count];

                        for (int _EntryIndex = 0; _EntryIndex < _ConnectedDeviceList.Count; ++_EntryIndex)
                        {
                            // Overwritten by the stored record on the next line.
                            _ConnectedDevices[_EntryIndex] =
                                new ConnectedDeviceInfo();

                            _ConnectedDevices[_EntryIndex] =
                                (ConnectedDeviceInfo)_ConnectedDeviceList[_EntryIndex];
                        }
                    }
                    else
                    {
                        _ConnectedDevices = new ConnectedDeviceInfo[0];
                    }
                }
                else
                {

                    // Reached only when the driver lists no X-series devices; the handler's return
                    // value is ignored here.
                    if (DoEventsWithReturn != null)
                    {

                        DoEventsWithReturn("No Tuner Devices detected on Comports...");
                    }

                    _ConnectedDevices = new ConnectedDeviceInfo[0];
                }

                // Done

                return _ConnectedDevices;
            }
            catch (ObjectDisposedException _ODE)
            {
                // Set return

                if (DoEventsWithReturn != null)
                {

                    // The exception text and stack trace go to the handler before the empty array
                    // is returned.
                    DoEventsWithReturn("System.ObjectDisposedException: " + _ODE.Message + " -- " + _ODE.StackTrace);
                }

                return new ConnectedDeviceInfo[0];
            }
            catch (Exception _EX)
            {
                // Set return

                if (DoEventsWithReturn != null)
                {

                    // Any other exception is reported the same way, then the scan returns empty.
                    DoEventsWithReturn("Exception: " + _EX.Message + " -- " + _EX.StackTrace);
                }

                return new ConnectedDeviceInfo[0];
            }
        }


        /// <summary>
        /// This method scans all comports looking for connected devices.
        /// </summary>
        /// <returns>ConnectedDeviceInfo</returns>
        public ConnectedDeviceInfo[] GetConnectedDevices()
        {
            // Clear any cancel left from an earlier scan

            mUserCanceled = false;

            // Set default value

            ConnectedDeviceInfo[] _ConnectedDevices = new ConnectedDeviceInfo[0];

            // Shared by all three phases. The FTDI phases add entries first, so the later serial
            // phase can skip ports whose names already appear here.
            ArrayList _ConnectedDeviceList = new ArrayList();

            // A new instance is made for each step: one for the device count, one for the 232R
            // list and one for the X-series list.
            SharpFTD2XX _Ftdi;

            // Set by LoadDeviceList(ref), and forced to zero when the driver fails to load or the
            // call fails; zero skips both FTDI phases.
            uint _DeviceCount = 0;

            // Collects only the ports left over for the serial phase.
            ArrayList _PortList =
                new ArrayList();

            string[] _Ports;

            // The list size after the FTDI phases, so the final message can split hits into FTDI
            // and USB counts.
            int _FtdiDeviceCount = 0;

            // Counts only the hits from the serial phase.
            int _PortDeviceCount = 0;

            // Any exception outside the inner driver-load try ends the scan; the handler is sent
            // the exception text and an empty array is returned.
            try
            {
                //
                // Get the default ports on the system
                //

                UsbSerialPorts _UsbSerialPorts =
                    new UsbSerialPorts(false);

                _Ftdi = new SharpFTD2XX();

                _Ftdi.PollForDeviceCount = false;

                // The port list gates the whole scan: with no ports the FTDI phases are skipped as
                // well, and only the "No Tuner Devices" message is sent.
                _Ports = _UsbSerialPorts.ListPorts();

                if (_Ports.Length != 0)
                {
                    // Test for user cancel

                    if (DoEventsWithReturn != null)
                    {
                        if (!mUserCanceled)
                        {
                            // The message carries the number of candidate ports, for example
                            // "Discovered 3 candidate USB device(s)..." for three ports; the
                            // handler's answer can already cancel the scan.
                            mUserCanceled =
                                DoEventsWithReturn
                                (
                                    "Discovered " +
                                        _Ports.Length.ToString() +
                                            " candidate USB device(s)...\r\n" +
                                                "Testing for connected Tuner Devices, please wait..."
                                );
                        }
                    }

                    // Wait for the FTDI drivers to load
                    // generally takes 700 to 1200 ms after
                    // an FTDI chip is discovred.

                    try
                    {
                        // Load the list of FTDI devices

                        bool _Status =
                            _Ftdi.LoadDeviceList
                            (
                                ref
                                    _DeviceCount
                             );

                        // A missing driver library is detected through LastReturnCode and reported
                        // to the user; any other failure only zeroes the count.
                        if (_Ftdi.LastReturnCode == SharpFTD2XX.ReturnCodes.FTD2XXDLL_UNABLE_TO_LOAD_LIBRARY)
                        {
                            // FTDI Drivers not installed

                            DoEventsWithReturn("FTDI drivers do not appear to be installed...");

                            _DeviceCount = 0;
                        }
                        else
                        {
                            // A false status from LoadDeviceList is treated as no FTDI devices,
                            // which leaves every port to the serial phase.
                            if (!_Status)
                            {
                                // Error

                                _DeviceCount = 0;
                            }
                        }
                    }
                    catch (Exception _EX)
                    {
                        // FTDI Drivers not installed

                        DoEventsWithReturn("FTDI drivers do not appear to be installed...");

                        // Any exception while loading the list is reported as missing drivers and
                        // also falls back to the serial phase.
                        _DeviceCount = 0;
                    }

                    // Both FTDI phases run only when the driver counted at least one device.
                    if (_DeviceCount != 0)
                    {
                        // DoEventsWithReturn is raised here and in several later places without a
                        // null test, so this method needs a handler attached. Without one, the
                        // exception reaches the outer catch, whose own null test lets it return an
                        // empty array with no message.
                        DoEventsWithReturn("Waiting for drivers to load, please wait...");

                        // A fixed 2500 ms wait runs between the count and the per-type
                        // enumeration.
                        int _DriverWaitMs = 2500;

                        // Environment.TickCount is in milliseconds; the start value sets when the
                        // wait ends, and the last-pump value spaces out the handler calls.
                        int _WaitStartTicks = Environment.TickCount;

                        int _LastPumpTicks = _WaitStartTicks;

                        // The loop runs while less than 2500 ms have passed. With a start of 10000
                        // it still runs at 12499 (10000 > 9999) and ends at 12500 (10000 > 10000
                        // is false). It has no sleep; the handler call is its only yield to the
                        // host.
                        while (_WaitStartTicks > Environment.TickCount - _DriverWaitMs)
                        {
                            // Calls the handler about every 500 ms, so the 2500 ms wait makes
                            // about four calls. Their return values are ignored, so a cancel
                            // during the wait is not seen here.
                            if (Environment.TickCount - _LastPumpTicks > 500)
                            {
                                _LastPumpTicks = Environment.TickCount;

                                // STop blocking of message pups in APP

                                DoEventsWithReturn("");
                            }
                        }

                        // One more pump after the wait, again ignoring the answer.
                        DoEventsWithReturn("");

                        //
                        // First, check for connectivity for FT232R based
                        // devices. We start here because in many cases
                        // the FT232R based devices all start connecting
                        // with the device type set to FT4232H
                        //

                        if (_Ports.Length != 0)
                        {
                            // A new SharpFTD2XX is loaded with only 232R devices; the earlier
                            // instance served only for the count.
                            _Ftdi = new SharpFTD2XX();

                            _Ftdi.PollForDeviceCount = false;

                            // The return value is not checked; the loop below runs over whatever
                            // FtdiDevices holds.
                            _Ftdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_232R);

                            // We use this to store in our list only those
                            // devices that are either connected to a
                            // comport (open or closed) or have been
                            // successfully communiated with.

                            bool _HasConnectedDevice = false;

                            // Set when an A1 or Spectrum unit is found in the X-series phase; the
                            // next device's React or NXCAD probe then waits 500 ms first and
                            // clears it. Nothing in the 232R phase sets it.
                            bool _IsActivDevice = false;

                            // This loop has no cancel test in its condition. After a cancel, every
                            // remaining 232R device still gets its inline probe, while the
                            // Interceptor and PP4 probes are skipped.
                            for (int _EntryIndex = 0; _EntryIndex < _Ftdi.FtdiDevices.Length; ++_EntryIndex)
                            {
                                // Test for user cancel

                                if (DoEventsWithReturn != null)
                                {
                                    if (!mUserCanceled)
                                    {
                                        mUserCanceled =
                                            DoEventsWithReturn("");
                                    }
                                }

                                // Reset for each 232R device; the probes below set it and use it
                                // to skip the later probes.
                                _HasConnectedDevice = false;

                                // A record is built for every 232R device, but it enters the list
                                // only when one of the probes below succeeds.
                                ConnectedDeviceInfo _Device =
                                    new ConnectedDeviceInfo();

                                // Add basic comport info

                                _Device.FtdiDeviceId =
                                    _Ftdi.FtdiDevices[_EntryIndex].DeviceId;
                                _Device.FtdiIndex =
                                    (int)_Ftdi.FtdiDevices[_EntryIndex].DeviceIndex;
                                _Device.FtdiLocation =
                                    (int)_Ftdi.FtdiDevices[_EntryIndex].DeviceLocation;
                                _Device.FtdiSerialNumber =
                                    _Ftdi.FtdiDevices[_EntryIndex].SerialNumber;
                                _Device.ComportName =
                                    _Ftdi.FtdiDevices[_EntryIndex].ComportName;
                                _Device.IsFtdi = true;
                                _Device.IsTi = false;

                                //
                                // Test for an inline speedo device
                                //

                                InlineSpeedoFtdiComm _InlineComm =
                                    new InlineSpeedoFtdiComm();

                                // With a bound of 1 the inline probe runs exactly once; the 250 ms
                                // pause after it runs only on a miss.
                                for (int _Index = 0; _Index < 1;
                                    ++_Index)
                                {
                                    SerializationInfo _ProductionDataInfo =
                                        new SerializationInfo();

                                    // TestForConnectedInline addresses the chip by its FTDI serial
                                    // number and, on success, leaves the detected variant in
                                    // ConnectedDeviceType.
                                    _HasConnectedDevice =
                                        _InlineComm.TestForConnectedInline
                                        (
                                         _Ftdi.FtdiDevices[_EntryIndex].SerialNumber,
                                         ref
                                            _ProductionDataInfo
                                        );

                                    if (_HasConnectedDevice)
                                    {
                                        // InlineSpeedoV1or3 maps to InlineSpeedoCalV1; any other
                                        // detected type maps to InlineSpeedoCalV2.
                                        if (_InlineComm.ConnectedDeviceType == Enums.InlineSpeedoConnectedDeviceTypes.InlineSpeedoV1or3)
                                        {
                                            _Device.PrirovikDeviceType =
                                                PrirovikDeviceTypes.InlineSpeedoCalV1;
                                        }
                                        else
                                        {
                                            _Device.PrirovikDeviceType =
                                                PrirovikDeviceTypes.InlineSpeedoCalV2;
                                        }

                                        // The inline probe gives no part or serial number here, so
                                        // fixed "Not Available" text fills both fields and appears
                                        // in the progress message.
                                        _Device.DevicePartNumber =
                                            "Not Available";
                                        _Device.DeviceSerialNumber =
                                            "Not Available";

                                        // Store

                                        _ConnectedDeviceList.Add(_Device);

                                        // The progress message shows a running count, for example
                                        // "Found valid device 2 part # ..." when this record is
                                        // the second in the list; its answer can cancel the scan.
                                        if (!mUserCanceled)
                                        {
                                            mUserCanceled =
                                                DoEventsWithReturn
                                                (
                                                    "Found valid device " +
                                                        _ConnectedDeviceList.Count.ToString() +
                                                            " part # " +
                                                                _Device.DevicePartNumber +
                                                                    " Serial # " +
                                                                        _Device.DeviceSerialNumber +
                                                                            " ...\r\n" +
                                                                                "Please wait..."
                                                );
                                        }

                                        // Leaves the single-pass loop at once, skipping the 250 ms
                                        // pause.
                                        break;
                                    }

                                    Thread.Sleep(250);
                                }

                                // Do events

                                if (DoEventsWithReturn != null)
                                {
                                    // A poll between the inline and Interceptor probes.
                                    if (!mUserCanceled)
                                    {
                                        mUserCanceled =
                                            DoEventsWithReturn("");
                                    }
                                }

                                // See if device is an Interceptor

                                if (!_HasConnectedDevice)
                                {
                                    // A device already found as inline is not probed again, and a
                                    // pending cancel skips this probe.
                                    if (!mUserCanceled)
                                    {
                                        //
                                        // Test for a connected
                                        // Interceptor device
                                        //

                                        InterceptorFtdiComm _InterceptorComm =
                                            new InterceptorFtdiComm();

                                        // Starts as NotSet, so a probe that returns no type counts
                                        // as no device.
                                        ConnectedDeviceTypes _Type =
                                            ConnectedDeviceTypes.NotSet;

                                        for (int _Index = 0; _Index < 1;
                                            ++_Index)
                                        {
                                            ProductionData _ProductionData =
                                                new ProductionData();

                                            // The Interceptor probe returns a device type and
                                            // fills ProductionData by ref with the part and serial
                                            // numbers used for display.
                                            _Type =
                                                _InterceptorComm.TestForConnectedInterceptorDevice
                                                (
                                                     _Ftdi.FtdiDevices[_EntryIndex].SerialNumber,
                                                     ref
                                                        _ProductionData
                                                );

                                            // Unknown and NotSet are the only results treated as a
                                            // miss; every other type counts as an Interceptor.
                                            if (_Type == ConnectedDeviceTypes.Unknown ||
                                                _Type == ConnectedDeviceTypes.NotSet)
                                            {
                                                _HasConnectedDevice = false;
                                            }
                                            else
                                            {
                                                _HasConnectedDevice = true;
                                            }
                                            if (_HasConnectedDevice)
                                            {
                                                // AppApplication and AppBootloader both map to
                                                // InterceptorApp; any other recognised type is
                                                // recorded as InterceptorMap.
                                                if (_Type == ConnectedDeviceTypes.AppApplication ||
                                                     _Type == ConnectedDeviceTypes.AppBootloader)
                                                {
                                                    _Device.PrirovikDeviceType =
                                                        PrirovikDeviceTypes.InterceptorApp;

                                                    // The display forms of the production data become
                                                    // the record's part and serial numbers.
                                                    _Device.DevicePartNumber = _ProductionData.PartNumberForDisplay;

                                                    _Device.DeviceSerialNumber = _ProductionData.SerialNumberForDisplay;

                                                    // Store

                                                    _ConnectedDeviceList.Add(_Device);
                                                }
                                                else
                                                {
                                                    _Device.PrirovikDeviceType =
                                                        PrirovikDeviceTypes.InterceptorMap;

                                                    _Device.DevicePartNumber = _ProductionData.PartNumberForDisplay;

                                                    _Device.DeviceSerialNumber = _ProductionData.SerialNumberForDisplay;

                                                    // Store

                                                    _ConnectedDeviceList.Add(_Device);
                                                }

                                                // Reports the hit with the running count, and lets
                                                // the handler cancel the scan.
                                                if (!mUserCanceled)
                                                {
                                                    mUserCanceled =
                                                        DoEventsWithReturn
                                                        (
                                                            "Found valid device " +
                                                                _ConnectedDeviceList.Count.ToString() +
                                                                    " part # " +
                                                                        _Device.DevicePartNumber +
                                                                            " Serial # " +
                                                                                _Device.DeviceSerialNumber +
                                                                                    " ...\r\n" +
                                                                                        "Please wait..."
                                                        );
                                                }

                                                break;
                                            }

                                            // 50 ms pause that runs only after a miss.
                                            Thread.Sleep(50);
                                        }
                                    }
                                }

                                // Do events

                                if (DoEventsWithReturn != null)
                                {
                                    if (!mUserCanceled)
                                    {
                                        mUserCanceled =
                                            DoEventsWithReturn("");
                                    }
                                }

                                // See if this is a PP4

                                if (!_HasConnectedDevice)
                                {
                                    // PP4 is tried last on 232R devices, only when neither the
                                    // inline nor the Interceptor probe answered and no cancel is
                                    // pending.
                                    if (!mUserCanceled)
                                    {
                                        Pp4FtdiComm _Pp4Comm =
                                            new Pp4FtdiComm();

                                        // pp4_DoEventsWithReturn passes the probe's messages to
                                        // this class's DoEventsWithReturn subscribers and returns
                                        // their answer to the probe; that answer does not update
                                        // mUserCanceled.
                                        _Pp4Comm.DoEventsWithReturn +=
                                            new DoApplicationEventsWithMessageAndReturnHandler
                                            (
                                                pp4_DoEventsWithReturn
                                            );

                                        for (int _Index = 0; _Index < 1;
                                            ++_Index)
                                        {
                                            DeviceIdentificationInfoData
                                                _DeviceIdInfo;

                                            _DeviceIdInfo =
                                                new DeviceIdentificationInfoData();

                                            // Add 1 second wait here

                                            Thread.Sleep(1000);

                                            // The one second pause before this call means each
                                            // 232R device that reaches the PP4 probe adds at least
                                            // a second to the scan.
                                            _HasConnectedDevice =
                                                _Pp4Comm.TestForConnectedPP4Device
                                                (
                                                     _Ftdi.FtdiDevices[_EntryIndex].SerialNumber,
                                                     ref
                                                        _DeviceIdInfo
                                                 );

                                            if (_HasConnectedDevice)
                                            {
                                                // Every PP4 hit is recorded as PP4, whatever its
                                                // identity data.
                                                _Device.PrirovikDeviceType =
                                                    PrirovikDeviceTypes.PP4;

                                                // Part and serial numbers come from the
                                                // DeviceIdentificationInfoData the probe filled by
                                                // ref.
                                                _Device.DevicePartNumber = _DeviceIdInfo.PartNumber;

                                                _Device.DeviceSerialNumber = _DeviceIdInfo.SerialNumber;

                                                // Store

                                                _ConnectedDeviceList.Add(_Device);

                                                // Progress message with the running count; its
                                                // answer can cancel the scan.
                                                if (!mUserCanceled)
                                                {
                                                    mUserCanceled =
                                                        DoEventsWithReturn
                                                        (
                                                            "Found valid device " +
                                                                _ConnectedDeviceList.Count.ToString() +
                                                                    " part # " +
                                                                        _Device.DevicePartNumber +
                                                                            " Serial # " +
                                                                                _Device.DeviceSerialNumber +
                                                                                    " ...\r\n" +
                                                                                        "Please wait..."
                                                        );
                                                }

                                                break;
                                            }

                                            Thread.Sleep(50);
                                        }
                                    }
                                }
                            }

                            // Do events

                            if (DoEventsWithReturn != null)
                            {
                                // A poll after the whole 232R pass, before the X-series pass
                                // begins.
                                if (!mUserCanceled)
                                {
                                    mUserCanceled =
                                        DoEventsWithReturn("");
                                }
                            }

                            // Dispose of the last instance

                            _Ftdi = null;

                            // The 232R instance was dropped just above, and this collection lets
                            // it be reclaimed before the X-series instance loads its list.
                            GC.Collect();

                            //
                            // Now look for devices with FT232H based
                            // devices.
                            //

                            _Ftdi = new SharpFTD2XX();

                            _Ftdi.PollForDeviceCount = false;

                            // The second FTDI pass lists X-series devices and tries each as analog
                            // speedo, React, NXCAD and finally A1 or Spectrum, stopping at the
                            // first match.
                            _Ftdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_X_SERIES);

                            // Unlike the 232R pass, this loop stops on cancel, both in its
                            // condition and through the test at its bottom.
                            for (int _EntryIndex = 0; _EntryIndex < _Ftdi.FtdiDevices.Length
                                && !mUserCanceled; ++_EntryIndex)
                            {
                                // Test for user cancel

                                if (DoEventsWithReturn != null)
                                {
                                    if (!mUserCanceled)
                                    {
                                        mUserCanceled =
                                            DoEventsWithReturn("");
                                    }
                                }

                                // The hit flag is shared with the 232R pass and is reset here for
                                // each device.
                                _HasConnectedDevice = false;

                                // The record starts with the driver's identity for this chip and
                                // is stored only on a hit.
                                ConnectedDeviceInfo _Device =
                                    new ConnectedDeviceInfo();

                                // Add basic comport info

                                _Device.FtdiDeviceId =
                                    _Ftdi.FtdiDevices[_EntryIndex].DeviceId;
                                _Device.FtdiIndex =
                                    (int)_Ftdi.FtdiDevices[_EntryIndex].DeviceIndex;
                                _Device.FtdiLocation =
                                    (int)_Ftdi.FtdiDevices[_EntryIndex].DeviceLocation;
                                _Device.FtdiSerialNumber =
                                    _Ftdi.FtdiDevices[_EntryIndex].SerialNumber;
                                _Device.ComportName =
                                    _Ftdi.FtdiDevices[_EntryIndex].ComportName;
                                _Device.IsFtdi = true;
                                _Device.IsTi = false;

                                //
                                // See if the device is an analog speedometer device
                                // Analog Speedometer 1 device
                                //

                                AnalogSpeedometerDeviceComm _AnalogSpeedoComm =
                                    new AnalogSpeedometerDeviceComm(_Device.ComportName);

                                // The analog probe uses the COM port name reported by the driver,
                                // not the FTDI serial number, and is the first probe tried on each
                                // X-series device.
                                if
                                    (
                                            _AnalogSpeedoComm.ConnectToModule(true) ==
                                                AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.ConnectToModuleOk
                                    )
                                {
                                    _HasConnectedDevice = true;

                                    // On an analog hit the flags switch to IsFtdi false and IsTi
                                    // true, while the FTDI id, index, location and serial number
                                    // copied above stay in the record.
                                    _Device.IsFtdi = false;
                                    _Device.IsTi = true;
                                    _Device.DevicePartNumber =
                                        _AnalogSpeedoComm.DeviceDetails.PartNumber;
                                    _Device.DeviceSerialNumber =
                                        _AnalogSpeedoComm.DeviceDetails.SerialNumber;
                                    // An analog hit on an FTDI chip gets the same type as one
                                    // found by GetConnectedAnalogSpeedoDevices.
                                    _Device.PrirovikDeviceType =
                                        PrirovikDeviceTypes.AnalogSpeedoDevice1;

                                    // Store

                                    _ConnectedDeviceList.Add(_Device);

                                    // Reports the analog hit and polls for cancel.
                                    if (!mUserCanceled)
                                    {
                                        mUserCanceled =
                                            DoEventsWithReturn
                                            (
                                                "Found valid device " +
                                                    _ConnectedDeviceList.Count.ToString() +
                                                        " part # " +
                                                            _Device.DevicePartNumber +
                                                                " Serial # " +
                                                                    _Device.DeviceSerialNumber +
                                                                        " ...\r\n" +
                                                                            "Please wait..."
                                            );
                                    }
                                }
                                else
                                {
                                    _HasConnectedDevice = false;
                                }

                                // The analog object is disconnected on hit or miss before any
                                // other probe opens the same device.
                                _AnalogSpeedoComm.DisconnectFromDevice();

                                _AnalogSpeedoComm = null;

                                // Collected so that its port handle can be reclaimed before the
                                // React probe.
                                GC.Collect();

                                if (!_HasConnectedDevice)
                                {
                                    // React is tried only when the analog probe failed and no
                                    // cancel is pending.
                                    if (!mUserCanceled)
                                    {
                                        //
                                        // See if the device is an React device
                                        //

                                        ReactFtdiComm _ReactComm =
                                            new ReactFtdiComm(false);

                                        // A single attempt, skipped entirely once the scan is
                                        // canceled.
                                        for (int _Index = 0; _Index < 1
                                            && !mUserCanceled; ++_Index)
                                        {
                                            // Device app comm params

                                            ReactDeviceInfo _ReactDeviceInfo =
                                                new ReactDeviceInfo();

                                            // When the previous X-series device was an A1 or
                                            // Spectrum, this waits 500 ms before touching the next
                                            // device, then clears the flag so the wait happens
                                            // once.
                                            if (_IsActivDevice)
                                            {
                                                Thread.Sleep(500);

                                                _IsActivDevice = false;
                                            }

                                            // The React probe addresses the chip by its FTDI
                                            // serial number and fills ReactDeviceInfo by ref with
                                            // part and serial numbers.
                                            _HasConnectedDevice =
                                                _ReactComm.TestForReactDevice
                                                (
                                                     _Ftdi.FtdiDevices[_EntryIndex].SerialNumber,
                                                     ref
                                                        _ReactDeviceInfo
                                                 );

                                            if (_HasConnectedDevice)
                                            {
                                                // Every React hit is recorded as ReactApp.
                                                _Device.PrirovikDeviceType =
                                                    PrirovikDeviceTypes.ReactApp;

                                                _Device.DevicePartNumber =
                                                    _ReactDeviceInfo.PartNumber;

                                                _Device.DeviceSerialNumber =
                                                    _ReactDeviceInfo.SerialNumber;

                                                // Store

                                                _ConnectedDeviceList.Add(_Device);

                                                // Reports the React hit and polls for cancel.
                                                if (!mUserCanceled)
                                                {
                                                    mUserCanceled =
                                                        DoEventsWithReturn
                                                        (
                                                            "Found valid device " +
                                                                _ConnectedDeviceList.Count.ToString() +
                                                                    " part # " +
                                                                        _Device.DevicePartNumber +
                                                                            " Serial # " +
                                                                                _Device.DeviceSerialNumber +
                                                                                    " ...\r\n" +
                                                                                        "Please wait..."
                                                        );
                                                }

                                                break;
                                            }

                                            // 100 ms pause, reached only after a miss.
                                            Thread.Sleep(100);
                                        }

                                        // Done

                                        _ReactComm = null;

                                        // The React helper is released and collected before the
                                        // NXCAD probe creates its own.
                                        GC.Collect();
                                    }
                                }

                                if (!_HasConnectedDevice)
                                {
                                    // NXCAD is tried only when neither the analog nor the React
                                    // probe matched.
                                    if (!mUserCanceled)
                                    {
                                        //
                                        // See if the device is a NXCAD device
                                        //

                                        NxcadFtdiComm _NxcadComm =
                                            new NxcadFtdiComm(false);

                                        for (int _Index = 0; _Index < 1
                                            && !mUserCanceled; ++_Index)
                                        {
                                            NxCadDeviceInfo _NxCadDeviceInfo =
                                                new NxCadDeviceInfo();

                                            // Same one-time 500 ms wait as before the React probe;
                                            // whichever of the two runs first after an A1 or
                                            // Spectrum hit uses it up.
                                            if (_IsActivDevice)
                                            {
                                                Thread.Sleep(500);

                                                _IsActivDevice = false;
                                            }

                                            // The NXCAD probe also works by FTDI serial number and
                                            // fills NxCadDeviceInfo by ref.
                                            _HasConnectedDevice =
                                                _NxcadComm.TestForNxcadDevice
                                                (
                                                     _Ftdi.FtdiDevices[_EntryIndex].SerialNumber,
                                                     ref
                                                        _NxCadDeviceInfo
                                                 );

                                            if (_HasConnectedDevice)
                                            {
                                                // Every NXCAD hit is recorded as NXCAD, with the
                                                // part and serial numbers the probe returned.
                                                _Device.PrirovikDeviceType =
                                                    PrirovikDeviceTypes.NXCAD;

                                                _Device.DevicePartNumber =
                                                    _NxCadDeviceInfo.PartNumber;

                                                _Device.DeviceSerialNumber =
                                                    _NxCadDeviceInfo.SerialNumber;

                                                // Store

                                                _ConnectedDeviceList.Add(_Device);

                                                // Reports the NXCAD hit and polls for cancel.
                                                if (!mUserCanceled)
                                                {
                                                    mUserCanceled =
                                                        DoEventsWithReturn
                                                        (
                                                            "Found valid device " +
                                                                _ConnectedDeviceList.Count.ToString() +
                                                                    " part # " +
                                                                        _Device.DevicePartNumber +
                                                                            " Serial # " +
                                                                                _Device.DeviceSerialNumber +
                                                                                    " ...\r\n" +
                                                                                        "Please wait..."
                                                        );
                                                }

                                                break;
                                            }

                                            Thread.Sleep(100);
                                        }

                                        // Done

                                        _NxcadComm = null;

                                        // The NXCAD helper is released and collected before the A1
                                        // or Spectrum probe opens the chip.
                                        GC.Collect();
                                    }
                                }

                                //
                                //
                                // Try to find A1 or Spectrum  device
                                //
                                //
                                if (!_HasConnectedDevice)
                                {
                                    // The A1 or Spectrum probe runs last, and unlike the probes
                                    // before it, it also polls the cancel handler just before
                                    // probing.
                                    for (int _Index = 0; _Index < 1
                                        && !mUserCanceled; ++_Index)
                                    {
                                        // Test for user cancel

                                        if (DoEventsWithReturn != null)
                                        {
                                            if (!mUserCanceled)
                                            {
                                                mUserCanceled =
                                                DoEventsWithReturn("");
                                            }
                                        }

                                        // New locals for each device receive the out values of
                                        // TestForConnectedA1Device.
                                        string _CommPortSerialNumber = "";
                                        string _CommPortPartNumber = "";
                                        bool _CommPortIsSpectrum = false;

                                        _HasConnectedDevice =
                                                TestForConnectedA1Device
                                                (
                                                    _Ftdi.FtdiDevices[_EntryIndex].SerialNumber,
                                                    out
                                                        _CommPortSerialNumber,
                                                    out
                                                        _CommPortPartNumber,
                                                    out
                                                        _CommPortIsSpectrum
                                                );

                                        if (_HasConnectedDevice)
                                        {
                                            // Records that an A1 or Spectrum unit was just opened,
                                            // which delays the React or NXCAD probe of the next
                                            // device by 500 ms.
                                            _IsActivDevice = true;

                                            // The Spectrum flag reported over the link chooses
                                            // between the Spectrum and A1 types.
                                            if (_CommPortIsSpectrum)
                                            {
                                                _Device.PrirovikDeviceType =
                                                    PrirovikDeviceTypes.Spectrum;
                                            }
                                            else
                                            {
                                                _Device.PrirovikDeviceType =
                                                     PrirovikDeviceTypes.A1;
                                            }

                                            // The device's own serial and part numbers, read over
                                            // the link, fill the record.
                                            _Device.DeviceSerialNumber = _CommPortSerialNumber;
                                            _Device.DevicePartNumber = _CommPortPartNumber;

                                            // Store

                                            _ConnectedDeviceList.Add(_Device);

                                            // Reports the A1 or Spectrum hit and polls for cancel.
                                            if (!mUserCanceled)
                                            {
                                                mUserCanceled =
                                                    DoEventsWithReturn
                                                    (
                                                        "Found valid device " +
                                                            _ConnectedDeviceList.Count.ToString() +
                                                                " part # " +
                                                                    _Device.DevicePartNumber +
                                                                        " Serial # " +
                                                                            _Device.DeviceSerialNumber +
                                                                                " ...\r\n" +
                                                                                    "Please wait..."
                                                    );
                                            }

                                            break;
                                        }

                                        // A little sleep...

                                        Thread.Sleep(100);
                                    }
                                }

                                // After a cancel, the remaining X-series devices are not visited.
                                if (mUserCanceled)
                                {
                                    break;
                                }
                            }

                            // Do events

                            if (DoEventsWithReturn != null)
                            {
                                // A poll after the X-series pass, before the serial phase.
                                if (!mUserCanceled)
                                {
                                    mUserCanceled =
                                        DoEventsWithReturn("");
                                }
                            }
                        }
                    }

                    //
                    // Now process any comports that are connected to device with non FTDI chips
                    //

                    // Store the num ports and ftdi ports detected

                    _FtdiDeviceCount = _ConnectedDeviceList.Count;

                    // With FTDI hits, every port whose name matches a hit's ComportName, ignoring
                    // case, is left out. For example, ports COM3 and COM7 with an FTDI hit on com3
                    // leave only COM7 for the serial phase. Without hits, or after a cancel, every
                    // port is kept.
                    if (_ConnectedDeviceList.Count > 0 && !mUserCanceled)
                    {
                        for (int _EntryIndex = 0; _EntryIndex < _Ports.Length; ++_EntryIndex)
                        {
                            bool _Found = false;

                            for (int _Index = 0; _Index < _ConnectedDeviceList.Count; ++_Index)
                            {
                                ConnectedDeviceInfo _FtdiComPortInfo =
                                    (ConnectedDeviceInfo)_ConnectedDeviceList[_Index];

                                // Both names are lower-cased so a difference in letter case does
                                // not let the same port be probed twice.
                                if (_Ports[_EntryIndex].ToLower() == _FtdiComPortInfo.ComportName.ToLower())
                                {
                                    _Found = true;
                                    break;
                                }
                            }

                            // Only ports that no FTDI record claims go on to the serial phase.
                            if (!_Found)
                            {
                                _PortList.Add(_Ports[_EntryIndex]);
                            }
                        }
                    }
                    else
                    {
                        // This branch also runs after a cancel, and the serial phase has no cancel
                        // test, so its probes still run; the final cancel check then empties the
                        // result.
                        for (int _EntryIndex = 0; _EntryIndex < _Ports.Length; ++_EntryIndex)
                        {
                            _PortList.Add(_Ports[_EntryIndex]);
                        }
                    }

                    // Each remaining port is identified first and then connected with the matching
                    // device class.
                    if (_PortList.Count > 0)
                    {
                        for (int _EntryIndex = 0; _EntryIndex < _PortList.Count; ++_EntryIndex)
                        {
                            //
                            // First determine the device type on the comport
                            //

                            PrirovikDeviceTypes _Type =
                                PrirovikDeviceTypes.UnkownDevice;

                            // A generic PcLink_2_0 probe identifies the port first; its result
                            // picks which device class connects next, so each port gets at most
                            // one full device connect.
                            PcLink_2_0 _ProbeComm2_0 =
                                new PcLink_2_0
                                (
                                    (string)_PortList[_EntryIndex], ProductTypes.Generic
                                );

                            // If the port can't be opened, the type stays UnkownDevice, the switch
                            // matches no case and the port is skipped.
                            if (_ProbeComm2_0.OpenComPort(true))
                            {
                                // The inline V4 ping is tried first. Only when it fails does the
                                // generic ping run, and its reported USB device type then decides
                                // between PowerStayV1 and TpmsRepeater; any other reported type
                                // leaves the port unknown.
                                if (_ProbeComm2_0.PingInlineV4Device())
                                {
                                    _Type = PrirovikDeviceTypes.InlineSpeedoCalV4;
                                }
                                else
                                {
                                    if (_ProbeComm2_0.PingDevice())
                                    {
                                        if (_ProbeComm2_0.UsbDeviceTypeInfo.UsbDeviceType ==
                                            PcLink_2_0.UsbDeviceTypes.PowerStayV1)
                                        {
                                            _Type = PrirovikDeviceTypes.PowerStayV1;
                                        }
                                        else
                                        if (_ProbeComm2_0.UsbDeviceTypeInfo.UsbDeviceType ==
                                            PcLink_2_0.UsbDeviceTypes.TpmsRepeater)
                                        {
                                            _Type = PrirovikDeviceTypes.TpmsRepeater;
                                        }
                                    }
                                }

                                // The probe connection is closed and the object collected, then a
                                // 300 ms pause runs before the chosen device class reopens the
                                // port.
                                _ProbeComm2_0.CloseUsbConnection();

                                _ProbeComm2_0 = null;

                                GC.Collect();

                                // Make sure comport is closed

                                // A little sleep...

                                Thread.Sleep(300);
                            }

                            //
                            // Device connection class
                            //
                            switch (_Type)
                            {
                                // Repeats the full connect from the single-type repeater scan, so
                                // a port that pinged as a repeater is still dropped if
                                // ConnectToTpmsRptr fails.
                                case PrirovikDeviceTypes.TpmsRepeater:
                                {
                                    //
                                    // See if the device is a repeater device
                                    //

                                    TpmsRptrComm _RptrComm =
                                        new TpmsRptrComm((string)_PortList[_EntryIndex]);

                                    // Only a successful connect creates a record and increments
                                    // _PortDeviceCount.
                                    if (_RptrComm.ConnectToTpmsRptr())
                                    {
                                        ConnectedDeviceInfo _ConnectedDeviceInfo =
                                            new ConnectedDeviceInfo();

                                        // Set the classes default values

                                        _ConnectedDeviceInfo.FtdiDeviceId = 0;
                                        _ConnectedDeviceInfo.FtdiIndex = 0;
                                        _ConnectedDeviceInfo.FtdiLocation = 0;
                                        _ConnectedDeviceInfo.FtdiSerialNumber = "";
                                        _ConnectedDeviceInfo.ComportName =
                                            (string)_PortList[_EntryIndex];
                                        _ConnectedDeviceInfo.IsFtdi = false;
                                        _ConnectedDeviceInfo.IsTi = true;
                                        _ConnectedDeviceInfo.DevicePartNumber =
                                            _RptrComm.ConnectedDeviceInfo.PartNumber;
                                        _ConnectedDeviceInfo.DeviceSerialNumber =
                                            _RptrComm.ConnectedDeviceInfo.SerialNumberStr;
                                        _ConnectedDeviceInfo.PrirovikDeviceType =
                                            PrirovikDeviceTypes.TpmsRepeater;

                                        // Store

                                        _ConnectedDeviceList.Add(_ConnectedDeviceInfo);

                                        // Keep count

                                        _PortDeviceCount++;

                                        // Reports the hit with the running list count, which
                                        // includes the FTDI hits found earlier.
                                        if (!mUserCanceled)
                                        {
                                            mUserCanceled =
                                                DoEventsWithReturn
                                                (
                                                    "Found valid device " +
                                                        _ConnectedDeviceList.Count.ToString() +
                                                            " part # " +
                                                                _ConnectedDeviceInfo.DevicePartNumber +
                                                                    " Serial # " +
                                                                        _ConnectedDeviceInfo.DeviceSerialNumber +
                                                                            " ...\r\n" +
                                                                                "Please wait..."
                                                );
                                        }
                                    }

                                    // Done

                                    _RptrComm.DisconnectFromDevice(true);

                                    // Disconnect, release and collection happen on hit or miss
                                    // before the next port.
                                    _RptrComm = null;

                                    GC.Collect();
                                    break;
                                }

                                // Same pattern as the repeater case; a PowerStay hit also
                                // increments _PortDeviceCount.
                                case PrirovikDeviceTypes.PowerStayV1:
                                {
                                    //
                                    // See if the device is a powerstay device
                                    //

                                    PowerStayComm _Device =
                                        new PowerStayComm((string)_PortList[_EntryIndex]);

                                    // A port identified as PowerStay is still skipped if the full
                                    // connect fails.
                                    if (_Device.ConnectToPowerStay())
                                    {
                                        ConnectedDeviceInfo _ConnectedDeviceInfo =
                                            new ConnectedDeviceInfo();

                                        // Set the classes default values

                                        _ConnectedDeviceInfo.FtdiDeviceId = 0;
                                        _ConnectedDeviceInfo.FtdiIndex = 0;
                                        _ConnectedDeviceInfo.FtdiLocation = 0;
                                        _ConnectedDeviceInfo.FtdiSerialNumber = "";
                                        _ConnectedDeviceInfo.ComportName =
                                            (string)_PortList[_EntryIndex];
                                        _ConnectedDeviceInfo.IsFtdi = false;
                                        _ConnectedDeviceInfo.IsTi = true;
                                        _ConnectedDeviceInfo.DevicePartNumber =
                                            _Device.ConnectedDeviceInfo.PartNumber;
                                        _ConnectedDeviceInfo.DeviceSerialNumber =
                                            _Device.ConnectedDeviceInfo.SerialNumberStr;
                                        _ConnectedDeviceInfo.PrirovikDeviceType =
                                            PrirovikDeviceTypes.PowerStayV1;

                                        // Store

                                        _ConnectedDeviceList.Add(_ConnectedDeviceInfo);

                                        // Keep count

                                        _PortDeviceCount++;

                                        // Reports the PowerStay hit and polls for cancel.
                                        if (!mUserCanceled)
                                        {
                                            mUserCanceled =
                                                DoEventsWithReturn
                                                (
                                                    "Found valid device " +
                                                        _ConnectedDeviceList.Count.ToString() +
                                                            " part # " +
                                                                _ConnectedDeviceInfo.DevicePartNumber +
                                                                    " Serial # " +
                                                                        _ConnectedDeviceInfo.DeviceSerialNumber +
                                                                            " ...\r\n" +
                                                                                "Please wait..."
                                                );
                                        }
                                    }

                                    // Done

                                    _Device.DisconnectFromDevice(true);

                                    // Released and collected after the disconnect above.
                                    _Device = null;

                                    GC.Collect();
                                    break;
                                }

                                // Inline V4 units use IscComm's return-code connect, which accepts
                                // only ConnectToModuleOk.
                                case PrirovikDeviceTypes.InlineSpeedoCalV4:
                                {
                                    //
                                    // See if the device is an inline speedo device
                                    //

                                    IscComm _IscComm =
                                        new IscComm((string)_PortList[_EntryIndex]);

                                    IscComm.ConnectToModuleReturnCodes _ReturnCode =
                                        new IscComm.ConnectToModuleReturnCodes();

                                    _ReturnCode =
                                        _IscComm.ConnectToModule();

                                    if
                                        (
                                            _ReturnCode ==
                                                IscComm.ConnectToModuleReturnCodes.ConnectToModuleOk
                                        )
                                    {
                                        // Built like the records from
                                        // GetConnectedInlineSpeedoDevices, with no FTDI identity.
                                        ConnectedDeviceInfo _ConnectedDeviceInfo =
                                            new ConnectedDeviceInfo();

                                        // Set the classes default values

                                        _ConnectedDeviceInfo.FtdiDeviceId = 0;
                                        _ConnectedDeviceInfo.FtdiIndex = 0;
                                        _ConnectedDeviceInfo.FtdiLocation = 0;
                                        _ConnectedDeviceInfo.FtdiSerialNumber = "";
                                        _ConnectedDeviceInfo.ComportName =
                                            (string)_PortList[_EntryIndex];
                                        _ConnectedDeviceInfo.IsFtdi = false;
                                        _ConnectedDeviceInfo.IsTi = true;
                                        _ConnectedDeviceInfo.DevicePartNumber =
                                            _IscComm.InlineDeviceDetails.PartNumber;
                                        _ConnectedDeviceInfo.DeviceSerialNumber =
                                            _IscComm.InlineDeviceDetails.SerialNumber;
                                        _ConnectedDeviceInfo.PrirovikDeviceType =
                                            PrirovikDeviceTypes.InlineSpeedoCalV4;

                                        // Store

                                        _ConnectedDeviceList.Add(_ConnectedDeviceInfo);

                                        // Keep count

                                        _PortDeviceCount++;

                                        // Reports the inline V4 hit and polls for cancel.
                                        if (!mUserCanceled)
                                        {
                                            mUserCanceled =
                                                DoEventsWithReturn
                                                (
                                                    "Found valid device " +
                                                        _ConnectedDeviceList.Count.ToString() +
                                                            " part # " +
                                                                _ConnectedDeviceInfo.DevicePartNumber +
                                                                    " Serial # " +
                                                                        _ConnectedDeviceInfo.DeviceSerialNumber +
                                                                            " ...\r\n" +
                                                                                "Please wait..."
                                                );
                                        }
                                    }
                                    // Done

                                    _IscComm.DisconnectFromDevice();

                                    // Released and collected after the disconnect above.
                                    _IscComm = null;

                                    GC.Collect();

                                    break;
                                }
                            }
                        }
                    }

                    // Do stats to user

                    DoEventsWithReturn
                        (
                            "Found " +
                            (_FtdiDeviceCount + _PortDeviceCount).ToString() +
                                    " Tuner Device(s)\r\n\t" +
                            _FtdiDeviceCount.ToString() +
                                    " FTDI Tuner Device(s)\r\n\t" +
                            _PortDeviceCount.ToString() +
                                    " USB Tuner Device(s)"
                        );

                    // The summary above is sent even after a cancel; for example, two FTDI hits
                    // and one serial hit give "Found 3 Tuner Device(s)". A cancel still empties
                    // the returned array here.
                    if (_ConnectedDeviceList.Count > 0 && !mUserCanceled)
                    {
                        // Convert the list into array

                        _ConnectedDevices =
                            new ConnectedDeviceInfo[_ConnectedDeviceList.Count];

                        for (int _EntryIndex = 0; _EntryIndex < _ConnectedDeviceList.Count; ++_EntryIndex)
                        {
                            // Overwritten by the stored record on the next line.
                            _ConnectedDevices[_EntryIndex] = new ConnectedDeviceInfo();

                            _ConnectedDevices[_EntryIndex] =
                                (ConnectedDeviceInfo)_ConnectedDeviceList[_EntryIndex];
                        }
                    }
                    else
                    {
                        // Empty result for no hits or a cancel.
                        _ConnectedDevices = new ConnectedDeviceInfo[0];
                    }
                }
                else
                {
                    // Reached when ListPorts returns no names, so no FTDI pass ran either.
                    DoEventsWithReturn("No Tuner Devices detected on Comports...");

                    _ConnectedDevices = new ConnectedDeviceInfo[0];
                }

                // Done

                return _ConnectedDevices;
            }
            catch (ObjectDisposedException _ODE)
            {
                // Set return

                if (DoEventsWithReturn != null)
                {

                    // Sent only when a handler exists, since this message reports the failure that
                    // ended the scan.
                    DoEventsWithReturn("System.ObjectDisposedException: " + _ODE.Message + " -- " + _ODE.StackTrace);
                }

                return new ConnectedDeviceInfo[0];
            }
            catch (Exception _EX)
            {
                // Set return

                if (DoEventsWithReturn != null)
                {

                    // Any other exception is reported with its message and stack trace, then the
                    // scan returns empty.
                    DoEventsWithReturn("Exception: " + _EX.Message + " -- " + _EX.StackTrace);
                }

                return new ConnectedDeviceInfo[0];
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Common handler for pp4 events with return codes.
        /// </summary>
        /// <param name="Message"></param>
        /// <returns>bool</returns>
        private bool pp4_DoEventsWithReturn(string Message)
        {
            // Returns the subscribers' answer unchanged, or false when nobody has subscribed.
            if (DoEventsWithReturn != null)
            {
                // With several subscribers on this multicast event, only the last subscriber's
                // return value comes back.
                return DoEventsWithReturn(Message);
            }
            else { return false; }
        }

        /// <summary>
        /// This method determines if an A1 or Spectrum devices are
        /// connected on the specified port.
        /// </summary>
        /// <param name="FtdiSerialNumber"></param>
        /// <param name="SerialNUmber"></param>
        /// <param name="PartNumber"></param>
        /// <param name="IsSpectrum"></param>
        /// <returns></returns>
        private bool TestForConnectedA1Device
        (
            string                  FtdiSerialNumber,
            out
                string              SerialNUmber,
            out
                string              PartNumber,
            out
                bool                IsSpectrum
         )
        {
            // Set default

            bool _Ret = false;

            // The out values are set to empty and false first, so every failure path returns
            // defined values.
            SerialNUmber = "";

            PartNumber = "";

            IsSpectrum = false;

            // IxnoRix.FTDISerial opens the chip by its FTDI serial number, and the
            // IxnoRix.PCCommLink built on it talks to the device.
            IxnoRix.FTDISerial _FtdiP
                 = new IxnoRix.FTDISerial();

            // Open the port normally on the device

            if (_FtdiP.OpenPort(FtdiSerialNumber, 2000))
            {
                // Polls for cancel once the port is open, before the reset.
                if (DoEventsWithReturn != null)
                {
                    if (!mUserCanceled)
                    {
                        mUserCanceled = DoEventsWithReturn("");
                    }
                }

                IxnoRix.PCCommLink _Link =
                    new IxnoRix.PCCommLink(_FtdiP, false);

                // The link is opened only after a device reset and a 500 ms pause, so every probe
                // that reaches this point lasts at least half a second.
                _Link.ResetDevice(true);

                Thread.Sleep(500);

                // OpenLink's result decides the return value; the identity fields are read only
                // after it succeeds.
                if (_Link.OpenLink(false))
                {
                    // Cancel is polled through the shared mUserCanceled field, so a cancel chosen
                    // during this probe is seen by the calling scan and stops its X-series loop.
                    if (!mUserCanceled)
                    {
                        if (DoEventsWithReturn != null)
                        {
                            mUserCanceled = DoEventsWithReturn("");
                        }
                    }

                    // SerialNumber and PartID are the device's own identity, which callers store
                    // as DeviceSerialNumber and DevicePartNumber.
                    SerialNUmber = _Link.SerialNumber;

                    PartNumber = _Link.PartID;

                    // IsSpectrumDevice lets callers choose between the Spectrum and A1 device
                    // types.
                    IsSpectrum = _Link.IsSpectrumDevice;

                    _Ret = true;

                }
                else
                {
                    _Ret = false;
                }

                // Done

                _Link.CloseLink();

                // The link is closed on both outcomes before the port beneath it is closed.
                _Link = null;
            }
            else
            {
                // A port that fails to open returns false, with the out values still empty and
                // false.
                _Ret = false;
            }

            // Done

            _FtdiP.ClosePort();

            // ClosePort runs even when OpenPort failed; the wrapper is then dropped and collected
            // before the caller probes the next device.
            _FtdiP = null;

            GC.Collect();

            // True only when both the port and the link opened.
            return _Ret;
        }
        #endregion
    }
}
