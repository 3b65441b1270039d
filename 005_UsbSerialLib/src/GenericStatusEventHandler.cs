/*
 * Signature for handlers that receive a GenericStatusEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void GenericStatusEventHandler(GenericStatusEventArgs ea);
}
