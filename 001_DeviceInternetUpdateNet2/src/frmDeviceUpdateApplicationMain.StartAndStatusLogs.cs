/*
 * Runs one device session: it polls for attached devices until one is found or the cancel flag is
 * set, asks the user to pick one when several are attached, and then passes control to a
 * type-specific routine chosen by mSelectedDeviceInfo.PrirovikDeviceType. For most types,
 * mGetDeviceInfoForView chooses between a read-only device-info routine and the update or
 * configuration routine. While it waits, the form stays responsive through Application.DoEvents
 * and the detector's dd_DoEvents callback, and the loop relies on code run there to set
 * mCancelButtonPressed. Three report builders turn fields filled by the update routines into text.
 * WriteDebugStatusLog appends the status box to a local file, WriteStatusLog sends a detailed
 * report to the update service through mUs, and WriteInterceptorStatusLog both appends its report
 * locally and sends it. They are meant to be called after an update has filled mDeviceDetailsIn or
 * mInterceptorUpdateDetails.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Threading;

using DeviceInternetUpdate_Net2.TunerUpdate1;

using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.SpeedoCalibratorCfg;
using FtdiCommunitcationsLib.DataClasses;
using FtdiCommunitcationsLib.Enums;

using UsbSerialLib;

using System.Collections.Generic;
using FtdiCommunitcationsLib.HascCfg;
using FtdiCommunitcationsLib.Communications;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// Update Tuners and Interceptors via Internet
    /// </summary>
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        /// <summary>
        /// The FSM for updating a device.
        /// </summary>
        private void StartUpdateProcess()
        {
            // lFoundDevice ends the polling loop. lGoodSelection records whether the device came
            // from a real choice, and it is read only in the last dispatch branch, where it picks
            // between the two failure messages.
            bool lFoundDevice = false;
            bool lGoodSelection = false;

            // Every run starts with black status text, whatever color was left on the box before.
            txtMainStatus.ForeColor = System.Drawing.Color.Black;

            // Disable the buttons and text boxes
            DisableControls();

            // Reset the progress bar
            tsPbar.Value = 0;

            // Clear the status bars until we know something is wrong
            tsStatusLabel.Text = "";
            tsStatusLabel2.Text = "";

            // Clear the status message box
            txtMainStatus.Text = "";

            // Unknown platform description
            mCurrentPlatformDesc = "";
            // Both descriptions are cleared because WriteStatusLog prints them as the "From
            // Platform Desc" pair. Without the reset, a run that never sets them would report the
            // values from the previous device.
            mNewPlatformDesc = "";

            //create new InterceptorFtdiComm class
            mInterceptorFtdiComm = new InterceptorFtdiComm();

            //Initialize the local update cancelation variable
            mCancelButtonPressed = false;

            // Turn on a flashing message
            lblAlert.Text = "Looking For Connected Devices";
            // The flashing alert runs while the loop polls. It is hidden and tmrFlash is stopped
            // once the loop ends, both on the cancel path and after a device is found.
            lblAlert.Visible = true;
            tmrFlash.Start();

            //Reset. Very important!! Otherwise we do not pass back status to the server
            lME20DeviceDetected = false;

            // Get a list of all the devices attached
            DeviceDetectFtdiComm lDeviceDetection;
            // The detector raises DoEventsWithReturn, which is routed to dd_DoEvents on this form,
            // so form code can run while GetConnectedDevices is working.
            lDeviceDetection = new DeviceDetectFtdiComm();
            lDeviceDetection.DoEventsWithReturn += new DoApplicationEventsWithMessageAndReturnHandler(dd_DoEvents);

            // An exception thrown during detection or inside any device routine is caught and
            // discarded by the empty catch. The finally block then re-enables the controls, so the
            // form returns to idle with no status line describing the failure.
            try
            {
                // find the device or look forever if none show up
                while (!lFoundDevice && !mCancelButtonPressed)
                {
                    // Each pass appends to the status box rather than replacing its text, so
                    // several retries leave one "Looking..." line per attempt.
                    txtMainStatus.Text += "Looking for connected devices....\r\n";  // modified in 1.9.4
                    // A null result and an empty array are treated the same way, and both lead to
                    // the 3 second retry branch below.
                    ConnectedDeviceInfo[] lConnectedDeviceInfo = lDeviceDetection.GetConnectedDevices();

                    if ((lConnectedDeviceInfo != null) && (lConnectedDeviceInfo.Length > 0))
                    {
                        lFoundDevice = true;
                        // With two or more devices the user picks one in frmProductSlection.
                        // SelectedDeviceIndex is used directly as an index into the same array
                        // that was passed to that form.
                        if (lConnectedDeviceInfo.Length > 1)
                        {
                            frmProductSlection lSelectTuner;

                            lSelectTuner = new frmProductSlection(lConnectedDeviceInfo);

                            // Any dialog result other than Cancel counts as a choice. For example,
                            // OK with SelectedDeviceIndex 1 selects the second detected device.
                            if (lSelectTuner.ShowDialog(this) != DialogResult.Cancel)
                            {
                                // Use the selected device from the form
                                mSelectedDeviceInfo = lConnectedDeviceInfo[lSelectTuner.SelectedDeviceIndex];
                                lGoodSelection = true;
                            }
                            else
                            {
                                // user wants to stop the update process
                                lGoodSelection = false;
                                // A fresh ConnectedDeviceInfo replaces any earlier selection.
                                // lFoundDevice is already true, so the loop still ends and the
                                // dispatch below runs on this empty record. If its type matches no
                                // branch, lGoodSelection=false picks the "not selected" message.
                                mSelectedDeviceInfo = new ConnectedDeviceInfo();
                            }
                        }
                        else
                        {
                            // one microprocessor was detected so use it
                            lGoodSelection = true;
                            // Exactly one device is in the array, so element 0 is taken without
                            // asking the user.
                            mSelectedDeviceInfo = lConnectedDeviceInfo[0];
                        }

                        // One message pump after selection lets pending clicks, including a
                        // cancel, be handled before dispatch. For PrMe20 devices a 500 ms
                        // Thread.Sleep follows, and it blocks the UI thread for that time.
                        Application.DoEvents();
                        if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.PrMe20)
                        {
                            // pause 1/2 second to let the Proc look for a bench programmer
                            Thread.Sleep(500);
                        }
                    }
                    else
                    {
                        // The retry message ends with a blank line, so each failed attempt is
                        // visually separated in the status box.
                        txtMainStatus.Text += "No Tuner devices found...\r\nTrying again in 3 seconds, please wait...\r\n\r\n";
                        Application.DoEvents();

                        // Check within a tight loop for a cancel signal for 3 seconds
                        int lDelayMSec = 3000;
                        // lEndTicks holds the start time of the wait, and the condition stays true
                        // while TickCount minus 3000 is still below it. For example, starting at
                        // 10,000 the loop spins until TickCount reaches 13,000. Inside the loop,
                        // messages are pumped only after more than 500 ms have passed since the
                        // last pump, so a cancel click is noticed within about half a second.
                        int lEndTicks = Environment.TickCount;
                        int lLoopTimeticks = lEndTicks;
                        while (lEndTicks > Environment.TickCount - lDelayMSec)
                        {
                            // the event handler will check to see if the cancel button is
                            // pressed and will change the flag if so
                            if (((Environment.TickCount - lLoopTimeticks) > 500))
                            {
                                lLoopTimeticks = Environment.TickCount;
                                Application.DoEvents();
                            }
                        }

                        // A final pump after the wait handles any click that arrived during its
                        // last half second before the loop condition is tested again.
                        Application.DoEvents();
                    }
                }
                // The detector reference is dropped and a full collection is forced before the
                // chosen device is handed to the routines below.
                lDeviceDetection = null;
                GC.Collect();

                // On cancel the alert is hidden, and both mGetDeviceInfoForView and
                // mCancelButtonPressed are cleared so the next run starts in update mode with no
                // pending cancel. The return still runs the finally block, so EnableControls is
                // called twice on this path.
                if (mCancelButtonPressed == true)
                {
                    lblAlert.Visible = false;
                    tmrFlash.Stop();

                    txtMainStatus.Text += "User canceled update process while looking for a tuner device....\r\n";
                    EnableControls();
                    mGetDeviceInfoForView = false;
                    mCancelButtonPressed = false;
                    return;
                }
                lblAlert.Visible = false;
                tmrFlash.Stop();

                // At this point lFoundDevice is always true. The loop ends only when a device is
                // found or the cancel flag is set, and the cancel case has already returned.
                if (lFoundDevice == true)
                {
                    txtMainStatus.Text += "Tuner device found....\r\n";
                    // Dispatch on device type. Interceptor and IC3Common share one branch, and
                    // mGetDeviceInfoForView picks status viewing over the firmware update. Unlike
                    // the inline and HASC branches, this branch leaves mGetDeviceInfoForView as it
                    // is.
                    if ((mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.Interceptor) ||
                        (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.IC3Common))
                    {
                        // updates the firmware on an interceptor
                        if (mGetDeviceInfoForView)
                        {
                            GetInterceptorStatus();
                        }
                        else
                        {
                            UpdateInterceptorDevice();
                        }
                    }
                    else if ((mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.InlineHpTuner) ||
                            (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.StackedHpTuner) ||
                            (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.PcmHpTuner) ||
                            (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.PP4MH))
                    {
                        // Inline hp tuners have the 7th signal pin
                        if (!mGetDeviceInfoForView)
                        {
                            // In update mode these types open the speedometer calibrator form
                            // modally on the device's COM port. After it closes, its
                            // LastConnectSerialNumber is copied to txtConnectedSerial, and an
                            // empty string is shown as "NA".
                            txtMainStatus.Text += "Starting Speedometer Calibrator Configuration software...\r\n";

                            frmSpeedometerCalibratorCfg lSpeedoCalFrm;
                            lSpeedoCalFrm = new frmSpeedometerCalibratorCfg(mSelectedDeviceInfo.ComportName);
                            lSpeedoCalFrm.ShowDialog(this);
                            if (lSpeedoCalFrm.LastConnectSerialNumber == "")
                            {
                                txtConnectedSerial.Text = "Last Connected to Serial Number NA";
                            }
                            else
                            {
                                txtConnectedSerial.Text = "Last Connected to Serial Number " + lSpeedoCalFrm.LastConnectSerialNumber;
                            }
                            // The modal form is disposed explicitly once its serial number has
                            // been read, because ShowDialog does not dispose the form when it
                            // closes.
                            lSpeedoCalFrm.Dispose();
                            lSpeedoCalFrm = null;
                            GC.Collect();
                        }
                        else
                        {
                            // In view mode the device info is read first. mRunInlineConfigSw, read
                            // after GetInlineSpeedoDeviceInfo returns, decides whether the
                            // configuration form is opened as well. This path does not update
                            // txtConnectedSerial.
                            GetInlineSpeedoDeviceInfo();

                            if (mRunInlineConfigSw == true)
                            {
                                txtMainStatus.Text += "Starting Speedometer Calibrator Configuration software...\r\n";

                                frmSpeedometerCalibratorCfg lSpeedoCalFrm;
                                lSpeedoCalFrm = new frmSpeedometerCalibratorCfg(mSelectedDeviceInfo.ComportName);
                                lSpeedoCalFrm.ShowDialog(this);
                                lSpeedoCalFrm.Dispose();
                                lSpeedoCalFrm = null;
                                GC.Collect();
                            }
                            // View mode is cleared after one use, so the next run of this branch
                            // performs the normal configuration path.
                            mGetDeviceInfoForView = false;
                        }
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.CtsTuner)
                    {
                        if (!mGetDeviceInfoForView)
                        {
                            // CheckForPrefUpdate runs only in update mode, while
                            // CheckForDebugMode_ForPP4 runs in both modes before the update loop
                            // starts.
                            CheckForPrefUpdate();
                        }
                        
                        CheckForDebugMode_ForPP4();
                        
                        // update the data found in the database from the update site
                        tsPbar.Visible = true;
                        // mUpdateLoopStatus is forced to Start so UpdateProcessLoop begins at its
                        // first state, whatever state an earlier run ended in.
                        mUpdateLoopStatus = UpdateLoopStates.Start;
                        UpdateProcessLoop();
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.PrMe20)
                    {
                        // This is the only place that sets lME20DeviceDetected to true, after the
                        // reset at the top of the method.
                        lME20DeviceDetected = true;
                        // update the data found in the database from the update site
                        tsPbar.Visible = true;
                        mUpdateLoopStatus = UpdateLoopStates.Start;
                        lME20UpdateProcessLoop();
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.ReactTuner)
                    {
                        // This type has no view-mode branch, so UpdateReactDevice runs whatever
                        // the value of mGetDeviceInfoForView.
                        UpdateReactDevice();
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.ProSpectrum)
                    {
                        // ProSpectrum uses the same lME20UpdateProcessLoop as PrMe20. It sets
                        // lSpectrumDeviceDetected where PrMe20 sets lME20DeviceDetected.
                        lSpectrumDeviceDetected = true;
                        // update the data found in the database from the update site
                        tsPbar.Visible = true;
                        mUpdateLoopStatus = UpdateLoopStates.Start;
                        lME20UpdateProcessLoop();
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.NXCAD)
                    {
                        // updates the firmware on an NXCAD
                        if (mGetDeviceInfoForView)
                        {
                            // As with the interceptor branch, view mode reads NXCAD info and
                            // otherwise updates it, and mGetDeviceInfoForView is not cleared here.
                            GetNxcadDeviceInfo();
                        }
                        else
                        {
                            UpdateNXCADDevice();
                        }
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.TpmsRepeater)
                    {
                        if (mGetDeviceInfoForView)
                        {
                            // TPMS repeater follows the same view-or-update split, without
                            // resetting mGetDeviceInfoForView.
                            GetTpmsRepeaterDeviceInfo();
                        }
                        else
                        {
                            UpdateTpmsRepeater();
                        }
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.PowerStayV1)
                    {
                        if (mGetDeviceInfoForView)
                        {
                            // PowerStayV1 follows the same view-or-update split, without resetting
                            // mGetDeviceInfoForView.
                            GetPowerStayV1DeviceInfo();
                        }
                        else
                        {
                            UpdatePowerStayV1();
                        }
                    }
                    else if (mSelectedDeviceInfo.PrirovikDeviceType == PrirovikDeviceTypes.HascV2OrGreater)
                    {
                        if (!mGetDeviceInfoForView)
                        {
                            // HASC devices mirror the inline speedo branch, but open frmHascCfg.
                            // The status text uses the same "Speedometer Calibrator Configuration"
                            // wording as the inline branch.
                            txtMainStatus.Text += "Starting Speedometer Calibrator Configuration software...\r\n";

                            frmHascCfg lHascObj;
                            lHascObj = new frmHascCfg(mSelectedDeviceInfo.ComportName);
                            lHascObj.ShowDialog(this);
                            if (lHascObj.LastConnectSerialNumber == "")
                            {
                                txtConnectedSerial.Text = "Last Connected to Serial Number NA";
                            }
                            else
                            {
                                txtConnectedSerial.Text = "Last Connected to Serial Number " + lHascObj.LastConnectSerialNumber;
                            }
                            lHascObj.Dispose();
                            lHascObj = null;
                            GC.Collect();
                        }
                        else
                        {
                            // mRunHascConfigSw is read after GetHascSpeedoDeviceInfo returns and
                            // decides whether the HASC form is also opened in view mode.
                            GetHascSpeedoDeviceInfo();

                            if (mRunHascConfigSw == true)
                            {
                                txtMainStatus.Text += "Starting Speedometer Calibrator Configuration software...\r\n";

                                frmHascCfg lHascObj;
                                lHascObj = new frmHascCfg(mSelectedDeviceInfo.ComportName);
                                lHascObj.ShowDialog(this);
                                lHascObj.Dispose();
                                lHascObj = null;
                                GC.Collect();
                            }
                            // View mode is cleared after one use, so the next HASC run configures
                            // the device.
                            mGetDeviceInfoForView = false;
                        }
                    }
                    else
                    {
                        // Reached when the type matches none of the branches above.
                        // lGoodSelection=false means the selection dialog was canceled and an
                        // empty record is being dispatched.
                        if (lGoodSelection == true)
                        {
                            txtMainStatus.Text += "There we no valid parts detected, disconnect the parts from the USB and try again!....\r\n";
                        }
                        else
                        {
                            txtMainStatus.Text += "A device was not selected, disconnect the parts from the USB and try again!....\r\n";
                        }

                        lblAlert.Visible = false;
                        tmrFlash.Stop();

                        EnableControls();
                        mGetDeviceInfoForView = false;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs on every exit from the try block, including the cancel return and a
                // swallowed exception, so the buttons and text boxes are never left disabled by
                // this method.
                EnableControls();
            }
        }

        #region update server logs
        /// <summary>
        /// Appends a short entry to Logs\status_d_log.txt next to the executable, containing a
        /// timestamp with " - PP4", the machine and user names, the whole status box and "End". Any
        /// failure, including creating the directory or opening the file, is swallowed so the
        /// caller is never interrupted.
        /// </summary>
        private void WriteDebugStatusLog()
        {
            string lLogFilePath;
            StreamWriter lLogFileWrite;
            string lBody;

            // The path is built from the executable's folder, so the log sits beside the program
            // rather than in the current directory.
            lLogFilePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_d_log.txt";
            lBody = "";

            try
            {
                // Make sure we have a log directory and if not create it
                if (!Directory.Exists(Path.GetDirectoryName(lLogFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(lLogFilePath));
                }

                // Add the PC, app and user name as well ss the time it was saved
                lBody = DateTime.Now.ToString() + " - PP4\r\n";
                //Username
                try
                {
                    // The inner try keeps a failure while reading the machine or user name from
                    // losing the rest of the entry.
                    lBody += "\t\tPC Name: " + System.Environment.MachineName + "\r\n";
                    lBody += "\t\tUser: " + System.Environment.UserName + "\r\n";
                }
                catch { }
                // add the device status from the tuner and the text view of the status box
                lBody = lBody + txtMainStatus.Text + "\r\nEnd\r\n";

                // open the status log file and add this entry at the end of the file
                lLogFileWrite = new StreamWriter(lLogFilePath, true);
                lLogFileWrite.WriteLine(lBody);
                lLogFileWrite.Flush();
                lLogFileWrite.Close();
            }
            catch { }
        }

        /// <summary>
        /// Builds a multi-section report from the fields filled during an update: mDeviceDetailsIn
        /// and mDeviceDetailsOut, mDeviceStatusInfoData, the download file arrays and the error
        /// fields. It sends the report to the update service with the device serial number and
        /// mPclImage. An exception while building the text, for example from a null array among the
        /// fields read, ends the method before the send.
        /// </summary>
        private void WriteStatusLog()
        {
            string lLogFilePath;
            string lBody;
            string lOs;
            string lRpgChips;
            string lStrUpdateFiles;
            int lNumberOfUpdateFiles;
            string lBtsValue;

            lLogFilePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_log.txt";
            lBody = "";
            lOs = "Unknown OS";
            lRpgChips = "";
            lStrUpdateFiles = "";
            lNumberOfUpdateFiles = 0;
            lBtsValue = "";

            try
            {
                // The status line is added before the report is built, so it also appears in the
                // status box text that the report copies further down.
                AddStatusMsg("Writing Status Logs..." + newLine);
                // Make sure we have a log directory and if not create it
                if (!Directory.Exists(Path.GetDirectoryName(lLogFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(lLogFilePath));
                }

                // The OS line is the OS version string followed by " 64 bit" or " 32 bit", based
                // on Is64BitOperatingSystem.
                lOs = System.Environment.OSVersion.VersionString.ToString();
                if (System.Environment.Is64BitOperatingSystem == true)
                {
                    lOs += " 64 bit";
                }
                else
                {
                    lOs += " 32 bit";
                }

                // Add the PC, app and user name as well ss the time it was saved
                lBody = DateTime.Now.ToString() + " - PP4\r\n";

                lBody += "\tVersion Info\r\n";
                // this.Text is the form caption, logged as the application version line.
                lBody = lBody + "\t\t" + this.Text + "\r\n";
                lBody = lBody + "\t\tWeb Svc Version: " + mDeviceDetailsIn.WebSvcVersion + "\r\n"; // mDeviceDetailsIn.WebSvcVersion
                lBody = lBody + "\t\tDao Lib Version: " + mDeviceDetailsIn.DaoLibVersion + "\r\n"; // mDeviceDetailsIn.DaoLibVersion
                lBody = lBody + "\t\tOS: " + lOs + "\r\n";
                //Username
                try
                {
                    lBody = lBody + "\t\tPC Name: " + System.Environment.MachineName + "\r\n";
                    lBody = lBody + "\t\tUser: " + System.Environment.UserName + "\r\n";
                }
                catch { }

                lBody += "\r\n\tDevice Info\r\n";
                // "Part # (db)" comes from mDeviceDetailsIn while "Part #" comes from
                // mDeviceDetailsOut, so the two values appear side by side for comparison.
                lBody = lBody + "\t\tSerial #: " + mDeviceDetailsIn.DeviceSerialNumber.ToString() + "\r\n";
                lBody = lBody + "\t\tPart # (db): " + mDeviceDetailsIn.PartNumber.ToString() + "\r\n";
                lBody = lBody + "\t\tPart #: " + mDeviceDetailsOut.PartNumber.ToString() + "\r\n";
                // The two flags are joined by a backslash, for example "False\True" for not
                // missing but repaired.
                lBody = lBody + "\t\tMissing\\Repaired " + mPartNumberMissing.ToString() + "\\" + mRepairedPartNumber.ToString() + "\r\n";
                lBody = lBody + "\t\tHardware: " + mDeviceDetailsIn.HardwareType.ToString() + "\r\n";
                lBody = lBody + "\t\tLoader: " + mDeviceDetailsIn.IsLoaderDeliveryDevice.ToString() + "\r\n";
                lBody = lBody + "\t\tUsed: " + mDeviceDetailsIn.DeviceIsUsed.ToString() + "\r\n";
                lBody = lBody + "\t\tCurrently Programmed: " + mDeviceDetailsIn.DeviceIsProgrammed.ToString() + "\r\n";
                lBody = lBody + "\t\tRegistered: " + mIsRegistered.ToString() + "\r\n";
                lBody = lBody + "\t\tLoads Prior To Update: " + mDeviceDetailsIn.DeviceLoadCountPriorToUpdate.ToString() + "\r\n";
                lBody = lBody + "\t\tConfiguration Not Found: " + mDeviceDetailsIn.HasEcmKnf.ToString() + "\r\n"; // new 03.16.2018
                lBody = lBody + "\t\tConfiguration Updated: " + mDeviceDetailsIn.HasEcmKupdate.ToString() + "\r\n"; // new 03.16.2018
                lBody = lBody + "\t\tConfiguration Update Result: " + mDeviceDetailsIn.Eks.ToString() + "\r\n"; // new 03.16.2018
                // Esd, Ekd and Ekws are each logged in decimal and as five-digit uppercase hex.
                // For example, 255 is written as "255 - 000FF".
                lBody = lBody + "\t\tConfiguration ESdd: " + mDeviceDetailsIn.Esd.ToString() + " - " + mDeviceDetailsIn.Esd.ToString("X5") + "\r\n";
                lBody = lBody + "\t\tConfiguration EKyd: " + mDeviceDetailsIn.Ekd.ToString() + " - " + mDeviceDetailsIn.Ekd.ToString("X5") + "\r\n";
                lBody = lBody + "\t\tConfiguration EKyWs: " + mDeviceDetailsIn.Ekws.ToString() + " - " + mDeviceDetailsIn.Ekws.ToString("X5") + "\r\n";

                lBody += "\r\n\tExpanded Calibration Info (GM Only - where applicable)\r\n";
                string lExCals = "\t\tECM: ";
                // The calibration arrays are joined with commas and no trailing comma, so
                // {"A","B"} becomes "A,B". An empty array leaves the "ECM: " line blank.
                for (int i = 0; i < mDeviceDetailsIn.ExpandedEcmCalibrations.Length; i++)
                {
                    lExCals += mDeviceDetailsIn.ExpandedEcmCalibrations[i];
                    if (i < mDeviceDetailsIn.ExpandedEcmCalibrations.Length - 1)
                    {
                        lExCals += ",";
                    }
                }
                lExCals += "\r\n\t\tTCM: ";
                for (int i = 0; i < mDeviceDetailsIn.ExpandedTcmCalibrations.Length; i++)
                {
                    lExCals += mDeviceDetailsIn.ExpandedTcmCalibrations[i];
                    if (i < mDeviceDetailsIn.ExpandedTcmCalibrations.Length - 1)
                    {
                        lExCals += ",";
                    }
                }
                lBody = lBody + lExCals + "\r\n";

                lBody += "\r\n\tTuner Error Info\r\n";
                // Each error line places the address text directly after the number with no
                // separator, for example "Error #: 3Error Address: 4096".
                if (mDeviceStatusInfoData.ErrorListFields.Length == 0)
                {
                    lBody += "\t\tNo Errors reported\r\n";
                }
                else
                {
                    for (int i = 0; i < mDeviceStatusInfoData.ErrorListFields.Length; i++)
                    {
                        lBody = lBody + "\t\tError #: " + mDeviceStatusInfoData.ErrorListFields[i].ErrorNumber.ToString() + "Error Address: " + mDeviceStatusInfoData.ErrorListFields[i].ErrorAddress.ToString() + "\r\n";
                    }
                }
                // mErrorFileContents is appended as it is, so only its first line gets the two-tab
                // indent.
                lBody = lBody + "\t\tContents Of Error File\r\n\t\t" + mErrorFileContents;

                lBody += "\r\n\tUpdate Info\r\n";

                lBody += "\t\tUpdate Type: ";
                // Precedence is mFlashRead, then mHasFlashToUpdate, then mUpgrade.
                // "Update\Platform Swap" is written only when all three are false.
                if (mFlashRead == true)
                    lBody += "Flash Read\r\n";
                else if (mHasFlashToUpdate == true)
                    lBody += "Flash Write\r\n";
                else if (mUpgrade == true)
                    lBody = lBody + "Upgrade to part #" + mDeviceDetailsIn.UpgradePartNumber + "\r\n";
                else
                    lBody += "Update\\Platform Swap\r\n";

                // The "No Loads To Update" line ends with "\n" alone, unlike the "\r\n" used
                // elsewhere in the report.
                if (mDeviceDetailsIn.DeviceLoadsUpdate.Length == 0)
                {
                    lBody += "\t\tNo Loads To Update\n";
                }
                else
                {
                    for (int i = 0; i < mDeviceDetailsIn.DeviceLoadsUpdate.Length; i++)
                    {
                        lBody = lBody + "\t\tLoads:" + mDeviceDetailsIn.DeviceLoadsUpdate[i].LoadCount.ToString() + "\tOpCode = " + mDeviceDetailsIn.DeviceLoadsUpdate[i].OpCode.ToString() + "\tOrder# " + mDeviceDetailsIn.DeviceLoadsUpdate[i].OrderNumber + "\tSuccess " + mDeviceDetailsIn.DeviceLoadsUpdate[i].SuccessfullyUpdated.ToString() + "\r\n";
                    }
                }

                lBody = lBody + "\t\tFrom Version " + mDeviceDetailsIn.DeviceApplicationVersion + " to version " + mDeviceDetailsIn.CurrentReleasedVersion + "\r\n";
                lBody = lBody + "\t\tFrom Platform Desc: " + mCurrentPlatformDesc + " to " + mNewPlatformDesc + "\r\n";
                lBody = lBody + "\t\tFrom Platform Enum Value " + mDeviceDetailsIn.CurrentPlatform + " to platform " + mDeviceDetailsIn.UpdatingToPlatform + "\r\n";
                lBody = lBody + "\t\tPrevious VIN: " + mDeviceDetailsIn.VIN + "\r\n";
                lBody = lBody + "\t\tUpdate VIN: " + mDeviceDetailsIn.UpdatingToVIN + "\r\n";

                lBody += "\t\tCalibrations (supported by code in Tuner before update):\r\n";
                if (mDeviceDetailsIn.DeviceCalibrationDetails.Length == 0)
                {
                    lBody += "\t\t\tNo Calibrations Read\r\n";
                }
                else
                {
                    for (int i = 0; i < mDeviceDetailsIn.DeviceCalibrationDetails.Length; i++)
                    {
                        lBody = lBody + "\t\t\t" + mDeviceDetailsIn.DeviceCalibrationDetails[i].CalibrationName + " - Required = " + mDeviceDetailsIn.DeviceCalibrationDetails[i].Required.ToString() + "   - Supported = " + mDeviceDetailsIn.DeviceCalibrationDetails[i].Supported.ToString() + "\r\n";
                    }
                }

                lBody = lBody + "\t\tReset-Reinit Device: " + mDeviceDetailsIn.ResetMarriedVIN.ToString();
                if (mDeviceDetailsIn.ResetMarriedVIN == true)
                {
                    lBody = lBody + " - Success = " + mReintSuccess.ToString();
                }
                lBody += "\r\n";

                // A null Updates array is replaced in mDeviceDetailsIn itself, so the change
                // outlives this call.
                if (mDeviceDetailsIn.Updates == null)
                {
                    mDeviceDetailsIn.Updates = new UpdateDetailStruct[0];
                }
                // The file count is Updates.Length plus NumberOfLoaderTunedFileUpdates, plus one
                // when a core file is present below. For example, 2 updates, 3 loader files and a
                // core file give 6.
                lNumberOfUpdateFiles += mDeviceDetailsIn.Updates.Length + mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates;

                // The core file counts only when HasCCUpdate is true and its FileName is set.
                // lRpgChips then holds the file name with three leading tabs and a trailing line
                // break.
                if ((mDeviceDetailsIn.HasCCUpdate == true) && (mCoreRpgDownLoadFileDetals.FileName != null))
                {
                    lNumberOfUpdateFiles++;
                    lRpgChips = "\t\t\t" + mCoreRpgDownLoadFileDetals.FileName + "\r\n";
                }
                else
                {
                    lRpgChips = "";
                }

                lBody = lBody + "\t\tNumber of files to update: " + lNumberOfUpdateFiles + "\r\n";
                lBody = lBody + "\t\tNumber of preload files to update: " + mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates.ToString() + "\r\n";
                lBody += "\t\tFile info:\r\n";
                // Null download arrays are replaced with empty arrays in the fields themselves, so
                // the Length checks below and any later callers see non-null arrays.
                if (mDownLoadFileDetals == null)
                {
                    mDownLoadFileDetals = new FileDetail[0];
                }
                if (mTempDownLoadFileDetals == null)
                {
                    mTempDownLoadFileDetals = new FileDetail[0];
                }
                // When both download lists are empty, the core file, if any, is the only entry
                // listed. In the other branch the core file is counted above but not listed.
                if ((mDownLoadFileDetals.Length == 0) && (mTempDownLoadFileDetals.Length == 0))
                {
                    if (lRpgChips == "")
                    {
                        lBody += "\t\t\tNo file info available\r\n";
                    }
                    else
                    {
                        // Sizes are eight-digit hex, comparing the bytes held in File with the
                        // size the server reported. For example, 4096 bytes is shown as
                        // "00001000".
                        lBody = lBody + "\t\t\t" + lRpgChips + " - Actual size: " + mCoreRpgDownLoadFileDetals.File.Length.ToString("X8") + " - Reported size: " + mCoreRpgDownLoadFileDetals.FileSize.ToString("X8") + "\r\n";
                    }
                }
                else
                {
                    // Temporary download files are listed before the main download files.
                    for (int i = 0; i < mTempDownLoadFileDetals.Length; i++)
                    {
                        lBody = lBody + "\t\t\t" + mTempDownLoadFileDetals[i].FileName + " - Actual size: " + mTempDownLoadFileDetals[i].File.Length.ToString("X8") + " - Reported size: " + mTempDownLoadFileDetals[i].FileSize.ToString("X8") + "\r\n";
                    }

                    for (int i = 0; i < mDownLoadFileDetals.Length; i++)
                    {
                        lBody = lBody + "\t\t\t" + mDownLoadFileDetals[i].FileName + " - Actual size: " + mDownLoadFileDetals[i].File.Length.ToString("X8") + " - Reported size: " + mDownLoadFileDetals[i].FileSize.ToString("X8") + "\r\n";
                    }
                }
                if (mDeviceDetailsIn.IsLoaderDeliveryDevice == true)
                {
                    lBody += "\r\n\tLoader Info:\r\n";
                    // The installed-tunes value is printed as unpadded hex, for example 10 as "A".
                    lBody = lBody + "\t\tInstalled Tunes Before Update Value (PCL Image value): " + mDeviceDetailsIn.NumberOfLoaderTunedFilesInstalled.ToString("X") + "\r\n";
                    lBody = lBody + "\t\tNumber of Tune Files for this update: " + mDeviceDetailsIn.NumberOfLoaderTunedFileUpdates.ToString() + "\r\n";
                    lBody = lBody + "\t\tClear ECM Flags: " + mDeviceDetailsIn.ResetEcmFlags.ToString() + "\r\n";
                    // 1 maps to Enabled and 0 to Disabled. -1 and any other value both map to "Not
                    // Available".
                    switch (mBackToStockEnabledValue)
                    {
                        case (1):
                            lBtsValue = "Enabled";
                            break;
                        case (0):
                            lBtsValue = "Disabled";
                            break;
                        case (-1):
                            lBtsValue = "Not Available";
                            break;
                        default:
                            lBtsValue = "Not Available";
                            break;
                    }

                    lBody += "\t\tCurrent BTS Value: " + lBtsValue + "\r\n";
                    lBody = lBody + "\t\tAllow BTS Value: " + mDeviceDetailsIn.AllowBtsForLoader.ToString() + "\r\n\r\n";

                    lBody = lBody + "\t\tCal reader mode: " + mDeviceDetailsIn.InReaderMode.ToString() + "\r\n";
                    lBody = lBody + "\t\tFull read mode: " + mDeviceDetailsIn.InFullReadMode.ToString() + "\r\n\r\n";
                }

                if (mDeviceDetailsIn.HasCCUpdate == true)
                    lBody += "\t\tCore status: Core Required Update For Application\r\n";
                else
                    lBody += "\t\tCore status: Core Up to date for application or not applicable\r\n";

                lBody = lBody + "\t\tUpdate Server Status Msg #: " + mDeviceDetailsIn.UpdateStatus.ToString() + "\r\n";

                lBody += "\r\n\tUpdate Error Info\r\n";
                // mErrorCode is printed as four-digit hex, for example 26 as "001A".
                lBody = lBody + "\t\tUpdate App Error Code: " + mErrorCode.ToString("X4") + "\r\n";
                lBody = lBody + "\t\tUpdate App Error Msg: " + mStrErrMsg + "\r\n";
                lBody = lBody + "\t\tUpdate App Exception Msg: " + mStrExceptionMsg + "\r\n";
                lBody = lBody + "\t\tUpdate App Stack Trace: " + mStrExceptionStackTrace + "\r\n";

                lBody += "\r\n\tStatus Info From Text Status Box\r\n";
                // Each newLine in the status box becomes "\r\n" plus two tabs, so the box's lines
                // stay indented under this heading.
                lBody = lBody + "\r\n\t\t" + txtMainStatus.Text.Replace(newLine, "\r\n\t\t") + "\r\n";

                // Debug text is added only when DebugMsg differs from the empty string.
                if (DebugMsg != "")
                {
                    //20170622 Added debug info
                    lBody = lBody + "\r\nDebug Info: \r\n" + DebugMsg + "\r\n";
                }
                lBody += "End of entry\r\n---------------------------------------------------------------------------\r\n";

                // The send has its own try, so a failure there is swallowed without affecting
                // anything else. A SOAP header with a username and password is attached to mUs
                // before each call, and the timeout is 20000 ms, which is 20 seconds.
                try
                {
                    AddStatusMsg("Sending Update Status to Update Server..." + newLine);
                    S_Header lSoapHeader = new S_Header();
                    lSoapHeader.Username = "YOUR_SERVICE_USERNAME";
                    lSoapHeader.Password = "YOUR_SERVICE_PASSWORD";
                    mUs.S_HeaderValue = lSoapHeader;
                    mUs.Timeout = 20000;
                    mUs.WriteUpdateSessionRecord(lBody, mDeviceDetailsIn.DeviceSerialNumber, mPclImage);
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Builds a report for an interceptor update from mInterceptorUpdateDetails and the shared
        /// error fields, appends it to Logs\status_log.txt, and then sends it to the update
        /// service. The send sits in a finally block, so it is attempted even when the file write
        /// fails. An exception from the send, or from building the text, is absorbed by the outer
        /// catch.
        /// </summary>
        private void WriteInterceptorStatusLog()
        {
            string lLogFilePath;
            string lBody;
            string lOs;

            lLogFilePath = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_log.txt";
            lBody = "";
            lOs = "Unknown OS";

            try
            {
                AddStatusMsg("Writing Status Logs..." + newLine);
                // Make sure we have a log directory and if not create it
                if (!Directory.Exists(Path.GetDirectoryName(lLogFilePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(lLogFilePath));
                }

                lOs = System.Environment.OSVersion.VersionString.ToString();
                if (System.Environment.Is64BitOperatingSystem == true)
                {
                    lOs += " 64 bit";
                }
                else
                {
                    lOs += " 32 bit";
                }

                // Add the PC, app and user name as well ss the time it was saved
                lBody = DateTime.Now.ToString() + " - Interceptor\r\n";

                lBody += "\tVersion Info\r\n";
                lBody = lBody + "\t\t" + this.Text + "\r\n";
                // Version, part number and platform values are taken from
                // mInterceptorUpdateDetails rather than mDeviceDetailsIn, which the tuner report
                // uses.
                lBody = lBody + "\t\tWeb Svc Version: " + mInterceptorUpdateDetails.UpdateService.WebSvcVersion + "\r\n";
                lBody = lBody + "\t\tDao Lib Version: " + mInterceptorUpdateDetails.UpdateService.DaoLibVersion + "\r\n";
                lBody = lBody + "\t\tOS: " + lOs + "\r\n";
                //Username
                try
                {
                    lBody = lBody + "\t\tPC Name: " + System.Environment.MachineName + "\r\n";
                    lBody = lBody + "\t\tUser: " + System.Environment.UserName + "\r\n";
                }
                catch { }

                lBody += "\r\n\tDevice Info\r\n";
                lBody = lBody + "\t\tSerial #: " + mInterceptorUpdateDetails.Device.SerialNumber.ToString() + "\r\n";
                lBody = lBody + "\t\tPart # (db): " + mInterceptorUpdateDetails.UpdateService.PartNumber.ToString() + "\r\n";
                lBody = lBody + "\t\tDevice Status: " + mInterceptorUpdateDetails.Device.ConnectedDeviceStatus.ToString() + "\r\n";

                lBody += "\r\n\tUpdate Info\r\n";

                // The heading ends with a line break followed by a space, so the next line starts
                // with that space before its tabs.
                lBody += "\t\tUpdates Applied:\r\n ";
                // Only the updates that were applied are listed, each with its from and to
                // versions. If neither flag is set, the section has no entries.
                if (mInterceptorUpdateDetails.UpdateService.HasApplicationUpdate)
                {
                    lBody += "\t\tApplication File Updated - ";
                    lBody = lBody + "From Version " + mInterceptorUpdateDetails.Device.ApplicationVersion + " to version " + mInterceptorUpdateDetails.Device.UpdatingToPlatform.ApplicationVersion + "\r\n";
                }
                if (mInterceptorUpdateDetails.UpdateService.HasTuneFileUpdate)
                {
                    lBody += "\t\tTune File Updated - ";
                    lBody = lBody + "From Version " + mInterceptorUpdateDetails.Device.TuneIdVersion + " to version " + mInterceptorUpdateDetails.Device.UpdatingToPlatform.TuneIdVersion + "\r\n";
                }

                lBody = lBody + "\t\tFrom Platform Desc: " + mInterceptorUpdateDetails.UpdateService.CurrentSwPlatformDecsription + " to " + mInterceptorUpdateDetails.Device.UpdatingToPlatform.PlatformDescription + "\r\n";
                lBody = lBody + "\t\tFrom Platform Enum Value " + mInterceptorUpdateDetails.UpdateService.CurrentSwPlatformEnumValue.ToString() + " to platform " + mInterceptorUpdateDetails.Device.UpdatingToPlatform.SwPlatformEnumValue.ToString() + "\r\n";
                lBody += "\r\n";
                // The file count is simply the number of UpdateServiceFileInfo entries. Unlike the
                // tuner report, no loader or core files are added.
                lBody = lBody + "\t\tNumber of files to update: " + mInterceptorUpdateDetails.UpdateServiceFileInfo.Length.ToString() + "\r\n";
                lBody += "\t\tFile info:\r\n";
                for (int i = 0; i < mInterceptorUpdateDetails.UpdateServiceFileInfo.Length; i++)
                {
                    // Actual and reported sizes are eight-digit hex, as in the tuner report.
                    lBody = lBody + "\t\t\t" + mInterceptorUpdateDetails.UpdateServiceFileInfo[i].FileName + " - Actual size: " + mInterceptorUpdateDetails.UpdateServiceFileInfo[i].File.Length.ToString("X8") + " - Reported size: " + mInterceptorUpdateDetails.UpdateServiceFileInfo[i].FileSize.ToString("X8") + "\r\n";
                }

                lBody = lBody + "\t\tUpdate Server Status Msg #: " + mInterceptorUpdateDetails.UpdateService.InterceptorUpdateStatusMessage.ToString() + "\r\n";

                lBody += "\r\n\tUpdate Error Info\r\n";
                lBody = lBody + "\t\tUpdate App Error Code: " + mErrorCode.ToString("X4") + "\r\n";
                lBody = lBody + "\t\tUpdate App Error Msg: " + mStrErrMsg + "\r\n";
                lBody = lBody + "\t\tUpdate App Exception Msg: " + mStrExceptionMsg + "\r\n";
                lBody = lBody + "\t\tUpdate App Stack Trace: " + mStrExceptionStackTrace + "\r\n";

                lBody += "\r\n\tStatus Info From Text Status Box\r\n";
                // The status box is reindented the same way as in WriteStatusLog, and the
                // end-of-entry marker is appended in the same statement.
                lBody = lBody + "\r\n\t\t" + txtMainStatus.Text.Replace(newLine, "\r\n\t\t") + "\r\nEnd of entry\r\n---------------------------------------------------------------------------\r\n";

                try
                {
                    // Add to log file
                    StreamWriter lLogFileWrite = new StreamWriter(lLogFilePath, true);
                    lLogFileWrite.WriteLine(lBody);
                    lLogFileWrite.Flush();
                    lLogFileWrite.Close();
                }
                catch { }
                finally
                {
                    // Now try to write status to the tune server
                    AddStatusMsg("Sending Update Status to Update Server..." + newLine);

                    S_Header lSoapHeader = new S_Header();
                    lSoapHeader.Username = "YOUR_SERVICE_USERNAME";
                    lSoapHeader.Password = "YOUR_SERVICE_PASSWORD";
                    mUs.S_HeaderValue = lSoapHeader;
                    mUs.Timeout = 20000;

                    // If SerialNumber cannot be converted to an unsigned 64-bit value,
                    // Convert.ToUInt64 throws, nothing is sent, and the outer catch absorbs the
                    // exception. An empty byte array takes the place of the PCL image that the
                    // tuner report sends.
                    mUs.WriteUpdateSessionRecord(lBody, Convert.ToUInt64(mInterceptorUpdateDetails.Device.SerialNumber), new byte[0]);
                }
            }
            catch { }
        }
        #endregion
    }
}
