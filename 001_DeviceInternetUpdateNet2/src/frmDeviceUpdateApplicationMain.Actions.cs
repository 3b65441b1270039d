/*
 * Drives a connected tuning device and its loader through the steps of an update: sending
 * load-count changes, writing tune files with their names and sizes, reading and changing flag
 * bits in the PCL configuration image, and reporting which tunes are installed.
 * SetupLoaderTunedFileInfo must run first, because it builds mLoaderTunedFileInfo from
 * mDownLoadFileDetals in the same order. SendLoaderTunedFileInfoToDevice,
 * SendLoaderTunedFilesToDevice and SetLoaderCustomAndFileNames then read that array. The PCL image
 * is held in mPclImage: getters test its bits in memory, while setters change a bit and write the
 * whole image back through WritePclImageFileToDevice only when the byte changed. Errors go into
 * the shared mErrorCode field. Long steps keep the form responsive by calling
 * Application.DoEvents.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.IO.Ports;
using System.IO;
using System.Xml.Serialization;
using ReactCommonObjects;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Web.Services.Protocols;
using DeviceInternetUpdate_Net2.TunerUpdate1;
namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Resets every error field to zero or empty so a later step reports only its own failure.
        /// </summary>
        private void ClearErrorObjects()
        {
            mErrorCode = 0;
            mErrorMsg = "";
            mStrErrMsg = "";
            mStrExceptionMsg = "";
            mStrExceptionStackTrace = "";
            mIntErrorCode = 0;

        }

        /// <summary>
        /// Applies each entry of mDeviceDetailsIn.DeviceLoadsUpdate to the device in array order
        /// and returns false at the first failure.
        /// </summary>
        private bool SendDeviceLoads()
        {
            bool Success = true;

            for (int i = 0; i < mDeviceDetailsIn.DeviceLoadsUpdate.Length; i++)
            {
                // Op codes 0, 1 and 2 only choose the wording of the status line. Any other code
                // is still sent to the device and logged with its number.
                if (mDeviceDetailsIn.DeviceLoadsUpdate[i].OpCode == 0)//Set
                    AddStatusMsg("Overwriting load count value of " + mDeviceDetailsIn.DeviceLoadsUpdate[i].LoadCount.ToString() + " to the loader." + newLine);
                else if (mDeviceDetailsIn.DeviceLoadsUpdate[i].OpCode == 1)//Add
                    AddStatusMsg("Adding load count value of " + mDeviceDetailsIn.DeviceLoadsUpdate[i].LoadCount.ToString() + " to the loader." + newLine);
                else if (mDeviceDetailsIn.DeviceLoadsUpdate[i].OpCode == 2)//Subtract
                    AddStatusMsg("Subtracting load count value of " + mDeviceDetailsIn.DeviceLoadsUpdate[i].LoadCount.ToString() + " to the loader." + newLine);
                else
                    AddStatusMsg("Updating (Op Code:" + mDeviceDetailsIn.DeviceLoadsUpdate[i].OpCode.ToString() + ") load count value of " + mDeviceDetailsIn.DeviceLoadsUpdate[i].LoadCount.ToString() + " to the loader." + newLine);

                // On a failed write this entry is marked not updated and the loop stops. Later
                // entries keep whatever SuccessfullyUpdated value they already had, so callers
                // must not read them as failed.
                if (!mPP4FtdiComm.SetUseCount(mDeviceDetailsIn.DeviceLoadsUpdate[i].OpCode, mDeviceDetailsIn.DeviceLoadsUpdate[i].LoadCount))
                {
                    Success = false;
                    mDeviceDetailsIn.DeviceLoadsUpdate[i].SuccessfullyUpdated = false;
                    break;
                }
                mDeviceDetailsIn.DeviceLoadsUpdate[i].SuccessfullyUpdated = true;
            }
            return Success;
        }

        /// <summary>
        /// Returns the use count exactly as mPP4FtdiComm reports it, with no checking here.
        /// </summary>
        private int GetLoadCountFromDevice()
        {
            int LoadCount = mPP4FtdiComm.GetUseCount();
            return LoadCount;
        }

        /// <summary>
        /// Reads bit 0x02 of byte 1028 in the cached PCL image. It returns false when no image has
        /// been read, so "not loaded" and "disabled" look the same to the caller.
        /// </summary>
        private bool GetAllowBackToStockFromDevice()
        {
            if (mPclImage != null && mPclImage.Length > 0)
            {
                if ((mPclImage[1028] & 0x02) == 0x02)//0=False 1=True
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads bit 0x01 of the same byte 1028 that also holds the allow-back-to-stock and
        /// full-read bits. It returns false when no image is cached.
        /// </summary>
        private bool GetReaderModeSettingFromLoader()
        {
            if (mPclImage != null && mPclImage.Length > 0)
            {
                if ((mPclImage[1028] & 0x01) == 0x01)//0=False 1=True
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        //Send the loader a list of Uint_ 32's that represent the type of files that are being sent  Tune 1 PCM = 200, File 2 PCM = 201...
        private bool SendLoaderTunedFilesToDevice()
        {
            // Clears the error fields at the start so the "only if still zero" checks below keep
            // the first code recorded during this call.
            mErrorCode = 0;
            mErrorMsg = "";
            btnCancel.Cursor = Cursors.WaitCursor;
            // Requires SetupLoaderTunedFileInfo to have filled mLoaderTunedFileInfo, because the
            // length is taken from that array.
            int TuneCount = mLoaderTunedFileInfo.Length;
            string FileName = "";
            string EcmName = "";
            // Rebuilt from empty on each call, so it lists only the files handled by the most
            // recent run, one tab-indented name per line.
            mLoaderTunesInstalled = "";
            mHasTuneFileWrittenAsKamDb = false;

            //send the tune file info
            for (int i = 0; i < TuneCount; i++)
            {
                // Reset for each file so an unrecognised FileType gets empty labels instead of the
                // previous file's labels. The file is still written either way.
                FileName = "";
                EcmName = "";

                if (mLoaderTunedFileInfo[i].FileType == (uint)DownloadFileOpTypes.PCM_TUNE_1)
                {
                    FileName = "Tune 1";
                    EcmName = "PCM";
                }
                else if (mLoaderTunedFileInfo[i].FileType == (uint)DownloadFileOpTypes.PCM_TUNE_2)
                {
                    FileName = "Tune 2";
                    EcmName = "PCM";
                }
                else if (mLoaderTunedFileInfo[i].FileType == (uint)DownloadFileOpTypes.TCM_TUNE_1)
                {
                    FileName = "Tune 1";
                    EcmName = "TCM";
                }
                else if (mLoaderTunedFileInfo[i].FileType == (uint)DownloadFileOpTypes.TCM_TUNE_2)
                {
                    FileName = "Tune 2";
                    EcmName = "TCM";
                }
                else if (mLoaderTunedFileInfo[i].FileType >= (uint)DownloadFileOpTypes.PCM_TUNE_3 && mLoaderTunedFileInfo[i].FileType <= (uint)DownloadFileOpTypes.PCM_TUNE_8)
                {
                    EcmName = "PCM";
                    // The tune number comes from mDownLoadFileDetals at the same index. This works
                    // because SetupLoaderTunedFileInfo fills both arrays in the same order.
                    FileName = "Tune " + (mDownLoadFileDetals[i].FileType - 527).ToString();
                }
                else if (mLoaderTunedFileInfo[i].FileType >= (uint)DownloadFileOpTypes.TCM_TUNE_3 && mLoaderTunedFileInfo[i].FileType <= (uint)DownloadFileOpTypes.TCM_TUNE_8)
                {
                    EcmName = "TCM";
                    FileName = "Tune " + (mDownLoadFileDetals[i].FileType - 543).ToString();
                }
                else if (mLoaderTunedFileInfo[i].FileType == (uint)DownloadFileOpTypes.PCM_STOCK)
                {
                    EcmName = "PCM";
                    FileName = "Stock";
                }
                else if (mLoaderTunedFileInfo[i].FileType == (uint)DownloadFileOpTypes.TCM_STOCK)
                {
                    EcmName = "TCM";
                    FileName = "Stock";
                }

                mLoaderTunesInstalled += "\t\t" + FileName + "\r\n";

                // The file counter is 1-based for display. For example, the third of five files
                // shows as "File 3 of 5".
                AddStatusMsg(newLine + "Processing " + EcmName + " " + FileName + " file. File " + (i + 1) + " of " + TuneCount + "." + newLine);
                // Each file adds 8000 ms to mFlushTime, so the accumulated wait grows with the
                // number of files sent.
                mFlushTime += (8 * 1000);
                System.Windows.Forms.Application.DoEvents();


                // On failure, 0x106 is recorded only if no code is set yet, so a more specific
                // code recorded earlier in this call is kept. The cursor is restored before
                // returning.
                if (!mPP4FtdiComm.WriteLoaderTuneFileToDevice(ref mLoaderTunedFileInfo[i], i, FileName, EcmName))
                {
                    if (mErrorCode == 0)
                        mErrorCode = 0x106;
                    btnCancel.Cursor = Cursors.Default;
                    return false;
                }
                // The flag is set if any successfully written file used segment 7, and it stays
                // set for the rest of the loop.
                if (mLoaderTunedFileInfo[i].SegmentNumber == 7)
                    mHasTuneFileWrittenAsKamDb = true;
            }
            btnCancel.Cursor = Cursors.Default;
            return true;
        }

        //Lets the loader know to or not to decrypt the cal name because in older files it was not encrypted
        private bool SetCalNameEncryptMode(bool Enabled)
        {
            // For both HW2368 hardware types the session records are read first so the cached
            // image is current before a bit is changed.
            if (mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V1 || mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V2)
            {
                //Get the latest PCL image if not already read.
                GetSessionRecords(mDeviceDetailsOut.HardwareType);
            }

            if (mPclImage != null && mPclImage.Length > 0)
            {
                // Keeps the original byte so the image is written to the device only when the bit
                // actually changes.
                byte CurrentValue = mPclImage[1036];


                if (Enabled == true)
                {
                    mPclImage[1036] = (byte)(mPclImage[1036] | 0x04);
                }
                else
                {
                    // Masking with 0xFB clears only bit 0x04. For example, 0x07 becomes 0x03,
                    // which differs from the saved value and so triggers a write.
                    mPclImage[1036] = (byte)(mPclImage[1036] & 0xFB);
                }
                // Returns true without any device traffic when the bit already had the wanted
                // value. It returns false only when no image is cached or the write fails.
                if (CurrentValue != mPclImage[1036])
                    return WritePclImageFileToDevice();
                else
                    return true;
            }
            else
                return false;


        }

        /// <summary>
        /// Works like SetCalNameEncryptMode, but on bit 0x08 of byte 1028. The image is refreshed
        /// first for HW2368 hardware.
        /// </summary>
        private bool SetFullReadMode(bool Enabled)
        {
            if (mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V1 || mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V2)
            {
                //Get the latest PCL image if not already read.
                GetSessionRecords(mDeviceDetailsOut.HardwareType);
            }
            if (mPclImage != null && mPclImage.Length > 0)
            {
                byte CurrentValue = mPclImage[1028];
                if (Enabled == true)
                {
                    mPclImage[1028] = (byte)(mPclImage[1028] | 0x08);
                }
                else
                {
                    // 0xF7 clears only bit 0x08 and keeps the reader-mode and back-to-stock bits
                    // in the same byte.
                    mPclImage[1028] = (byte)(mPclImage[1028] & 0xF7);
                }

                if (CurrentValue != mPclImage[1028])
                {
                    return WritePclImageFileToDevice();
                }
            }
            else
            {
                return false;
            }
            // Reached when the bit was already in the wanted state, so no write was needed.
            return true;
        }

        /// <summary>
        /// Reads the full-read bit from the cached image only. Call SetFullReadMode or refresh the
        /// session records first if the image may be stale.
        /// </summary>
        private bool GetFullReadMode()
        {
            if (mPclImage != null && mPclImage.Length > 0)
            {
                if ((mPclImage[1028] & 0x08) == 0x08)//0=False 1=True
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Writes the whole cached PCL image to the first memory-map entry whose type is
        /// FW_LOADER_CONFIG. Callers must already have checked that mPclImage is non-null.
        /// </summary>
        private bool WritePclImageFileToDevice()
        {
            DeviceInternetUpdate_Net2.TunerUpdate1.FileDetail fileDetail = new DeviceInternetUpdate_Net2.TunerUpdate1.FileDetail();
            bool MemorySegmentFound = false;

            for (int i = 0; i < mDeviceIdentificationInfoData.MemoryMap.Length; i++)
            {
                if ((uint)eFileTypes.FW_LOADER_CONFIG == mDeviceIdentificationInfoData.MemoryMap[i].memoryType)//PCL Image stored in flash
                {
                    MemorySegmentFound = true;
                    // An image larger than the segment is rejected before any write, sets error
                    // 0x113, and shows the user a message box.
                    if (mPclImage.Length > (long)mDeviceIdentificationInfoData.MemoryMap[i].memorySize)
                    {
                        AddStatusMsg("PCL Image file is larger than memory size, please contact tech support!" + newLine);
                        System.Windows.Forms.MessageBox.Show("The file size is larger than the memory size, please contact Tech Support", "File Size Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                        mErrorCode = 0x113;
                        btnCancel.Cursor = Cursors.Default;
                        return false;
                    }

                    // Adds 2000 ms to the flush wait for this write.
                    mFlushTime += (2 * 1000);
                    AddStatusMsg("Writing configuration file to the Tuner." + newLine);
                    System.Windows.Forms.Application.DoEvents();
                    fileDetail.FileType = (int)eFileTypes.FW_LOADER_CONFIG;
                    fileDetail.FileSize = (ulong)mPclImage.Length;
                    fileDetail.SendParam = false;
                    fileDetail.StartAddress = (int)mDeviceIdentificationInfoData.MemoryMap[i].startAddress;
                    // The segment number sent is this entry's index in MemoryMap, not a value read
                    // from the entry.
                    fileDetail.SegmentNumber = i;
                    fileDetail.SegmentSize = (int)mDeviceIdentificationInfoData.MemoryMap[i].memorySize;
                    fileDetail.File = mPclImage;

                    if (!mPP4FtdiComm.WriteFileToDevice(ref fileDetail))
                    {
                        // Error 0x146 is recorded only if no code is set yet.
                        if (mErrorCode == 0)
                            mErrorCode = 0x146;
                        AddStatusMsg("Error writing configuration file, please contact tech support!" + newLine);
                        btnCancel.Cursor = Cursors.Default;
                        return false;
                    }
                    // Only the first matching segment is written, even if the map has several
                    // FW_LOADER_CONFIG entries.
                    break;
                }
            }

            // No FW_LOADER_CONFIG segment in the memory map means nothing was written. This case
            // records 0x14D unless a code is already set.
            if (!MemorySegmentFound)
            {
                btnCancel.Cursor = Cursors.Default;
                if (mErrorCode == 0)
                    mErrorCode = 0x14D;
                AddStatusMsg("Could not find proper memory segment for file, please contact tech support!" + newLine);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes the flag byte and timeout choice straight to mPP4FtdiComm and returns its result.
        /// </summary>
        private bool SetPcmFlags(byte FlagValue, bool LowerRxTimeout)
        {
            return mPP4FtdiComm.SetPcmFlags(FlagValue, LowerRxTimeout);
        }

        /// <summary>
        /// Sets allow-back-to-stock through a device command rather than by editing the cached PCL
        /// image, so GetAllowBackToStockFromDevice will not reflect it until the image is read
        /// again.
        /// </summary>
        private bool SetAllowBackToStock(bool AllowBackToStock)
        {
            return mPP4FtdiComm.SetAllowBackToStock(AllowBackToStock);
        }

        /// <summary>
        /// Like SetAllowBackToStock, this goes through a device command and does not change the
        /// cached image read by GetReaderModeSettingFromLoader.
        /// </summary>
        private bool SetLoaderCalReaderMode(bool On)
        {
            return mPP4FtdiComm.SetLoaderCalReaderMode(On);
        }



        /// <summary>
        /// Passes the flag byte and timeout choice straight to mPP4FtdiComm and returns its result.
        /// </summary>
        private bool SetTcmFlags(byte FlagValue, bool LowerRxTimeout)
        {
            return mPP4FtdiComm.SetTcmFlags(FlagValue, LowerRxTimeout);
        }

        //writes the tuner info and the sizes and checksums to the loader
        private bool SendLoaderTunedFileInfoToDevice()
        {
            // Passes mLoaderTunedFileInfo by reference, so the call may change the array or its
            // entries, with an empty string as the first argument. SetupLoaderTunedFileInfo must
            // have run first.
            return mPP4FtdiComm.SendLoaderTuneFileSetupInfo("", ref mLoaderTunedFileInfo);
        }

        /// <summary>
        /// Sends custom names and file names for tunes 1 to 4. PCM and TCM tunes with the same
        /// number share one custom-name slot (TuneId 0 to 3), while each file type gets its own
        /// file-name write.
        /// </summary>
        private bool SetLoaderCustomAndFileNames()
        {
            byte TuneId = 0;
            int TuneCount = mLoaderTunedFileInfo.Length;
            uint Type = 0;
            string CustomValue = "";
            string FileValue = "";
            bool Failure = false;
            // These four flags make sure each shared custom-name slot is written once, by the
            // first PCM or TCM entry in array order. For example, with PCM_TUNE_1 then TCM_TUNE_1,
            // only the PCM entry's custom name is sent under TuneId 0, but both file names are
            // sent.
            bool Tune1Sent = false;
            bool Tune2Sent = false;
            bool Tune3Sent = false;
            bool Tune4Sent = false;
            bool TuneAlreadySent = false;
            AddStatusMsg(newLine + "Writing file information to memory..." + newLine);
            for (int i = 0; i < TuneCount; i++)
            {
                TuneAlreadySent = false;
                Type = (uint)mLoaderTunedFileInfo[i].FileType;
                CustomValue = mLoaderTunedFileInfo[i].CustomTuneName;
                FileValue = mLoaderTunedFileInfo[i].TuneFileName;

                // Stock files have no custom or file name, so they are skipped without failing.
                if (Type == (uint)DownloadFileOpTypes.PCM_STOCK || Type == (uint)DownloadFileOpTypes.TCM_STOCK)
                    continue;
                else if (Type == (uint)DownloadFileOpTypes.PCM_TUNE_1 || Type == (uint)DownloadFileOpTypes.TCM_TUNE_1)
                {
                    if (!Tune1Sent)
                    {
                        TuneId = 0;
                        Tune1Sent = true;
                    }
                    else
                        TuneAlreadySent = true;
                }
                else if (Type == (uint)DownloadFileOpTypes.PCM_TUNE_2 || Type == (uint)DownloadFileOpTypes.TCM_TUNE_2)
                {
                    if (!Tune2Sent)
                    {
                        TuneId = 1;
                        Tune2Sent = true;
                    }
                    else
                        TuneAlreadySent = true;
                }
                else if (Type == (uint)DownloadFileOpTypes.PCM_TUNE_3 || Type == (uint)DownloadFileOpTypes.TCM_TUNE_3)
                {
                    if (!Tune3Sent)
                    {
                        TuneId = 2;
                        Tune3Sent = true;
                    }
                    else
                        TuneAlreadySent = true;
                }
                else if (Type == (uint)DownloadFileOpTypes.PCM_TUNE_4 || Type == (uint)DownloadFileOpTypes.TCM_TUNE_4)
                {
                    if (!Tune4Sent)
                    {
                        TuneId = 3;
                        Tune4Sent = true;
                    }
                    else
                        TuneAlreadySent = true;
                }
                else
                {
                    Failure = true;
                    break;
                }

                if (!TuneAlreadySent)
                {
                    if (!mPP4FtdiComm.SetTuneCustomNameForLoader(TuneId, CustomValue))
                    {
                        Failure = true;
                        break;
                    }
                }
                // The file name is sent for every tune entry, including one whose custom-name slot
                // was already filled by the other ECM's tune.
                if (!mPP4FtdiComm.SetTuneFileNameForLoader(Type, FileValue))
                {
                    Failure = true;
                    break;
                }
            }

            if (!Failure)
                return true;
            else
                return false;
        }

        //Combine and setup properly for transfer of file information to the loader for what is flashed to the tuner
        //LoaderTuneFileInfo
        public bool SetupLoaderTunedFileInfo()
        {
            // Builds one LoaderTuneFileInfo for each entry of mDownLoadFileDetals, in the same
            // order. On any error it returns false with mErrorCode set and the array only partly
            // filled.
            bool MemorySegmentFound = false;
            byte[] TempArray = new byte[0];
            mLoaderTunedFileInfo = new LoaderTuneFileInfo[mDownLoadFileDetals.Length];
            DeviceSegmentMemoryMap SegmentMemoryMapTemp = new DeviceSegmentMemoryMap();

            for (int i = 0; i < mDownLoadFileDetals.Length; i++)
            {

                MemorySegmentFound = false;
                SegmentMemoryMapTemp = new DeviceSegmentMemoryMap();
                // Takes the first segment whose FileType matches. If no segment matches, the
                // method sets 0x22D and stops.
                for (int j = 0; j < mDeviceIdentificationInfoData.SegmentMemoryMap.Length; j++)
                {
                    if (mDownLoadFileDetals[i].FileType == (long)mDeviceIdentificationInfoData.SegmentMemoryMap[j].FileType)
                    {
                        SegmentMemoryMapTemp = mDeviceIdentificationInfoData.SegmentMemoryMap[j];
                        MemorySegmentFound = true;
                        break;
                    }
                }

                if (!MemorySegmentFound)
                {
                    mErrorCode = 0x22D;
                    return false;
                }

                mLoaderTunedFileInfo[i] = new LoaderTuneFileInfo();
                mLoaderTunedFileInfo[i].SegmentNumber = SegmentMemoryMapTemp.SegmentNumber;
                mLoaderTunedFileInfo[i].SegmentSize = SegmentMemoryMapTemp.Size;
                mLoaderTunedFileInfo[i].Address = SegmentMemoryMapTemp.Address;

                // A file longer than its segment sets 0x22F. A file exactly the segment size is
                // accepted.
                if (mDownLoadFileDetals[i].File.Length > (long)SegmentMemoryMapTemp.Size)
                {
                    mErrorCode = 0x22F;
                    return false;
                }


                // The full image is the segment size filled with 0xFF and then overlaid with the
                // file. For example, a 3-byte file in an 8-byte segment gives its 3 bytes followed
                // by five 0xFF bytes.
                TempArray = new byte[(int)SegmentMemoryMapTemp.Size];
                for (int j = 0; j < TempArray.Length; j++)
                {
                    TempArray[j] = 0xFF;
                }

                Array.Copy(mDownLoadFileDetals[i].File, TempArray, mDownLoadFileDetals[i].File.Length);



                // The checksum covers the padded full image, not just the file bytes, so it
                // changes with the segment size.
                mLoaderTunedFileInfo[i].CheckSum = CalculateFileChecksums(TempArray);
                mLoaderTunedFileInfo[i].File = mDownLoadFileDetals[i].File;
                mLoaderTunedFileInfo[i].FullImage = TempArray;
                // FileSize is the unpadded file length, while FullImage keeps the padded copy.
                mLoaderTunedFileInfo[i].FileSize = (uint)mLoaderTunedFileInfo[i].File.Length;
                mLoaderTunedFileInfo[i].FileType = (uint)mDownLoadFileDetals[i].FileType;
                mLoaderTunedFileInfo[i].CustomTuneName = mDownLoadFileDetals[i].LoaderCustomFileName;
                mLoaderTunedFileInfo[i].TuneFileName = mDownLoadFileDetals[i].LoaderFileName;

                // PCM stock and tune types get ECU id 0 and TCM types get ECU id 1. Any other type
                // sets 0x22E and stops.
                if (mDownLoadFileDetals[i].FileType == (int)DownloadFileOpTypes.PCM_STOCK ||
                    mDownLoadFileDetals[i].FileType == (int)DownloadFileOpTypes.PCM_TUNE_1 ||
                    mDownLoadFileDetals[i].FileType == (int)DownloadFileOpTypes.PCM_TUNE_2 ||
                    (mDownLoadFileDetals[i].FileType >= (int)DownloadFileOpTypes.PCM_TUNE_3 && mDownLoadFileDetals[i].FileType <= (int)DownloadFileOpTypes.PCM_TUNE_8))
                {
                    mLoaderTunedFileInfo[i].EcuId = 0x00;
                }
                else if (mDownLoadFileDetals[i].FileType == (int)DownloadFileOpTypes.TCM_STOCK ||
                    mDownLoadFileDetals[i].FileType == (int)DownloadFileOpTypes.TCM_TUNE_1 ||
                    mDownLoadFileDetals[i].FileType == (int)DownloadFileOpTypes.TCM_TUNE_2 ||
                    (mDownLoadFileDetals[i].FileType >= (int)DownloadFileOpTypes.TCM_TUNE_3 && mDownLoadFileDetals[i].FileType <= (int)DownloadFileOpTypes.TCM_TUNE_8))
                {
                    mLoaderTunedFileInfo[i].EcuId = 0x01;
                }
                else
                {
                    mErrorCode = 0x22E;
                    return false;
                }


            }

            return true;
        }

        /// <summary>
        /// Sets the device's programmed status to CalibrationNotFound together with the given VIN,
        /// and returns whether the device accepted it.
        /// </summary>
        public bool SetDeviceStatusForPreLoad(string VIN)
        {
            bool Success = false;
            if (!mPP4FtdiComm.SetPPStatus(ProgrammedStatus.CalibrationNotFound, VIN))
            {
                Success = false;
            }
            else
            {
                Success = true;
            }
            return Success;
        }

        /// <summary>
        /// Returns the raw PCM flag bytes. GetInstalledTuneInfo expects at least two: a presence
        /// byte and a tune bit mask.
        /// </summary>
        public byte[] GetPcmFLagsFromDevice()
        {
            return mPP4FtdiComm.GetPcmFlagsFromDevice();
        }

        public byte[] GetTcmFLagsFromDevice()
        {
            return mPP4FtdiComm.GetTcmFlagsFromDevice();
        }

        /// <summary>
        /// Rebuilds mInstalledLoaderFiles as eight slots: 0 to 3 for PCM tunes 1 to 4 and 4 to 7
        /// for TCM tunes 1 to 4. Each slot is filled from the device flag bytes and name queries.
        /// </summary>
        public void GetInstalledTuneInfo()
        {
            byte[] TempArrayPcm = new byte[2];
            byte[] TempArrayTcm = new byte[2];
            // The two-byte arrays created above are replaced by whatever the device returns, so
            // their size here does not limit the data.
            TempArrayPcm = GetPcmFLagsFromDevice();
            TempArrayTcm = GetTcmFLagsFromDevice();
            ArrayList List = new ArrayList();
            InstalledLoaderFiles TempLoaderFile = new InstalledLoaderFiles();
            // Every slot starts as a new default object, so an ECM whose presence byte is zero
            // keeps default slots instead of "NA" entries.
            mInstalledLoaderFiles = new InstalledLoaderFiles[8];
            mInstalledLoaderFiles[0] = new InstalledLoaderFiles();
            mInstalledLoaderFiles[1] = new InstalledLoaderFiles();
            mInstalledLoaderFiles[2] = new InstalledLoaderFiles();
            mInstalledLoaderFiles[3] = new InstalledLoaderFiles();
            mInstalledLoaderFiles[4] = new InstalledLoaderFiles();
            mInstalledLoaderFiles[5] = new InstalledLoaderFiles();
            mInstalledLoaderFiles[6] = new InstalledLoaderFiles();
            mInstalledLoaderFiles[7] = new InstalledLoaderFiles();

            //PCM
            if (TempArrayPcm[0] > 0)
            {
                if ((TempArrayPcm[1] & 1) == 1)
                {
                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_1;
                    TempLoaderFile.TuneNumber = 1;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.PCM_TUNE_1);
                    // Custom names are read by shared index 0 to 3, the same slots
                    // SetLoaderCustomAndFileNames writes. A PCM tune and the TCM tune with the
                    // same number therefore report the same custom name.
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(0);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[0] = TempLoaderFile;
                }
                else
                {
                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_1;
                    TempLoaderFile.TuneNumber = 1;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[0] = TempLoaderFile;
                }

                if ((TempArrayPcm[1] & 2) == 2)
                {
                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_2;
                    TempLoaderFile.TuneNumber = 2;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.PCM_TUNE_2);
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(1);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[1] = TempLoaderFile;
                }
                else
                {
                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_2;
                    TempLoaderFile.TuneNumber = 2;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[1] = TempLoaderFile;
                }

                if ((TempArrayPcm[1] & 4) == 4)
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_3;
                    TempLoaderFile.TuneNumber = 3;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.PCM_TUNE_3);
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(2);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[2] = TempLoaderFile;
                }
                else
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_3;
                    TempLoaderFile.TuneNumber = 3;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[2] = TempLoaderFile;
                }

                if ((TempArrayPcm[1] & 8) == 8)
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_4;
                    TempLoaderFile.TuneNumber = 4;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.PCM_TUNE_4);
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(3);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[3] = TempLoaderFile;
                }
                else
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.PCM_TUNE_4;
                    TempLoaderFile.TuneNumber = 4;
                    TempLoaderFile.EcmType = EcmTypes.PCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[3] = TempLoaderFile;
                }
            }

            //TCM
            if (TempArrayTcm[0] > 0)
            {
                if ((TempArrayTcm[1] & 1) == 1)
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_1;
                    TempLoaderFile.TuneNumber = 1;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.TCM_TUNE_1);
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(0);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[4] = TempLoaderFile;
                }
                else
                {
                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_1;
                    TempLoaderFile.TuneNumber = 1;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[4] = TempLoaderFile;
                }

                if ((TempArrayTcm[1] & 2) == 2)
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_2;
                    TempLoaderFile.TuneNumber = 2;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.TCM_TUNE_2);
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(1);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[5] = TempLoaderFile;
                }
                else
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_2;
                    TempLoaderFile.TuneNumber = 2;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[5] = TempLoaderFile;
                }

                if ((TempArrayTcm[1] & 4) == 4)
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_3;
                    TempLoaderFile.TuneNumber = 3;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.TCM_TUNE_3);
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(2);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[6] = TempLoaderFile;
                }
                else
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_3;
                    TempLoaderFile.TuneNumber = 3;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[6] = TempLoaderFile;
                }

                if ((TempArrayTcm[1] & 8) == 8)
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_4;
                    TempLoaderFile.TuneNumber = 4;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = mPP4FtdiComm.GetTuneFileNameFromLoader((uint)DownloadFileOpTypes.TCM_TUNE_4);
                    TempLoaderFile.CustomTuneName = mPP4FtdiComm.GetTuneCustomNameFromLoader(3);
                    TempLoaderFile.Installed = true;
                    mInstalledLoaderFiles[7] = TempLoaderFile;
                }
                else
                {

                    TempLoaderFile = new InstalledLoaderFiles();
                    TempLoaderFile.FileType = (int)DownloadFileOpTypes.TCM_TUNE_4;
                    TempLoaderFile.TuneNumber = 4;
                    TempLoaderFile.EcmType = EcmTypes.TCM;
                    TempLoaderFile.TuneFileName = "NA";
                    TempLoaderFile.CustomTuneName = "NA";
                    TempLoaderFile.Installed = false;
                    mInstalledLoaderFiles[7] = TempLoaderFile;
                }
            }
        }

        /// <summary>
        /// Only for HW2368 hardware: refreshes the session records, writes the part number into the
        /// 16 bytes at offset 0x480 of the PCL image, and writes the image back. The write result
        /// is not returned.
        /// </summary>
        private void WritePartNumberToPclImage(string PartNumber)
        {
            if (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V1 || mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V2)
            {
                GetSessionRecords(mDeviceDetailsOut.HardwareType);
                if (mPclImage != null && mPclImage.Length > 0)
                {
                    //Clear existing part number
                    for (int i = 0; i < 16; i++)
                    {
                        mPclImage[0x480 + i] = 0x00;
                    }
                    for (int i = 0; i < PartNumber.Length; i++)
                    {
                        // Each character is stored as the low byte of its UTF-16 code unit.
                        mPclImage[0x480 + i] = (byte)PartNumber[i];
                    }
                    WritePclImageFileToDevice();
                }
            }
        }

        /// <summary>
        /// Sends the reinitialize command only when the core version is greater than 0x218.
        /// Otherwise it returns false without talking to the device.
        /// </summary>
        private bool ReInitializeDevice()
        {
            if (mDeviceDetailsIn.CoreVersionUint > 0x218)
            {
                return mPP4FtdiComm.ReinitializeDevice();
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Blocks for the given time while keeping the UI responsive, showing a progress bar and a
        /// countdown built from the caller's text.
        /// </summary>
        private void WaitTimer(int Milliseconds, string text)
        {
            int MillisecondsStep = 100;
            // Ticks are 100 ms each. For example, 5000 ms gives 50 ticks, and integer division
            // drops any remainder under 100 ms.
            int TimerTicks = Milliseconds / MillisecondsStep;
            tsPbar.Minimum = 0;
            tsPbar.Maximum = TimerTicks;
            tmrWaitTimer.Interval = MillisecondsStep;
            tmrWaitTimer.Enabled = true;
            tmrWaitTimer.Start();
            tsPbar.Visible = true;
            mWaitTimerTicks = 0;

            // Nothing in this method advances mWaitTimerTicks. The loop ends only when it is
            // changed elsewhere while DoEvents processes messages, such as timer ticks.
            while (mWaitTimerTicks < TimerTicks)
            {
                // Remaining seconds are remaining ticks divided by 10. For example, with 35 ticks
                // left it shows "3 seconds remaining", with 15 left "1 second remaining", and with
                // 9 left "less than 1 second remaining".
                if (((TimerTicks - mWaitTimerTicks) / 10) > 1)
                    tsStatusLabel.Text = text + ", " + ((TimerTicks - mWaitTimerTicks) / 10).ToString() + " seconds remaining";
                else if (((TimerTicks - mWaitTimerTicks) / 10) == 1)
                    tsStatusLabel.Text = text + ", " + ((TimerTicks - mWaitTimerTicks) / 10).ToString() + " second remaining";
                else
                    tsStatusLabel.Text = text + ", less than 1 second remaining";

                tsPbar.Value = mWaitTimerTicks;
                Application.DoEvents();
            }
            // Stops the timer and hides the progress bar. It also clears both status labels and
            // resets the tick count so the next wait starts from zero.
            tmrWaitTimer.Stop();
            tmrWaitTimer.Enabled = false;
            tsStatusLabel.Text = "";
            tsStatusLabel2.Text = "";
            tsPbar.Visible = false;
            mWaitTimerTicks = 0;
        }

        /// <summary>
        /// Same wait as the overload above, with fixed "Finalizing update" text. It also adds one
        /// line to the status log before counting down.
        /// </summary>
        private void WaitTimer(int Milliseconds)
        {
            int MillisecondsStep = 100;
            int TimerTicks = Milliseconds / MillisecondsStep;
            tsPbar.Minimum = 0;
            tsPbar.Maximum = TimerTicks;
            tmrWaitTimer.Interval = MillisecondsStep;
            tmrWaitTimer.Enabled = true;
            tmrWaitTimer.Start();
            tsPbar.Visible = true;
            AddStatusMsg("Finalizing update, please wait..." + newLine);
            mWaitTimerTicks = 0;

            // As in the other overload, this loop exits only when mWaitTimerTicks is advanced
            // outside this method while DoEvents runs.
            while (mWaitTimerTicks < TimerTicks)
            {
                if (((TimerTicks - mWaitTimerTicks) / 10) > 1)
                    tsStatusLabel.Text = "Finalizing update, " + ((TimerTicks - mWaitTimerTicks) / 10).ToString() + " seconds remaining";
                else if (((TimerTicks - mWaitTimerTicks) / 10) == 1)
                    tsStatusLabel.Text = "Finalizing update, " + ((TimerTicks - mWaitTimerTicks) / 10).ToString() + " second remaining";
                else
                    tsStatusLabel.Text = "Finalizing update, less than 1 second remaining";

                tsPbar.Value = mWaitTimerTicks;
                Application.DoEvents();
            }
            // Puts the timer, labels, progress bar and tick counter back to their idle state.
            tmrWaitTimer.Stop();
            tmrWaitTimer.Enabled = false;
            tsStatusLabel.Text = "";
            tsStatusLabel2.Text = "";
            tsPbar.Visible = false;
            mWaitTimerTicks = 0;
        }
    }
}
