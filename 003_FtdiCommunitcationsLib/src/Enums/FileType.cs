namespace FtdiCommunitcationsLib.Enums
{
    /// <summary>
    /// Interceptor file types, as the update service numbers them in its file lists.
    /// </summary>
    public enum FileType
    {
        APP = 1,
        MAP_APP = 2,
        APP_TUNE = 3,
        MAP_TUNE = 4,
    }
}
