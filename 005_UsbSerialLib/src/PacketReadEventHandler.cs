/*
 * Signature for handlers that receive a PacketReadEventArgs payload.
 */
using System.IO.Ports;

namespace UsbSerialLib
{
    public delegate void PacketReadEventHandler(PacketReadEventArgs ea);
}
