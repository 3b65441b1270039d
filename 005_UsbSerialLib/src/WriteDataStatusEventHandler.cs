/*
 * Signature for handlers that receive a WriteDataStatusEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void WriteDataStatusEventHandler(WriteDataStatusEventArgs ea);
}
