/*
 * Reads flash memory, an optional platform-config header and a KAM database from the connected
 * tuner. It also sends flash and calibration images to the update server in chunks, and writes a
 * core update file to the tuner, then checks the version the tuner reports after it restarts.
 * Device reads find their target segment by memory type in mDeviceIdentificationInfoData.MemoryMap
 * and keep their results in form fields. UploadFlashToUpdateServer later sends what
 * ReadExternalFlashFromDevice left in mFlashFile and mFlashUploadDetail. Every method reports its
 * outcome through the shared fields mErrorCode, mErrorMsg and mUpdateLoopStatus, and some also
 * write to the status log and progress bar.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using DeviceInternetUpdate_Net2.TunerUpdate1;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        /// <summary>
        /// Runs a state machine: Start, find the flash segment, read it, then find and read the
        /// header segment when one applies, choose a save folder, save and compress, and end in
        /// Success or Error. It returns true only through the Success state. Success leaves the
        /// image in mFlashFile and its sizes and compression flag in mFlashUploadDetail, ready for
        /// UploadFlashToUpdateServer.
        /// </summary>
        private bool ReadExternalFlashFromDevice()
        {
            bool status = false;
            string saveFilePath = "";

            // Error fields are cleared first so that the "only if still zero" checks after device
            // calls can tell whether that call set a code of its own.
            mErrorCode = 0;
            mErrorMsg = "";

            bool isMemMapSegFound = false;
            // md holds the segment descriptor that the read states pass by ref to the comm layer.
            // It is reused for the flash segment and then for the header segment.
            DeviceMemoryMap md = new DeviceMemoryMap();

            ReadFlashStates mFlashState = ReadFlashStates.Undefined;

            // The map length is taken once, so both segment searches scan the same entries.
            int memoryMapLength = mDeviceIdentificationInfoData.MemoryMap.Length;

            // A fresh detail record is built on every call, so no sizes or flags carry over from
            // an earlier read. FileSize and HeaderFileSize start at zero and are filled in from
            // the matched segments.
            mFlashUploadDetail = new FlashUploadDetail();
            mFlashUploadDetail.DeviceSerialNumber = mDeviceDetailsIn.DeviceSerialNumber;
            mFlashUploadDetail.VIN = mDeviceDetailsIn.VIN;
            mFlashUploadDetail.FileSize = 0;
            mFlashUploadDetail.HeaderFileSize = 0;
            mFlashUploadDetail.HasHeaderFile = false;

            mFlashState = ReadFlashStates.Start;
            
            // Each case sets the next state and breaks. The loop stops only after Error or Success
            // has set Exit, so every path ends by setting mUpdateLoopStatus and status.
            while (mFlashState != ReadFlashStates.Exit)
            {
                switch (mFlashState)
                {
                    case (ReadFlashStates.Start):
                        status = false;
                        // Only the two HW2368 hardware types carry a separate platform-config
                        // header. This flag decides whether the header states run and whether a
                        // second file is saved and uploaded.
                        if (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V1
                            || mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V2)
                        {
                            mFlashUploadDetail.HasHeaderFile = true;
                        }
                        else
                        {
                            mFlashUploadDetail.HasHeaderFile = false;
                        }
                        mFlashState = ReadFlashStates.GetMemorySegmentForFlashFile;
                        break;
                    case (ReadFlashStates.GetMemorySegmentForFlashFile):
                        // Takes the first mtFlash entry in the map. FileSize is first the raw
                        // segment size, which matches the buffer allocated in the next state, and
                        // is replaced later if compression succeeds.
                        for (int i = 0; i < memoryMapLength; i++)
                        {
                            if (mDeviceIdentificationInfoData.MemoryMap[i].memoryType == DeviceIdentificationInfoData.MemoryType.mtFlash)
                            {
                                mFlashUploadDetail.FileSize = mDeviceIdentificationInfoData.MemoryMap[i].memorySize;
                                md = mDeviceIdentificationInfoData.MemoryMap[i];
                                isMemMapSegFound = true;
                                break;
                            }
                        }

                        if (isMemMapSegFound)
                        {
                            mFlashState = ReadFlashStates.ReadFlashFromDevice;
                        }
                        else
                        {
                            // No flash segment in the map means nothing can be read. Error code
                            // 266 is set and the read state is skipped.
                            mErrorCode = 266;
                            mFlashState = ReadFlashStates.Error;
                        }
                        break;
                    case (ReadFlashStates.ReadFlashFromDevice):
                        mFlashFile = new FlashFile();
                        // The buffer is sized to exactly the segment's memorySize before the comm
                        // call fills it through ref.
                        mFlashFile.File = new byte[md.memorySize];
                        if (!mPP4FtdiComm.ReadExternalFlashFromDevice(ref md, ref mFlashFile.File))
                        {
                            // A code already set during the failed read is kept. 267 is used only
                            // when none was set.
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 267;
                            }
                            mFlashState = ReadFlashStates.Error;
                        }
                        else
                        {
                            // Devices without a header skip straight to choosing the save path, so
                            // mFlashFile.HeaderFile is never allocated for them.
                            if (mFlashUploadDetail.HasHeaderFile)
                            {
                                mFlashState = ReadFlashStates.GetMemorySegmentForHeader;
                            }
                            else
                            {
                                mFlashState = ReadFlashStates.CheckSavePath;
                            }
                        }
                        break;
                    case (ReadFlashStates.GetMemorySegmentForHeader):
                        // md and the found flag still describe the flash segment, so both are
                        // reset before searching for the mtPlatformConfig entry. Without the
                        // reset, a missing header segment would look found.
                        md = new DeviceMemoryMap();
                        isMemMapSegFound = false;
                        for (int i = 0; i < memoryMapLength; i++)
                        {
                            if (mDeviceIdentificationInfoData.MemoryMap[i].memoryType == DeviceIdentificationInfoData.MemoryType.mtPlatformConfig)
                            {
                                mFlashUploadDetail.HeaderFileSize = mDeviceIdentificationInfoData.MemoryMap[i].memorySize;
                                md = mDeviceIdentificationInfoData.MemoryMap[i];
                                isMemMapSegFound = true;
                                break;
                            }
                        }

                        if (isMemMapSegFound)
                        {
                            mFlashState = ReadFlashStates.ReadHeaderFileFromDevice;
                        }
                        else
                        {
                            // A header device whose map lacks a platform-config segment fails with
                            // 269, even though the flash read already succeeded.
                            mErrorCode = 269;
                            mFlashState = ReadFlashStates.Error;
                        }
                        break;
                    case (ReadFlashStates.ReadHeaderFileFromDevice):
                        // As with the flash buffer, HeaderFile is sized to the segment, so
                        // HeaderFileSize and HeaderFile.Length agree for the upload loop.
                        mFlashFile.HeaderFile = new byte[md.memorySize];
                        if (!mPP4FtdiComm.ReadExternalFlashFromDevice(ref md, ref mFlashFile.HeaderFile))
                        {
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 270;
                            }
                            mFlashState = ReadFlashStates.Error;
                        }
                        else
                        {
                            mFlashState = ReadFlashStates.CheckSavePath;
                        }
                        break;
                    case (ReadFlashStates.CheckSavePath):
                        // The save folder is a "files" subfolder beside the running executable.
                        // Path.GetDirectoryName drops the executable's own file name.
                        saveFilePath = Path.GetDirectoryName(Application.ExecutablePath) + @"\files";
                        if (!System.IO.Directory.Exists(saveFilePath))
                        {
                            try
                            {
                                System.IO.Directory.CreateDirectory(saveFilePath);
                                mFlashState = ReadFlashStates.SaveToDisk;
                            }
                            catch (Exception kcd)
                            {
                                // If the folder cannot be created, the state jumps straight to
                                // Success. Both the disk save and the compression step in
                                // SaveToDisk are skipped, so mFlashFile.File stays raw and
                                // FileSize stays the segment size.
                                mFlashState = ReadFlashStates.Success;
                            }
                        }
                        else
                        {
                            mFlashState = ReadFlashStates.SaveToDisk;
                        }
                        break;
                    case (ReadFlashStates.SaveToDisk):

                        // The date suffix is month-day-year taken from the local clock, with no
                        // zero padding, joined by hyphens and led by an underscore.
                        string savePrefix = "_" + DateTime.Now.Month.ToString() + "-" + DateTime.Now.Day.ToString() + "-" + DateTime.Now.Year.ToString();

                        string saveFlashFilename = mDeviceDetailsIn.DeviceSerialNumber.ToString() + savePrefix + "_flash_1.gz";
                        string savePCLFilename = mDeviceDetailsIn.DeviceSerialNumber.ToString() + savePrefix + "_pcl_1.bin";
                        byte[] tempFile = new byte[0];
                        int cnt = 1;

                        // saveFilePath is set by CheckSavePath before this state runs. An empty
                        // flash buffer skips the disk save, but the compression step further down
                        // still runs.
                        if (saveFilePath != "" && mFlashFile.File.Length != 0)
                        {
                            saveFlashFilename = saveFilePath + "\\" + saveFlashFilename;

                            bool flashNameFound = false;
                            bool pclNameFound = false;

                            string saveTestFilename = saveFlashFilename;
                            // Looks for the first unused name, starting at _flash_1.gz. Because
                            // cnt++ is post-increment, the second test repeats _flash_1 and the
                            // first variant actually tried is _flash_2. If no free name turns up
                            // within the loop limit, flashNameFound stays false and nothing is
                            // written to disk.
                            while (!flashNameFound && cnt < 100)
                            {
                                if (File.Exists(saveTestFilename))
                                {
                                    saveTestFilename = saveFlashFilename.Replace("_flash_1.gz", "_flash_" + cnt++ + ".gz");
                                }
                                else
                                {
                                    flashNameFound = true;
                                    saveFlashFilename = saveTestFilename;
                                }
                            }

                            // The counter is reset so the header file gets its own numbering
                            // search, starting from _pcl_1.bin, with the same post-increment
                            // pattern and the same limit of 100 as the flash name search above.
                            cnt = 1;
                            savePCLFilename = saveFilePath + "\\" + savePCLFilename;
                            saveTestFilename = savePCLFilename;
                            // The header name is searched for only when a non-empty header was
                            // read. Otherwise pclNameFound stays false and no header file is
                            // written.
                            if (mFlashUploadDetail.HasHeaderFile && mFlashFile.HeaderFile.Length != 0)
                            {
                                while (!pclNameFound && cnt < 100)
                                {
                                    if (File.Exists(saveTestFilename))
                                    {
                                        saveTestFilename = savePCLFilename.Replace("_pcl_1.bin", "_pcl_" + cnt++ + ".bin");
                                    }
                                    else
                                    {
                                        pclNameFound = true;
                                        savePCLFilename = saveTestFilename;
                                    }
                                }
                            }

                            // The flash file on disk is compressed and then passed through
                            // Tools.EncryptFile. tempFile keeps the compressed bytes before
                            // encryption, and those are what the upload uses further down.
                            if (flashNameFound)
                            {
                                FileStream fw = new FileStream(@saveFlashFilename, System.IO.FileMode.Create, FileAccess.Write);

                                try
                                {
                                    if (ZipFile(ref mFlashFile.File, ref tempFile))
                                    {
                                        byte[] bytes = Tools.EncryptFile(ref tempFile);
                                        fw.Write(bytes, 0, bytes.Length);
                                        fw.Flush();
                                        fw.Close();
                                    }
                                }
                                catch (Exception kde)
                                {
                                    // Write errors are swallowed. The finally block still closes
                                    // the stream and marks Success, so a failed disk save does not
                                    // fail the read.
                                    string S = kde.Message;
                                }
                                finally
                                {
                                    fw.Dispose();
                                    mFlashState = ReadFlashStates.Success;
                                }

                                // The header file is written raw, with no compression or
                                // encryption. It is written only if the flash name was also found.
                                if (pclNameFound && mFlashUploadDetail.HasHeaderFile && mFlashFile.HeaderFile.Length != 0)
                                {

                                    fw = new FileStream(@savePCLFilename, System.IO.FileMode.Create, FileAccess.Write);

                                    try
                                    {
                                        fw.Write(mFlashFile.HeaderFile, 0, mFlashFile.HeaderFile.Length);
                                        fw.Flush();
                                        fw.Close();
                                    }
                                    catch (Exception kde)
                                    {
                                        string S = kde.Message;
                                    }
                                    finally
                                    {
                                        fw.Dispose();
                                        mFlashState = ReadFlashStates.Success;
                                    }
                                }
                            }
                        }

                        // An empty tempFile means the disk save did not compress, either because
                        // it was skipped or because ZipFile failed. Compression is tried here so
                        // the upload can still use a compressed image. A non-empty tempFile is
                        // reused, so the image is not compressed twice.
                        if (tempFile.Length == 0)
                        {
                            if (ZipFile(ref mFlashFile.File, ref tempFile))
                            {
                                mFlashUploadDetail.IsCompressed = true;
                                mFlashFile.File = tempFile;
                                // FileSize is replaced by the compressed length.
                                // UploadFlashToUpdateServer copies FileSize bytes out of
                                // mFlashFile.File, so the two must agree.
                                mFlashUploadDetail.FileSize = (uint)tempFile.Length;
                            }
                            else
                            {
                                // If compression fails, File keeps the raw image and FileSize
                                // keeps the segment size, which still match each other.
                                mFlashUploadDetail.IsCompressed = false;
                            }
                        }
                        else
                        {
                            mFlashUploadDetail.IsCompressed = true;
                            mFlashFile.File = tempFile;
                            mFlashUploadDetail.FileSize = (uint)tempFile.Length;
                        }

                        // Reaching here means Success regardless of whether anything was saved to
                        // disk or compressed.
                        mFlashState = ReadFlashStates.Success;
                        break;
                    case (ReadFlashStates.Error):
                        // Every failure path ends here. It records the failed read status and
                        // writes the code set by the state that failed.
                        mUpdateLoopStatus = UpdateLoopStates.ReadExternalFlashError;
                        WriteError(mErrorCode, null);
                        status = false;
                        mFlashState = ReadFlashStates.Exit;
                        break;
                    case (ReadFlashStates.Success):
                        mUpdateLoopStatus = UpdateLoopStates.ReadExternalFlashSuccess;
                        status = true;
                        mFlashState = ReadFlashStates.Exit;
                        break;
                    case (ReadFlashStates.Exit):
                        break;
                }
            }
            return status;
        }

        /// <summary>
        /// Uses the same state enumeration as the flash read, but only the find, read, Error and
        /// Success states. It returns the bytes read rather than a flag: on a missing segment the
        /// result is the empty array made at the start, and on a failed read it is whatever the
        /// comm call left in kamDb.
        /// </summary>
        private byte[] ReadKamDbFromDevice()
        {
            byte[] kamDb = new byte[0];
            mErrorCode = 0;
            mErrorMsg = "";

            bool isMemMapSegFound = false;
            DeviceMemoryMap md = new DeviceMemoryMap();

            ReadFlashStates mFlashState = ReadFlashStates.Undefined;

            // The map length is cached once for the segment search below.
            int memoryMapLength = mDeviceIdentificationInfoData.MemoryMap.Length;

            mFlashState = ReadFlashStates.Start;

            // The start, error and success messages go to the status log, so the user sees the
            // outcome of the KAM read whatever the result.
            AddStatusMsg("Reading KAM Database from Loader..." + newLine);

            while (mFlashState != ReadFlashStates.Exit)
            {
                switch (mFlashState)
                {
                    case (ReadFlashStates.Start):
                        mFlashState = ReadFlashStates.GetMemorySegmentForFlashFile;
                        break;
                    case (ReadFlashStates.GetMemorySegmentForFlashFile):
                        for (int i = 0; i < memoryMapLength; i++)
                        {
                            // The first entry of type mtKamDb is used. No size is recorded from
                            // it, because the comm call below supplies the buffer.
                            if (mDeviceIdentificationInfoData.MemoryMap[i].memoryType == DeviceIdentificationInfoData.MemoryType.mtKamDb)
                            {
                                md = mDeviceIdentificationInfoData.MemoryMap[i];
                                isMemMapSegFound = true;
                                break;
                            }
                        }

                        if (isMemMapSegFound)
                        {
                            mFlashState = ReadFlashStates.ReadFlashFromDevice;
                        }
                        else
                        {
                            mErrorCode = 330;
                            mFlashState = ReadFlashStates.Error;
                        }
                        break;
                    case (ReadFlashStates.ReadFlashFromDevice):
                        // Unlike the flash read, no buffer is pre-sized here. kamDb is passed by
                        // ref, so its final length comes from that call. A code already set during
                        // the call is kept, otherwise 331 is used.
                        if (!mPP4FtdiComm.ReadKamDbFromDevice(ref md, ref kamDb))
                        {
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 331;
                            }
                            mFlashState = ReadFlashStates.Error;
                        }
                        else
                        {
                            mFlashState = ReadFlashStates.Success;
                        }
                        break;
                    case (ReadFlashStates.Error):
                        // This reuses the external-flash statuses in mUpdateLoopStatus, so callers
                        // cannot tell a KAM read from a flash read by status alone.
                        mUpdateLoopStatus = UpdateLoopStates.ReadExternalFlashError;
                        WriteError(mErrorCode, null);
                        mFlashState = ReadFlashStates.Exit;
                        AddStatusMsg("Error Reading KAM Database from Loader..." + newLine);
                        break;
                    case (ReadFlashStates.Success):
                        mUpdateLoopStatus = UpdateLoopStates.ReadExternalFlashSuccess;
                        AddStatusMsg("Successfully Read KAM Database from Loader..." + newLine);
                        mFlashState = ReadFlashStates.Exit;
                        break;
                    case (ReadFlashStates.Exit):
                        break;
                }
            }

            return kamDb;
        }

        /// <summary>
        /// Sends the flash image and, for header devices, the header image to the update server.
        /// The steps run in order: prepare, chunked flash upload, chunked header upload,
        /// completion. It returns true only after FlashUpLoadComplete succeeds. Any failed step
        /// sets its own error code and SendFlashToServerError and returns at once.
        /// </summary>
        private bool UploadFlashToUpdateServer()
        {
            try
            {
                // When EnableProxy fails, this returns false without setting an error code or
                // changing mUpdateLoopStatus.
                if (!EnableProxy()) 
                {
                    return false;
                }

                // The client timeout is set before the first service call and applies to every
                // call that follows.
                mUs.Timeout = 20000;

                // The service header is swapped before each phase: one credential pair for the
                // prepare call, a second for chunk uploads, and a third for completion.
                S_Header sHeader = new S_Header();

                sHeader.Username = "<update-service-user-1>";
                sHeader.Password = "<update-service-password-1>";

                mUs.S_HeaderValue = sHeader;

                byte[] buffer = new byte[40960];
                uint location;
                uint chunkSize;
                uint totalBytes;

                // After ReadExternalFlashFromDevice, FileSize equals mFlashFile.File.Length,
                // whether or not the image was compressed. This lets the chunk copies below stay
                // inside the array.
                totalBytes = mFlashUploadDetail.FileSize;

                tsPbar.Minimum = 0;
                tsPbar.Value = 0;
                // The uint size is cast to int for the progress bar, and the bar tracks bytes
                // sent.
                tsPbar.Maximum = (int)totalBytes;

                // The detail record, with its serial number, VIN, sizes and compression flag, goes
                // to the server before any data is sent.
                if (!mUs.PrepareForFlashUpload(mFlashUploadDetail))
                {
                    mUpdateLoopStatus = UpdateLoopStates.SendFlashToServerError;
                    Application.DoEvents();
                    mErrorCode = 784;
                    return false;
                }

                // The label reports "1 of 2" only when a header file will follow the flash image.
                if (mFlashUploadDetail.HasHeaderFile)
                {
                    tsStatusLabel.Text = "Sending file 1 of 2...";
                }
                else
                {
                    tsStatusLabel.Text = "Sending file 1 of 1...";
                }

                Application.DoEvents();

                // The chunk-upload credentials are set once here and stay in place for every
                // UploadFile call in the loop.
                sHeader = new S_Header();
                sHeader.Username = "<update-service-user-2>";
                sHeader.Password = "<update-service-password-2>";

                mUs.S_HeaderValue = sHeader;

                // The offset advances by the chunk just sent. For example, 100000 bytes go as
                // 40960, 40960 and 18080, at offsets 0, 40960 and 81920. A zero FileSize sends no
                // chunks and goes straight on to completion.
                for (location = 0; location < totalBytes; )
                {
                    if ((totalBytes - location) < 40960)
                    {
                        chunkSize = (totalBytes - location);
                    }
                    else
                    {
                        chunkSize = 40960;
                    }
                    // A new buffer of exactly chunkSize bytes is made for each chunk, so the last,
                    // shorter chunk carries no stale tail bytes.
                    buffer = new byte[(int)chunkSize];

                    Array.Copy(mFlashFile.File, location, buffer, 0, chunkSize);
                    // The offset and length travel with each chunk. A return of 0 from UploadFile
                    // counts as failure and stops the upload with code 785.
                    if (mUs.UploadFile(buffer, location, chunkSize) == 0)
                    {
                        mErrorCode = 785;
                        mUpdateLoopStatus = UpdateLoopStates.SendFlashToServerError;
                        return false;
                    }
                    else
                    {
                        location += chunkSize;
                        tsPbar.Value = (int)location;
                        Application.DoEvents();
                    }
                }

                Application.DoEvents();

                // The header goes in a second chunked pass through UploadHeaderFile, with the
                // progress bar reset to its size.
                if (mFlashUploadDetail.HasHeaderFile)
                {
                    tsStatusLabel.Text = "Sending file 2 of 2...";
                    Application.DoEvents();

                    sHeader = new S_Header();
                    sHeader.Username = "<update-service-user-2>";
                    sHeader.Password = "<update-service-password-2>";

                    mUs.S_HeaderValue = sHeader;

                    // HeaderFileSize is the platform-config segment size, which equals
                    // HeaderFile.Length because the read buffer was sized from the same segment.
                    totalBytes = mFlashUploadDetail.HeaderFileSize;

                    tsPbar.Minimum = 0;
                    tsPbar.Value = 0;
                    tsPbar.Maximum = (int)totalBytes;

                    for (location = 0; location < totalBytes; )
                    {
                        if ((totalBytes - location) < 40960)
                        {
                            chunkSize = (totalBytes - location);
                        }
                        else
                        {
                            chunkSize = 40960;
                        }
                        buffer = new byte[(int)chunkSize];

                        Array.Copy(mFlashFile.HeaderFile, location, buffer, 0, chunkSize);
                        if (mUs.UploadHeaderFile(buffer, location, chunkSize) == 0)
                        {
                            mErrorCode = 833;
                            mUpdateLoopStatus = UpdateLoopStates.SendFlashToServerError;
                            return false;
                        }
                        else
                        {
                            location += chunkSize;
                            tsPbar.Value = (int)location;
                            Application.DoEvents();
                        }
                    }

                }

                // Completion uses the third credential pair and is reached only after every chunk
                // of both files was accepted.
                sHeader = new S_Header();
                sHeader.Username = "<update-service-user-3>";
                sHeader.Password = "<update-service-password-3>";

                mUs.S_HeaderValue = sHeader;

                if (!mUs.FlashUpLoadComplete())
                {
                    mErrorCode = 786;
                    mUpdateLoopStatus = UpdateLoopStates.SendFlashToServerError;
                    return false;
                }

                // The success status is set only after the server confirms completion.
                mUpdateLoopStatus = UpdateLoopStates.SendFlashToServerSuccess;

                return true;
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by the UI updates or by Array.Copy, resets
                // the bar and records code 787 along with the exception message.
                tsPbar.Minimum = 0;
                tsPbar.Value = 0;
                mErrorMsg = e.Message;
                string stackTrace = e.StackTrace;
                mErrorCode = 787;
                WriteError(mErrorCode, e);
                mUpdateLoopStatus = UpdateLoopStates.SendFlashToServerError;
                return false;
            }
        }

        /// <summary>
        /// Uploads each calibration file in turn, matching mCalibrationUploadDetail[i] with
        /// mCalibrationFiles[i]. For each file it compresses when possible, prepares, sends
        /// 4096-byte chunks and completes. The first failing step returns false, and any files
        /// already completed stay completed.
        /// </summary>
        private bool UploadCalibrationToUpdateServer()
        {
            try
            {
                if (!EnableProxy())
                {
                    return false;
                }

                S_Header sHeader;

                byte[] buffer = new byte[4096];
                uint location;
                uint chunkSize;
                uint totalBytes;

                // The count comes from the detail array, so mCalibrationFiles needs at least as
                // many entries.
                for (int i = 0; i < mCalibrationUploadDetail.Length; i++)
                {
                    sHeader = new S_Header();
                    sHeader.Username = "<update-service-user-1>";
                    sHeader.Password = "<update-service-password-1>";

                    mUs.S_HeaderValue = sHeader;
                    // A non-empty file is replaced by its compressed form when ZipFile succeeds.
                    // Either way, FileSize is set to the length actually held, so the chunk loop
                    // matches the buffer.
                    if (mCalibrationFiles[i].File.Length != 0)
                    {
                        byte[] temp = new byte[0];
                        if (ZipFile(ref mCalibrationFiles[i].File, ref temp))
                        {
                            mCalibrationFiles[i].File = temp;
                            mCalibrationUploadDetail[i].IsCompressed = true;
                        }
                        // If compression fails, IsCompressed is not changed here and keeps
                        // whatever value the detail already had.
                        mCalibrationUploadDetail[i].FileSize = (uint)mCalibrationFiles[i].File.Length;
                    }
                    else
                    {
                        // An empty file is marked uncompressed and keeps its existing FileSize.
                        mCalibrationUploadDetail[i].IsCompressed = false;
                    }

                    totalBytes = mCalibrationUploadDetail[i].FileSize;

                    tsPbar.Minimum = 0;
                    tsPbar.Value = 0;
                    tsPbar.Maximum = (int)totalBytes;


                    // This uses PrepareForUpload and UpLoadComplete rather than the flash
                    // variants, once for every file.
                    if (!mUs.PrepareForUpload(mCalibrationUploadDetail[i]))
                    {
                        mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                        Application.DoEvents();
                        mErrorCode = 775;
                        return false;
                    }

                    tsStatusLabel.Text = "Communicating with update server...";
                    Application.DoEvents();

                    sHeader = new S_Header();
                    sHeader.Username = "<update-service-user-2>";
                    sHeader.Password = "<update-service-password-2>";

                    mUs.S_HeaderValue = sHeader;

                    // For example, a 10000-byte file goes as 4096, 4096 and 1808 bytes, at offsets
                    // 0, 4096 and 8192.
                    for (location = 0; location < totalBytes; )
                    {
                        if ((totalBytes - location) < 4096)
                        {
                            chunkSize = (totalBytes - location);
                        }
                        else
                        {
                            chunkSize = 4096;
                        }
                        buffer = new byte[(int)chunkSize];

                        Array.Copy(mCalibrationFiles[i].File, location, buffer, 0, chunkSize);
                        if (mUs.UploadFile(buffer, location, chunkSize) == 0)
                        {
                            mErrorCode = 776;
                            mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                            return false;
                        }
                        else
                        {
                            location += chunkSize;
                            // The bar value is capped at Maximum, because a WinForms ProgressBar
                            // throws when Value goes past Maximum.
                            if ((long)location < tsPbar.Maximum)
                            {
                                tsPbar.Value = (int)location;
                            }
                            else
                            {
                                tsPbar.Value = tsPbar.Maximum;
                            }
                            Application.DoEvents();
                        }
                    }

                    // Each file is finished with its own completion call before the next file's
                    // credentials and prepare step begin.
                    sHeader = new S_Header();
                    sHeader.Username = "<update-service-user-3>";
                    sHeader.Password = "<update-service-password-3>";

                    mUs.S_HeaderValue = sHeader;

                    if (!mUs.UpLoadComplete())
                    {
                        mErrorCode = 777;
                        mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                        return false;
                    }
                }

                // Success is set only after every file has completed.
                mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerSuccess;

                return true;
            }
            catch (Exception e)
            {
                // Exceptions set code 778 and the error status but, unlike the flash upload, are
                // not passed to WriteError.
                mErrorMsg = e.Message;
                string qz = e.StackTrace;
                mErrorCode = 778;
                mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                return false;
            }
        }

        /// <summary>
        /// This matches UploadCalibrationToUpdateServer except that it does no compression. It
        /// sends mCalibrationFiles as they are, using the FileSize and IsCompressed values already
        /// in each detail record.
        /// </summary>
        private bool UploadCalibrationDetailsForCNFLAreadyReadToUpdateServer()
        {
            try
            {
                if (!EnableProxy())
                {
                    return false;
                }

                S_Header sHeader;

                byte[] buffer = new byte[4096];
                uint location;
                uint chunkSize;
                uint totalBytes;

                for (int i = 0; i < mCalibrationUploadDetail.Length; i++)
                {
                    sHeader = new S_Header();
                    sHeader.Username = "<update-service-user-1>";
                    sHeader.Password = "<update-service-password-1>";

                    mUs.S_HeaderValue = sHeader;

                    // Nothing here recomputes FileSize, so each detail's FileSize must already be
                    // no larger than its file's length, or the copy below throws and the upload
                    // fails with code 778.
                    totalBytes = mCalibrationUploadDetail[i].FileSize;

                    tsPbar.Minimum = 0;
                    tsPbar.Value = 0;
                    tsPbar.Maximum = (int)totalBytes;


                    if (!mUs.PrepareForUpload(mCalibrationUploadDetail[i]))
                    {
                        mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                        Application.DoEvents();
                        mErrorCode = 775;
                        return false;
                    }

                    tsStatusLabel.Text = "Communicating with update server...";
                    Application.DoEvents();

                    sHeader = new S_Header();
                    sHeader.Username = "<update-service-user-2>";
                    sHeader.Password = "<update-service-password-2>";

                    mUs.S_HeaderValue = sHeader;

                    for (location = 0; location < totalBytes; )
                    {
                        if ((totalBytes - location) < 4096)
                        {
                            chunkSize = (totalBytes - location);
                        }
                        else
                        {
                            chunkSize = 4096;
                        }
                        buffer = new byte[(int)chunkSize];

                        // Offsets and chunk sizes follow the same 4096-byte pattern as the
                        // compressing variant.
                        Array.Copy(mCalibrationFiles[i].File, location, buffer, 0, chunkSize);
                        if (mUs.UploadFile(buffer, location, chunkSize) == 0)
                        {
                            mErrorCode = 776;
                            mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                            return false;
                        }
                        else
                        {
                            location += chunkSize;
                            if ((long)location < tsPbar.Maximum)
                            {
                                tsPbar.Value = (int)location;
                            }
                            else
                            {
                                tsPbar.Value = tsPbar.Maximum;
                            }
                            Application.DoEvents();
                        }
                    }

                    sHeader = new S_Header();
                    sHeader.Username = "<update-service-user-3>";
                    sHeader.Password = "<update-service-password-3>";

                    mUs.S_HeaderValue = sHeader;

                    if (!mUs.UpLoadComplete())
                    {
                        mErrorCode = 777;
                        mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                        return false;
                    }
                }

                mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerSuccess;

                return true;
            }
            catch (Exception e)
            {
                mErrorMsg = e.Message;
                string qz = e.StackTrace;
                mErrorCode = 778;
                mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServerError;
                return false;
            }
        }


        /// <summary>
        /// Writes the downloaded core file into the device segment whose memory type matches the
        /// file type. It then reopens the port and waits, until the wait flag is set, for the
        /// restarted tuner to report its core version. It returns true only when the reported
        /// version equals the downloaded file's Version, after which the serial-number record is
        /// updated on the server. The finally block restores the cancel button cursor on every
        /// exit.
        /// </summary>
        private bool SendCcUpdatesToDevice()
        {
            bool status = false;
            bool isFileLocationFoundInMemMap = false;
            bool isVersionSame = false;
            byte[] buffer = new byte[2];
            byte[] readBuf = new byte[4];
            uint reportedCoreVersion = 0;
            uint readCnt = 0;
            mErrorCode = 0;
            mErrorMsg = "";

            // mUpdatesSent is shown before it is incremented, so the count displayed is the value
            // the caller left in place.
            AddStatusMsg("Writing core update application, File " + mUpdatesSent + " of " + mTotalUpdateCount + " to the Tuner." + newLine);

            btnCancel.Cursor = Cursors.WaitCursor;
            try
            {
                isFileLocationFoundInMemMap = false;
                // The first map entry whose memory type equals the file's FileType is used. The
                // loop breaks after that one write.
                for (int i = 0; i < mDeviceIdentificationInfoData.MemoryMap.Length; i++)
                {
                    if (mCoreRpgDownLoadFileDetals.FileType == mDeviceIdentificationInfoData.MemoryMap[i].memoryType)
                    {
                        
                        isFileLocationFoundInMemMap = true;
                        
                        
                        // A zero-byte download is refused with code 272 before anything is written
                        // to the device.
                        if (mCoreRpgDownLoadFileDetals.FileSize == 0)
                        {
                           
                            AddStatusMsg("Downloaded CC file is 0 bytes long, please contact tech support!" + newLine);
                            MessageBox.Show("The downloaded file size is only 0 bytes in size, this is an error, please contact Tech Support", "File Size 0 Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            btnCancel.Cursor = Cursors.Default;
                            mErrorCode = 272;
                            return false;
                        }
                        
                        
                        // The declared size must equal the byte array's length. For example, a
                        // FileSize of 2048 with a 2000-byte File stops here with code 286.
                        if (((int)mCoreRpgDownLoadFileDetals.FileSize) != mCoreRpgDownLoadFileDetals.File.Length)
                        {
                           
                            AddStatusMsg("Downloaded CC file size and expected file size do not match, please contact tech support!" + newLine);
                            MessageBox.Show("The downloaded CC file size does not match the expected file size, this is an error, please contact Tech Support", "File Size Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            mErrorCode = 286;
                            btnCancel.Cursor = Cursors.Default;
                            return false;
                        }

                        // Start address, segment number and segment size are copied from the
                        // matched map entry into the file details, so the comm layer writes to
                        // that segment.
                        mCoreRpgDownLoadFileDetals.StartAddress = (int)mDeviceIdentificationInfoData.MemoryMap[i].startAddress;
                        mCoreRpgDownLoadFileDetals.SegmentNumber = mDeviceIdentificationInfoData.MemoryMap[i].memorySegmentNum;
                        mCoreRpgDownLoadFileDetals.SegmentSize = (int)mDeviceIdentificationInfoData.MemoryMap[i].memorySize;

                        // The details go by ref to WriteFileToDevice. On failure, any debug
                        // receive text is logged, and code 270 is used only if no code was set
                        // during the write.
                        if (!mPP4FtdiComm.WriteFileToDevice(ref mCoreRpgDownLoadFileDetals))
                        {
                              
                            if (mPP4FtdiComm.RxDataBufForDebug != "")
                            {
                                AddStatusMsg("CC Write status code: " + mPP4FtdiComm.RxDataBufForDebug + newLine);
                            }

                            Application.DoEvents();

                            if (mPP4FtdiComm.RxDataBufForDebug != "")
                            {
                                AddStatusMsg("CC Write status code: " + mPP4FtdiComm.RxDataBufForDebug + newLine);
                            }

                            if (mErrorCode == 0)
                            {
                                mErrorCode = 270;
                            }
                            btnCancel.Cursor = Cursors.Default;
                            return false;
                        }

                        // The counter moves on only after a successful write.
                        mUpdatesSent++;

                        break;
                    }
                }

                // No map entry of the file's type means nothing was written. 271 is set only when
                // no earlier code exists.
                if (!isFileLocationFoundInMemMap)
                {
                    btnCancel.Cursor = Cursors.Default;
                    if (mErrorCode == 0)
                    {
                        mErrorCode = 271;
                    }
                   
                    AddStatusMsg("Could not find proper memory segment for CC file, please contact tech support!" + newLine);
                    return false;
                }

                // The progress display is cleared because the wait below does not report progress.
                tsPbar.Visible = false;
                tsPbar.Value = 0;
                tsStatusLabel.Text = "";
                tsStatusLabel2.Text = "";
                AddStatusMsg("Updating core, waiting on the Tuner to restart..." + newLine);

                // The hardware lines and port are set up again before listening for the restarted
                // tuner's announcement.
                mPP4FtdiComm.SetHardwareLines();
                mPP4FtdiComm.SetUpPort();

                // The flag is cleared here, and neither loop below sets it. They end on a matching
                // reply or when the flag turns true.
                mCoreRogTImerExpired = false;
                tmrCoreRpgWait.Enabled = true;
                tmrCoreRpgWait.Start();

                // The inner loop exits only on a valid reply or when the flag is set. The outer
                // body therefore runs once: it either breaks on status or finds the flag set.
                while (!mCoreRogTImerExpired)
                {
                    Application.DoEvents();

                    // The read buffer is zeroed so that bytes from an earlier read cannot pass the
                    // header check.
                    readBuf[0] = 0x00; readBuf[1] = 0x00; readBuf[2] = 0x00; readBuf[3] = 0x00;

                    while (!mCoreRogTImerExpired)
                    {
                        Application.DoEvents();
                        readCnt = mPP4FtdiComm.ReadDataDirect(ref readBuf);

                        // A reply counts only when all four bytes arrive and the first two are
                        // 0xD2 then 0xB4.
                        if (((uint)readCnt) == readBuf.Length && readBuf[0] == 0xD2 && readBuf[1] == 0xB4)
                        {
                            // Bytes 2 and 3 form a big-endian 16-bit version. For example, 0x12
                            // and 0x34 give 0x1234.
                            reportedCoreVersion = (uint)(((int)readBuf[2] << 8) &65535);
                            reportedCoreVersion += (uint)readBuf[3];
                            status = true;
                            break;
                        }
                    }

                    if (status)
                    {
                        // A reported version of 0, or one that differs from the file's Version, is
                        // logged in four-digit hex and treated as a mismatch.
                        if (reportedCoreVersion == 0)
                        {
                            isVersionSame = false;
                            AddStatusMsg("Core ver was " + reportedCoreVersion.ToString("X4") + "..." + newLine);
                        }
                        else if (reportedCoreVersion == mCoreRpgDownLoadFileDetals.Version)
                        {
                            isVersionSame = true;
                        }
                        else
                        {
                            isVersionSame = false;
                            AddStatusMsg("Core ver was " + reportedCoreVersion.ToString("X4") + "..." + newLine);
                        }

                        break;
                    }
                    else
                    {
                        // This is reached only when the wait ended without a valid reply, and it
                        // logs the flag's state.
                        AddStatusMsg("Core timeout was " + mCoreRogTImerExpired.ToString() + "..." + newLine);
                    }
                }

                // A mismatch or no reply returns false with mErrorCode cleared to 0, so callers
                // see a failure that carries no error code.
                if (!isVersionSame)
                {
                    mErrorCode = 0;
                    return false;
                }
                 

                // A fourth credential pair and the client timeout are set before the record
                // update.
                S_Header sHeader = new S_Header();

                sHeader.Username = "<update-service-user-4>";
                sHeader.Password = "<update-service-password-4>";

                mUs.S_HeaderValue = sHeader;

                mUs.Timeout = 20000;

                // The call's result is not checked. Once the version matched, the method returns
                // true.
                mUs.UpdateSerialNumberRecordForCoreUpdate();

                return true;
            }
            catch (Exception e)
            {
                // Exceptions record code 273 and the exception message and are passed to
                // WriteError.
                mErrorMsg = e.Message;
                mErrorCode = 273;
                WriteError(mErrorCode, e);
                return false;
            }
            finally
            {
                // This runs on every exit, including the early returns that already reset the
                // cursor.
                btnCancel.Cursor = Cursors.Default;
            }
        }
    }
}
