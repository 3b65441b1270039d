/*
 * Downloads device update files from the update web service (mUs), checks and decompresses them,
 * and writes each one into the matching memory segment of the connected tuner through
 * mPP4FtdiComm. The Get…FromUdapteServer methods fill mDownLoadFileDetals or
 * mCoreRpgDownLoadFileDetals and set the mHas…ToUpdate flags. VerifyKamDatabase and
 * SendUpdatesToDevice then change entries of mDownLoadFileDetals in place, so a download must run
 * before either of them. Segment placement comes from mDeviceIdentificationInfoData.MemoryMap.
 * Failures are reported through mErrorCode, mErrorMsg, WriteError and AddStatusMsg, while
 * mUpdatesSent and mFlushTime grow as files are written.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Rpg.Communications;
using System.Rpg.Communications.FtdiDevices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Web.Services.Protocols;
using System.Security.Policy;
using System.ComponentModel.Design;
using System.Data.SqlClient;
using csCheckForInternetConnection;
using DeviceInternetUpdate_Net2.Properties;
using KamDbTools;
namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Merges values stored in the KAM database on the device into the KAM database just
        /// downloaded, so the file later written to the device keeps them. On success the
        /// downloaded entry in mDownLoadFileDetals is replaced, so this must run after a download
        /// and before SendUpdatesToDevice(FileTypes.KpdDatabase). Every failure is reported with a
        /// status line and a message box, and the method returns without throwing.
        /// </summary>
        void VerifyKamDatabase()
        {
            // Declared outside the loop because, after the search, it still holds the index of the
            // KAM entry, which the success case writes back to.
            int i = 0;
            byte[] KamDatabaseLoader = new byte[0];
            byte[] KamDatabaseServer = new byte[0];

            try
            {
                // The merge runs only for platform 419; every other platform leaves the downloaded
                // database unchanged.
                if (mDeviceDetailsIn.PlatformEnumValue != 419u)
                    return;


                // Reads the device's current KAM database over the device link before the
                // downloaded copy is looked for.
                KamDatabaseLoader = ReadKamDbFromDevice();

                //Find the KAM database in the downloaded file list, this is what we need to check to see if values need to be replaced in.

                for (i = 0; i < mDownLoadFileDetals.Length; i++)
                {
                    if (mDownLoadFileDetals[i].FileType == (byte)FileTypes.KpdDatabase) //FileType=KamDatabase
                    {
                        // Takes the first entry of type KpdDatabase only; any later entries of
                        // that type are ignored.
                        KamDatabaseServer = mDownLoadFileDetals[i].File;
                        break;
                    }
                }
                // An empty loader image, or no KAM entry in the download list (KamDatabaseServer
                // stays at its empty default), stops the merge here. Because of this, i can only
                // be a valid index when the switch below runs.
                if (KamDatabaseLoader.Length == 0 || KamDatabaseServer.Length == 0)
                {
                    if (KamDatabaseLoader.Length == 0)
                    {
                        AddStatusMsg("There was an error determining KAM database update status, Loader KAM Database size = 0..." + newLine);
                        System.Windows.Forms.MessageBox.Show(this, "An error occurred while determining if the new KAM database requires KAM values currently stored in the loader.\r\n Loader KAM Database size = 0\r\nSome KAM values may need to be modified before using this loader on the vehicle.\r\nCorrect these values or contact tech support before using this loader to a vehicle", "Error Copying KAM Values From Loader To New KAM Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                    {
                        AddStatusMsg("There was an error determining KAM database update status, Server KAM Database size = 0..." + newLine);
                        System.Windows.Forms.MessageBox.Show(this, "An error occurred while determining if the new KAM database requires KAM values currently stored in the loader.\r\n Server KAM Database size = 0\r\nSome KAM values may need to be modified before using this loader on the vehicle.\r\nCorrect these values or contact tech support before using this loader to a vehicle", "Error Copying KAM Values From Loader To New KAM Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    return;
                }
                KamDbUpdate cKamDbUpdate = new KamDbUpdate();
                KamDbUpdate.KamDbUpdateReturnCodes Result = KamDbUpdate.KamDbUpdateReturnCodes.NotSet;
                // The KamDbUpdate object compares both images. When values have to be carried
                // over, it keeps the merged image in KamDatabaseFromServerWithUpdatedValues.
                Result = cKamDbUpdate.CopyLoaderKamValuesToServerKam(KamDatabaseLoader, KamDatabaseServer);

                switch (Result)
                {
                    case KamDbUpdate.KamDbUpdateReturnCodes.RequiresUpdateSuccess:

                        // Swaps the merged image into the same download entry found above, so the
                        // later send writes the merged database and not the server's copy.
                        mDownLoadFileDetals[i].File = cKamDbUpdate.KamDatabaseFromServerWithUpdatedValues;

                        AddStatusMsg("KAM Database Updated with Loader Values..." + newLine);
                        break;
                    case KamDbUpdate.KamDbUpdateReturnCodes.UpdateNotRequired:
                        AddStatusMsg("KAM Database doesn't need updated values from loader..." + newLine);
                        break;
                    // Error, RequiresUpdateError and unknown codes all leave the server copy in
                    // the download list unchanged; the user is only warned.
                    case KamDbUpdate.KamDbUpdateReturnCodes.Error:
                        AddStatusMsg("There was an error determining KAM database update status..." + newLine);
                        System.Windows.Forms.MessageBox.Show(this, "An error occurred while determining if the new KAM database requires KAM values currently stored in the loader.\r\nSome KAM values may need to be modified before using this loader on the vehicle.\r\nCorrect these values or contact tech support before using this loader to a vehicle", "Error Copying KAM Values From Loader To New KAM Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    case KamDbUpdate.KamDbUpdateReturnCodes.RequiresUpdateError:
                        AddStatusMsg("There was an error updating the new KAM database with the loader's KAM values..." + newLine);
                        System.Windows.Forms.MessageBox.Show(this, "An error occurred while updating the new KAM database with the required KAM values currently stored in the loader.\r\nSome KAM values may need to be modified before using this loader on the vehicle.\r\nCorrect these values or contact tech support before using this loader to a vehicle", "Error Copying KAM Values From Loader To New KAM Database", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    default:
                        AddStatusMsg("There was an error determining KAM database update status, return code not set..." + newLine);
                        System.Windows.Forms.MessageBox.Show(this, "An error occurred while determining if the new KAM database requires KAM values currently stored in the loader.\r\nSome KAM values may need to be modified before using this loader on the vehicle.\r\nCorrect these values or contact tech support before using this loader to a vehicle", "Error Copying KAM Values From Loader To New KAM Database - No Return Code", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;

                }
            }
            catch (Exception ex)
            {
                // An exception from reading the device or from the merge is shown to the user and
                // is not thrown further, so the update goes on with the unmerged database.
                AddStatusMsg("There was an exception determining KAM database update status, return code not set..." + newLine);
                System.Windows.Forms.MessageBox.Show(this, "An exception occurred while determining if the new KAM database requires KAM values currently stored in the loader.\r\nSome KAM values may need to be modified before using this loader on the vehicle.\r\nCorrect these values or contact tech support before using this loader to a vehicle.\r\n\r\n" + ex.Message, "Error Copying KAM Values From Loader To New KAM Database - No Return Code", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Writes every downloaded file of the given type into the device segment whose memoryType
        /// equals that file type. It returns true only if at least one file found a segment and
        /// every matched write worked. Each file is checked for zero size, a size that differs from
        /// its header and, when flash is being updated, for being larger than its segment. KPD
        /// databases are padded with zeros to the full segment before the write, and the entry gets
        /// its address and segment before mPP4FtdiComm writes it.
        /// </summary>
        bool SendUpdatesToDevice(FileTypes FileTypeToSend)
        {
            bool rc = false;

            // Error state is cleared at the start so that any code left after a failure belongs to
            // this call or to the device write it makes.
            mErrorCode = 0;
            mErrorMsg = "";


            btnCancel.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            // Each download entry is matched against each memory segment. The type test sits
            // inside the segment loop, so entries of other types simply pass through every segment
            // without effect.
            int NumberOfFilesToSend = mDownLoadFileDetals.Length;

            rc = false;
            for (int FileTypeListIndex = 0; FileTypeListIndex < NumberOfFilesToSend; FileTypeListIndex++)
            {
                for (int SegmentIndex = 0; SegmentIndex < mDeviceIdentificationInfoData.MemoryMap.Length; SegmentIndex++)
                {
                    if (mDownLoadFileDetals[FileTypeListIndex].FileType == (int)FileTypeToSend)
                    {
                        if (mDownLoadFileDetals[FileTypeListIndex].FileType == mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memoryType)
                        {
                            // Records that a segment was found. This is what separates the "no
                            // segment" error below from a successful run.
                            rc = true;

                            // A file is rejected if either its reported FileSize or its actual
                            // byte count is 0.
                            if (mDownLoadFileDetals[FileTypeListIndex].FileSize == 0 || mDownLoadFileDetals[FileTypeListIndex].File.Length == 0)
                            {
                                AddStatusMsg("Downloaded file is 0 bytes, please contact tech support!" + newLine);
                                System.Windows.Forms.MessageBox.Show("The downloaded file size is only 0 bytes in size, this is an error, please contact Tech Support", "File Size 0 Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                mErrorCode = 274;
                                btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                                return false;
                            }

                            // FileSize comes from the server and File.Length from the download.
                            // For a compressed file, File holds the unzipped bytes by this point.
                            if ((int)mDownLoadFileDetals[FileTypeListIndex].FileSize != mDownLoadFileDetals[FileTypeListIndex].File.Length)
                            {
                                AddStatusMsg("Downloaded file size and expected file size do not match, please contact tech support!" + newLine);
                                System.Windows.Forms.MessageBox.Show("The downloaded file size does not match the expected file size, this is an error, please contact Tech Support", "File Size Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                mErrorCode = 285;
                                btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                                return false;
                            }

                            // The check that a file fits its segment runs only when the download
                            // included a flash file.
                            if (mHasFlashToUpdate == true)
                            {
                                if (mDownLoadFileDetals[FileTypeListIndex].FileSize > mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memorySize)
                                {
                                    AddStatusMsg("Downloaded file is larger than memory size, please contact tech support!" + newLine);
                                    System.Windows.Forms.MessageBox.Show("The downloaded file size is larger than the memory size, please contact Tech Support", "File Size Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                                    mErrorCode = 275;
                                    btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                                    return false;
                                }
                            }


                            // Besides choosing the progress text, each type adds its own amount to
                            // mFlushTime.
                            if (FileTypeToSend == FileTypes.Executable)
                            {
                                if (mUpgrade == true)
                                {
                                    AddStatusMsg("Writing Upgrade, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner." + newLine);
                                }
                                else
                                {
                                    AddStatusMsg("Writing Application, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner." + newLine);
                                }
                            }
                            else if (FileTypeToSend == FileTypes.FlashExternal)
                            {
                                mFlushTime += 17000;
                                AddStatusMsg("Writing Flash, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner - This may take a few minutes, please wait..." + newLine);
                            }
                            else if (FileTypeToSend == FileTypes.KpdDatabase)
                            {
                                // Platform 461 sends its KpdDatabase file as what the messages
                                // call a Duramax preload, and it adds a larger flush time than
                                // other platforms.
                                if (mDeviceDetailsIn.PlatformEnumValue == 461u)
                                {
                                    mFlushTime += 15000;
                                    AddStatusMsg("Writing Duramax Preload, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner." + newLine);
                                }
                                else
                                {
                                    mFlushTime += 1000;
                                    AddStatusMsg("Writing KPD Database, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner." + newLine);
                                }

                            }
                            else if (FileTypeToSend == FileTypes.PclImage)
                            {
                                mFlushTime += 2000;
                                AddStatusMsg("Writing PCL Image, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner." + newLine);
                            }
                            else if (FileTypeToSend == FileTypes.Preload)
                            {
                                // Preloads larger than 256 KiB (262,144 bytes) add the longer
                                // time. For example, a 300,000-byte preload adds 15000 and a
                                // 200,000-byte one adds 2000.
                                if (mDownLoadFileDetals[FileTypeListIndex].FileSize > 256 * 1024)
                                {
                                    mFlushTime += 15000;
                                }
                                else
                                {
                                    mFlushTime += 2000;
                                }
                                AddStatusMsg("Writing Preload, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner - This may take a few minutes, please wait..." + newLine);
                            }
                            else
                            {
                                // Any other requested type returns false at once, without writing
                                // and without setting mErrorCode.
                                return false;
                            }
                            // Lets the form pump pending messages so the new status text is drawn
                            // before the blocking device write.
                            System.Windows.Forms.Application.DoEvents();


                            if (FileTypeToSend == FileTypes.KpdDatabase)
                            {
                                // Pad the KAM Database File if needed to per product's request.
                                Byte[] tTempKam = new byte[mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memorySize];

                                for (int i = 0; i < tTempKam.Length; i++)
                                {
                                    tTempKam[i] = 0;
                                }
                                // The new array is already full of zeros, so copying the file to
                                // its start pads the rest. Array.Copy throws an ArgumentException
                                // if the file is longer than the segment.
                                System.Array.Copy(mDownLoadFileDetals[FileTypeListIndex].File, 0, tTempKam, 0, mDownLoadFileDetals[FileTypeListIndex].File.Length);

                                mDownLoadFileDetals[FileTypeListIndex].File = new byte[tTempKam.Length];  // Expand Array Size to new memory size and padded zeros
                                System.Array.Copy(tTempKam, 0, mDownLoadFileDetals[FileTypeListIndex].File, 0, tTempKam.Length);
                                // FileSize becomes the padded length. For example, a 40,000-byte
                                // database in a 65,536-byte segment is sent as 65,536 bytes.
                                mDownLoadFileDetals[FileTypeListIndex].FileSize = (uint)mDownLoadFileDetals[FileTypeListIndex].File.Length;
                            }

                            // The device write reads its target from these fields. SegmentNumber
                            // here is the index into MemoryMap.
                            mDownLoadFileDetals[FileTypeListIndex].StartAddress = (int)mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].startAddress;
                            mDownLoadFileDetals[FileTypeListIndex].SegmentNumber = SegmentIndex;
                            mDownLoadFileDetals[FileTypeListIndex].SegmentSize = (int)mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memorySize;
                            UInt32 dwRet = 0;

                            // The first attempt uses the overload that also returns dwRet, which
                            // is logged in hex if the write fails. After a failure an
                            // acknowledgement is sent and the file is tried one more time; there
                            // is no third attempt.
                            if (mPP4FtdiComm.WriteFileToDevice(ref mDownLoadFileDetals[FileTypeListIndex], true, ref dwRet) == false)
                            {
                                AddStatusMsg("Sending Ack for " + dwRet.ToString("X4") + "..." + newLine);

                                if (mPP4FtdiComm.SendAck() == true)
                                {
                                    AddStatusMsg("Ack success, resend file..." + newLine);
                                    if (mPP4FtdiComm.WriteFileToDevice(ref mDownLoadFileDetals[FileTypeListIndex]) == false)
                                    {
                                        // Only set when still 0, so a more specific code set
                                        // during the failed write is kept.
                                        if (mErrorCode == 0)
                                        {
                                            mErrorCode = 502;
                                        }
                                        btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                                        return false;
                                    }
                                    // mUpdatesSent is counted only after a write succeeds. The
                                    // progress messages above use the count as it was before this
                                    // file.
                                    mUpdatesSent++;
                                }
                                else
                                {
                                    if (mErrorCode == 0)
                                    {
                                        mErrorCode = 486;
                                    }
                                    AddStatusMsg("Failed Ack..." + newLine);
                                    btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                                    return false;
                                }
                            }
                            else
                            {
                                mUpdatesSent++;
                            }
                            // Leaves the segment loop once a file is written, so a file goes to
                            // the first matching segment only. The outer loop still goes on to
                            // later files of the same type.
                            break;
                        }
                    }
                }
            }

            // No file of the requested type met a segment of the same memoryType. This includes
            // the case where no file of that type was downloaded at all.
            if (rc == false)
            {
                btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                if (mErrorCode == 0)
                {
                    mErrorCode = 269;
                }
                AddStatusMsg("Could not find proper memory segment for file, please contact tech support!" + newLine);
                return false;
            }

            btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            return true;
        }
        /// <summary>
        /// Writes the device's DLC file, taken gzip-compressed from mDeviceDetailsIn.DlcBlb, into
        /// the first memory segment of memoryType 14. It unzips the file, zero-pads it to the
        /// segment size and writes it once, with no acknowledgement retry.
        /// </summary>
        bool SendDlcBlbToDevice()
        {
            TunerUpdate1.FileDetail DlcBlbFileDetails = new TunerUpdate1.FileDetail();
            bool rc = false;

            mErrorCode = 0;
            mErrorMsg = "";

            btnCancel.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            for (int SegmentIndex = 0; SegmentIndex < mDeviceIdentificationInfoData.MemoryMap.Length; SegmentIndex++)
            {
                //Look for the Dlc Blb File In Matching Segment
                if (mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memoryType == 14)
                {
                    // Only the first type-14 segment is used, because the loop breaks after the
                    // write.
                    rc = true;

                    mFlushTime += 1000;
                    AddStatusMsg("Writing DLC update, File " + mUpdatesSent.ToString() + " of " + mTotalUpdateCount.ToString() + " to the Tuner." + newLine);
                    System.Windows.Forms.Application.DoEvents();

                    DlcBlbFileDetails.FileType = 14;
                    DlcBlbFileDetails.SendParam = false;

                    Byte[] UnzippedDlcBlbFile = new byte[0];

                    // UnzipFile throws on data that is not valid gzip, and this method does not
                    // catch that. The check below handles an empty result.
                    UnzippedDlcBlbFile = UnzipFile(mDeviceDetailsIn.DlcBlb);
                    if (UnzippedDlcBlbFile == null || UnzippedDlcBlbFile.Length < 1)
                    {
                        if (mErrorCode == 0)
                        {
                            mErrorCode = 358;
                        }
                        btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                        return false;
                    }

                    // The buffer covers the whole segment and is zero-filled, so the unzipped
                    // bytes are copied to its start and the rest stays 0.
                    DlcBlbFileDetails.File = new byte[mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memorySize];
                    for (int i = 0; i < DlcBlbFileDetails.File.Length; i++)
                    {
                        DlcBlbFileDetails.File[i] = 0;
                    }

                    System.Array.Copy(UnzippedDlcBlbFile, 0, DlcBlbFileDetails.File, 0, UnzippedDlcBlbFile.Length);
                    DlcBlbFileDetails.FileName = "dlc.blb";
                    // Unlike the KPD padding in SendUpdatesToDevice, FileSize here is the unzipped
                    // length, not the padded buffer length.
                    DlcBlbFileDetails.FileSize = (uint)UnzippedDlcBlbFile.Length;
                    DlcBlbFileDetails.StartAddress = (int)mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].startAddress;
                    // SegmentNumber comes from the segment's own memorySegmentNum, whereas
                    // SendUpdatesToDevice uses the MemoryMap index.
                    DlcBlbFileDetails.SegmentNumber = (int)mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memorySegmentNum;
                    DlcBlbFileDetails.SegmentSize = (int)mDeviceIdentificationInfoData.MemoryMap[SegmentIndex].memorySize;

                    if (mPP4FtdiComm.WriteFileToDevice(ref DlcBlbFileDetails) == false)
                    {
                        if (mErrorCode == 0)
                        {
                            mErrorCode = 342;
                        }
                        btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                        return false;
                    }
                    mUpdatesSent++;
                    break;
                }
            }

            // Set when the memory map has no segment of type 14.
            if (rc == false)
            {
                btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
                if (mErrorCode == 0)
                {
                    mErrorCode = 1293;
                }
                AddStatusMsg("Could not find proper memory segment for DLC file, please contact tech support!" + newLine);
                return false;
            }

            btnCancel.Cursor = System.Windows.Forms.Cursors.Default;
            return true;
        }
        /// <summary>
        /// Adds the file up as big-endian 32-bit words and returns the sum. Byte 0 of each group of
        /// four is shifted into bits 24–31, byte 1 into 16–23, byte 2 into 8–15 and byte 3 into
        /// 0–7. For example, {0x01,0x02,0x03,0x04,0x05} gives 0x01020304 + 0x05000000 = 0x06020304.
        /// A trailing partial group counts as a word padded with zeros. In the default unchecked
        /// context the sum wraps modulo 2^32, and an empty array returns 0.
        /// </summary>
        internal static uint CalculateFileChecksums(byte[] File)
        {
            uint rc = 0;

            UInt32 index = 0;
            while (index < File.Length)
            {
                if ((index % 4) == 3)
                {
                    rc += File[index];
                }
                else if ((index % 4) == 2)
                {
                    rc += ((UInt32)(File[index]) << 8);
                }
                else if ((index % 4) == 1)
                {
                    rc += ((UInt32)(File[index]) << 16);
                }
                else
                {
                    rc += ((UInt32)(File[index]) << 24);
                }
                rc &= 0xFFFFFFFF;
                index++;
            }
            return rc;
        }

        /// <summary>
        /// Asks the update service to clear the download files it holds for this device serial
        /// number, passing on the outcome, an error code and whether preloads should also be
        /// cleared. The proxy is set up and the auth header and a 20-second timeout are put on mUs
        /// before the call.
        /// </summary>
        void RemoveFilesFromServer(bool Success, uint ErrorCode, bool ClearPreloads)
        {
            try
            {
                EnableProxy();
                TunerUpdate1.S_Header Header = new TunerUpdate1.S_Header();
                Header.Username = "SERVICE_USERNAME_1";
                Header.Password = "SERVICE_PASSWORD_1";
                mUs.S_HeaderValue = Header;
                mUs.Timeout = 20000;
                mUs.ClearDeviceDownLoadFiles(mDeviceDetailsIn.DeviceSerialNumber, Success, ErrorCode, ClearPreloads, mDeviceDetailsIn);
            }
            catch (Exception Ex)
            {
                // Any exception from the proxy setup or the service call is caught and dropped
                // here, so callers get no sign of failure.
                String Msg = Ex.Message;
            }
        }
        /// <summary>
        /// Gets the list of files for this device's platform from the update service, then
        /// downloads each one. Compressed files are unzipped only if the checksum of the unzipped
        /// bytes matches the server's FileChecksum. Every file must end up exactly FileSize bytes
        /// long. Along the way it sets the mHas…ToUpdate flags that later send steps rely on, and
        /// it returns false with a specific mErrorCode at the first failure.
        /// </summary>
        bool GetFileDownloadInfoFromUdapteServer()
        {
            try
            {

                int NumberOfUpdates = mDeviceDetailsIn.NumberOfUpdates;
                int CoreRpgUpdateCount = 0;
                // When a core update file is sent as well, it takes the first position in the
                // overall progress count, so these files are numbered from 2.
                if (mDeviceDetailsIn.HasCCUpdate)
                    CoreRpgUpdateCount = 1;


                String MsgString = "Downloading ";
                TunerUpdate1.S_Header Header = new TunerUpdate1.S_Header();
                Header.Username = "SERVICE_USERNAME_2";
                Header.Password = "SERVICE_PASSWORD_2";
                mUs.S_HeaderValue = Header;
                mUs.Timeout = 20000;


                // Replaces the whole download list; entries from any earlier call are lost.
                mDownLoadFileDetals = mUs.GetDownloadFileDetailsByPlatform(mDeviceDetailsIn);

                if (mDownLoadFileDetals == null)
                {
                    mErrorCode = 779;
                    WriteError(mErrorCode, null);
                    return false;
                }

                // The service must return exactly as many entries as the device details announced.
                // This also makes the loop below, which runs to NumberOfUpdates, stay inside the
                // array.
                if ((mDownLoadFileDetals.Length < 1) || (mDownLoadFileDetals.Length != NumberOfUpdates))
                {
                    mErrorCode = 780;
                    WriteError(mErrorCode, null);
                    return false;
                }

                // These flags start false here, so after this call each one only shows what this
                // download list contains.
                mHasPicDlcToUpdate = false;
                mHasExeToUpdate = false;
                mHasKamDbToUpdate = false;
                mHasPclImageFileToUpdate = false;
                mHasPreloadToUpdate = false;
                mHasFlashToUpdate = false;

                if (mDeviceDetailsIn.HasCCUpdate)
                {
                    AddStatusMsg("Downloading remaining application\\preload file(s) from the update server." + newLine);
                }
                for (int i = 0; i < NumberOfUpdates; i++)
                {
                    MsgString = "Downloading ";
                    if (mDownLoadFileDetals[i].FileType == (int)FileTypes.FlashExternal)
                    {
                        mHasFlashToUpdate = true;
                        MsgString += "Flash ";
                    }
                    else if ((mDownLoadFileDetals[i].FileType >= (int)FileTypes.TuneFilePcmFirstPart) &&
                        (mDownLoadFileDetals[i].FileType <= (int)FileTypes.TuneFileTcmSecondPart))
                    {
                        mHasTuneFileToUpdate = true;
                        MsgString += "Loader Tune ";
                    }
                    else if (mDownLoadFileDetals[i].FileType == (int)FileTypes.Preload)
                    {
                        mHasPreloadToUpdate = true;
                        MsgString += "Preload ";
                    }
                    else if (mDownLoadFileDetals[i].FileType == (int)FileTypes.PclImage)
                    {
                        mHasPclImageFileToUpdate = true;
                        MsgString += "PCL Image ";
                    }
                    else if (mDownLoadFileDetals[i].FileType == (int)FileTypes.KpdDatabase)
                    {
                        mHasKamDbToUpdate = true;
                        if (mDeviceDetailsIn.PlatformEnumValue == 461u)
                        {
                            MsgString += "Duramax Preload ";
                        }
                        else
                        {
                            MsgString += "KAM Database ";
                        }
                    }
                    else if (mDownLoadFileDetals[i].FileType == (int)FileTypes.Executable)
                    {
                        mHasExeToUpdate = true;
                        MsgString += "Application ";
                    }
                    else
                    {
                        MsgString += "Undetermined File Type ";
                    }
                    // For example, with a core update and mTotalUpdateCount of 4, the first file
                    // of this list is reported as "File 2 of 4".
                    AddStatusMsg(MsgString + "Update, File " + ((i + 1) + CoreRpgUpdateCount).ToString() + " of " + mTotalUpdateCount.ToString() + "." + newLine);

                    if (DownloadFileFromUpdateServer(ref mDownLoadFileDetals[i]) == false)
                    {
                        mErrorCode = 781;
                        WriteError(mErrorCode, null);
                        return false;
                    }

                    // The checksum is taken over the decompressed bytes, so a corrupted or wrongly
                    // unzipped file is rejected before it replaces the downloaded data.
                    if (mDownLoadFileDetals[i].IsCompressed == true)
                    {
                        Byte[] UnzippedFile = UnzipFile(mDownLoadFileDetals[i].File);

                        if (CalculateFileChecksums(UnzippedFile) == mDownLoadFileDetals[i].FileChecksum)
                        {
                            mDownLoadFileDetals[i].File = UnzippedFile;
                        }
                        else
                        {
                            mErrorCode = 798;
                            WriteError(mErrorCode, null);
                            return false;
                        }
                    }
                    // For an uncompressed file this compares against the bytes as downloaded; for
                    // a compressed one, against the unzipped bytes.
                    if ((UInt64)mDownLoadFileDetals[i].FileSize != (UInt64)mDownLoadFileDetals[i].File.Length)
                    {
                        // Up to the first 4096 bytes of the bad file are added to
                        // mErrorFileContents as characters, one byte per char, for the error
                        // report.
                        for (int j = 0; (j < mDownLoadFileDetals[i].File.Length) && (j < 4096); j++)
                        {
                            mErrorFileContents += ((char)mDownLoadFileDetals[i].File[j]).ToString();
                        }
                        mErrorCode = 797;
                        WriteError(mErrorCode, null);
                        return false;
                    }
                    if (UserCanceled)
                    {
                        mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServerSuccess;

                    }
                }
                // Reached only after every file downloaded and passed its checks.
                mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServerSuccess;
                return true;
            }
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 782;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }//GetFileDownloadInfoFromUdapteServer
        /// <summary>
        /// Downloads the tune and stock files meant for the loader and replaces mDownLoadFileDetals
        /// with them, after saving the old list in mTempDownLoadFileDetals. Each tune file sets a
        /// bit in mUpdatingPcmFlags or mUpdatingTcmFlags for the part it carries. Any file type
        /// outside the tune ranges and 256/257 makes the call fail. Compressed files are unzipped
        /// in place without the checksum and size checks that GetFileDownloadInfoFromUdapteServer
        /// makes.
        /// </summary>
        bool GetLoaderTunedFileDownloadInfoFromUdapteServer()
        {
            try
            {
                mUpdatingPcmFlags = 0;

                int NumberOfUpdates = mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates;

                TunerUpdate1.S_Header Header = new TunerUpdate1.S_Header();
                Header.Username = "SERVICE_USERNAME_2";
                Header.Password = "SERVICE_PASSWORD_2";
                mUs.S_HeaderValue = Header;
                mUs.Timeout = 20000;
                // Keeps a reference to the application file list, since the next line replaces
                // mDownLoadFileDetals.
                mTempDownLoadFileDetals = mDownLoadFileDetals;

                mDownLoadFileDetals = mUs.GetPreloadFileDownLoadDetailsForLoader(mDeviceDetailsIn);

                if (mDownLoadFileDetals == null)
                {
                    mErrorCode = 791;
                    WriteError(mErrorCode, null);
                    return false;
                }

                // As in the application download, the count must match
                // mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates, which also bounds the loop
                // below.
                if ((mDownLoadFileDetals.Length < 1) || (mDownLoadFileDetals.Length != NumberOfUpdates))
                {
                    mErrorCode = 792;
                    WriteError(mErrorCode, null);
                    return false;
                }
                mHasFlashToUpdate = false;
                mHasTuneFileToUpdate = false;

                mUpdatingPcmFlags = 0;
                mUpdatingTcmFlags = 0;

                for (int i = 0; i < NumberOfUpdates; i++)
                {
                    String MsgString = "";
                    String NameString = "";

                    // Tune files are the TuneFilePcmFirstPart..TuneFileTcmSecondPart range plus
                    // the PCM parts at 530–535 and the TCM parts at 546–551.
                    if (((mDownLoadFileDetals[i].FileType >= (int)FileTypes.TuneFilePcmFirstPart) && (mDownLoadFileDetals[i].FileType <= (int)FileTypes.TuneFileTcmSecondPart)) ||
                        ((mDownLoadFileDetals[i].FileType >= 530) && (mDownLoadFileDetals[i].FileType <= 535)) ||
                        ((mDownLoadFileDetals[i].FileType >= 546) && (mDownLoadFileDetals[i].FileType <= 551)))
                    {
                        mHasTuneFileToUpdate = true;
                        // Within the first range, the first two values are PCM parts 1 and 2 (bits
                        // 1 and 2), and TuneFilePcmFirstPart+2 and TuneFileTcmSecondPart are TCM
                        // parts 1 and 2.
                        if (mDownLoadFileDetals[i].FileType == (int)FileTypes.TuneFilePcmFirstPart + 0)
                        {
                            mUpdatingPcmFlags += 1;
                            MsgString = "1";
                            NameString = "PCM";
                        }
                        else if (mDownLoadFileDetals[i].FileType == (int)FileTypes.TuneFilePcmFirstPart + 1)
                        {
                            mUpdatingPcmFlags += 2;
                            MsgString = "2";
                            NameString = "PCM";
                        }
                        else if (mDownLoadFileDetals[i].FileType == (int)FileTypes.TuneFilePcmFirstPart + 2)
                        {
                            mUpdatingTcmFlags += 1;
                            MsgString = "1";
                            NameString = "TCM";
                        }

                        else if (mDownLoadFileDetals[i].FileType == (int)FileTypes.TuneFileTcmSecondPart)
                        {
                            mUpdatingTcmFlags += 2;
                            MsgString = "2";
                            NameString = "TCM";
                        }
                        else if ((mDownLoadFileDetals[i].FileType >= 530) && (mDownLoadFileDetals[i].FileType <= 535))
                        {
                            byte UpdatingFlag = 4;

                            // Parts 3 to 8 take bits 4 to 128. For example, type 532 gives 4 << 2
                            // = 16 and is labelled part 532 − 527 = 5. Type 535 gives 4 << 5 =
                            // 128, the highest bit a byte holds.
                            UpdatingFlag <<= (mDownLoadFileDetals[i].FileType - 530);
                            mUpdatingPcmFlags += UpdatingFlag;
                            NameString = "PCM";
                            MsgString = (mDownLoadFileDetals[i].FileType - 527).ToString();
                        }

                        else if ((mDownLoadFileDetals[i].FileType >= 546) && (mDownLoadFileDetals[i].FileType <= 551))
                        {
                            byte UpdatingFlag = 4;

                            // Same scheme for the TCM: type 546 gives bit 4 and label 3, and type
                            // 551 gives bit 128 and label 8.
                            UpdatingFlag <<= (mDownLoadFileDetals[i].FileType - 546);
                            mUpdatingTcmFlags += UpdatingFlag;
                            NameString = "TCM";
                            MsgString = (mDownLoadFileDetals[i].FileType - 543).ToString();
                        }

                        AddStatusMsg("Downloading " + NameString + " Tune " + MsgString + " file. File " + ((i + 1)).ToString() + " of " + NumberOfUpdates.ToString() + "." + newLine);

                    }
                    else if (mDownLoadFileDetals[i].FileType == 256)
                    {
                        // Types 256 and 257 are the stock PCM and TCM files. They mark a tune
                        // update but set no part bits.
                        mHasTuneFileToUpdate = true;
                        AddStatusMsg("Downloading PCM Stock file. File " + ((i + 1)).ToString() + " of " + NumberOfUpdates.ToString() + "." + newLine);
                    }
                    else if (mDownLoadFileDetals[i].FileType == 257)
                    {
                        mHasTuneFileToUpdate = true;
                        AddStatusMsg("Downloading TCM Stock file. File " + ((i + 1)).ToString() + " of " + NumberOfUpdates.ToString() + "." + newLine);
                    }
                    else
                    {
                        // An unrecognised type stops the whole download before anything for that
                        // entry is fetched.
                        mErrorCode = 794;
                        WriteError(mErrorCode, null);
                        return false;
                    }

                    if (DownloadFileFromUpdateServer(ref mDownLoadFileDetals[i]) == false)
                    {
                        mErrorCode = 792;
                        WriteError(mErrorCode, null);
                        return false;
                    }

                    if (mDownLoadFileDetals[i].IsCompressed == true)
                    {
                        Byte[] UnzippedFile = new byte[0];

                        UnzippedFile = UnzipFile(mDownLoadFileDetals[i].File);
                        // The unzipped bytes replace the download as they are; FileSize and
                        // FileChecksum are not compared here.
                        mDownLoadFileDetals[i].File = UnzippedFile;

                    }

                    if (UserCanceled)
                    {
                        mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServerSuccess;

                    }
                }


                return true;
            }
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 793;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }

        /// <summary>
        /// Compresses a byte array into one complete gzip image in memory. The GZipStream is
        /// created with leaveOpen true, so closing it writes the final gzip data but keeps the
        /// MemoryStream readable. The stream is then rewound and its whole length copied into the
        /// returned array.
        /// </summary>
        public byte[] ZipFile(ref byte[] FileIn)
        {
            GZipStream CompressionStream;
            Byte[] ZippedFile;
            MemoryStream InMemoryZip = new MemoryStream();

            CompressionStream = new GZipStream(InMemoryZip, CompressionMode.Compress, true);
            CompressionStream.Write(FileIn, 0, FileIn.Length);
            CompressionStream.Flush();
            CompressionStream.Close();

            ZippedFile = new Byte[InMemoryZip.Length];

            InMemoryZip.Position = 0;
            InMemoryZip.Read(ZippedFile, 0, (int)InMemoryZip.Length);

            return ZippedFile;
        }
        /// <summary>
        /// Compresses FileIn and returns true only if unzipping the result gives back the same
        /// length and bytes. ZippedFileOut must be non-null on entry and is replaced by the
        /// compressed array only on success. On any false return it keeps what it had.
        /// </summary>
        public bool ZipFile(ref byte[] FileIn, ref byte[] ZippedFileOut)
        {
            byte[] ZippedFile;
            byte[] UnzippedFile;
            bool rc = false;

            ZippedFile = ZipFile(ref FileIn);
            UnzippedFile = UnzipFile(ZippedFile);
            rc = false;
            if (UnzippedFile.Length != FileIn.Length)
            {
                return false;
            }

            rc = true;
            for (int i = 0; i < UnzippedFile.Length; i++)
            {
                if (UnzippedFile[i] != FileIn[i])
                {
                    rc = false;
                    break;
                }
            }

            if (rc == false)
            {
                return false;
            }

            // A null ZippedFileOut is treated as failure even though compression and the
            // round-trip check both succeeded.
            if (ZippedFileOut == null)
            {
                return false;
            }

            ZippedFileOut = ZippedFile;

            return true;
        }

        /// <summary>
        /// Decompresses a gzip image in two passes, because the decompressed size is not known in
        /// advance. The first pass counts bytes with ReadByte, then the input is rewound and a new
        /// GZipStream fills an array of exactly that size. Input that is not valid gzip makes
        /// GZipStream throw, and the exception reaches the caller. Empty decompressed content gives
        /// a zero-length array.
        /// </summary>
        byte[] UnzipFile(byte[] FileIn)
        {
            GZipStream CompressionStream;
            Byte[] UnzippedFile;
            int UnzippedLength = 0;
            int BufferLength = 1000;

            MemoryStream InMemoryZip = new MemoryStream();
            InMemoryZip.Write(FileIn, 0, FileIn.Length);
            CompressionStream = new GZipStream(InMemoryZip, CompressionMode.Decompress, true);

            InMemoryZip.Position = 0;
            // Counting pass: each byte read adds one until ReadByte returns -1 at the end of the
            // compressed data.
            for (; ; )
            {
                int BytesByte = CompressionStream.ReadByte();
                if (BytesByte != -1)
                {
                    UnzippedLength++;
                }
                else
                {
                    break;
                }
            }

            // Rewinds the shared MemoryStream so the second GZipStream starts again at the gzip
            // header.
            InMemoryZip.Position = 0;
            UnzippedFile = new Byte[UnzippedLength];

            CompressionStream = new GZipStream(InMemoryZip, CompressionMode.Decompress, true);
            CompressionStream.BaseStream.Position = 0;
            int Position = 0;
            BufferLength = 1000;
            // Chunks are at most 1000 bytes and never larger than the output, so a short file is
            // read in one chunk.
            if(BufferLength > UnzippedFile.Length)
            {
                BufferLength = UnzippedFile.Length;
            }
            for (; ; )
            {
                // Read may return fewer bytes than asked for, so Position follows the count
                // actually returned, not BufferLength.
                int BytesRead = CompressionStream.Read(UnzippedFile, Position, BufferLength);
                if (BytesRead == 0)
                {
                    break;
                }

                Position += BytesRead;
                // Shrinks the last chunk so Read never writes past the end of the array. For
                // example, with 2,500 bytes it reads 1000, 1000 and then 500. BufferLength then
                // becomes 0 and the next Read returns 0, which ends the loop.
                if((Position + BufferLength) > UnzippedFile.Length)
                    BufferLength = UnzippedFile.Length - Position;

            }


            return UnzippedFile;

        }

        /// <summary>
        /// Fetches the details of the single core update application file, downloads it and checks
        /// that its length matches FileSize, storing it in mCoreRpgDownLoadFileDetals. The file is
        /// not decompressed or checksummed here. It is reported as file 1 of mTotalUpdateCount,
        /// which is why GetFileDownloadInfoFromUdapteServer shifts its own numbering by one.
        /// </summary>
        bool GetCoreReprogrammerFileDownloadInfoFromUdapteServer()
        {
            try
            {

                int NumberOfUpdates = mDeviceDetailsIn.NumberOfUpdates;

                TunerUpdate1.S_Header Header = new TunerUpdate1.S_Header();
                Header.Username = "SERVICE_USERNAME_2";
                Header.Password = "SERVICE_PASSWORD_2";
                mUs.S_HeaderValue = Header;
                mUs.Timeout = 20000;

                mCoreRpgDownLoadFileDetals = mUs.GetCCDownloadFileDetails(mDeviceDetailsIn);

                // A missing entry and a zero FileSize both count as no core update being
                // available.
                if (mCoreRpgDownLoadFileDetals == null || mCoreRpgDownLoadFileDetals.FileSize == 0)
                {
                    mErrorCode = 788;
                    WriteError(mErrorCode, null);
                    return false;
                }

                AddStatusMsg("Downloading core update application, File 1 of " + mTotalUpdateCount.ToString() + "." + newLine);

                if (DownloadFileFromUpdateServer(ref mCoreRpgDownLoadFileDetals) == false)
                {
                    mErrorCode = 789;
                    WriteError(mErrorCode, null);
                    return false;
                }
                // On a length mismatch, up to 4096 bytes of the file are added to
                // mErrorFileContents before error 796 is reported.
                if ((UInt64)mCoreRpgDownLoadFileDetals.FileSize != (UInt64)mCoreRpgDownLoadFileDetals.File.Length)
                {
                    for (int j = 0; (j < mCoreRpgDownLoadFileDetals.File.Length) && (j < 4096); j++)
                    {
                        mErrorFileContents += ((char)mCoreRpgDownLoadFileDetals.File[j]).ToString();
                    }
                    mErrorCode = 796;
                    WriteError(mErrorCode, null);
                    return false;
                }
                return true;
            }
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 790;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }
    }
}
