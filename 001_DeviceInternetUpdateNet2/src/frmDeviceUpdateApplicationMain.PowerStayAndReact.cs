/*
 * Drives device updates for two device families from the main form. The Power Stay helpers fetch
 * update details, write an application image, and log and report the results, while
 * UpdateReactDevice runs a whole REACT update as a loop over ReactUpdateSates. Every web call goes
 * through the shared mUs service proxy and first gets a credential header; most of them also call
 * EnableProxy. On the REACT path, mReactUpdateDetails.Device must be filled before
 * GetReactUpdateDetails replaces the whole object with the server's reply. Failures flow through
 * the shared mErrorCode, mErrorMsg and WriteError. The status box, progress bar and labels are
 * shared UI state, and Application.DoEvents keeps the form repainting during the long steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using UsbSerialLib;
using FtdiCommunitcationsLib;
using Enums = FtdiCommunitcationsLib.Enums;
using ReactSharedObjects;
using ICSharpCode.SharpZipLib.Zip;
using System.Security.Cryptography.X509Certificates;

using static UsbSerialLib.PcLink_2_0;



namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : System.Windows.Forms.Form
    {
        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        //     Power Stay Code
        //     Put Other Devices Here if We Need to Change This Application to Update A Different Device
        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region PowerStay Functions
        private void WritePowerStayV1StatusLog()
        {
            // The log lives in a Logs folder beside the running executable and is opened for
            // appending, so each call adds one entry after the earlier ones.
            string path = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\" + "status_log.txt";
            string strLogData = "";
            string strOsVersion = "Unknown OS";

            try
            {
                // Added before the status box text is copied into the entry below, so this message
                // also appears in the log itself.
                AddStatusMsg("Writing Status Logs..." + newLine);

                // Get path of our logging file, if the directory doesn't exist it is create it
                if (!Directory.Exists(Path.GetDirectoryName(path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                }

                // Is64BitOperatingSystem reports the OS rather than this process, so a 64-bit
                // Windows gives a version string ending in " 64 bit".
                strOsVersion = System.Environment.OSVersion.VersionString.ToString();

                if (System.Environment.Is64BitOperatingSystem == true)
                {
                    strOsVersion += " 64 bit";
                }
                else
                {
                    strOsVersion += " 32 bit";
                }

                // Generate field for log
                strLogData = System.DateTime.Now.ToString() + " - Power Stay\r\n";
                strLogData += "\tVersion Info\r\n";
                strLogData += "\t\t" + this.Text + "\r\n"; // This includes the Device Name and Application version
                // These fields come from the last server reply. If mPowerStayV1UpdateDetails or
                // its UpdateService is null, the outer catch swallows the exception, and neither
                // the file entry nor the server record is written.
                strLogData += "\t\tWeb Svc Version: " + mPowerStayV1UpdateDetails.UpdateService.WebSvcVersion + "\r\n";
                strLogData += "\t\tDao Lib Version: " + mPowerStayV1UpdateDetails.UpdateService.DaoLibVersion + "\r\n";
                strLogData += "\t\tOS: " + strOsVersion + "\r\n";

                // Machine and user name have their own empty catch, so a failure to read them
                // drops just these two lines and the rest of the entry is still built.
                try
                {
                    strLogData += "\t\tPC Name: " + System.Environment.MachineName + "\r\n";
                    strLogData += "\t\tUser: " + System.Environment.UserName + "\r\n";
                }
                catch
                {
                }


                strLogData += "\r\n\tDevice Info\r\n";
                // Device details come from the open Power Stay connection, so mPowerStayComm must
                // still hold ConnectedDeviceInfo and UsbDeviceTypeInfo when this runs.
                strLogData += "\t\tApplication Version: " + mPowerStayComm.ConnectedDeviceInfo.ApplicationVersion.ToString() + "\r\n";
                // Spaces are stripped from the board id, e.g. "12 34 AB" becomes "1234AB".
                strLogData += "\t\tHardware ID: " + mPowerStayComm.UsbDeviceTypeInfo.BoardId.Replace(" ", "") + "\r\n";
                strLogData += "\t\tSerial #: " + mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr + "\r\n";
                strLogData += "\t\tPart # (db): " + mPowerStayV1UpdateDetails.UpdateService.PartNumber + "\r\n";
                strLogData += "\t\tPart # (module): " + mPowerStayComm.ConnectedDeviceInfo.PartNumber + "\r\n";
                strLogData += "\t\tSuccess Flag: " + mPowerStayV1UpdateDetails.Device.SuccessFlag.ToString() + "\r\n";

                strLogData += "\r\n\tUpdate Info\r\n";
                strLogData += "\t\tUpdates Applied:\r\n ";

                if (mPowerStayV1UpdateDetails.UpdateService.HasApplicationUpdate == true)
                {
                    // We have an Application File Update
                    strLogData += "\t\tApplication File Updated - ";
                    // The "from" version is read from the connected device's info and the "to"
                    // version is what the server offered, so both sides of the change appear on
                    // one line.
                    strLogData += "From Version " + mPowerStayComm.ConnectedDeviceInfo.ApplicationVersion.ToString() +
                                " to version " + mPowerStayV1UpdateDetails.UpdateService.CurrentApplicationVersion + "\r\n";

                }

                strLogData += "\r\n";
                // If UpdateServiceFileInfo is null, reading Length throws and the outer catch
                // abandons the whole entry and the upload.
                strLogData += "\t\tNumber of files to update: " + mPowerStayV1UpdateDetails.UpdateServiceFileInfo.Length.ToString() + "\r\n";

                strLogData += "\t\tFile info:\r\n";
                for (int x = 0; x < mPowerStayV1UpdateDetails.UpdateServiceFileInfo.Length; x++)
                {
                    // Each file shows both its actual byte count and the size the server reported,
                    // as eight hex digits (4096 bytes prints as 00001000), so a mismatch between
                    // the two stands out.
                    strLogData += "\t\t\t" +
                                    mPowerStayV1UpdateDetails.UpdateServiceFileInfo[x].FileName +
                                    " - Actual size: " + mPowerStayV1UpdateDetails.UpdateServiceFileInfo[x].File.Length.ToString("X8") +
                                    " - Reported size: " + mPowerStayV1UpdateDetails.UpdateServiceFileInfo[x].FileSize.ToString("X8") +
                                    "\r\n";
                }

                strLogData += "\t\tUpdate Server Status Msg #: " + mPowerStayV1UpdateDetails.UpdateService.UpdateStatusMessage.ToString() + "\r\n";
                strLogData += "\r\n\tUpdate Error Info\r\n";
                // The error code is padded to at least four hex digits, so 26 prints as 001A.
                strLogData += "\t\tUpdate App Error Code: " + mErrorCode.ToString("X4") + "\r\n";
                strLogData += "\t\tUpdate App Error Msg: " + mStrErrMsg + "\r\n";
                strLogData += "\t\tUpdate App Exception Msg: " + mStrExceptionMsg + "\r\n";
                strLogData += "\t\tUpdate App Stack Trace: " + mStrExceptionStackTrace + "\r\n";
                strLogData += "\r\n\tStatus Info From Text Status Box\r\n";
                // Indents each line of the status box under this heading by replacing the form's
                // newLine sequence with a line break plus two tabs.
                strLogData += "\r\n\t\t" + txtMainStatus.Text.Replace(newLine, "\r\n\t\t") + "\r\n";
                strLogData += "End of entry\r\n---------------------------------------------------------------------------\r\n";

                // Write the File out
                try
                {
                    if (path != "")
                    {
                        // The second argument opens the file in append mode so earlier entries are
                        // kept; the surrounding empty catch means a locked or unwritable file only
                        // loses this local copy.
                        StreamWriter w = new StreamWriter(path, true);
                        w.WriteLine(strLogData);
                        w.Flush();
                        w.Close();
                    }
                }
                catch
                {
                }
                finally
                {
                    // The upload sits in finally, so the same text is still sent to the server
                    // when the local file write fails.
                    try
                    {
                        AddStatusMsg("Sending Update Status to Update Server..." + newLine);

                        ////////////////////////////////////////////////////////////////////////////
                        //
                        //    Hard Coded Stuff Is Held Here !!!!!!
                        //
                        ///////////////////////////////////////////////////////////////////////////
                        TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                        // The update service takes its account from this header, and mUs keeps it
                        // in S_HeaderValue for the call below.
                        header.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                        header.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                        mUs.S_HeaderValue = header;

                        // 20000 is passed as the proxy's Timeout before the upload.
                        mUs.Timeout = 20000;
    
                        // The device serial number is converted to UInt64 for the call, and an
                        // empty byte array fills the binary argument. If the conversion or the
                        // call throws, the empty catch drops the upload silently.
                        mUs.WriteUpdateSessionRecord(strLogData, Convert.ToUInt64(mPowerStayV1UpdateDetails.Device.SerialNumber), new byte[0]);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reports the final outcome of a Power Stay update to the server. The result of
        /// EnableProxy is ignored and every exception is swallowed, so the caller's flow never
        /// depends on this report arriving.
        /// </summary>
        private void SendPowerStayV1UpdateResult(bool Success, UInt32 ErrorCode)
        {
            // Just fire and forget if it fails
            try
            {
                EnableProxy();

                ////////////////////////////////////////////////////////////////////////////
                //
                //    Hard Coded Stuff Is Held Here !!!!!!
                //
                ///////////////////////////////////////////////////////////////////////////
                TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                header.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                header.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                mUs.S_HeaderValue = header;

                // Lets the form repaint before the blocking web call.
                Application.DoEvents();

    
                mUs.InsertPowerStayV1UpdateResults(Success, ErrorCode);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Writes an application image to the Power Stay device over mPowerStayComm and returns the
        /// library's success flag. The progress bar is sized in bytes so that the PacketWritten
        /// handler can set it straight from the running byte count.
        /// </summary>
        private Boolean WritePowerStayV1ApplicationFile(byte[] FileIn)
        {
            try
            {

                Boolean bOk = false;

                this.tsPbar.Value = 0;

                this.tsPbar.Minimum = 0;
                // Maximum is the image length, e.g. a 65536-byte image gives a 0..65536 range,
                // matching the TotalBytesWritten values the handler receives.
                this.tsPbar.Maximum = FileIn.Length;

                this.tsPbar.Visible = true;

                this.tsStatusLabel.Text = "Writing Application File...";

                // Attached before WriteFileToDevice so that packets written during the call update
                // the progress display.
                mPowerStayComm.PacketWritten += new PacketWrittenEventHandler(MPowerStayComm_PacketWritten);

                bOk = mPowerStayComm.WriteFileToDevice(UsbSerialLib.PcLink_2_0.DeviceWriteTypes.Application, ref FileIn);


                return bOk;
            }
            catch (Exception ex)
            {
                // Exceptions fill the shared error fields and are logged through WriteError;
                // returning false lets the caller choose its failure path.
                mErrorMsg = ex.Message;
                mErrorCode = (UInt32)UpdateAppErrorCodes.PowerStayV1_8_ErrorWritingFileToDevice;
                WriteError(mErrorCode, ex);
                return false;
            }
        }

        /// <summary>
        /// Runs once per written packet. The bar accepts only values from 0 to the Maximum set from
        /// the file length, so TotalBytesWritten must stay in that range. DoEvents makes the change
        /// visible while the write is still running.
        /// </summary>
        private void MPowerStayComm_PacketWritten(PacketWrittenEventArgs ea)
        {
            this.tsPbar.Value = ea.TotalBytesWritten;
            this.tsStatusLabel.Text = "Writing " + ea.TotalKilobytesWritten.ToString() + "KB of " + ea.TotalKilobytesToWrite.ToString() + "KB";
            Application.DoEvents();
        }

        /// <summary>
        /// Asks the server which updates apply to the device described in
        /// mPowerStayV1UpdateDetails.Device, stores the reply in the same field and returns the
        /// reply's SuccessFlag.
        /// </summary>
        private Boolean GetPowerStayV1UpdateDetails()
        {
            try
            {
                Boolean bOk = false;

                // Resets the shared error state so that later checks of mErrorCode reflect only
                // this request.
                mErrorCode = (UInt32)UpdateAppErrorCodes.NoError;
                mErrorMsg = "";

                // When proxy setup fails, this returns false without setting an error code here.
                if (EnableProxy() == false)
                {
                    return false;
                }
                // Go On the Internet, and Get Stuff !!!!

                ////////////////////////////////////////////////////////////////////////////
                //
                //    Hard Coded Stuff Is Held Here !!!!!!
                //
                ///////////////////////////////////////////////////////////////////////////
                TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                header.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                header.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                mUs.S_HeaderValue = header;

                Application.DoEvents();

                // The whole details object is replaced by the reply, so Device must be filled
                // before the call and everything read afterwards comes from the server. A null
                // reply makes the SuccessFlag read throw, which the catch turns into the
                // get-details error code.
                mPowerStayV1UpdateDetails = mUs.GetPowerStayV1UpdateDetails(mPowerStayV1UpdateDetails.Device);

                if (mPowerStayV1UpdateDetails.SuccessFlag == true)
                {
                    bOk = true;
                }
                else
                {
                    bOk = false;
                }
                Application.DoEvents();
                return bOk;

            }
            catch (System.Exception ex)
            {
                mErrorMsg = ex.Message;
                mErrorCode = (UInt32)UpdateAppErrorCodes.PowerStayV1_1_ErrorGettingUpdateDetails;
                WriteError(mErrorCode, ex);
                return false;
            }
        }

        private void MPowerStayComm_DoApplicationEvents()
        {
            // Pumps pending window messages so the form stays responsive while a long operation
            // calls back into it.
            Application.DoEvents();
        }


        private void ShowReactInfoForTunerStatus(ReactDeviceInfo deviceInfo)
        {
            // Shows the module's details in a modal dialog owned by this form. The call blocks
            // until the user closes the dialog, and the form is disposed right after.
            frmReactModuleInfo frmReact = new frmReactModuleInfo(ref deviceInfo);
            frmReact.ShowDialog(this as IWin32Window);
            frmReact.Dispose();
        }

        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        //     React Code
        //     Put React Devices Here if We Need to Change This Application to Update A Different Device
        ///////////////////////////////////////////////////////////////////////////////////////////////////////////////////
        #region React Functions
        private void UpdateReactDevice()
        {
            // Runs the whole REACT update as a state machine: each loop pass executes one state
            // and picks the next, until PrepareForExit sets Exit. The usual path is Start,
            // ConnectToDevice, GetDeviceUpdateDetailsFromPellevel, DetermineUpdateStatus, the
            // write states, then Success, NoUpdates, UpdatesAreDisabled or Error, all of which
            // lead to PrepareForExit. When mGetDeviceInfoForView is set, it only connects, shows
            // the device info and exits.
            ReactUpdateSates ReactUpState = ReactUpdateSates.Start;

            // Index into the server's file list for the file being written; -1 means no matching
            // entry was found.
            int nFileNdx;
            string sTemp;




            // Let's close the serial port channel before we try to connect to make sure we have a communication channel
            mReactFtdiComm = new ReactFtdiComm(false);
            // A new comm object is made on every run, with its DoApplicationEvents hooked so the
            // library can keep the UI pumping during long reads and writes. The finally block
            // disconnects and clears it.
            mReactFtdiComm.DoApplicationEvents += new ReactDoApplicationEventsHandler(mReactFtdiComm_DoApplicationEvents);

            // Replaces rather than appends, so each run's status text starts fresh.
            txtMainStatus.Text = "Getting REACT Status Info...\r\n";
            Application.DoEvents();
            try
            {

                // Each pass refreshes the form and pumps messages before running a state, so the
                // status text and progress bar repaint between steps.
                while (ReactUpState != ReactUpdateSates.Exit)
                {
                    // Make sure the form redraws properly
                    this.Refresh();

                    Application.DoEvents();
                    
                    switch (ReactUpState)
                    {
                        case ReactUpdateSates.Start:
                            // Clears error state left from any earlier run, so the "only if zero"
                            // checks below record this run's first failure.
                            mErrorMsg = "";
                            mErrorCode = 0;
                            ReactUpState = ReactUpdateSates.ConnectToDevice;

                            tsPbar.Visible = false;
                            tsStatusLabel2.Text = "";
                            tsStatusLabel.Text = "";

                            lblAlert.Text = "Do Not Disconnect REACT module From PC";
                            lblAlert.Visible = true;
                            // The alert label and flash timer started here are hidden and stopped
                            // in finally, whichever way the run ends.
                            tmrFlash.Start();

                            // Modal warning; the state machine waits here until the user clicks
                            // OK.
                            MessageBox.Show(this, "Warning: Do Not Disconnect the REACT from the computer until the update process has completed.\nYou will be prompted when it is safe to disconnect the REACT. ", "Do Not Disconnect REACT From Computer", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            AddStatusMsg("Starting Update Process..." + newLine);

                            break;

                        case ReactUpdateSates.ConnectToDevice:
                            #region ConnectToDevice
                            
                            Enums.ConnectToDeviceReturnCodes ret;

                            // Connects using the FTDI serial number of the device the user
                            // selected. Any return code other than a successful port open is
                            // treated as a connection failure.
                            ret = mReactFtdiComm.SearchAndConnectToDevice(mSelectedDeviceInfo.FtdiSerialNumber, false, true, true);
                            if (ret == Enums.ConnectToDeviceReturnCodes.FTD2XX_Net_Wrapper_Successfully_Opened_Port)
                            {
                                // mGetDeviceInfoForView selects view-only mode: no server contact,
                                // no writes and no status log, just the info dialog.
                                if (mGetDeviceInfoForView == false)
                                {
                                    ReactUpState = ReactUpdateSates.GetDeviceUpdateDetailsFromPellevel;
                                }
                                else
                                {
                                    // We only wanted to get the info for view, no need to go to the internet to see if updates
                                    // are required
                                    ShowReactInfoForTunerStatus(mReactFtdiComm.ConnectedDeviceinfo);
                                    ReactUpState = ReactUpdateSates.PrepareForExit;
                                }
                            }
                            else
                            {
                                // On a failed connection, the user is told to unplug the module,
                                // and the run goes to Error, which reports a failed result to the
                                // server.
                                MessageBox.Show(this, "Could not connect to the REACT module!\r\nDisconnect this module from the USB and try again.", "Error Connecting To REACT", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                AddStatusMsg("Please Disconnect the REACT module from the USB\r\n");
                                ReactUpState = ReactUpdateSates.Error;
                            }

                            #endregion
                            break;

                        case ReactUpdateSates.GetDeviceUpdateDetailsFromPellevel:
                            #region GetDeviceUpdateDetailsFromPellevel
                            
                            AddStatusMsg("Contacting update server...\r\n");

                            // Builds a fresh request object describing the connected module from
                            // ConnectedDeviceinfo; GetReactUpdateDetails sends it so the server
                            // can pick the updates.
                            mReactUpdateDetails = new TunerUpdate1.ReactUpdateDetails();
                            mReactUpdateDetails.Device = new TunerUpdate1.ReactDeviceInfoWeb();
                            mReactUpdateDetails.Device.AppVersion = mReactFtdiComm.ConnectedDeviceinfo.AppVersion;
                            mReactUpdateDetails.Device.AppVersionString = mReactFtdiComm.ConnectedDeviceinfo.AppVersionString;
                            mReactUpdateDetails.Device.AutoLearnModeValue = mReactFtdiComm.ConnectedDeviceinfo.AutoLearnModeValue;


                            byte[] ByteArray = new byte[0];

                            // The full EEPROM contents travel with the request. A null or empty
                            // read is replaced by a fixed marker byte array, so the field is never
                            // null or empty when sent.
                            ByteArray = mReactFtdiComm.ReadFullEEPROMFromModule();
                            if ((ByteArray == null) || (ByteArray.Length == 0))
                            {
                                // Couldn't Get EE Data, Just put a bad value in it to the Update_server will not have null
                                mReactUpdateDetails.Device.DiagnosticDataBinary = new byte[] { 0x45, 0x52, 0x52, 0x4F, 0x52, 0x20, 0x52, 0x45, 0x41, 0x44, 0x49, 0x4E, 0x47, 0x20, 0x45, 0x45, 0x50, 0x52, 0x4F, 0x4D };
                            }
                            else
                            {
                                // Copies into a new array of the same length, so the request holds
                                // its own buffer rather than the one the read returned.
                                mReactUpdateDetails.Device.DiagnosticDataBinary = new byte[ByteArray.Length];
                                ByteArray.CopyTo(mReactUpdateDetails.Device.DiagnosticDataBinary,0);
                            }


                            ByteArray = new byte[0];

                            // The parameter database gets the same handling and goes into
                            // CurveDataBinary, with its own fixed marker array when the read
                            // fails.
                            ByteArray = mReactFtdiComm.ReadFullParameterDatabaseFromModule();
                            if ((ByteArray == null) || (ByteArray.Length == 0))
                            {
                                // Couldn't Get Parameter DataBase Data, Just put a bad value in it to the Update_server will not have null
                                mReactUpdateDetails.Device.CurveDataBinary = new byte[] { 0x45, 0x52, 0x52, 0x4F, 0x52, 0x20, 0x52, 0x45, 0x41, 0x44, 0x49, 0x4E, 0x47, 0x20, 0x50, 0x41, 0x52, 0x4D, 0x20, 0x26, 0x20, 0x43, 0x55, 0x52, 0x56, 0x45, 0x20, 0x44, 0x41, 0x54, 0x41 };
                            }
                            else
                            {
                                mReactUpdateDetails.Device.CurveDataBinary = new byte[ByteArray.Length];
                                ByteArray.CopyTo(mReactUpdateDetails.Device.CurveDataBinary,0);
                            }


                            // Maps the module's enum onto the web service's enum; any value other
                            // than Off is sent as On.
                            if (mReactFtdiComm.ConnectedDeviceinfo.DataLogging == ReactSharedObjects.OnOff.Off)
                            {
                                mReactUpdateDetails.Device.DataLogging = DeviceInternetUpdate_Net2.TunerUpdate1.OnOff.Off;
                            }
                            else
                            {
                                mReactUpdateDetails.Device.DataLogging = DeviceInternetUpdate_Net2.TunerUpdate1.OnOff.On;
                            }


                            mReactUpdateDetails.Device.HardwareId = mReactFtdiComm.ConnectedDeviceinfo.HardwareId;

                            // Only AlwaysOn maps to AlwaysOn; every other LED setting is sent as
                            // AutoOffIsOn.
                            if (mReactFtdiComm.ConnectedDeviceinfo.LedSetting == ReactSharedObjects.LedAutoOffSettings.AlwaysOn)
                            {
                                mReactUpdateDetails.Device.LedSetting = DeviceInternetUpdate_Net2.TunerUpdate1.LedAutoOffSettings.AlwaysOn;
                            }
                            else
                            {
                                mReactUpdateDetails.Device.LedSetting = DeviceInternetUpdate_Net2.TunerUpdate1.LedAutoOffSettings.AutoOffIsOn;
                            }



                            mReactUpdateDetails.Device.PartNumber = mReactFtdiComm.ConnectedDeviceinfo.PartNumber;
                            mReactUpdateDetails.Device.PclVersion = mReactFtdiComm.ConnectedDeviceinfo.PclVersion;
                            mReactUpdateDetails.Device.RawPersonalityTypeValue = mReactFtdiComm.ConnectedDeviceinfo.RawPersonalityTypeValue;
                            mReactUpdateDetails.Device.SerialNumber = mReactFtdiComm.ConnectedDeviceinfo.SerialNumber;

                            // Marks the request itself as valid and tags it with this
                            // application's own version from mMyVersion.
                            mReactUpdateDetails.Device.SuccessFlag = true;
                            mReactUpdateDetails.Device.UpdateApplicationVersion = mMyVersion;

                            txtConnectedSerial.Text = "Connected to Serial Number " + mReactUpdateDetails.Device.SerialNumber;

                            // GetReactUpdateDetails replaces mReactUpdateDetails with the server's
                            // reply, so from here on UpdateService and UpdateServiceFileInfo come
                            // from the server.
                            if (GetReactUpdateDetails() == true)
                            {
                                // Bit 0x80 of ForcedUpdateValue disables updates and is checked
                                // before any status. For example, 0x85 & 0x80 is 0x80, giving
                                // UpdatesAreDisabled, while 0x05 & 0x80 is 0, giving
                                // DetermineUpdateStatus.
                                if ((mReactUpdateDetails.UpdateService.ForcedUpdateValue & 0x80) == 0x80)
                                {
                                    ReactUpState = ReactUpdateSates.UpdatesAreDisabled;
                                }
                                else
                                {
                                    ReactUpState = ReactUpdateSates.DetermineUpdateStatus;
                                }
                            }
                            else
                            {
                                // The default code is set only when nothing earlier set one, so a
                                // more specific code from GetReactUpdateDetails's catch is kept;
                                // the later states follow the same pattern.
                                if (mErrorCode == 0)
                                {
                                    mErrorCode = (UInt32)UpdateAppErrorCodes.React_1_ErrorGettingUpdateDetails;
                                }
                                ReactUpState = ReactUpdateSates.Error;
                            }

                            #endregion
                            break;

                        case ReactUpdateSates.DetermineUpdateStatus:
                            AddStatusMsg("Determining Update Status...\r\n");
                            // Only two statuses are accepted: CantUpdateDeviceIsCurrent ends as
                            // NoUpdates and UpdateIsAvailable leads to writing. Any other status
                            // becomes an error with the bad-status code.
                            if (mReactUpdateDetails.UpdateService.ReactUpdateStatusMessage == TunerUpdate1.UpdateStatusMsgs.CantUpdateDeviceIsCurrent)
                            {
                                ReactUpState = ReactUpdateSates.NoUpdates;
                            }
                            else if (mReactUpdateDetails.UpdateService.ReactUpdateStatusMessage == TunerUpdate1.UpdateStatusMsgs.UpdateIsAvailable)
                            {
                                // An application update is written first and then passes to the
                                // tune state. With only a tune update, the application step is
                                // skipped, and with neither flag the run ends as NoUpdates.
                                if (mReactUpdateDetails.UpdateService.HasApplicationUpdate == true)
                                {
                                    ReactUpState = ReactUpdateSates.WriteApplicationFileToDevice;
                                }
                                else if (mReactUpdateDetails.UpdateService.HasTuneFileUpdate == true)
                                {
                                    ReactUpState = ReactUpdateSates.WriteTuneFileToDevice;
                                }
                                else
                                {
                                    ReactUpState = ReactUpdateSates.NoUpdates;
                                }
                            }
                            else
                            {
                                if (mErrorCode == 0)
                                {
                                    mErrorCode = (UInt32)UpdateAppErrorCodes.React_5_BadUpdateServiceStatus;
                                }
                                ReactUpState = ReactUpdateSates.Error;
                            }

                            break;

                        case ReactUpdateSates.WriteApplicationFileToDevice:
                            #region WriteApplicationFileToDevice
                            
                            AddStatusMsg("Writing application file to device...\r\n");
                                    
                            this.tsPbar.Visible = false;
                            this.tsStatusLabel.Text = "";
                            this.tsStatusLabel2.Text = "";

                            // The search does not stop at a match, so if several entries are
                            // application files the last one wins; e.g. entries of types [tune,
                            // Application] give nFileNdx = 1.
                            nFileNdx = -1;
                            for (int x = 0; x < mReactUpdateDetails.UpdateServiceFileInfo.Length; x++)
                            {
                                if (mReactUpdateDetails.UpdateServiceFileInfo[x].FileType == (short)DeviceFileTypes.Application)
                                {
                                    nFileNdx = x;
                                }
                            }

                            if (nFileNdx != -1)
                            {
                                // After a good application write the run always moves to the tune
                                // state, which checks HasTuneFileUpdate itself and goes straight
                                // to Success when there is none.
                                if (WriteReactApplicationFile(mReactUpdateDetails.UpdateServiceFileInfo[nFileNdx].File))
                                {
                                    ReactUpState = ReactUpdateSates.WriteTuneFileToDevice;
                                }
                                else
                                {
                                    if (mErrorCode == 0)
                                    {
                                        mErrorCode = (UInt32)UpdateAppErrorCodes.React_7_ErrorWritingFileToDevice;
                                    }
                                    AddStatusMsg("Error - failed writing application file ...\r\n");
                                    ReactUpState = ReactUpdateSates.Error;
                                }
                            }
                            else
                            {
                                AddStatusMsg("Error - couldn't find application file in file list from database ...\r\n");
                                if (mErrorCode == 0)
                                {
                                    mErrorCode = (UInt32)UpdateAppErrorCodes.React_9_Error_Application_File_From_Update_Details_Bad;
                                }
                                ReactUpState = ReactUpdateSates.Error;
                            }


                            // Clears the progress display whichever way the write ended.
                            this.tsPbar.Visible = false;
                            this.tsStatusLabel.Text = "";
                            this.tsStatusLabel2.Text = "";
                            #endregion
                            break;

                        case ReactUpdateSates.WriteTuneFileToDevice:
                            #region WriteTuneFileToDevice
                            
                            // Reached either from DetermineUpdateStatus or after the application
                            // write; without a tune update, the run ends as Success.
                            if (mReactUpdateDetails.UpdateService.HasTuneFileUpdate == false)
                            {
                                ReactUpState = ReactUpdateSates.Success;
                            }
                            else
                            {
                                AddStatusMsg("Writing tune file to device...\r\n");

                                nFileNdx = -1;
                                for (int x = 0; x < mReactUpdateDetails.UpdateServiceFileInfo.Length; x++)
                                {
                                    // Accepts any file type from RtcTuneFileTypeA through
                                    // RtcTuneFileTypeK inclusive, compared by numeric value, so
                                    // the range depends on how those enum values are ordered. As
                                    // above, the last match wins.
                                    if ((mReactUpdateDetails.UpdateServiceFileInfo[x].FileType >= (short)DeviceFileTypes.RtcTuneFileTypeA) &&
                                        (mReactUpdateDetails.UpdateServiceFileInfo[x].FileType <= (short)DeviceFileTypes.RtcTuneFileTypeK))
                                    {
                                        nFileNdx = x;
                                    }
                                }

                                if (nFileNdx != -1)
                                {
                                    if (WriteReactTuneFile(mReactUpdateDetails.UpdateServiceFileInfo[nFileNdx].File))
                                    {
                                        ReactUpState = ReactUpdateSates.Success;
                                    }
                                    else
                                    {
                                        if (mErrorCode == 0)
                                        {
                                            mErrorCode = (UInt32)UpdateAppErrorCodes.React_8_ErrorWritingTuneFileToDevice;
                                        }
                                        AddStatusMsg("Error - failed writing tune file ...\r\n");
                                        ReactUpState = ReactUpdateSates.Error;
                                    }
                                }
                                else
                                {
                                    if (mErrorCode == 0)
                                    {
                                        mErrorCode = (UInt32)UpdateAppErrorCodes.React_10_Error_Tune_File_From_Update_Details_Bad;
                                    }
                                    AddStatusMsg("Error - couldn't find tune file in file list from database ...\r\n");
                                    ReactUpState = ReactUpdateSates.Error;
                                }

                                this.tsPbar.Visible = false;
                                this.tsStatusLabel.Text = "";
                                this.tsStatusLabel2.Text = "";
                            }
                            #endregion
                            break;

                        case ReactUpdateSates.UserCanceled:
                            // Clears the progress display and tells the user the run was canceled;
                            // unlike the other end states, it sends no result to the server.
                            this.tsPbar.Visible = false;
                            this.tsStatusLabel.Text = "";
                            this.tsStatusLabel2.Text = "";
                            AddStatusMsg("User canceled!\r\n");
                            sTemp = "User canceled the update process.\r\n\r\nIt is now safe to disconnect the Interceptor from the computer.";
                            MessageBox.Show(this, sTemp, "Interceptor Update Canceled", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            ReactUpState = ReactUpdateSates.PrepareForExit;
                            break;

                        case ReactUpdateSates.NoUpdates:
                            #region NoUpdates
                            sTemp = "There are no updates available for this REACT Module";
                            sTemp += "\r\n\r\nIt is now safe to disconnect the REACT module from the computer.";
                            // Reports a successful result to the server even though nothing was
                            // written, passing whatever mErrorCode currently holds.
                            SendReactUpdateResult(true, mErrorCode);                            
                            MessageBox.Show(this, sTemp, "REACT Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            AddStatusMsg("No updates available, device is up to date\r\n");
                            ReactUpState = ReactUpdateSates.PrepareForExit;
                            #endregion
                            break;

                        case ReactUpdateSates.Success:
                            #region Success
                            // The message lists each update type the server flagged; both lines
                            // appear when the application and the tune file were written.
                            sTemp = "REACT module was successfully updated with the following files.\r\n";
                            if (mReactUpdateDetails.UpdateService.HasApplicationUpdate == true)
                            {
                                sTemp += "\tApplication File\r\n";
                            }
                            if (mReactUpdateDetails.UpdateService.HasTuneFileUpdate == true)
                            {
                                sTemp += "\tTune File\r\n";
                            }
                            sTemp += "\r\nIt is now safe to disconnect the REACT module from the computer.";
                            SendReactUpdateResult(true, mErrorCode);
                            AddStatusMsg("Successfully updated REACT!\r\n" + sTemp);                            
                            MessageBox.Show(this, sTemp, "REACT Update Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            ReactUpState = ReactUpdateSates.PrepareForExit;
                            #endregion
                            break;

                        case ReactUpdateSates.UpdatesAreDisabled:
                            #region UpdatesAreDisabled
                            sTemp = "Updates for this serial number are currently disabled.\r\nPlease contact tech support at 1-800-555-0100 for information.";
                            sTemp += "\r\n\r\nIt is now safe to disconnect the REACT from the computer.";
                            // A disabled serial number is reported to the server as an
                            // unsuccessful result.
                            SendReactUpdateResult(false, mErrorCode);
                            MessageBox.Show(this, sTemp, "REACT Update Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            AddStatusMsg(sTemp + "\r\n");
                            ReactUpState = ReactUpdateSates.PrepareForExit;
                            #endregion
                            break;

                        case ReactUpdateSates.Error:
                            #region Error
                            
                            // Paths that caught an exception have already set mErrorMsg and called
                            // WriteError, so this logs only failures that set a code without a
                            // message, avoiding a second entry for the same error.
                            if (mErrorMsg == "")
                            {
                                WriteError(mErrorCode, null);
                            }
                            
                            SendReactUpdateResult(false, mErrorCode);

                            // The code is shown in hex without padding, e.g. 31 shows as 1F.
                            sTemp = "An error, error code " + mErrorCode.ToString("X") + " occurred during the update process.\r\nThe REACT was not updated.";
                            sTemp += "\r\n\r\nIt is now safe to disconnect the REACT from the computer.";
                            MessageBox.Show(this, sTemp, "REACT Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            AddStatusMsg("Error updating REACT - Error Code: " + mErrorCode.ToString("X") + "!\r\n");
                            ReactUpState = ReactUpdateSates.PrepareForExit;

                            #endregion
                            break;

                        case ReactUpdateSates.PrepareForExit:

                            // The status log is written only for real update runs, and only when
                            // the details object and the device info exist, which skips runs that
                            // ended before these were set.
                            if (mGetDeviceInfoForView == false)
                            {
                                if ((mReactUpdateDetails != null) &&
                                    (mReactFtdiComm != null) &&
                                    (mReactFtdiComm.ConnectedDeviceinfo != null))
                                {
                                    WriteReactStatusLog();
                                }
                            }
                            AddStatusMsg("Finished\r\nIt is safe to disconnect the REACT module from the PC\r\n");
                            // Leaves the last serial number on screen after the run, if one was
                            // read.
                            if ((mReactFtdiComm != null) &&
                                (mReactFtdiComm.ConnectedDeviceinfo != null) &&
                                (mReactFtdiComm.ConnectedDeviceinfo.SerialNumber != ""))
                            {
                                txtConnectedSerial.Text = "Last Connected to Serial Number " + mReactFtdiComm.ConnectedDeviceinfo.SerialNumber;
                            }

                            // Setting Exit makes the while condition end the loop on its next
                            // check.
                            ReactUpState = ReactUpdateSates.Exit;
                            break;

                        // The while condition stops before this case is ever run, so it does
                        // nothing.
                        case ReactUpdateSates.Exit:
                            break;
                    } // end switch (UpState)
                }     // end while (ReactUpState != ReactUpdateSates.Exit)
            }
            catch (System.Exception ex)
            {
                // An exception in any state ends the loop at once, skipping Error and
                // PrepareForExit. No result is sent to the server, no message box is shown and no
                // status log is written; only WriteError records it.
                mErrorMsg = ex.Message;
                mErrorCode = (UInt32)UpdateAppErrorCodes.ReactMasterError;
                WriteError(mErrorCode, ex);
            }
            finally
            {
                // Resets the progress UI, alert label and flash timer on every exit, normal or
                // not.
                this.tsPbar.Visible = false;
                this.tsStatusLabel2.Text = "";
                this.tsStatusLabel.Text = "";
                this.tsPbar.Value = 0;

                tmrFlash.Stop();
                lblAlert.Visible = false;

                // View-only mode is a one-shot flag; clearing it makes the next run a full update
                // unless the caller sets the flag again.
                mGetDeviceInfoForView = false;

                // Disconnects and drops the comm object; the next run creates a new one.
                mReactFtdiComm.DisconnectFromDevice();
                mReactFtdiComm = null;
            }
        }

        void mReactFtdiComm_DoApplicationEvents()
        {
            // Pumps the message loop when the REACT library raises DoApplicationEvents during long
            // reads and writes, keeping the form responsive.
            Application.DoEvents();
        }
        /// <summary>
        /// Sends mReactUpdateDetails.Device to the server, replaces mReactUpdateDetails with the
        /// reply and returns the reply's SuccessFlag. This is why UpdateReactDevice fills Device
        /// just before calling it.
        /// </summary>
        private Boolean GetReactUpdateDetails()
        {
            try
            {
                Boolean bOk = false;

                // Reset so that the caller's "only if zero" checks see only this request's
                // failures.
                mErrorCode = (UInt32)UpdateAppErrorCodes.NoError;
                mErrorMsg = "";

                if (EnableProxy() == false)
                {
                    // No code is set when proxy setup fails, so the caller applies its default
                    // get-details code if mErrorCode is still 0.
                    return false;
                }
                // Go On the Internet, and Get Stuff !!!!

                ////////////////////////////////////////////////////////////////////////////
                //
                //    Hard Coded Stuff Is Held Here !!!!!!
                //
                ///////////////////////////////////////////////////////////////////////////
                TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                header.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                header.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                mUs.S_HeaderValue = header;

                Application.DoEvents();


                // A null reply makes the SuccessFlag read throw, which the catch reports with the
                // React get-details error code.
                mReactUpdateDetails = mUs.GetReactUpdateDetails(mReactUpdateDetails.Device);

                if (mReactUpdateDetails.SuccessFlag == true)
                {
                    bOk = true;
                }
                else
                {
                    bOk = false;
                }

                Application.DoEvents();
                return bOk;
            }
            catch (Exception ex)
            {
                mErrorMsg = ex.Message;
                mErrorCode = (UInt32)UpdateAppErrorCodes.React_1_ErrorGettingUpdateDetails;
                WriteError(mErrorCode, ex);
                return false;
            }
        }
        /// <summary>
        /// Writes the application image into the module's program memory and returns the library's
        /// result, tracking progress in bytes through the PackerWrittenToDevice event.
        /// </summary>
        private Boolean WriteReactApplicationFile(byte[] FileIn)
        {
            try
            {
                Boolean bOk = false;

                this.tsPbar.Value = 0;

                this.tsPbar.Minimum = 0;
                this.tsPbar.Maximum = FileIn.Length;

                this.tsPbar.Visible = true;

                this.tsStatusLabel.Text = "Writing Application File...";

                // Attached before the write starts, so each packet written can update the progress
                // display.
                mReactFtdiComm.PackerWrittenToDevice += new ReactFilePacketWrittenHandler(mReactFtdiComm_PackerWrittenToDevice);
                bOk = mReactFtdiComm.WriteApplicationToProgramMemory(ref FileIn);
                return bOk;

            }
            catch (System.Exception ex)
            {
                // Stores the message and code and logs through WriteError; since mErrorMsg is now
                // set, the Error state does not log this failure again.
                mErrorMsg = ex.Message;
                mErrorCode = (UInt32)UpdateAppErrorCodes.React_7_ErrorWritingFileToDevice;
                WriteError(mErrorCode, ex);
                return false;
            }
        }
        /// <summary>
        /// Turns the downloaded tune file into the byte layout the module takes and writes it as
        /// the curve data set, returning the library's result.
        /// </summary>
        private Boolean WriteReactTuneFile(byte[] FileIn)
        {
            try
            {
                Boolean bOk = false;

                this.tsPbar.Value = 0;

                this.tsPbar.Minimum = 0;
                this.tsPbar.Maximum = FileIn.Length;

                this.tsPbar.Visible = true;

                this.tsStatusLabel.Text = "Writing Tune File...";

                ReactDataManager.RtcDataSet rtcDataSet;
                byte[] rawData;

                // FileIn is already a byte array; rawData is the variable passed by ref to the
                // tools below.
                rawData = (byte[])FileIn;

                // Parses the file bytes into an RtcDataSet; if the parsed object is not one, the
                // cast throws and the catch records the tune-file write error.
                rtcDataSet = (ReactDataManager.RtcDataSet)ReactDataManager.RtcTools.GetRtcObjectFromFile(ref rawData);
                // The data set is serialized again by ReactCommTools, and this result, not the
                // original file bytes, is what goes to the module.
                rawData = ReactDataManager.ReactCommTools.ConvertRtcDataSetToByteArray(ref rtcDataSet);

                mReactFtdiComm.PackerWrittenToDevice += new ReactFilePacketWrittenHandler(mReactFtdiComm_PackerWrittenToDevice);

                bOk = mReactFtdiComm.WriteCurveDataSetToModule(ref rawData);

                return bOk;
            }
            catch (System.Exception ex)
            {
                mErrorMsg = ex.Message;
                mErrorCode = (UInt32)UpdateAppErrorCodes.React_8_ErrorWritingTuneFileToDevice;
                WriteError(mErrorCode, ex);
                return false;
            }

        }


        /// <summary>
        /// Reports a REACT run's outcome to the server. The result of EnableProxy is ignored and
        /// every exception is swallowed, so a failed report never changes the update flow or the
        /// messages shown to the user.
        /// </summary>
        private void SendReactUpdateResult(bool Success, UInt32 ErrorCode)
        {
            // Just fire and forget if it fails
            try
            {
                EnableProxy();

                ////////////////////////////////////////////////////////////////////////////
                //
                //    Hard Coded Stuff Is Held Here !!!!!!
                //
                ///////////////////////////////////////////////////////////////////////////
                TunerUpdate1.S_Header header = new TunerUpdate1.S_Header();
                header.Username = "YOUR_UPDATE_SERVICE_USERNAME";
                header.Password = "YOUR_UPDATE_SERVICE_PASSWORD";
                mUs.S_HeaderValue = header;

                // Lets the form repaint before the blocking web call.
                Application.DoEvents();

    
                mUs.InsertReactUpdateResults(Success, ErrorCode);
            }
            catch
            {

            }
        }
        #endregion
    }
}
