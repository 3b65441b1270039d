namespace FtdiCommunitcationsLib.Enums
{
    /// <summary>
    /// Results of InlineSpeedoFtdiComm.WriteDataToModule; success is not zero.
    /// </summary>
    public enum DataWriteReturnCodes
    {
        WRITE_RC_NOT_SET,
        WRITE_RC_NOT_CONNECTED,
        WRITE_RC_START_REFUSED,
        WRITE_RC_PACKET_FAILED,
        WRITE_RC_VERIFY_FAILED,
        WRITE_RC_SUCCESS,
        WRITE_RC_EXCEPTION,
    }
}
