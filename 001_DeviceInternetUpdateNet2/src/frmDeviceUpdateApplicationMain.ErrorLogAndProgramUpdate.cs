/*
 * Writes the status and error logs, deletes old files, and checks the update server for a newer
 * version of this application, preference data and a debug setting. It also reads two kinds of
 * speedometer module over a serial port. Each server call runs through the shared proxy mUs after
 * EnableProxy succeeds and first sets its own S_Header credentials. WriteError is the common error
 * path: it shows a message chosen by mErrorCode, appends to Logs\error_log.txt, and fills the mStr
 * fields that WriteMe20StatusLog later copies into the status log. The self-update downloads into
 * the relative Update folder and then exits the application.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using System.Diagnostics;
using System.Reflection;

using System.Web.Services.Protocols;

using FtdiCommunitcationsLib.DataClasses;
using IxnoRix;

using UsbSerialLib;
using System.Threading;

using DeviceInternetUpdate_Net2.TunerUpdate1;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        /// <summary>
        /// Builds one multi-section text entry from lME20UpdateResult, lME20ProgarmmerInfo and
        /// lME20Link, appends it to Logs\status_log.txt, and sends the same text to the server.
        /// Those objects, and the error fields filled by WriteError, must be set before this runs.
        /// Any exception, including one from the server call, is swallowed by the outer catch, so
        /// the caller is never told of a failure.
        /// </summary>
        private void WriteMe20StatusLog()
        {
            // The path is built from the executable's folder, not the working directory that the
            // Update folder uses.
            string fileName = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_log.txt";
            string strLog;
            string strOs = "Unknown OS";
            int intUpdateActionCount = 0;

            try
            {
                AddStatusMsg("Writing Status Logs..." + newLine);

                //Check to see if the directory exists. If not create it'.
                if (!System.IO.Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }

                strOs = Environment.OSVersion.VersionString.ToString();
                // Is64BitOperatingSystem reports the bitness of the OS, not of this process, so a
                // 32-bit process on a 64-bit OS logs "64 bit".
                if (Environment.Is64BitOperatingSystem)
                {
                    strOs += " 64 bit";
                }
                else
                {
                    strOs += " 32 bit";
                }

                //create the log entry....
                strLog = DateTime.Now.ToString() + " - " + "ME20" + "\r\n";

                //version info
                strLog += "\tVersion Info\r\n";
                strLog += "\t\t" + this.Text + "\r\n";
                strLog += "\t\t" + "Web Svc Version: " + lME20UpdateResult.WebSvcVersion + "\r\n";
                strLog += "\t\t" + "Dao Lib Version: " + lME20UpdateResult.DaoLibVersion + "\r\n";
                strLog += "\t\t" + "OS: " + strOs + "\r\n";

                // Reading the machine and user names can throw; this inner catch lets the entry be
                // written without those lines.
                try
                {
                    strLog += "\t\t" + "PC Name: " + System.Environment.MachineName + "\r\n";
                    strLog += "\t\t" + "User: " + Environment.UserName + "\r\n";
                }
                catch (Exception Ex) { }

                //device info
                strLog += "\r\n\tDevice Info\r\n";
                strLog += "\t\t" + "Serial #: " + lME20ProgarmmerInfo.SerialNumber.ToString() + "\r\n";
                strLog += "\t\t" + "Part # (db): " + lME20ProgarmmerInfo.PartNumber.ToString() + "\r\n";
                strLog += "\t\t" + "Hardware: " + lME20Link.HardwareVersion.ToString() + "\r\n";
                strLog += "\t\t" + "Programmed Status: " + lME20ProgarmmerInfo.ProgrammerStatus.ToString() + "\r\n";

                strLog += "\r\n\tTuner Error Info\r\n";
                // DeviceErrors must be non-null. An empty array writes a single placeholder line
                // instead of running the loop.
                if (lME20ProgarmmerInfo.DeviceErrors.Length == 0)
                {
                    strLog += "\t\tNo Errors reported\r\n";
                }
                else
                {
                    for (int t = 0; t < lME20ProgarmmerInfo.DeviceErrors.Length; t++)
                    {
                        strLog += "\t\t" + "Error #: " + lME20ProgarmmerInfo.DeviceErrors[t].ErrorCode.ToString() + "Error Msg: " + lME20ProgarmmerInfo.DeviceErrors[t].ErrorMessage.ToString() + "\r\n";
                    }
                }

                //update info
                strLog += "\r\n" + "\tUpdate Info\r\n";
                // Places the SD image version reported by the device before the update beside the
                // image version returned by the server.
                strLog += "\t\t" + "From Version " + lME20Link.SDImageVersion + " to version " + lME20UpdateResult.ImageVersion + "\r\n";
                strLog += "\t\t" + "VIN: " + lME20ProgarmmerInfo.LastConnectedVehicle.VIN + "\r\n";
                strLog += "\t\tCalibrations (supported by code in Tuner before update):\r\n";
                // Calibrations of the last connected vehicle must be non-null; an empty array gets
                // a placeholder line.
                if (lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations.Length == 0)
                {
                    strLog += "\t\t\tNo Calibrations Read\r\n";
                }
                else
                {
                    for (int t = 0; t < lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations.Length; t++)
                    {
                        strLog += "\t\t\t" + lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations[t].CalibrationName + " - " + "Required = " + lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations[t].IsRequired.ToString() + "   - Supported = " + lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations[t].IsSupported.ToString() + "\r\n";
                    }
                }

                strLog += "\r\n";
                int readActionCtr = 0;
                int writeActionCtr = 0;
                string strFilesRead = "";
                string strFilesWritten = "";

                // The total counts every action, including types that appear in neither the read
                // list nor the write list below.
                intUpdateActionCount = lME20UpdateResult.UpdateActions.Length;
                strLog += "\t\tNumber of update actions: " + intUpdateActionCount + "\r\n";
                
                // The first pass collects ReadForCalNotFound and ReadForMiscFile actions into a
                // comma-joined list; the next pass does the same for Write actions.
                for (int t = 0; t < lME20UpdateResult.UpdateActions.Length; t++)
                {
                    if (lME20UpdateResult.UpdateActions[t].FileAction == FileActions.ReadForCalNotFound || lME20UpdateResult.UpdateActions[t].FileAction == FileActions.ReadForMiscFile)
                    {
                        strFilesRead += lME20UpdateResult.UpdateActions[t].FileName + ",";
                        readActionCtr++;
                    }
                }
                // Drops the trailing comma: after two reads the text is "a.bin,b.bin," and becomes
                // "a.bin,b.bin". With no reads the string stays empty, and the length check avoids
                // calling Substring with a length of -1.
                if (strFilesRead.Length > 0) strFilesRead = strFilesRead.Substring(0, strFilesRead.Length - 1);


                for (int t = 0; t < lME20UpdateResult.UpdateActions.Length; t++)
                {
                    if (lME20UpdateResult.UpdateActions[t].FileAction == FileActions.Write)
                    {
                        strFilesWritten += lME20UpdateResult.UpdateActions[t].FileName + ",";
                        writeActionCtr++;
                    }
                }
                if (strFilesWritten.Length > 0) strFilesWritten = strFilesWritten.Substring(0, strFilesWritten.Length - 1);

                strLog += "\t\tFile info:\r\n";
                strLog += "\t\t\tWrite Actions: " + writeActionCtr.ToString() + "\r\n";
                strLog += "\t\t\t\tFiles written: " + strFilesWritten + "\r\n";
                strLog += "\t\t\tRead Actions: " + readActionCtr.ToString() + "\r\n";
                strLog += "\t\t\t\tFiles read: " + strFilesRead + "\r\n";

                strLog += "\t\t" + "Update Server Return Code #: " + lME20UpdateResult.ReturnCode.ToString() + "\r\n";

                //error info
                strLog += "\r\n" + "\tUpdate Error Info\r\n";
                // X4 formats the code as four-digit hex, so 255 appears as 00FF.
                strLog += "\t\t" + "Update App Error Code: " + mErrorCode.ToString("X4") + "\r\n";
                strLog += "\t\t" + "Update App Error Msg: " + mStrErrMsg + "\r\n";
                strLog += "\t\t" + "Update App Exception Msg: " + mStrExceptionMsg + "\r\n";
                strLog += "\t\t" + "Update App Stack Trace: " + mStrExceptionStackTrace + "\r\n";

                //main text status box
                strLog += "\r\n\tStatus Info From Text Status Box\r\n";
                // Each newLine in the on-screen status text becomes CRLF plus two tabs, which
                // indents every status line under this heading.
                strLog += "\r\n\t\t" + txtMainStatus.Text.Replace(newLine, "\r\n\t\t") + "\r\n" + "End of entry" + "\r\n" + "---------------------------------------------------------------------------" + "\r\n";

                // The local write has its own try, so a failure to write the file still lets the
                // server upload in the finally block run.
                try
                {
                    // Opened in append mode, so the file grows with every session; CleanUpLog
                    // skips this file by name.
                    StreamWriter streamInfo = new StreamWriter(fileName, true);

                    streamInfo.WriteLine(strLog);
                    streamInfo.Flush();
                    streamInfo.Close();
                }
                catch (Exception ex)
                {
                    //Nothing, log write error... 
                    string strMsg = ex.Message;
                }
                finally
                {
                    AddStatusMsg("Sending Update Status to Update Server..." + newLine);

                    //update the log on the server
                    S_Header userCredails = new S_Header();
                    userCredails.Username = "<STATUS_SERVICE_USERNAME>";
                    userCredails.Password = "<STATUS_SERVICE_PASSWORD>";

                    // Replaces the credentials on the shared mUs proxy; later calls through mUs
                    // use them until another method sets its own header.
                    mUs.S_HeaderValue = userCredails;

                    // SOAP timeouts are in milliseconds, so the upload waits up to 20 seconds. A
                    // failure here falls to the outer catch and is dropped.
                    mUs.Timeout = 20000;
                    // Sends the full entry text along with the device serial number and mPclImage.
                    mUs.WriteUpdateSessionRecord(strLog, lME20ProgarmmerInfo.SerialNumber, mPclImage);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Shows a message for mErrorCode and appends a timestamped entry to Logs\error_log.txt.
        /// The text comes from resource strings keyed by mErrorCode, not by the ErrorCode argument,
        /// which is only stored in mIntErrorCode, so callers set mErrorCode first. The mStr fields
        /// filled here feed the next status log. Every failure inside is swallowed.
        /// </summary>
        internal void WriteError(uint ErrorCode, Exception ExceptionIn)
        {
            //write out error log...
            string fileName = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\error_log.txt";
            string strLog = "";
            string strEntry = "";
            string strException = "";
            string strStackTrace = "";

            string strMesg = "";
            string strKey = "";
            string strKeyMsg = "";
            string strKeyTitle = "";
            string strKeySuggestion = "";
            string strOs = "Unknown OS";

            string strETitle = "";

            // Cleared on each call so that exception text from an earlier error does not carry
            // into the status log.
            mStrErrMsg = "";
            mStrExceptionMsg = "";
            mStrExceptionStackTrace = "";
            mIntErrorCode = ErrorCode;

            //get messge to show in msg box
            if (ExceptionIn != null)
            {
                // The chained assignment puts the exception text both in the field kept for the
                // status log and in the local used for this file entry.
                mStrExceptionMsg = strException = ExceptionIn.Message;
                mStrExceptionStackTrace = strStackTrace = ExceptionIn.StackTrace;
            }
            else
            {
                strException = "";
                strStackTrace = "";
            }

            try
            {
                //find error code in resources
                try
                {
                    // For mErrorCode 255 this builds the keys _00FF_ErrorMsg, _00FF_ErrorTitle and
                    // _00FF_Suggestion.
                    strKey = "_" + mErrorCode.ToString("X4");

                    strKeyMsg = strKey + "_ErrorMsg";
                    strKeyTitle = strKey + "_ErrorTitle";
                    strKeySuggestion = strKey + "_Suggestion";

                    // ResourceManager.GetObject returns null for a missing key, so ToString throws
                    // and the catch below blanks both strings. Literal backslash-n sequences in
                    // the resource text become real line breaks.
                    strMesg = DeviceInternetUpdate_Net2.Properties.Resources.ResourceManager.GetObject(strKeyMsg).ToString().Replace("\\n", "\n") + newLine + newLine + DeviceInternetUpdate_Net2.Properties.Resources.ResourceManager.GetObject(strKeySuggestion).ToString().Replace("\\n", "\n");
                    strETitle = DeviceInternetUpdate_Net2.Properties.Resources.ResourceManager.GetObject(strKeyTitle).ToString() + " - Error: 0x" + mErrorCode.ToString("X4");
                }
                catch (Exception ex)
                {
                    strMesg = "";
                    strETitle = "";
                }

                //not found
                if (strMesg == "")
                {
                    // An empty message, from a missing or empty resource, is replaced by generic
                    // text that carries the hex code.
                    strMesg = "Uncommented Return Code: 0x" + mErrorCode.ToString("X4") + "\nPlease contact technical support.";
                    strETitle = "Uncommented Return Code: 0x" + mErrorCode.ToString("X4");
                }

                mStrErrMsg = strMesg;
                // Without an exception the box uses the exclamation icon; with one it uses the
                // error icon.
                if (ExceptionIn == null)
                {
                    MessageBox.Show(this, strMesg, strETitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                else
                {
                    MessageBox.Show(this, strMesg, strETitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                // The whole existing log is read here and written back below with the new entry
                // added, so the file is rewritten in full each time instead of opened for append.
                if (File.Exists(fileName))
                {
                    strLog = File.ReadAllText(fileName);
                }

                //Check to see if the directory exists. If not create it'.
                if (!System.IO.Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    System.IO.Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                }

                strOs = Environment.OSVersion.VersionString.ToString();
                if (Environment.Is64BitOperatingSystem)
                {
                    strOs += " 64 bit";
                }
                else
                {
                    strOs += " 32 bit";
                }

                // The machine and user lines are added before the timestamped entry, so in the
                // file they sit just above the timestamp they belong to.
                try
                {
                    strLog += "\t" + "PC Name: " + System.Environment.MachineName + "\r\n";
                    strLog += "\t" + "User: " + Environment.UserName + "\r\n";
                }
                catch (Exception Ex) { }

                // Line breaks in the message become spaces, so the message stays on one line of
                // the entry.
                strEntry = DateTime.Now.ToString() + newLine + "\t" +this.Text + newLine + "\tOS version: " + strOs + newLine + "\t" + strETitle + newLine + "\t" + strMesg.Replace("\n", " ");
                
                strLog = strLog + newLine + strEntry + newLine;
                if ((strException != null) && (strException.Length > 0))
                {
                    strLog = strLog + "\n\tException Message: " + strException + newLine;
                }
                if ((strStackTrace != null) && (strStackTrace.Length > 0))
                {
                    strLog = strLog + "\n\tStack Trace: " + strStackTrace + newLine;
                }

                strLog += "\nEnd of entry\n\n";

                // A write failure is discarded by the catch below; by then the message box has
                // already been shown.
                File.WriteAllText(fileName, strLog.ToString());
            }
            catch (Exception Ex)
            {
                string strMsg = Ex.Message;
            }
        }

        /// <summary>
        /// Deletes files in Logs whose last write is more than 24 months old, and files in the
        /// files folder more than 2 months old. Both folders sit beside the executable, and
        /// error_log.txt and status_log.txt are always kept. Nothing is caught here, so a file that
        /// cannot be deleted stops the cleanup and the exception reaches the caller.
        /// </summary>
        private void CleanUpLog()
        {
            DateTime d = new DateTime();

            string logPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs";

            if (Directory.Exists(logPath))
            {
                DirectoryInfo dInfo = new DirectoryInfo(logPath);

                FileInfo[] Files = dInfo.GetFiles();

                if (Files != null)
                {
                    foreach (FileInfo fileItem in Files)
                    {
                        d = new DateTime();
                        d = fileItem.LastWriteTime;

                        // Adds the keep period to the last write time: a file last written 25
                        // months ago is past it and deleted, while one written 23 months ago is
                        // kept.
                        d = d.AddMonths(24);
                        if (DateTime.Now > d)
                        {
                            if (fileItem.Name == "error_log.txt") continue;
                            if (fileItem.Name == "status_log.txt") continue;

                            //more than 24 months old... bye...
                            fileItem.Delete();
                        }
                    }
                }
            }

            logPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\files";

            if (Directory.Exists(logPath))
            {
                DirectoryInfo dInfo = new DirectoryInfo(logPath);

                FileInfo[] Files = dInfo.GetFiles();

                if (Files != null)
                {
                    foreach (FileInfo fileItem in Files)
                    {
                        d = new DateTime();
                        d = fileItem.LastWriteTime;

                        // The files folder uses a two-month period, so a file written three months
                        // ago is deleted.
                        d = d.AddMonths(2);
                        if (DateTime.Now > d)
                        {
                            if (fileItem.Name == "error_log.txt") continue;
                            if (fileItem.Name == "status_log.txt") continue;

                            fileItem.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the Update folder and everything in it. The path is relative, so it resolves
        /// against the current working directory. A failure, such as a locked file, is ignored and
        /// the folder is left in place.
        /// </summary>
        private void RemoveMsiFiles()
        {
            try
            {
                if (Directory.Exists("Update"))
                {
                    Directory.Delete("Update", true);
                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;

                //ignore the exception, it will be cleaned up later.
            }
        }

        /// <summary>
        /// Sends this application's file version and mPersonalityId to the server and acts on the
        /// returned status. A required update prompts and downloads, an optional one prompts or, in
        /// mAutoUpdate mode, only shows mnuTuaUpdate, and an up-to-date result is reported. Returns
        /// true whenever the server answered, even if the user declined. Returns false when the
        /// version attribute is absent, EnableProxy fails or an exception occurs.
        /// </summary>
        private bool CheckForApplicationUpdate()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Reset on every check, so only the current server answer can mark the update as
                // required.
                mMustUpdateAppication = false;

                txtMainStatus.Text += "Checking For Updates To Tuner Internet Update Application." + newLine + "Please wait..." + newLine;
                object[] attrs = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
                // Without an AssemblyFileVersionAttribute there is no version to send, so the
                // check stops here.
                if (attrs.Length == 0) return false;
                string appVersion = ((AssemblyFileVersionAttribute)attrs[0]).Version;

                Application.DoEvents();

                if (!EnableProxy()) return false;

                // The reply is kept in mApplicationFileDetail, because GetNewApplicationMsi and
                // the download overload read FileName, FullUrlAndFileName and File from it.
                mApplicationFileDetail = mUs.GetIUAUpdateStatusWithPersonality(appVersion, (int)mPersonalityId);
                if (mApplicationFileDetail.UpdateStatus == ApplicaionUpdateStatus.MustUpdateApp)
                {
                    mMustUpdateAppication = true;
                    if (MessageBox.Show(this, "A newer version of the Tuner Internet Update Application is required before the update process can continue." + "\nUpdate Tuner Internet Update Application?", "Required Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // If this succeeds the application exits. On failure or cancel it returns,
                        // and this method still returns true.
                        GetNewApplicationMsi();
                    }
                    else
                    {
                        MessageBox.Show(this, "Product updates cannot be performed until the application is updated." + "\n" + "To update the application click menu item 'Check For Updates To Tuner Update Application' under the Help menu.", "Update Required", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtMainStatus.Text = "Product updates cannot be performed until the application is updated.";
                        this.Cursor = Cursors.Default;

                        // The menu item stays visible so the user can start the required update
                        // later from the menu.
                        mnuTuaUpdate.Visible = true;

                        return true;
                    }
                }
                else if (mApplicationFileDetail.UpdateStatus == ApplicaionUpdateStatus.UpdateAvailabeForApp)
                {
                    // In auto-update mode no dialog appears; the user is pointed to mnuTuaUpdate
                    // through the status box instead.
                    if (mAutoUpdate)
                    {
                        mnuTuaUpdate.Visible = true;
                        AddStatusMsg("A newer version of the Tuner Internet Update Application is available for update." + newLine + "Click on the link above to update." + newLine);
                    }
                    else
                    {
                        mnuTuaUpdate.Visible = false;
                        if (MessageBox.Show(this, "A newer version of the Tuner Internet Update Application is available." + "\nUpdate Tuner Internet Update Application?", "Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            GetNewApplicationMsi();
                        }
                        else
                        {
                            txtMainStatus.Text = "Press the Update or Configure Device button to start the update process or to configure the device." + newLine + newLine;
                        }
                    }

                }
                else
                {
                    // An up-to-date result shows a dialog only for a manual check; auto mode just
                    // adds a status line.
                    if (mAutoUpdate == false)
                    {
                        MessageBox.Show(this, "The Tuner Internet Update Application is up to date.", "Application Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        txtMainStatus.Text = "Press the Update or Configure Device button to start the update process or to configure the device." + newLine + newLine;
                    }
                    else
                    {
                        AddStatusMsg("Update Application is up to date." + newLine);
                    }
                }

                this.Cursor = Cursors.Default;
                return true;
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
                this.Cursor = Cursors.Default;

                // Any failure, including one in the server call, is shown with its message, and
                // the status box is reset to the start prompt.
                MessageBox.Show(this, "An error occurred while trying to determine application update status." + "\n" + strMsg, "Application Update Status Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                txtMainStatus.Text = "Press the Update or Configure Device button to start the update process or to configure the device." + newLine + newLine; ;
                return false;
            }
        }

        /// <summary>
        /// Downloads every file named in the comma-separated mApplicationFileDetail.FileName into
        /// the Update folder and records the installer path in mSetupExePath. It then closes any
        /// SpeedoConfiguration processes and exits the application. A download failure, a cancel or
        /// an undersized single file shows a message, re-enables the controls and returns without
        /// exiting.
        /// </summary>
        private void GetNewApplicationMsi()
        {
            try
            {
                // Cleared so that a path from an earlier attempt is not reused when this list
                // holds no .exe.
                mSetupExePath = "";

                AddStatusMsg("Downloading Tuner Internet Update Application." + newLine + newLine + "After files have been downloaded, the application will close and the update installer will be launched." + newLine);

                // Split does not trim, so a space after a comma becomes part of the next file
                // name.
                string[] files = mApplicationFileDetail.FileName.Split(',');

                if (!Directory.Exists("Update"))
                {
                    Directory.CreateDirectory("Update");
                }
                // Files are fetched and written one at a time. The first failure stops the loop
                // and leaves any files already written in Update.
                for (int i = 0; i < files.Length; i++)
                {
                    AddStatusMsg("Downloading update file " + (i + 1).ToString() + " of " + files.Length.ToString() + "." + newLine);
                    // Called on every pass. Each early return below calls EnableControls, while
                    // the success path exits the application instead.
                    DisableControls();

                    // The && short-circuits, so a name that resolves outside Update is never
                    // downloaded and goes to the error branch. The download overload reuses the
                    // directory of FullUrlAndFileName with this file name.
                    if (IsInUpdateFolder(files[i]) && DownloadFileFromUpdateServer(ref mApplicationFileDetail, files[i]) ==  true)
                    {
                        // This check must come before the size check and the write, because a
                        // cancelled download still returns true while File keeps whatever it held
                        // before.
                        if (UserCanceled == true)
                        {
                            txtMainStatus.Text = "Press the Update or Configure Device button to start the update process or to configure the device." + newLine + newLine;

                            tsPbar.Visible = false;
                            tsStatusLabel2.Text = "";
                            tsStatusLabel.Text = "";
                            this.Cursor = Cursors.Default;

                            EnableControls();
                            return;
                        }
                        //if one file and it has less than 1 mb of data it must because some VPN's such nit as F5 can block the EXE files from even starting the download.
                        if (files.Length == 1 && mApplicationFileDetail.File.Length < 1048576)
                        {
                            MessageBox.Show(this, "An error occurred while downloading the application. The entire file was not downloaded." + "\n" + "This file may be getting blocked by a firewall on your network or computer.", "Application Download Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            txtMainStatus.Text = "An error occurred while downloading the application." + newLine;
                            this.Cursor = Cursors.Default;

                            tsPbar.Visible = false;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            EnableControls();
                            return;
                        }
                        // FileMode.Create overwrites any file of the same name left by an earlier
                        // attempt.
                        FileStream fs = new FileStream("Update\\" + files[i], FileMode.Create, FileAccess.ReadWrite);
                        fs.Write(mApplicationFileDetail.File, 0, mApplicationFileDetail.File.Length);
                        fs.Flush();
                        fs.Close();

                        //find the name of the EXE that is to be started when the zip is extraxted....
                        if (files[i].ToLower().Contains(".exe"))
                        {
                            // If several names contain .exe, the last one in the list wins.
                            mSetupExePath = "Update\\" + files[i];
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "An error occurred while downloading the application." + "\r\n" + "File: " + files[i], "Application Download Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        txtMainStatus.Text = "An error occurred while downloading the application." + newLine;
                        this.Cursor = Cursors.Default;

                        tsPbar.Visible = false;
                        tsStatusLabel2.Text = "";
                        tsStatusLabel.Text = "";
                        EnableControls();
                        return;
                    }
                }

                AddStatusMsg("Files downloaded and ready for update." + newLine + "Closing application, please wait...");
                mUpdatingMainApplication = true;

                this.Cursor = Cursors.Default;
                MessageBox.Show(this, "The Tuner Update Application is about to close so it can be updated." + "\nPlease note that only the PC application is being updated at this time." + "\nThis process does NOT update the Tuner." + "\n", "Tuner Update Application Closing For Update", MessageBoxButtons.OK, MessageBoxIcon.Information);

                // Process names are matched without the .exe extension.
                Process[] processes = Process.GetProcessesByName("SpeedoConfiguration");

                if (processes != null && processes.Length > 0)
                {
                    MessageBox.Show(this, "The Inline Speedometer Corrector Program appears to be running." + "\r\n\r\n" + "All running instances of Inline Speedometer Corrector Program" +
                    "  will automatically be closed prior to updating or you may close it manually before pressing the OK button." + "\r\n",
                    "Inline Speedometer Corrector Program Must Be Closed Before Updating", MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // The list is read again after the dialog because the user may have closed
                    // some instances meanwhile, and killing one that has already exited would
                    // throw.
                    processes = Process.GetProcessesByName("SpeedoConfiguration");
                    for (int t = 0; t < processes.Length; t++)
                    {
                        processes[t].Kill();
                    }
                }

                Application.Exit();
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
                this.Cursor = Cursors.Default;
                tsStatusLabel.Text = "";
				tsStatusLabel2.Text = "";
                tsPbar.Value = 0;
                // mErrorCode is set as well as passed, because WriteError looks up its message by
                // mErrorCode.
                mErrorCode = 265;
                WriteError(265, ex);
                txtMainStatus.Text = "Press the Update or Configure Device button to start the update process or to configure the device." + newLine + newLine;
                EnableControls();

            }
        }

        /// <summary>
        /// Tells whether "Update" combined with fileName resolves to a path inside the Update
        /// folder. The trailing separator on baseDir keeps a sibling from matching. With Update at
        /// C:\app\Update, ..\Update2\a.exe resolves to C:\app\Update2\a.exe, which does not start
        /// with C:\app\Update\. A rooted fileName replaces the base in Path.Combine and is judged
        /// by its own location. The comparison ignores case.
        /// </summary>
        private static bool IsInUpdateFolder(string fileName)
        {
            string baseDir = Path.GetFullPath("Update").TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string target = Path.GetFullPath(Path.Combine("Update", fileName));
            return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Fetches an int array from the server into mGmSkPlt. An empty reply keeps the previous
        /// mGmSkPlt, while an exception clears it to an empty array and returns false. A proxy
        /// failure returns false and leaves it untouched.
        /// </summary>
        private bool CheckForPrefUpdate()
        {
            int[] rtn =  new int[0];
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                if (!EnableProxy()) return false;

                mUs.Timeout = 20000;

                S_Header d = new S_Header();
                d.Username = "<SERVICE_USERNAME>";
                d.Password = "<SERVICE_PASSWORD>";

                mUs.S_HeaderValue = d;

                rtn = mUs.GetPrefUpdates();

                // Only a non-empty reply replaces the stored values.
                if (rtn.Length != 0)
                {
                    mGmSkPlt = rtn;
                }

                this.Cursor = Cursors.Default;
                return true;
            }
            catch (Exception ex)
            {
                mGmSkPlt = new int[0];

                string strMsg = ex.Message;
                this.Cursor = Cursors.Default;
                return false;
            }
        }

        /// <summary>
        /// Copies the saved HideRegistrationPrompt preference into the menu check mark and
        /// mIgnoreRegistration and returns it. If reading the settings throws, the prompts are
        /// treated as not hidden.
        /// </summary>
        private bool GetRegistrationPreferences()
        {
            try
            {
                promptToRegisterProgrammerToolStripMenuItem.Checked = DeviceInternetUpdate_Net2.Properties.Preferences.Default.HideRegistrationPrompt;
                mIgnoreRegistration = DeviceInternetUpdate_Net2.Properties.Preferences.Default.HideRegistrationPrompt;
                return mIgnoreRegistration;
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
                mIgnoreRegistration = false;
                return false;
            }
        }

        /// <summary>
        /// Asks the server for the PP4 debug setting. The finally block writes rtn into mDebugMode
        /// on every path, so a proxy failure or an exception leaves mDebugMode false rather than at
        /// its earlier value.
        /// </summary>
        private bool CheckForDebugMode_ForPP4()
        {
            bool rtn = false;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                Application.DoEvents();

                if (!EnableProxy()) return false;

                mUs.Timeout = 20000;

                S_Header d = new S_Header();
                d.Username = "<SERVICE_USERNAME>";
                d.Password = "<SERVICE_PASSWORD>";

                mUs.S_HeaderValue = d;

                rtn = mUs.GetDbMForPP4();

                this.Cursor = Cursors.Default;

                return rtn;
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
                this.Cursor = Cursors.Default;
                return false;
            }
            finally
            {
                mDebugMode = rtn;
            }
        }

        #region PP3 Code

        /// <summary>
        /// Connects to the Inline module on the selected COM port, shows its details in
        /// frmDeviceInfo and updates the serial-number label. It then asks whether to configure the
        /// module and stores the answer in mRunInlineConfigSw. btnExit is disabled while this runs,
        /// and the finally block always disconnects and drops mInline.
        /// </summary>
        private void GetInlineSpeedoDeviceInfo()
        {
            string message = "";

            btnExit.Enabled = false;

            try
            {
                //initialise the inline uart comm object
                mInline = new UsbSerialLib.IscComm(mSelectedDeviceInfo.ComportName);

                // Lets the comm object call back into Application.DoEvents while it works, so the
                // form keeps responding.
                mInline.DoApplicationEvents += new UsbSerialLib.DoApplicationEventsHandler(MInline_DoApplicationEvents);

                if (mInline.ConnectToModule() == UsbSerialLib.IscComm.ConnectToModuleReturnCodes.Success)
                {
                    if (mInline.ConnectedToInLine)
                    {
                        // Copies the module's details field by field into a Device, the type that
                        // frmDeviceInfo takes.
                        FtdiCommunitcationsLib.DataClasses.Device aLmDevice = new FtdiCommunitcationsLib.DataClasses.Device();

                        aLmDevice.ApplicationPresent = mInline.InlineDeviceDetails.ApplicationPresent;
                        aLmDevice.Hardware.HardwareId = mInline.InlineDeviceDetails.Hardware.HardwareId;
                        aLmDevice.Hardware.HardwareVersion = mInline.InlineDeviceDetails.Hardware.HardwareVersion;
                        aLmDevice.HasValidMasterParmFile = mInline.InlineDeviceDetails.HasValidMasterParmFile;
                        aLmDevice.PartNumber = mInline.InlineDeviceDetails.PartNumber;
                        aLmDevice.ProgrammedConfigurationName = mInline.InlineDeviceDetails.ProgrammedConfigurationName;
                        aLmDevice.ProgrammedScaler = mInline.InlineDeviceDetails.ProgrammedScaler;
                        aLmDevice.SerialNumber = mInline.InlineDeviceDetails.SerialNumber;
                        aLmDevice.SerialNumberInt = mInline.InlineDeviceDetails.SerialNumberInt;
                        aLmDevice.Software.ApplicationVersionString = mInline.InlineDeviceDetails.Software.ApplicationVersionString;
                        aLmDevice.Software.ApplicationVersionUint = mInline.InlineDeviceDetails.Software.ApplicationVersionUint;
                        aLmDevice.Software.FullVersionFromString = mInline.InlineDeviceDetails.Software.FullVersionFromString;
                        aLmDevice.Software.ApplicationVersionString = mInline.InlineDeviceDetails.Software.ApplicationVersionString;

                        // Shown modally, so the method waits here until the user closes the
                        // details form.
                        frmDeviceInfo fDevInfo = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.InlineSpeedo);
                        fDevInfo.mInlineDeviceInfo = aLmDevice;
                        fDevInfo.ShowDialog(this);
                        fDevInfo = null;
                    }
                    // A SerialNumberInt of 0 is shown as NA.
                    if (mInline.InlineDeviceDetails.SerialNumberInt == 0)
                    {
                        txtConnectedSerial.Text = "Last Connected to Serial Number NA";
                    }
                    else
                    {
                        txtConnectedSerial.Text = "Last Connected to Serial Number " + mInline.InlineDeviceDetails.SerialNumber;
                    }

                    // message is still empty at this point, so the prompt begins with a blank
                    // line.
                    if (MessageBox.Show(this, message + "\r\n" + "Would you like to configure\\program the connected Inline Module?", "Configure Module", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        mRunInlineConfigSw = true;
                    }
                    else
                    {
                        AddStatusMsg("It is now safe to disconnect the Inline module from the computer." + "\r\n");
                        mRunInlineConfigSw = false;
                    }

                    Application.DoEvents();
                }
                else
                {
                    // When mErrorMsg already holds text, no WriteError dialog or log entry is made
                    // here. This method never sets mErrorCode, so the code shown is whatever it
                    // held before the call.
                    if (mErrorMsg == "")
                    {
                        WriteError(mErrorCode, null);
                    }
                    // X gives hex without padding, so 255 shows as FF, unlike the four-digit X4
                    // form used in the logs.
                    message = "An error, error code " + mErrorCode.ToString("X") + " occurred while getting device information.\r\nThe Inline module information was not read.";
                    message += "\r\n\r\nIt is now safe to disconnect the Inline Module from the computer.";

                    MessageBox.Show(this, message, "Inline Module Read Info Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                    AddStatusMsg("Error reading Inline Module info - Error Code: " + mErrorCode.ToString("X") + "!\r\n");

                }
            }
            catch (Exception ex)
            {
                AddStatusMsg("Error starting update process..." + "\r\n" + "Error: " + ex.Message + "\r\n");
                mErrorMsg = ex.Message;
                // mErrorCode is set before WriteError, which uses it to look up the message.
                mErrorCode = 0x8000;
                WriteError(mErrorCode, ex);
            }
            finally
            {
                if (mInline != null)
                {
                    // Runs on success and on failure, so the port is released whenever the comm
                    // object was created.
                    mInline.DisconnectFromDevice();
                    mInline = null;
                    System.GC.Collect();

                }

                btnExit.Enabled = true;
            }
        }

        /// <summary>
        /// Callback for both comm objects; it pumps the message queue so the form keeps repainting
        /// during device calls.
        /// </summary>
        private void MInline_DoApplicationEvents()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// The HASC (analog speedometer) view-only read: connects to the module, shows its details
        /// and asks whether to start the configuration software (mRunHascConfigSw).
        /// </summary>
        private void GetHascSpeedoDeviceInfo()
        {
            string message = "";
            AnalogSpeedometerDeviceComm lHascComm = null;

            btnExit.Enabled = false;
            // Reset at the start, so every path that does not reach a Yes answer leaves it false.
            mRunHascConfigSw = false;

            try
            {
                lHascComm = new AnalogSpeedometerDeviceComm(mSelectedDeviceInfo.ComportName);

                // Reuses the Inline handler, which only pumps the message queue.
                lHascComm.DoApplicationEvents += new UsbSerialLib.DoApplicationEventsHandler(MInline_DoApplicationEvents);

                if (lHascComm.ConnectToModule(true) == AnalogSpeedometerDeviceComm.ConnectToModuleReturnCodes.Success)
                {
                    if (lHascComm.ConnectedToInLine)
                    {
                        FtdiCommunitcationsLib.DataClasses.Device aLmDevice = new FtdiCommunitcationsLib.DataClasses.Device();

                        aLmDevice.ApplicationPresent = lHascComm.DeviceDetails.ApplicationPresent;
                        aLmDevice.Hardware.HardwareId = lHascComm.DeviceDetails.Hardware.HardwareId;
                        aLmDevice.Hardware.HardwareVersion = lHascComm.DeviceDetails.Hardware.HardwareVersion;
                        aLmDevice.HasValidMasterParmFile = lHascComm.DeviceDetails.HasValidMasterParmFile;
                        aLmDevice.PartNumber = lHascComm.DeviceDetails.PartNumber;
                        aLmDevice.ProgrammedConfigurationName = lHascComm.DeviceDetails.ProgrammedConfigurationName;
                        aLmDevice.ProgrammedScaler = lHascComm.DeviceDetails.ProgrammedScaler;
                        aLmDevice.SerialNumber = lHascComm.DeviceDetails.SerialNumber;
                        aLmDevice.SerialNumberInt = lHascComm.DeviceDetails.SerialNumberInt;
                        aLmDevice.Software.ApplicationVersionString = lHascComm.DeviceDetails.Software.ApplicationVersionString;
                        aLmDevice.Software.ApplicationVersionUint = lHascComm.DeviceDetails.Software.ApplicationVersionUint;
                        aLmDevice.Software.FullVersionFromString = lHascComm.DeviceDetails.Software.FullVersionFromString;

                        frmDeviceInfo fDevInfo = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.HascSpeedo);
                        fDevInfo.mInlineDeviceInfo = aLmDevice;
                        fDevInfo.ShowDialog(this);
                        fDevInfo = null;
                    }
                    if (lHascComm.DeviceDetails.SerialNumberInt == 0)
                    {
                        txtConnectedSerial.Text = "Last Connected to Serial Number NA";
                    }
                    else
                    {
                        txtConnectedSerial.Text = "Last Connected to Serial Number " + lHascComm.DeviceDetails.SerialNumber;
                    }

                    // As in the Inline read, message is still empty, so the prompt begins with a
                    // blank line.
                    if (MessageBox.Show(this, message + "\r\n" + "Would you like to configure\\program the connected Speedometer Module?", "Configure Module", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        mRunHascConfigSw = true;
                    }
                    else
                    {
                        AddStatusMsg("It is now safe to disconnect the Speedometer module from the computer." + "\r\n");
                        mRunHascConfigSw = false;
                    }

                    Application.DoEvents();
                }
                else
                {
                    // As in the Inline read, WriteError runs only when mErrorMsg is empty, and the
                    // code shown is whatever mErrorCode already held.
                    if (mErrorMsg == "")
                    {
                        WriteError(mErrorCode, null);
                    }
                    message = "An error, error code " + mErrorCode.ToString("X") + " occurred while getting device information.\r\nThe Speedometer module information was not read.";
                    message += "\r\n\r\nIt is now safe to disconnect the Speedometer Module from the computer.";

                    MessageBox.Show(this, message, "Speedometer Module Read Info Error",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);
                    AddStatusMsg("Error reading Speedometer Module info - Error Code: " + mErrorCode.ToString("X") + "!\r\n");
                }
            }
            catch (Exception ex)
            {
                AddStatusMsg("Error starting update process..." + "\r\n" + "Error: " + ex.Message + "\r\n");
                mErrorMsg = ex.Message;
                mErrorCode = 0x8000;
                WriteError(mErrorCode, ex);
            }
            finally
            {
                // lHascComm is still null if its constructor threw, and then the disconnect is
                // skipped.
                if (lHascComm != null)
                {
                    lHascComm.DisconnectFromDevice();
                    lHascComm = null;
                    System.GC.Collect();
                }

                btnExit.Enabled = true;
            }
        }
        #endregion


    }
}
