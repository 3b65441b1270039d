namespace FtdiCommunitcationsLib.DataClasses
{
    /// <summary>
    /// The part information of an inline speedometer calibrator read over FTDI.
    /// </summary>
    public class SerializationInfo
    {
        public uint SerialNumber = 0;
        public string PartNumber = "";
    }
}
