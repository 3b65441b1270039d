namespace FtdiCommunitcationsLib.Enums
{
    /// <summary>
    /// What WriteDataToModule writes: a new application (the old one is deleted first) or the master
    /// parameter file. The value is the type byte of the write commands.
    /// </summary>
    public enum InlineSpeedoDataWriteTypes : byte
    {
        WRITE_APP_DEL_ADD_APP = 1,
        WRITE_MASTER_PARM = 2,
    }
}
