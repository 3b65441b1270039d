namespace FtdiCommunitcationsLib.Enums
{
    /// <summary>
    /// The inline speedometer calibrator reached over FTDI: an ISC1 (V1 or V3 hardware) or an ISC2.
    /// </summary>
    public enum InlineSpeedoConnectedDeviceTypes
    {
        NotSet = 0,
        InlineSpeedoV1or3 = 1,
        CONNECTED_DEVICE_TYPE_ISC1 = InlineSpeedoV1or3,
        InlineSpeedoV2 = 2,
        CONNECTED_DEVICE_TYPE_ISC2 = InlineSpeedoV2,
    }
}
