using System;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// The loader tune file types, numbered as the update server numbers them (the FileType of a
    /// TunerUpdate1.FileDetail). Tunes 1 and 2 of each module sit at 0x0200 to 0x0203, tunes 3 to 8
    /// at 0x0212 to 0x0217 (PCM) and 0x0222 to 0x0227 (TCM), and the stock files at 256 and 257, as
    /// GetLoaderTunedFileDownloadInfoFromUdapteServer reads them.
    /// </summary>
    public enum DownloadFileOpTypes
    {
        PCM_STOCK = 256,
        TCM_STOCK = 257,
        PCM_TUNE_1 = 0x0200,
        PCM_TUNE_2 = 0x0201,
        TCM_TUNE_1 = 0x0202,
        TCM_TUNE_2 = 0x0203,
        PCM_TUNE_3 = 0x0212,
        PCM_TUNE_4 = 0x0213,
        PCM_TUNE_8 = 0x0217,
        TCM_TUNE_3 = 0x0222,
        TCM_TUNE_4 = 0x0223,
        TCM_TUNE_8 = 0x0227
    }

    /// <summary>
    /// File types as the tuner's firmware stores them in the memoryType byte of its memory map,
    /// the same numbers as the server's FileTypes.
    /// </summary>
    public enum eFileTypes
    {
        /// <summary>
        /// The loader configuration (PCL) image, FileTypes.PclImage.
        /// </summary>
        FW_LOADER_CONFIG = 12
    }

    /// <summary>
    /// One entry of the tuner's segment memory map: where a loader tune file of FileType goes.
    /// </summary>
    public struct DeviceSegmentMemoryMap
    {
        public UInt32 FileType;
        public Int32 SegmentNumber;
        public UInt32 Address;
        public UInt32 Size;
    }

    /// <summary>
    /// A loader tune file prepared for the tuner: the downloaded File, its FullImage padded with
    /// 0xFF to the segment size, and the CheckSum of that image.
    /// </summary>
    public class LoaderTuneFileInfo
    {
        public UInt32 FileType;
        public Int32 SegmentNumber;
        public UInt32 SegmentSize;
        public UInt32 Address;
        public UInt32 CheckSum;
        public byte[] File;
        public byte[] FullImage;
        public UInt32 FileSize;
        public String CustomTuneName;
        public String TuneFileName;
        /// <summary>
        /// 0 = PCM, 1 = TCM
        /// </summary>
        public Int32 EcuId;
    }

    /// <summary>
    /// A tune file installed on a loader, as the device info screen lists it.
    /// </summary>
    public class InstalledLoaderFiles
    {
        public Int32 FileType;
        public Int32 TuneNumber;
        public EcmTypes EcmType;
        public String TuneFileName;
        public String CustomTuneName;
        public Boolean Installed;
    }
}
