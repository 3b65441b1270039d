/*
 * Signature for handlers that receive a DeviceConnectionStatusEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void DeviceConnectionStatusEventHandler(DeviceConnectionStatusEventArgs ea);
}
