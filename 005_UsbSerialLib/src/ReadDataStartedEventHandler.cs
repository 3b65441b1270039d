/*
 * Signature for handlers that receive a ReadDataStartedEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void ReadDataStartedEventHandler(ReadDataStartedEventArgs ea);
}
