// Stands in for the firmware of one device family: the commands it answers beyond Ping and
// LinkStart (which Program.cs answers for every family). One class per family, in its own file
// Family<Name>.cs, with a parameterless constructor; Program.cs finds it by reflection.
namespace DeviceSim
{
    public interface IDeviceFamily
    {
        bool Owns(ushort HardwareId);
        // The reply's data (an empty array = plain acknowledgement), or null to refuse (EE).
        // DeviceImage.NoReply: answer nothing.
        byte[] Handle(byte Command, byte[] Data, DeviceImage Image);
    }
}
