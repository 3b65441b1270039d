/*
 * Handles the update-side work for two USB device kinds: a TPMS repeater reached through mTpmsComm
 * and a Power Stay module reached through mPowerStayComm. For the repeater, it asks the update
 * server for details and writes the application binary with progress shown in the status strip. It
 * also reports a pass/fail result and writes a full status entry to a local file and to the
 * server. For the Power Stay module, two state-machine loops run on the UI thread: one connects
 * and shows device details in a dialog, the other connects, queries the server, writes the
 * application file and reports the outcome. The methods share form fields, chiefly mErrorCode,
 * mErrorMsg, mUs and the update-details objects, so a server query must fill the details object
 * before anything reads its UpdateService or file list. Every long step pumps messages with
 * Application.DoEvents so the form keeps repainting during blocking work.
 */
using ReactDataManager;
using FTD2XX_NET;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.DataClasses;
using UsbSerialLib;
using DoApplicationEventsHandler = UsbSerialLib.DoApplicationEventsHandler;
using UsbSerialLib.DataClasses;
using static UsbSerialLib.PcLink_2_0;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Threading;
using IxnoRix;
using TaskAudit;
using ICSharpCode.SharpZipLib;
using DeviceInternetUpdate_Net2;
using TaskProgressLib;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Writes tpms repeater update results log and external http status log msgs
        /// </summary>
        private void WriteTpmsRepeaterStatusLog()
        {
            // The entry is appended to status_log.txt inside a Logs folder next to the executable;
            // the folder is created below if missing.
            string StrLogAppPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_log.txt";
            // One string holds the whole entry, and the same text goes to the local file and to
            // the server session record.
            string StrLogText = "";
            string StrOsVersion = "Unknown OS";
            try
            {
                //-------------------------------
                // write to the log file
                //-------------------------------
                AddStatusMsg("Writing Status Logs..." + this.newLine);

                //Create a folder to store the log file if it doesn't already exist
                if (Directory.Exists(Path.GetDirectoryName(StrLogAppPath)) == false)
                { Directory.CreateDirectory(Path.GetDirectoryName(StrLogAppPath)); }

                //Get the operating system version
                StrOsVersion = System.Environment.OSVersion.VersionString.ToString();

                //get 64/32 bit info
                if (Environment.Is64BitOperatingSystem == true)
                {StrOsVersion += " 64 bit";}
                else
                {StrOsVersion += " 32 bit";}

                //--------------------------------------------
				//Create status message for update server
				//--------------------------------------------
				StrLogText = System.DateTime.Now.ToString() + " - TPMS Repeater" + "\r\n";
				// The entry is laid out as tab-indented sections: version info, device info,
				// update info, error info, then a copy of the status box.
				StrLogText += "\tVersion Info" + "\r\n";
				StrLogText += "\t\t" + this.Text + "\r\n";
				// These values come from the server's reply, so the details object must already
				// have been filled by GetTpmsRepeaterUpdateDetails. If it is null, the outer catch
				// drops the whole entry without writing anything.
				StrLogText += "\t\t" + "Web Svc Version: " + mTpmsRepeaterUpdateDetails.UpdateService.WebSvcVersion + "\r\n";
				StrLogText += "\t\t" + "Dao Lib Version: " + mTpmsRepeaterUpdateDetails.UpdateService.DaoLibVersion + "\r\n";
				StrLogText += "\t\t" + "OS: " + StrOsVersion + "\r\n";
				// The inner try keeps a failure reading the machine or user name from abandoning
				// the entry; those two lines are simply left out.
				try
				{
					StrLogText += "\t\t" + "PC Name: " + Environment.MachineName + "\r\n";
					StrLogText += "\t\t" + "User: " + Environment.UserName + "\r\n";
				}
				catch { }

				StrLogText += "\r\n\t" + "Device Info" + "\r\n";
				// Device fields are read from mTpmsComm, so it must still hold the connected
				// device's information when this runs.
				StrLogText += "\t\t" + "Application Version: " + mTpmsComm.ConnectedDeviceInfo.ApplicationVersion.ToString() + "\r\n";
				StrLogText += "\t\t" + "Hardware ID: " + mTpmsComm.UsbDeviceTypeInfo.BoardId + "\r\n";
				StrLogText += "\t\t" + "Serial #: " + mTpmsComm.ConnectedDeviceInfo.SerialNumberStr + "\r\n";
                StrLogText += "\t\t" + "Part # (db): " + mTpmsRepeaterUpdateDetails.UpdateService.PartNumber + "\r\n";
				StrLogText += "\t\t" + "Part # (module): " + mTpmsComm.ConnectedDeviceInfo.PartNumber + "\r\n";
                StrLogText += "\t\t" + "Success Flag: " + mTpmsRepeaterUpdateDetails.Device.SuccessFlag.ToString() + "\r\n";

				StrLogText += "\r\n\t" + "Update Info" + "\r\n";
                // The space after the line break means the next line of the entry starts with a
                // space before its tabs.
                StrLogText += "\t\tUpdates Applied:\r\n ";

                //----------------------------------
                //Update module application
                //----------------------------------
                if (mTpmsRepeaterUpdateDetails.UpdateService.HasApplicationUpdate == true)
                {
                    //Add msg to status filename
                    StrLogText += "\t\tApplication File Updated - ";
                    // The "from" version is the one mTpmsComm read at connection time, and the
                    // "to" version is the one the server reports as current.
                    StrLogText += "From Version " + mTpmsComm.ConnectedDeviceInfo.ApplicationVersion.ToString() +
                        " to version " + mTpmsRepeaterUpdateDetails.UpdateService.CurrentApplicationVersion + "\r\n";
                }

				StrLogText += "\r\n";

				//-------------------------------
				//using new structure
				//-------------------------------
				StrLogText += "\t\t" + "Number of files to update: " +
					mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo.Length.ToString() + "\r\n";
				StrLogText += "\t\t" + "File info:" + "\r\n";
				// Each file the server listed gets one line. Its actual byte count and the
				// server-reported size are both shown as 8-digit hex, so a 1024-byte file prints
				// 00000400, which makes any mismatch easy to spot.
				for (int i = 0; i < mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo.Length; i++)
				{
					StrLogText += "\t\t\t" + mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo[i].FileName +
					" - Actual size: " + mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo[i].File.Length.ToString("X8") +
					" - Reported size: " + mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo[i].FileSize.ToString("X8") +
					"\r\n";
				}
				// The status message enum value is written by name through ToString.
				StrLogText += "\t\t" + "Update Server Status Msg #: " +
					mTpmsRepeaterUpdateDetails.UpdateService.UpdateStatusMessage.ToString() + "\r\n";

				StrLogText += "\r\n\t" + "Update Error Info" + "\r\n";
				// X4 gives at least four hex digits; for example, error code 29700 prints as 7404.
				StrLogText += "\t\t" + "Update App Error Code: " + this.mErrorCode.ToString("X4") + "\r\n";
				StrLogText += "\t\t" + "Update App Error Msg: " + this.mStrErrMsg + "\r\n";
				StrLogText += "\t\t" + "Update App Exception Msg: " + this.mStrExceptionMsg + "\r\n";
				StrLogText += "\t\t" + "Update App Stack Trace: " + this.mStrExceptionStackTrace + "\r\n";

				StrLogText += "\r\n\t" + "Status Info From Text Status Box" + "\r\n";
				// Every form newline in the status box becomes CRLF plus two tabs, so
				// "A"+newLine+"B" becomes "A\r\n\t\tB" and each status line sits indented under
				// its heading.
				StrLogText += "\r\n\t\t" + this.txtMainStatus.Text.Replace(this.newLine, "\r\n\t\t") + "\r\n";
				StrLogText += "End of entry\r\n";
				StrLogText += "---------------------------------------------------------------------------\r\n";

				// The local write has its own try, so a locked or unwritable file still lets the
				// finally block send the entry to the server.
				try
				{
					//--------------------------------------------
					//Write the status to the local update log
					//--------------------------------------------
					StreamWriter writer = new StreamWriter(StrLogAppPath, true);
					writer.WriteLine(StrLogText);
					writer.Flush();
					writer.Close();
				}
				catch { }
				finally
				{
					//--------------------------------------------
					//Write the status to the update server log
					//--------------------------------------------
					try
					{
						// The server send is in finally, so it runs whether or not the local file
						// write succeeded.
						this.AddStatusMsg("Sending Update Status to Update Server..." + this.newLine);

						//Authentication
						TunerUpdate1.S_Header Header = new TunerUpdate1.S_Header();
						// The header is placed on mUs before each call; every server call in this
						// file sets it again rather than relying on an earlier assignment.
						Header.Username = "YOUR_SERVICE_USERNAME";
						Header.Password = "YOUR_SERVICE_PASSWORD";
						mUs.S_HeaderValue = Header;

						// The timeout is in milliseconds, so 20000 allows the service call 20
						// seconds.
						mUs.Timeout = 20000;
						// The device serial number must parse as an unsigned 64-bit number. A
						// non-numeric or negative value throws, and the surrounding catch skips
						// the server record without any message. The empty byte array is passed as
						// the third argument.
						mUs.WriteUpdateSessionRecord(StrLogText,
							Convert.ToUInt64(this.mTpmsRepeaterUpdateDetails.Device.SerialNumber), new byte[0]);
					}
					catch { }
				}
            }
            catch{}
        }

        /// <summary>
        /// Just write the result of Success or Fail to the server reporting log
        /// </summary>
        /// <param name="Success"></param>
        private void SendTpmsRepeaterUpdateResult(bool Success, uint ErrorCode)
        {
            // Any failure, including proxy setup, is swallowed, so the caller gets no sign of
            // whether the result reached the server.
            try
            {
                //setup proxy object
                EnableProxy();

                //set special header to match web service on server
                TunerUpdate1.S_Header Header = new TunerUpdate1.S_Header();
                // The result of EnableProxy isn't checked here, so the insert is attempted either
                // way.
                Header.Username = "YOUR_SERVICE_USERNAME";
                Header.Password = "YOUR_SERVICE_PASSWORD";
                mUs.S_HeaderValue = Header;

                //Make sure status window is updated on time
                Application.DoEvents();

                //Do it - write data
                this.mUs.InsertTpmsRepeaterUpdateResults(Success, ErrorCode);
            }
            catch
            { }
        }

        /// <summary>
        /// Writes the application binary file to the device.
        /// As the firmware gets larger and larger, the application gets larger and larger, 
        /// This can become burdensome on the server to have to calculate a diff everytime
        /// we need to do an update for the specific version of firmware running.
        /// From here on in new applications we will always write up the entire binary file down
        /// and way of writing diffs of the file anymore.
        /// </summary>
        /// <param name="FileIn"></param>
        private bool WriteTpmsRepeaterApplicationFile(byte[] FileIn)
        {
            try
            {
                // The progress bar range is in bytes, not percent, because the packet handler sets
                // Value to the running byte total. A 102400-byte file gives Maximum 102400.
                Boolean BlReturn = false;
                tsPbar.Value = 0;
                tsPbar.Minimum = 0;
                tsPbar.Maximum = FileIn.Length;
                tsPbar.Visible = true;
                tsStatusLabel.Text = "Writing Application File...";

                // The handler is attached before the write starts so that every packet event
                // updates the bar and label.
                mTpmsComm.PacketWritten += new PacketWrittenEventHandler(MTpmsComm_PacketWritten);

                // Whether the write succeeded comes straight from the comm library's return value.
                // The file is passed by ref as that call requires.
                BlReturn = mTpmsComm.WriteFileToDevice(DeviceWriteTypes.ApplicationCodeWrite, ref FileIn);
                
                return BlReturn;
            }
            catch (System.Exception ex)
            {
                // On an exception, the message and code 29700 (hex 7404) are kept in the form
                // fields and logged, and false is returned so the caller can move to its error
                // path.
                mErrorMsg = ex.Message;
                mErrorCode = 29700;
                WriteError(mErrorCode, ex);
                return false;
            }
        }

        /// <summary>
        /// Called when the comm lib writes a 64 byte packet to the device.
        /// Used to update the progress bar when writing the application code
        /// since it is 100k in some cases
        /// </summary>
        /// <param name="ea"></param>
        private void MTpmsComm_PacketWritten(PacketWrittenEventArgs ea)
        {
            // Value must stay between the Minimum and Maximum set by the writer; Maximum is the
            // file length in bytes, so the byte total is used rather than kilobytes.
            tsPbar.Value = ea.TotalBytesWritten;
            // The label uses kilobyte counts from the event, for example "Writing 40KB of 100KB".
            tsStatusLabel.Text = "Writing " + ea.TotalKilobytesWritten.ToString() + "KB of " + ea.TotalKilobytesToWrite.ToString() + "KB";
            // The write runs synchronously on the UI thread, so this call is what lets the bar and
            // label repaint between packets.
            Application.DoEvents();
        }

        /// <summary>
        /// Asks the update server about the current state of the device information
        /// and to see if there are any updates available for it
        /// </summary>
        /// <returns></returns>
        private bool GetTpmsRepeaterUpdateDetails()
        {
            try
            {
                // BlReturn stays false unless the server's reply sets its success flag.
                bool BlReturn = false;
                // Error state is cleared first, so any code left afterwards comes from this call.
                mErrorCode = 0;
                mErrorMsg = "";
                // A proxy setup failure returns false without setting an error code; callers fall
                // back to their own default code.
                if (EnableProxy() == false) return false;
          
                //Set authentication info
                TunerUpdate1.S_Header Header = new TunerUpdate1.S_Header();
                Header.Username = "YOUR_SERVICE_USERNAME";
                Header.Password = "YOUR_SERVICE_PASSWORD";
                mUs.S_HeaderValue = Header;

                Application.DoEvents();

                //Get result
                mTpmsRepeaterUpdateDetails = mUs.GetTpmsRepeaterUpdateDetails(mTpmsRepeaterUpdateDetails.Device);

                // A reply is only treated as usable when its SuccessFlag is true; otherwise false
                // is returned with mErrorCode still 0.
                if (mTpmsRepeaterUpdateDetails.SuccessFlag == true)
                {
                    //was success at server
                    BlReturn = true;
                }
                else
                {
                    BlReturn = false;
                }

                Application.DoEvents();
                return BlReturn;
            }
            catch (System.Exception ex)
            {
                // An exception, such as a timeout or a missing details object, records code 29702
                // (hex 7406) and returns false.
                mErrorMsg = ex.Message;
                mErrorCode = 29702;
                WriteError(mErrorCode, ex);
                return false;
            }
        }

        /// <summary>
        /// Called when the TpmsComm library needs to give the gui a chance to do things.
        /// We can't use application.doevents because it is from another library
        /// </summary>
        private void MTpmsComm_DoApplicationEvents()
        {
            // The comm library raises this during long operations, so the form can process paint
            // and input messages while it works.
            Application.DoEvents();
        }

        /// <summary>
        /// Called when the user runs the application with no flags.
        /// Here we only show them device information -
        /// don't bother connecting to the update server
        /// </summary>
        private void GetPowerStayV1DeviceInfo()
        {
            //Create appropriate starting object
            mPowerStayComm = new PowerStayComm(mSelectedDeviceInfo.ComportName);
            // The handler is attached before ConnectToPowerStay runs, so it is already in place
            // during the connection attempt.
            mPowerStayComm.DoApplicationEvents += new DoApplicationEventsHandler(MPowerStayComm_DoApplicationEvents);

            // Setting Text directly replaces any status left from an earlier run.
            this.txtMainStatus.Text = "Getting Power Stay Status Info...\r\n";
            Application.DoEvents();
            // Each loop pass runs exactly one state, which sets the next. The normal path is
            // Start, ConnectToDevice, ParseData, ShowDeviceInfoScreen, PrepareForExit, Exit. A
            // failed connection goes ConnectToDevice, Error, PrepareForExit.
            PowerStayV1UpdateStates StandAloneUpdateState = PowerStayV1UpdateStates.Start;
            // Nothing in this method assigns StrMsg before the Error state, so the error dialog
            // shows only the disconnect line.
            string StrMsg = "";
            try
            {
                //---------------MAIN LOOP ------------
                while (StandAloneUpdateState != PowerStayV1UpdateStates.Exit)
                {
                    // Repainting and pumping messages on every pass keeps the form responsive
                    // between states.
                    this.Refresh();
                    Application.DoEvents();
                    switch(StandAloneUpdateState)
                    {
                        case PowerStayV1UpdateStates.Start:
                        {
                            // Error state is reset here so the Error state can tell whether an
                            // earlier step has already logged something.
                            mErrorMsg = "";
                            mErrorCode = 0;
                            StandAloneUpdateState = PowerStayV1UpdateStates.ConnectToDevice;
                            tsPbar.Visible = false;
                            tsStatusLabel2.Text = "";
                            tsStatusLabel.Text = "";
                            this.lblAlert.Text = "Do Not Disconnect Power Stay module From PC";
                            lblAlert.Visible = true;
                            // The flash timer starts with the alert and is stopped in finally, so
                            // it never outlives this method.
                            tmrFlash.Start();
                            this.AddStatusMsg("Getting Power Stay's information..." + this.newLine);
                            break;
                        }//END CASE
                        case PowerStayV1UpdateStates.ConnectToDevice:
                        {
                            //Connect to serial port
                            if (mPowerStayComm.ConnectToPowerStay() == true)
                            {
                                // Device information is read during connection, so later states
                                // can use ConnectedDeviceInfo only after this succeeds.
                                StandAloneUpdateState = PowerStayV1UpdateStates.ParseData;
                            }
                            else
                            {
                                MessageBox.Show(this, "Could not connect to the Power Stay module!\r\nDisconnect this module from the USB and try again.",
                                    "Error Connecting To Power Stay module",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                this.AddStatusMsg("Please Disconnect the Power Stay module from the USB\r\n");
                                // A failed connection leaves mErrorCode at 0, so the Error state
                                // later prints "Error Code: 0".
                                StandAloneUpdateState = PowerStayV1UpdateStates.Error;
                            }
                            break;
                        }                            
                        case PowerStayV1UpdateStates.ParseData:
                        {
                            AddStatusMsg("Contacting update server...\r\n");

                            //Copy device info to send to update server
                            mPowerStayV1UpdateDetails = new TunerUpdate1.PowerStayV1UpdateDetails();
                            mPowerStayV1UpdateDetails.Device = new TunerUpdate1.PowerStayV1DeviceInfoWeb();
                            mPowerStayV1UpdateDetails.Device.AppVersion = mPowerStayComm.ConnectedDeviceInfo.ApplicationVersion;
                            mPowerStayV1UpdateDetails.Device.AppVersionString = mPowerStayComm.ConnectedDeviceInfo.ApplicationVersion.ToString();
                            mPowerStayV1UpdateDetails.Device.PartNumber = mPowerStayComm.ConnectedDeviceInfo.PartNumber;
                            mPowerStayV1UpdateDetails.Device.SerialNumber = mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr;
                            // The cast keeps the low 16 bits, so a hardware version of 0x10002
                            // would be stored as 2.
                            mPowerStayV1UpdateDetails.Device.HardwareId = (ushort)mPowerStayComm.ConnectedDeviceInfo.HardwareVersion;
                            // All spaces are removed from the board id, so "AB 12" is stored as
                            // "AB12".
                            mPowerStayV1UpdateDetails.Device.PcbName = mPowerStayComm.UsbDeviceTypeInfo.BoardId.Replace(" ", "");
                            mPowerStayV1UpdateDetails.Device.SuccessFlag = true;
                            mPowerStayV1UpdateDetails.Device.UpdateApplicationVersion = mMyVersion;
                            StandAloneUpdateState = PowerStayV1UpdateStates.ShowDeviceInfoScreen;
                            break;
                        }//END CASE
                        case PowerStayV1UpdateStates.ShowDeviceInfoScreen:
                        {
                            // ShowDialog is modal, so the loop waits here until the user closes
                            // the info dialog.
                            frmDeviceInfo ChildForm = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.PowerStayV1);
                            ChildForm.mPowerStayV1DeviceInfo = this.mPowerStayV1UpdateDetails.Device;
                            ChildForm.ShowDialog(this);
                            ChildForm = null;

                            StandAloneUpdateState = PowerStayV1UpdateStates.PrepareForExit;
                            break;
                        }//END CASE                        
                        case PowerStayV1UpdateStates.Error:
                        {
                            // An empty mErrorMsg means no exception handler filled it, so the
                            // error is logged here with no exception attached.
                            if (mErrorMsg == "")
                            {
                                //we didn't come here from devices threads,
                                //so we need to write the global application log ourselves.
                                WriteError(mErrorCode, null);
                            }

                            StrMsg += "\r\n\r\nIt is now safe to disconnect the Power Stay module from the computer.";
                            MessageBox.Show(this,StrMsg,
                                "Power Stay module Read Info Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // The code is printed in hex without padding; for example, code 0
                            // prints as "0".
                            this.AddStatusMsg("Error Reading Info from Power Stay module - Error Code: " + this.mErrorCode.ToString("X") + "!\r\n");
                            StandAloneUpdateState = PowerStayV1UpdateStates.PrepareForExit;
                            break;
                        }//END CASE
                        case PowerStayV1UpdateStates.PrepareForExit:
                        {
                            AddStatusMsg("Finished\r\nIt is safe to disconnect the Power Stay module from the PC\r\n");
                            // Each level is checked for null, so the serial box is only updated
                            // when a serial number was actually read.
                            if (mPowerStayComm != null)
                            {
                                if (mPowerStayComm.ConnectedDeviceInfo != null)
                                {
                                    if (mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr != "")
                                    {
                                        this.txtConnectedSerial.Text = "Last Connected to Serial Number " + mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr;
                                    }
                                }
                            }
                            StandAloneUpdateState = PowerStayV1UpdateStates.Exit;
                            break;
                        }//END CASE                            
                        case PowerStayV1UpdateStates.Exit:
                        {
                            break;
                        }//END CASE                            
                        case PowerStayV1UpdateStates.UserCanceled:
                        {
                            break;
                        }//END CASE
                        case PowerStayV1UpdateStates.Success:
                        {
                            break;
                        }//END CASE
                    }//END SWITCH
                }//END WHILE
            }
            catch (System.Exception ex)
            {
                // An exception leaves the loop at once, records code 30006 (hex 7536), and relies
                // on finally for cleanup.
                mErrorMsg = ex.Message;
                mErrorCode = 30006;
                WriteError(mErrorCode, ex);
            }
            finally
            {
                // Cleanup runs on every exit path: the status strip is reset, the alert is hidden
                // and the flash timer is stopped.
                tsPbar.Visible = false;
                tsStatusLabel2.Text = "";
                tsStatusLabel.Text = "";
                tsPbar.Value = 0;
                tmrFlash.Stop();
                lblAlert.Visible = false;
                // The view-only flag is cleared so the next run writes logs again unless a caller
                // sets it.
                mGetDeviceInfoForView = false;
                // The port is released and the object dropped, so the next run creates a new comm
                // object for the selected port.
                mPowerStayComm.DisconnectFromDevice(true);
                mPowerStayComm = null;
            }
        }//END FUNCTION

        /// <summary>
        /// Called when user wants to update the firmware or application of receiver
        /// </summary>
        private void UpdatePowerStayV1()
        {
            //Create appropriate starting object
            mPowerStayComm = new PowerStayComm(mSelectedDeviceInfo.ComportName);
            // As in the view-only path, the events handler must be attached before connecting.
            mPowerStayComm.DoApplicationEvents += new DoApplicationEventsHandler(MPowerStayComm_DoApplicationEvents);

            this.txtMainStatus.Text = "Getting Power Stay Information...\r\n";
            Application.DoEvents();
            // The normal path is Start, ConnectToDevice, GetDeviceUpdateDetailsFromPellevel,
            // DetermineUpdateStatus, then WriteApplicationFileToDevice and Success, or NoUpdates
            // or UpdatesAreDisabled. Every outcome passes through PrepareForExit before Exit.
            PowerStayV1UpdateStates StandAloneUpdateState = PowerStayV1UpdateStates.Start;
            // ind holds the position of the application file in the server's file list, or -1 when
            // there is none.
            int ind;
            // None of the states that lead to Error assign StrMsg, so the error dialog shows only
            // the disconnect line.
            string StrMsg = "";
            try
            {
                //---------------MAIN LOOP ------------
                while (StandAloneUpdateState != PowerStayV1UpdateStates.Exit)
                {
                    this.Refresh();
                    Application.DoEvents();
                    switch (StandAloneUpdateState)
                    {
                        case PowerStayV1UpdateStates.Start:
                            {
                                mErrorMsg = "";
                                mErrorCode = 0;
                                StandAloneUpdateState = PowerStayV1UpdateStates.ConnectToDevice;
                                tsPbar.Visible = false;
                                tsStatusLabel2.Text = "";
                                tsStatusLabel.Text = "";
                                this.lblAlert.Text = "Do Not Disconnect Power Stay module From PC";
                                lblAlert.Visible = true;
                                tmrFlash.Start();

                                // The warning is modal and appears before the connection is
                                // opened, so the user has to acknowledge it first.
                                MessageBox.Show(this, "Warning: Do Not Disconnect the Power Stay module from the computer until the update process has completed.\n" +
                                    "You will be prompted when it is safe to disconnect the module. ",
                                    "Do Not Disconnect Power Stay Module From Computer",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                this.AddStatusMsg("Starting Update Process..." + this.newLine);
                                break;
                            }//END CASE
                        case PowerStayV1UpdateStates.ConnectToDevice:
                            {
                                //Connect to serial port
                                if (mPowerStayComm.ConnectToPowerStay() == true)
                                {
                                    StandAloneUpdateState = PowerStayV1UpdateStates.GetDeviceUpdateDetailsFromPellevel;
                                }
                                else
                                {
                                    MessageBox.Show(this, "Could not connect to the Power Stay module!\r\nDisconnect this module from the USB and try again.",
                                        "Error Connecting To Power Stay module",
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    this.AddStatusMsg("Please Disconnect the Power Stay module from the USB\r\n");
                                    StandAloneUpdateState = PowerStayV1UpdateStates.Error;
                                }
                                break;
                            }
                        case PowerStayV1UpdateStates.GetDeviceUpdateDetailsFromPellevel:
                            {
                                AddStatusMsg("Contacting update server...\r\n");

                                //Copy device info to send to update server
                                mPowerStayV1UpdateDetails = new TunerUpdate1.PowerStayV1UpdateDetails();
                                mPowerStayV1UpdateDetails.Device = new TunerUpdate1.PowerStayV1DeviceInfoWeb();
                                // Only version, part number and serial are sent here. Hardware id
                                // and board name, which the view-only path fills, are not set.
                                mPowerStayV1UpdateDetails.Device.AppVersion = mPowerStayComm.ConnectedDeviceInfo.ApplicationVersion;
                                mPowerStayV1UpdateDetails.Device.AppVersionString = mPowerStayComm.ConnectedDeviceInfo.ApplicationVersion.ToString();
                                mPowerStayV1UpdateDetails.Device.PartNumber = mPowerStayComm.ConnectedDeviceInfo.PartNumber;
                                mPowerStayV1UpdateDetails.Device.SerialNumber = mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr;
                                mPowerStayV1UpdateDetails.Device.SuccessFlag = true;
                                mPowerStayV1UpdateDetails.Device.UpdateApplicationVersion = mMyVersion;
                                
                                // The serial box shows the current device while the server query
                                // runs.
                                this.txtConnectedSerial.Text = "Connected to Serial Number " + mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr;
                                // On success, UpdateService in mPowerStayV1UpdateDetails is read
                                // afterwards for the disabled flag, status message and file list.
                                if (GetPowerStayV1UpdateDetails() == true)
                                {
                                    //Check whether updates are disabled
                                    if ((mPowerStayV1UpdateDetails.UpdateService.ForcedUpdateValue & 128) == 128)
                                    {
                                        //updates are disabled
                                        StandAloneUpdateState = PowerStayV1UpdateStates.UpdatesAreDisabled;
                                    }
                                    else
                                    {
                                        StandAloneUpdateState = PowerStayV1UpdateStates.DetermineUpdateStatus;
                                    }
                                }
                                else    //error
                                {
                                    // A code already set by the query is kept; 29706 (hex 740A) is
                                    // used only when none was set.
                                    if (mErrorCode == 0)
                                    {
                                        mErrorCode = 29706;
                                    }
                                    StandAloneUpdateState = PowerStayV1UpdateStates.Error;
                                }
                                break;
                            }//END CASE
                        case PowerStayV1UpdateStates.DetermineUpdateStatus:
                            {
                                AddStatusMsg("Determining Update Status...\r\n");
                                // Three outcomes are possible: the device is current, an update is
                                // available, or any other status message, which is treated as an
                                // error.
                                if (mPowerStayV1UpdateDetails.UpdateService.UpdateStatusMessage == TunerUpdate1.UpdateStatusMsgs.CantUpdateDeviceIsCurrent)
                                {
                                    //Jump to the state that displays the msg, they are current
                                    StandAloneUpdateState = PowerStayV1UpdateStates.NoUpdates;
                                }
                                else if (mPowerStayV1UpdateDetails.UpdateService.UpdateStatusMessage == TunerUpdate1.UpdateStatusMsgs.UpdateIsAvailable)
                                {
                                    //Update the Application
                                    if (mPowerStayV1UpdateDetails.UpdateService.HasApplicationUpdate == true)
                                    {
                                        // An available update only leads to a write when it
                                        // includes an application file; otherwise it is handled as
                                        // no updates.
                                        StandAloneUpdateState = PowerStayV1UpdateStates.WriteApplicationFileToDevice;
                                    }
                                    else
                                    {
                                        StandAloneUpdateState = PowerStayV1UpdateStates.NoUpdates;
                                    }

                                    // This break leaves the switch just as the break after the if
                                    // chain does.
                                    break;
                                }
                                else //Unknown error
                                {
                                    if (mErrorCode == 0)
                                    {
                                        // Any status message other than the two handled above gets
                                        // code 29710 (hex 740E) unless a code is already set.
                                        mErrorCode = 29710;
                                    }
                                    StandAloneUpdateState = PowerStayV1UpdateStates.Error;
                                }
                                break;
                            }//END CASE
                        
                        case PowerStayV1UpdateStates.WriteApplicationFileToDevice:
                            {
                                // The flag is checked again here, so entering this state without
                                // an application update goes straight to Success.
                                if (mPowerStayV1UpdateDetails.UpdateService.HasApplicationUpdate == true)
                                {
                                    AddStatusMsg("Writing application file to Power Stay...\r\n");
                                    // The status strip is cleared before the write so the write
                                    // routine starts from a blank bar and label.
                                    tsPbar.Visible = false;
                                    tsStatusLabel.Text = "";
                                    tsStatusLabel2.Text = "";
                                    ind = -1;
                                    // The whole list is scanned and the last entry with file type
                                    // 0x041c wins if several match.
                                    for (int i = 0; i < mPowerStayV1UpdateDetails.UpdateServiceFileInfo.Length; i++)
                                    {
                                        if (mPowerStayV1UpdateDetails.UpdateServiceFileInfo[i].FileType == 0x041c)
                                        {
                                            ind = i;
                                        }
                                    }
                                    if (ind != -1)
                                    {
                                        // The bytes of the matched file are handed to the write
                                        // routine, whose true/false decides between Success and
                                        // Error.
                                        if (this.WritePowerStayV1ApplicationFile(this.mPowerStayV1UpdateDetails.UpdateServiceFileInfo[ind].File) == true)
                                        {
                                            AddStatusMsg("Successfully wrote application file ...\r\n");
                                            StandAloneUpdateState = PowerStayV1UpdateStates.Success;
                                        }
                                        else
                                        {
                                            if (mErrorCode == 0)
                                            {
                                                // A failed write keeps any code the writer set and
                                                // otherwise records 29713 (hex 7411).
                                                mErrorCode = 29713;
                                            }
                                            AddStatusMsg("Error - failed writing application file ...\r\n");
                                            StandAloneUpdateState = PowerStayV1UpdateStates.Error;
                                        }
                                    }
                                    else
                                    {
                                        AddStatusMsg("Error - couldn't find application file in file list from database ...\r\n");
                                        if (mErrorCode == 0)
                                        {
                                            // When no entry of that type is in the list, code
                                            // 29715 (hex 7413) is recorded unless one is already
                                            // set.
                                            mErrorCode = 29715;
                                        }
                                        StandAloneUpdateState = PowerStayV1UpdateStates.Error;
                                    }
                                    // The status strip is cleared again after the write, whether
                                    // it passed or failed.
                                    tsPbar.Visible = false;
                                    tsStatusLabel.Text = "";
                                    tsStatusLabel2.Text = "";
                                }
                                else
                                {
                                    StandAloneUpdateState = PowerStayV1UpdateStates.Success;
                                }
                                break;
                            }//END CASE
                        case PowerStayV1UpdateStates.UserCanceled:
                            {
                                tsPbar.Visible = false;
                                tsStatusLabel.Text = "";
                                tsStatusLabel2.Text = "";
                                this.AddStatusMsg("User canceled!\r\n");
                                // StrMsg is replaced, not appended, so the dialog shows only the
                                // cancel text.
                                StrMsg = "User canceled the update process.\r\n\r\nIt is now safe to disconnect the Power Stay module from the computer.";
                                MessageBox.Show(this, StrMsg,
                                    "Power Stay Update Canceled",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                StandAloneUpdateState = PowerStayV1UpdateStates.PrepareForExit;
                                break;
                            }//END CASE
                        case PowerStayV1UpdateStates.NoUpdates:
                            {
                                StrMsg = "There are no updates available for this Power Stay Module";
                                StrMsg += "\r\n\r\nIt is now safe to disconnect the Power Stay module from the computer.";

                                // A device that is already current is reported to the server as a
                                // success, together with the current error code.
                                SendPowerStayV1UpdateResult(true, mErrorCode);
                                MessageBox.Show(this, StrMsg,
                                    "Power Stay module is Up To Date",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                
                                AddStatusMsg("No updates available, Power Stay is up to date\r\n");

                                StandAloneUpdateState = PowerStayV1UpdateStates.PrepareForExit;
                                break;
                            }//END CASE
                        case PowerStayV1UpdateStates.Success:
                            {
                                StrMsg = "Power Stay module was successfully updated with the following files.\r\n";

                                // Only the application file is listed, and only when the server
                                // said it had an update.
                                if (mPowerStayV1UpdateDetails.UpdateService.HasApplicationUpdate == true)
                                {
                                    StrMsg += "\tApplication File\r\n";
                                }

                                StrMsg += "\r\nIt is now safe to disconnect the Power Stay module from the computer.";

                                // The success result is sent before the dialog, so it reaches the
                                // server even if the user leaves the dialog open.
                                SendPowerStayV1UpdateResult(true, mErrorCode);

                                AddStatusMsg("Successfully updated Power Stay!\r\n" + StrMsg);
                                MessageBox.Show(this, StrMsg,
                                    "Power Stay Update Success",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                StandAloneUpdateState = PowerStayV1UpdateStates.PrepareForExit;
                                break;
                            }//END CASE
                        case PowerStayV1UpdateStates.UpdatesAreDisabled:
                            {
                                // The ".\r\n." sequence puts a lone period on its own line in the
                                // dialog.
                                StrMsg = "Updates for this serial number are currently disabled.\r\n.";
                                StrMsg += "\r\n\r\nIt is now safe to disconnect the Power Stay from the computer.";

                                // A serial number with updates disabled is reported as a failure
                                // result.
                                SendPowerStayV1UpdateResult(false, mErrorCode);
                                MessageBox.Show(this, StrMsg,
                                    "Power Stay Update Message",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                this.AddStatusMsg(StrMsg + "\r\n");
                                StandAloneUpdateState = PowerStayV1UpdateStates.PrepareForExit;
                                break;
                            } //END CASE
                        case PowerStayV1UpdateStates.Error:
                            {
                                // As in the view path, an empty mErrorMsg means no exception
                                // handler has logged this error yet.
                                if (mErrorMsg == "")
                                {
                                    //we didn't come here from devices threads,
                                    //so we need to write the global application log ourselves.
                                    WriteError(mErrorCode, null);
                                }

                                // The failure result is sent with whatever code the failing state
                                // recorded.
                                SendPowerStayV1UpdateResult(false, mErrorCode);

                                StrMsg += "\r\n\r\nIt is now safe to disconnect the Power Stay module from the computer.";
                                MessageBox.Show(this, StrMsg,
                                    "Power Stay module Update Error",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                                // The code is printed in hex; for example, a failed write with
                                // code 29713 prints "Error Code: 7411".
                                this.AddStatusMsg("Error updating Power Stay module - Error Code: " + this.mErrorCode.ToString("X") + "!\r\n");
                                StandAloneUpdateState = PowerStayV1UpdateStates.PrepareForExit;                                
                                break;
                            }//END CASE
                        case PowerStayV1UpdateStates.PrepareForExit:
                            {
                                // Status logs are written only for real update runs, not when the
                                // form is only viewing device info.
                                if (this.mGetDeviceInfoForView == false)
                                {
                                    //Write logs when updating, not if just used to view device info
                                    if ((this.mPowerStayV1UpdateDetails != null) && (mPowerStayComm != null) && (mPowerStayComm.ConnectedDeviceInfo != null))
                                    { 
                                        WritePowerStayV1StatusLog();
                                    }
                                }
                                this.AddStatusMsg("Finished\r\nIt is safe to disconnect the Power Stay module from the PC\r\n");
                                if (mPowerStayComm != null)
                                {
                                    if (mPowerStayComm.ConnectedDeviceInfo != null)
                                    {
                                        if (mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr != "")
                                        {
                                            this.txtConnectedSerial.Text = "Last Connected to Serial Number " + mPowerStayComm.ConnectedDeviceInfo.SerialNumberStr;
                                        }
                                    }
                                }
                                StandAloneUpdateState = PowerStayV1UpdateStates.Exit;
                                break;
                            }//END CASE
                    }//END SWITCH
                }//END WHILE
            }
            catch (System.Exception ex)
            {
                // An exception from any state ends the loop, records code 29750 (hex 7436), and
                // skips the result report and the status log.
                mErrorMsg = ex.Message;
                mErrorCode = 29750;
                WriteError(mErrorCode, ex);
            }
            finally
            {
                // Cleanup matches the view-only path: the UI is reset, the view flag is cleared,
                // and the port is released and dropped so the next run starts fresh.
                tsPbar.Visible = false;
                tsStatusLabel2.Text = "";
                tsStatusLabel.Text = "";
                tsPbar.Value = 0;
                tmrFlash.Stop();
                lblAlert.Visible = false;
                mGetDeviceInfoForView = false;
                mPowerStayComm.DisconnectFromDevice(true);
                mPowerStayComm = null;
            }
        }//END FUNCTION
    }//END CLASS
}//END NAMESPACE
