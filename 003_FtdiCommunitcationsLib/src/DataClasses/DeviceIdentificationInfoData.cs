namespace FtdiCommunitcationsLib.DataClasses
{
    /// <summary>
    /// What Pp4FtdiComm.TestForConnectedPP4Device learns from a PP4.
    /// </summary>
    public class DeviceIdentificationInfoData
    {
        public string PartNumber = "";
        public string SerialNumber = "";
    }
}
