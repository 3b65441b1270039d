/*
 * Signature for handlers that receive a PacketWrittenEventArgs payload.
 */
using System.IO.Ports;

namespace UsbSerialLib
{
    public delegate void PacketWrittenEventHandler(PacketWrittenEventArgs ea);
}
