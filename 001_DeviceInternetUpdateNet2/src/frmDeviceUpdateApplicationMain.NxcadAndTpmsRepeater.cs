/*
 * Reads, updates and logs two kinds of device from the main form: NXCAD modules over an FTDI link
 * (mNxcadFtdiComm) and TPMS repeaters over a COM port (mTpmsComm). Each public-facing routine is a
 * state loop on the UI thread. It creates a fresh comm object, connects, builds a device record,
 * and in update mode asks the web service mUs what to write. It then writes the files, reports the
 * outcome to the server and writes a status log. Form fields are shared across the helpers:
 * mErrorCode, mErrorMsg, mNxcadUpdateDetails and mTpmsRepeaterUpdateDetails. The comm objects are
 * dropped in each loop's finally block, so every run starts clean. Application.DoEvents is called
 * throughout so the form keeps repainting while serial and web calls block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.DataClasses;
using UsbSerialLib;

using System.Net.NetworkInformation;

using DeviceInternetUpdate_Net2.TunerUpdate1;

namespace DeviceInternetUpdate_Net2
{
	public partial class frmDeviceUpdateApplicationMain : Form
	{
		#region "Nxcad Update Related Code"

		/// <summary>
		/// Builds one multi-line text entry describing the NXCAD run, appends it to the local log,
		/// then sends the same text to the update server. It reads mNxcadUpdateDetails (including
		/// UpdateService and UpdateServiceFileInfo) and mNxcadFtdiComm.NxCadDevice, so it must run
		/// while all of these are still set, as in UpdateNXCADDevice's PrepareForExit state. Every
		/// failure is swallowed, so logging can never change the caller's path.
		/// </summary>
		private void WriteNxcadStatusLog(bool CoreWritten, bool AppWritten)
		{
			// The log sits in a Logs folder under the executable's own folder, so each install
			// keeps its own history.
			string strWorkingLogFile = System.IO.Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_log.txt";
			string strLogEntry = "";
			string strWindowsVersion = "Unknown OS";

			try
			{

				AddStatusMsg("Writing Status Logs..." + newLine);

				//If the log folder or subfolder doesn't exist, create it
				if (!(System.IO.Directory.Exists(Path.GetDirectoryName(strWorkingLogFile))))
				{
					// CreateDirectory also creates any missing parent folders, so one call is
					// enough.
					Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strWorkingLogFile));
				}

				//Create log entry
				strWindowsVersion = Environment.OSVersion.VersionString.ToString();

				// Is64BitOperatingSystem reports the bitness of Windows itself, not of this
				// process, so a 32-bit build on 64-bit Windows still logs "64 bit".
				if (Environment.Is64BitOperatingSystem)
				{
					strWindowsVersion += " 64 bit";
				}
				else
				{
					strWindowsVersion += " 32 bit";
				}

				// Each entry opens with a local timestamp and the device tag, then tab-indented
				// sections with CRLF line endings, so entries from many runs stay readable in one
				// file.
				strLogEntry = DateTime.Now.ToString() + " - NXCAD" + "\r\n";

				strLogEntry += "\tVersion Info" + "\r\n";
				strLogEntry += "\t\t" + this.Text + "\r\n"; //Update Application info
				strLogEntry += "\t\tWeb Svc Version: " + mNxcadUpdateDetails.UpdateService.WebSvcVersion + "\r\n";
				strLogEntry += "\t\tDao Lib Version: " + mNxcadUpdateDetails.UpdateService.DaoLibVersion + "\r\n";

				//PC Info
				strLogEntry += "\t\tOS: " + strWindowsVersion + "\r\n";

				// Machine and user name have their own try so a failure reading either one drops
				// only those lines and the rest of the entry is still built.
				try
				{
					strLogEntry += "\t\tPC Name: " + Environment.MachineName + "\r\n";
					strLogEntry += "\t\tUser: " + Environment.UserName + "\r\n";
				}
				catch
				{

				}

				strLogEntry += "\r\n\tDevice Info" + "\r\n";
				// These lines dereference mNxcadFtdiComm.NxCadDevice and the update details; if
				// any of them is null, the outer catch ends the method and neither the file nor
				// the server copy is written.
				strLogEntry += "\t\tApplication Version: " + mNxcadFtdiComm.NxCadDevice.AppVersionString.ToString() + "\r\n";
				strLogEntry += "\t\tCore Version: " + mNxcadFtdiComm.NxCadDevice.CoreVersion.ToString() + "\r\n";
				// "X2" prints hex with at least two digits, e.g. 10 becomes "0A" and 300 becomes
				// "12C".
				strLogEntry += "\t\tHardware ID: " + mNxcadFtdiComm.NxCadDevice.HardwareId.ToString("X2") + "\r\n";
				strLogEntry += "\t\tSerial #: " + mNxcadUpdateDetails.Device.SerialNumber.ToString() + "\r\n";

				strLogEntry += "\t\tPart # (db): " + mNxcadUpdateDetails.UpdateService.PartNumber.ToString() + "\r\n";
				strLogEntry += "\t\tPart # (module): " + mNxcadFtdiComm.NxCadDevice.PartNumber.ToString() + "\r\n";

				strLogEntry += "\t\tSuccess Flag: " + mNxcadUpdateDetails.Device.SuccessFlag.ToString() + "\r\n";

				strLogEntry += "\r\n\tUpdate Info" + "\r\n";

				strLogEntry += "\t\tUpdates Applied:\r\n ";

				if (AppWritten)
				{
					strLogEntry += "\t\tApplication File Updated - ";
					strLogEntry += "From Version " + mNxcadFtdiComm.NxCadDevice.AppVersionString + " to version " + mNxcadUpdateDetails.UpdateService.CurrentApplicationVersion + "\r\n";
				}

				if (CoreWritten)
				{
					strLogEntry += "\t\tCore File Updated - ";
					strLogEntry += "From Version " + mNxcadUpdateDetails.Device.CoreVersion.ToString() + " to version " + mNxcadUpdateDetails.UpdateService.CurrentCoreVersion + "\r\n";
				}

				strLogEntry += "\r\n";

				// UpdateServiceFileInfo must be a non-null array here; an empty array just logs a
				// count of 0 and no file lines.
				strLogEntry += "\t\tNumber of files to update: " + mNxcadUpdateDetails.UpdateServiceFileInfo.Length.ToString() + "\r\n";

				strLogEntry += "\t\tFile info:" + "\r\n";

				for (int intCounter = 0; intCounter < mNxcadUpdateDetails.UpdateServiceFileInfo.Length; intCounter++)
				{
					// Actual size is the byte length of the downloaded File array and reported
					// size is the server's FileSize, both as 8-digit hex (4096 becomes
					// "00001000"), so a download shorter than advertised is visible in the log.
					strLogEntry += "\t\t\t" + mNxcadUpdateDetails.UpdateServiceFileInfo[intCounter].FileName + " - Actual size: " + mNxcadUpdateDetails.UpdateServiceFileInfo[intCounter].File.Length.ToString("X8") + " - Reported size: " + mNxcadUpdateDetails.UpdateServiceFileInfo[intCounter].FileSize.ToString("X8") + "\r\n";
				}

				strLogEntry += "\t\tUpdate Server Status Msg #: " + mNxcadUpdateDetails.UpdateService.NxcadUpdateStatusMessage.ToString() + "\r\n";

				strLogEntry += "\r\n\tUpdate Error Info" + "\r\n";
				// The error code is logged as 4-digit hex, e.g. 29713 becomes "7411", matching the
				// hex code shown in the status box.
				strLogEntry += "\t\tUpdate App Error Code: " + mErrorCode.ToString("X4") + "\r\n";
				strLogEntry += "\t\tUpdate App Error Msg: " + mStrErrMsg + "\r\n";
				strLogEntry += "\t\tUpdate App Exception Msg: " + mStrExceptionMsg + "\r\n";
				strLogEntry += "\t\tUpdate App Stack Trace: " + mStrExceptionStackTrace + "\r\n";

				strLogEntry += "\r\n\tStatus Info From Text Status Box" + "\r\n";
				// Every newLine in the status box is replaced by CRLF plus two tabs, so the whole
				// on-screen history nests under this section; the dashed line marks the end of the
				// entry.
				strLogEntry += "\r\n\t\t" + txtMainStatus.Text.Replace(newLine, "\r\n" + "\t\t") + "\r\n" + "End of entry" + "\r\n" + "---------------------------------------------------------------------------" + "\r\n";

				//Write on our side
				try
				{
					// The inner catch swallows file errors and the outer finally runs regardless,
					// so the server copy is attempted even when the disk write fails.
					try
					{
						// The append flag creates the file when absent and otherwise adds to its
						// end, so earlier runs are kept.
						System.IO.StreamWriter swToFile = new System.IO.StreamWriter(strWorkingLogFile, true);
						swToFile.WriteLine(strLogEntry);
						swToFile.Flush();
						swToFile.Close();
					}
					catch
					{
					}

				}
				finally
				{
					//Wrap in try/finally to make sure its still sent out, even if for some reason it fails in the copy above
					try
					{
						// The header is set on mUs before the call, and the timeout is 20000 ms.
						// Convert.ToUInt64 needs a numeric serial; a non-numeric or empty one
						// throws, and the catch skips the upload silently. An empty byte array is
						// passed as the last argument.
						AddStatusMsg("Sending Update Status to Update Server..." + newLine);
						TunerUpdate1.S_Header mTunerHeader = new TunerUpdate1.S_Header();
						mTunerHeader.Username = "YOUR_SERVICE_USERNAME";
						mTunerHeader.Password = "YOUR_SERVICE_PASSWORD";
						mUs.S_HeaderValue = mTunerHeader;
						mUs.Timeout = 20000;
						mUs.WriteUpdateSessionRecord(strLogEntry, Convert.ToUInt64(mNxcadUpdateDetails.Device.SerialNumber), new byte[0]);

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
		/// Reports the run's outcome and error code to the update server. It proceeds whatever
		/// EnableProxy returns, and any exception is swallowed, so a failed report never alters the
		/// state machine that calls it from NoUpdates, Success, UpdatesAreDisabled and Error.
		/// </summary>
		private void SendNxcadUpdateResult(bool Success, uint ErrorCode)
		{
			try
			{
				EnableProxy();
				TunerUpdate1.S_Header mTunerHeader = new TunerUpdate1.S_Header();
				mTunerHeader.Username = "YOUR_SERVICE_USERNAME";
				mTunerHeader.Password = "YOUR_SERVICE_PASSWORD";
				mUs.S_HeaderValue = mTunerHeader;
				Application.DoEvents();
				mUs.InsertNxcadUpdateResults(Success, ErrorCode);
			}
			catch
			{
			}
		}

		/// <summary>
		/// After the core updater file is written, this listens on the FTDI link for the two-byte
		/// reply 210, 180. It returns true when that pair arrives, or false once
		/// mCoreRogTImerExpired turns true first. The RX timeout is borrowed for the wait and
		/// restored on both outcomes.
		/// </summary>
		private bool GetNxcadCoreUpdaterResult()
		{
			byte[] bytInResponse = new byte[2];
			bool boolSuccess = false;

			uint intTempRxTimeout;

			// The flag is cleared before the timer is enabled, so a true left over from an earlier
			// wait cannot end this loop at once.
			mCoreRogTImerExpired = false;
			tmrCoreRpgWait.Enabled = true;

			mNxcadFtdiComm.FtdiDirect.SetBaudRate(115200);
			// The current RX timeout is saved here because the next line narrows it for the wait
			// and the method restores it before returning.
			intTempRxTimeout = mNxcadFtdiComm.FtdiDirect.RX_TimeOut;

			// A 100 ms read timeout makes each Read return quickly when nothing arrives, so the
			// loop keeps pumping DoEvents and rechecking the flag; the TX timeout is passed back
			// unchanged.
			mNxcadFtdiComm.FtdiDirect.SetTimeOuts(100, mNxcadFtdiComm.FtdiDirect.TX_TimeOut);
			// Both buffers are purged so bytes left from the file write cannot be taken for the
			// reply.
			mNxcadFtdiComm.FtdiDirect.PurgeBuffers((FTD2XX_Net.SharpFTD2XX.FtPurge)(FTD2XX_Net.SharpFTD2XX.FtPurge.RX | FTD2XX_Net.SharpFTD2XX.FtPurge.TX));

			tmrCoreRpgWait.Start();
			Application.DoEvents();

			// This loop ends only on the matching reply or when mCoreRogTImerExpired becomes true;
			// nothing inside the loop sets the flag, so it depends on other handlers running
			// during DoEvents.
			while (!(mCoreRogTImerExpired == true))
			{
				// The buffer is zeroed each pass so bytes from an earlier read cannot combine with
				// a new one into a false match.
				bytInResponse[0] = 0x00;
				bytInResponse[1] = 0x00;
				Application.DoEvents();
				// Only a read that returns exactly 2 bytes is tested; if 210 and 180 arrive in
				// separate one-byte reads, neither pass matches.
				if (mNxcadFtdiComm.FtdiDirect.Read(ref bytInResponse, 2) == 2)
				{
					if (bytInResponse.Length == 2)
					{
						if (bytInResponse[0] == 210 && bytInResponse[1] == 180)
						{
							boolSuccess = true;
							break;
						}
					}
				}
			}

			// The saved RX timeout is put back whether or not the reply came, so later reads use
			// the library's normal setting.
			mNxcadFtdiComm.FtdiDirect.SetTimeOuts(intTempRxTimeout, mNxcadFtdiComm.FtdiDirect.TX_TimeOut);

			if (!(boolSuccess == true))
			{
				AddStatusMsg("Core timeout was " + mCoreRogTImerExpired + "..." + newLine);
			}

			// The flag is cleared again on exit so it does not stay true after this wait.
			mCoreRogTImerExpired = false;
			return boolSuccess;
		}

		/// <summary>
		/// Writes either the core updater or the application image through the same library call;
		/// IsCoreUpdater changes only the status label. The progress bar is given the range 0 to
		/// the file's byte length, and packet events move it along. An exception records code 29700
		/// and returns false, so callers only have to check the result.
		/// </summary>
		private bool WriteNxcadApplicationFile(byte[] FileIn, bool IsCoreUpdater)
		{
			try
			{
				bool boolTemp = false;

				// Value is set before Minimum and Maximum so the bar is reset before its new range
				// is applied; Maximum equals the file length so byte counts map straight onto it.
				tsPbar.Value = 0;
				tsPbar.Minimum = 0;
				tsPbar.Maximum = FileIn.Length;
				tsPbar.Visible = true;

				if (!(IsCoreUpdater))
				{
					tsStatusLabel.Text = "Writing Application File...";
				}
				else
				{
					tsStatusLabel.Text = "Writing Core Update File...";
				}

				// Progress reaches the form only through this event, raised as packets go to the
				// device.
				mNxcadFtdiComm.PackerWrittenToDevice += MNxcadFtdiComm_PackerWrittenToDevice;

				boolTemp = mNxcadFtdiComm.WriteApplicationToProgramMemory(ref FileIn);

				return boolTemp;

			}

			catch (Exception ex)
			{
				mErrorMsg = ex.Message;
				mErrorCode = 29700;
				WriteError(mErrorCode, ex);
				return false;
			}
		}

		/// <summary>
		/// Moves the bar to the bytes written so far; the value must stay within 0 and the Maximum
		/// set in WriteNxcadApplicationFile, i.e. not beyond the file length. The label shows
		/// kilobytes, e.g. "Writing 12KB of 64KB".
		/// </summary>
		private void MNxcadFtdiComm_PackerWrittenToDevice(FtdiCommunitcationsLib.NxcadFtdiComm.NxCadFilePacketWrittenEventArgs ea)
		{
			tsPbar.Value = (int)ea.ActualBytesWritten;
			tsStatusLabel.Text = "Writing " + ea.ActualKilobytesWritten.ToString() + "KB of " + ea.TotalKilobytesToWrite.ToString() + "KB";
			Application.DoEvents();
		}

		/// <summary>
		/// Asks the update server what the connected module needs. It clears the error state first
		/// and returns false without contacting the server if EnableProxy fails.
		/// mNxcadUpdateDetails.Device must already be filled, since it is what gets sent. On an
		/// exception it records code 29702 and returns false.
		/// </summary>
		private bool GetNxcadUpdateDetails()
		{
			try
			{
				bool boolTemp = false;
				mErrorCode = 0x00;
				mErrorMsg = "";

				if (!EnableProxy()) return false;

				TunerUpdate1.S_Header mTunerHeader = new TunerUpdate1.S_Header();
				mTunerHeader.Username = "YOUR_SERVICE_USERNAME";
				mTunerHeader.Password = "YOUR_SERVICE_PASSWORD";
				mUs.S_HeaderValue = mTunerHeader;
				Application.DoEvents();
				// The whole mNxcadUpdateDetails object is replaced by the server's reply, so the
				// Device built before the call survives only if the reply carries one back; later
				// states and the log read the reply.
				mNxcadUpdateDetails = mUs.GetNxcadUpdateDetails(mNxcadUpdateDetails.Device);

				// The method's result is exactly the reply's SuccessFlag.
				if (mNxcadUpdateDetails.SuccessFlag)
				{
					boolTemp = true;
				}
				else
				{
					boolTemp = false;
				}

				Application.DoEvents();

				return boolTemp;
			}
			catch (Exception ex)
			{
				mErrorMsg = ex.Message;
				mErrorCode = 29702;
				WriteError(mErrorCode, ex);
				return false;
			}
		}

		/// <summary>
		/// Hooked to the comm library's DoApplicationEvents so long library operations still let
		/// the form repaint and handle input.
		/// </summary>
		private void MNxcadFtdiComm_DoApplicationEvents()
		{
			Application.DoEvents();
		}

		/// <summary>
		/// Reads an NXCAD module's information and shows it (the view-only branch of
		/// StartUpdateProcess); the update server is not contacted.
		/// </summary>
		private void GetNxcadDeviceInfo()
		{
			// A new comm object per run; the finally block disconnects and nulls it, so nothing
			// carries over between calls.
			mNxcadFtdiComm = new NxcadFtdiComm(false);
			mNxcadFtdiComm.DoApplicationEvents += MNxcadFtdiComm_DoApplicationEvents;

			// The path is Start, ConnectToDevice, ParseData, ShowDeviceInfoScreen, PrepareForExit,
			// then Exit. A failed connect goes to Error and then PrepareForExit. The server is
			// never contacted on this path.
			NxcadUpdateSates intUpdateState = NxcadUpdateSates.Start;

			txtMainStatus.Text = "Getting NXCAD Status Info..." + Environment.NewLine;
			Application.DoEvents();

			string strTemp = "";

			try
			{
				while (!(intUpdateState == NxcadUpdateSates.Exit))
				{
					// The loop runs on the UI thread, so Refresh and DoEvents on every pass keep
					// the form painted between states.
					Refresh();
					Application.DoEvents();

					switch (intUpdateState)
					{
						case NxcadUpdateSates.Start:

							mErrorMsg = "";
							mErrorCode = 0;
							intUpdateState = NxcadUpdateSates.ConnectToDevice;

							tsPbar.Visible = false;
							tsStatusLabel2.Text = "";
							tsStatusLabel.Text = "";
							lblAlert.Text = "Do Not Disconnect NXCAD module From PC";
							lblAlert.Visible = true;
							tmrFlash.Start();

							AddStatusMsg("Getting NXCAD's information..." + newLine);
							break;

						case NxcadUpdateSates.ConnectToDevice:

							// The search targets the FTDI serial of the device picked in the form;
							// any return code other than Connected is treated as a failure.
							if (mNxcadFtdiComm.SearchAndConnectToDevice(mSelectedDeviceInfo.FtdiSerialNumber, false, true, true) == FtdiCommunitcationsLib.Enums.ConnectToDeviceReturnCodes.Connected)
							{
								intUpdateState = NxcadUpdateSates.ParseData;
							}
							else
							{
								MessageBox.Show(this, "Could not connect to the NXCAD module!\r\n" + "Disconnect this module from the USB and try again.", "Error Connecting To NXCAD module", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								AddStatusMsg("Please Disconnect the NXCAD module from the USB" + Environment.NewLine);
								intUpdateState = NxcadUpdateSates.Error;
							}
							break;

						case NxcadUpdateSates.ParseData:

							mNxcadUpdateDetails = new NxcadUpdateDetails();
							// The record shown is built the same way as the one sent to the server
							// in update mode, so both screens show the same fields.
							mNxcadUpdateDetails.Device = GetNxcadDeviceInfoWeb();
							intUpdateState = NxcadUpdateSates.ShowDeviceInfoScreen;
							break;

						case NxcadUpdateSates.ShowDeviceInfoScreen:

							frmDeviceInfo mDeviceForm = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.Nxcad);
							mDeviceForm.mNxcadDeviceInfo = mNxcadUpdateDetails.Device;
							// ShowDialog is modal, so the loop waits here until the user closes
							// the info window.
							mDeviceForm.ShowDialog(this);
							mDeviceForm = null;

							intUpdateState = NxcadUpdateSates.PrepareForExit;
							break;

						case NxcadUpdateSates.Error:

							// WriteError is called with no exception only when no message was
							// recorded yet, so an error already written with its exception is not
							// written twice.
							if (mErrorMsg == "")
							{
								WriteError(mErrorCode, null);
							}

							// strTemp is never set earlier in this method, so the box shows only
							// the disconnect line.
							strTemp += "\r\n\r\nIt is now safe to disconnect the NXCAD module from the computer.";
							MessageBox.Show(this, strTemp, "NXCAD module Read Info Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
							AddStatusMsg("Error Reading Info from NXCAD module - Error Code: " + mErrorCode.ToString("X") + "!" + Environment.NewLine);

							intUpdateState = NxcadUpdateSates.PrepareForExit;
							break;

						case NxcadUpdateSates.PrepareForExit:

							AddStatusMsg("Finished" + Environment.NewLine + "It is safe to disconnect the NXCAD module from the PC" + Environment.NewLine);

							// NxCadDevice can be null or have an empty serial after a failed
							// connect, so the label is updated only for a real serial.
							if (mNxcadFtdiComm.NxCadDevice != null && mNxcadFtdiComm.NxCadDevice.SerialNumber != "")
							{
								txtConnectedSerial.Text = "Last Connected to Serial Number " + mNxcadFtdiComm.NxCadDevice.SerialNumber;
							}

							intUpdateState = NxcadUpdateSates.Exit;
							break;

						default:
							intUpdateState = NxcadUpdateSates.Exit;
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception in the loop records code 30006 and skips straight to the finally
				// block, with no message box or exit message.
				mErrorMsg = ex.Message;
				mErrorCode = 30006;
				WriteError(mErrorCode, ex);
			}
			finally
			{
				// The finally block resets the status bar, alert and view flag on every outcome
				// and disconnects with false, whereas the update path passes true.
				tsPbar.Visible = false;
				tsStatusLabel2.Text = "";
				tsStatusLabel.Text = "";
				tsPbar.Value = 0;
				tmrFlash.Stop();
				lblAlert.Visible = false;
				mGetDeviceInfoForView = false;
				mNxcadFtdiComm.DisconnectFromDevice(false);
				mNxcadFtdiComm = null;
			}
		}

		/// <summary>
		/// The module's information as the update server takes it, from what the connect read.
		/// </summary>
		private NxcadDeviceInfoWeb GetNxcadDeviceInfoWeb()
		{
			// Copies what the connect step read from the module into the record shape the update
			// server accepts. It reads mNxcadFtdiComm.NxCadDevice, so it must be called only after
			// a successful connect, as both NXCAD loops do.
			NxcadDeviceInfoWeb device = new NxcadDeviceInfoWeb();

			device.AppVersion = mNxcadFtdiComm.NxCadDevice.AppVersion;
			device.AppVersionString = mNxcadFtdiComm.NxCadDevice.AppVersionString;
			device.CoreVersion = mNxcadFtdiComm.NxCadDevice.CoreVersion;
			device.HardwareId = mNxcadFtdiComm.NxCadDevice.HardwareId;
			device.PartNumber = mNxcadFtdiComm.NxCadDevice.PartNumber;
			device.SerialNumber = mNxcadFtdiComm.NxCadDevice.SerialNumber;
			// SuccessFlag starts true; UpdateNXCADDevice overwrites it with the run's real outcome
			// just before writing the log.
			device.SuccessFlag = true;
			// mMyVersion tells the server which version of this updater is asking.
			device.UpdateApplicationVersion = mMyVersion;

			return device;
		}

		/// <summary>
		/// Updates an NXCAD module: asks the update server what the module needs, writes the core
		/// updater first when there is one (the module runs it and reports back, then the link is
		/// opened again), then the application, and puts the serial number back after a write.
		/// The server's file types: 1 application, 2 core updater.
		/// </summary>
		private void UpdateNXCADDevice()
		{
			// A fresh comm object per run; the finally block disconnects it with true and drops
			// it.
			mNxcadFtdiComm = new NxcadFtdiComm(false);
			mNxcadFtdiComm.DoApplicationEvents += MNxcadFtdiComm_DoApplicationEvents;

			NxcadUpdateSates intUpdateState = NxcadUpdateSates.Start;
			// The main path is Start, ConnectToDevice, GetDeviceUpdateDetailsFromHyperbase, then
			// DetermineUpdateStatus. An optional core branch follows (WriteCoreFileToDevice,
			// WaitForCoreUpdaterToFinish, ReconectAfterCoreUpdate). Then come
			// WriteApplicationFileToDevice, WriteSerialNumberBackToModule, Success, PrepareForExit
			// and Exit. NoUpdates, UpdatesAreDisabled and Error also lead to PrepareForExit.
			int intFileToLoadIndex = 0;
			// boolCoreWritten and boolAppWritten drive the success message and the log;
			// boolSucceeded is set only in NoUpdates and Success and is copied into
			// Device.SuccessFlag at exit.
			bool boolCoreWritten = false;
			bool boolAppWritten = false;
			bool boolSucceeded = false;
			string strSerialNumber = "";
			txtMainStatus.Text = "Getting NXCAD Information..." + Environment.NewLine;
			Application.DoEvents();

			string strTemp = "";

			try
			{
				while (!(intUpdateState == NxcadUpdateSates.Exit))
				{
					Refresh();
					Application.DoEvents();

					switch (intUpdateState)
					{
						case NxcadUpdateSates.Start:

							mErrorMsg = "";
							mErrorCode = 0;
							intUpdateState = NxcadUpdateSates.ConnectToDevice;

							tsPbar.Visible = false;
							tsStatusLabel2.Text = "";
							tsStatusLabel.Text = "";
							lblAlert.Text = "Do Not Disconnect NXCAD module From PC";
							lblAlert.Visible = true;
							tmrFlash.Start();

							MessageBox.Show(this,
							                 "Warning: Do Not Disconnect the NXCAD module from the computer until the update process has completed." + "\n" + "You will be prompted when it is safe to disconnect the module. ", "Do Not Disconnect NXCAD Module From Computer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

							AddStatusMsg("Starting Update Process..." + newLine);
							break;

						case NxcadUpdateSates.ConnectToDevice:

							if (mNxcadFtdiComm.SearchAndConnectToDevice(mSelectedDeviceInfo.FtdiSerialNumber, false, true, true) == FtdiCommunitcationsLib.Enums.ConnectToDeviceReturnCodes.Connected)
							{
								// The serial is captured right after connecting, before any write,
								// so it can be written back after the application write and shown
								// at exit even if later steps fail.
								strSerialNumber = mNxcadFtdiComm.NxCadDevice.SerialNumber;
								intUpdateState = NxcadUpdateSates.GetDeviceUpdateDetailsFromHyperbase;
							}
							else
							{
								MessageBox.Show(this, "Could not connect to the NXCAD module!\r\n" + "Disconnect this module from the USB and try again.", "Error Connecting To NXCAD module", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								AddStatusMsg("Please Disconnect the NXCAD module from the USB" + Environment.NewLine);
								intUpdateState = NxcadUpdateSates.Error;
							}
							break;

						case NxcadUpdateSates.GetDeviceUpdateDetailsFromHyperbase:

							AddStatusMsg("Contacting update server..." + Environment.NewLine);

							mNxcadUpdateDetails = new NxcadUpdateDetails();
							mNxcadUpdateDetails.Device = GetNxcadDeviceInfoWeb();
							txtConnectedSerial.Text = "Connected to Serial Number " + mNxcadUpdateDetails.Device.SerialNumber;

							if (GetNxcadUpdateDetails() == true)
							{
								// Bit 128 of ForcedUpdateValue blocks updates before the status is
								// even looked at; e.g. 129 gives 129 & 128 = 128, so the run goes
								// to UpdatesAreDisabled, while 127 gives 0 and the run continues.
								if ((mNxcadUpdateDetails.UpdateService.ForcedUpdateValue & 128) == 128)
								{
									intUpdateState = NxcadUpdateSates.UpdatesAreDisabled;
								}
								else
								{
									intUpdateState = NxcadUpdateSates.DetermineUpdateStatus;
								}
							}
							else
							{
								// A code is assigned only when none is set, so a more specific
								// code, such as 29702 from GetNxcadUpdateDetails, is kept; every
								// error branch below follows this rule.
								if (mErrorCode == 0)
								{
									mErrorCode = 29706;
								}
								intUpdateState = NxcadUpdateSates.Error;
							}
							break;

						case NxcadUpdateSates.DetermineUpdateStatus:

							AddStatusMsg("Determining Update Status..." + Environment.NewLine);

							// The three outcomes are: device current goes to NoUpdates; update
							// available goes to the core step first when HasCoreFileUpdate is set,
							// otherwise straight to the application; any other status is an error
							// with code 29710.
							if (mNxcadUpdateDetails.UpdateService.NxcadUpdateStatusMessage == UpdateStatusMsgs.CantUpdateDeviceIsCurrent)
							{
								intUpdateState = NxcadUpdateSates.NoUpdates;
							}
							else if (mNxcadUpdateDetails.UpdateService.NxcadUpdateStatusMessage == UpdateStatusMsgs.UpdateIsAvailable)
							{
								if (mNxcadUpdateDetails.UpdateService.HasCoreFileUpdate)
								{
									intUpdateState = NxcadUpdateSates.WriteCoreFileToDevice;
								}
								else
								{
									intUpdateState = NxcadUpdateSates.WriteApplicationFileToDevice;
								}
							}
							else
							{
								if (mErrorCode == 0)
								{
									mErrorCode = 29710;
								}
								intUpdateState = NxcadUpdateSates.Error;
							}
							break;

						case NxcadUpdateSates.WriteCoreFileToDevice:

							AddStatusMsg("Writing core update file to NXCAD..." + Environment.NewLine);
							// -1 means no file of this type is in the server's list, which is an
							// error of its own (29715).
							intFileToLoadIndex = FindNxcadUpdateFile(2);

							if (intFileToLoadIndex == -1)
							{
								AddStatusMsg("Error - couldn't find core file in file list from database ..." + Environment.NewLine);
								if (mErrorCode == 0)
								{
									mErrorCode = 29715;
								}
								intUpdateState = NxcadUpdateSates.Error;
							}
							else if (WriteNxcadApplicationFile(mNxcadUpdateDetails.UpdateServiceFileInfo[intFileToLoadIndex].File, true) == true)
							{
								AddStatusMsg("Updating core, waiting on the NXCAD to finish the update..." + Environment.NewLine);
								// A good write only means the file reached the module; the core
								// counts as written only after the module's reply in the next
								// state.
								intUpdateState = NxcadUpdateSates.WaitForCoreUpdaterToFinish;
							}
							else
							{
								if (mErrorCode == 0)
								{
									mErrorCode = 29713;
								}
								AddStatusMsg("Error - failed writing core update file ..." + Environment.NewLine);
								intUpdateState = NxcadUpdateSates.Error;
							}
							// The progress bar and labels are cleared on every outcome of the core
							// write, before the next state runs.
							tsPbar.Visible = false;
							tsStatusLabel.Text = "";
							tsStatusLabel2.Text = "";
							break;

						case NxcadUpdateSates.WaitForCoreUpdaterToFinish:

							if (GetNxcadCoreUpdaterResult() == true)
							{
								boolCoreWritten = true;
								intUpdateState = NxcadUpdateSates.ReconectAfterCoreUpdate;
							}
							else
							{
								if (mErrorCode == 0)
								{
									mErrorCode = 29713;
								}
								AddStatusMsg("Error - the core update did not complete ..." + Environment.NewLine);
								intUpdateState = NxcadUpdateSates.Error;
							}
							break;

						case NxcadUpdateSates.ReconectAfterCoreUpdate:

							AddStatusMsg("Core update complete, reconnecting to the NXCAD..." + Environment.NewLine);
							// The link is closed, then the UI thread sleeps 2000 ms (the form does
							// not repaint during it) before searching again for the same FTDI
							// serial.
							mNxcadFtdiComm.DisconnectFromDevice(true);
							System.Threading.Thread.Sleep(2000);

							if (mNxcadFtdiComm.SearchAndConnectToDevice(mSelectedDeviceInfo.FtdiSerialNumber, false, true, true) == FtdiCommunitcationsLib.Enums.ConnectToDeviceReturnCodes.Connected)
							{
								// The update details fetched before the core write are reused; the
								// server is not asked again after the reconnect.
								intUpdateState = NxcadUpdateSates.WriteApplicationFileToDevice;
							}
							else
							{
								if (mErrorCode == 0)
								{
									mErrorCode = 29713;
								}
								AddStatusMsg("Error - could not reconnect to the NXCAD after the core update ..." + Environment.NewLine);
								intUpdateState = NxcadUpdateSates.Error;
							}
							break;

						case NxcadUpdateSates.WriteApplicationFileToDevice:

							// With no application update the run goes straight to Success, so a
							// core-only update skips the serial write-back.
							if (mNxcadUpdateDetails.UpdateService.HasApplicationUpdate == true)
							{
								AddStatusMsg("Writing application file to NXCAD..." + Environment.NewLine);
								tsPbar.Visible = false;
								tsStatusLabel.Text = "";
								tsStatusLabel2.Text = "";

								intFileToLoadIndex = FindNxcadUpdateFile(1);

								if (intFileToLoadIndex != -1)
								{
									if (WriteNxcadApplicationFile(mNxcadUpdateDetails.UpdateServiceFileInfo[intFileToLoadIndex].File, false) == true)
									{
										AddStatusMsg("Successfully wrote application file ..." + Environment.NewLine);
										boolAppWritten = true;
										// The serial write-back follows only a successful
										// application write.
										intUpdateState = NxcadUpdateSates.WriteSerialNumberBackToModule;
									}
									else
									{
										if (mErrorCode == 0)
										{
											mErrorCode = 29713;
										}
										AddStatusMsg("Error - failed writing application file ..." + Environment.NewLine);
										intUpdateState = NxcadUpdateSates.Error;
									}
								}
								else
								{
									AddStatusMsg("Error - couldn't find application file in file list from database ..." + Environment.NewLine);
									if (mErrorCode == 0)
									{
										mErrorCode = 29715;
									}
									intUpdateState = NxcadUpdateSates.Error;
								}
								tsPbar.Visible = false;
								tsStatusLabel.Text = "";
								tsStatusLabel2.Text = "";
							}
							else
							{
								intUpdateState = NxcadUpdateSates.Success;
							}
							break;

						case NxcadUpdateSates.WriteSerialNumberBackToModule:

							// Writes the serial captured at connect time back to the module's
							// EEPROM.
							if (mNxcadFtdiComm.WriteSerialNumberToEeprom(strSerialNumber) == true)
							{
								intUpdateState = NxcadUpdateSates.Success;
							}
							else
							{
								if (mErrorCode == 0)
								{
									mErrorCode = 29713;
								}
								AddStatusMsg("Error - failed writing the serial number back to the module ..." + Environment.NewLine);
								intUpdateState = NxcadUpdateSates.Error;
							}
							break;

						case NxcadUpdateSates.NoUpdates:

							strTemp = "There are no updates available for this NXCAD Module";
							strTemp += "\r\n\r\nIt is now safe to disconnect the NXCAD module from the computer.";

							// Up to date is reported to the server as a success and is logged with
							// SuccessFlag true.
							SendNxcadUpdateResult(true, mErrorCode);
							boolSucceeded = true;

							MessageBox.Show(this, strTemp, "NXCAD module is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
							AddStatusMsg("No updates available, NXCAD is up to date" + Environment.NewLine);
							intUpdateState = NxcadUpdateSates.PrepareForExit;
							break;

						case NxcadUpdateSates.Success:

							strTemp = "NXCAD module was successfully updated with the following files." + Environment.NewLine;
							if (boolCoreWritten)
							{
								strTemp += "\tCore File" + Environment.NewLine;
							}
							if (boolAppWritten)
							{
								strTemp += "\tApplication File" + Environment.NewLine;
							}
							strTemp += "\r\nIt is now safe to disconnect the NXCAD module from the computer.";

							SendNxcadUpdateResult(true, mErrorCode);
							boolSucceeded = true;

							AddStatusMsg("Successfully updated NXCAD!" + Environment.NewLine + strTemp);
							MessageBox.Show(this, strTemp, "NXCAD Update Success", MessageBoxButtons.OK, MessageBoxIcon.Information);

							intUpdateState = NxcadUpdateSates.PrepareForExit;
							break;

						case NxcadUpdateSates.UpdatesAreDisabled:

							strTemp = "Updates for this serial number are currently disabled.\r\n.";
							strTemp += "\r\n\r\nIt is now safe to disconnect the NXCAD from the computer.";

							// Disabled updates are reported as not successful and boolSucceeded
							// stays false, so the log records a failure.
							SendNxcadUpdateResult(false, mErrorCode);

							MessageBox.Show(this, strTemp, "NXCAD Update Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
							AddStatusMsg(strTemp + Environment.NewLine);

							intUpdateState = NxcadUpdateSates.PrepareForExit;
							break;

						case NxcadUpdateSates.Error:

							if (mErrorMsg == "")
							{
								WriteError(mErrorCode, null);
							}

							SendNxcadUpdateResult(false, mErrorCode);

							// Every state that sets strTemp goes on to PrepareForExit, never to
							// Error, so here strTemp holds only this disconnect line.
							strTemp += "\r\n\r\nIt is now safe to disconnect the NXCAD module from the computer.";

							MessageBox.Show(this, strTemp, "NXCAD module Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
							// The code is shown in hex, e.g. 29715 becomes "7413".
							AddStatusMsg("Error updating NXCAD module - Error Code: " + mErrorCode.ToString("X") + "!" + Environment.NewLine);
							intUpdateState = NxcadUpdateSates.PrepareForExit;
							break;

						case NxcadUpdateSates.PrepareForExit:

							// The log is written only when the server's reply, with both Device
							// and UpdateService, is present; a failed connect leaves no log entry.
							if (mNxcadUpdateDetails != null && mNxcadUpdateDetails.Device != null && mNxcadUpdateDetails.UpdateService != null)
							{
								mNxcadUpdateDetails.Device.SuccessFlag = boolSucceeded;
								WriteNxcadStatusLog(boolCoreWritten, boolAppWritten);
							}

							AddStatusMsg("Finished" + Environment.NewLine + "It is safe to disconnect the NXCAD module from the PC" + Environment.NewLine);

							// strSerialNumber stays empty when the connect failed, so the label
							// keeps its earlier text.
							if (strSerialNumber != "")
							{
								txtConnectedSerial.Text = "Last Connected to Serial Number " + strSerialNumber;
							}

							intUpdateState = NxcadUpdateSates.Exit;
							break;

						default:
							intUpdateState = NxcadUpdateSates.Exit;
							break;
					}
				}
			}
			catch (Exception ex)
			{
				// An exception in the loop records code 29750 and goes to the finally block, so no
				// result is sent and no log is written.
				mErrorMsg = ex.Message;
				mErrorCode = 29750;
				WriteError(mErrorCode, ex);
			}
			finally
			{
				tsPbar.Visible = false;
				tsStatusLabel2.Text = "";
				tsStatusLabel.Text = "";
				tsPbar.Value = 0;
				tmrFlash.Stop();
				lblAlert.Visible = false;
				mGetDeviceInfoForView = false;
				mNxcadFtdiComm.DisconnectFromDevice(true);
				mNxcadFtdiComm = null;
			}
		}

		/// <summary>
		/// Index of the last file of the given server file type in the update details, -1 if none.
		/// </summary>
		private int FindNxcadUpdateFile(int FileType)
		{
			// The scan does not stop early, so the last match wins; e.g. file types [1, 2, 1]
			// searched for 1 give index 2.
			int intIndex = -1;

			// A null file list gives -1, the same as no match.
			if (mNxcadUpdateDetails.UpdateServiceFileInfo != null)
			{
				for (int i = 0; i < mNxcadUpdateDetails.UpdateServiceFileInfo.Length; i++)
				{
					if (mNxcadUpdateDetails.UpdateServiceFileInfo[i].FileType == FileType)
					{
						intIndex = i;
					}
				}
			}

			return intIndex;
		}

		#endregion

		#region "Tpms Repeater Related Code"

		/// <summary>
		/// Reads a TPMS repeater's information for viewing, over the COM port picked in the form.
		/// It follows the same state path as GetNxcadDeviceInfo, but ParseData builds the record
		/// inline and includes the hardware version and board id. The server is not contacted, and
		/// the finally block disconnects with true and drops mTpmsComm.
		/// </summary>
		private void GetTpmsRepeaterDeviceInfo()
		{
			mTpmsComm = new TpmsRptrComm(mSelectedDeviceInfo.ComportName);
			mTpmsComm.DoApplicationEvents += MTpmsComm_DoApplicationEvents;

			#region "Update States"

			TpmsRptrUpdateSates intUpdateState = TpmsRptrUpdateSates.Start;

			txtMainStatus.Text = "Getting TPMS Repeater Status Info..." + Environment.NewLine;
			Application.DoEvents();

			string strTemp = "";
			#endregion

			try
			{
				while (!(intUpdateState == TpmsRptrUpdateSates.Exit))
				{
					Refresh();
					Application.DoEvents();

					switch (intUpdateState)
					{
						#region Start

						case TpmsRptrUpdateSates.Start:

							mErrorMsg = "";
							mErrorCode = 0;
							intUpdateState = TpmsRptrUpdateSates.ConnectToDevice;

							tsPbar.Visible = false;
							tsStatusLabel2.Text = "";
							tsStatusLabel.Text = "";
							lblAlert.Text = "Do Not Disconnect TPMS Repeater module From PC";
							lblAlert.Visible = true;
							tmrFlash.Start();

							AddStatusMsg("Getting TPMS Repeater's information..." + newLine);

							break;

						#endregion

						#region ConnectToDevice

						case TpmsRptrUpdateSates.ConnectToDevice:


							// The connect result is a plain bool; false goes to Error after
							// telling the user to unplug the module.
							if (mTpmsComm.ConnectToTpmsRptr() == true)
							{
								intUpdateState = TpmsRptrUpdateSates.ParseData;
							}
							else
							{
								MessageBox.Show(this, "Could not connect to the TPMS Repeater module!\r\n" + "Disconnect this module from the USB and try again.", "Error Connecting To TPMS Repeater module", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								AddStatusMsg("Please Disconnect the TPMS Repeater module from the USB" + Environment.NewLine);
								intUpdateState = TpmsRptrUpdateSates.Error;
							}

							break;
						#endregion

						#region ParseData

						case TpmsRptrUpdateSates.ParseData:

							AddStatusMsg("Contacting update server..." + Environment.NewLine);
							mTpmsRepeaterUpdateDetails = new TpmsRepeaterUpdateDetails();
							mTpmsRepeaterUpdateDetails.Device = new TpmsRepeaterDeviceInfoWeb();

							mTpmsRepeaterUpdateDetails.Device.AppVersion = mTpmsComm.ConnectedDeviceInfo.ApplicationVersion;
							mTpmsRepeaterUpdateDetails.Device.AppVersionString = mTpmsComm.ConnectedDeviceInfo.ApplicationVersion.ToString();

							mTpmsRepeaterUpdateDetails.Device.PartNumber = mTpmsComm.ConnectedDeviceInfo.PartNumber;
							mTpmsRepeaterUpdateDetails.Device.SerialNumber = mTpmsComm.ConnectedDeviceInfo.SerialNumberStr;
							// The hardware version is cast to UInt16 to fit the record's
							// HardwareId.
							mTpmsRepeaterUpdateDetails.Device.HardwareId = (UInt16)mTpmsComm.ConnectedDeviceInfo.HardwareVersion;
							mTpmsRepeaterUpdateDetails.Device.PcbName = mTpmsComm.UsbDeviceTypeInfo.BoardId;
							mTpmsRepeaterUpdateDetails.Device.SuccessFlag = true;
							mTpmsRepeaterUpdateDetails.Device.UpdateApplicationVersion = mMyVersion;

							intUpdateState = TpmsRptrUpdateSates.ShowDeviceInfoScreen;

							break;
						#endregion

						#region ShowDeviceInfo

						case TpmsRptrUpdateSates.ShowDeviceInfoScreen:

							frmDeviceInfo mDeviceForm = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.TpmsRepeater);

							mDeviceForm.mTpmsRepeaterDeviceInfo = mTpmsRepeaterUpdateDetails.Device;

							mDeviceForm.ShowDialog(this);

							mDeviceForm = null;

							intUpdateState = TpmsRptrUpdateSates.PrepareForExit;

							break;
						#endregion

						#region Error

						case TpmsRptrUpdateSates.Error:

							// As in the NXCAD loops, WriteError runs without an exception only
							// when no message was recorded yet.
							if (mErrorMsg == "")
							{
								WriteError(mErrorCode, null);
							}

							strTemp += "\r\n\r\nIt is now safe to disconnect the TPMS Repeater module from the computer.";

							MessageBox.Show(this, strTemp, "TPMS Repeater module Read Info Error", MessageBoxButtons.OK, MessageBoxIcon.Information);

							AddStatusMsg("Error Reading Info from TPMS Repeater module - Error Code: " + mErrorCode.ToString("X") + "!" + Environment.NewLine);


							intUpdateState = TpmsRptrUpdateSates.PrepareForExit;


							break;
						#endregion

						#region PrepareForExit

						case TpmsRptrUpdateSates.PrepareForExit:

							AddStatusMsg("Finished" + Environment.NewLine + "It is safe to disconnect the TPMS Repeater module from the PC" + Environment.NewLine);

							// Each reference is checked before use because this state is also
							// reached after a failed connect.
							if (mTpmsComm != null)
							{
								if (mTpmsComm.ConnectedDeviceInfo != null)
								{
									if (mTpmsComm.ConnectedDeviceInfo.SerialNumberStr != "")
									{
										txtConnectedSerial.Text = "Last Connected to Serial Number " + mTpmsComm.ConnectedDeviceInfo.SerialNumberStr;
									}
								}
							}

							intUpdateState = TpmsRptrUpdateSates.Exit;
							break;
						#endregion

						#region Exit

						case TpmsRptrUpdateSates.Exit:

							break;
						#endregion

					}
				}
			}
			catch (Exception ex)
			{
				// Any exception records code 30006 and goes to the finally block.
				mErrorMsg = ex.Message;
				mErrorCode = 30006;
				WriteError(mErrorCode, ex);
			}
			finally
			{
				tsPbar.Visible = false;
				tsStatusLabel2.Text = "";
				tsStatusLabel.Text = "";
				tsPbar.Value = 0;
				tmrFlash.Stop();
				lblAlert.Visible = false;
				mGetDeviceInfoForView = false;
				mTpmsComm.DisconnectFromDevice(true);
				mTpmsComm = null;
			}
		}


		/// <summary>
		/// Updates a TPMS repeater over its COM port. The path is Start, ConnectToDevice,
		/// GetDeviceUpdateDetailsFromPellevel, DetermineUpdateStatus, WriteApplicationFileToDevice,
		/// Success, PrepareForExit, then Exit. NoUpdates, UpdatesAreDisabled and Error also lead to
		/// PrepareForExit. There is only an application image, with no core step and no serial
		/// write-back.
		/// </summary>
		private void UpdateTpmsRepeater()
		{
			mTpmsComm = new TpmsRptrComm(mSelectedDeviceInfo.ComportName);
			mTpmsComm.DoApplicationEvents += MTpmsComm_DoApplicationEvents;

			#region "Update States"
			// intFileToLoadIndex is reset to -1 before the file scan in the write state.
			TpmsRptrUpdateSates intUpdateState = TpmsRptrUpdateSates.Start;
			int intFileToLoadIndex = 0;
			txtMainStatus.Text = "Getting TPMS Repeater Information..." + Environment.NewLine;
			Application.DoEvents();

			string strTemp = "";
			#endregion

			try
			{
				while (!(intUpdateState == TpmsRptrUpdateSates.Exit))
				{
					Refresh();
					Application.DoEvents();

					switch (intUpdateState)
					{
						#region Start

						case TpmsRptrUpdateSates.Start:

							mErrorMsg = "";
							mErrorCode = 0;
							intUpdateState = TpmsRptrUpdateSates.ConnectToDevice;

							tsPbar.Visible = false;
							tsStatusLabel2.Text = "";
							tsStatusLabel.Text = "";
							lblAlert.Text = "Do Not Disconnect TPMS Repeater module From PC";
							lblAlert.Visible = true;
							tmrFlash.Start();

							MessageBox.Show(this,
							                 "Warning: Do Not Disconnect the TPMS Repeater module from the computer until the update process has completed." + "\n" + "You will be prompted when it is safe to disconnect the module. ", "Do Not Disconnect TPMS Repeater Module From Computer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

							AddStatusMsg("Starting Update Process..." + newLine);

							break;
						#endregion

						#region ConnectToDevice

						case TpmsRptrUpdateSates.ConnectToDevice:


							if (mTpmsComm.ConnectToTpmsRptr() == true)
							{
								intUpdateState = TpmsRptrUpdateSates.GetDeviceUpdateDetailsFromPellevel;
							}
							else
							{
								MessageBox.Show(this, "Could not connect to the TPMS Repeater module!\r\n" + "Disconnect this module from the USB and try again.", "Error Connecting To TPMS Repeater module", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
								AddStatusMsg("Please Disconnect the TPMS Repeater module from the USB" + Environment.NewLine);
								intUpdateState = TpmsRptrUpdateSates.Error;
							}

							break;
						#endregion

						#region GetDeviceUpdateDetailsFromPellevel

						case TpmsRptrUpdateSates.GetDeviceUpdateDetailsFromPellevel:

							AddStatusMsg("Contacting update server..." + Environment.NewLine);

							mTpmsRepeaterUpdateDetails = new TpmsRepeaterUpdateDetails();
							mTpmsRepeaterUpdateDetails.Device = new TpmsRepeaterDeviceInfoWeb();

							mTpmsRepeaterUpdateDetails.Device.AppVersion = mTpmsComm.ConnectedDeviceInfo.ApplicationVersion;
							mTpmsRepeaterUpdateDetails.Device.AppVersionString = mTpmsComm.ConnectedDeviceInfo.ApplicationVersion.ToString();

							mTpmsRepeaterUpdateDetails.Device.PartNumber = mTpmsComm.ConnectedDeviceInfo.PartNumber;
							mTpmsRepeaterUpdateDetails.Device.SerialNumber = mTpmsComm.ConnectedDeviceInfo.SerialNumberStr;
							mTpmsRepeaterUpdateDetails.Device.SuccessFlag = true;
							mTpmsRepeaterUpdateDetails.Device.UpdateApplicationVersion = mMyVersion;
							// The record above is what the update server receives, so its fields
							// must be filled before the details are requested.
							txtConnectedSerial.Text = "Connected to Serial Number " + mTpmsRepeaterUpdateDetails.Device.SerialNumber;
							//Get update details
							if (GetTpmsRepeaterUpdateDetails() == true)
							{
								// Bit 128 of ForcedUpdateValue disables updates, as in the NXCAD
								// path; e.g. 130 & 128 = 128.
								if ((mTpmsRepeaterUpdateDetails.UpdateService.ForcedUpdateValue & 128) == 128)
								{
									//Updates Disabled
									intUpdateState = TpmsRptrUpdateSates.UpdatesAreDisabled;
								}
								else
								{
									intUpdateState = TpmsRptrUpdateSates.DetermineUpdateStatus;
								}
							}
							else
							{
								// A code is set only when none is recorded yet, keeping any code
								// the details request already stored.
								if (mErrorCode == 0)
								{
									mErrorCode = 29706;
								}
								intUpdateState = TpmsRptrUpdateSates.Error;
							}

							break;
						#endregion

						#region DetermineUpdateStatus

						case TpmsRptrUpdateSates.DetermineUpdateStatus:

							AddStatusMsg("Determining Update Status..." + Environment.NewLine);

							// An available update with no application file is treated as up to
							// date; any other status is an error with code 29710.
							if (mTpmsRepeaterUpdateDetails.UpdateService.UpdateStatusMessage == UpdateStatusMsgs.CantUpdateDeviceIsCurrent)
							{
								intUpdateState = TpmsRptrUpdateSates.NoUpdates;

							}
							else if (mTpmsRepeaterUpdateDetails.UpdateService.UpdateStatusMessage == UpdateStatusMsgs.UpdateIsAvailable)
							{
								if (mTpmsRepeaterUpdateDetails.UpdateService.HasApplicationUpdate)
								{
									intUpdateState = TpmsRptrUpdateSates.WriteApplicationFileToDevice;
								}
								else
								{
									intUpdateState = TpmsRptrUpdateSates.NoUpdates;
								}
							}
							else
							{
								//Error occured
								if (mErrorCode == 0)
								{
									mErrorCode = 29710;
								}
								intUpdateState = TpmsRptrUpdateSates.Error;
							}
							break;
						#endregion

						#region WriteApplicationFileToDevice

						case TpmsRptrUpdateSates.WriteApplicationFileToDevice:


							if (mTpmsRepeaterUpdateDetails.UpdateService.HasApplicationUpdate == true)
							{
								AddStatusMsg("Writing application file to TPMS Repeater..." + Environment.NewLine);
								tsPbar.Visible = false;
								tsStatusLabel.Text = "";
								tsStatusLabel2.Text = "";

								intFileToLoadIndex = -1;

								// The scan looks for file type 1051 and lets the last match win;
								// -1 afterwards means the list has no such file.
								for (int i = 0; i < mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo.Length; i++)
								{
									if (mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo[i].FileType == 1051)
									{
										intFileToLoadIndex = i;
									}
								}

								//Write Application File
								if (intFileToLoadIndex != -1)
								{
									// WriteTpmsRepeaterApplicationFile's bool result decides
									// between Success and Error (29713 if no code is set yet).
									if (WriteTpmsRepeaterApplicationFile(mTpmsRepeaterUpdateDetails.UpdateServiceFileInfo[intFileToLoadIndex].File) == true)
									{
										AddStatusMsg("Successfully wrote application file ..." + Environment.NewLine);
										intUpdateState = TpmsRptrUpdateSates.Success;
									}
									else
									{
										if (mErrorCode == 0)
										{
											mErrorCode = 29713;
										}
										AddStatusMsg("Error - failed writing application file ..." + Environment.NewLine);
										intUpdateState = TpmsRptrUpdateSates.Error;
									}

								}
								else
								{
									AddStatusMsg("Error - couldn't find application file in file list from database ..." + Environment.NewLine);
									if (mErrorCode == 0)
									{
										mErrorCode = 29715;
									}
									intUpdateState = TpmsRptrUpdateSates.Error;
								}
								// The progress bar and labels are cleared after either outcome of
								// the write.
								tsPbar.Visible = false;
								tsStatusLabel.Text = "";
								tsStatusLabel2.Text = "";
							}
							else
							{
								intUpdateState = TpmsRptrUpdateSates.Success;
							}

							break;
						#endregion

						#region UserCanceled

						case TpmsRptrUpdateSates.UserCanceled:
							tsPbar.Visible = false;
							tsStatusLabel.Text = "";
							tsStatusLabel2.Text = "";

							AddStatusMsg("User canceled!" + Environment.NewLine);

							strTemp = "User canceled the update process.\r\n\r\nIt is now safe to disconnect the TPMS Repeater module from the computer.";
							MessageBox.Show(this, strTemp, "TPMS Repeater Update Canceled", MessageBoxButtons.OK, MessageBoxIcon.Information);


							intUpdateState = TpmsRptrUpdateSates.PrepareForExit;
							break;
						#endregion

						#region NoUpdates

						case TpmsRptrUpdateSates.NoUpdates:

							strTemp = "There are no updates available for this TPMS Repeater Module";
							strTemp += "\r\n\r\nIt is now safe to disconnect the TPMS Repeater module from the computer.";

							// Up to date is reported to the server as a success.
							SendTpmsRepeaterUpdateResult(true, mErrorCode);

							MessageBox.Show(this, strTemp, "TPMS Repeater module is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
							AddStatusMsg("No updates available, TPMS Repeater is up to date" + Environment.NewLine);
							intUpdateState = TpmsRptrUpdateSates.PrepareForExit;
							break;
						#endregion

						#region Success

						case TpmsRptrUpdateSates.Success:

							strTemp = "TPMS Repeater module was successfully updated with the following files." + Environment.NewLine;
							// The message lists the application file only when the server said one
							// was needed.
							if (mTpmsRepeaterUpdateDetails.UpdateService.HasApplicationUpdate)
							{
								strTemp += "\tApplication File" + Environment.NewLine;
							}
							strTemp += "\r\nIt is now safe to disconnect the TPMS Repeater module from the computer.";

							SendTpmsRepeaterUpdateResult(true, mErrorCode);

							AddStatusMsg("Successfully updated TPMS Repeater!" + Environment.NewLine + strTemp);
							MessageBox.Show(this, strTemp, "TPMS Repeater Update Success", MessageBoxButtons.OK, MessageBoxIcon.Information);

							intUpdateState = TpmsRptrUpdateSates.PrepareForExit;
							break;
						#endregion

						#region UpdatesAreDisabled

						case TpmsRptrUpdateSates.UpdatesAreDisabled:

							strTemp = "Updates for this serial number are currently disabled.\r\n.";
							strTemp += "\r\n\r\nIt is now safe to disconnect the TPMS Repeater from the computer.";

							// Disabled updates are reported to the server as not successful.
							SendTpmsRepeaterUpdateResult(false, mErrorCode);

							MessageBox.Show(this, strTemp, "TPMS Repeater Update Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
							AddStatusMsg(strTemp + Environment.NewLine);

							intUpdateState = TpmsRptrUpdateSates.PrepareForExit;
							break;
						#endregion

						#region Error

						case TpmsRptrUpdateSates.Error:

							if (mErrorMsg == "")
							{
								WriteError(mErrorCode, null);
							}

							SendTpmsRepeaterUpdateResult(false, mErrorCode);

							// strTemp is only ever set in states that go to PrepareForExit, so
							// here it holds just this disconnect line.
							strTemp += "\r\n\r\nIt is now safe to disconnect the TPMS Repeater module from the computer.";

							MessageBox.Show(this, strTemp, "TPMS Repeater module Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
							//Addstatus
							AddStatusMsg("Error updating TPMS Repeater module - Error Code: " + mErrorCode.ToString("X") + "!" + Environment.NewLine);
							intUpdateState = TpmsRptrUpdateSates.PrepareForExit;

							break;
						#endregion

						#region PrepareForExit

						case TpmsRptrUpdateSates.PrepareForExit:

							// The log is written only outside view mode, and only when the details
							// and the connected device info both exist; mGetDeviceInfoForView is
							// reset in the finally block.
							if (!mGetDeviceInfoForView)
							{
								if (mTpmsRepeaterUpdateDetails != null)
								{
									if (mTpmsComm != null)
									{
										if (mTpmsComm.ConnectedDeviceInfo != null)
										{
											WriteTpmsRepeaterStatusLog();
										}
									}
								}
							}

							AddStatusMsg("Finished" + Environment.NewLine + "It is safe to disconnect the TPMS Repeater module from the PC" + Environment.NewLine);

							// The serial label is refreshed only for a connected device with a
							// non-empty serial.
							if (mTpmsComm != null)
							{
								if (mTpmsComm.ConnectedDeviceInfo != null)
								{
									if (mTpmsComm.ConnectedDeviceInfo.SerialNumberStr != "")
									{
										txtConnectedSerial.Text = "Last Connected to Serial Number " + mTpmsComm.ConnectedDeviceInfo.SerialNumberStr;
									}
								}
							}


							intUpdateState = TpmsRptrUpdateSates.Exit;
							break;
						#endregion

						#region Exit

						case TpmsRptrUpdateSates.Exit:

							break;
						#endregion

					}
				}
			}
			catch (Exception ex)
			{
				// Any exception records code 29750 and goes to the finally block, with no result
				// sent and no log written.
				mErrorMsg = ex.Message;
				mErrorCode = 29750;
				WriteError(mErrorCode, ex);
			}
			finally
			{
				tsPbar.Visible = false;
				tsStatusLabel2.Text = "";
				tsStatusLabel.Text = "";
				tsPbar.Value = 0;
				tmrFlash.Stop();
				lblAlert.Visible = false;
				mGetDeviceInfoForView = false;
				// Disconnecting with true and nulling mTpmsComm leaves the next run to create its
				// own comm object.
				mTpmsComm.DisconnectFromDevice(true);
				mTpmsComm = null;
			}
		}
		#endregion
	}
}
