/*
 * Signature for handlers that receive a DeviceDisconnectedEventArgs payload.
 */
using System.IO.Ports;

namespace UsbSerialLib
{
    public delegate void DeviceDisconnectedEventHandler(DeviceDisconnectedEventArgs ea);
}
