/*
 * Signature for handlers that receive an InternalTestStatusEventArgs payload.
 */
namespace UsbSerialLib
{
    public delegate void InternalTestStatusEventHandler(InternalTestStatusEventArgs ea);
}
