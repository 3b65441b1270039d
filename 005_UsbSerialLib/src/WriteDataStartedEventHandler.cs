/*
 * Signature for handlers that receive a WriteDataStartedEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void WriteDataStartedEventHandler(WriteDataStartedEventArgs ea);
}
