namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// memoryType values of the tuner's memory map (DeviceMemoryMap.memoryType). The tuner types
    /// each segment by the file type it holds, so these are the server's FileTypes numbers.
    /// </summary>
    public static class DeviceMemoryTypes
    {
        /// <summary>
        /// The session records (the loader configuration image), FileTypes.PclImage.
        /// </summary>
        public const byte DatalinkDevData = 12;
        /// <summary>
        /// The KAM data file, FileTypes.KpdDatabase.
        /// </summary>
        public const byte DtrsRead = 13;
        /// <summary>
        /// The DLC file area, FileTypes.PicDlc.
        /// </summary>
        public const byte FlDReadWrite = 14;
    }

    public partial struct DeviceIdentificationInfoData
    {
        /// <summary>
        /// memoryType values of the segments the flash and KAM reads look for.
        /// </summary>
        public static class MemoryType
        {
            /// <summary>
            /// External flash, FileTypes.FlashExternal.
            /// </summary>
            public const byte mtFlash = 2;
            /// <summary>
            /// The platform configuration (PCL) image, FileTypes.PclImage.
            /// </summary>
            public const byte mtPlatformConfig = 12;
            /// <summary>
            /// The KAM database, FileTypes.KpdDatabase.
            /// </summary>
            public const byte mtKamDb = 13;
        }
    }
}
