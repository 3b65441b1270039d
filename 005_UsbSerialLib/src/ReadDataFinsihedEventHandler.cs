/*
 * Signature for handlers that receive a ReadDataFinishedEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void ReadDataFinsihedEventHandler(ReadDataFinishedEventArgs ea);
}
