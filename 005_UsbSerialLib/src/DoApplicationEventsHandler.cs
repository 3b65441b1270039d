/*
 * Signature for a parameterless callback that UsbSerialPort invokes while polling.
 */
using System.IO.Ports;

namespace UsbSerialLib
{
    public delegate void DoApplicationEventsHandler();
}
