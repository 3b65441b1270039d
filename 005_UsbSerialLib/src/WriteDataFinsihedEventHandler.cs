/*
 * Signature for handlers that receive a WriteDataFinishedEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void WriteDataFinsihedEventHandler(WriteDataFinishedEventArgs ea);
}
