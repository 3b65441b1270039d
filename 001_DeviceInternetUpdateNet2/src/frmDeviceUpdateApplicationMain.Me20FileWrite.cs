using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using IxnoRix;
using Microsoft.Win32.SafeHandles;
using UsbSerialLib;
using FtdiCommunitcationsLib;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using ReactCommonObjects;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        #region file write stuff

        /// <summary>
        /// Handles one update action, the one at lME20UpdateActionStep, and returns the next loop
        /// state. On any failure it returns UpdateLoopStates.Error with mErrorCode and mErrorMsg
        /// set, and where a file is involved it records that file in lME20FileTransferringAtError.
        /// The action index only advances when every write in the action succeeds, so a failed
        /// action is the one that a retry would repeat.
        /// </summary>
        private UpdateLoopStates lME20WriteFileToUnit()
        {
            // Result stays Error unless the user cancels or the whole action succeeds and
            // lME20GetUpdateStatus picks the next state. Each error branch below therefore only
            // sets the error fields and falls through to the common exit at the end.
            UpdateLoopStates Result = UpdateLoopStates.Error;

            // The results list is rebuilt for each write action. It is kept in step with the file
            // list that is written.
            lME20UpdateFilesWrittenList.Clear();
            // This method runs on the form's thread for a long time, so it pumps queued window
            // messages at intervals. That lets status text and the progress bar repaint between
            // the slow link operations.
            Application.DoEvents();

            // Set when the package contains m2capp.bin. An OS update on a Spectrum device is only
            // attempted when this application binary is present too. Without it the core-error
            // branch reports CoreErrorNoApp.
            bool lHasM2CApp = false;

            // These flags follow the OS update path step by step: the updater found in the
            // package, written and the link handed over, the completion bytes received, and the
            // link reopened. When file writing is refused, the core-error branch reads them in
            // that order to choose the error code.
            bool lOsUpdaterIsWritten = false;
            bool lOsUpdateComplete = false;
            bool lOsUpdaterCommStarted = false;
            bool lOsUpdateSucceeded = false;
            bool lOsReconnected = false;

            // True when one of the held-back files (fm001.bin, imver.bin or scu.bin) was
            // extracted. Those files are not put in the begin or end lists, so without this flag
            // an archive holding only them would count as empty.
            bool HasValidImageFile = false;

            // Cancelling is checked once at entry and must be confirmed by the user. Once the
            // writing starts, it runs to completion or to an error.
            if (CancelUpdate == true && ReallyCancelUpdate())
            {
                Result = UpdateLoopStates.UpdateCanceledByUser;
            }
            else if (this.lME20UpdateResult.UpdateActions.Length > this.lME20UpdateActionStep)
            {
                // The bounds check in the condition above makes this index valid. Past the end of
                // the array, the else branch at the bottom reports UpdateFilesIndexOutOfRange.
                TunerUpdate1.Me20UpdateAction updateAction = this.lME20UpdateResult.UpdateActions[this.lME20UpdateActionStep];

                // The error fields are cleared here so that every later check of mErrorCode == 0
                // reflects only this action, not a failure left over from an earlier step.
                mErrorCode = 0;
                mErrorMsg = "";

                // Both counters start at zero for each action. The total grows as entries are
                // extracted and is later overwritten per file during writing.
                this.ME20UpdateWriteBytesCurrent = 0;
                this.ME20UpdateWriteBytesTotal = 0;

                //Write a file to the programmer
                if (updateAction != null && updateAction.FileAction == TunerUpdate1.FileActions.Write &&
                    updateAction.FileName != null && updateAction.FileName.Length > 0)
                {
                    // The write counter only counts Write actions, so the message reads as "n of
                    // lME20UpdateWriteActionTotal".
                    this.lME20UpdateWriteActionStep++;
                    AddStatusMsg("Performing write update " + this.lME20UpdateWriteActionStep + " of " + this.lME20UpdateWriteActionTotal + "..." + newLine);
                    string updateActionFileName = updateAction.FileName;
                    // The downloaded file is expected in lME20TempPath under the action's own file
                    // name. If it is not there, the else branch reports TempUpdateFileIo.
                    string originalFileName = Path.Combine(lME20TempPath, updateActionFileName);
                    if (File.Exists(originalFileName))
                    {
                        // Files are sorted into three groups. UpdateFilesBegin is written first,
                        // UpdateFilesEnd is appended to it later, and three single files
                        // (manifest, image version and OS updater) are held aside. The held files
                        // start as default ME20UpdateFile objects so that the later name and data
                        // checks can tell whether each was found.
                        List<ME20UpdateFile> UpdateFilesBegin = new List<ME20UpdateFile>();
                        List<ME20UpdateFile> UpdateFilesEnd = new List<ME20UpdateFile>();
                        ME20UpdateFile UpdateFile_FmFile = new ME20UpdateFile();
                        ME20UpdateFile UpdateFile_ImageVerFile = new ME20UpdateFile();
                        ME20UpdateFile UpdateFile_OsFile = new ME20UpdateFile();

                        UpdateFilesEnd.Clear();

                        if (updateAction.IsZipped)
                        {
                            // The archive is read straight from the temporary file. Each entry is
                            // decompressed into memory before anything is sent to the tuner, so
                            // nothing is written if any entry fails to extract.
                            FileStream fs = new FileStream(originalFileName, FileMode.Open, FileAccess.Read);
                            ZipInputStream zipInputStream = new ZipInputStream(fs);
                            ZipEntry zipEntry = null;
                            // One 4096-byte buffer is reused by StreamUtils.Copy for every entry,
                            // so the memory this step needs per entry is that entry's size plus
                            // this buffer.
                            byte[] buffer = new byte[4096];
                            // The archive password is the session id returned by the server with
                            // this update result.
                            zipInputStream.Password = this.lME20UpdateResult.SessionId;

                            AddStatusMsg("Processing update data..." + this.newLine);
                            Application.DoEvents();
                            do
                            {
                                Application.DoEvents();
                                // GetNextEntry returns null after the last entry, which also ends
                                // the do-while below. A wrong password or a corrupt entry surfaces
                                // as an exception from the copy in the try block.
                                zipEntry = zipInputStream.GetNextEntry();
                                if (zipEntry != null)
                                {
                                    //make the file path go from "01\updates\..." to "0:\01\Updates\..."
                                    string FileToWrite = ("0:\\" + zipEntry.Name).Replace("/", "\\").Replace("\\\\", "\\");
                                    try
                                    {
                                        // The whole entry is copied into a MemoryStream and turned
                                        // into a byte array, so each file is held in memory in
                                        // full until it is written.
                                        MemoryStream streamWriter = new MemoryStream();
                                        //Unzip the file in buffered chunks
                                        StreamUtils.Copy(zipInputStream, streamWriter, buffer);
                                        byte[] fileDat = streamWriter.ToArray();

                                        ME20UpdateFile newFile = new ME20UpdateFile(FileToWrite, fileDat);

                                        if (FileToWrite.ToLower().Contains("01\\updates"))
                                        {
                                            if (FileToWrite.ToLower().Contains("fm001.bin"))
                                            {
                                                // The manifest is held aside and appended last to
                                                // the write list, after imver.bin, so that it
                                                // reaches the tuner only after every other file in
                                                // the action.
                                                UpdateFile_FmFile = newFile;
                                                HasValidImageFile = true;
                                            }
                                            else if (FileToWrite.ToLower().Contains("imver.bin"))
                                            {
                                                UpdateFile_ImageVerFile = newFile;
                                                HasValidImageFile = true;
                                            }
                                            else if (FileToWrite.ToLower().Contains("scu.bin"))
                                            {
                                                // scu.bin is never added to the write lists. It is
                                                // sent separately during the OS update step under
                                                // the Spectrum application file name, and setting
                                                // lOsUpdaterIsWritten here is what enables that
                                                // step.
                                                UpdateFile_OsFile = newFile;
                                                lOsUpdaterIsWritten = true;
                                                HasValidImageFile = true;
                                            }
                                            else if (FileToWrite.ToLower().Contains("me2app.bin"))
                                            {
                                                // Inserting at index 0 here and in
                                                // lME20UpdateFilesWrittenList keeps both lists in
                                                // the same order. The write loop later marks results
                                                // by the index of each written file.
                                                UpdateFilesBegin.Insert(0, newFile);
                                                // Both application binaries are put at the front.
                                                // When both are present, the one found later in the
                                                // archive ends up first. For example, archive order
                                                // me2app.bin then m2capp.bin gives m2capp.bin at
                                                // index 0 and me2app.bin at index 1.
                                                lME20UpdateFilesWrittenList.Insert(0, new ME20UpdateFileResults(FileToWrite));
                                            }
                                            else if (FileToWrite.ToLower().Contains("m2capp.bin"))
                                            {
                                                lHasM2CApp = true;
                                                UpdateFilesBegin.Insert(0, newFile);
                                                lME20UpdateFilesWrittenList.Insert(0, new ME20UpdateFileResults(FileToWrite));
                                            }
                                            else
                                            {
                                                UpdateFilesEnd.Add(newFile);
                                            }
                                        }
                                        else
                                        {
                                            UpdateFilesBegin.Add(newFile);
                                            lME20UpdateFilesWrittenList.Add(new ME20UpdateFileResults(FileToWrite));
                                        }
                                        // The total counts every extracted entry, including
                                        // held-back files. For example, entries of 1000, 2000 and
                                        // 500 bytes give a total of 3500.
                                        this.ME20UpdateWriteBytesTotal += fileDat.Length;
                                    }
                                    catch (Exception err)
                                    {
                                        // On an extraction failure the partial lists and held
                                        // files are dropped. Because mErrorCode is set, every
                                        // write step below is skipped.
                                        UpdateFilesBegin.Clear();
                                        UpdateFilesEnd.Clear();

                                        UpdateFile_FmFile = new ME20UpdateFile();
                                        UpdateFile_ImageVerFile = new ME20UpdateFile();

                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.TempUpdateFile;
                                        this.mErrorMsg = "Failed to extract a temporary file: " + err.Message;
                                        this.lME20FileTransferringAtError = FileToWrite;
                                        // break leaves the do-while at once, so no further entries
                                        // are read after the first one that fails.
                                        break;
                                    }
                                }
                            } while (zipEntry != null);
                        }
                        else
                        {//only to support an older zip method
                            // Without an archive the file is loaded whole. A null result means it
                            // could not be read, which is reported as TempUpdateFileRead.
                            byte[] fileDat = FileHandler.LoadBinaryFile(originalFileName);
                            if (fileDat != null)
                            {
                                string FileToWrite = Path.Combine("0:\\" + updateAction.ImagePath.Replace("/", "\\"), updateAction.FileName);
                                ME20UpdateFile newFile = new ME20UpdateFile(FileToWrite, fileDat);

                                // The single file goes through the same classification as an
                                // archive entry, so the ordering and held-file rules below apply
                                // to both package forms.
                                if (FileToWrite.ToLower().Contains("01\\updates"))
                                {
                                    if (FileToWrite.ToLower().Contains("fm001.bin"))
                                    {
                                        UpdateFile_FmFile = newFile;
                                        HasValidImageFile = true;
                                    }
                                    else if (FileToWrite.ToLower().Contains("imver.bin"))
                                    {
                                        UpdateFile_ImageVerFile = newFile;
                                        HasValidImageFile = true;
                                    }
                                    else if (FileToWrite.ToLower().Contains("scu.bin"))
                                    {
                                        UpdateFile_OsFile = newFile;
                                        lOsUpdaterIsWritten = true;
                                        HasValidImageFile = true;
                                    }
                                    else if (FileToWrite.ToLower().Contains("me2app.bin"))
                                    {
                                        UpdateFilesBegin.Insert(0, newFile);
                                        lME20UpdateFilesWrittenList.Insert(0, new ME20UpdateFileResults(FileToWrite));
                                    }
                                    else if (FileToWrite.ToLower().Contains("m2capp.bin"))
                                    {
                                        lHasM2CApp = true;
                                        UpdateFilesBegin.Insert(0, newFile);
                                        lME20UpdateFilesWrittenList.Insert(0, new ME20UpdateFileResults(FileToWrite));
                                    }
                                    else
                                    {
                                        UpdateFilesEnd.Add(newFile);
                                    }
                                }
                                else
                                {
                                    UpdateFilesBegin.Add(newFile);
                                    lME20UpdateFilesWrittenList.Add(new ME20UpdateFileResults(FileToWrite));
                                }
                                // Only one file exists in this branch, so the total is simply that
                                // file's length.
                                this.ME20UpdateWriteBytesTotal = fileDat.Length;
                            }
                            else
                            {
                                this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.TempUpdateFileRead;
                                this.mErrorMsg = "Unable to read temporary file data.";
                                this.lME20FileTransferringAtError = originalFileName;
                            }
                        }
                        Application.DoEvents();
                        // Everything after extraction runs only if extraction or loading set no
                        // error. When it fails, the method returns Error with the extraction error
                        // in place.
                        if (mErrorCode == 0)
                        {
                            // An archive is usable if it yields at least one ordinary file or one
                            // of the held-back image files. Otherwise WriteUpdateFileInfoMissing
                            // is reported.
                            if (((UpdateFilesBegin.Count > 0) || (UpdateFilesEnd.Count > 0) || (HasValidImageFile)))
                            {
                                // Final write order: the begin files, then the end files, then
                                // imver.bin, then fm001.bin last. The OS updater is never in this
                                // list, because it is written separately above.
                                if (UpdateFilesEnd.Count > 0)
                                {//append end files to UpdateFilesBegin write list
                                    // Each end file gets its result entry here, in the same
                                    // position it takes in UpdateFilesBegin, so index n of both
                                    // lists always refers to the same file.
                                    for (int n = 0; n < UpdateFilesEnd.Count; n++)
                                    {
                                        UpdateFilesBegin.Add(UpdateFilesEnd[n]);
                                        lME20UpdateFilesWrittenList.Add(new ME20UpdateFileResults(UpdateFilesEnd[n].FileName));
                                    }
                                }

                                // A default ME20UpdateFile counts as absent. Both the name and the
                                // data are checked before the file is queued.
                                if (UpdateFile_ImageVerFile.FileName != "" && UpdateFile_ImageVerFile.FileData != null)
                                {
                                    UpdateFilesBegin.Add(UpdateFile_ImageVerFile);
                                    lME20UpdateFilesWrittenList.Add(new ME20UpdateFileResults(UpdateFile_ImageVerFile.FileName));
                                }

                                if (UpdateFile_FmFile.FileName != "" && UpdateFile_FmFile.FileData != null)
                                {
                                    UpdateFilesBegin.Add(UpdateFile_FmFile);
                                    lME20UpdateFilesWrittenList.Add(new ME20UpdateFileResults(UpdateFile_FmFile.FileName));
                                }

                                // These flags are reset just before the OS update path, so that
                                // the condition below and the core-error branch judge only what
                                // happens from here on.
                                lOsUpdateComplete = false;
                                lOsUpdateSucceeded = false;
                                lOsUpdaterCommStarted = false;
                                lOsReconnected = false;

                                //write Core update if needed to the programmer
                                if (lME20Link.IsSpectrumDevice && lOsUpdaterIsWritten)
                                {
                                    // An OS update also needs an application binary in the same
                                    // package. Without m2capp.bin, lOsUpdateComplete stays false
                                    // and the action ends with CoreErrorNoApp.
                                    if (lHasM2CApp)
                                    {
                                        if (UpdateFile_OsFile.FileData != null && UpdateFile_OsFile.FileName != "")
                                        {
                                            AddStatusMsg("Preparing for Operating System (OS) update..." + this.newLine);

                                            AddStatusMsg("Writing OS updater to tuner..." + this.newLine);
                                            // The status bar reads "1 of 1" because only the OS
                                            // updater is sent in this phase. The normal file count
                                            // is shown later, during the file writes.
                                            this.lFileWriteStatusText = "Writing file 1 of 1";
                                            this.tsStatusLabel.Text = this.lFileWriteStatusText;

                                            // The OS updater is written under the Spectrum
                                            // application file name. The link is then closed
                                            // quietly before the device reset, because the device
                                            // reboots into the updater.
                                            if (lME20Link.WriteFile(PCCommLink.SystemFileUpdateSpectrumAppBinary,
                                                    ref UpdateFile_OsFile.FileData, true))
                                            {
                                                this.lFileWriteStatusText = "";
                                                this.tsStatusLabel.Text = "";
                                                this.tsStatusLabel2.Text = "";
                                                UpdateProgressBar(0);
                                                lOsUpdaterCommStarted = true;
                                                lME20Link.CloseLinkQuiet();

                                                AddStatusMsg("Restarting device to launch the OS updater..." + this.newLine);

                                                string lOsUpdateNotice = "The tuner is about to perform an important internal Operating System update.\r\nThis update takes about a minute to complete.\r\nThe tuner's display may go blank during this update.\r\nDo not disconnect the tuner until instructed to do so, otherwise the tuner may become inoperable.";
                                                // The message box is modal, so the device reset that
                                                // follows waits until the user has acknowledged the
                                                // notice.
                                                MessageBox.Show(this, lOsUpdateNotice, "Important Information - Please Read", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                                                // This reset starts the updater that was just
                                                // written. Whether the update works is judged only
                                                // by the completion read that follows.
                                                Reset54608Device();

                                                AddStatusMsg("Updating OS, waiting on the tuner to finish the update and restart..." + this.newLine);
                                                // The OS update runs on the device. Success is only
                                                // known from the completion bytes read by
                                                // GetCoreUpdaterResult. The device is then reset
                                                // again and given 2 s before the link is reopened.
                                                if (GetCoreUpdaterResult())
                                                {
                                                    lOsUpdateSucceeded = true;
                                                    AddStatusMsg("OS update complete, restarting tuner to resume update process..." + this.newLine);
                                                    Reset54608Device();
                                                    Thread.Sleep(2000);

                                                    // Reopening the link is the last step of the OS
                                                    // update. Only when it succeeds are both flags set
                                                    // that let the file writes go ahead.
                                                    if (lME20Link.OpenLink(true))
                                                    {
                                                        lOsReconnected = true;
                                                        lOsUpdateComplete = true;
                                                    }
                                                    else
                                                    {
                                                        lOsReconnected = false;
                                                        lOsUpdateComplete = false;
                                                    }
                                                }
                                                else
                                                {
                                                    // lOsUpdaterCommStarted stays true here, so the
                                                    // core-error branch skips the write error and
                                                    // reports CoreDidNotCompleteOnDevice.
                                                    lOsUpdateSucceeded = false;
                                                    lOsUpdateComplete = false;
                                                }
                                            }
                                            else
                                            {
                                                // The updater write failed, so lOsUpdaterCommStarted
                                                // stays false and the core-error branch reports
                                                // CoreNotWrittenDeviceError.
                                                this.lFileWriteStatusText = "";
                                                this.tsStatusLabel.Text = this.lFileWriteStatusText;
                                                UpdateProgressBar(0);
                                                lOsUpdaterCommStarted = false;
                                                lOsUpdateComplete = false;
                                            }
                                        }
                                        else
                                        {
                                            // scu.bin was classified but has no name or data. This
                                            // falls to the core-error branch, which picks an error
                                            // code from the OS flags.
                                            lOsUpdateComplete = false;
                                        }
                                    }
                                    else
                                    {
                                        lOsUpdateComplete = false;
                                    }
                                }
                                // The file writes go ahead when the device is not a Spectrum, when
                                // no OS updater was in the package, or when the OS update finished
                                // and the link was reopened. Every other case falls to the
                                // core-error branch, which picks the first step that did not
                                // happen.
                                if (!lME20Link.IsSpectrumDevice || (lME20Link.IsSpectrumDevice && !lOsUpdaterIsWritten) || (lME20Link.IsSpectrumDevice && lOsUpdaterIsWritten && lOsUpdateComplete))
                                {
                                    // Holds one entry per directory chain that must exist on the
                                    // tuner. Only the deepest path of each chain is kept, because
                                    // creating it level by level also creates its parents.
                                    List<string> UpdateFilesDirectories = new List<string>();
                                    AddStatusMsg("Preparing Tuner for data transfer..." + this.newLine);
                                    Application.DoEvents();
                                    //Create an array of directories which are required. Remove any subfolder which exists in its parent
                                    foreach (ME20UpdateFile updateFile in UpdateFilesBegin)
                                    {
                                        // filePath is what FileHandler.GetFilePathFromPath returns
                                        // for the target name. It is compared by plain string
                                        // prefix with the paths already collected.
                                        string filePath = FileHandler.GetFilePathFromPath(updateFile.FileName);
                                        string parentDirToReplace = null;
                                        bool pathAlreadyCovered = false;

                                        if (UpdateFilesDirectories.Count > 0)
                                        {
                                            foreach (string directoryPath in UpdateFilesDirectories)
                                            {
                                                if (directoryPath.StartsWith(filePath))
                                                {
                                                    pathAlreadyCovered = true;
                                                    break;
                                                }
                                                else if (filePath.StartsWith(directoryPath))
                                                {
                                                    parentDirToReplace = directoryPath;
                                                    break;
                                                }
                                            }
                                        }
                                        if (!pathAlreadyCovered)
                                        {
                                            if (parentDirToReplace != null)
                                            {//this is a parent folder, remove subfolders and readd.
                                                // The shallower path is replaced by the deeper one.
                                                // Creating the deeper path later also creates the
                                                // levels in between.
                                                UpdateFilesDirectories.Remove(parentDirToReplace);
                                            }
                                            UpdateFilesDirectories.Add(filePath);
                                        }
                                        Application.DoEvents();
                                    }

                                    Application.DoEvents();
                                    //Create any directories required for data transfer
                                    foreach (string directoryName in UpdateFilesDirectories)
                                    {
                                        // A null listing means the directory is missing or the
                                        // query failed. Any link error other than ErrorLinkRx is
                                        // treated as fatal. ErrorLinkRx falls through to creating
                                        // the path.
                                        if (lME20Link.GetDirectoryListing(directoryName) == null)
                                        {
                                            // The error set here also stops the level-by-level
                                            // loop below, since that loop needs mErrorCode == 0.
                                            // The break after the loop then leaves the directory
                                            // loop.
                                            if (lME20Link.LastError != PCCommBase.PCCommNevReturnCodes.ErrorLinkRx)
                                            {
                                                this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.FileWriteGeneric;
                                                AddStatusMsg("Failed to write data to the Tuner(GDL1). " + directoryName + " - LnkErr: " + lME20Link.LastError.ToString() + this.newLine);
                                                this.mErrorMsg = "File write to Tuner failed.";
                                            }
                                            string[] Dirs = directoryName.Split('\\');
                                            string CreateDir = Dirs[0];
                                            int CreatePos = 1;
                                            int CreateMax = Dirs.Length;

                                            while (mErrorCode == 0 && CreatePos < CreateMax)
                                            {
                                                CreateDir = CreateDir + "\\" + Dirs[CreatePos];
                                                CreatePos++;
                                                if (CreatePos == CreateMax || lME20Link.GetDirectoryListing(CreateDir) == null)
                                                {
                                                    // The make step runs only when the link reports
                                                    // Success for the last operation. Any other
                                                    // LastError at this point stops directory creation
                                                    // with FileWriteGeneric.
                                                    if (lME20Link.LastError != PCCommBase.PCCommNevReturnCodes.Success)
                                                    {
                                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.FileWriteGeneric;
                                                        AddStatusMsg("Failed to write data to the Tuner(GDL2). Dir " + directoryName + " - " + CreateDir + " - " + CreatePos.ToString() + "\\" + CreateMax.ToString() + " - LnkErr: " + lME20Link.LastError.ToString() + this.newLine);
                                                        this.mErrorMsg = "File write to Tuner failed.";
                                                    }
                                                    else
                                                    {
                                                        // A failed MakeDirectory stops the level loop with
                                                        // CreateDirectoryFailed. The check below then leaves
                                                        // the outer directory loop as well.
                                                        if (!lME20Link.MakeDirectory(CreateDir))
                                                        {
                                                            AddStatusMsg("Failed to write data to the Tuner(MDL1). - Dir " + directoryName + " - " + CreateDir + " - " + CreatePos.ToString() + "\\" + CreateMax.ToString() + " - LnkErr: " + lME20Link.LastError.ToString() + this.newLine);
                                                            this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.CreateDirectoryFailed;
                                                            this.mErrorMsg = "File write to Tuner failed.";
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                            if (this.mErrorCode != 0)
                                            {
                                                // The action's file name is recorded as the failing
                                                // file, not the directory path that could not be
                                                // prepared.
                                                this.lME20FileTransferringAtError = updateAction.FileName;
                                                break;
                                            }
                                        }
                                        Application.DoEvents();
                                    }
                                    if (mErrorCode == 0)
                                    {
                                        //Write the update files to the Tuner
                                        int UpdateFilesCount = UpdateFilesBegin.Count;
                                        int UpdateFilesIndex = 0;

                                        // lFmRenamed means the live manifest was moved to the
                                        // temporary name. lHasTempFm means a placeholder was
                                        // created. lFoundTempFm means one was already there. Any
                                        // of them lets the writes proceed when a manifest update
                                        // is requested.
                                        bool lFmRenamed = false;
                                        bool lHasTempFm = false;
                                        bool lFoundTempFm = false;

                                        string lTempFMName = "";
                                        int lTempFMSize = 0;
                                        Application.DoEvents();

                                        // The temporary manifest name is the manifest path with
                                        // "updates\fm001.bin" replaced by "updates\_fm001.bin". If
                                        // no manifest was extracted, FileName is whatever a
                                        // default ME20UpdateFile holds, so the lookup below is
                                        // made on that value.
                                        lTempFMName = UpdateFile_FmFile.FileName.Replace("updates\\fm001.bin", "updates\\_fm001.bin");
                                        // The temporary manifest is looked up even when no
                                        // manifest update is requested. A leftover one found here
                                        // is deleted after a successful write.
                                        lTempFMSize = lME20Link.GetFileSize(lTempFMName);

                                        // GetFileSize returns -1 when the file is absent. Any
                                        // other size means a temporary manifest is left on the
                                        // tuner, for example from an earlier run, and it must be
                                        // removed or reused.
                                        if (lTempFMSize != -1)
                                        {
                                            lFoundTempFm = true;
                                        }
                                        else
                                        {
                                            lFoundTempFm = false;
                                        }

                                        // HasManifestUpdate comes from the server's reply. It
                                        // decides whether the live manifest must be moved aside
                                        // before the files are written.
                                        if (lME20UpdateResult.HasManifestUpdate == true)
                                        {
                                            // A non-empty FileManifest recorded for the programmer
                                            // means there is a live manifest to rename. Otherwise
                                            // a placeholder is used under the temporary name.
                                            if (lME20ProgarmmerInfo.FileManifest != null && lME20ProgarmmerInfo.FileManifest.Length > 0)
                                            {//valid fm file
                                                if (lFoundTempFm)
                                                {//fm exists
                                                    // Any existing temporary manifest is removed first,
                                                    // so that the rename below has a free target name.
                                                    lME20Link.DeleteFile(lTempFMName);
                                                    AddStatusMsg("Removing current _FM" + this.newLine);
                                                }

                                                // Rename returns true on success, so true here means
                                                // the live manifest was moved aside. False stops the
                                                // write with a FileRename error.
                                                lFmRenamed = lME20Link.Rename(UpdateFile_FmFile.FileName, lTempFMName);
                                                AddStatusMsg("FM rename " + lFmRenamed.ToString() + this.newLine);

                                                if (lFmRenamed == false)
                                                {//communications issue
                                                    this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.FileRename;
                                                    this.mErrorMsg = "File FM rename failed.";
                                                }
                                            }
                                            else
                                            {//no valid fm
                                                if (!lFoundTempFm)
                                                {
                                                    // This is a one-byte placeholder, written only when
                                                    // no valid manifest is recorded for the programmer
                                                    // and no temporary one exists yet. It is read back
                                                    // with GetFileSize so that the write is confirmed
                                                    // before any file is sent.
                                                    byte[] lTempFM_Data = new byte[] { 0xFF };
                                                    if (lME20Link.WriteFile(lTempFMName, ref lTempFM_Data, true))
                                                    {
                                                        lTempFMSize = lME20Link.GetFileSize(lTempFMName);

                                                        if (lTempFMSize != -1)
                                                        {
                                                            lHasTempFm = true;
                                                            AddStatusMsg("Temp FM created." + this.newLine);
                                                        }
                                                        else
                                                        {
                                                            lHasTempFm = false;
                                                            AddStatusMsg("Failed to create Temp FM." + this.newLine);
                                                            this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.FmDoesNotExist;
                                                            this.mErrorMsg = "File Temp FM create failed.";
                                                        }
                                                    }
                                                    else
                                                    {
                                                        lHasTempFm = false;
                                                        AddStatusMsg("Failed to create Temp FM." + this.newLine);
                                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.FmDoesNotExist;
                                                        this.mErrorMsg = "File Temp FM create failed.";
                                                    }
                                                }
                                                else
                                                {
                                                    // A temporary manifest that is already present is
                                                    // used as it is. lFoundTempFm alone is then enough
                                                    // to let the writes continue.
                                                    AddStatusMsg("Temp FM already exists." + this.newLine);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            AddStatusMsg("FM rename not required..." + this.newLine);
                                        }
                                        // File writing proceeds only when the manifest step set no
                                        // error and left a temporary manifest in place (renamed,
                                        // created or already present), or when no manifest update
                                        // was requested at all.
                                        if (mErrorCode == 0 && ((lHasTempFm == true || lFmRenamed == true || lFoundTempFm == true) || (lME20UpdateResult.HasManifestUpdate != true)))
                                        {//ok to continue update
                                            AddStatusMsg("Writing files to Tuner, please wait..." + this.newLine);

                                            // The keep-alive timer runs only while files are being
                                            // written.
                                            tmrWebServiceKeepAlive.Enabled = true;
                                            tmrWebServiceKeepAlive.Start();

                                            //write all files aside from the dependencies
                                            foreach (ME20UpdateFile updateFile in UpdateFilesBegin)
                                            {
                                                // The index is raised before use, so the status text
                                                // counts from 1 and the result entry for this file
                                                // is at UpdateFilesIndex - 1.
                                                UpdateFilesIndex++;
                                                UpdateProgressBar(0);
                                                this.lFileWriteStatusText = "Writing file " + UpdateFilesIndex.ToString() + " of " + UpdateFilesCount.ToString();
                                                this.tsStatusLabel.Text = this.lFileWriteStatusText;
                                                // The VIN authorization file only gets an extra
                                                // status line. It is written like any other file.
                                                if (updateFile.FileName.ToLower().Contains("vfalw.bin"))
                                                {
                                                    AddStatusMsg("Writing VIN authorization file to Tuner, please wait..." + this.newLine);
                                                }
                                                Application.DoEvents();

                                                // Writing either application binary marks the device
                                                // for a restart once this update step is done.
                                                if (updateFile.FileName.ToLower().Equals(PCCommLink.SystemFileUpdateAppBinary.ToLower()) ||
                                                    updateFile.FileName.ToLower().Equals(PCCommLink.SystemFileUpdateSpectrumAppBinary.ToLower()))
                                                {
                                                    this.lME20RestartAfterUpdate = true;
                                                    this.mHasExeToUpdate = true;
                                                }
                                                // After a successful write, both the current and
                                                // total byte counters equal the file's length. For a
                                                // 2048-byte file, Percent is 2048 * 100 / 2048 =
                                                // 100, and the bar is then set directly to 100.
                                                this.ME20UpdateWriteBytesCurrent = 0;
                                                if (lME20Link.WriteFile(updateFile.FileName, ref updateFile.FileData, true))
                                                {//file write success
                                                    this.ME20UpdateWriteBytesCurrent += updateFile.FileData.Length;
                                                    this.ME20UpdateWriteBytesTotal = updateFile.FileData.Length;
                                                    int Percent = this.ME20UpdateWriteBytesCurrent * 100 / this.ME20UpdateWriteBytesTotal;
                                                    this.UpdateProgressBar(100);
                                                    Application.DoEvents();
                                                    // The result entry is found by position. This relies
                                                    // on lME20UpdateFilesWrittenList having been built
                                                    // in the same order as UpdateFilesBegin.
                                                    this.lME20UpdateFilesWrittenList[(UpdateFilesIndex - 1)].Success = true;
                                                }
                                                else
                                                { // file write fail
                                                    // A write failure with a link error is reported as
                                                    // FileWriteGeneric with the link code. A failure
                                                    // while the link reports Success is reported as
                                                    // FileWriteFailed.
                                                    if (lME20Link.LastError != PCCommBase.PCCommNevReturnCodes.Success)
                                                    {
                                                        AddStatusMsg("Error writing files to the Tuner. (" + updateFile.FileName + ") - LnkErr: " + lME20Link.LastError.ToString() + this.newLine);
                                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.FileWriteGeneric;
                                                    }
                                                    else
                                                    {
                                                        AddStatusMsg("Error writing files to the Tuner. (" + updateFile.FileName + ")" + this.newLine);
                                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.FileWriteFailed;

                                                    }
                                                    this.mErrorMsg = "File write to Tuner failed.";
                                                    this.lME20FileTransferringAtError = updateFile.FileName;
                                                    // The first failed file stops the loop. Files before
                                                    // it keep Success true in
                                                    // lME20UpdateFilesWrittenList, and later files keep
                                                    // the results they were created with.
                                                    break;
                                                }
                                            }
                                            if (mErrorCode == 0)
                                            {//write success
                                                // The temporary manifest is deleted after every
                                                // write file has succeeded. This also happens when
                                                // no manifest update was requested but a leftover
                                                // one was found. The size is read first so that a
                                                // failed delete can be reported as "may not exist"
                                                // (-1) or as a real failure.
                                                if (lME20UpdateResult.HasManifestUpdate || lFoundTempFm)
                                                {//fm operation occurred, it needs to be cleaned up
                                                    if (lME20UpdateResult.HasManifestUpdate == false && lFoundTempFm == true)
                                                    {
                                                        AddStatusMsg("Removing Lingering Temp FM." + this.newLine);
                                                    }
                                                    lTempFMSize = lME20Link.GetFileSize(lTempFMName);
                                                    if (lME20Link.DeleteFile(lTempFMName))
                                                    {//fm file exists, so delete it.
                                                        AddStatusMsg("Temp FM deleted successfully." + this.newLine);
                                                    }
                                                    else
                                                    {
                                                        if (lTempFMSize == -1)
                                                        {
                                                            AddStatusMsg("Temp FM not deleted, may not exist..." + this.newLine);
                                                        }
                                                        else
                                                        {
                                                            AddStatusMsg("Temp FM not deleted!..." + this.newLine);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (mErrorCode == 0)
                                        {
                                            // The action index moves on only after a fully
                                            // successful write. lME20GetUpdateStatus then decides
                                            // the next loop state.
                                            lME20UpdateActionStep++;
                                            Result = lME20GetUpdateStatus();
                                        }
                                    }
                                }
                                else
                                { //core update failed because one of the components was messed up
                                    // The checks follow the order of the OS update steps, so the
                                    // first missing step decides the error. For example, with the
                                    // application present, the updater written and the completion
                                    // bytes received but OpenLink failing, the result is
                                    // CoreErrorCouldNotReconnect.
                                    if (!lHasM2CApp)
                                    {
                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.CoreErrorNoApp;
                                        this.mErrorMsg = "Core Update error, application update not present. A core update requires an application update.";
                                    }
                                    else if (!lOsUpdaterCommStarted)
                                    {
                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.CoreNotWrittenDeviceError;
                                        this.mErrorMsg = "An error occurred writing core updater to device.";
                                    }
                                    else if (!lOsUpdateSucceeded)
                                    {
                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.CoreDidNotCompleteOnDevice;
                                        this.mErrorMsg = "Core update error, core written completed message not RXD from device.";
                                    }
                                    else if (!lOsReconnected)
                                    {
                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.CoreErrorCouldNotReconnect;
                                        this.mErrorMsg = "Core update error, could not reconnect to device after core update.";
                                    }
                                    else
                                    {
                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.CoreErrorUnknown;
                                        this.mErrorMsg = "An unknown error occurred updating core.";
                                    }

                                }
                            }
                            else
                            {
                                // Neither ordinary files nor held image files came out of the
                                // package, so nothing is written and the action fails.
                                this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.WriteUpdateFileInfoMissing;
                                this.mErrorMsg = "File update data is missing.";
                            }
                        }
                    }
                    else
                    {
                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.TempUpdateFileIo;
                        this.mErrorMsg = "Temporary file data is missing.";
                    }
                }
                else
                {
                    // Reached when the current action is not a Write action or has no file name.
                    // Read actions at this index are reported this way too.
                    this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.TempUpdateFileDataMissing;
                    this.mErrorMsg = "Temporary file data is missing.";
                }
            }
            else
            {
                this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.UpdateFilesIndexOutOfRange;
                this.mErrorMsg = "An unexpected error occurred while attempting to write file data.";
            }

            // The status text is cleared on every exit path, whether the action succeeded or
            // failed.
            this.lFileWriteStatusText = "";
            // The keep-alive timer is stopped on every exit path, because it is only started right
            // before the file writes.
            tmrWebServiceKeepAlive.Enabled = false;
            tmrWebServiceKeepAlive.Stop();
            return Result;
        }
        //wait for the programmer to boot up to core update
        private bool GetCoreUpdaterResult()
        {
            byte[] data = new byte[2];
            bool lResult = false;
            // The flag is cleared before the timer starts, so a value left over from an earlier
            // wait cannot end this one at once.
            mCoreRogTImerExpired = false;

            tmrCoreRpgWait.Enabled = true;
            // The port is set to 115200 baud for reading the updater's reply. Only the receive
            // timeout is saved here and restored afterwards.
            lME20Link.CommPort.SetPortSpeed(115200);
            uint lCurrentCommTimeOut = lME20Link.CommPort.RxTimeOut;
            // A 100 ms receive timeout keeps each read short, so the loop checks the expiry flag
            // and pumps messages often.
            lME20Link.CommPort.SetRxTimeOut(100);
            // Stale bytes are cleared first, so that only bytes received after the reset can
            // match.
            lME20Link.CommPort.ClearBuffers();
            tmrCoreRpgWait.Start();
            Application.DoEvents();
            while (mCoreRogTImerExpired == false)
            {
                // Both bytes are zeroed before each read, so a pair from an earlier pass can never
                // be taken as a new match.
                data[0] = 0;
                data[1] = 0;
                Application.DoEvents();
                if (lME20Link.lReadDataDirect(ref data))
                {
                    // Success needs exactly these two byte values, in this order, in a read of two
                    // bytes. Any other read is discarded and polling continues.
                    if (data.Length == 2 && data[0] == 0xD2 && data[1] == 0xB4)
                    {
                        lResult = true;
                        break;
                    }
                }
            }
            lME20Link.CommPort.SetRxTimeOut(lCurrentCommTimeOut);
            if (lResult == false)
            {
                // The logged flag shows whether the wait ended because the timer expired.
                AddStatusMsg("Core timeout was " + mCoreRogTImerExpired.ToString() + "..." + newLine);
            }
            // The flag is cleared on exit too, so the next wait starts from a known state.
            mCoreRogTImerExpired = false;
            return lResult;
        }

        /// <summary>
        /// This drives the port's hardware lines through a fixed sequence with a few ms between
        /// steps, and clears the buffers before the last step. It returns false if any line change
        /// fails.
        /// </summary>
        private bool Reset54608Device()
        {

            bool Result = false;

            // The sequence runs Na_Na_Na_Na_Na_Na_Na_Na, then Na_Na_Na_Na_Na_Na_Z_Na twice, then
            // Na_Na_Na_Na_Na_Na_Na_Na again, with waits of 2, 5, 5 and 4 ms after the steps. Each
            // step runs only if the one before succeeded.
            if (lME20Link.CommPort.SetHardwareLines(CommBase.RS232HardwareLines.Na_Na_Na_Na_Na_Na_Na_Na))
            {
                Thread.Sleep(2);
                if (lME20Link.CommPort.SetHardwareLines(CommBase.RS232HardwareLines.Na_Na_Na_Na_Na_Na_Z_Na))
                {
                    Thread.Sleep(5);
                    if (lME20Link.CommPort.SetHardwareLines(CommBase.RS232HardwareLines.Na_Na_Na_Na_Na_Na_Z_Na))
                    {
                        Thread.Sleep(5);
                        // The buffers are cleared just before the last step, so bytes received
                        // during the sequence are discarded before the caller reads again.
                        lME20Link.CommPort.ClearBuffers();
                        if (lME20Link.CommPort.SetHardwareLines(CommBase.RS232HardwareLines.Na_Na_Na_Na_Na_Na_Na_Na))
                        {
                            Thread.Sleep(4);
                            Result = true;
                        }
                    }
                    else
                    {
                        Result = false;
                    }
                }
                else
                {
                    Result = false;
                }
            }
            else
            {
                Result = false;
            }

            return Result;
        }

        #endregion
        /// <summary>
        /// This resets the device, waits a fixed time for it to reboot, and then polls for a
        /// reconnect for up to 10 s. A failed reconnect is reported but does not set an error code.
        /// </summary>
        private UpdateLoopStates lME20RestartUnit()
        {
            // Result stays Error unless the reset succeeds, in which case lME20GetUpdateStatus
            // picks the next state.
            UpdateLoopStates Result = UpdateLoopStates.Error;
            bool lReConnected = false;
            int lTimeToReconnect = 0;

            try
            {
                this.AddStatusMsg("Applying Firmware Updates To the programmer" + "\r\n" + "Do not disconnect programmer from the computer until instructed to do so." + "\r\n");

                // If the link's own reset fails, no wait is attempted and ResetFailed is reported.
                if (lME20Link.ResetDevice())
                {
                    // The progress bar and status labels are hidden during the long wait. The
                    // finally block makes them visible again on every exit.
                    this.tsPbar.Visible = false;
                    this.tsStatusLabel.Visible = false;
                    this.tsStatusLabel2.Visible = false;

                    //do the reconnect thing here
                    if (mHasExeToUpdate)
                    {
                        if (this.lME20ProgarmmerInfo.IsSpectrum)
                        {
                            lTimeToReconnect = 12000;
                        }
                        else
                        {
                            lTimeToReconnect = 25000;
                            // On a non-Spectrum device the port is released before it reboots, and
                            // is reopened by the connection test.
                            this.lME20Link.CloseLink();
                            this.lME20Link.CommPort.ClosePort();
                            // Setting CommPort to null leaves no open port object on the link
                            // while the device reboots.
                            this.lME20Link.CommPort = null;
                        }
                    }
                    if (this.lME20ProgarmmerInfo.IsMultiLoadPart)
                    {
                        lTimeToReconnect += 10000;
                    }
                    else
                    {
                        lTimeToReconnect += 5000;
                    }
                    this.AddStatusMsg("This will take approximately " + (lTimeToReconnect / 1000).ToString() + " seconds, please wait" + "\r\n");
                    this.AddStatusMsg("Do Not disconnect programmer from the computer!\r\n");
                    this.mMe20ReconnectTimeOutExpired = false;
                    // The reconnect timer is first used for the fixed reboot wait, using the
                    // interval computed above.
                    this.tmrMe20ReconnectTimeOut.Interval = lTimeToReconnect;
                    this.tmrMe20ReconnectTimeOut.Enabled = true;
                    this.tmrMe20ReconnectTimeOut.Start();
                    this.AddStatusMsg("\r\nReestablishing communications to the device, please wait..." + "\r\n");
                    // The UI stays live while busy-waiting for the timer, which is the only thing
                    // that ends this loop.
                    while (this.mMe20ReconnectTimeOutExpired == false)
                    {
                        Application.DoEvents();
                    }
                    // After the reboot wait, the same timer is reused for a 10000 ms window in
                    // which the connection is tested.
                    this.tmrMe20ReconnectTimeOut.Enabled = false;
                    this.tmrMe20ReconnectTimeOut.Stop();
                    this.mMe20ReconnectTimeOutExpired = false;
                    this.tmrMe20ReconnectTimeOut.Interval = 10000;
                    this.tmrMe20ReconnectTimeOut.Enabled = true;
                    this.tmrMe20ReconnectTimeOut.Start();

                    // The window is only checked at the top of each pass, so an attempt started
                    // just before expiry runs to its end and can take the loop past the 10 s.
                    while (this.mMe20ReconnectTimeOutExpired == false && lReConnected == false)
                    {//test for connection during timeout period....
                        if (this.lME20ProgarmmerInfo.IsSpectrum)
                        {
                            // Each Spectrum attempt resets the device and drops the port, then
                            // waits 3 s before testing. Each attempt therefore takes well over 3 s
                            // of the 10 s window.
                            Reset54608Device();
                            lME20Link.CloseLink();
                            lME20Link.CommPort.ClosePort();
                            lME20Link.CommPort = null;
                            System.Threading.Thread.Sleep(3000);
                        }
                        // lME20TestForConnectedDevice decides whether the device is back. A true
                        // result ends the loop at once.
                        lReConnected = lME20TestForConnectedDevice();
                        if (lReConnected)
                        {
                            break;
                        }
                        // 250 ms pass between attempts, and messages are pumped so the timer can
                        // end the window.
                        Thread.Sleep(250);
                        Application.DoEvents();
                    }
                    this.tmrMe20ReconnectTimeOut.Enabled = false;
                    this.tmrMe20ReconnectTimeOut.Stop();
                    if (lReConnected == false)
                    {
                        this.AddStatusMsg("Failed to re-connect to unit after reset" + "\r\n" + "Update should be OK." + "\r\n");
                    }
                    // The restart flag is cleared whether or not the reconnect worked, before
                    // lME20GetUpdateStatus picks the next state.
                    this.lME20RestartAfterUpdate = false;
                    Result = this.lME20GetUpdateStatus();
                }
                else
                {
                    this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.ResetFailed;
                    this.mErrorMsg = "Failed to reset unit after update";
                    Result = UpdateLoopStates.Error;
                }
                return Result;
            }
            catch
            {
                // Any exception in this method returns Error without setting mErrorCode or
                // mErrorMsg.
                Result = UpdateLoopStates.Error;
                return Result;
            }
            finally
            {
                this.tmrMe20ReconnectTimeOut.Enabled = false;
                this.tmrMe20ReconnectTimeOut.Stop();
                this.mMe20ReconnectTimeOutExpired = false;
                this.tsPbar.Visible = true;
                this.tsStatusLabel.Visible = true;
                this.tsStatusLabel2.Visible = true;
                // The progress handler is detached on every exit, including after an exception.
                // The null check guards this cleanup.
                if (lME20Link != null)
                {
                    lME20Link.DeviceOpeningLinkProgressEvent -= lME20Link_DeviceOpeningLinkProgressEvent;
                }
            }
        }

        /// <summary>
        /// Raised while the link is being opened, so the form can refresh during that long
        /// operation.
        /// </summary>
        private void lME20Link_DeviceOpeningLinkProgressEvent(object sender)
        {
            UpdateUiForLongProcess();
        }

        //parse the information returned by the server we just got...
        private UpdateLoopStates lME20ProcessUpdateInformation()
        {
            UpdateLoopStates Result = UpdateLoopStates.Error;

            this.tsPbar.Value = 0;
            this.tsStatusLabel.Text = "";
            this.tsStatusLabel2.Text = "";
            // These totals are rebuilt from scratch for every reply. lME20UpdateWriteActionTotal
            // is the "of n" in the write messages.
            this.lME20UpdateReadActionTotal = 0;
            this.lME20UpdateWriteActionTotal = 0;
            this.lME20UpdateFilesReadFromServer = false;
            this.lME20UpdateActionStep = 0;

            if (this.lME20UpdateResult != null)
            {
                if (this.lME20UpdateResult.ReturnCode == DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdateReturnCodes.Success)
                {
                    this.mErrorCode = 0;
                    this.mErrorMsg = "";

                    this.tsStatusLabel.Text = "Processing updates...";
                    this.tsPbar.Maximum = 100;
                    // The bar moves to 30 while processing and is set to 100 at the end on every
                    // path.
                    this.tsPbar.Value = 30;

                    // An update flag with no actions is an error. No flag with no actions goes on
                    // to lME20GetUpdateStatus.
                    if (this.lME20UpdateResult.HasUpdates && (this.lME20UpdateResult.UpdateActions == null || this.lME20UpdateResult.UpdateActions.Length < 1))
                    {
                        Result = UpdateLoopStates.Error;
                        this.mErrorCode = (uint)TunerUpdate1.Me20UpdaterErrors.UpdaterNoUpdateActions;
                        this.mErrorMsg = "Updates were indicated, but no update actions were specified.";
                    }
                    else
                    {
                        if (this.lME20UpdateResult.UpdateActions != null)
                        {
                            foreach (TunerUpdate1.Me20UpdateAction updateAction in this.lME20UpdateResult.UpdateActions)
                            {
                                // Both read kinds count as read actions. Only Write counts toward
                                // the write total, and any other value is ignored.
                                switch (updateAction.FileAction)
                                {
                                    case TunerUpdate1.FileActions.ReadForMiscFile:
                                    case TunerUpdate1.FileActions.ReadForCalNotFound:
                                        this.lME20UpdateReadActionTotal++;
                                        break;
                                    case TunerUpdate1.FileActions.Write:
                                        this.lME20UpdateWriteActionTotal++;
                                        break;
                                    case TunerUpdate1.FileActions.Notset:
                                        // A Notset action sets the error but the loop keeps
                                        // counting. Because mErrorCode is no longer 0, the state
                                        // check below is skipped and Error is returned.
                                        this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.InvalidFileAction;
                                        this.mErrorMsg = "A specified update operation was invalid.";
                                        Result = UpdateLoopStates.Error;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                        // mErrorCode was cleared at the start of the success branch, so this check
                        // reflects only the action scan above.
                        if (this.mErrorCode == 0)
                        {
                            this.tsStatusLabel.Text = "Processing updates...done.";
                            Result = this.lME20GetUpdateStatus();
                        }
                    }
                }
                else
                {
                    Result = UpdateLoopStates.Error;
                    switch (this.lME20UpdateResult.ReturnCode)
                    {
                        case TunerUpdate1.Me20UpdateReturnCodes.CantUpdateProgrammed:
                            // A device that is already programmed ends the loop with its own state
                            // rather than Error, and mErrorCode is left as it was.
                            Result = UpdateLoopStates.NoUpdateDeviceIsProgrammed;
                            break;
                        case TunerUpdate1.Me20UpdateReturnCodes.ErrorGettingSerialNumberInfo:
                        case TunerUpdate1.Me20UpdateReturnCodes.ErrorConvertingProgrammerManifest:
                        case TunerUpdate1.Me20UpdateReturnCodes.ErrorConvertingServerManifest:
                        case TunerUpdate1.Me20UpdateReturnCodes.ErrorDeterminingImageFileUpdates:
                        case TunerUpdate1.Me20UpdateReturnCodes.ErrorWrittingUpdateFilesToDisk:
                            // These server-side failure codes all map to one ServerError. The
                            // reply's specific code is not kept in mErrorMsg.
                            this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.ServerError;
                            this.mErrorMsg = "The update server reported an error while processing updates.";
                            break;
                        default:
                            this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.ServerUnknownReply;
                            this.mErrorMsg = "An unexpected reply was received from the update server.";
                            break;
                    }
                }
            }
            else
            {
                Result = UpdateLoopStates.Error;
                // Reached when no reply object was stored before this step was called.
                this.mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.UpdaterInitialErroe;
                this.mErrorMsg = "An internal error prevented processing updates.";
            }
            this.tsPbar.Value = 100;
            this.tsStatusLabel.Text = "";
            this.tsStatusLabel2.Text = "";
            return Result;
        }
    }
}
