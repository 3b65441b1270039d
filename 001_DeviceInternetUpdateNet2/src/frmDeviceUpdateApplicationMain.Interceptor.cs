/*
 * Runs the Interceptor update as a state machine on the UI thread. It connects to the selected
 * device by its FTDI serial number, reads the device's production data, asks the update web
 * service what applies, and lets the user pick a target platform when several are offered. It then
 * writes the application file, the tune file or both, and reports the outcome back to the service.
 * UpdateInterceptorDevice drives the loop: the Get helpers wrap the web calls and the Write
 * helpers wrap the library's blocking file writes, and all of them share
 * mInterceptorUpdateDetails, mErrorCode and mErrorMsg. Device details must be fetched before
 * update status, because the status call sends the object that the details call returned. Library
 * events and packet callbacks pump the message queue so the window keeps responding during long
 * device operations.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Diagnostics;
using System.Configuration;
using System.Xml.Serialization;
using System.Linq;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using System.Web.Services;
using FtdiCommunitcationsLib.DataClasses;
using ReactCommonObjects;
using Microsoft.Win32;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Application to perform the on-line device update process
    /// </summary>
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        /// <summary>
        /// method to do the interceptor update process
        /// </summary>
        private void UpdateInterceptorDevice()
        {
            // pd holds the production data read from the device and is declared outside the loop.
            // The server stage copies its fields into the request, and PrepareForExit shows its
            // serial number afterwards.
            FtdiCommunitcationsLib.DataClasses.ProductionData pd = new FtdiCommunitcationsLib.DataClasses.ProductionData();

            // create 
            mInterceptorFtdiComm = new FtdiCommunitcationsLib.InterceptorFtdiComm();
            // A new communication object is created on each call, and its events are routed to
            // this form's handlers. Those handlers append status text and pump messages while
            // library calls hold the UI thread.
            mInterceptorFtdiComm.DoApplicationEvents += new FtdiCommunitcationsLib.DoApplicationEventsHandler(fc_DoApplicationEvents);
            mInterceptorFtdiComm.GetDeviceConnectionStatus += new FtdiCommunitcationsLib.InterceptorStatusEventHandler(fc_GetDeviceConnectionStatus);
            mInterceptorFtdiComm.ReadProductionDataStatus += new FtdiCommunitcationsLib.InterceptorReadProductionDataEventHandler(fc_ReadProductionDataStatus);

            txtMainStatus.Text = "Getting Interceptor Status Info...\r\n";
            Application.DoEvents();

            // AppState selects the case run on each pass. ConnDevType carries the device type from
            // connection through to the final messages. FileCount is reused as the index of the
            // chosen file in the server's file list, and is -1 when nothing matches.
            InterceptorUpdateSates AppState = InterceptorUpdateSates.Start;
            FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes ConnDevType = FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.Unknown;
            int NumberConnected = 0;
            int FileCount = 0;
            // Each pass runs exactly one case, preceded by Refresh and DoEvents. Because the whole
            // update runs on the UI thread, these calls are what keep the window painting and let
            // handlers and buttons run between steps. The loop ends only when PrepareForExit sets
            // Exit.
            string msg = "";

            // do forever
            while (AppState != InterceptorUpdateSates.Exit)
            {
                // refresh the app
                Refresh();

                // let the app message pump run - very important
                Application.DoEvents();

                // state machine
                switch (AppState)
                {
                    // start
                    case InterceptorUpdateSates.Start:
                        // Both error fields are cleared at the start, so every path into Error
                        // begins from code 0. The first code written by a helper or a case is the
                        // one that gets reported.
                        mErrorMsg = "";
                        mErrorCode = 0;

                        // Start moves straight to CheckDeviceType, which connects using the serial
                        // number already held in mSelectedDeviceInfo.
                        AppState = InterceptorUpdateSates.CheckDeviceType;
                        tsPbar.Visible = false;
                        tsStatusLabel2.Text = "";
                        tsStatusLabel.Text = "";

                        // This modal warning blocks until it is dismissed, so it appears before
                        // any traffic to the device.
                        MessageBox.Show(this, "Warning: Do Not Disconnect the Interceptor from the computer until the update process has completed.\n" + "You will be prompted when it is safe to disconnect the Interceptor. ", "Do Not Disconnect Interceptor From Computer", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                        AddStatusMsg("Starting Update Process..." + newLine);

                        break;
                    // look for connected device
                    case InterceptorUpdateSates.TestForConnectedDevice:
                        AddStatusMsg("Looking for device...\r\n");
                        // kick out under the system control until we find it
                        Application.DoEvents();
                        while ((NumberConnected == 0) && (!CancelUpdate))
                        {
                            NumberConnected = mInterceptorFtdiComm.TestForDevicePresent();
                            Thread.Sleep(10);
                            Application.DoEvents();
                        }

                        // device found test number of connected devices
                        if (!CancelUpdate)
                        {
                            // if only 1 device found continue
                            if (NumberConnected == 1)
                            {
                                AddStatusMsg("Device detected...\r\n");
                                AppState = InterceptorUpdateSates.CheckDeviceType;
                            }
                            else // show not found or too many methos
                            {
                                DialogResult ans;
                                // if too many, say so
                                if (NumberConnected > 1)
                                {
                                    AddStatusMsg("Too Many Devices Detected..\r\n");
                                    ans = MessageBox.Show(this, "Too many devices were detected!\r\n" + "Only one device ca be connected at a time.\r\n" + "Please remove all but one device and press OK", "Too Devices Detected", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                                }
                                else // not sound
                                {
                                    AddStatusMsg("Device Not Detected\r\n");
                                    ans = MessageBox.Show(this, "Device not detected!\r\n" + "Please connect device and press OK", "Device Not Detected", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                                }

                                // see if OK pressed - retry if so
                                if (ans == DialogResult.OK)
                                    AppState = InterceptorUpdateSates.TestForConnectedDevice;
                                else
                                    AppState = InterceptorUpdateSates.Error;
                            }
                        }
                        else
                        {
                            AppState = InterceptorUpdateSates.UserCanceled;
                        }

                        break;
                    // check device type
                    case InterceptorUpdateSates.CheckDeviceType:
                        // The serial number is copied onto the comm object before connecting, and
                        // only a Success return code continues. Neither failure branch in this
                        // case sets mErrorCode, so Error reports whatever the field holds, which
                        // is 0 after Start.
                        mInterceptorFtdiComm.FtdiSerialNumber = mSelectedDeviceInfo.FtdiSerialNumber;
                        FtdiCommunitcationsLib.Enums.ConnectToDeviceReturnCodes ccrc = mInterceptorFtdiComm.ConnectToDeviceBySerialNumber(true, true, false);
                        if (ccrc == FtdiCommunitcationsLib.Enums.ConnectToDeviceReturnCodes.Success)
                        {
                            // The type is stored here because later branches depend on it: MAP and
                            // APP_USB_2 get a direct application write, and APP selects the
                            // wording of the final messages. An Unknown type therefore ends the
                            // run.
                            ConnDevType = mInterceptorFtdiComm.ConnectedDeviceType;
                            if (ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.Unknown)
                            {
                                MessageBox.Show(this, "The device type for the connected device could not be established!\r\n" + "Disconnect this device and try again.", "Error Determining Device type", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                AddStatusMsg("Hardware connected = " + ConnDevType.ToString() + "\r\n");
                                AddStatusMsg("Please Disconnect the Device From the USB\r\n");
                                AppState = InterceptorUpdateSates.Error;
                            }
                            else
                                AppState = InterceptorUpdateSates.ReadDataFromDevice;
                        }
                        else
                        {
                            AddStatusMsg("Error connecting to device...\r\n");
                            AppState = InterceptorUpdateSates.Error;
                        }
                        break;

                    // read data from the device  
                    case InterceptorUpdateSates.ReadDataFromDevice:
                        AddStatusMsg("Reading data from device\r\n\r\n");
                        // reset local variables
                        pd = new FtdiCommunitcationsLib.DataClasses.ProductionData();

                        // read the production data of the connected device
                        pd = mInterceptorFtdiComm.ReadProductionDataBySerialNumber(true);

                        // Only UnitReadOk continues. Any other return code leads to Error with
                        // code 0x409, unless a code was already set.
                        if (pd.ReturnCode == FtdiCommunitcationsLib.Enums.ReadProductionDataReturnCodes.UnitReadOk)
                        {
                            AppState = InterceptorUpdateSates.GetDeviceUpdateDetailsFromHyperbase;
                            AddStatusMsg("Updating Serial Number " + pd.SerialNumberForDisplay + "\r\n");
                        }
                        else
                        {
                            // Every failure branch in this loop follows the same pattern: it keeps
                            // a code a helper already stored and otherwise writes its own. For
                            // example, an exception inside GetInterceptorDeviceDetails leaves
                            // 0x406, while a plain false return leaves 0 and becomes 0x40A.
                            if (mErrorCode == 0)
                                mErrorCode = 0x00000409;
                            AddStatusMsg("Error reading device status information...\r\n");
                            MessageBox.Show(this, "Data could not be read from the device!\r\n" + "Disconnect the device and try again.", "Could not Read From Device", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            AppState = InterceptorUpdateSates.Error;
                        }

                        break;
                    // read data from the web server
                    case InterceptorUpdateSates.GetDeviceUpdateDetailsFromHyperbase:
                        AddStatusMsg("Contacting update server...\r\n");

                        // prepare the structure
                        mInterceptorUpdateDetails = new InterceptorUpdateDetails();
                        // The Device block sent to the server is built entirely from the
                        // production data just read, plus this program's own version in
                        // mMyVersion.
                        mInterceptorUpdateDetails.Device = new InterceptorDeviceDetails();
                        // load with apolication values
                        mInterceptorUpdateDetails.Device.UpdateApplicationVersion = mMyVersion;
                        mInterceptorUpdateDetails.Device.ApplicationVersion = pd.FirmwareVersion;
                        mInterceptorUpdateDetails.Device.BootLoaderVersion = pd.BootloaderVersion;
                        mInterceptorUpdateDetails.Device.ConnectedDeviceStatus = (int)pd.ConnectedDeviceType;
                        // The installed platform id is the part of TuneId before the first dot, so
                        // "12.3" gives "12" and then 12. A TuneId without a dot makes IndexOf
                        // return -1 and Substring throw ArgumentOutOfRangeException; a non-numeric
                        // prefix makes Convert.ToInt32 throw FormatException. Neither exception is
                        // caught in this method.
                        mInterceptorUpdateDetails.Device.InstalledPlatformId = Convert.ToInt32(pd.TuneId.Substring(0, pd.TuneId.IndexOf(".", 0)));
                        mInterceptorUpdateDetails.Device.PartNumber = pd.PartNumber;
                        mInterceptorUpdateDetails.Device.SerialNumber = pd.SerialNumberForDisplay;
                        txtConnectedSerial.Text = "Connected to Serial Number " + pd.SerialNumberForDisplay.ToString();
                        mInterceptorUpdateDetails.Device.TuneIdVersion = pd.TuneId;

                        mInterceptorUpdateDetails.Device.SuccessFlag = true;

                        // get the details from the web service
                        if (GetInterceptorDeviceDetails())
                        {
                            // The order of these tests matters. The values 4 and 5 go straight to
                            // the status request and skip platform choice. Otherwise bit 0x10000
                            // is tested before bit 0x80, so a value of 0x10080 leads to
                            // HardwareModRequired even though the 0x80 bit is set. Any remaining
                            // value goes on to platform selection.
                            if ((mInterceptorUpdateDetails.UpdateService.ForcedUpdateValue == 4) || (mInterceptorUpdateDetails.UpdateService.ForcedUpdateValue == 5))
                            {
                                AppState = InterceptorUpdateSates.GetUpdateStatusFromWebServer;
                            }
                            else if ((mInterceptorUpdateDetails.UpdateService.ForcedUpdateValue & 0x00010000) == 0x00010000)
                            {
                                AppState = InterceptorUpdateSates.HardwareModRequired;
                            }
                            else if ((mInterceptorUpdateDetails.UpdateService.ForcedUpdateValue & 0x0000000080) == 0x00000080)
                            {
                                AppState = InterceptorUpdateSates.UpdatesAreDisabled;
                            }
                            else
                            {
                                AppState = InterceptorUpdateSates.GetUpdatingToPlatform;
                            }
                        }
                        else
                        {
                            // GetInterceptorDeviceDetails returns false without setting a code
                            // when EnableProxy fails or the reply's SuccessFlag is false. Those
                            // cases therefore end with 0x40A.
                            if (mErrorCode == 0)
                                mErrorCode = 0x0000040A;
                            AppState = InterceptorUpdateSates.Error;
                        }

                        break;

                    case InterceptorUpdateSates.GetUpdatingToPlatform:

                        // If the server offers more than one platform, the user chooses in a
                        // dialog. Exactly one is taken automatically, and zero ends with 0x40C.
                        if (mInterceptorUpdateDetails.UpdateService.AvailabePlatforms.Length > 1)
                        {
                            // do dialog
                            if (GetInterceptorUpdatePlatform())
                            {
                                AppState = InterceptorUpdateSates.GetUpdateStatusFromWebServer;
                            }
                            else
                            {
                                if (mErrorCode == 0)
                                    mErrorCode = 0x0000040B;
                                AppState = InterceptorUpdateSates.Error;
                            }
                        }
                        else
                        {
                            if (mInterceptorUpdateDetails.UpdateService.AvailabePlatforms.Length == 1)
                            {
                                // The single platform is stored on Device, so
                                // GetInterceptorUpdateStatus sends it with its request, the same
                                // way a choice made in the dialog would be sent.
                                mInterceptorUpdateDetails.Device.UpdatingToPlatform = mInterceptorUpdateDetails.UpdateService.AvailabePlatforms[0];
                                AppState = InterceptorUpdateSates.GetUpdateStatusFromWebServer;
                            }
                            else
                            {
                                if (mErrorCode == 0)
                                    mErrorCode = 0x0000040C;
                                AppState = InterceptorUpdateSates.Error;
                            }
                        }

                        break;

                    // get the update status from the web service
                    case InterceptorUpdateSates.GetUpdateStatusFromWebServer:

                        AddStatusMsg("Contacting update server, getting update details...\r\n");

                        // This call sends the whole details object, including the chosen platform.
                        // Its reply replaces mInterceptorUpdateDetails and supplies the update
                        // flags and the file list used in the states below.
                        if (GetInterceptorUpdateStatus())
                        {
                            AppState = InterceptorUpdateSates.DetermineUpdateStatus;
                        }
                        else
                        {
                            if (mErrorCode == 0)
                                mErrorCode = 0x0000040D;
                            AppState = InterceptorUpdateSates.Error;
                        }
                        break;

                    // test the returned status
                    case InterceptorUpdateSates.DetermineUpdateStatus:

                        AddStatusMsg("Determining Update Status...\r\n");
                        
                        // Only two status messages continue the update. Any other status ends with
                        // 0x40E.
                        if (mInterceptorUpdateDetails.UpdateService.InterceptorUpdateStatusMessage == UpdateStatusMsgs.CantUpdateDeviceIsCurrent)
                        {
                            AppState = InterceptorUpdateSates.NoUpdates;
                        }
                        else if (mInterceptorUpdateDetails.UpdateService.InterceptorUpdateStatusMessage == UpdateStatusMsgs.UpdateIsAvailable)
                        {
                            // An application update takes precedence, and the tune file is written
                            // after it. A tune-only update goes straight to the tune write. An
                            // UpdateIsAvailable reply with neither flag set is treated as no
                            // updates.
                            if (mInterceptorUpdateDetails.UpdateService.HasApplicationUpdate)
                            {
                                // MAP and APP_USB_2 devices can take the application file as they
                                // are. Any other type, such as APP, must first go through
                                // SetReprogramFlag.
                                if ((ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.MAP) || (ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.APP_USB_2))
                                {
                                    AppState = InterceptorUpdateSates.WriteApplicationFileToDevice;
                                }
                                else
                                {
                                    AppState = InterceptorUpdateSates.SetReprogramFlag;
                                }
                            }
                            else if (mInterceptorUpdateDetails.UpdateService.HasTuneFileUpdate)
                            {
                                AppState = InterceptorUpdateSates.WriteTuneFileToDevice;
                            }
                            else
                            {
                                AppState = InterceptorUpdateSates.NoUpdates;
                            }
                        }
                        else
                        {
                            if (mErrorCode == 0)
                                mErrorCode = 0x0000040E;
                            AppState = InterceptorUpdateSates.Error;
                        }
                        break;

                    // set reprogram flag
                    case InterceptorUpdateSates.SetReprogramFlag:
                        AddStatusMsg("Setting reprogram flag...\r\n");

                        // After the flag is set, the device type is read again. The write goes
                        // ahead only if the device now reports MAP or APP_USB_2; otherwise the run
                        // ends with 0x40F. A failure to set the flag ends with 0x410.
                        if (mInterceptorFtdiComm.SetReprogramFlag())
                        {
                            ConnDevType = mInterceptorFtdiComm.ConnectedDeviceType;
                            if ((ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.MAP) || (ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.APP_USB_2))
                                AppState = InterceptorUpdateSates.WriteApplicationFileToDevice;
                            else
                            {
                                if (mErrorCode == 0)
                                    mErrorCode = 0x0000040F;
                                AppState = InterceptorUpdateSates.Error;
                            }
                        }
                        else
                        {
                            if (mErrorCode == 0)
                                mErrorCode = 0x00000410;
                            AddStatusMsg("Error setting reprogram flag...\r\n");
                            AppState = InterceptorUpdateSates.Error;
                        }
                        break;

                    // write application file
                    case InterceptorUpdateSates.WriteApplicationFileToDevice:
                        AddStatusMsg("Writing application file to device...\r\n");

                        // The progress bar and labels are cleared both before and after the write,
                        // so a failed or finished write never leaves a stale bar behind.
                        tsPbar.Visible = false;
                        tsStatusLabel.Text = "";
                        tsStatusLabel2.Text = "";

                        // The scan keeps the last matching index, not the first. A list of [tune,
                        // APP] gives FileCount 1, and a list with no application entry leaves -1,
                        // which ends with 0x413.
                        FileCount = -1;
                        for (int i = 0; i < mInterceptorUpdateDetails.UpdateServiceFileInfo.Length; i++)
                        {
                            if ((mInterceptorUpdateDetails.UpdateServiceFileInfo[i].FileType == (int)FtdiCommunitcationsLib.Enums.FileType.MAP_APP) || (mInterceptorUpdateDetails.UpdateServiceFileInfo[i].FileType == (int)FtdiCommunitcationsLib.Enums.FileType.APP))
                            {
                                FileCount = i;
                            }
                        }

                        if (FileCount != -1)
                        {
                            // A MAP_APP entry goes to the MAP writer; anything else that matched
                            // (APP) goes to the APP writer. The writers do not clear mErrorCode,
                            // but it is 0 here after the status call, so a plain false return
                            // gives 0x411 or 0x412, while a caught exception keeps 0x404 or 0x403.
                            if (mInterceptorUpdateDetails.UpdateServiceFileInfo[FileCount].FileType == (int)FtdiCommunitcationsLib.Enums.FileType.MAP_APP)
                            {

                                //  download and write the MAP file
                                if (WriteInterceptorMapApplicationFile(mInterceptorUpdateDetails.UpdateServiceFileInfo[FileCount].File))
                                {
                                    // Success always leads to the tune stage. That stage checks
                                    // HasTuneFileUpdate itself, so a single run can write both
                                    // files.
                                    AppState = InterceptorUpdateSates.WriteTuneFileToDevice;
                                }
                                else
                                {
                                    if (mErrorCode == 0)
                                        mErrorCode = 0x00000411;
                                    AddStatusMsg("Error - failed writing application file ...\r\n");
                                    AppState = InterceptorUpdateSates.Error;
                                }
                            }
                            else
                            {
                                // download and write the app file
                                if (WriteInterceptorAppApplicationFile(mInterceptorUpdateDetails.UpdateServiceFileInfo[FileCount].File))
                                {
                                    AppState = InterceptorUpdateSates.WriteTuneFileToDevice;
                                }
                                else
                                {
                                    if (mErrorCode == 0)
                                        mErrorCode = 0x00000412;
                                    AddStatusMsg("Error - failed writing application file ...\r\n");
                                    AppState = InterceptorUpdateSates.Error;
                                }
                            }
                        }
                        else
                        {
                            AddStatusMsg("Error - couldn't find application file in file list from database ...\r\n");
                            if (mErrorCode == 0)
                                mErrorCode = 0x00000413;
                            AppState = InterceptorUpdateSates.Error;
                        }

                        tsPbar.Visible = false;
                        tsStatusLabel.Text = "";
                        tsStatusLabel2.Text = "";

                        break;
                    // write tune file
                    case InterceptorUpdateSates.WriteTuneFileToDevice:
                        // When there is no tune update, the run finishes here; this happens after
                        // an application-only write.
                        if (!mInterceptorUpdateDetails.UpdateService.HasTuneFileUpdate)
                        {
                            AppState = InterceptorUpdateSates.Success;
                        }
                        else
                        {

                            // disconnect from the device and reconnect
                            mInterceptorFtdiComm.DisconnectFromDevice();
                            // The connection is dropped and reopened with the same serial number
                            // before the tune write. ConnDevType is then refreshed, so the success
                            // message describes the device as it reconnected.
                            mInterceptorFtdiComm.ConnectToDeviceBySerialNumber(true, true, false);

                            ConnDevType = mInterceptorFtdiComm.ConnectedDeviceType;

                            AddStatusMsg("Writing tune file to device...\r\n");

                            // This uses the same last-match scan as the application stage, here
                            // over MAP_TUNE and APP_TUNE entries; -1 ends with 0x416.
                            FileCount = -1;
                            for (int i = 0; i < mInterceptorUpdateDetails.UpdateServiceFileInfo.Length; i++)
                            {
                                if ((mInterceptorUpdateDetails.UpdateServiceFileInfo[i].FileType == (int)FtdiCommunitcationsLib.Enums.FileType.MAP_TUNE) || (mInterceptorUpdateDetails.UpdateServiceFileInfo[i].FileType == (int)FtdiCommunitcationsLib.Enums.FileType.APP_TUNE))
                                {
                                    FileCount = i;
                                }
                            }

                            if (FileCount != -1)
                            {
                                // MAP_TUNE goes to the MAP tune writer and anything else to the
                                // APP tune writer. A plain false return gives 0x414 or 0x415. An
                                // exception inside the MAP tune writer keeps its own 0x402.
                                if (mInterceptorUpdateDetails.UpdateServiceFileInfo[FileCount].FileType == (int)FtdiCommunitcationsLib.Enums.FileType.MAP_TUNE)
                                {
                                    if (WriteInterceptorMapTuneFile(mInterceptorUpdateDetails.UpdateServiceFileInfo[FileCount].File))
                                        AppState = InterceptorUpdateSates.Success;
                                    else
                                    {
                                        if (mErrorCode == 0)
                                            mErrorCode = 0x00000414;
                                        AddStatusMsg("Error - failed writing tune file ...\r\n");
                                        AppState = InterceptorUpdateSates.Error;
                                    }
                                }
                                else
                                {
                                    if (WriteInterceptorAppTuneFile(mInterceptorUpdateDetails.UpdateServiceFileInfo[FileCount].File))
                                        AppState = InterceptorUpdateSates.Success;
                                    else
                                    {
                                        if (mErrorCode == 0)
                                            mErrorCode = 0x00000415;
                                        AddStatusMsg("Error - failed writing tune file ...\r\n");
                                        AppState = InterceptorUpdateSates.Error;
                                    }
                                }
                            }
                            else
                            {
                                if (mErrorCode == 0)
                                    mErrorCode = 0x00000416;
                                AddStatusMsg("Error - couldn't find tune file in file list from database ...\r\n");
                                AppState = InterceptorUpdateSates.Error;
                            }

                            tsPbar.Visible = false;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";

                        }

                        break;

                    // user canceled the update
                    case InterceptorUpdateSates.UserCanceled:
                        tsPbar.Visible = false;
                        tsStatusLabel.Text = "";
                        tsStatusLabel2.Text = "";
                        AddStatusMsg("User canceled!\r\n");
                        msg = "User canceled the update process.\r\n\r\nIt is now safe to disconnect the Interceptor from the computer.";
                        MessageBox.Show(this, msg, "Interceptor Update Canceled", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        AppState = InterceptorUpdateSates.PrepareForExit;
                        break;
                    // no updates available
                    case InterceptorUpdateSates.NoUpdates:

                        // The module name depends on the type: APP and APP_USB_2 are called APP,
                        // and every other type, including MAP, is called MAP.
                        msg = "There are no updates available for this ";
                        if ((ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.APP) || (ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.APP_USB_2))
                            msg += "APP module";
                        else
                            msg += "MAP module";
                        msg += "\r\n\r\nIt is now safe to disconnect the Interceptor from the computer.";

                        // A device that is already current is reported to the service as a
                        // success, along with the current error code.
                        SendInterceptorUpdateResult(true, mErrorCode);
                        MessageBox.Show(this, msg, "Interceptor Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        AddStatusMsg("No updates available, device is up to date\r\n");

                        AppState = InterceptorUpdateSates.PrepareForExit;
                        break;

                    // update success
                    case InterceptorUpdateSates.Success:
                        // The success text lists only the files whose update flags the server set,
                        // using the same APP/MAP naming as the no-updates message.
                        if ((ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.APP) || (ConnDevType == FtdiCommunitcationsLib.Enums.ConnectedDeviceTypes.APP_USB_2))
                            msg = "APP module ";
                        else
                            msg = "MAP module ";

                        msg += "was successfully updated with the following files.\r\n";

                        if (mInterceptorUpdateDetails.UpdateService.HasApplicationUpdate)
                            msg += "\tApplication File\r\n";
                        if (mInterceptorUpdateDetails.UpdateService.HasTuneFileUpdate)
                            msg += "\tTune File\r\n";

                        msg += "\r\n\r\nIt is now safe to disconnect the Interceptor from the computer.";

                        SendInterceptorUpdateResult(true, mErrorCode);
                        AddStatusMsg("Successfully updated Interceptor!\r\n" + msg);
                        MessageBox.Show(this, msg, "Interceptor Update Success", MessageBoxButtons.OK, MessageBoxIcon.Information);

                        AppState = InterceptorUpdateSates.PrepareForExit;
                        break;
                    // updates are disabled
                    case InterceptorUpdateSates.UpdatesAreDisabled:

                        // The server's own message is used when HasMessage is true and the text is
                        // non-empty; otherwise a fixed text is shown. This outcome is reported to
                        // the service as a failure.
                        if (mInterceptorUpdateDetails.UpdateService.HasMessage && (mInterceptorUpdateDetails.UpdateService.Message != ""))
                            msg = mInterceptorUpdateDetails.UpdateService.Message;
                        else
                            msg = "Updates for this serial number are currently disabled.\r\nPlease contact tech support at 1-800-555-0100 for information.";
                        msg += "\r\n\r\nIt is now safe to disconnect the Interceptor from the computer.";
                        SendInterceptorUpdateResult(false, mErrorCode);
                        MessageBox.Show(this, msg, "Interceptor Update Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        AddStatusMsg(msg + "\r\n");
                        AppState = InterceptorUpdateSates.PrepareForExit;
                        break;

                    // hardware update required
                    case InterceptorUpdateSates.HardwareModRequired:

                        // This follows the same message choice as the disabled case and is also
                        // reported as a failure.
                        if (mInterceptorUpdateDetails.UpdateService.HasMessage && (mInterceptorUpdateDetails.UpdateService.Message != ""))
                            msg = mInterceptorUpdateDetails.UpdateService.Message;
                        else
                            msg = "A performance related upgrade is required in order to update this device.\r\nPlease contact tech support at 1-800-555-0100for information about returning your product for this free upgrade.";
                        msg += "\r\n\r\nIt is now safe to disconnect the Interceptor from the computer.";
                        SendInterceptorUpdateResult(false, mErrorCode);
                        MessageBox.Show(this, msg, "Interceptor Update Message", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        AddStatusMsg(msg + "\r\n");
                        AppState = InterceptorUpdateSates.PrepareForExit;
                        break;

                    // an error occured
                    case InterceptorUpdateSates.Error:
                        // Helpers that caught an exception have already stored its message in
                        // mErrorMsg and logged it through WriteError. Logging here happens only
                        // when mErrorMsg is empty, which covers failures that ended without an
                        // exception.
                        if (mErrorMsg == "")
                            WriteError(mErrorCode, null);

                        SendInterceptorUpdateResult(false, mErrorCode);
                        // The code is shown in hexadecimal without a prefix, so 0x40A appears as
                        // "40A".
                        msg = "An error, error code " + mErrorCode.ToString("X") + " occurred during the update process.\r\nThe Interceptor was not updated.";
                        msg += "\r\n\r\nIt is now safe to disconnect the Interceptor from the computer.";
                        MessageBox.Show(this, msg, "Interceptor Update Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        AddStatusMsg("Error updating Interceptor - Error Code: " + mErrorCode.ToString("X") + "!\r\n");

                        AppState = InterceptorUpdateSates.PrepareForExit;
                        break;

                    // prepare to exit
                    case InterceptorUpdateSates.PrepareForExit:
                        // The status log is written only when mInterceptorUpdateDetails is not
                        // null.
                        if (mInterceptorUpdateDetails != null)
                            WriteInterceptorStatusLog();

                        tsPbar.Visible = false;
                        tsStatusLabel2.Text = "";
                        tsStatusLabel.Text = "";
                        // Every terminal case leads to this state. Disconnecting and clearing the
                        // serial number means the next call has to connect again from scratch.
                        mInterceptorFtdiComm.DisconnectFromDevice();
                        mInterceptorFtdiComm.FtdiSerialNumber = "";
                        AddStatusMsg("Finished\r\n");
                        txtConnectedSerial.Text = "Last Connected to Serial Number " + pd.SerialNumberForDisplay.ToString();
                        AppState = InterceptorUpdateSates.Exit;
                        break;
                    // ignore any pending events
                    case InterceptorUpdateSates.Exit:

                        break;
                } // end switch
            } // end do

        } 

        /// <summary>
        /// run the interceptor platform choice form
        /// </summary>
        /// <returns></returns>
        private bool GetInterceptorUpdatePlatform()
        {
            // Both error fields are cleared on entry. Any exception, including an out-of-range
            // selection index, is logged and returns false with code 0x407.
            mErrorCode = 0;
            mErrorMsg = "";
            try
            {
                int WantedPlatformEnumValue;

                frmPlatformSelection pds = new frmPlatformSelection(mInterceptorUpdateDetails.UpdateService.PartNumberDescription, mInterceptorUpdateDetails.UpdateService.PartNumber, mInterceptorUpdateDetails.UpdateService.CurrentSwPlatformEnumValue, "");

                // vreate the table
                pds.PlatformsDataTable = new DataTable();
                // The table has a typed Int32 column and a String column. Rows are added in
                // AvailabePlatforms order, so the form's SelectedPlatformIndex points straight
                // back into that array.
                pds.PlatformsDataTable.Columns.Add("PlatformEnumValue", Type.GetType("System.Int32"));
                pds.PlatformsDataTable.Columns.Add("PlatformDescription", Type.GetType("System.String"));

                pds.PlatformsDataTable.Clear();

                // fill in the table
                for (int i = 0; i < mInterceptorUpdateDetails.UpdateService.AvailabePlatforms.Length; i++ )
                {
                    DataRow r = pds.PlatformsDataTable.NewRow();
                    r["PlatformEnumValue"] = mInterceptorUpdateDetails.UpdateService.AvailabePlatforms[i].SwPlatformEnumValue;
                    r["PlatformDescription"] = mInterceptorUpdateDetails.UpdateService.AvailabePlatforms[i].PlatformDescription;
                    pds.PlatformsDataTable.Rows.Add(r);
                }
   
                // ask the user
                pds.ShowDialog(this);

                WantedPlatformEnumValue = pds.SelectedPlatform;

                // Both the index and the platform object are stored on Device, where
                // GetInterceptorUpdateStatus sends them to the server.
                mInterceptorUpdateDetails.Device.UpdatingToPlatformIndex = pds.SelectedPlatformIndex;
                mInterceptorUpdateDetails.Device.UpdatingToPlatform = mInterceptorUpdateDetails.UpdateService.AvailabePlatforms[pds.SelectedPlatformIndex];
                return true;
            }
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 0x00000407;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }

        /// <summary>
        /// get the device details from web server
        /// </summary>
        /// <returns></returns>
        private bool GetInterceptorDeviceDetails()
        {
            try
            {
                bool rVal = false;

                // The codes are cleared on entry. An EnableProxy failure returns false and leaves
                // code 0, so the caller's own code applies.
                mErrorCode = 0;
                mErrorMsg = "";

                if (!EnableProxy())
                    return false;

                // The SOAP header on mUs is replaced before each service call, here and in
                // GetInterceptorUpdateStatus.
                S_Header hv = new S_Header();
                hv.Username = "UPDATE_SERVICE_USERNAME";
                hv.Password = "UPDATE_SERVICE_PASSWORD";
                mUs.S_HeaderValue = hv;

                Application.DoEvents();
                // The reply replaces the whole details object. Later states read both Device and
                // UpdateService from it, so the reply must carry Device back. A null reply throws
                // on SuccessFlag, which is caught as 0x406.
                mInterceptorUpdateDetails = mUs.GetInterceptorDeviceDetails(mInterceptorUpdateDetails.Device);
                // check message structure
                if (mInterceptorUpdateDetails.SuccessFlag == true)
                {
                    rVal = true;
                }
                else
                {
                    rVal = false;
                }
                Application.DoEvents();
                return rVal;
            }
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 0x00000406;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }

        /// <summary>
        /// get the update status from the web server
        /// </summary>
        /// <returns></returns>
        private bool GetInterceptorUpdateStatus()
        {
            try
            {
                bool rVal = false;

                // This works like GetInterceptorDeviceDetails: codes are cleared on entry, a proxy
                // failure returns false with code 0, and any exception gives 0x405.
                mErrorCode = 0;
                mErrorMsg = "";

                if (!EnableProxy())
                    return false;

                S_Header hv = new S_Header();
                hv.Username = "UPDATE_SERVICE_USERNAME";
                hv.Password = "UPDATE_SERVICE_PASSWORD";
                mUs.S_HeaderValue = hv;

                Application.DoEvents();
                // The whole object is sent, including the chosen platform, and the reply replaces
                // it; the update flags and file list come from this reply.
                mInterceptorUpdateDetails = mUs.GetInterceptorUpdateetails(mInterceptorUpdateDetails);
                // check message structure
                if (mInterceptorUpdateDetails.SuccessFlag == true)
                {
                    rVal = true;
                }
                else
                {
                    rVal = false;
                }
                Application.DoEvents();
                return rVal;
            }
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 0x00000405;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }

        /// <summary>
        /// send the update status result to tri-net
        /// </summary>
        /// <param name="Success"></param>
        /// <param name="ErrorCode"></param>
        private void SendInterceptorUpdateResult(bool Success, uint ErrorCode)
        {
            try
            {
                // Any exception is logged with the error code the caller passed and is then
                // swallowed, so a failed report never changes the state machine's path and never
                // shows a dialog.
                mUs.InsertInterceptorUpdateResults(Success, ErrorCode);
            }
            catch (Exception Ex)
            {
                WriteError(ErrorCode, Ex);
            }
        }

        /// <summary>
        /// device reading status event
        /// </summary>
        /// <param name="ea"></param>
        private void fc_ReadProductionDataStatus(FtdiCommunitcationsLib.InterceptorStatusEventArgs ea)
        {
            // Empty status text is ignored. A CRLF is added when missing, so each status message
            // ends on its own line before the queue is pumped.
            if (ea.StatusText != "")
            {
                if (ea.StatusText.EndsWith("\r\n"))
                    AddStatusMsg(ea.StatusText);
                else
                    AddStatusMsg(ea.StatusText + "\r\n");
            }
            
            Application.DoEvents(); 
        }

        /// <summary>
        /// device related status event
        /// </summary>
        /// <param name="ea"></param>
        void fc_GetDeviceConnectionStatus(FtdiCommunitcationsLib.InterceptorStatusEventArgs ea)
        {
            // This handler formats text the same way as the production-data handler, for
            // connection-status events.
            if (ea.StatusText != "")
            {
                if (ea.StatusText.EndsWith("\r\n"))
                    AddStatusMsg(ea.StatusText);
                else
                    AddStatusMsg(ea.StatusText + "\r\n");
            }
            Application.DoEvents();            
        }

        /// <summary>
        /// communications object do event
        /// </summary>
        void fc_DoApplicationEvents()
        {
            // let the system take over for a while
            Application.DoEvents();
        }

        /// <summary>
        /// starts the 100 msec timer with a timeout count
        /// </summary>
        /// <param name="TimerElapseCount"></param>
        private void Start100MiliSecTimer(int TimerElapseCount)
        {
            // The count is stored before the timer is enabled and started.
            m100MiliSecTimerElapseCount = TimerElapseCount;
            tmr100milisec.Enabled = true;
            tmr100milisec.Start();
        }

        /// <summary>
        /// stops the 100 msec timer
        /// </summary>
        private void Stop100MiliSecTimer()
        {
            // The count is reset to 0 and the timer is both disabled and stopped, so a later start
            // begins from the newly given count.
            m100MiliSecTimerElapseCount = 0;
            tmr100milisec.Enabled = false;
            tmr100milisec.Stop();
        }

        /// <summary>
        /// event notification that a block of an application file has been written
        /// </summary>
        /// <param name="ea"></param>
        /// <returns></returns>
        private bool mInterceptorFtdiComm_FilePacketWritten(FtdiCommunitcationsLib.FilePacketWrittenEventArgs ea)
        {
            // The value has to lie between the Minimum and Maximum set by the write helper, or
            // ToolStripProgressBar throws ArgumentOutOfRangeException. The return value,
            // mCancelButtonPressed, is handed back to the library after each packet.
            tsPbar.Value = ea.TotalBytesWritten;
            tsStatusLabel.Text = "Writing " + ea.TotalBytesWritten.ToString("F1") + " of " + ea.TotalBytesToWrite.ToString("F1") + " bytes";
            Application.DoEvents();

            return mCancelButtonPressed;

        }

        /// <summary>
        /// writes the Interceptor application file to the MAP
        /// </summary> 
        /// <param name="FileIn"></param>
        /// <returns></returns>
        private bool WriteInterceptorMapApplicationFile(byte[] FileIn)
        {
            try
            {

                bool rVal = false;

                tsPbar.Value = 0;
                tsPbar.Minimum = 0;
                // The bar's range is the file length minus 5376, so a 70,912-byte file gives a
                // maximum of 65,536. A file shorter than 5376 bytes makes the maximum negative,
                // which the progress bar rejects with an exception caught here as 0x404.
                tsPbar.Maximum = FileIn.Length - 5376;
                tsPbar.Visible = true;
                tsStatusLabel.Text = "Writing Application File...";

                // Subscribing before the blocking write means each written packet updates the bar
                // through mInterceptorFtdiComm_FilePacketWritten.
                mInterceptorFtdiComm.FilePacketWritten += new FtdiCommunitcationsLib.FilePacketWrittenEvenHandler(mInterceptorFtdiComm_FilePacketWritten);

                // FileIn is passed by reference to the library's MAP application write, whose bool
                // result is returned unchanged.
                rVal = mInterceptorFtdiComm.WriteApplicationFileToMapDevice(ref FileIn);
                return rVal;
            }
                
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 0x00000404;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }

        /// <summary>
        /// write an Interceptor APP device application file to the device
        /// </summary>
        /// <param name="FileIn"></param>
        /// <returns></returns>
        private bool WriteInterceptorAppApplicationFile(byte[] FileIn)
        {
            try
            {

                bool rVal = false;

                tsPbar.Value = 0;
                tsPbar.Minimum = 0;
                // This uses the same range as the MAP writer, file length minus 5376. A shorter
                // file, or any other exception, is caught as 0x403.
                tsPbar.Maximum = FileIn.Length - 5376;
                tsPbar.Visible = true;
                tsStatusLabel.Text = "Writing Application File...";

                mInterceptorFtdiComm.FilePacketWritten += new FtdiCommunitcationsLib.FilePacketWrittenEvenHandler(mInterceptorFtdiComm_FilePacketWritten);

                // The same subscription and ref call as the MAP writer are used, here with the
                // APP-device write.
                rVal = mInterceptorFtdiComm.WriteApplicationFileToAppDevice(ref FileIn);
                return rVal;
            }

            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 0x00000403;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }

        /// <summary>
        /// writes the Interceptor MAP tune file to the device
        /// </summary>
        /// <param name="FileIn"></param>
        /// <returns></returns>
        private bool WriteInterceptorMapTuneFile(byte[] FileIn)
        {
            try
            {
                bool rVal = false;

                tsPbar.Value = 0;
                tsPbar.Minimum = 0;
                // Tune files use the full file length as the bar's maximum. Any exception,
                // including a null FileIn, is caught as 0x402.
                tsPbar.Maximum = FileIn.Length;
                tsPbar.Visible = true;
                tsStatusLabel.Text = "Writing Tune File...";

                mInterceptorFtdiComm.FilePacketWritten += new FtdiCommunitcationsLib.FilePacketWrittenEvenHandler(mInterceptorFtdiComm_FilePacketWritten);

                rVal = mInterceptorFtdiComm.WriteTuneFileToMapDevice(ref FileIn);
                return rVal;

            }
            catch (Exception Ex)
            {
                mErrorMsg = Ex.Message;
                mErrorCode = 0x00000402;
                WriteError(mErrorCode, Ex);
                return false;
            }
        }
    }
}
