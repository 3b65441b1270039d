/*
 * Builds a plain-text status report from the update session's shared state and appends it to
 * Logs\status_log.txt beside the executable. It then sends the same text, tagged with the device
 * serial number, to the update server through mUs. The report reads mReactUpdateDetails,
 * mReactFtdiComm.ConnectedDeviceinfo and the error fields, so those must already be filled when
 * WriteReactStatusLog runs. A packet-written event handler moves the progress bar during device
 * writes. GetInterceptorStatus opens a fresh Interceptor connection, reads its production data,
 * and shows it in a dialog or a warning box.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using ReactSharedObjects;

namespace DeviceInternetUpdate_Net2
{	
	public partial class frmDeviceUpdateApplicationMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// The whole report is built as one string before anything is written. An exception while
		/// building it, such as a null device-info member, jumps to the outer catch, so neither the
		/// file nor the server gets the entry.
		/// </summary>
		private void WriteReactStatusLog()
		{
			string sAppPath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
			// Each call appends a new entry to this single file rather than creating a new file.
			string strLogFilePath = sAppPath + "\\Logs\\status_log.txt";
			string strOsInfo = "Unknown OS";
			string strContentsOfStatusLog = "";

			try
			{
				// Get Status Info From App
				AddStatusMsg("Writing Status Logs..." + newLine);
		
				// The folder is created first because opening the StreamWriter in append mode
				// fails when the directory is missing.
				if (!Directory.Exists(Path.GetDirectoryName(strLogFilePath)))
				{
					// Create directory if it doesn't exist...
					Directory.CreateDirectory(Path.GetDirectoryName(strLogFilePath));
				}

				strOsInfo = System.Environment.OSVersion.VersionString.ToString();

				// Added this bit because OS String wouldn't report if 64 bit or not...
				if (System.Environment.Is64BitOperatingSystem)
				{
					strOsInfo = strOsInfo + " 64 bit";
				}
				else
				{
					strOsInfo = strOsInfo + " 32 bit";
				}


				// Every entry starts with the local timestamp, followed by tab-indented sections
				// for version, device, update, error and status-box text.
				strContentsOfStatusLog = System.DateTime.Now.ToString() + " - REACT" + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\tVersion Info" + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\t" + this.Text + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tWeb Svc Version: " + mReactUpdateDetails.UpdateService.WebSvcVersion + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tDao Lib Version: " + mReactUpdateDetails.UpdateService.DaoLibVersion + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tOS: " + strOsInfo + "\r\n";
				

				// Machine and user name sit in their own try block, so a failure there only drops
				// those lines and keeps the rest of the report.
				try
				{
					strContentsOfStatusLog = strContentsOfStatusLog + "\t\tPC Name: " + System.Environment.MachineName + "\r\n";
					strContentsOfStatusLog = strContentsOfStatusLog + "\t\tUser: " + System.Environment.UserName + "\r\n";
				}
				catch
				{
					;
				}

				strContentsOfStatusLog = strContentsOfStatusLog + "\r\n" + "\tDevice Info" + "\r\n";

				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tFirmware Version: " + mReactFtdiComm.ConnectedDeviceinfo.AppVersionString.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tBTL Version: " + mReactFtdiComm.ConnectedDeviceinfo.PclVersion.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tHardware ID: " + mReactFtdiComm.ConnectedDeviceinfo.HardwareId.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tSerial #: " + mReactUpdateDetails.Device.SerialNumber.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tPart # (db): " + mReactUpdateDetails.UpdateService.PartNumber.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tPart # (module): " + mReactFtdiComm.ConnectedDeviceinfo.PartNumber.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tLED Mode Status: " + mReactUpdateDetails.Device.LedSetting.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tData Logging Status: " + mReactFtdiComm.ConnectedDeviceinfo.DataLogging.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tPersonality Raw Value: " + mReactFtdiComm.ConnectedDeviceinfo.RawPersonalityTypeValue.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tPersonality: " + mReactFtdiComm.ConnectedDeviceinfo.Personality.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tPersonality Desc.: " + mReactFtdiComm.ConnectedDeviceinfo.PersonalityDescription.ToString() + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tCurve Set Type: " + mReactFtdiComm.ConnectedDeviceinfo.CurveSetType.ToString() + "\r\n";

				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tSuccess Flag: " + mReactUpdateDetails.Device.SuccessFlag.ToString() + "\r\n";

				strContentsOfStatusLog = strContentsOfStatusLog + "\r\n" + "\tUpdate Info" + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tUpdates Applied:" + "\r\n ";
				
				// The application-update line appears only when HasApplicationUpdate is set. It
				// pairs the device's old version with the service's new full version.
				if (mReactUpdateDetails.UpdateService.HasApplicationUpdate)
				{
					strContentsOfStatusLog = strContentsOfStatusLog + "\t\tApplication File Updated - ";
					strContentsOfStatusLog = strContentsOfStatusLog + "From Version " + mReactUpdateDetails.Device.AppVersionString + 
						" to version " + mReactUpdateDetails.UpdateService.CurrentSwPlatformVersionFull + "\r\n";
				}
				strContentsOfStatusLog = strContentsOfStatusLog + "\r\n";

				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tNumber of files to update: " + mReactUpdateDetails.UpdateServiceFileInfo.Length.ToString() + "\r\n"; 
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tFile info:" + "\r\n";
				// For each file, the downloaded byte length and the server-reported size are
				// written as 8-digit hex, so 4096 bytes shows as 00001000. With no files, only the
				// count line reading 0 appears.
				for (int i = 0; i < mReactUpdateDetails.UpdateServiceFileInfo.Length; i ++)
				{
					strContentsOfStatusLog = strContentsOfStatusLog + "\t\t\t" + mReactUpdateDetails.UpdateServiceFileInfo[i].FileName + 
						" - Actual size: " + mReactUpdateDetails.UpdateServiceFileInfo[i].File.Length.ToString("X8") + 
						" - Reported size: " + mReactUpdateDetails.UpdateServiceFileInfo[i].FileSize.ToString("X8") + "\r\n";
				}
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tUpdate Server Status Msg #: " + mReactUpdateDetails.UpdateService.ReactUpdateStatusMessage.ToString() + "\r\n";

				// Write update error info
				strContentsOfStatusLog = strContentsOfStatusLog + "\r\n" + "\tUpdate Error Info" + "\r\n";
				// The error code prints as four hex digits, so 0x0408 appears as "0408".
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tUpdate App Error Code: " + mErrorCode.ToString("X4") + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tUpdate App Error Msg: " + mStrErrMsg + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tUpdate App Exception Msg: " + mStrExceptionMsg + "\r\n";
				strContentsOfStatusLog = strContentsOfStatusLog + "\t\tUpdate App Stack Trace: " + mStrExceptionStackTrace + "\r\n";

				// Write info from status message box
				strContentsOfStatusLog = strContentsOfStatusLog + "\r\n" + "\tStatus Info From Text Status Box" + "\r\n";
				// Each newLine in the status box becomes CRLF plus two tabs, which indents every
				// status line under its heading. A dashed separator then closes the entry.
				strContentsOfStatusLog = strContentsOfStatusLog + "\r\n\t\t" + txtMainStatus.Text.Replace(this.newLine, "\r\n\t\t") + "\r\n" +
					"End of entry" + "\r\n" + "---------------------------------------------------------------------------" + "\r\n";

				try
				{
					// The second argument true opens the file in append mode. Any failure to open
					// or write is swallowed by the empty catch below.
					StreamWriter swLogWriter = new StreamWriter(strLogFilePath,true);
					swLogWriter.WriteLine(strContentsOfStatusLog);
					swLogWriter.Flush();
					swLogWriter.Close();
				}
				catch
				{
					; // Mostly catch when you can't open your log file...
				}
				finally
				{
					// Running the server send in finally means the report is still uploaded when
					// the log file could not be written.
					try
					{
						AddStatusMsg("Sending Update Status to Update Server..." + this.newLine);

						TunerUpdate1.S_Header objS_Header = new TunerUpdate1.S_Header();
						objS_Header.Password = "<SERVICE_PASSWORD>";
						objS_Header.Username = "<SERVICE_USERNAME>";
						mUs.S_HeaderValue = objS_Header;

						// The timeout is 20000 ms, that is 20 seconds.
						mUs.Timeout = 20000;

						// The serial number must convert to UInt64. If it is not numeric, Convert
						// throws and the empty catch silently drops the upload.
						mUs.WriteUpdateSessionRecord(strContentsOfStatusLog, Convert.ToUInt64(
							mReactUpdateDetails.Device.SerialNumber), new byte[0]);
											
					}
					catch { }
				}
			}
			catch
			{
				;
			}
		}


		/// <summary>
		/// The bar's Value is set to the raw byte count, so its Maximum has to be in bytes as well,
		/// because a Value above Maximum throws. DoEvents lets the form repaint while the write
		/// runs on the UI thread.
		/// </summary>
		private void mReactFtdiComm_PackerWrittenToDevice(ReactSharedObjects.ReactFilePacketWrittenEventArgs ea)
		{
			tsPbar.Value = (int)ea.ActualBytesWritten;
			tsStatusLabel.Text = "Writing " + ea.ActualKilobytesWritten.ToString() + "KB of " + ea.TotalKilobytesToWrite.ToString() + "KB";
			System.Windows.Forms.Application.DoEvents();
		}


		private void GetInterceptorStatus()
		{
			// Added this to refresh the app before doing anything with the Interceptor - fixes display issues
			// on some systems.
			this.Refresh();
			// A new comm object is created on every call, and the three handlers are attached to
			// that new instance.
			this.mInterceptorFtdiComm = new FtdiCommunitcationsLib.InterceptorFtdiComm();
			this.mInterceptorFtdiComm.DoApplicationEvents += new FtdiCommunitcationsLib.DoApplicationEventsHandler(fc_DoApplicationEvents);

			this.mInterceptorFtdiComm.GetDeviceConnectionStatus += new FtdiCommunitcationsLib.InterceptorStatusEventHandler(fc_GetDeviceConnectionStatus);
			this.mInterceptorFtdiComm.ReadProductionDataStatus += new FtdiCommunitcationsLib.InterceptorReadProductionDataEventHandler(fc_ReadProductionDataStatus);

			FtdiCommunitcationsLib.DataClasses.ProductionData intProductionData = new FtdiCommunitcationsLib.DataClasses.ProductionData();

			try
			{
				txtMainStatus.Text = "Getting Interceptor Status Info...\r\n";
				Application.DoEvents();
				// The device is disconnected straight after the read, before any dialog opens, so
				// the connection is not held while the user views the data.
				intProductionData = this.mInterceptorFtdiComm.ReadProductionData(true);
				this.mInterceptorFtdiComm.DisconnectFromDevice();

				// The info dialog is shown and the serial label updated only for
				// ProductionDatabaseWasRead. Any other return code is reported by name in a
				// warning box.
				if (intProductionData.ReturnCode == FtdiCommunitcationsLib.Enums.ReadProductionDataReturnCodes.
					ProductionDatabaseWasRead)
				{
					frmDeviceInfo objFrmDeviceInfo = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.Interceptor);
					objFrmDeviceInfo.mProductionData = intProductionData;
					objFrmDeviceInfo.ShowDialog(this);
					// A form shown with ShowDialog is not disposed when it closes, so Dispose is
					// called explicitly.
					objFrmDeviceInfo.Dispose();

					txtConnectedSerial.Text = "Connected to Serial Number " + intProductionData.SerialNumberForDisplay.ToString();
				}
				else
				{
					MessageBox.Show(this, "Couldn't get Interceptor status information!" + "\r\n" + "Reason: " + 
						intProductionData.ReturnCode.ToString(), "Error Getting Interceptor Status Information", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				// Any exception is recorded with code 0x0408 and passed to WriteError along with
				// the exception.
				this.mErrorMsg = ex.Message;
				this.mErrorCode = 0x0408;
				WriteError(this.mErrorCode, ex);
			}
			finally
			{
				// mGetDeviceInfoForView is cleared on every outcome: success, a failed read, or an
				// exception.
				mGetDeviceInfoForView = false;
			}
		}
	}
}
