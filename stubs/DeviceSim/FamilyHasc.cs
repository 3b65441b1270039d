// Stands in for the analog speedometer calibrator (HASC, hardware id 0x0750) as 005
// AnalogSpeedometerDeviceComm drives it: the same commands and memory regions as the ISC
// (FamilyIsc), whose flash regions it also lets the program read.
namespace DeviceSim
{
    public class FamilyHasc : FamilyIsc
    {
        public const ushort HascHardwareId = 0x0750;

        public override bool Owns(ushort HardwareId)
        {
            return HardwareId == HascHardwareId;
        }
    }
}
