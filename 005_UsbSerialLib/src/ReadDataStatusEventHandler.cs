/*
 * Signature for handlers that receive a ReadDataStatusEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void ReadDataStatusEventHandler(ReadDataStatusEventArgs ea);
}
