using FtdiCommunitcationsLib.DataClasses;

namespace FtdiCommunitcationsLib
{
    /// <summary>
    /// Helpers for the inline speedometer calibrator's data.
    /// </summary>
    public static class InlineSpeedometer
    {
        /// <summary>
        /// Sets a master parameter file to an empty one of full size, ready to be read into.
        /// </summary>
        public static void InitMasterParamStructure(ref Device.MasterParm MasterParm)
        {
            MasterParm = new Device.MasterParm();
            MasterParm.AltTab = new Device.MasterParm.AltTabEntry[Device.MasterParm.ALT_TAB_SIZE];
            for (int i = 0; i < MasterParm.AltTab.Length; i++)
            {
                MasterParm.AltTab[i] = new Device.MasterParm.AltTabEntry();
            }
        }
    }
}
