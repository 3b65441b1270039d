/*
 * Signature for handlers that receive a UsbDeviceConnectedEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void UsbDeviceConnectedEventHandler(UsbDeviceConnectedEventArgs ea);
}
