/*
 * Runs one complete tuner update session as a state machine on the form's UI thread.
 * UpdateProcessLoop first resets the session fields. It then loops, pumping Windows messages and
 * running one case of mUpdateLoopStatus per pass; each case either sets the next state itself or
 * calls a form helper that sets it. The flow reads the tuner, asks the update server what to do,
 * then applies core, executable, file, load-use, loader tune, flag, re-initialize and
 * configuration work in a fixed order, restarting and reconnecting to the tuner between groups.
 * Every path, whether success, failure or cancel, ends in UpdateProcessComplete, which reports the
 * outcome, closes the device and clears the per-session flags.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ReactCommonObjects;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using System.IO;
using HT_DB_TD;
using System.Data.SqlClient;



namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : System.Windows.Forms.Form
    {
        #region Update Process Loop

        /// <summary>
        /// Drives the whole update session as a state machine on mUpdateLoopStatus. Each pass
        /// handles exactly one state. Some states pick the next state themselves, while others call
        /// a helper (ScanForDevice, TestInternetConnection, GetPlatformInformation,
        /// SendDeviceInfoToUpdateServer, ProcessUpdateInformation and others) that is expected to
        /// set it. The loop only ends in UpdateProcessComplete, which clears keepRunning, so
        /// every path must finally reach that state.
        /// </summary>
        void UpdateProcessLoop()
        {

            // Holds the "Return Code" text for whichever error state runs. It is rebuilt in each
            // error state, so a stale value only survives into states that append it without
            // rebuilding it.
            String errorMsg = "";

            // Shared by every email prompt state: the calibration-not-found, preload-not-found and
            // configuration-not-supported cases. Each prompt creates a new frmEmailEntry, shows it
            // modally and reads EmailAddress only after ShowDialog returns, so no dialog instance
            // is carried from one prompt to the next.
            frmEmailEntry emailDlg;
            // The loop's run flag. It stays true until UpdateProcessComplete sets it false.
            bool keepRunning = true;
            // These locals carry decisions made in ProcessUpdateInformation forward to later
            // states. Because they live only for this call, a new call to this method starts them
            // all at false or zero.
            bool updateCalReaderMode = false;
            // Starts false and becomes true only in PingUpdateServerSuccess; PingUpdateServerError
            // sets it false again. At completion it is one of the two conditions for
            // SendErrorToWebServer, so a session that failed before reaching the server never
            // tries to report the failure to it.
            bool updatesAvail = false;
            // Set only for a loader-delivery device whose server reply has AllowBtsForLoader of 0
            // or more. It keeps the flow going in NoUpdateDeviceIsCurrent, forces the restart in
            // CheckForNeededRestart and RestartDeviceAfterPreloadUpdate, and enables the write in
            // SetAllowBtsFlag.
            bool updateAllowBackToStock = false;
            // Set by the three calibration-not-found states. At completion it selects the
            // unsupported-calibration dialog, but only when mFlashRead and
            // noUpdateDeviceIsProgrammed are both false, because those two branches are tested
            // before it.
            bool noUpdateCalNotFound = false;
            // Set in ProcessUpdateInformation when a full-read value is sent or the cal-reader
            // mode is 0. It keeps NoUpdateDeviceIsCurrent from ending the session, forces
            // restarts, gates the SetFullReadMode step and the restart before it.
            bool updateFullReadMode = false;
            // Several no-update states set this flag: a programmed unit, an invalid serial number,
            // a unit that is not registered, and an empty platform list. In every case it means
            // deviceStatusDesc holds a reason that the completion state shows in the cannot-update
            // dialog instead of the success summary.
            bool noUpdateDeviceIsProgrammed = false;
            // Reason text shown at completion when noUpdateDeviceIsProgrammed is true. The
            // calibration and preload not-found branches of the completion state replace it with
            // their own fixed text before showing it.
            string deviceStatusDesc = "";
            // True when the server sent a LoaderCalNameEncryptionMode of 0 or more. It forces the
            // restarts after file and tune updates and gates the SetCalNameEncryptionMode write.
            bool updateCalNameEncryptionMode = false;
            // Set only by CantUpdatePreloadNotFound. Completion checks it after the flash-read,
            // cannot-update and calibration flags, and then shows the unsupported stock
            // calibration sequence message.
            bool noUpdatePreloadNotFound = false;
            // The value actually passed to SetLoaderCalReaderMode. SetFullReadMode reads it as
            // well, forcing full read off when the cal-reader mode was written as false in this
            // session.
            bool calModeBool = false;
            // The value passed to SetAllowBackToStock. It is changed only for server values 1 and
            // 0, so any other value of 0 or more still triggers the write with the starting false.
            bool allowBtsBool = false;
            // The value passed to SetCalNameEncryptMode. Like the other loader settings, it
            // changes only for a server value of exactly 1 or 0.
            bool calNameEncryptionMode = false;
            // The value passed to SetFullReadMode. It becomes true only when LoaderFullReadMode is
            // 1 and the cal-reader mode was not just written as off.
            bool fullReadMode = false;
            // loadCountFromDevice, netChange and expectedCount are set during load validation. The
            // completion summary reads them again, so they must outlive the states that fill them.
            int loadCountFromDevice = 0;
            // Running result of replaying the server's load operations in ValidateLoads. It starts
            // at 0, and nothing resets it before the replay, so an add or subtract that comes
            // before any overwrite starts from 0. The completion summary reports it as the number
            // of counts changed.
            int netChange = 0;
            // Load count the device should report after the update, computed in ValidateLoads as
            // the saved pre-update count plus netChange. LoadValidationError puts it in the logged
            // exception text next to the actual count.
            int expectedCount = 0;
            // PCM flag byte read from the tuner before tune files are sent. It stays 0 when no PCM
            // tunes are updated, or when a HW2129 unit fails the read.
            byte currentPcmFlags = 0;
            // TCM counterpart of currentPcmFlags, filled in ReadTcmFlagsFromDevice and used by the
            // clear, flush and restore steps.
            byte currentTcmFlags = 0;
            // Byte written back to the tuner after tune files are sent: the flags read earlier
            // with the updated tune bits set again. The flush, restore and post-re-initialize
            // steps each recompute it the same way.
            byte newPcmFlags = 0;
            // TCM counterpart of newPcmFlags, written by the 2368 flush and the flag restore step.
            byte newTcmFlags = 0;

            // Clears the session results before the loop starts. The completion messages read
            // these fields to decide what succeeded, so values left over from an earlier session
            // would be reported as this session's results.
            DebugMsg = "";
            // mFlashRead is set only in ReadExternalFlash. Completion uses it to choose the
            // flash-read wording for both success and failure, so it must start false for a normal
            // update.
            mFlashRead = false;
            mHasFlashToUpdate = false;
            mUpgrade = false;
            mHasTuneFileToUpdate = false;
            mHasPreloadToUpdate = false;
            mCustPaidUpgrade = false;
            mReintSuccess = false;
            // mFlushTime is a wait length read only by the 2368 flush and device-close steps. It
            // starts at 0 here, so those steps do not wait unless code outside this method sets it
            // during this session.
            mFlushTime = 0;

            // Recomputed in ProcessUpdateInformation from the server's counts. A value of 0 there
            // means no firmware, preload, DLC or core update is counted.
            mTotalUpdateCount = 0;
            // The sent-updates counter starts at 1, not 0.
            mUpdatesSent = 1;
            // The error file text starts as the word None rather than an empty string.
            mErrorFileContents = "None";

            // Runs until UpdateProcessComplete sets keepRunning false. If the state is Idle when
            // this method is entered, the loop keeps spinning through DoEvents until other code
            // moves it to another state.
            while (keepRunning)
            {
                // Pumps the Windows message queue on every pass. This keeps the form responsive
                // and lets the cancel control set CancelUpdate while the loop runs on the UI
                // thread.
                Application.DoEvents();

                // A case that leaves mUpdateLoopStatus unchanged, and calls no helper that changes
                // it, runs again on the next pass. Helpers such as ScanForDevice,
                // TestInternetConnection and SendDeviceInfoToUpdateServer must therefore always
                // set a new state, or the loop keeps calling them.
                switch (mUpdateLoopStatus)
                {
                    // Idle does nothing, so while in this state the loop only pumps messages.
                    case UpdateLoopStates.Idle:
                        {
                            break;
                        }

                    // Builds the session objects, chooses the opening message and moves to
                    // scanning. It runs on the first pass of a session and again when the
                    // automatic file repair sends the flow back here.
                    case UpdateLoopStates.Start:
                        {
                            // A fresh communication object is created for each session, including
                            // the restart after a file repair that returns here from
                            // GetDeviceInformation.
                            mPP4FtdiComm = new FTD2DeviceComm(this);

                            // mDeviceDetailsOut collects what is read from the tuner and is what
                            // gets sent to the server. mDeviceDetailsIn holds the server's answer,
                            // and most later states read their decisions from it.
                            mDeviceDetailsOut = new TunerUpdate1.DeviceDetails();
                            mDeviceDetailsIn = new TunerUpdate1.DeviceDetails();
                            mDeviceIdentificationInfoData = new DeviceIdentificationInfoData();
                            // Empty arrays are used instead of null, so code that walks the memory
                            // map or the calibration list before the device has been read sees
                            // zero entries rather than failing.
                            mDeviceIdentificationInfoData.MemoryMap = new DeviceMemoryMap[0];
                            mDeviceStatusInfoData = new DeviceStatusInfoData();
                            mDeviceStatusInfoData.CalibrationInfo = new DeviceCalibrationInfo[0];
                            // These per-session choices are cleared here rather than at the top of
                            // the method, so they are cleared again when the repair path comes
                            // back through Start.
                            mEmailAddress = "";
                            mUpdatingBootloader = false;
                            mEmailWhenSupported = false;
                            // Download details start as null. VerifyFileChecksum reads
                            // mDownLoadFileDetals.Length, so it depends on the tune-file download
                            // step having filled this field before the checksum state runs.
                            mDownLoadFileDetals = null;
                            mTempDownLoadFileDetals = null;
                            mProgrammerIsUpToDate = false;
                            mHasExeToUpdate = false;
                            mHasPicDlcToUpdate = false;
                            mHasKamDbToUpdate = false;
                            mHasPclImageFileToUpdate = false;
                            mHasTuneFileToUpdate = false;
                            mHasPreloadToUpdate = false;
                            mHasFlashToUpdate = false;
                            mIsRegistered = false;
                            mRepairedPartNumber = false;
                            mPartNumberMissing = false;
                            

                            // Errors are cleared before the first device step, so the return code
                            // shown by any later error state comes from this session.
                            ClearErrorObjects();
                            mRegistrationURL = "";
                            // Only this local and deviceStatusDesc are reset in Start. The other
                            // decision locals are not, but when the repair path restarts here none
                            // of them has been set yet, because they are only set after the device
                            // has been read.
                            noUpdateDeviceIsProgrammed = false;

                            // The connected serial text is cleared so the previous tuner's number
                            // is not shown while scanning.
                            txtConnectedSerial.Text = "";
                            deviceStatusDesc = "";

                            // There are three openings. The view-info and support-URL modes only
                            // read the device and show no warning. A normal run warns the user not
                            // to disconnect. A run that came back after the automatic file repair
                            // (mTriedReint) skips the warning dialog, because the user has already
                            // seen it.
                            if (mGetDeviceInfoForView || mGetOnlineSupportUrl)
                            {
                                // Read-only modes log a short line and skip the warning dialog,
                                // because nothing will be written to the tuner.
                                AddStatusMsg("Getting Tuner information." + newLine);
                            }
                            else if (!mTriedReint)
                            {
                                // The warning is modal, so the loop does not advance to scanning
                                // until the user dismisses it.
                                MessageBox.Show(this,
                                "Warning: Do Not Disconnect the Tuner from the computer until the update process has completed.\n" +
                                "You will be prompted when it is safe to disconnect the Tuner\n\n" +
                                "During the update process, the Tuner may be restarted several times by the update software.\n" +
                                "Therefore, please ignore all messages, including error messages, displayed on the Tuner’s display\r\nduring the update process. ",
                                "Do Not Disconnect Tuner From Computer",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);

                             
                                // Normal run: the log repeats the dialog's advice to ignore
                                // messages on the tuner's display while it restarts.
                                AddStatusMsg("Starting Update Process..." + newLine +
                                "During the update process, the Tuner may be restarted several times by the update software.\r\nTherefore, please ignore all messages, including error messages, displayed on the Tuner’s display during the update process." + newLine);
                            }
                            else
                            {
                                // Repair restart: the same advice is logged with a different first
                                // line, so the log shows that this is the second connection
                                // attempt.
                                AddStatusMsg("Starting Update Process after file repair..." + newLine +
                                "During the update process, the Tuner may be restarted several times by the update software.\r\nTherefore, please ignore all messages, including error messages, displayed on the Tuner’s display during the update process." + newLine);
                            }

                            // The alert label is set before scanning so it stays visible through
                            // every device operation of the session.
                            lblAlert.Text = "Do Not Disconnect Device From PC";
                            lblAlert.Visible = true;
                            tmrFlash.Start();

                            // The flashing alert starts before scanning and is only stopped in
                            // UpdateProcessComplete, or in the view-info branch.
                            mUpdateLoopStatus = UpdateLoopStates.ScanForConnectedDevice;              
                            break;
                        }

                    // The application-update check comes before any scan, so a blocked session
                    // never opens the device.
                    case UpdateLoopStates.ScanForConnectedDevice:
                        {
                            // A required PC application update blocks every device operation, so
                            // the loop goes straight to completion without touching the tuner.
                            if (mMustUpdateAppication)
                            {
                                // Shown as an information dialog. The session then ends through
                                // UpdateProcessComplete without scanning.
                                MessageBox.Show(this,
                                "Tuner updates cannot be performed until the PC application is updated.",
                                "Tuner Internet Application Update Required",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);

                                // The main status box keeps this reason after the dialog closes.
                                txtMainStatus.Text = "Tuner updates cannot be performed until the PC application is updated.";
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            else
                            {
                                // ScanForDevice sets the next state, DeviceFound or
                                // DeviceNotFound. In view-info mode the argument is false.
                                ScanForDevice(!mGetDeviceInfoForView);

                            }
                            break;
                        }

                    // Reached only when ScanForDevice finds a tuner. Its only job is the cancel
                    // check before reading the device.
                    case UpdateLoopStates.DeviceFound:
                        {
                            // Each "success" state checks for cancel before moving on.
                            // ReallyCancelUpdate asks the user to confirm. If the user declines,
                            // the flow simply continues.
                            Application.DoEvents();  //the PCAN is very slow

                            if (CancelUpdate)
                            {
                                if (ReallyCancelUpdate())
                                {
                                    // The cancel state removes any staged server files, marks the
                                    // session canceled and then completes.
                                    mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                                    break;
                                }
                            }

                            // No cancel, or the user declined to cancel: the device is read next.
                            mUpdateLoopStatus = UpdateLoopStates.GetDeviceInformation;
                            break;
                        }

                    // Reached when ScanForDevice reports no tuner.
                    case UpdateLoopStates.DeviceNotFound:
                        {
                            // In support-URL mode a missing device is not reported to the user.
                            // The session just ends.
                            if (!mGetOnlineSupportUrl)
                            {

                                // Error codes are shown as four hex digits. For example, 0x228
                                // appears as "Return Code: 0228".
                                if (mErrorCode != 0)
                                {
                                    errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                                }
                                else
                                {
                                    errorMsg = "";
                                }

                                // The log entry carries the return code, while the dialog that
                                // follows gives only general advice about the USB connection.
                                AddStatusMsg("Could not connect to Tuner..." + newLine + errorMsg);

                                MessageBox.Show(this,
                                "A Tuner was not detected on an USB port.\n" +
                                "Make sure the Tuner is connected to the computer through a working USB port and try again.",
                                "Tuner Not Found",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            }

                            // Both modes end the session here; no further scan is tried.
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // GetDeviceInformation reads the tuner's details. Here its bool result, not a
                    // helper-set state, picks the next state.
                    case UpdateLoopStates.GetDeviceInformation:
                        {
                            // On success the repair attempt counts as finished. If this connection
                            // followed a repair, mRepairedFiles stays set for the rest of the
                            // session, so the server is told about the repair in
                            // SendDeviceInfoToUpdateServer.
                            if (GetDeviceInformation())
                            {
                                // The serial number shown comes from mDeviceDetailsOut, which
                                // GetDeviceInformation has just filled.
                                txtConnectedSerial.Text = "Connected to Serial Number " + mDeviceDetailsOut.DeviceSerialNumber.ToString();
                                mUpdateLoopStatus = UpdateLoopStates.GetDeviceInformationSuccess;
                                if (mTriedReint)
                                {
                                    mRepairedFiles = true;
                                }
                                // Clearing mTriedReint here means a later 0x228 failure in a new
                                // session can again trigger one repair attempt.
                                mTriedReint = false;
                            }
                            else
                            {
                                // Error 0x228 triggers a single automatic file repair. The repair
                                // runs only when mTriedReint is false, and a successful read
                                // clears that flag. A second 0x228 right after a repair therefore
                                // goes to the error state instead of looping forever.
                                if ((mErrorCode == 0x228) && !mTriedReint)
                                {
                                    // Each repair step logs a line first, so the log shows how far
                                    // the repair got if a step stalls.
                                    AddStatusMsg("Attempting to repair files..." + newLine);
                                    AddStatusMsg("Reconnecting to device..." + newLine);
                                    // The result of this first rescan is not checked; the repair
                                    // steps run regardless.
                                    ReScanForDevice(false);
                                    // This core version is set on the incoming details before
                                    // ReInitializeDevice runs, because the real version could not
                                    // be read from the device in this failure case.
                                    mDeviceDetailsIn.CoreVersionUint = 0x221;
                                    AddStatusMsg("Repairing files..." + newLine);
                                    // ReInitializeDevice's result is ignored here. Whether the
                                    // repair worked is only seen when the session restarts and
                                    // GetDeviceInformation runs again.
                                    ReInitializeDevice();

                                    AddStatusMsg("Flushing data..." + newLine);
                                    Application.DoEvents();

                                    // The order matters here. Close with a 3000 ms wait so the
                                    // repair data is flushed, rescan, set the hardware lines, then
                                    // wait 8 s for the tuner to initialize before the whole
                                    // session restarts from Start.
                                    mPP4FtdiComm.CloseDevice(3000);
                                    AddStatusMsg("Reconnecting to device..." + newLine);
                                    Application.DoEvents();
                                    // This rescan follows the 3000 ms close, so it reconnects to
                                    // the tuner after its data has been flushed.
                                    ReScanForDevice(false);
                                    Application.DoEvents();
                                    mPP4FtdiComm.SetHardwareLines();
                                    // WaitTimer is given the 8000 ms wait and a status text to
                                    // show while waiting.
                                    WaitTimer(8000, "Initializing data");
                                    Application.DoEvents();
                                    // Going back to Start rebuilds every session object.
                                    // mTriedReint is set just after this line so the Start state
                                    // chooses the "after file repair" message.
                                    mUpdateLoopStatus = UpdateLoopStates.Start;
                                    // mTriedReint is set just after the state change, but both
                                    // happen before the break, so the Start state always sees it
                                    // as true.
                                    mTriedReint = true;
                                    Application.DoEvents();
                                    // The port is closed here so the Start state can create a new
                                    // connection object and scan again from scratch.
                                    mPP4FtdiComm.ClosePort(100);
                                    Application.DoEvents();
                                    AddStatusMsg("Reconnecting to device after repair..." + newLine);
                                }
                                else
                                {
                                    // Any other failure, or a second 0x228 after one repair, is
                                    // reported and the session ends.
                                    mUpdateLoopStatus = UpdateLoopStates.GetDeviceInformationError;
                                }
                            }
                            break;
                        }

                    case UpdateLoopStates.GetDeviceInformationError:
                        {
                            // Progress and status bar text left from the failed read are cleared
                            // before reporting.
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";

                            // Support-URL mode ends silently here, as it does for a missing
                            // device.
                            if (!mGetOnlineSupportUrl)
                            {
                                if (mErrorCode != 0)
                                {
                                    errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                                }
                                else
                                {
                                    errorMsg = "";
                                }

                                AddStatusMsg("An error occurred getting the necessary information from the Tuner." + newLine + errorMsg);
                            }

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // After the cancel check, the flow splits by mode: view info, support URL, or
                    // a normal update that goes on to the server.
                    case UpdateLoopStates.GetDeviceInformationSuccess:
                        {
                            Application.DoEvents();  //the PCAN is very slow

                            if (CancelUpdate)
                            {
                                if (ReallyCancelUpdate())
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                                    break;
                                }
                            }

                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            // View-info mode shows the device dialog and ends. No server contact
                            // is made in this mode.
                            if (mGetDeviceInfoForView)
                            {
                                // The alert is stopped first so it does not keep flashing behind
                                // the modal info dialog.
                                tmrFlash.Stop();
                                lblAlert.Visible = false;
                                Application.DoEvents();  //otherwise the dhow info dialog box won't come up
                                // The dialog receives references to the session's device details
                                // and status data, read during GetDeviceInformation.
                                frmDeviceInfo dlgDeviceInfo = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.PP4);
                                dlgDeviceInfo.mDeviceDetails = mDeviceDetailsOut;
                                dlgDeviceInfo.mInstalledLoaderFiles = mInstalledLoaderFiles;
                                dlgDeviceInfo.mDeviceStatusInfoData = mDeviceStatusInfoData;
                                // Modal: the session ends only after the user closes the info
                                // dialog.
                                dlgDeviceInfo.ShowDialog(this);
                                txtMainStatus.Text = "";
                                tsStatusLabel2.Text = "";
                                // The log prompts for the next action, because view-info mode
                                // changed nothing on the device.
                                AddStatusMsg("Press the Update or Configure Device button to start the update process or to configure the device." + newLine);
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            else if (mGetOnlineSupportUrl)
                            {
                                // Support-URL mode only needed the device read; it ends here
                                // without any server contact in this method.
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                                txtMainStatus.Text = "";
                                tsStatusLabel2.Text = "";
                            }
                            else
                            {
                                if (mRepairedFiles)
                                {
                                    // This marks the server report for a repaired unit.
                                    // SendDeviceInfoToUpdateServer later overwrites it with a more
                                    // specific tag.
                                    mDeviceDetailsOut.UpdatingToVIN = "Repaired Files";
                                }
                                // Normal update: the server connection is tested next.
                                mUpdateLoopStatus = UpdateLoopStates.PingUpdateServer;
                            }

                            break;
                        }

                    case UpdateLoopStates.PingUpdateServer:
                        {
                            // The proxy must be configured before the connection test.
                            // TestInternetConnection sets either PingUpdateServerSuccess or
                            // PingUpdateServerError.
                            EnableProxy();
                            TestInternetConnection();
                            break;
                        }

                    // Reached when TestInternetConnection fails. The user may retry as often as
                    // they like; each retry runs the proxy setup and test again.
                    case UpdateLoopStates.PingUpdateServerError:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";

                            // errorMsg is reused here as the dialog text. It is rebuilt below if
                            // the user cancels, so the dialog text never reaches the log.
                            errorMsg = "The Tuner Update application could not connect to the update server." + newLine +
                                       "Possible problems could be:" + newLine + "the update server is experiencing a problem," + newLine +
                                       "a firewall could be blocking the application from the Internet," + newLine +
                                       "or there is not a connection to the Internet." + newLine;

                            errorMsg += "Please connect to the Internet and then " + newLine +
                                        "Press Retry to continue with the update process." + newLine + "Or" + newLine +
                                        "Press Cancel to abort the update process.";

                            // Retry loops back to the ping and clears the stored error first, so
                            // an old code is not reported if the retry succeeds.
                            if (MessageBox.Show(this, errorMsg, "Cannot connect to Update Server", MessageBoxButtons.RetryCancel, MessageBoxIcon.Information) == DialogResult.Retry)
                            {
                                // Retry re-enters PingUpdateServer, which configures the proxy and
                                // tests the connection again.
                                mUpdateLoopStatus = UpdateLoopStates.PingUpdateServer;
                                ClearErrorObjects();

                            }
                            else
                            {
                                // Unlike most error states, this one also adds mErrorMsg to the
                                // logged text.
                                if (mErrorCode != 0)
                                {
                                    errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine +
                                               "Error Message: " + mErrorMsg + newLine;
                                }
                                else
                                {
                                    errorMsg = "";
                                }

                                AddStatusMsg("A connection to the update server could not be established." + newLine + errorMsg);

                                // updatesAvail stays false when the server was never reached.
                                // UpdateProcessComplete uses it to skip sending the error report
                                // to that same server.
                                updatesAvail = false;
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            break;
                        }

                    // Entered after a good connection test. It calls mUs, which must already exist
                    // when this state runs.
                    case UpdateLoopStates.PingUpdateServerSuccess:
                        {

                            String wsVer;
                            String lbVer;
                            // Shows the web service and library versions in the status log. mUs
                            // must be non-null here; it is set to null only in
                            // UpdateProcessComplete.
                            wsVer = mUs.GetWebServiceVersion();
                            lbVer = mUs.GetHtDaoVersion();
                            // Both versions are logged so later errors can be matched to the
                            // service in use.
                            AddStatusMsg("Connected to Web Service Ver " + wsVer + ", Lib Ver " + lbVer + "\r\n");
                            Application.DoEvents();  //the PCAN is very slow

                            if (CancelUpdate)
                            {
                                if (ReallyCancelUpdate())
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                                    break;
                                }
                            }

                            // The progress display is reset before the platform lookup.
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            Application.DoEvents();

                            // From this point the server is known to be reachable, so a later
                            // failure will be reported to it.
                            updatesAvail = true;
                            // The platform lookup runs next.
                            mUpdateLoopStatus = UpdateLoopStates.GetPlatformInfo;
                            break;
                        }

                    // GetPlatformInformation is expected to set GetPlatformInfoSuccess or
                    // GetPlatformInfoError, like the other helpers named in the method summary.
                    case UpdateLoopStates.GetPlatformInfo:
                        {
                            // The error fields are cleared before each server or device step, so
                            // the error state that follows shows only this step's code.
                            mErrorCode = 0;
                            mErrorMsg = "";
                           
                            GetPlatformInformation();
                            break;
                        }

                    case UpdateLoopStates.GetPlatformInfoSuccess:
                        {
                            // The current platform is always reported to the server, even when a
                            // different target platform is chosen below.
                            mDeviceDetailsOut.CurrentPlatform = mPP4_PartInfo.CurrentPlatformValue;
                            // With a single platform, or when the lookup is bypassed, the device
                            // stays on its current platform and no user choice is needed. "?" is
                            // used as the description when the server returned no platform
                            // entries.
                            if (mPlatformCount == 1 || mByPassGettingPlatform)
                            {
                                // Updating to the current platform means no platform change is
                                // requested from the server.
                                mDeviceDetailsOut.UpdatingToPlatform = mPP4_PartInfo.CurrentPlatformValue;
                                // The length check keeps an empty platform list from reading
                                // element 0.
                                if (mPP4_PartInfo.PlatformInformation.Length > 0)
                                {
                                    mCurrentPlatformDesc = mPP4_PartInfo.PlatformInformation[0].PlatformDescrption;
                                }
                                else
                                {
                                    mCurrentPlatformDesc = "?";
                                }
                                // Current and new descriptions are equal because the platform does
                                // not change.
                                mNewPlatformDesc = mCurrentPlatformDesc;
                                mUpdateLoopStatus = UpdateLoopStates.SendDeviceInfoToUpdateServer;
                            }
                            else
                            {
                                // Error fields are cleared so that any code shown on failure comes
                                // from GetUpdatePlatform.
                                mErrorCode = 0;
                                mErrorMsg = "";
                                // GetUpdatePlatform lets the user choose among several platforms.
                                // It returns false on an error, and also when no year, make, model
                                // and engine was chosen; mYmmeNotSelected tells these two cases
                                // apart.
                                if (GetUpdatePlatform())
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendDeviceInfoToUpdateServer;
                                }
                                else
                                {
                                    if (mErrorCode != 0)
                                    {
                                        errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                                    }
                                    else
                                    {
                                        errorMsg = "";
                                    }

                                    // mYmmeNotSelected also keeps completion out of its success
                                    // branch and makes it log the YMME message.
                                    if (mYmmeNotSelected)
                                    {
                                        AddStatusMsg("A valid year, make, model, and engine was not selected. The update process will be aborted." + newLine);
                                    }
                                    else
                                    {
                                        AddStatusMsg("A valid update platform could not be determined. Update process has been aborted\n" + errorMsg);
                                    }
                                    // Both failure reasons end the session; no device info is sent
                                    // to the server.
                                    mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                                }
                            }

                            break;
                        }

                    // Reached when GetPlatformInformation fails.
                    case UpdateLoopStates.GetPlatformInfoError:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            // An empty platform list sets no error code: completion then tells
                            // the reason as a device that cannot be updated.
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                                // With a code, the error is only logged here. The code stays in
                                // mErrorCode, so completion then takes its failure branch and
                                // reports the error.
                                AddStatusMsg("An error occurred while determining vehicle's update platform." + newLine + errorMsg);
                            }
                            else
                            {
                                // With no code, completion's success branch shows this text in the
                                // cannot-update dialog, through the noUpdateDeviceIsProgrammed
                                // flag.
                                deviceStatusDesc = "An error occurred while determining vehicle's update platform.";
                                noUpdateDeviceIsProgrammed = true;
                            }
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Clears errors, sends the repair report if files were repaired, then sends
                    // the device details.
                    case UpdateLoopStates.SendDeviceInfoToUpdateServer:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            mErrorCode = 0;
                            mErrorMsg = "";
                            if (mRepairedFiles)
                            {
                                // A repaired unit is reported to the server with code 1576 before
                                // the device info is sent. After that, the VIN field carries the
                                // repair tag together with the 228 code.
                                string repairMsg = "Serial Number 0 Repair";
                                // repairMsg is passed by ref, so SendErrorToWebServer may replace
                                // its text; the local is not read afterward.
                                SendErrorToWebServer(1576, mDeviceDetailsOut.DeviceSerialNumber, ref repairMsg);
                                mDeviceDetailsOut.UpdatingToVIN = "RepairedFiles 228";
                            }
                            // SendDeviceInfoToUpdateServer sets the success or error state. On
                            // success mDeviceDetailsIn holds the server's answer, which the
                            // following states read.
                            SendDeviceInfoToUpdateServer();
                            break;
                        }

                    // Reached when SendDeviceInfoToUpdateServer fails. The session ends, and
                    // completion may still report the error because updatesAvail is already true.
                    case UpdateLoopStates.SendDeviceInfoToUpdateServerError:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while communicating with the update server." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Only a cancel check sits between receiving the server's reply and processing
                    // it.
                    case UpdateLoopStates.SendDeviceInfoToUpdateServerSuccess:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            Application.DoEvents();  //the PCAN is very slow

                            if (CancelUpdate)
                            {
                                if (ReallyCancelUpdate())
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                                    break;
                                }
                            }

                            mUpdateLoopStatus = UpdateLoopStates.ProcessUpdateInformation;

                            break;
                        }

                    // Turns the server reply into counts, log messages and local decisions, then
                    // lets ProcessUpdateInformation pick the branch.
                    case UpdateLoopStates.ProcessUpdateInformation:
                        {
                            tsPbar.Value = 0;
                            // tsStatusLabel2 is left unchanged in this state.
                            tsStatusLabel.Text = "";

                            mErrorCode = 0;
                            mErrorMsg = "";

                            // Tune-file work is decided only by the loader tune count from the
                            // server. This flag later adds restart and flag-handling states.
                            if (mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates > 0)
                            {
                                mHasTuneFileToUpdate = true;
                            }
                            else
                            {
                                mHasTuneFileToUpdate = false;
                            }

                            // The total is the server's update count plus one each for a DLC
                            // update and a core (CC) update.
                            mTotalUpdateCount = mDeviceDetailsIn.NumberOfUpdates;
                            // For example, NumberOfUpdates 2 with both a DLC update and a core
                            // update gives a total of 4.
                            if (mDeviceDetailsIn.HasPicDlcUpdate)
                            {
                                ++mTotalUpdateCount;
                            }

                            if (mDeviceDetailsIn.HasCCUpdate)
                            {
                                ++mTotalUpdateCount;
                            }

                            // A total of 0 logs nothing here. The loader tune and load-use
                            // messages below are logged separately, whatever the total.
                            if (mTotalUpdateCount > 0)
                            {
                                // The flash update is already included in the total. For example,
                                // a total of 3 that includes flash is reported as "2
                                // firmware\preload updates" plus "1 flash file update".
                                if (mTotalUpdateCount == 1)
                                {
                                    if (!mDeviceDetailsIn.HasFlashToUpdate)
                                    {
                                        AddStatusMsg("There is " + mTotalUpdateCount.ToString() + " firmware\\preload update." + newLine);
                                    }
                                    else
                                    {
                                        AddStatusMsg("There is " + mTotalUpdateCount.ToString() + " flash file update." + newLine);
                                    }
                                }
                                else
                                {
                                    if (!mDeviceDetailsIn.HasFlashToUpdate)
                                    {
                                        AddStatusMsg("There are " + mTotalUpdateCount.ToString() + " firmware\\preload updates." + newLine);
                                    }
                                    else
                                    {
                                        // With flash counted in the total, the remaining count
                                        // chooses singular or plural. A total of 2 with flash logs
                                        // one firmware or preload update followed by one flash
                                        // file update.
                                        if ((mTotalUpdateCount - 1) == 1)
                                        {
                                            AddStatusMsg("There is " + (mTotalUpdateCount - 1).ToString() + " firmware\\preload update." + newLine);
                                        }
                                        else
                                        {
                                            AddStatusMsg("There are " + (mTotalUpdateCount - 1).ToString() + " firmware\\preload updates." + newLine);
                                        }

                                        AddStatusMsg("There is 1 flash file update." + newLine);
                                    }
                                }
                            }

                            // For loader-delivery devices, each loader setting uses -1 to mean
                            // "leave unchanged". Any value of 0 or more marks that setting to be
                            // written to the device later in the flow.
                            if (mDeviceDetailsIn.IsLoaderDeliveryDevice)
                            {
                                // For example, LoaderCalReaderMode 0 or 1 sets this flag, and -1
                                // clears it.
                                if (mDeviceDetailsIn.LoaderCalReaderMode > -1)
                                {
                                    // The cal-reader mode is set in SetCalReaderMode.
                                    updateCalReaderMode = true;
                                }
                                else
                                {
                                    updateCalReaderMode = false;
                                }

                                // The same -1 rule applies to the name encryption mode.
                                if (mDeviceDetailsIn.LoaderCalNameEncryptionMode > -1)
                                {
                                    // The cal-name encryption mode is set in
                                    // SetCalNameEncryptionMode.
                                    updateCalNameEncryptionMode = true;
                                } //CvN Mode
                                else
                                {
                                    updateCalNameEncryptionMode = false;
                                }

                                if (mDeviceDetailsIn.AllowBtsForLoader > -1)
                                {
                                    // The allow-back-to-stock flag is set in SetAllowBtsFlag.
                                    // updateAllowBackToStock is never cleared here, because it
                                    // starts out false.
                                    updateAllowBackToStock = true;
                                }

                                // updateFullReadMode enables the full-read-mode step. It is also set
                                // when the cal-reader mode is 0, because SetFullReadMode then
                                // forces full read off.
                                if ((mDeviceDetailsIn.LoaderFullReadMode > -1) || (mDeviceDetailsIn.LoaderCalReaderMode == 0))
                                {
                                    updateFullReadMode = true;
                                }
                                else
                                {
                                    updateFullReadMode = false;
                                }

                                // The loader tune count is logged apart from the firmware total,
                                // because those files are sent much later in the flow, after the
                                // file updates and restarts.
                                if (mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates > 0)
                                {
                                    if (mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates == 1)
                                    {
                                        AddStatusMsg("There is " + mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates.ToString() + " loader tuned file update." + newLine);
                                    }
                                    else
                                    {
                                        AddStatusMsg("There are " + mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates.ToString() + " loader tuned file updates." + newLine);
                                    }

                                    // The ordering note is added only when firmware or preload
                                    // updates also exist.
                                    if (mTotalUpdateCount > 0)
                                    {
                                        AddStatusMsg("Loader tune file updates will be processed after firmware\\preload updates." + newLine);

                                    }
                                }
                                else
                                {
                                    AddStatusMsg("There are no loader tune file updates for this serial number." + newLine);
                                }
                            }

                            //There will be load use updates for this device, but the load update information sent from the
                            //server does not include the actual load uses yet. Need to send loader status information 
                            //so the server can build the load use information.
                            if (mDeviceDetailsIn.HasDeviceLoadUpdate)
                            {
                                AddStatusMsg("There are new load uses to update for this serial number..." + newLine);
                            }

                            // ProcessUpdateInformation chooses the next state from the server's
                            // update status, for example UpdateIsAvailable, one of the NoUpdate
                            // states, or UpdatesDisabled.
                            ProcessUpdateInformation();
                            break;
                        }


                    // Completion skips status logging and result dialogs when UpdateStatus is
                    // UpdatesAreDisabled, so this dialog and log line are the only result shown.
                    case UpdateLoopStates.UpdatesDisabled:
                        {
                            MessageBox.Show(this,
                            "Updates for this Tuner have been disabled by Prirovik.\n" +
                            "Please contact Prirovik Technical Support for more information.",
                            "Tuner Updates Disabled",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);

                            AddStatusMsg("Updates are disabled for this Tuner." + newLine + "Please contact Prirovik Technical Support." + newLine);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Flash read path: the tuner's flash is read and uploaded, and the session
                    // ends without applying any updates.
                    case UpdateLoopStates.ReadExternalFlash:
                        {
                            AddStatusMsg("Reading flash file from Tuner, This may take a few minutes, please wait..." + newLine);
                            // mFlashRead changes the completion message, both on success and on
                            // failure.
                            mFlashRead = true;
                            // ReadExternalFlashFromDevice sets ReadExternalFlashSuccess or
                            // ReadExternalFlashError.
                            ReadExternalFlashFromDevice();
                            break;
                        }

                    case UpdateLoopStates.ReadExternalFlashSuccess:
                        {
                            AddStatusMsg("Flash file successfully read from the Tuner..." + newLine);
                            // A successful read is uploaded next.
                            mUpdateLoopStatus = UpdateLoopStates.SendFlashToServer;

                            break;
                        }

                    case UpdateLoopStates.ReadExternalFlashError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while reading flash file from the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;

                            break;
                        }

                    // UploadFlashToUpdateServer sets SendFlashToServerSuccess or
                    // SendFlashToServerError.
                    case UpdateLoopStates.SendFlashToServer:
                        {
                            AddStatusMsg("Sending flash file to the update server, please wait..." + newLine);
                            UploadFlashToUpdateServer();
                            break;
                        }

                    case UpdateLoopStates.SendFlashToServerError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while sending flash file to the update server." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.SendFlashToServerSuccess:
                        {
                            // errorMsg is not rebuilt here, so any text left in it from an earlier
                            // state is appended.
                            AddStatusMsg("The flash file was read and successfully sent to the update server." + newLine + errorMsg);
                            // The flash read session ends here. Completion shows the flash-read
                            // success dialog if no error code remains.
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // The server says the firmware is current, but other device work may still be
                    // pending.
                    case UpdateLoopStates.NoUpdateDeviceIsCurrent:
                        {
                            AddStatusMsg("The Tuner's firmware is up to date." + newLine);

                            // Recorded before the branch, so it is set whether or not more work
                            // follows.
                            mProgrammerIsUpToDate = true;
                            // The firmware is current, but the flow still continues when any
                            // device-side work remains: loader settings, tune files, load uses, a
                            // re-initialize, a DLC update or a configuration (Knf or Kupdate).
                            // Otherwise it ends.
                            if (updateAllowBackToStock || mHasTuneFileToUpdate || (mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates > 0) ||
                                mDeviceDetailsIn.HasDeviceLoadUpdate || mDeviceDetailsIn.ResetMarriedVIN ||
                                updateCalReaderMode || updateCalNameEncryptionMode || mDeviceDetailsIn.HasPicDlcUpdate || updateFullReadMode ||
                                mDeviceDetailsIn.HasEcmKnf || mDeviceDetailsIn.HasEcmKupdate)
                            {
                                // Continuing starts at the load-use check, which skips the core
                                // and executable download states.
                                mUpdateLoopStatus = UpdateLoopStates.CheckForDeviceLoadUpdates;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            break;
                        }

                    // The server already has this calibration, so only an email sign-up is
                    // offered; nothing is read from the device here.
                    case UpdateLoopStates.NoUpdateCalNotFoundAndHaveIt:
                        {
                            noUpdateCalNotFound = true;

                            AddStatusMsg("The vehicle has a calibration that is currently not supported by the latest update. However, this calibration is currently being evaluated." + newLine);

                            if (MessageBox.Show(this,
                                    "The vehicle has a calibration that is not currently supported.\r\n\r\n Select Yes if you would you like to receive an email when the calibration is supported.",
                                    "Email Notification When Calibration Is Supported",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Warning) == DialogResult.Yes)
                            {

                                // A new dialog is shown modally, and EmailAddress is read after it
                                // closes.
                                emailDlg = new frmEmailEntry();
                                emailDlg.ShowDialog(this);

                                mEmailAddress = emailDlg.EmailAddress;
                                // An address shorter than 5 characters is treated the same as none
                                // given, and the customer is not signed up.
                                if (mEmailAddress == "" || mEmailAddress.Length < 5)
                                {
                                    mEmailWhenSupported = false;
                                    AddStatusMsg("Email Not Provided for CNFHF Notification." + newLine);
                                }
                                else
                                {
                                    mEmailWhenSupported = true;
                                }
                            }
                            else
                            {
                                AddStatusMsg("Opted out of auto-email when CNFHF supported." + newLine);
                                mEmailWhenSupported = false;
                                mEmailAddress = "";
                            }

                            if (mEmailWhenSupported)
                            {
                                // A failed send is logged but does not change the next state.
                                if (!SendCustomerInformationForCalNotFound())
                                {
                                    if (mErrorCode != 0)
                                    {
                                        // Plain X formatting has no padding, so 0x1F appears as 1F
                                        // here rather than 001F.
                                        errorMsg = "Return Code: " + mErrorCode.ToString("X") + newLine;
                                    }
                                    else
                                    {
                                        errorMsg = "";
                                    }

                                    AddStatusMsg("An error occurred while sending email contact information" + newLine + errorMsg);

                                }
                            }

                            // A re-initialize request still goes ahead even though the calibration
                            // is unsupported. The load, flag and re-initialize states follow.
                            if (!mDeviceDetailsIn.ResetMarriedVIN)
                            {
                                // Without a re-initialize request, nothing else is done for this
                                // unit.
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            else
                            {

                                mUpdateLoopStatus = UpdateLoopStates.CheckForDeviceLoadUpdates;

                            }
                            break;
                        }

                    // The calibration is known on another platform. Its stored details are fetched
                    // before the sign-up is sent.
                    case UpdateLoopStates.NoUpdateCalNotFoundOnANotherPlatform:
                        {
                            noUpdateCalNotFound = true;

                            AddStatusMsg("The vehicle has a calibration that is currently not supported by the latest update. However, this calibration is currently being evaluated." + newLine);

                            if (MessageBox.Show(this,
                                    "The vehicle has a calibration that is not currently supported.\r\n\r\nSelect Yes to receive an email when it is supported for your Tuner?",
                                    "Email Notification When Calibration Is Supported",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Warning) == DialogResult.Yes)
                            {

                                emailDlg = new frmEmailEntry();
                                emailDlg.ShowDialog(this);

                                mEmailAddress = emailDlg.EmailAddress;
                                if (mEmailAddress == "" || mEmailAddress.Length < 5)
                                {
                                    AddStatusMsg("Email Not Provided for CNFSAP Notification." + newLine);
                                    mEmailWhenSupported = false;
                                }
                                else
                                {
                                    mEmailWhenSupported = true;
                                }
                            }
                            else
                            {
                                AddStatusMsg("Opted out of auto-email when CNFSAP supported." + newLine);
                                mEmailWhenSupported = false;
                                mEmailAddress = "";
                            }

                            if (mEmailWhenSupported)
                            {

                                // This path first fetches the calibration details the server
                                // already has for this unit, and only then sends the customer's
                                // contact information.
                                if (GetCalibrationDetailsForCalAlreadyStoredOnServer())
                                {
                                    if (!SendCustomerInformationForCalNotFound())
                                    {
                                        if (mErrorCode != 0)
                                        {
                                            errorMsg = "Return Code: " + mErrorCode.ToString("X") + newLine;
                                        }
                                        else
                                        {
                                            errorMsg = "";
                                        }

                                        AddStatusMsg("An error occurred while sending email contact information" + newLine + errorMsg);

                                    }
                                }
                                else
                                {
                                    if (mErrorCode != 0)
                                    {
                                        errorMsg = "Return Code: " + mErrorCode.ToString("X") + newLine;
                                    }
                                    else
                                    {
                                        errorMsg = "";
                                    }
                                    // Logged when fetching the stored calibration details fails;
                                    // the sign-up is then not sent.
                                    AddStatusMsg("An error occurred while getting cal not found info from device" + newLine + errorMsg);
                                    mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                                }
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            // All paths out of this state end the session.
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }
                    case UpdateLoopStates.NoUpdateDeviceIsProgrammed:
                        {
                            // Only bits 2 to 5 of the status mask take part in the decision. For
                            // example, a StatusMask of 0x4D masked with 0x3C gives 0x0C, which is
                            // 12, "programmed". Values 0 and 48 (0x30) both mean back to stock.
                            int dStatus = mDeviceStatusInfoData.StatusMask & 0x3C;
                            // Without a re-initialize request, the status text is built and the
                            // session ends with the cannot-update dialog.
                            if (!mDeviceDetailsIn.ResetMarriedVIN)
                            {
                                deviceStatusDesc = "The Tuner could not be updated for the following reason: " + Environment.NewLine;

                                switch (dStatus)
                                {
                                    case 0:
                                        {
                                            deviceStatusDesc += "Tuner is Back To Stock";
                                            break;
                                        }
                                    case 4:
                                        {
                                            deviceStatusDesc += "Tuner has an interrupted programming session";
                                            break;
                                        }
                                    case 12:
                                        {
                                            deviceStatusDesc += "Tuner is programmed";
                                            break;
                                        }
                                    case 16:
                                        {
                                            deviceStatusDesc += "Tuner has an interrupted Back To Stock session";
                                            break;
                                        }
                                    case 48:
                                        {
                                            deviceStatusDesc += "Tuner is Back To Stock";
                                            break;
                                        }
                                    // For example, StatusMask 0x4B masks to 0x08, which has no
                                    // case, so the text ends with status value = 75, the full
                                    // unmasked mask in decimal.
                                    default:
                                        {
                                            deviceStatusDesc = deviceStatusDesc + "Tuner is ? - status value = " + mDeviceStatusInfoData.StatusMask.ToString();

                                            break;
                                        }
                                }

                                // The text is built here but shown only in UpdateProcessComplete,
                                // where noUpdateDeviceIsProgrammed selects it.
                                deviceStatusDesc = deviceStatusDesc + Environment.NewLine + Environment.NewLine + "Please return the last programmed vehicle back to stock before updating." + newLine +
                                      "If this problem continues, contact technical support.";

                                // This flag makes completion show deviceStatusDesc in a dialog,
                                // provided no error code is set.
                                noUpdateDeviceIsProgrammed = true;
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            else
                            {
                                // With a re-initialize request, a programmed unit is not blocked.
                                // It moves on through the load and re-initialize states.
                                noUpdateDeviceIsProgrammed = false;
                                mUpdateLoopStatus = UpdateLoopStates.CheckForDeviceLoadUpdates;
                            }
                            break;
                        }

                    // Invalid serial number: the reason reaches the completion dialog through the
                    // same flag as a programmed unit.
                    case UpdateLoopStates.NoUpdateInvalidSerialNumber:
                        {
                            deviceStatusDesc = "This Tuner cannot be updated because of an invalid serial number.";
                            noUpdateDeviceIsProgrammed = true;
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Not registered: the reason reaches the completion dialog through the same
                    // flag.
                    case UpdateLoopStates.NoUpdateNotRegistered:
                        {
                            deviceStatusDesc = "This Tuner cannot be updated because it has not been registered.";
                            noUpdateDeviceIsProgrammed = true;
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // These three no-update states only log their reason and set no error code or
                    // dialog flag.
                    case UpdateLoopStates.NoUpdateVinIsInvalid:
                        {
                            AddStatusMsg("This Tuner cannot be updated because of an invalid VIN." + newLine);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.NoUpdateOutOfPlatform:
                        {
                            AddStatusMsg("This Tuner's part number does not support this platform." + newLine);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.NoUpdateVinNotSupported:
                        {
                            AddStatusMsg("This Tuner cannot be updated because the VIN is not supported." + newLine);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // The server needs this calibration. It is read from the tuner and uploaded,
                    // unless re-initialize is requested.
                    case UpdateLoopStates.NoUpdateCalNotFoundAndNeedIt:
                        {
                            noUpdateCalNotFound = true;

                            // Without a re-initialize request, the unsupported calibration is read
                            // from the device and uploaded. With one, the upload is skipped and
                            // the device work continues.
                            if (!mDeviceDetailsIn.ResetMarriedVIN)
                            {

                                mUpdateLoopStatus = UpdateLoopStates.ReadCalNotFoundFromDevice;

                            }
                            else
                            {

                                mUpdateLoopStatus = UpdateLoopStates.CheckForDeviceLoadUpdates;

                            }
                            break;
                            
                        }

                    // The user is told to register the tuner; the session then ends.
                    case UpdateLoopStates.CantUpgradeNotRegistered:
                        {
                            MessageBox.Show(this,
                                                   "This Tuner cannot be updated\\upgraded until it has been registered." +
                                                   "\nPlease visit prirovik.com to register the Tuner before trying to update the Tuner.",
                                                   "Tuner Requires Registration Prior To Updating",
                                                   MessageBoxButtons.OK,
                                                   MessageBoxIcon.Information);

                            AddStatusMsg("Tuner requires registration before updating." + newLine);

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.CantUpdateCouldNotDetermineFile:
                        {
                            // Fixed error codes 544 and 543 are logged with WriteError before the
                            // session ends. They stay in mErrorCode, so completion takes its
                            // failure branch.
                            mErrorCode = 544;
                            // WriteError gets a null exception because there is no exception
                            // object in this case.
                            WriteError(mErrorCode, null);

                            MessageBox.Show(this,
                                                   "The update server was unable to determine the correct update file." +
                                                   "\nPlease contact Technical Support",
                                                   "Error Determining File From Server",
                                                   MessageBoxButtons.OK,
                                                   MessageBoxIcon.Information);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;

                            AddStatusMsg("The update server was unable to determine the correct update file." + newLine +
                                "Please contact Technical Support" + newLine);
                            break;

                        }

                    // Applications out of sync: error 543 is logged, and the session ends without
                    // a dialog.
                    case UpdateLoopStates.CantUpdateCoreOutOfSync:
                        {
                            mErrorCode = 543;
                            WriteError(mErrorCode, null);

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;

                            AddStatusMsg("The Tuner can not be updated at this time because the Tuner's applications are out of sync." + newLine +
                                "Please contact Technical Support" + newLine);
                            break;
                        }

                    case UpdateLoopStates.CantUpdateNoTunesSetup:
                        {
                            // The explanation for this case is shown in UpdateProcessComplete,
                            // using the server's message when one is present.
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Lists the calibrations the server could not classify, then either ends or
                    // continues toward re-initialize.
                    case UpdateLoopStates.NoUpdateCalNotSupported:
                        {
                            string calibrationNames = "";

                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            // A null calibration list leaves calibrationNames empty, but the
                            // message is still logged.
                            if (mDeviceDetailsIn.DeviceCalibrationDetails != null)
                            {
                                for (int ii = 0; ii < mDeviceDetailsIn.DeviceCalibrationDetails.Length; ii++)
                                {
                                    // Only calibrations whose status value is 5 are listed in the
                                    // message.
                                    if (mDeviceDetailsIn.DeviceCalibrationDetails[ii].StatusEnumValue == 5)
                                    {
                                        if (ii == 0)
                                        {
                                            // Names are joined with a spaced dash; the entry at
                                            // array index 0 gets no separator.
                                            calibrationNames = mDeviceDetailsIn.DeviceCalibrationDetails[ii].CalibrationName;
                                        }
                                        else
                                        {
                                            calibrationNames = calibrationNames + " - " + mDeviceDetailsIn.DeviceCalibrationDetails[ii].CalibrationName;
                                        }

                                    }
                                }

                            }

                            AddStatusMsg("An error occurred while determining the status of the following calibration(s)." + newLine +
                                calibrationNames + newLine + errorMsg);

                            if (!mDeviceDetailsIn.ResetMarriedVIN)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;

                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.CheckForDeviceLoadUpdates;

                            }
                            break;
                        }

                    // GetCalibrationsFromDevice sets ReadCalNotFoundFromDeviceSuccess or
                    // ReadCalNotFoundFromDeviceError.
                    case UpdateLoopStates.ReadCalNotFoundFromDevice:
                        {
                            mErrorCode = 0;
                            mErrorMsg = "";

                            GetCalibrationsFromDevice();

                            break;
                        }

                    case UpdateLoopStates.ReadCalNotFoundFromDeviceError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while communicating with the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.ReadCalNotFoundFromDeviceSuccess:
                        {
                            // The calibration just read is uploaded next.
                            mUpdateLoopStatus = UpdateLoopStates.SendCalToUpdateServer;
                            break;
                        }

                    // Preload not found: only the email offer is made, then the session ends.
                    case UpdateLoopStates.CantUpdatePreloadNotFound:
                        {
                            noUpdatePreloadNotFound = true;

                            if (MessageBox.Show(this,
                                    "The vehicle requires a stock preload calibration that is not currently supported by the Tuner.\r\n\r\nThe necessary information for supporting adding the preload has been sent to the update server.\r\nThe preload should be supported within the 1-2 business days.\r\n\r\nSelect Yes to receive an email notification when the preload is supported.",
                                    "Email Notification When Preload Is Supported",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Warning) == DialogResult.Yes)
                            {

                                emailDlg = new frmEmailEntry();
                                emailDlg.ShowDialog(this);

                                mEmailAddress = emailDlg.EmailAddress;
                                if (mEmailAddress == "" || mEmailAddress.Length < 5)
                                {
                                    AddStatusMsg("Email Not Provided for PNF Notification." + newLine);
                                    mEmailWhenSupported = false;
                                }
                                else
                                {
                                    mEmailWhenSupported = true;
                                }
                            }
                            else
                            {
                                AddStatusMsg("Opted out of auto-email when PNF supported." + newLine);
                                mEmailWhenSupported = false;
                                mEmailAddress = "";
                            }

                            if (mEmailWhenSupported)
                            {
                                mErrorCode = 0;
                                mErrorMsg = "";
                                // A failed send is only logged; the session still ends normally.
                                if (!SendCustomerInformationForVciPreloadFound())
                                {
                                    if (mErrorCode != 0)
                                    {
                                        errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                                    }
                                    else
                                    {
                                        errorMsg = "";
                                    }

                                    AddStatusMsg("An error occurred while sending email contact information for preload not found." + newLine + errorMsg);

                                }
                            }

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.SendCalToUpdateServer:
                        {
                            mErrorCode = 0;
                            mErrorMsg = "";

                            // UploadCalibrationToUpdateServer sets SendCalToUpdateServerSuccess or
                            // SendCalToUpdateServerError.
                            UploadCalibrationToUpdateServer();

                            break;
                        }

                    case UpdateLoopStates.SendCalToUpdateServerError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            // The dialog and the log both include the return code.
                            MessageBox.Show(this,
                                "A problem occurred while sending calibration information to the update server.\nThis can be caused by the application not having sufficient security rights through a firewall or other network security devices." + newLine + errorMsg,
                                "Update Server Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            AddStatusMsg("A problem occurred while sending calibration information to the update server. This can be caused by the application not having sufficient security rights for a firewall or other security networking devices." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // The upload succeeded. The email offer is made last, then the session ends.
                    case UpdateLoopStates.SendCalToUpdateServerSuccess:
                        {

                            if (MessageBox.Show(this,
                                   "The vehicle has a calibration that is not currently supported.\r\n\r\nSelect Yes to receive an email when it is supported for your Tuner.",
                                   "Email Notification When Calibration Is Supported",
                                   MessageBoxButtons.YesNo,
                                   MessageBoxIcon.Warning) == DialogResult.Yes)
                            {

                                emailDlg = new frmEmailEntry();
                                emailDlg.ShowDialog(this);

                                mEmailAddress = emailDlg.EmailAddress;
                                if (mEmailAddress == "" || mEmailAddress.Length < 5)
                                {
                                    AddStatusMsg("Email Not Provided for CNF Notification." + newLine);
                                    mEmailWhenSupported = false;
                                }
                                else
                                {
                                    mEmailWhenSupported = true;
                                }
                            }
                            else
                            {
                                AddStatusMsg("Opted out of email CNF notification." + newLine);
                                mEmailWhenSupported = false;
                                mEmailAddress = "";
                            }
                            if (mEmailWhenSupported)
                            {
                                mErrorCode = 0;
                                mErrorMsg = "";
                                if (!SendCustomerInformationForCalNotFound())
                                {
                                    if (mErrorCode != 0)
                                    {
                                        errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                                    }
                                    else
                                    {
                                        errorMsg = "";
                                    }

                                    AddStatusMsg("An error occurred while sending email contact information" + newLine + errorMsg);

                                }
                            }

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Unrecognized hardware ends the session with the return code logged.
                    case UpdateLoopStates.CantUpdateUnrecognizedHardware:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("The update service could not determine the Tuner's hardware type. Please contact technical support." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Starts the download and apply part of the flow.
                    case UpdateLoopStates.UpdateIsAvailable:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            mErrorCode = 0;
                            mErrorMsg = "";

                            // A paid upgrade shows a fixed notice. Any other upgrade shows the
                            // server's own message, but only if it is not empty.
                            if (mUpgrade)
                            {
                                // mUpgrade and mCustPaidUpgrade are set outside this method; this
                                // state only reads them to pick the notice.
                                if (mCustPaidUpgrade)
                                {
                                    MessageBox.Show(this,
                                                              "This Tuner has a customer paid upgrade available and will be upgraded during the update process.\nPlease note that some features may not be supported by all vehicle applications.",
                                                              "Tuner Upgrade Is Available",
                                                              MessageBoxButtons.OK,
                                                              MessageBoxIcon.Information);
                                }
                                else
                                {
                                    if (mDeviceDetailsIn.MessageInformation.Message.Length > 0)
                                    {
                                        MessageBox.Show(this,
                                            mDeviceDetailsIn.MessageInformation.Message,
                                            mDeviceDetailsIn.MessageInformation.MessageCaption,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Information);
                                    }
                                }
                            }

                            // A core update is sent first. After a restart, the flow rejoins the
                            // firmware download at GetUpdateFromUpdateServer.
                            if (mDeviceDetailsIn.HasCCUpdate)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetCcFileFromServer;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServer;
                            }
                            break;
                        }

                    case UpdateLoopStates.GetCcFileFromServer:
                        {
                            // A fresh details object is made for each core file request.
                            mCoreRpgDownLoadFileDetals = new CcFileDetail();
                            mErrorMsg = "";

                            mErrorCode = 0;
                            // The helper's bool result decides the next state here.
                            if (GetCoreReprogrammerFileDownloadInfoFromUdapteServer())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetCcFileFromServerSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetCcFileFromServerError;
                            }

                            break;
                        }
                    case UpdateLoopStates.GetCcFileFromServerError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while getting core update application from the update server." + newLine + errorMsg);
                            // A failure at this point still goes through the failure state, so any
                            // files staged on the server are removed.
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.GetCcFileFromServerSuccess:
                        {
                            // The core file is sent right after it is fetched.
                            mUpdateLoopStatus = UpdateLoopStates.SendCcFileToDevice;
                            break;
                        }

                    case UpdateLoopStates.SendCcFileToDevice:
                        {
                            // SendCcUpdatesToDevice's result picks success or error.
                            if (SendCcUpdatesToDevice())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendCcFileToDeviceSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendCcFileToDeviceError;
                            }

                            // The progress display is hidden after the send, whatever the result.
                            tsPbar.Value = 0;
                            tsPbar.Visible = false;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";

                            Application.DoEvents();
                            break;
                        }

                    case UpdateLoopStates.SendCcFileToDeviceError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }
                            // The error is logged here and again by the failure state when the
                            // code is nonzero.
                            WriteError(mErrorCode, null);
                            AddStatusMsg("An error occurred while sending core updates to the Tuner." + newLine + errorMsg + newLine + 
                                         "Try updating the Tuner again. If this problem continues contact Technical Support");
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendCcFileToDeviceSuccess:
                        {
                            // A successful core update always leads to a restart before the
                            // firmware download.
                            AddStatusMsg("Core successfully updated..." + newLine);
                            Application.DoEvents();
                            mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreUpdate;
                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterCoreUpdate:
                        {
                            AddStatusMsg("Restarting and reconnecting to Tuner after core update, please wait..." + newLine);

                            // Gives the tuner time to reboot after the core update before
                            // rescanning for it.
                            Thread.Sleep(3000); //wait for 3 seconds

                            // Each reconnect step has its own error code (0x221 rescan, 0x222
                            // device info, 0x223 baud rate), so the logged code shows which step
                            // failed.
                            if (!ReScanForDevice(true))
                            {
                                mErrorCode = 0x221;
                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreUpdateError;
                            }
                            else
                            {
                                if (!GetDeviceInformationAfterCcUpdate())
                                {
                                    mErrorCode = 0x222;
                                    mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreUpdateError;
                                }
                                else
                                {
                                    if (!SetBaudRate())
                                    {
                                        mErrorCode = 0x223;
                                        mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreUpdateError;
                                    }
                                    else
                                    {
                                        // After every reconnect, the transaction id is rebuilt
                                        // from the new connection's seed plus the serial number.
                                        // The version fields are copied from the freshly read
                                        // device details so later steps use the values after the
                                        // update.
                                        mDeviceDetailsIn.TransactionId = mPP4FtdiComm.mSeed + mDeviceDetailsIn.DeviceSerialNumber;
                                        mDeviceDetailsIn.DeviceApplicationVersionUint = mDeviceDetailsOut.DeviceApplicationVersionUint;
                                        mDeviceDetailsIn.CoreVersionUintShort = mDeviceDetailsOut.CoreVersionUintShort;
                                        mDeviceDetailsIn.CoreVersionUint = mDeviceDetailsOut.CoreVersionUint;

                                        mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreUpdateSuccess;
                                    }
                                }
                            }
                            break;
                        }


                    // Any reconnect failure after a core update goes to the failure state for
                    // server cleanup.
                    case UpdateLoopStates.RestartDeviceAfterCoreUpdateError:
                        {

                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while restarting the Tuner after core update." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterCoreUpdateSuccess:
                        {
                            // Once reconnected, the flow rejoins the normal firmware download.
                            mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServer;
                            break;
                        }

                    case UpdateLoopStates.GetUpdateFromUpdateServer:
                        {
                            mErrorMsg = "";
                            mErrorCode = 0;
                            // GetFileDownloadInfoFromUdapteServer gets the firmware and file
                            // download details, and its result picks the next state.
                            if (GetFileDownloadInfoFromUdapteServer())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServerSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServerError;
                            }

                            break;
                        }


                    // A failed download-info request ends the session directly, without passing
                    // through the failure state.
                    case UpdateLoopStates.GetUpdateFromUpdateServerError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }
                            WriteError(mErrorCode, null);
                            AddStatusMsg("An error occurred while getting updates from the update server." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.GetUpdateFromUpdateServerSuccess:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            Application.DoEvents();  //the PCAN is very slow

                            // Unlike the earlier checks, cancelling here does not ask for
                            // confirmation.
                            if (CancelUpdate)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                            }
                            else
                            {
                                // The executable is sent first among the file updates.
                                mUpdateLoopStatus = UpdateLoopStates.SendExeUpdateToDevice;
                            }
                            break;
                        }

                    case UpdateLoopStates.SendExeUpdateToDevice:
                        {
                            mErrorCode = 0;
                            mErrorMsg = "";
                            // With no executable to send, the flow skips straight to load-use
                            // handling.
                            if (mHasExeToUpdate)
                            {

                                // SendUpdatesToDevice is shared by all file types; the FileTypes
                                // value selects which file is sent.
                                if (SendUpdatesToDevice(FileTypes.Executable))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendExeUpdateToDeviceSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendExeUpdateToDeviceError;
                                }
                                tsPbar.Value = 0;
                                tsPbar.Visible = false;
                                tsStatusLabel2.Text = "";
                                tsStatusLabel.Text = "";
                            }
                            else
                            {
                                // No executable: the flow still handles load uses and the
                                // remaining files.
                                mUpdateLoopStatus = UpdateLoopStates.CheckForDeviceLoadUpdates;
                            }
                            Application.DoEvents();
                            break;
                        }

                    case UpdateLoopStates.SendExeUpdateToDeviceError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while sending exe updates to the Tuner." + newLine + errorMsg);
                            // Executable errors go through the failure state so that staged server
                            // files are removed.
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendExeUpdateToDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.CheckForDeviceLoadUpdates;
                            break;
                        }

                    case UpdateLoopStates.CheckForDeviceLoadUpdates:
                        {
                            // Load uses are handled only when the server flagged them.
                            if (mDeviceDetailsIn.HasDeviceLoadUpdate)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetCurrentLoadCount;
                            }
                            else
                            {
                                // No load uses: the restart decision comes next.
                                mUpdateLoopStatus = UpdateLoopStates.CheckForNeededRestart;
                            }
                            break;
                        }

                    case UpdateLoopStates.GetCurrentLoadCount:
                        {
                            int loadCount;

                            // The count is saved before the load uses are sent. ValidateLoads
                            // compares against it.
                            loadCount = GetLoadCountFromDevice();
                            // The pre-update count is stored on the server reply object, where
                            // ValidateLoads reads it.
                            mDeviceDetailsIn.DeviceLoadCountPriorToUpdate = loadCount;
                            mUpdateLoopStatus = UpdateLoopStates.SendDeviceLoadUpdates;

                            break;
                        }

                    case UpdateLoopStates.SendDeviceLoadUpdates:
                        {
                            AddStatusMsg(newLine + "Sending new load uses to the Tuner..." + newLine);
                            // SendDeviceLoads' result picks the next state.
                            if (!SendDeviceLoads())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendDeviceLoadUpdateError;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetNewLoadCount;
                            }
                            break;
                        }

                    case UpdateLoopStates.SendDeviceLoadUpdateError:
                    {
                        // mErrorCode is logged as it stands; this state sets no default code.
                        AddStatusMsg("An error occurred while updating load uses..." + newLine);
                        WriteError(mErrorCode, null);
                        mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                        break;
                    }

                    case UpdateLoopStates.GetNewLoadCount:
                        {
                            // The count is read again after the send into the local used by
                            // ValidateLoads and the completion summary.
                            loadCountFromDevice = GetLoadCountFromDevice();
                            mUpdateLoopStatus = UpdateLoopStates.ValidateLoads;
                            break;
                        }

                    case UpdateLoopStates.ValidateLoads:
                        {
                            // The server's operations are replayed to predict the net change.
                            // Opcode 0 replaces the running value, 1 adds to it and 2 subtracts
                            // from it; any other opcode is ignored. For example, ops 0:10, 1:5 and
                            // 2:3 give 12; with 20 loads before the update the device must then
                            // report 32.
                            for (int ii = 0; ii < mDeviceDetailsIn.DeviceLoadsUpdate.Length; ii++)
                            {
                                if (mDeviceDetailsIn.DeviceLoadsUpdate[ii].OpCode == 0)  //overwrite op code
                                {
                                    netChange = (int)mDeviceDetailsIn.DeviceLoadsUpdate[ii].LoadCount;
                                }
                                else if (mDeviceDetailsIn.DeviceLoadsUpdate[ii].OpCode == 1) //update op code
                                {
                                    netChange = netChange + (int)mDeviceDetailsIn.DeviceLoadsUpdate[ii].LoadCount;
                                }
                                else if (mDeviceDetailsIn.DeviceLoadsUpdate[ii].OpCode == 2) //decrement op code
                                {
                                    netChange = netChange - (int)mDeviceDetailsIn.DeviceLoadsUpdate[ii].LoadCount;
                                }
                            }

                            // For example, 20 before plus a net change of 12 expects 32. A device
                            // reporting 31 goes to LoadValidationError.
                            expectedCount = mDeviceDetailsIn.DeviceLoadCountPriorToUpdate + netChange;
                            if (expectedCount != loadCountFromDevice)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.LoadValidationError;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendDeviceLoadUpdateSuccess;
                            }
                            // The count after the update is stored even on a mismatch, so the
                            // server record shows what the device reported.
                            mDeviceDetailsIn.DeviceLoadCountAfterUpdate = loadCountFromDevice;
                            break;
                        }


                    case UpdateLoopStates.SendDeviceLoadUpdateSuccess:
                        {
                            // Load uses done; the restart decision comes next.
                            AddStatusMsg("Load uses were successfully updated..." + newLine);
                            mUpdateLoopStatus = UpdateLoopStates.CheckForNeededRestart;
                            break;
                        }

                    case UpdateLoopStates.LoadValidationError:
                        {
                            AddStatusMsg("An error occurred while updating load uses, expected count did not match actual..." + newLine);

                            Exception loaderException;
                            // The exception object only carries the numbers into WriteError; it is
                            // never thrown.
                            loaderException = new Exception("Actual count in loader did not match expected count." +
                                                            "\r\nCount Before Update = " + mDeviceDetailsIn.DeviceLoadCountPriorToUpdate.ToString() +
                                                            " Net change = " + netChange.ToString() +
                                                            " Expected count = " + expectedCount.ToString() +
                                                            " Actual after update = " + loadCountFromDevice.ToString() +
                                                            ".");
                            // The mismatch is logged as error 268, with the before, net change,
                            // expected and actual values in the exception text.
                            WriteError(268, loaderException);

                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }


                    case UpdateLoopStates.CheckForNeededRestart:
                        {
                            // Any loader, tune, DLC or re-initialize work requires a restart
                            // before the flash and file states.
                            if (mHasTuneFileToUpdate || updateAllowBackToStock || mDeviceDetailsIn.ResetMarriedVIN ||
                                updateCalReaderMode || updateCalNameEncryptionMode || mDeviceDetailsIn.HasPicDlcUpdate || updateFullReadMode)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdate;
                            }
                            else
                            {
                                // Without that work, a restart is still needed after a core and
                                // executable update, after an executable update that changes
                                // platform and version, or when platform 439 gets a KAM database.
                                // Even then, it only happens if file updates follow; otherwise the
                                // flow jumps to the configuration check.
                                if ((mDeviceDetailsIn.HasCCUpdate && mHasExeToUpdate) || (mHasExeToUpdate &&
                                                                                          (mDeviceDetailsIn.CurrentPlatform != mDeviceDetailsIn.UpdatingToPlatform) &&
                                                                                          ( mDeviceDetailsIn.CurrentReleasedVersion !=
                                                                                            mDeviceDetailsIn.DeviceApplicationVersion)) ||
                                                                                            (mDeviceDetailsIn.CurrentPlatform == 439) && mHasKamDbToUpdate)
                                                                                          
                                {
                                    
                                    // When a restart is called for, it only happens if flash, KAM
                                    // database, PCL image or preload files follow.
                                    if (mHasFlashToUpdate || mHasKamDbToUpdate || mHasPclImageFileToUpdate || mHasPreloadToUpdate)
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdate;
                                    }
                                    else
                                    {
                                        // No file work follows, so the flow goes to the
                                        // configuration check and skips the file, loader and
                                        // settings states.
                                        mUpdateLoopStatus = UpdateLoopStates.CheckGmSkNf;
                                    }
                                }
                                else
                                {
                                    // No restart needed: file updates start at once with the flash
                                    // step.
                                    mUpdateLoopStatus = UpdateLoopStates.SendFlashUpdateToDevice;
                                }
                            }
                            break;
                        }

                    // Restarts and reconnects the tuner before the file updates.
                    case UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdate:
                        {
                            tsPbar.Value = 0;
                            // The longer 12 s initialize wait applies only after a core plus
                            // executable update, or when the ECM flags are being reset.
                            if ((mDeviceDetailsIn.HasCCUpdate && mHasExeToUpdate) || mDeviceDetailsIn.ResetEcmFlags)
                            {
                                AddStatusMsg("Initializing application data, this will take about 10-15 seconds, please wait..." + newLine);
                                Application.DoEvents();
                                // SetHardwareLines is called just before every long WaitTimer in
                                // this method.
                                mPP4FtdiComm.SetHardwareLines();
                                WaitTimer(12000, "Initializing data");
                            }

                            tsStatusLabel.Text = "Scanning for a connected Tuner...";
                            tsPbar.Value = 0;
                            AddStatusMsg("Restarting and reconnecting to the Tuner to prepare for remaining updates, please wait..." + newLine);
                            Application.DoEvents();
                            // A 50 ms pause follows the status update, before rescanning.
                            Thread.Sleep(50); //wait for 50 milliseconds

                            bool sendBootloader = false;
                            if (mDeviceDetailsIn.CoreVersionUint == 0x207)
                            {
                                sendBootloader = false;
                            }
                            else
                            {
                                sendBootloader = false;
                            }
                            // Error codes 0x22A, 0x22B and 0x22C mark the rescan, device info and
                            // baud rate steps of this restart.
                            if (!ReScanForDevice(sendBootloader))
                            {
                                mErrorCode = 0x22A;
                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdateError;
                            }
                            else
                            {
                                if (!GetDeviceInformationAfterCcUpdate())
                                {
                                    mErrorCode = 0x22B;
                                    mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdateError;
                                }
                                else
                                {
                                    if (!SetBaudRate())
                                    {
                                        mErrorCode = 0x22C;
                                        mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdateError;
                                    }
                                    else
                                    {
                                        // The reconnect refresh matches the one after a core
                                        // update.
                                        mDeviceDetailsIn.TransactionId = mPP4FtdiComm.mSeed + mDeviceDetailsIn.DeviceSerialNumber;
                                        mDeviceDetailsIn.DeviceApplicationVersionUint = mDeviceDetailsOut.DeviceApplicationVersionUint;
                                        mDeviceDetailsIn.CoreVersionUintShort = mDeviceDetailsOut.CoreVersionUintShort;
                                        mDeviceDetailsIn.CoreVersionUint = mDeviceDetailsOut.CoreVersionUint;

                                        mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdateSuccess;
                                    }
                                }
                            }
                            break;
                        }


                    case UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdateError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }
                            // Restart errors are logged here and again by the failure state.
                            WriteError(mErrorCode, null);
                            AddStatusMsg("An error occurred while restarting the Tuner for remaining file updates."  + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterCoreAndExeUpdateSuccess:
                        {
                            // After the restart, file updates start with flash.
                            mUpdateLoopStatus = UpdateLoopStates.SendFlashUpdateToDevice;
                            break;
                        }

                    case UpdateLoopStates.SendFlashUpdateToDevice:
                        {
                            mErrorCode = 0;
                            mErrorMsg = "";
                            // The file states run in a fixed order: flash, PCL image, preload, KAM
                            // database, then DLC. Each one is skipped when its flag is false, and
                            // any failure jumps to the shared failure state.
                            if (mHasFlashToUpdate)
                            {

                                // FileTypes.FlashExternal selects the flash file.
                                if (SendUpdatesToDevice(FileTypes.FlashExternal))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendFlashUpdateToDeviceSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendFlashUpdateToDeviceError;
                                }
                                tsPbar.Value = 0;
                                tsPbar.Visible = false;
                                tsStatusLabel.Text = "";
                                tsStatusLabel2.Text = "";
                            }
                            else
                            {
                                // No flash: move to the PCL image step.
                                mUpdateLoopStatus = UpdateLoopStates.SendPclImageUpdateToDevice;
                            }
                            Application.DoEvents();
                            break;
                        }

                    case UpdateLoopStates.SendFlashUpdateToDeviceError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while sending flash updates to the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendFlashUpdateToDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SendPclImageUpdateToDevice;
                            break;
                        }

                    // PCL image step, following the same pattern as flash.
                    case UpdateLoopStates.SendPclImageUpdateToDevice:
                        {
                            mErrorCode = 0;
                            mErrorMsg = "";
                            if (mHasPclImageFileToUpdate)
                            {

                                if (SendUpdatesToDevice(FileTypes.PclImage))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendPclImageUpdateToDeviceSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendPclImageUpdateToDeviceError;
                                }
                                tsPbar.Value = 0;
                                tsPbar.Visible = false;
                                tsStatusLabel.Text = "";
                                tsStatusLabel2.Text = "";
                            }
                            else
                            {
                                // No PCL image: move to the preload step.
                                mUpdateLoopStatus = UpdateLoopStates.SendPreloadUpdateToDevice;
                            }
                            Application.DoEvents();
                            break;
                        }

                    case UpdateLoopStates.SendPclImageUpdateToDeviceError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while sending pcl image updates to the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendPclImageUpdateToDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SendPreloadUpdateToDevice;
                            break;
                        }

                    // Preload step, following the same pattern.
                    case UpdateLoopStates.SendPreloadUpdateToDevice:
                        {
                            mErrorCode = 0;
                            mErrorMsg = "";
                            if (mHasPreloadToUpdate)
                            {

                                if (SendUpdatesToDevice(FileTypes.Preload))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendPreloadUpdateToDeviceSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendPreloadUpdateToDeviceError;
                                }
                                tsPbar.Value = 0;
                                tsPbar.Visible = false;
                                tsStatusLabel.Text = "";
                                tsStatusLabel2.Text = "";
                            }
                            else
                            {
                                // No preload: move to the KAM database step.
                                mUpdateLoopStatus = UpdateLoopStates.SendKamDbUpdateToDevice;
                            }
                            Application.DoEvents();
                            break;
                        }

                    case UpdateLoopStates.SendPreloadUpdateToDeviceError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while sending preload updates to the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendPreloadUpdateToDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SendKamDbUpdateToDevice;
                            break;
                        }

                    // KAM database step; the file type passed is FileTypes.KpdDatabase.
                    case UpdateLoopStates.SendKamDbUpdateToDevice:
                        {
                            mErrorCode = 0;
                            mErrorMsg = "";
                            if (mHasKamDbToUpdate)
                            {
                                // The KAM database is verified before it is sent.
                                VerifyKamDatabase();
                                if (SendUpdatesToDevice(FileTypes.KpdDatabase))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendKamDbUpdateToDeviceSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendKamDbUpdateToDeviceError;
                                }
                                tsPbar.Value = 0;
                                tsPbar.Visible = false;
                                tsStatusLabel.Text = "";
                                tsStatusLabel2.Text = "";
                            }
                            else
                            {
                                // No KAM database: move to the DLC step.
                                mUpdateLoopStatus = UpdateLoopStates.SendDlcFile;
                            }
                            Application.DoEvents();
                            break;
                        }

                    case UpdateLoopStates.SendKamDbUpdateToDeviceError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while sending KAM database updates to the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendKamDbUpdateToDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SendDlcFile;
                            break;
                        }

                    // DLC step: the last file update before the post-file restart decision.
                    case UpdateLoopStates.SendDlcFile:
                        {

                            // A DLC update needs a non-empty DlcBlb payload. If it is null or
                            // empty, the step is skipped without an error.
                            if (mDeviceDetailsIn.HasPicDlcUpdate && mDeviceDetailsIn.DlcBlb != null && mDeviceDetailsIn.DlcBlb.Length > 0)
                            {
                                // SendDlcBlbToDevice's result picks the next state.
                                if (SendDlcBlbToDevice())
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendDlcFileSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SendDlcFileError;
                                }
                            }
                            else
                            {
                                // A skipped DLC goes to the restart decision.
                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterPreloadUpdate;
                            }
                            break;
                        }

                    case UpdateLoopStates.SendDlcFileError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An error occurred while sending DLC chip updates to the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendDlcFileSuccess:
                        {
                            AddStatusMsg("DLC chip updates successfully written to Tuner." + newLine);
                            mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterPreloadUpdate;
                            break;
                        }


                    case UpdateLoopStates.RestartDeviceAfterPreloadUpdate:
                        {
                            // After file updates, the tuner is restarted only when more device
                            // work follows. A DLC update waits 20 s; other files wait 5 s for the
                            // preload buffers to flush.
                            if (mHasFlashToUpdate || mHasKamDbToUpdate || mHasPclImageFileToUpdate || mHasPreloadToUpdate || mDeviceDetailsIn.HasPicDlcUpdate)
                            {
                                // The restart is needed only if loader, flag, re-initialize or DLC
                                // work follows. For example, a flash update with no loader work
                                // skips the restart and goes to the loader tune check.
                                if (mHasTuneFileToUpdate || mDeviceDetailsIn.ResetEcmFlags || mDeviceDetailsIn.ResetMarriedVIN || updateAllowBackToStock ||
                                    updateCalReaderMode || updateCalNameEncryptionMode || mDeviceDetailsIn.HasPicDlcUpdate || updateFullReadMode)
                                {
                                    Application.DoEvents();
                                    // DLC updates wait 20000 ms; other files wait 5000 ms.
                                    if (mDeviceDetailsIn.HasPicDlcUpdate)
                                    {
                                        AddStatusMsg("Updating DLC file, this will take about 20 seconds, please wait..." + newLine);
                                        Application.DoEvents();
                                        mPP4FtdiComm.SetHardwareLines();
                                        WaitTimer(20000, "Updating DLC");
                                    }
                                    else
                                    {
                                        
                                        AddStatusMsg("Flushing preload buffers, this will take about 5-10 seconds, please wait..." + newLine);
                                            
                                        Application.DoEvents();
                                        mPP4FtdiComm.SetHardwareLines();
                                        WaitTimer(5000, "Flushing data");
                                    }

                                    tsStatusLabel.Text = "Scanning for a connected Tuner...";
                                    tsPbar.Value = 0;
                                    AddStatusMsg("Restarting and reconnecting to the Tuner to prepare for remaining updates, please wait..." + newLine);
                                    Application.DoEvents();
                                    Thread.Sleep(50); //wait for 50 milliseconds
                                    // Same reconnect sequence and 0x22A to 0x22C codes as the
                                    // earlier restart.
                                    if (!ReScanForDevice(false))
                                    {
                                        mErrorCode = 0x22A;
                                        mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterPreloadUpdateError;
                                    }
                                    else
                                    {
                                        if (!GetDeviceInformationAfterCcUpdate())
                                        {
                                            mErrorCode = 0x22B;
                                            mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterPreloadUpdateError;
                                        }
                                        else
                                        {
                                            if (!SetBaudRate())
                                            {
                                                mErrorCode = 0x22C;
                                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterPreloadUpdateError;
                                            }
                                            else
                                            {
                                                mDeviceDetailsIn.TransactionId = mPP4FtdiComm.mSeed + mDeviceDetailsIn.DeviceSerialNumber;
                                                mDeviceDetailsIn.DeviceApplicationVersionUint = mDeviceDetailsOut.DeviceApplicationVersionUint;
                                                mDeviceDetailsIn.CoreVersionUintShort = mDeviceDetailsOut.CoreVersionUintShort;
                                                mDeviceDetailsIn.CoreVersionUint = mDeviceDetailsOut.CoreVersionUint;

                                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterPreloadUpdateSuccess;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Files were sent, but nothing that follows needs a restart.
                                    mUpdateLoopStatus = UpdateLoopStates.CheckForLoaderTunedFileUpdates;
                                }
                            }
                            else
                            {
                                // No file updates at all: no restart.
                                mUpdateLoopStatus = UpdateLoopStates.CheckForLoaderTunedFileUpdates;
                            }

                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterPreloadUpdateError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }
                            WriteError(mErrorCode, null);
                            AddStatusMsg("An error occurred while restarting the Tuner for remaining file updates after preload flush." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterPreloadUpdateSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.CheckForLoaderTunedFileUpdates;
                            break;
                        }

                    // Loader-delivery devices go through the tune-file steps; other devices go
                    // straight to re-initialize.
                    case UpdateLoopStates.CheckForLoaderTunedFileUpdates:
                        {
                            if (mDeviceDetailsIn.IsLoaderDeliveryDevice)
                            {
                                // Reset requests write all PCM flags as 0. The short sleep gives
                                // the tuner time between that command and the next one.
                                if (mDeviceDetailsIn.ResetEcmFlags || mDeviceDetailsIn.ResetMarriedVIN )
                                {
                                    // This write happens even when no tune files are sent.
                                    SetPcmFlags(0, false);
                                    Thread.Sleep(100);
                                }

                                if (mHasTuneFileToUpdate)
                                {
                                    if (mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates == 1)
                                    {
                                        AddStatusMsg(newLine + "There is 1 new tune file to update......" + newLine);
                                    }
                                    else
                                    {
                                        AddStatusMsg(newLine + "There are " + mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates.ToString() + " new tune files to update......" + newLine);
                                    }
                                    // Tune files are downloaded from the server next.
                                    mUpdateLoopStatus = UpdateLoopStates.GetLoaderTunedFileUpdatesFromServer;
                                }
                                else
                                {
                                    AddStatusMsg("There are no new tune files to update......" + newLine);
                                    // No tune files: the flag and tune steps are skipped.
                                    mUpdateLoopStatus = UpdateLoopStates.ReInitializeDevice;
                                }
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.ReInitializeDevice;
                            }

                            break;
                        }

                    case UpdateLoopStates.GetLoaderTunedFileUpdatesFromServer:
                        {
                            // The helper's bool result picks the next state.
                            if (GetLoaderTunedFileDownloadInfoFromUdapteServer())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetLoaderTunedFileUpdatesFromServerSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetLoaderTunedFileUpdatesFromServerError;
                            }
                            break;
                        }

                    case UpdateLoopStates.GetLoaderTunedFileUpdatesFromServerError:
                        {
                            AddStatusMsg("An error occurred while downloading tune file(s) from update server.." + newLine);
                            // If the helper set no code, a default per step is used (279, 288 to
                            // 294, 280 to 283) so the failure is always logged with a nonzero
                            // code.
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 279;
                            }
                            WriteError(mErrorCode, null);
                            // A download failure ends the session directly, without the failure
                            // state.
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.GetLoaderTunedFileUpdatesFromServerSuccess:
                        {
                            // Downloaded files are checked before anything is written to the
                            // tuner.
                            mUpdateLoopStatus = UpdateLoopStates.VerifyFileChecksum;
                            break;
                        }


                    case UpdateLoopStates.VerifyFileChecksum:
                        {
                            AddStatusMsg("Verifying file(s)..." + newLine);
                            Application.DoEvents();

                            UInt32 verifyCs = 0;
                            // The break only leaves the for loop. The state has already been set
                            // to failure, and mErrorCode 278 keeps the check below from
                            // overwriting it. This relies on mErrorCode being 0 on entry unless a
                            // mismatch was found.
                            for (int ii = 0; ii < mDownLoadFileDetals.Length; ii++)
                            {
                                // Each file's computed checksum must equal the checksum that came
                                // with it.
                                verifyCs = CalculateFileChecksums(mDownLoadFileDetals[ii].File);
                                if (verifyCs != mDownLoadFileDetals[ii].FileChecksum)
                                {
                                    AddStatusMsg("Downloaded tune file appears to be corrupted, checksums do not match..." + newLine);
                                    mErrorCode = 278;
                                    mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                                    Application.DoEvents();
                                    WriteError(mErrorCode, null);
                                    break;
                                }
                            }

                            if (mErrorCode == 0)
                            {
                                AddStatusMsg("New tune file(s) verified OK..." + newLine);
                                Application.DoEvents();
                                // All files matched: the flag steps start with the PCM flags.
                                mUpdateLoopStatus = UpdateLoopStates.ReadPcmFlagsFromDevice;
                            }

                            break;
                        }

                    case UpdateLoopStates.ReadPcmFlagsFromDevice:
                        {
                            // A zero updating mask means no PCM tunes are in this update, so the
                            // PCM flag steps are skipped.
                            if (mUpdatingPcmFlags == 0)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.ReadTcmFlagsFromDevice;
                            }
                            else
                            {
                                AddStatusMsg("Reading current PCM tune file status..." + newLine);
                                // The two-byte array is replaced by the helper's result.
                                byte[] pcmFlags = new byte[2];
                                currentPcmFlags = 0;
                                pcmFlags = GetPcmFLagsFromDevice();
                                // Byte 0 reports whether the read worked and byte 1 holds the
                                // flags. On HW2129 hardware a failed read is treated as "no flags
                                // set".
                                if (pcmFlags[0] > 0)
                                {
                                    currentPcmFlags = pcmFlags[1];
                                    mUpdateLoopStatus = UpdateLoopStates.ReadPcmFlagsFromDeviceSuccess;
                                }
                                else
                                {
                                    // Other hardware treats a failed read as an error.
                                    if (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2129)
                                    {
                                        currentPcmFlags = 0;
                                        mUpdateLoopStatus = UpdateLoopStates.ReadPcmFlagsFromDeviceSuccess;
                                    }
                                    else
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.ReadPcmFlagsFromDeviceError;
                                    }
                                }
                            }
                            break;
                        }

                    case UpdateLoopStates.ReadPcmFlagsFromDeviceError:
                        {
                            AddStatusMsg("An error occurred while reading the current PCM tune file status for the loader..." + newLine);
                            // Default code 288 is used if the read set none.
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 288;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.ReadPcmFlagsFromDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.ClearPcmFlagsForNewTunes;
                            break;
                        }

                    case UpdateLoopStates.ClearPcmFlagsForNewTunes:
                        {
                            // No flags set, so nothing needs clearing.
                            if (currentPcmFlags == 0)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.ClearPcmFlagsForNewTunesSuccess;
                            }
                            else
                            {
                                AddStatusMsg("Setting PCM tune file flags prior to update..." + newLine);
                                // This clears only the bits of the tunes being replaced. For
                                // example, current 0x0F with updating 0x03 gives 0x0C. If nothing
                                // would change, the write is skipped.
                                byte invertFlags = (byte)(mUpdatingPcmFlags ^ 0xffff);
                                invertFlags = (byte)(currentPcmFlags & invertFlags);
                                // For example, current 0x0C with updating 0x03 gives 0x0C again,
                                // so the write is skipped and the flow goes straight to the TCM
                                // read.
                                if (invertFlags != currentPcmFlags)
                                {
                                    // The form's SetPcmFlags writes the cleared byte with false,
                                    // the same option used by the reset write.
                                    if (SetPcmFlags(invertFlags, false))
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.ClearPcmFlagsForNewTunesSuccess;
                                    }
                                    else
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.ClearPcmFlagsForNewTunesError;
                                    }

                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.ReadTcmFlagsFromDevice;
                                }
                            }
                            break;
                        }

                    case UpdateLoopStates.ClearPcmFlagsForNewTunesError:
                        {
                            AddStatusMsg("An error occurred while clearing the current PCM tune file status for the loader..." + newLine);
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 289;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.ClearPcmFlagsForNewTunesSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.ReadTcmFlagsFromDevice;
                            break;
                        }

                   // Mirror of the PCM read, using mUpdatingTcmFlags and GetTcmFLagsFromDevice.
                   case UpdateLoopStates.ReadTcmFlagsFromDevice:
                        {
                            if (mUpdatingTcmFlags == 0)
                            {
                                // No TCM tunes: go on to set the device status.
                                mUpdateLoopStatus = UpdateLoopStates.SetDeviceStatusForLoaderTunedFile;
                            }
                            else
                            {
                                AddStatusMsg("Reading current TCM tune file status..." + newLine);
                                byte[] tcmFlags = new byte[2];
                                currentTcmFlags = 0;
                                tcmFlags = GetTcmFLagsFromDevice();
                                if (tcmFlags[0] > 0)
                                {
                                    currentTcmFlags = tcmFlags[1];
                                    mUpdateLoopStatus = UpdateLoopStates.ReadTcmFlagsFromDeviceSuccess;
                                }
                                else
                                {
                                    if ((mDeviceDetailsIn.HardwareType == HardwareTypes.HW2129))
                                    {
                                        currentTcmFlags = 0;
                                        mUpdateLoopStatus = UpdateLoopStates.ReadTcmFlagsFromDeviceSuccess;
                                    }
                                    else
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.ReadTcmFlagsFromDeviceError;
                                    }
                                }
                            }
                            break;
                        }

                    case UpdateLoopStates.ReadTcmFlagsFromDeviceError:
                        {
                            AddStatusMsg("An error occurred while reading the current TCM tune file status for the loader..." + newLine);
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 290;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.ReadTcmFlagsFromDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.ClearTcmFlagsForNewTunes;
                            break;
                        }

                    case UpdateLoopStates.ClearTcmFlagsForNewTunes:
                        {
                            if (currentTcmFlags == 0)
                            {
                                mUpdateLoopStatus = UpdateLoopStates.ClearTcmFlagsForNewTunesSuccess;
                            }
                            else
                            {
                                AddStatusMsg("Setting TCM tune file flags prior to update..." + newLine);
                                // Same clearing math as PCM: updating 0x01 on current 0x03 writes
                                // 0x02.
                                byte invertFlags = (byte)(mUpdatingTcmFlags ^ 0xffff);
                                invertFlags = (byte)(currentTcmFlags & invertFlags);
                                if (invertFlags != currentTcmFlags)
                                {
                                    if (SetTcmFlags(invertFlags, false))
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.ClearTcmFlagsForNewTunesSuccess;
                                    }
                                    else
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.ClearTcmFlagsForNewTunesError;
                                    }

                                }
                                else
                                {
                                    // Nothing to clear: the write is skipped.
                                    mUpdateLoopStatus = UpdateLoopStates.SetDeviceStatusForLoaderTunedFile;
                                }
                            }
                            break;
                        }

                    case UpdateLoopStates.ClearTcmFlagsForNewTunesError:
                        {
                            AddStatusMsg("An error occurred while clearing the current TCM tune file status for the loader..." + newLine);
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 291;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.ClearTcmFlagsForNewTunesSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SetDeviceStatusForLoaderTunedFile;
                            break;
                        }
                    // Starts the tune send sequence: set status, build details, send details, send
                    // files.
                    case UpdateLoopStates.SetDeviceStatusForLoaderTunedFile:
                        {
                            AddStatusMsg("Preparing to send new tune file(s) to loader..." + newLine);
                            // The device status must be set before the tune file details and files
                            // are sent.
                            if (SetDeviceStatusForPreLoad(""))
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SetDeviceStatusForLoaderTunedFileSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SetDeviceStatusForLoaderTunedFileError;
                            }
                            break;
                        }

                    case UpdateLoopStates.SetDeviceStatusForLoaderTunedFileError:
                        {
                            AddStatusMsg("An error occurred while setting up tune file info..." + newLine);
                            if (mErrorCode == 0)
                            {
                                // Default code 280.
                                mErrorCode = 280;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SetDeviceStatusForLoaderTunedFileSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SetupLoaderTunedFileInfo;
                            break;
                        }

                    case UpdateLoopStates.SetupLoaderTunedFileInfo:
                        {
                            AddStatusMsg("Building new tune file details..." + newLine);
                            // SetupLoaderTunedFileInfo builds the details that are sent next.
                            if (SetupLoaderTunedFileInfo())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SetupLoaderTunedFileInfoSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SetupLoaderTunedFileInfoError;
                            }
                            break;
                        }

                    case UpdateLoopStates.SetupLoaderTunedFileInfoError:
                        {
                            AddStatusMsg("An error occurred while setting up new tune file details..." + newLine);
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 281;
                            }
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            WriteError(mErrorCode, null);
                            break;
                        }

                    case UpdateLoopStates.SetupLoaderTunedFileInfoSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SendLoaderTunedFileInfoToDevice;
                            break;
                        }

                    case UpdateLoopStates.SendLoaderTunedFileInfoToDevice:
                        {
                            AddStatusMsg("Sending new tune file details to the Tuner..." + newLine);
                            // The details go to the tuner before the files themselves.
                            if (SendLoaderTunedFileInfoToDevice())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendLoaderTunedFileInfoToDeviceSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendLoaderTunedFileInfoToDeviceError;
                            }
                            break;
                        }


                    case UpdateLoopStates.SendLoaderTunedFileInfoToDeviceError:
                        {
                            AddStatusMsg("An error occurred while sending new tune file details to the Tuner..." + newLine);
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 282;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendLoaderTunedFileInfoToDeviceSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SendLoaderTunedFileToDevice;
                            break;
                        }


                    case UpdateLoopStates.SendLoaderTunedFileToDevice:
                        {
                            // Cleared before sending. The send sets it when a tune was written as
                            // a KAM database, and the success state then runs ReadPclForKamClose.
                            mHasTuneFileWrittenAsKamDb = false;
                            // SendLoaderTunedFilesToDevice writes the downloaded tune files.
                            if (SendLoaderTunedFilesToDevice())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendLoaderTunedFileToDeviceSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.SendLoaderTunedFileToDeviceError;
                            }
                            break;
                        }

                    case UpdateLoopStates.SendLoaderTunedFileToDeviceError:
                        {
                            AddStatusMsg("An error occurred while sending new tune file(s) to the Tuner..." + newLine);
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 283;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendLoaderTunedFileToDeviceSuccess:
                        {
                            if (mHasTuneFileWrittenAsKamDb)
                            {
                                // ReadPclForKamClose runs only when a tune was written as a KAM
                                // database.
                                ReadPclForKamClose();
                            }
                            // Custom names come next on every path.
                            mUpdateLoopStatus = UpdateLoopStates.SendCustomNames;
                            break;
                        }

                    case UpdateLoopStates.SendCustomNames:
                        {

                            // Custom and file names are only sent to 2368 hardware with a core
                            // newer than 0x219. Older cores go straight to the flush step.
                            if ( (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V1) || (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V2))
                            {
                                // For example, core 0x21A sends names, while 0x219 skips to the
                                // flush.
                                if (mDeviceDetailsIn.CoreVersionUintShort > 0x219)
                                {
                                    if (SetLoaderCustomAndFileNames())
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.SendCustomNamesSuccess;
                                    }
                                    else
                                    {
                                        mUpdateLoopStatus = UpdateLoopStates.SendCustomNamesError;
                                    }
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.FlushTunedFilesFor2368Hardware;
                                }
                            }
                            else
                            {
                                // Other hardware skips the names and the flush and goes to the
                                // flag write.
                                mUpdateLoopStatus = UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdate;
                            }
                                
                            break;

                        }

                    case UpdateLoopStates.SendCustomNamesError:
                        {
                            AddStatusMsg("An error occurred while sending custom and file names to the loader..." + newLine);
                            if (mErrorCode == 0)
                            {
                                mErrorCode = 292;
                            }
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendCustomNamesSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.FlushTunedFilesFor2368Hardware;
                            break;
                        }

                    // 2368 flush: the flags are written with the flush option, then the loop
                    // waits.
                    case UpdateLoopStates.FlushTunedFilesFor2368Hardware:
                     {
                         if ((mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V1) || (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V2))
                         {

                             tsStatusLabel.Text = "Finalizing Tune File Update, Please Wait...";
                             Application.DoEvents();
                             // On 2368 hardware, the restored flags are written with the flush
                             // option, then the loop waits mFlushTime. mFlushTime is reset so the
                             // completion step does not wait a second time. Only one of PCM or TCM
                             // is flushed, with PCM checked first.
                             if (mUpdatingPcmFlags > 0)
                             {
                                 newPcmFlags = 0;
                                 newPcmFlags = (byte)(currentPcmFlags | mUpdatingPcmFlags);
                                 // The comm object's SetPcmFlags is called directly here with
                                 // true; its result is not checked.
                                 mPP4FtdiComm.SetPcmFlags(newPcmFlags, true);
                                 Application.DoEvents();
                                 WaitTimer(mFlushTime);
                                 mFlushTime = 0;
                             }
                             else if (mUpdatingTcmFlags > 0)
                             {
                                 newTcmFlags = 0;
                                 newTcmFlags = (byte)(currentTcmFlags | mUpdatingTcmFlags);
                                 mPP4FtdiComm.SetTcmFlags(newTcmFlags, true);
                                 Application.DoEvents();
                                 WaitTimer(mFlushTime);
                                 mFlushTime = 0;
                             }
                         }
                         // Both hardware paths then write the flags normally.
                         mUpdateLoopStatus = UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdate;
                         break;
                     }

                     // Restores the tune flags after the send. On 2368 hardware this follows the
                     // flush write with the same value.
                     case UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdate:
                     {
                         if ( mUpdatingPcmFlags > 0)
                         {
                             newPcmFlags = 0;
                             // The updated tune bits are set again on top of the flags read
                             // earlier. For example, 0x0C OR 0x03 gives 0x0F.
                             newPcmFlags = (byte)(currentPcmFlags | mUpdatingPcmFlags);

                             // A failed write goes to the error state at once; the break leaves
                             // the switch, so the TCM write is skipped.
                             if (!mPP4FtdiComm.SetPcmFlags(newPcmFlags,false))
                             {
                                 mUpdateLoopStatus = UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdateError;
                                 break;
                             }
                         }
                         if (mUpdatingTcmFlags > 0)
                         {
                             newTcmFlags = 0;
                             newTcmFlags = (byte)(currentTcmFlags | mUpdatingTcmFlags);

                             if (!mPP4FtdiComm.SetTcmFlags(newTcmFlags, false))
                             {
                                 mUpdateLoopStatus = UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdateError;
                                 break;
                             }
                         }
                         mUpdateLoopStatus = UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdateSuccess;
                         break;
                     }

                    case UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdateError:
                        {
                            AddStatusMsg("An error occurred while sending the ECU setup flags to the Tuner..." + newLine);
                            // No code is set here; mErrorCode holds whatever the last step left.
                            WriteError(mErrorCode, null);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.SendEcmFlagsAfterLoaderTunedFileUpdateSuccess:
                        {
                            // Re-initialize is checked next.
                            mUpdateLoopStatus = UpdateLoopStates.ReInitializeDevice;
                            break;
                        }

                    // Runs only when the server asks to reset the married VIN.
                    case UpdateLoopStates.ReInitializeDevice:
                        {
                            if (mDeviceDetailsIn.ResetMarriedVIN)
                            {
                                // Re-initialize is refused on HW2129 hardware and on cores below
                                // 0x219. The flow then continues with the loader settings instead
                                // of failing.
                                if (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2129)
                                {
                                    MessageBox.Show(this,
                                    "The Tuner's firmware doesn't support Re-Initializing.\r\nPlease contact Tech Support",
                                    "Re-Initialization Not Supported On 2129 Hardware",
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);

                                    AddStatusMsg("The Tuner's firmware does not support re-initialization..." + newLine);
                                    mUpdateLoopStatus = UpdateLoopStates.SetCalReaderMode;
                                }
                                else
                                {
                                    // For example, core 0x218 is refused and 0x219 goes ahead.
                                    if (mDeviceDetailsIn.CoreVersionUintShort < 0x219)
                                    {
                                        MessageBox.Show(this,
                                        "The Tuner's core software doesn't support Re-Initializing.\r\nPlease contact Tech Support",
                                        "Re-Initialization Not Supported in Core " + mDeviceDetailsIn.CoreVersionUintShort.ToString("X"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);

                                        AddStatusMsg("The Tuner's core software does not support re-initialization..." + newLine);

                                        mUpdateLoopStatus = UpdateLoopStates.SetCalReaderMode;
                                    }
                                    else
                                    {
                                        // A differing, non-empty part number from the server is
                                        // written first. mPartNumberMissing records that the
                                        // device had none.
                                        if (mDeviceDetailsIn.PartNumber != mDeviceDetailsOut.PartNumber && mDeviceDetailsIn.PartNumber != "")
                                        {
                                            AddStatusMsg("Updating part number.." + newLine);
                                            // WritePartNumberToPclImage writes the server's part
                                            // number before ReInitializeDevice runs.
                                            WritePartNumberToPclImage(mDeviceDetailsIn.PartNumber);
                                            mRepairedPartNumber = true;
                                            if (mDeviceDetailsOut.PartNumber == "")
                                            {
                                                mPartNumberMissing = true;
                                            }
                                        }

                                        // ReInitializeDevice's result picks the next state.
                                        if (ReInitializeDevice())
                                        {
                                            mUpdateLoopStatus = UpdateLoopStates.ReInitializeDeviceSuccess;
                                        }
                                        else
                                        {
                                            mUpdateLoopStatus = UpdateLoopStates.ReInitializeDeviceError;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // No re-initialize request: continue with the loader settings.
                                mUpdateLoopStatus = UpdateLoopStates.SetCalReaderMode;
                            }
                            break;
                        }

                    case UpdateLoopStates.ReInitializeDeviceError:
                        {
                            if (mErrorCode == 0)
                            {
                                // Default code 294.
                                mErrorCode = 294;
                            }
                            WriteError(mErrorCode, null);
                            AddStatusMsg("An error occurred while reinitializing the device..." + newLine);

                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.ReInitializeDeviceSuccess:
                        {
                            AddStatusMsg("ReInitialization data written to device..." + newLine);
                            // The flag is flushed before restarting.
                            mUpdateLoopStatus = UpdateLoopStates.FlushReInitFlagToSdCard;
                            break;
                        }

                    case UpdateLoopStates.FlushReInitFlagToSdCard:
                        {
                            AddStatusMsg("Flushing data..." + newLine);
                            Application.DoEvents();

                            // The 3000 ms close gives the re-initialize flag time to be flushed to
                            // the SD card before the restart.
                            mPP4FtdiComm.CloseDevice(3000);
                            Application.DoEvents();
                            mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterReInitFlush;
                            break;
                        }

                    // Reconnects after the flush; a failure here sets code 0x246.
                    case UpdateLoopStates.RestartDeviceAfterReInitFlush:
                        {
                            AddStatusMsg("Restarting Tuner..." + newLine);
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "Scanning for a connected Tuner...";
                            tsPbar.Value = 0;
                            AddStatusMsg("Restarting and reconnecting to the Tuner to complete the re-initialization process..." + newLine);
                            Application.DoEvents();
                            Thread.Sleep(50); //wait for 50 milliseconds
                            if (!ReScanForDevice(false))
                            {
                                mErrorCode = 0x246;
                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterReInitFlushError;
                            }
                            else
                            {
                                // Only the transaction id and application version are refreshed
                                // here. VerifyReInit reads the core versions again after the
                                // initialize wait.
                                mDeviceDetailsIn.TransactionId = mPP4FtdiComm.mSeed + mDeviceDetailsIn.DeviceSerialNumber;
                                mDeviceDetailsIn.DeviceApplicationVersionUint = mDeviceDetailsOut.DeviceApplicationVersionUint;

                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterReInitFlushSuccess;
                            }
                            break;
                        }


                    case UpdateLoopStates.RestartDeviceAfterReInitFlushError:
                        {
                            // A reconnect failure counts as a failed re-initialize.
                            mUpdateLoopStatus = UpdateLoopStates.ReInitError;
                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterReInitFlushSuccess:
                        {
                            AddStatusMsg("Initializing application data, this will take about 10-15 seconds, please wait..." + newLine);
                            Application.DoEvents();
                            mPP4FtdiComm.SetHardwareLines();
                            // A 12000 ms initialize wait, the same as after a core plus executable
                            // update.
                            WaitTimer(12000, "Initializing data");
                            mUpdateLoopStatus = UpdateLoopStates.VerifyReInit;
                            break;
                        }

                    // Reconnects and reads the device again to check the result.
                    case UpdateLoopStates.VerifyReInit:
                        {

                            AddStatusMsg("Verifying re-initialization..." + newLine);
                            Application.DoEvents();
                            Thread.Sleep(50); //wait for 50 milliseconds

                            if (!ReScanForDevice(false))
                            {
                                mErrorCode = 0x22A;
                                mUpdateLoopStatus = UpdateLoopStates.ReInitError;

                            }
                            else
                            {
                                if (!GetDeviceInformationAfterCcUpdate())
                                {
                                    mErrorCode = 0x247;
                                    mUpdateLoopStatus = UpdateLoopStates.ReInitError;

                                }
                                else
                                {
                                    // The core versions are refreshed from the new read.
                                    mDeviceDetailsIn.CoreVersionUintShort = mDeviceDetailsOut.CoreVersionUintShort;
                                    mDeviceDetailsIn.CoreVersionUint = mDeviceDetailsOut.CoreVersionUint;

                                    // Re-initialize counts as successful only if the device no
                                    // longer reports itself as programmed. Otherwise it fails with
                                    // error 295.
                                    if (!mDeviceDetailsOut.DeviceIsProgrammed)
                                    {
                                        AddStatusMsg("Tuner has been reinitialized..." + newLine);
                                        mUpdateLoopStatus = UpdateLoopStates.ReInitSucess;
                                    }
                                     else
                                    {
                                        mErrorCode = 295;
                                        AddStatusMsg("Tuner re-initialization failed..." + newLine);
                                        mUpdateLoopStatus = UpdateLoopStates.ReInitError;
                                    }
                                }
                            }
                            break;
                        }

                    case UpdateLoopStates.ReInitError:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            // mReintSuccess false makes the completion summary report
                            // re-initialize as failed.
                            mReintSuccess = false;
                            break;
                        }

                    case UpdateLoopStates.ReInitSucess:
                        {
                            // Re-initialize clears the flags, so the updated PCM tune bits are
                            // written again. A failure here is only logged and does not stop the
                            // flow.
                            if (mDeviceDetailsIn.IsLoaderDeliveryDevice && mHasTuneFileToUpdate && mUpdatingPcmFlags > 0)
                            {
                                newPcmFlags = 0;
                                newPcmFlags = (byte)(currentPcmFlags | mUpdatingPcmFlags);
                                if (!mPP4FtdiComm.SetPcmFlags(newPcmFlags, false))
                                {
                                    AddStatusMsg("An error occurred while sending the ECU setup flags to the Tuner after Reinit..." + newLine);
                                    // mErrorCode is logged as it stands; this step does not set
                                    // one.
                                    WriteError(mErrorCode, null);
                                }
                                else
                                {
                                    AddStatusMsg("Updated ECU setup flags after Reinit..." + newLine);
                                }
                            }
                            mUpdateLoopStatus = UpdateLoopStates.SetCalReaderMode;
                            // Recorded for the completion summary.
                            mReintSuccess = true;
                            break;
                        }

                    case UpdateLoopStates.SetCalReaderMode:
                        {
                            // Only written when the server sent a setting.
                            if (updateCalReaderMode)
                            {

                                // LoaderCalReaderMode is 1 for on and 0 for off. Any other value
                                // leaves calModeBool at its previous value.
                                if (mDeviceDetailsIn.LoaderCalReaderMode == 1)
                                {
                                    calModeBool = true;
                                }
                                else if (mDeviceDetailsIn.LoaderCalReaderMode == 0)
                                {
                                    calModeBool = false;
                                }
                                // The log shows the bool that is about to be written.
                                AddStatusMsg("Setting Cal Reader Mode To " + calModeBool.ToString() + "..." + newLine);

                                if (SetLoaderCalReaderMode(calModeBool))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetCalReaderModeSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetCalReaderModeError;
                                }

                            }
                            else
                            {
                                // No cal-reader setting: the allow-back-to-stock step comes next.
                                mUpdateLoopStatus = UpdateLoopStates.SetAllowBtsFlag;
                            }
                            break;

                        }

                    case UpdateLoopStates.SetCalReaderModeError:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            // Failure goes to the failure state; this state sets no error code of
                            // its own.
                            AddStatusMsg("Set Cal Reader Mode Failed..." + newLine);

                            break;
                        }

                    case UpdateLoopStates.SetCalReaderModeSuccess:
                        {
                            AddStatusMsg("Set Cal Reader Mode " + calModeBool.ToString() + " Success..." + newLine);

                            mUpdateLoopStatus = UpdateLoopStates.SetAllowBtsFlag;

                            break;

                        }



                    case UpdateLoopStates.SetAllowBtsFlag:
                        {
                            if (updateAllowBackToStock)
                            {
                                // 1 means allow and 0 means block. A value of 2 still triggers the
                                // write, with allowBtsBool left false.
                                if (mDeviceDetailsIn.AllowBtsForLoader == 1)
                                {
                                    allowBtsBool = true;
                                }
                                else if (mDeviceDetailsIn.AllowBtsForLoader == 0)
                                {
                                    allowBtsBool = false;
                                }

                                AddStatusMsg("Setting Allow Back To Stock Value To " + allowBtsBool.ToString() + "..." + newLine);

                                if (SetAllowBackToStock(allowBtsBool))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetAllowBtsFlagSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetAllowBtsFlagError;
                                }

                            }
                            else
                            {
                                // No setting: go to the restart check for encryption and full
                                // read.
                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterTuneFileUpdate;
                            }
                            break;

                        }

                    case UpdateLoopStates.SetAllowBtsFlagError:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            AddStatusMsg("Set Allow Back To Stock " + allowBtsBool.ToString() + " Failed..." + newLine);

                            break;
                        }

                    case UpdateLoopStates.SetAllowBtsFlagSuccess:
                        {
                            AddStatusMsg("Set Allow Back To Stock to  " + allowBtsBool.ToString() + " Success..." + newLine);

                            mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterTuneFileUpdate;

                            break;

                        }

                    case UpdateLoopStates.RestartDeviceAfterTuneFileUpdate:
                        {
                            // A restart between the tune files and the encryption and full-read
                            // settings happens only when tune files were sent.
                            if (updateCalNameEncryptionMode || updateFullReadMode)
                            {
                                if (mHasTuneFileToUpdate)
                                {
                                    // The tuner is restarted with a 1000 ms wait, then rescanned.
                                    mPP4FtdiComm.SetHardwareLines();
                                    
                                    WaitTimer(1000, "Restarting...");
                                    tsStatusLabel.Text = "Scanning for a connected Tuner...";
                                    Application.DoEvents();
                                    tsPbar.Value = 0;
                                    AddStatusMsg("Restarting and reconnecting to the Tuner to prepare for remaining updates, please wait..." + newLine);
                                    Application.DoEvents();
                                    Thread.Sleep(50); //wait for 50 milliseconds
                                    if (!ReScanForDevice(false))
                                    {
                                        // Codes 0x24A, 0x24B and 0x24C mark the rescan, device
                                        // info and baud rate steps of this restart.
                                        mErrorCode = 0x24A;
                                        mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterTuneFileUpdateError;
                                    }
                                    else
                                    {
                                        if (!GetDeviceInformationAfterCcUpdate())
                                        {
                                            mErrorCode = 0x24B;
                                            mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterTuneFileUpdateError;
                                        }
                                        else
                                        {
                                            if (!SetBaudRate())
                                            {
                                                mErrorCode = 0x24C;
                                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterTuneFileUpdateError;
                                            }
                                            else
                                            {
                                                mDeviceDetailsIn.TransactionId = mPP4FtdiComm.mSeed + mDeviceDetailsIn.DeviceSerialNumber;
                                                mDeviceDetailsIn.DeviceApplicationVersionUint = mDeviceDetailsOut.DeviceApplicationVersionUint;
                                                mDeviceDetailsIn.CoreVersionUintShort = mDeviceDetailsOut.CoreVersionUintShort;
                                                mDeviceDetailsIn.CoreVersionUint = mDeviceDetailsOut.CoreVersionUint;

                                                mUpdateLoopStatus = UpdateLoopStates.RestartDeviceAfterTuneFileUpdateSuccess;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No tune files were sent, so the settings are written without
                                    // a restart.
                                    mUpdateLoopStatus = UpdateLoopStates.SetCalNameEncryptionMode;
                                }
                            }
                            else
                            {
                                // Neither setting is pending: go to the configuration check.
                                mUpdateLoopStatus = UpdateLoopStates.CheckGmSkNf;
                            }
                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterTuneFileUpdateError:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }
                            WriteError(mErrorCode, null);
                            AddStatusMsg("An error occurred while restarting the Tuner for Cal Name Encryption Mode."  + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.RestartDeviceAfterTuneFileUpdateSuccess:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.SetCalNameEncryptionMode;

                            break;
                        }
                    case UpdateLoopStates.SetCalNameEncryptionMode:
                        {
                            if (updateCalNameEncryptionMode)
                            {
                                // 1 enables and 0 disables; other values keep the previous value.
                                if (mDeviceDetailsIn.LoaderCalNameEncryptionMode == 1)
                                {
                                    calNameEncryptionMode = true;
                                }
                                else if (mDeviceDetailsIn.LoaderCalNameEncryptionMode == 0)
                                {
                                    calNameEncryptionMode = false;
                                }
                                AddStatusMsg("Setting Calibration Name Encryption Mode To " + calNameEncryptionMode.ToString() + "..." + newLine);

                                // SetCalNameEncryptMode's result picks the next state.
                                if (SetCalNameEncryptMode(calNameEncryptionMode))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetCalNameEncryptionSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetCalNameEncryptionError;
                                }

                            }
                            else
                            {
                                // No encryption setting: full read comes next.
                                mUpdateLoopStatus = UpdateLoopStates.SetFullReadMode;
                            }
                            break;
                        }

                    case UpdateLoopStates.SetCalNameEncryptionError:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            AddStatusMsg("Calibration Name Encryption Mode Enabled to" + calNameEncryptionMode.ToString() + " Failed..." + newLine);

                            break;
                        }

                    case UpdateLoopStates.SetCalNameEncryptionSuccess:
                        {
                            AddStatusMsg("Calibration Name Encryption Mode Enabled to  " + calNameEncryptionMode.ToString() + " Success..." + newLine);

                            mUpdateLoopStatus = UpdateLoopStates.SetFullReadMode;

                            break;

                        }

                    case UpdateLoopStates.SetFullReadMode:
                        {
                            if (updateFullReadMode)
                            {
                                // When the cal-reader mode was just turned off, full read is
                                // forced off no matter what the server value is.
                                if (updateCalReaderMode && !calModeBool)
                                {
                                    fullReadMode = false;

                                }
                                else
                                {
                                    if (mDeviceDetailsIn.LoaderFullReadMode == 1)
                                    {
                                        fullReadMode = true;
                                    }
                                    else if (mDeviceDetailsIn.LoaderFullReadMode == 0)
                                    {
                                        fullReadMode = false;
                                    }
                                }

                                AddStatusMsg("Setting Full Reader Mode To " + fullReadMode.ToString() + "..." + newLine);

                                // SetFullReadMode's result picks the next state.
                                if (SetFullReadMode(fullReadMode))
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetFullReadModeSuccess;
                                }
                                else
                                {
                                    mUpdateLoopStatus = UpdateLoopStates.SetFullReadModeError;
                                }
                            }
                            else
                            {
                                // No full-read setting: go to the configuration check.
                                mUpdateLoopStatus = UpdateLoopStates.CheckGmSkNf;
                            }
                            break;
                        }

                    case UpdateLoopStates.SetFullReadModeError:
                        {
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            AddStatusMsg("Set Full Read Mode Failed..." + newLine);

                            break;
                        }

                    case UpdateLoopStates.SetFullReadModeSuccess:
                        {
                            AddStatusMsg("Set Full Read Mode " + fullReadMode.ToString() + " Success..." + newLine);

                            mUpdateLoopStatus = UpdateLoopStates.CheckGmSkNf;

                            break;

                        }

                    case UpdateLoopStates.CheckGmSkNf:
                     {
                         // Knf without Kupdate means the configuration is not yet supported, so
                         // the user is offered an email notice. With Kupdate, the configuration is
                         // written in the next state.
                         if (mDeviceDetailsIn.HasEcmKnf && !mDeviceDetailsIn.HasEcmKupdate)
                         {

                             // Yes opens the email dialog; No logs the opt-out.
                             if (MessageBox.Show(this,
                                     "This vehicle has a configuration that is not currently supported.\r\nAll the information required to support this configuration has been sent to our engineering team. New configurations are usually supported in less than one business day.\r\n\r\nSelect Yes to receive an email when it is supported for your Tuner.",
                                     "Email Notification When Configuration Is Supported",
                                     MessageBoxButtons.YesNo,
                                     MessageBoxIcon.Warning) == DialogResult.Yes)
                             {

                                 emailDlg = new frmEmailEntry();
                                 emailDlg.ShowDialog(this);

                                 mEmailAddress = emailDlg.EmailAddress;
                                 if (mEmailAddress == "" || mEmailAddress.Length < 5)
                                 {
                                     AddStatusMsg("Email Not Provided for Configuration Not Supported Notification." + newLine);
                                     mEmailWhenSupported = false;
                                 }
                                 else
                                 {
                                     mEmailWhenSupported = true;
                                 }
                             }
                             else
                             {
                                 AddStatusMsg("Opted out of email Configuration Not Supported notification." + newLine);
                                 mEmailWhenSupported = false;
                                 mEmailAddress = "";
                             }

                             if (mEmailWhenSupported)
                             {
                                 mErrorCode = 0;
                                 mErrorMsg = "";
                                 // A failed send is only logged, and the flow continues.
                                 if (!SendCustomerInformationForConfigNotFound())
                                 {
                                     if (mErrorCode != 0)
                                     {
                                         errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                                     }
                                     else
                                     {
                                         errorMsg = "";
                                     }

                                     AddStatusMsg("An error occurred while sending email contact information" + newLine + errorMsg);
                                 }
                             }

                         }
                         // The configuration write step always follows, whether or not the notice
                         // was shown.
                         mUpdateLoopStatus = UpdateLoopStates.WriteGmKyToDevice;


                         break;
                     }

                    case UpdateLoopStates.WriteGmKyToDevice:
                     {
                         // Only a Kupdate triggers the write.
                         if (mDeviceDetailsIn.HasEcmKupdate)
                         {

                             AddStatusMsg("Writing Configuration to device..." + newLine);

                             // WriteGmKy is called with 0.
                             if (WriteGmKy(0))
                             {
                                 AddStatusMsg("Writing Configuration to device - Success..." + newLine);
                                 // Eks records the result for the completion summary.
                                 mDeviceDetailsIn.Eks = true;
                                 mUpdateLoopStatus = UpdateLoopStates.WriteGmKyToDeviceSuccess;
                             }
                             else
                             {
                                 AddStatusMsg("Writing Configuration to device - Error..." + newLine);
                                 mDeviceDetailsIn.Eks = false;
                                 mUpdateLoopStatus = UpdateLoopStates.WriteGmKyToDeviceError;
                             }
                         }
                         else
                         {
                             // No configuration to write: the session counts as fully sent.
                             mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceSuccess;
                         }
                         break;
                     }


                    case UpdateLoopStates.WriteGmKyToDeviceSuccess:
                     {

                         mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceSuccess;
                         AddStatusMsg("Configuration write success..." + newLine);

                         break;
                     }

                    case UpdateLoopStates.WriteGmKyToDeviceError:
                     {

                         mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                         AddStatusMsg("Configuration write failed..." + newLine);

                         break;
                     }
 
                      case UpdateLoopStates.AllUpdatesSentToDeviceSuccess:
                        {
                          
                            // On 2368 hardware a differing part number is written here unless it
                            // was already written during re-initialize. Only for V1 is that skip
                            // applied; V2 is checked either way.
                            if ((!mRepairedPartNumber && mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V1) || mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V2)
                            {
                                // Written only when the part number differs, the server's value is
                                // not empty, and the device had one or files were repaired. For
                                // example, a server part number with an empty device part number
                                // and no repair skips the write.
                                if (mDeviceDetailsIn.PartNumber != mDeviceDetailsOut.PartNumber && (mDeviceDetailsOut.PartNumber != "" || mRepairedFiles)
                                      && mDeviceDetailsIn.PartNumber != "")
                                {
                                    AddStatusMsg("Updating part number.." + newLine);
                                    WritePartNumberToPclImage(mDeviceDetailsIn.PartNumber);
                                    mRepairedPartNumber = true;
                                }
                            }
                            // On 2368 hardware, the loop waits mFlushTime after closing so pending
                            // writes can finish.
                            if (((mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V1) || (mDeviceDetailsIn.HardwareType == HardwareTypes.HW2368_V2)) && mFlushTime > 0)
                            {
                                Application.DoEvents();
                                // CloseDevice(0) closes without the 3000 ms wait used before
                                // restarts.
                                mPP4FtdiComm.CloseDevice(0);
                                WaitTimer(mFlushTime);
                            }
                            else
                            {
                                // Other hardware, or no flush time, closes without waiting.
                                mPP4FtdiComm.CloseDevice(0);
                            }


                            tsPbar.Value = 0;
                            tsPbar.Visible = false;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            // The success flag tells RemoveFilesFromServer that the session
                            // completed.
                            RemoveFilesFromServer(true, 0, true);

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.AllUpdatesSentToDeviceFaliure:
                        {
                            tsPbar.Value = 0;
                            tsPbar.Visible = false;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            // A nonzero code is logged and passed to the server cleanup; with 0,
                            // cleanup receives no code.
                            if (mErrorCode != 0)
                            {
                                WriteError(mErrorCode, null);
                                // The error code is passed on so the server cleanup records why
                                // the session failed.
                                RemoveFilesFromServer(false, mErrorCode, true);
                                
                            }
                            else
                            {
                                RemoveFilesFromServer(false, 0, true);
                            }

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // The wording follows mUpgrade.
                    case UpdateLoopStates.UpdateCanceledByUser:
                        {
                            if (mUpgrade)
                            {
                                AddStatusMsg("Upgrade Process Canceled By User." + newLine);
                            }
                            else
                            {
                                AddStatusMsg("Update Process Canceled By User." + newLine);
                            }
                            // Canceled sessions also remove staged server files, with code 0.
                            RemoveFilesFromServer(false, 0, true);
                            // mUpdateCanceled makes completion skip the results and log the
                            // canceled message instead.
                            mUpdateCanceled = true;
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Generic error state: logs the code and ends the session.
                    case UpdateLoopStates.Error:
                        {
                            if (mErrorCode != 0)
                            {
                                errorMsg = "Return Code: " + mErrorCode.ToString("X4") + newLine;
                            }
                            else
                            {
                                errorMsg = "";
                            }

                            AddStatusMsg("An undetermined error occurred while updating the Tuner." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // Reports the outcome, then releases the device and resets flags for the next
                    // session.
                    case UpdateLoopStates.UpdateProcessComplete:
                        {
                            string tstripStr = "";
                            string msgSection = "";

                            // The serial-number banner shows the released version only if an
                            // executable was sent; otherwise it shows the device's own version.
                            if (mHasExeToUpdate)
                            {
                                txtConnectedSerial.Text = "Serial Number " + mDeviceDetailsOut.DeviceSerialNumber.ToString() + " was updated to firmware version " + mDeviceDetailsIn.CurrentReleasedVersion;
                            }
                            else
                            {
                                // Both branches set the same text.
                                if (!mGetDeviceInfoForView)
                                {
                                    txtConnectedSerial.Text = "Serial Number " + mDeviceDetailsOut.DeviceSerialNumber.ToString() + " firmware version is " + mDeviceDetailsOut.DeviceApplicationVersion;
                                }
                                else
                                {
                                    txtConnectedSerial.Text = "Serial Number " + mDeviceDetailsOut.DeviceSerialNumber.ToString() + " firmware version is " + mDeviceDetailsOut.DeviceApplicationVersion;
                                }
                            }

                            if (!mUpdateCanceled)
                            {
                                // Status logging and result dialogs are skipped for the read-only
                                // modes and for disabled units.
                                if (!mGetOnlineSupportUrl && !mGetDeviceInfoForView && mDeviceDetailsIn.UpdateStatus != UpdateStatusMsgs.UpdatesAreDisabled)
                                {
                                    if (mDeviceDetailsIn != null)
                                    {
                                        // WriteStatusLog runs for success and failure alike.
                                        WriteStatusLog();
                                    }

                                    // Completion counts as success only when no error code remains
                                    // and a vehicle selection was made. Otherwise the failure
                                    // report is sent.
                                    if (mErrorCode == 0 && !mYmmeNotSelected)
                                    {
                                        // Branch order matters: flash read, then cannot-update
                                        // reasons, then the no-tunes message, and only then the
                                        // full success summary.
                                        if (mFlashRead)
                                        {
                                            AddStatusMsg(newLine + "Flash File Read Process Successfully Completed..." + newLine);
                                            MessageBox.Show(this,
                                                "The Tuner's flash file was successfully read and sent to the update server.\nIt is now safe to disconnect the Tuner from the computer.",
                                                "Flash Read Success",
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);

                                        }
                                        else if (noUpdateDeviceIsProgrammed)
                                        {
                                            AddStatusMsg(deviceStatusDesc + newLine);
                                            MessageBox.Show(this, deviceStatusDesc,
                                                "Tuner Cannot Be Updated At This Time",
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);

                                            AddStatusMsg(newLine + "Upgrade Process Finished..." + newLine);
                                        }
                                        else if (noUpdateCalNotFound)
                                        {
                                            deviceStatusDesc = "The Tuner could not be updated for the following reason: " + Environment.NewLine + "Vehicle has an unsupported calibration";
                                            AddStatusMsg(deviceStatusDesc + newLine);
                                            MessageBox.Show(this, deviceStatusDesc,
                                                "Tuner Cannot Be Updated At This Time",
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);

                                            AddStatusMsg(newLine + "Update Process Finsihed...No update for calibration not found" + newLine);
                                        }
                                        else if (noUpdatePreloadNotFound)
                                        {
                                            deviceStatusDesc = "The Tuner could not be updated for the following reason: " + Environment.NewLine + "Vehicle has an unsupported stock calibration sequence";
                                            AddStatusMsg(deviceStatusDesc + newLine);
                                            MessageBox.Show(this, deviceStatusDesc,
                                                "Tuner Cannot Be Updated At This Time",
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);

                                            AddStatusMsg(newLine + "Update Process Finsihed...No update for unsupported stock calibration sequence" + newLine);
                                        }
                                        else if (mDeviceDetailsIn.UpdateStatus == UpdateStatusMsgs.CantUpdateNoTunesSetup)
                                        {
                                            string dlgCaption = "";
                                            string dlgMessage = "";
                                            // The server's message and caption are used when
                                            // present; otherwise fixed text is used.
                                            if (mDeviceDetailsIn.MessageInformation.Message != null && mDeviceDetailsIn.MessageInformation.Message != "")
                                            {
                                                dlgMessage = mDeviceDetailsIn.MessageInformation.Message;
                                            }
                                            else
                                            {
                                                dlgMessage = "The loader can not be updated at this time because it requires new tune files to be setup with the update.";
                                            }

                                            if (mDeviceDetailsIn.MessageInformation.MessageCaption != null && mDeviceDetailsIn.MessageInformation.MessageCaption != "")
                                            {
                                                dlgCaption = mDeviceDetailsIn.MessageInformation.MessageCaption;
                                            }
                                            else
                                            {
                                                dlgCaption = "Update Cannot Be Applied At This Time - New Tune(s) Required";
                                            }

                                            MessageBox.Show(this,
                                                dlgMessage,
                                                 dlgCaption,
                                                 MessageBoxButtons.OK, MessageBoxIcon.Information);

                                            // The log always gets the fixed text, even when the
                                            // dialog showed the server's message.
                                            AddStatusMsg("The loader can not be updated at this time because it requires new tune files to be setup with the update." + newLine);

                                        }
                                        else
                                        {
                                            // First summary line: upgraded, updated, or already
                                            // current.
                                            if (mHasExeToUpdate)
                                            {
                                                if (mUpgrade)
                                                {
                                                    tstripStr = "The Tuner was successfully upgraded.\r\nAll features supported by your vehicle application are now available!\r\n";
                                                }
                                                else
                                                {
                                                    tstripStr = "The Tuner was successfully updated to the latest firmware version, new version is " + mDeviceDetailsIn.CurrentReleasedVersion + "\r\n";
                                                }

                                                if (mDeviceDetailsIn.HasCCUpdate)
                                                {
                                                    tstripStr = tstripStr + "The Tuner's core was also updated.\r\n";
                                                }
                                            }
                                            else
                                            {
                                                tstripStr = "The Tuner already has the latest firmware version installed.\r\n" +
                                                            "Firmware version is " + mDeviceDetailsIn.DeviceApplicationVersion + "\r\n";
                                            }

                                            // The configuration result comes first in the summary;
                                            // Eks was set by WriteGmKyToDevice.
                                            if (mDeviceDetailsIn.HasEcmKupdate)
                                            {
                                                if (mDeviceDetailsIn.Eks)
                                                {
                                                    msgSection = "\rConfiguration Updated\r\n";
                                                }
                                                else
                                                {
                                                    msgSection = "\rConfiguration Update Failed\r\n";
                                                }
                                            }

                                            // Each applied item adds one line to the summary. An
                                            // empty summary means only the firmware message is
                                            // shown.
                                            if (mHasPreloadToUpdate)
                                            {
                                                msgSection = msgSection + "\tPreload\r\n";
                                            }

                                            if (mHasFlashToUpdate)
                                            {
                                                msgSection = msgSection + "\tFlash\r\n";
                                            }

                                            if (mHasPclImageFileToUpdate)
                                            {
                                                msgSection = msgSection + "\tPCL Image\r\n";
                                            }

                                            if (mHasKamDbToUpdate)
                                            {
                                                // PlatformEnumValue 461 uses a different label for
                                                // the KAM database line.
                                                if (mDeviceDetailsIn.PlatformEnumValue == 461)
                                                {
                                                    msgSection = msgSection + "\tDuramax Preload ";
                                                } 
                                                else
                                                {
                                                    msgSection = msgSection + "\tKAM Database\r\n";
                                                }
                                                }

                                            if (mHasTuneFileToUpdate)
                                            {
                                                // mLoaderTunesInstalled is appended after the
                                                // heading.
                                                msgSection = msgSection + "\tLoader Tune File(s)\r\n" + mLoaderTunesInstalled;
                                            }

                                            if (mDeviceDetailsIn.HasPicDlcUpdate)
                                            {
                                                msgSection = msgSection + "\tDLC Update\r\n";
                                            }

                                            if (mDeviceDetailsIn.ResetMarriedVIN)
                                            {
                                                // mReintSuccess chooses the success or failure
                                                // wording.
                                                if (mReintSuccess)
                                                {
                                                    msgSection = msgSection + "\tRe-Initialization - Success\r\n";
                                                }
                                                else
                                                {
                                                    msgSection = msgSection + "\tRe-Initialization - Failed\r\n";
                                                }
                                            }

                                            if (mDeviceDetailsIn.HasDeviceLoadUpdate)
                                            {
                                                // For example, netChange 12 and a device count of 32
                                                // produce a line saying load uses were modified by
                                                // 12 counts and the new count is 32.
                                                msgSection = msgSection + "\tLoad Uses were modified by " + netChange.ToString() + " counts. New count is " + loadCountFromDevice.ToString() + ".\r\n";

                                            }

                                             if (msgSection == "")
                                            {
                                                tstripStr = tstripStr + "No other updates were available.\r\n\r\nIt is now safe to disconnect the Tuner from the computer";
                                            }
                                            else
                                            {
                                                tstripStr = tstripStr + "The following updates were also applied:\r\n" + msgSection + newLine;
                                                tstripStr = tstripStr + "It is now safe to disconnect the Tuner from the computer";
                                            }

                                            AddStatusMsg(newLine + tstripStr + newLine);
                                            // The same text is logged and shown in the success
                                            // dialog.
                                            MessageBox.Show(this, tstripStr, "Tuner Update Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                        }
                                    }
                                    else
                                    {
                                        // The error is reported only when the serial number is
                                        // known and the server was reached earlier in this
                                        // session.
                                        if ((mDeviceDetailsOut.DeviceSerialNumber != 0) && updatesAvail)
                                        {
                                            // mErrorMsg is passed by ref.
                                            SendErrorToWebServer(mErrorCode, mDeviceDetailsOut.DeviceSerialNumber, ref mErrorMsg);
                                        }

                                        // One message about flash or upgrade is logged, followed
                                        // by a second one about the session.
                                        if (mHasFlashToUpdate)
                                        {
                                            AddStatusMsg(newLine + "Flash File Write Process did not successfully complete. If this problem continues please report the above return code to customer support." + newLine);
                                        }
                                        else if (mFlashRead)
                                        {
                                            AddStatusMsg(newLine + "Flash File Read process did not successfully complete. If this problem continues please report the above return code to customer support."  + newLine);
                                        }
                                        else if (mUpgrade)
                                        {
                                            AddStatusMsg("The upgrade process did not successfully complete. If this problem continues please report the above return code to customer support." + newLine);
                                        }

                                        if (mHasTuneFileToUpdate)
                                        {
                                            AddStatusMsg("The load use update process did not successfully complete. If this problem continues please report the above return code to customer support." + newLine);
                                        }
                                        else if (mYmmeNotSelected)
                                        {
                                            AddStatusMsg("The update process was aborted. A valid YMME was not selected" + newLine);
                                        }
                                        else
                                        {
                                            AddStatusMsg("The updates process did not successfully complete. If this problem continues please report the above return code to customer support." + newLine);
                                        }

                                    }
                                }
                            }
                            else
                            {
                                AddStatusMsg("The upgrade process was canceled by the user and did not complete." + newLine);
                            }

                            // The cancel flags are cleared so the next session does not start out
                            // canceled.
                            CancelUpdate = false;
                            mUpdateCanceled = false;
                            // The service client is released here, so a new session must create it
                            // again before PingUpdateServerSuccess uses it.
                            mUs = null;
                            tsPbar.Value = 0;
                            tsPbar.Visible = false;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            // The device is closed even if an earlier state already closed it.
                            mPP4FtdiComm.CloseDevice(0);

                            // The machine is returned to Idle and the loop flag is cleared. Every
                            // per-session flag is also reset so the next session starts clean.
                            mUpdateLoopStatus = UpdateLoopStates.Idle;
                            mGetDeviceInfoForView = false;
                            // Controls are enabled again for the next user action.
                            EnableControls();
                            // keepRunning false ends the while loop after this pass; the remaining
                            // lines of this case still run first.
                            keepRunning = false;
                            tmrFlash.Stop();
                            lblAlert.Visible = false;
                            mGetDeviceInfoForView = false;
                            mYmmeNotSelected = false;
                            mFlashRead = false;
                            mHasFlashToUpdate = false;
                            mTriedReint = false;
                            mRepairedFiles = false;
                            mRepairedPartNumber = false;
                            mPartNumberMissing = false;
                            ClearErrorObjects();
                            DebugMsg = "";
                            // Debug mode is turned off for the next session.
                            mDebugMode = false;
                                
                            // A second close is only issued if the device still reports itself as
                            // open.
                            if (mPP4FtdiComm.DeviceIsOpen)
                            {
                                mPP4FtdiComm.CloseDevice(0);
                            }
                            break;
                        }
                }

            }
        }
        #endregion

    }
}
