/*
 * Reads the identity and state of a connected ME20 or Spectrum tuner over a PCCommLink, packs it
 * into lME20ProgarmmerInfo, and then runs the online update session for it. lME20UpdateProcessLoop
 * is a state machine on mUpdateLoopStatus, and each step method returns the next state. The order
 * is: open the link and ping the tuner, read the device information, ping the update server, send
 * the information to the update service, then carry out the returned update actions one at a time
 * through lME20GetUpdateStatus. Every path ends in UpdateProcessComplete, which releases the link
 * and the temporary folder. The steps share lME20Link, lME20ProgarmmerInfo, lME20UpdateResult, the
 * action counters, mErrorCode/mErrorMsg and the status bar controls. Application.DoEvents is
 * called between states and during long reads so the form keeps repainting and CancelUpdate can
 * change while the loop runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using IxnoRix;
using ReactCommonObjects;
using System.Threading;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using System.Xml.Serialization;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        /// <summary>
        /// Turns the result of lME20GetIDAndStatus into the next loop state. A failed read always
        /// ends the session, reporting mErrorCode in hex unless the support-URL mode is on. A
        /// successful read can end in four ways: a confirmed cancel, the view-only device dialog,
        /// the support-URL mode (which stops after the read), or the normal path on to
        /// PingUpdateServer.
        /// </summary>
        UpdateLoopStates lME20GetDeviceInformation()
        {
            // Error is only the starting value; every branch below assigns its own state.
            UpdateLoopStates reply = UpdateLoopStates.Error;

            if (lME20GetIDAndStatus())
            {
                // Shows the serial as parsed to a UInt32 by lME20GetIDAndStatus, replacing the raw
                // link text shown during the read.
                txtConnectedSerial.Text = "Connected to Serial Number " + lME20ProgarmmerInfo.SerialNumber.ToString();
                Application.DoEvents();

                // The && short-circuits, so the confirmation prompt in ReallyCancelUpdate appears
                // only after a cancel was requested.
                if (CancelUpdate && ReallyCancelUpdate())
                {
                    reply = UpdateLoopStates.UpdateCanceledByUser;
                }
                else
                {
                    // The reader's finally has already hidden the bar; this clears any value and
                    // text left by the UI events pumped since then.
                    tsPbar.Value = 0;
                    tsStatusLabel.Text = "";
                    tsStatusLabel2.Text = "";

                    // View-only mode shows what was read and ends without contacting the update
                    // server.
                    if (mGetDeviceInfoForView)
                    {
                        // The flashing alert is stopped before the modal dialog so it does not
                        // keep blinking behind it.
                        tmrFlash.Stop();
                        lblAlert.Visible = false;
                        Application.DoEvents();

                        // ShowDialog blocks the loop until the user closes the information window.
                        frmDeviceInfo si = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.ME20);
                        si.mME20ProgarmmerInfo = lME20ProgarmmerInfo;
                        si.mME20ImageVersion = lME20ImageVersion;
                        si.mME20MainExeVersion = lME20MainExeVersion;
                        si.ShowDialog(this);

                        txtMainStatus.Text = "";
                        // The prompt tells the user how to start a real update after viewing.
                        AddStatusMsg("Press the Update Tuner button to start the update process." + newLine);

                        reply = UpdateLoopStates.UpdateProcessComplete;
                    }
                    else if (mGetOnlineSupportUrl)
                    {
                        // Support-URL mode needs only the device information, so the session ends
                        // here, with lME20ProgarmmerInfo still holding what was read.
                        txtMainStatus.Text = "";
                        reply = UpdateLoopStates.UpdateProcessComplete;
                    }
                    else
                    {
                        // Normal update path: reachability of the server is checked before
                        // anything is sent.
                        reply = UpdateLoopStates.PingUpdateServer;
                    }
                }
            }
            else
            {
                tsPbar.Value = 0;
                tsStatusLabel.Text = "";
                tsStatusLabel2.Text = "";

                // In support-URL mode a failed read ends the session without a message.
                if (!mGetOnlineSupportUrl)
                {
                    string sz = "";

                    // A zero code, for example when the reader caught an exception before any code
                    // was set, adds no return code line. As an example, 1285 prints as "Return
                    // Code: 0505".
                    if (mErrorCode != 0)
                        sz = "Return Code: " + mErrorCode.ToString("X4") + newLine;

                    AddStatusMsg("An error occurred getting the necessary information from the Tuner." + newLine + sz);
                }

                reply = UpdateLoopStates.UpdateProcessComplete;
            }

            return reply;
        }



        /// <summary>
        /// Same state choice as lME20GetDeviceInformation, but the information comes from
        /// lSpectrumGetIDAndStatus. The dialog is opened with the same ME20 device type and the
        /// same fields.
        /// </summary>
        UpdateLoopStates lSpectrumGetDeviceInformation()
        {
            UpdateLoopStates reply = UpdateLoopStates.Error;

            if (lSpectrumGetIDAndStatus())
            {
                txtConnectedSerial.Text = "Connected to Serial Number " + lME20ProgarmmerInfo.SerialNumber.ToString();
                Application.DoEvents();

                // The prompt appears only if a cancel was requested while the read pumped events.
                if (CancelUpdate && ReallyCancelUpdate())
                {
                    reply = UpdateLoopStates.UpdateCanceledByUser;
                }
                else
                {
                    tsPbar.Value = 0;
                    tsStatusLabel.Text = "";
                    tsStatusLabel2.Text = "";

                    // View-only path, identical to the ME20 one.
                    if (mGetDeviceInfoForView)
                    {
                        tmrFlash.Stop();
                        lblAlert.Visible = false;
                        Application.DoEvents();

                        frmDeviceInfo si = new frmDeviceInfo(frmDeviceInfo.DeviceTypes.ME20);
                        si.mME20ProgarmmerInfo = lME20ProgarmmerInfo;
                        si.mME20ImageVersion = lME20ImageVersion;
                        si.mME20MainExeVersion = lME20MainExeVersion;
                        si.ShowDialog(this);

                        txtMainStatus.Text = "";
                        AddStatusMsg("Press the Update Tuner button to start the update process." + newLine);

                        reply = UpdateLoopStates.UpdateProcessComplete;
                    }
                    else if (mGetOnlineSupportUrl)
                    {
                        // Support-URL mode stops after the read, as for the ME20.
                        txtMainStatus.Text = "";
                        reply = UpdateLoopStates.UpdateProcessComplete;
                    }
                    else
                    {
                        // The update path continues with the server ping.
                        reply = UpdateLoopStates.PingUpdateServer;
                    }
                }
            }
            else
            {
                tsPbar.Value = 0;
                tsStatusLabel.Text = "";
                tsStatusLabel2.Text = "";

                // In support-URL mode a failed read stays silent.
                if (!mGetOnlineSupportUrl)
                {
                    string sz = "";

                    // The message includes mErrorCode in four hex digits when it is nonzero; for
                    // example, 1284 shows as 0504.
                    if (mErrorCode != 0)
                        sz = "Return Code: " + mErrorCode.ToString("X4") + newLine;

                    AddStatusMsg("An error occurred getting the necessary information from the Tuner." + newLine + sz);
                }

                reply = UpdateLoopStates.UpdateProcessComplete;
            }

            return reply;
        }
        /// <summary>
        /// Builds lME20ProgarmmerInfo from a fixed sequence of link reads: the VIN structure, the
        /// session directory, the current session pointer and its record, an optional VIN usage
        /// manifest, then the file manifest. The progress bar advances through 20, 30, 50, 70, 80
        /// and 100. It returns true only when mErrorCode is still zero at the end. Any exception
        /// returns false with mErrorCode left as it was, and the finally always hides the bar.
        /// </summary>
        bool lME20GetIDAndStatus()
        {
            bool reply = false;
            // Cleared so that a code from an earlier session cannot decide the check after the
            // reads.
            mErrorCode = 0;

            try
            {
                // A missing or empty serial means the link did not identify the tuner, which sets
                // code 1284.
                if (lME20Link.SerialNumber != null && lME20Link.SerialNumber.Length > 0)
                {
                    txtConnectedSerial.Text = "Connected to Serial Number " + lME20Link.SerialNumber;

                    tsStatusLabel.Text = "Communicating with Tuner, reading information...";
                    Application.DoEvents();
                    tsStatusLabel.Visible = true;
                    tsStatusLabel2.Visible = true;
                    tsPbar.Visible = true;
                    tsPbar.Minimum = 0;
                    tsPbar.Maximum = 100;
                    tsPbar.Value = 0;

                    // Joins the three link fields with dots; for example, type 2, database 14 and
                    // application 7 give "2.14.7".
                    lME20MainExeVersion = (this.lME20Link.ApplicationType + "." + this.lME20Link.DatabaseVersion + "." + this.lME20Link.ApplicationVersion);
                    lME20ImageVersion = (this.lME20Link.SDImageVersion);

                    // The VIN structure file is a block of zero-terminated strings, parsed below
                    // unless the tuner is in bootloader mode.
                    byte[] buff = lME20Link.ReadFile(PCCommLink.SystemOpFileVINStructure, false, true);
                    tsPbar.Value = 20;

                    //Put all the info together
                    lME20ProgarmmerInfo = new Me20ProgarmmerInfo();
                    lME20ProgarmmerInfo.ImageVersionFromME20 = lME20ImageVersion;

                    // Plain StartsWith on the image version: "5.02" marks a multi-load part, while
                    // "4.9" and "15.0" do not. A null version throws here and the catch returns
                    // false.
                    if (lME20ProgarmmerInfo.ImageVersionFromME20.StartsWith("5."))
                        lME20ProgarmmerInfo.IsMultiLoadPart = true;
                    else
                        lME20ProgarmmerInfo.IsMultiLoadPart = false;

                    lME20ProgarmmerInfo.MainExeVersionFromME20 = lME20MainExeVersion;

                    // A tuner linked through its bootloader goes on even when the VIN file read
                    // returns nothing; otherwise an empty read sets 1285.
                    if ((buff != null && buff.Length != 0) || lME20Link.BootloaderLink)
                    {
                        if(lME20Link.BootloaderLink)
                            lME20ProgarmmerInfo.InBootloaderMode = true;
                        else
                            lME20ProgarmmerInfo.InBootloaderMode = false;

                        int i = 0;
                        PCCommLinkDirent[] lde;
                        byte[] buff2;
                        string sz2;
                        SessionEntry se;

                        if (lME20ProgarmmerInfo.InBootloaderMode)
                        {
                            // In bootloader mode the VIN buffer is dropped, lME20VINList gets
                            // nothing added, and the status is Undetermined.
                            buff = new byte[0];

                            //Read the programmer loop status
                            lME20ProgramStatus = ME20ProgramStatus.Undetermined;
                        }
                        else
                        {
                            // Each pass takes one string and moves past it and its single
                            // terminator byte. For example, bytes 'A','B','C',0,0 yield "ABC" at 0
                            // and then "" at 4, so the list becomes ["ABC", ""].
                            while (i < buff.Length)
                            {
                                string sz = MemoryHandler.GetStringFromBuffer(ref buff, i);

                                // lME20VINList is only cleared at the start of
                                // lME20UpdateProcessLoop, so the strings from this read are
                                // appended to that session's list.
                                lME20VINList.Add(sz);

                                i += (sz.Length + 1);
                            }

                            //Read the programmer loop status
                            if (lME20VINList.Count > 0 && lME20VINList[0].Length > 0)
                                lME20ProgramStatus = ME20ProgramStatus.Programmed;
                            else
                                lME20ProgramStatus = ME20ProgramStatus.NotProgrammed;
                        }

                        // Identity fields that the update server receives along with the session
                        // data.
                        lME20ProgarmmerInfo.PcAppVersion = mMyVersion;
                        lME20ProgarmmerInfo.SerialNumber = StringHandler.SafeStringToUInt32(lME20Link.SerialNumber);
                        lME20ProgarmmerInfo.PartNumber = lME20Link.PartID;
                        // Stored as the enum's int value; the session record code below treats any
                        // value above zero as programmed.
                        lME20ProgarmmerInfo.ProgrammerStatus = (int)lME20ProgramStatus;
                        lME20ProgarmmerInfo.LastConnectedVehicle = new LastConnectedVecichleDetail();
                        // Starts as four zero entries. A read session record or bootloader mode
                        // replaces the array. When the record read returns nothing, the four zeros
                        // are kept.
                        lME20ProgarmmerInfo.PreloadTypes = new uint[4];

                        // Only the names of the entries in the session directory are kept, in
                        // listing order.
                        lde = lME20Link.GetDirectoryListing(PCCommLink.SystemDirSessionFiles);
                        tsPbar.Value = 30;

                        // A null or empty listing gives an empty array, so the server always
                        // receives a non-null list.
                        if (lde != null && lde.Length != 0)
                        {
                            string[] astr = new string[lde.Length];
                            int j = 0;

                            foreach (PCCommLinkDirent item in lde)
                            {
                                astr[j] = item.Name;

                                ++j;
                            }

                            lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice = astr;
                        }
                        else
                        {
                            lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice = new string[0];
                        }

                        // This file holds the name of the current session record as a
                        // zero-terminated string. In bootloader mode it may be empty.
                        buff2 = lME20Link.ReadFile(PCCommLink.SystemOpFileCurrentSession, false, true);
                        tsPbar.Value = 50;
                        sz2 = "";
                        se = null;

                        // Without this file's content, a tuner that is not in bootloader mode
                        // fails with 1286.
                        if ((buff2 != null && buff2.Length != 0) || lME20ProgarmmerInfo.InBootloaderMode)
                        {
                            if (lME20ProgarmmerInfo.InBootloaderMode)
                            {
                                // Bootloader mode has no session to report, so fixed placeholders
                                // are sent: VIN "NA", empty arrays and counter "0".
                                lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "NA";
                                lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                                lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                                lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                                lME20ProgarmmerInfo.Counter = "0";
                            }
                            else
                            {
                                // The first string in the pointer file is the device path of the
                                // record read on the next line.
                                sz2 = MemoryHandler.GetStringFromBuffer(ref buff2, 0);

                                byte[] buff3 = lME20Link.ReadFile(sz2, true, true);
                                tsPbar.Value = 70;

                                if (buff3 != null && buff3.Length != 0)
                                {
                                    // The raw record is parsed into VINs, calibrations, preload
                                    // IDs and errors. Each is copied into the info object below.
                                    se = SessionEntry.CreateFromME20SessionRecord(ref buff3);

                                    // The married VIN is reported only for a programmed tuner.
                                    // IsMarriedVin is set true only on an exact match and
                                    // otherwise keeps the value from the new
                                    // LastConnectedVecichleDetail.
                                    if (lME20ProgarmmerInfo.ProgrammerStatus > 0)
                                    {
                                        lME20ProgarmmerInfo.MarriedVin = se.MarriedVIN;

                                        if (se.CurrentVIN == se.MarriedVIN)
                                            lME20ProgarmmerInfo.LastConnectedVehicle.IsMarriedVin = true;
                                    }
                                    else
                                    {
                                        lME20ProgarmmerInfo.MarriedVin = "";
                                        lME20ProgarmmerInfo.LastConnectedVehicle.IsMarriedVin = false;
                                    }


                                    lME20ProgarmmerInfo.LastConnectedVehicle.VIN = se.CurrentVIN;
                                    // The array is sized to the calibration count so the index j
                                    // below matches each slot.
                                    lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[se.CurrentCalibrations.Count];

                                    if (se.CurrentCalibrations.Count > 0)
                                    {
                                        int j = 0;

                                        foreach (SessionCalEntry item in se.CurrentCalibrations)
                                        {
                                            Me20CalibrationInfo ci = new Me20CalibrationInfo();
                                            ci.CalibrationName = "";

                                            int i2 = 0;

                                            // Keeps only elements whose code lies from 0x20 to
                                            // 0x7E and appends each kept one's text. Control codes
                                            // such as a trailing zero or a line feed, and codes
                                            // above 0x7E, are dropped rather than replaced.
                                            while (i2 < item.CalibrationName.Length)
                                            {
                                                if (item.CalibrationName[i2] < 0x20 || item.CalibrationName[i2] > 0x7e)
                                                {
                                                    ++i2;
                                                    continue;
                                                }

                                                ci.CalibrationName += item.CalibrationName[i2].ToString();

                                                ++i2;
                                            }

                                            ci.IsRequired = item.CalibrationRequired;
                                            ci.IsSupported = item.CalibrationSupported;
                                            ci.ModuleTypeId = (int)item.ModuleType;
                                            // Each calibration goes to the server with status
                                            // value 0.
                                            ci.StatusEnumValue = 0;

                                            lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations[j] = ci;

                                            ++j;
                                        }
                                    }

                                    // An empty preload list becomes an empty array, replacing the
                                    // four-zero default.
                                    if (se == null || se.PreloadIDs.Count == 0)
                                    {
                                        lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                                    }
                                    else
                                    {
                                        lME20ProgarmmerInfo.PreloadTypes = new uint[se.PreloadIDs.Count];
                                        // CopyTo fills the new array, which is sized exactly to
                                        // the list.
                                        se.PreloadIDs.CopyTo(lME20ProgarmmerInfo.PreloadTypes);
                                    }


                                    // Errors are copied one for one, with the code and message
                                    // unchanged.
                                    lME20ProgarmmerInfo.DeviceErrors = new Me20Error[se.Errors.Count];

                                    if (se.Errors.Count > 0)
                                    {
                                        int j = 0;

                                        foreach (SessionErrorEntry item in se.Errors)
                                        {
                                            Me20Error loErrItem = new Me20Error();

                                            loErrItem.ErrorCode = item.ErrorValue;
                                            loErrItem.ErrorMessage = item.ErrorMessage;

                                            lME20ProgarmmerInfo.DeviceErrors[j] = loErrItem;

                                            ++j;
                                        }
                                    }
                                }
                                else
                                {
                                    // An empty or missing record gives a blank VIN and empty
                                    // arrays. MarriedVin is left unset, and PreloadTypes keeps its
                                    // four zeros.
                                    lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "";
                                    lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                                    lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                                }
                            }

                            // Multi-load parts, those with version "5." images, also send their
                            // VIN usage file; this runs in bootloader mode too.
                            if (lME20ProgarmmerInfo.IsMultiLoadPart)
                                ReadVinUsageManifestFromDevice();
                        }
                        else
                        {
                            // 1286 shows in the loop as return code 0506.
                            mErrorCode = 1286;
                            mErrorMsg = "Unable to get current session record name.";
                            reply = false;
                        }
                    }
                    else
                    {
                        mErrorCode = 1285;
                        mErrorMsg = "Unable to read Tuner stored VIN.";
                        reply = false;
                    }
                }
                else
                {
                    mErrorCode = 1284;
                    mErrorMsg = "Unable to read Tuner serial number.";
                    reply = false;
                }

                // Any code set above skips the manifest read, so reply stays false.
                if (mErrorCode == 0)
                {
                    if (!mGetDeviceInfoForView)
                    {
                        // The file manifest is needed only for an update and is skipped in
                        // view-only mode. A null read becomes an empty array with a status note,
                        // and the read still succeeds.
                        lME20ProgarmmerInfo.FileManifest = lME20Link.ReadFile(PCCommLink.SystemFileManifest, true, true);
                        tsPbar.Value = 80;

                        if (lME20ProgarmmerInfo.FileManifest == null)
                        {
                            lME20ProgarmmerInfo.FileManifest = new byte[0];
                            AddStatusMsg("FM is null.." + newLine);
                        }

                        reply = true;
                    }
                    else
                    {
                        reply = true;
                    }
                }

                // The bar shows full only briefly, because the finally resets it to 0 and hides
                // it.
                tsPbar.Value = 100;

                return reply;
            }
            catch
            {
                // Every exception ends up here. mErrorCode keeps whatever value it had when the
                // exception was thrown, so the caller may show no return code.
                return false;
            }
            finally
            {
                // Runs after both returns, so the status bar is cleared on success, failure and
                // exception.
                tsPbar.Value = 0;
                tsPbar.Visible = false;
                tsStatusLabel.Text = "";
                tsStatusLabel2.Text = "";
            }
        }

        /// <summary>
        /// Spectrum version of lME20GetIDAndStatus, with the same field filling and error codes.
        /// The differences are these: there is no bootloader path, the version is prefixed with
        /// "1.1", the core version comes from BootloaderVersion, and the session record is the
        /// directory entry with the highest hex number rather than the one named by the current
        /// session file.
        /// </summary>
        bool lSpectrumGetIDAndStatus()
        {
            bool reply = false;
            mErrorCode = 0;
            // -1 means no numbered session file was found, which leads to the "NA" placeholders.
            int latestSessionFileIndex = -1;

            try
            {
                if (lME20Link.SerialNumber != null && lME20Link.SerialNumber.Length > 0)
                {
                    txtConnectedSerial.Text = "Connected to Serial Number " + lME20Link.SerialNumber;

                    tsStatusLabel.Text = "Communicating with Tuner, reading information...";
                    Application.DoEvents();
                    tsStatusLabel.Visible = true;
                    tsStatusLabel2.Visible = true;
                    tsPbar.Visible = true;
                    tsPbar.Minimum = 0;
                    tsPbar.Maximum = 100;
                    tsPbar.Value = 0;

                    // The main version is "1.1." plus the application version; for example, "3"
                    // gives "1.1.3".
                    lME20MainExeVersion = ("1.1" + "." + this.lME20Link.ApplicationVersion);
                    lME20ImageVersion = (this.lME20Link.SDImageVersion);
                    // The bootloader version string is sent to the server as the Spectrum core
                    // version.
                    lSpectrumCoreVersionStr = lME20Link.BootloaderVersion;

                    byte[] buff = lME20Link.ReadFile(PCCommLink.SystemOpFileVINStructure, false, true);
                    tsPbar.Value = 20;

                    //Put all the info together
                    lME20ProgarmmerInfo = new Me20ProgarmmerInfo();
                    lME20ProgarmmerInfo.ImageVersionFromME20 = lME20ImageVersion;
                    lME20ProgarmmerInfo.SpectrumCoreVersionStr = lSpectrumCoreVersionStr;

                    if (lME20ProgarmmerInfo.ImageVersionFromME20.StartsWith("5."))
                        lME20ProgarmmerInfo.IsMultiLoadPart = true;
                    else
                        lME20ProgarmmerInfo.IsMultiLoadPart = false;

                    lME20ProgarmmerInfo.MainExeVersionFromME20 = lME20MainExeVersion;

                    // Spectrum has no bootloader exception: an empty VIN structure read always
                    // fails with 1285.
                    if (buff != null && buff.Length != 0)
                    {
                        lME20ProgarmmerInfo.InBootloaderMode = false;                        

                        int i = 0;
                        PCCommLinkDirent[] lde;
                        string sz2;
                        SessionEntry se;

                        // Same zero-terminated parsing as for the ME20: each step skips a string
                        // and its one terminator byte.
                        while (i < buff.Length)
                        {
                            string sz = MemoryHandler.GetStringFromBuffer(ref buff, i);

                            lME20VINList.Add(sz);

                            i += (sz.Length + 1);
                        }

                        //Read the programmer loop status
                        if (lME20VINList.Count > 0 && lME20VINList[0].Length > 0)
                            lME20ProgramStatus = ME20ProgramStatus.Programmed;
                        else
                            lME20ProgramStatus = ME20ProgramStatus.NotProgrammed;


                        // Same identity fields as in the ME20 reader, with the serial parsed to a
                        // UInt32.
                        lME20ProgarmmerInfo.PcAppVersion = mMyVersion;
                        lME20ProgarmmerInfo.SerialNumber = StringHandler.SafeStringToUInt32(lME20Link.SerialNumber);
                        lME20ProgarmmerInfo.PartNumber = lME20Link.PartID;
                        lME20ProgarmmerInfo.ProgrammerStatus = (int)lME20ProgramStatus;
                        lME20ProgarmmerInfo.LastConnectedVehicle = new LastConnectedVecichleDetail();
                        // The four-zero default stays when the chosen record reads back empty.
                        lME20ProgarmmerInfo.PreloadTypes = new uint[4];

                        // The session directory is used both for the name list and for choosing
                        // the record to read.
                        lde = lME20Link.GetDirectoryListing(PCCommLink.SystemDirSessionFiles);
                        tsPbar.Value = 30;

                        if (lde != null && lde.Length != 0)
                        {
                            string[] astr = new string[lde.Length];
                            int j = 0;
                            // Tracks the highest number seen; it starts at -1 so that any valid
                            // number, even 0, wins.
                            int latestSessionNumber = -1;

                            foreach (PCCommLinkDirent item in lde)
                            {
                                astr[j] = item.Name;
                                // Candidates are names longer than four characters that do not end
                                // in ".log" or ".bin", compared without case. Other names stay in
                                // the list but are never chosen.
                                if(astr[j].Length > 4 && !astr[j].ToLower().EndsWith(".log") && !astr[j].ToLower().EndsWith(".bin"))
                                {
                                    string s1 = astr[j].Substring(0, 4);
                                    int val = -1;

                                    try
                                    {
                                        // The first four characters are read as hex; for example,
                                        // "00A3" gives 163. A prefix that is not hex, such as
                                        // "ZZ01", throws and is skipped as -1.
                                        val = Convert.ToInt32(s1, 16);
                                    }
                                    catch
                                    {
                                        val = -1;
                                    }

                                    if(val > -1)
                                    {
                                        // Strict greater-than keeps the first of equal numbers.
                                        // For "0010a", "000Fb", "0010c", index 0 (value 16) is
                                        // chosen.
                                        if (val > latestSessionNumber)
                                        {
                                            latestSessionNumber = val;
                                            latestSessionFileIndex = j;
                                        }                                        
                                    }
                                }
                               

                                ++j;
                            }
                            if(j > -1)
                                lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice = astr;
                            else
                                lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice = new string[0];
                        }
                        else
                        {
                            lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice = new string[0];
                        }

                        tsPbar.Value = 50;
                        sz2 = "";
                        // A record is read only if some name was chosen; otherwise sz2 stays
                        // empty.
                        if (lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice != null && lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice.Length != 0 && latestSessionFileIndex > -1)
                        {
                            sz2 = lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice[latestSessionFileIndex];
                        }
                        else
                        {
                            sz2 = "";
                        }
                        se = null;

                        if (sz2 != null && sz2.Length > 0)
                        {
                            // The chosen name is joined to SessionRecordDir with a backslash to
                            // form the device path.
                            byte[] buff3 = lME20Link.ReadFile(PCCommLink.SessionRecordDir + "\\" + sz2, true, true);
                            tsPbar.Value = 70;

                            if (buff3 != null && buff3.Length != 0)
                            {
                                se = SessionEntry.CreateFromME20SessionRecord(ref buff3);

                                // As for the ME20, the married VIN is reported only when the
                                // programmed status is above zero.
                                if (lME20ProgarmmerInfo.ProgrammerStatus > 0)
                                {
                                    lME20ProgarmmerInfo.MarriedVin = se.MarriedVIN;

                                    if (se.CurrentVIN == se.MarriedVIN)
                                        lME20ProgarmmerInfo.LastConnectedVehicle.IsMarriedVin = true;
                                }
                                else
                                {
                                    lME20ProgarmmerInfo.MarriedVin = "";
                                    lME20ProgarmmerInfo.LastConnectedVehicle.IsMarriedVin = false;
                                }


                                lME20ProgarmmerInfo.LastConnectedVehicle.VIN = se.CurrentVIN;
                                lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[se.CurrentCalibrations.Count];

                                if (se.CurrentCalibrations.Count > 0)
                                {
                                    int j = 0;

                                    foreach (SessionCalEntry item in se.CurrentCalibrations)
                                    {
                                        Me20CalibrationInfo ci = new Me20CalibrationInfo();
                                        ci.CalibrationName = "";

                                        int i2 = 0;

                                        // Drops elements outside the printable range 0x20 to 0x7E,
                                        // so control bytes never reach the server.
                                        while (i2 < item.CalibrationName.Length)
                                        {
                                            if (item.CalibrationName[i2] < 0x20 || item.CalibrationName[i2] > 0x7e)
                                            {
                                                ++i2;
                                                continue;
                                            }

                                            ci.CalibrationName += item.CalibrationName[i2].ToString();

                                            ++i2;
                                        }

                                        ci.IsRequired = item.CalibrationRequired;
                                        ci.IsSupported = item.CalibrationSupported;
                                        ci.ModuleTypeId = (int)item.ModuleType;
                                        ci.StatusEnumValue = 0;

                                        lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations[j] = ci;

                                        ++j;
                                    }
                                }

                                // No preload IDs gives an empty array in place of the four-zero
                                // default.
                                if (se == null || se.PreloadIDs.Count == 0)
                                {
                                    lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                                }
                                else
                                {
                                    lME20ProgarmmerInfo.PreloadTypes = new uint[se.PreloadIDs.Count];
                                    se.PreloadIDs.CopyTo(lME20ProgarmmerInfo.PreloadTypes);
                                }


                                // The device errors are copied in order, with each code and
                                // message as parsed.
                                lME20ProgarmmerInfo.DeviceErrors = new Me20Error[se.Errors.Count];

                                if (se.Errors.Count > 0)
                                {
                                    int j = 0;

                                    foreach (SessionErrorEntry item in se.Errors)
                                    {
                                        Me20Error loErrItem = new Me20Error();

                                        loErrItem.ErrorCode = item.ErrorValue;
                                        loErrItem.ErrorMessage = item.ErrorMessage;

                                        lME20ProgarmmerInfo.DeviceErrors[j] = loErrItem;

                                        ++j;
                                    }
                                }
                            }
                            else
                            {
                                // An empty record read gives a blank VIN and empty lists, while
                                // PreloadTypes keeps its four zeros.
                                lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "";
                                lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                                lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                            }
                        }
                        else
                        {
                            // No numbered session file gives the same placeholders the ME20 reader
                            // uses in bootloader mode.
                            lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "NA";
                            lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                            lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                            lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                            lME20ProgarmmerInfo.Counter = "0";
                        }

                        // The VIN usage manifest is read for "5." images, exactly as on the ME20.
                        if (lME20ProgarmmerInfo.IsMultiLoadPart)
                            ReadVinUsageManifestFromDevice();
                        
                       
                    }
                    else
                    {
                        // 1285 prints as return code 0505 in the loop.
                        mErrorCode = 1285;
                        mErrorMsg = "Unable to read Tuner stored VIN.";
                        reply = false;
                    }
                }
                else
                {
                    mErrorCode = 1284;
                    mErrorMsg = "Unable to read Tuner serial number.";
                    reply = false;
                }

                // The file manifest is read only when no error code was set and the session is not
                // view-only.
                if (mErrorCode == 0)
                {
                    if (!mGetDeviceInfoForView)
                    {
                        lME20ProgarmmerInfo.FileManifest = lME20Link.ReadFile(PCCommLink.SystemFileManifest, true, true);
                        tsPbar.Value = 80;

                        if (lME20ProgarmmerInfo.FileManifest == null)
                        {
                            lME20ProgarmmerInfo.FileManifest = new byte[0];
                            // A missing manifest is sent as an empty array, and only a status note
                            // records it.
                            AddStatusMsg("FM is null.." + newLine);
                        }

                        reply = true;
                    }
                    else
                    {
                        reply = true;
                    }
                }

                tsPbar.Value = 100;

                return reply;
            }
            catch
            {
                // Any exception returns false; the finally still clears the bar.
                return false;
            }
            finally
            {
                tsPbar.Value = 0;
                tsPbar.Visible = false;
                tsStatusLabel.Text = "";
                tsStatusLabel2.Text = "";
            }
        }


        /// <summary>
        /// Sends one ping over the link that lME20TestForConnectedDevice opened. Any ping failure
        /// reports DeviceNotFound.
        /// </summary>
        UpdateLoopStates lME20ScanForDevice()
        {
            UpdateLoopStates reply = UpdateLoopStates.DeviceNotFound;

            if (lME20Link.SendPing())
            {
                reply = UpdateLoopStates.DeviceFound;
            }

            return reply;
        }

        /// <summary>
        /// Posts lME20ProgarmmerInfo to the update service through mUs and stores the answer in
        /// lME20UpdateResult. A false Result gives code 1282 and an exception gives 1283, both
        /// logged with WriteError. If EnableProxy fails, reply stays Error, which the loop reports
        /// as a general update error.
        /// </summary>
        UpdateLoopStates lME20SendInfoToUpdateServer()
        {
            UpdateLoopStates reply = UpdateLoopStates.Error;

            try
            {
                // Cleared so that the Error state reports only codes from this call.
                mErrorCode = 0;
                mErrorMsg = "";

                tsStatusLabel.Text = "Communicating with update server:";
                tsPbar.Minimum = 0;
                tsPbar.Maximum = 100;
                tsPbar.Value = 30;
                tsPbar.Visible = true;

                if (EnableProxy())
                {
                    // The header goes on mUs before the call. The timeout is 20000 ms, so a silent
                    // server fails after about 20 seconds through the catch.
                    S_Header mHeader = new S_Header();
                    mHeader.Username = "<SERVICE_USERNAME>";
                    mHeader.Password = "<SERVICE_PASSWORD>";
                    mUs.S_HeaderValue = mHeader;
                    mUs.Timeout = 20000;

                    // These empty objects are replaced by the service's answer on the call below.
                    lME20UpdateResult = new Me20UpdateResult();
                    lME20UpdateResult.MultiUse = new MultiUseInfo();
                    lME20UpdateResult.GmSdKy = new GmSdKyInfo();
                    Application.DoEvents();

                    lME20UpdateResult = mUs.GetMe20UpdateInfo(lME20ProgarmmerInfo);

                    // Result false means the service refused or could not process the information.
                    if (lME20UpdateResult.Result)
                    {
                        reply = UpdateLoopStates.SendDeviceInfoToUpdateServerSuccess;
                    }
                    else
                    {
                        mErrorCode = 1282;
                        WriteError(mErrorCode, null);
                        reply = UpdateLoopStates.SendDeviceInfoToUpdateServerError;
                    }

                    tsPbar.Value = 100;
                    Application.DoEvents();
                }
            }
            catch (Exception e)
            {
                // Keeps the message and stack trace in mErrorMsg. The code 1283 prints as 0503.
                mErrorMsg = e.Message + " - " + e.StackTrace;
                reply = UpdateLoopStates.SendDeviceInfoToUpdateServerError;

                mErrorCode = 1283;
                WriteError(mErrorCode, e);
            }
            finally
            {
                // The finally hides the bar whether the call succeeded, failed or threw.
                tsPbar.Value = 0;
                tsPbar.Visible = false;
            }

            return reply;
        }

        /// <summary>
        /// Prepares a session before the device scan. It clears the lists of files read and
        /// written, the error file name, the byte counters and the CNF flag. It warns the user
        /// unless the session is view-only, then starts the flashing alert. It always returns
        /// ScanForConnectedDevice.
        /// </summary>
        UpdateLoopStates lME20Start()
        {
            tsPbar.Value = 0;
            tsPbar.Maximum = 100;
            tsPbar.Visible = true;

            lME20UpdateFilesReadList.Clear();
            lME20UpdateFilesWrittenList.Clear();
            lME20FileTransferringAtError = null;

            ME20UpdateWriteBytesCurrent = 0;
            ME20UpdateWriteBytesTotal = 0;
            lME20CNFReadIndicated = false;

            // View-only sessions do not write, so the do-not-disconnect warning is skipped; the
            // flashing label still appears.
            if (!mGetDeviceInfoForView)
            {
                MessageBox.Show
                (
                    this,
                    "Warning: Do Not Disconnect the Tuner from the computer until the update process has completed.\n" +
                    "You will be prompted when it is safe to disconnect the Tuner\n\n" +
                    "During the update process, the Tuner may be restarted several times by the update software.\n" +
                    "Therefore, please ignore all messages, including error messages, displayed on the Tuner’s display\r\n" +
                    "during the update process. ",
                    "Do Not Disconnect Tuner From Computer",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation
                );
            }

            lblAlert.Text = "Do Not Disconnect Tuner From PC";
            lblAlert.Visible = true;
            tmrFlash.Start();

            return UpdateLoopStates.ScanForConnectedDevice;
        }

        /// <summary>
        /// Releases everything a session holds. It deletes the temporary download folder, closes
        /// the link and then its port, and nulls both, so the next lME20TestForConnectedDevice
        /// opens a new link.
        /// </summary>
        void lME20Stop()
        {
            if (Directory.Exists(lME20TempPath))
                FileHandler.DirectoryDelete(lME20TempPath);

            // The null check covers sessions where no link was ever opened.
            if (lME20Link != null)
            {
                lME20Link.CloseLink();

                if (lME20Link.CommPort != null)
                {
                    lME20Link.CommPort.ClosePort();
                    lME20Link.CommPort = null;
                }

                lME20Link = null;
            }
        }

        /// <summary>
        /// Opens the FTDI device that was picked (mSelectedDeviceInfo). On failure the link is closed quietly and
        /// the port released, so a later scan can reopen it.
        /// </summary>
        bool lME20TestForConnectedDevice()
        {
            // The list serves only to check that some FTDI device is present. The port opened
            // below is chosen by mSelectedDeviceInfo.FtdiSerialNumber, not by this list.
            string[] asz = FTDISerial.GetDeviceList();
            bool reply = false;
            // Cleared first, so every failure path leaves lME20Link null, and lME20Stop then skips
            // the link close.
            lME20Link = null;

            if (asz != null && asz.Length != 0 && asz[0].Length > 0)
            {
                ftdilink = new FTDISerial();

                if (ftdilink.OpenPort(mSelectedDeviceInfo.FtdiSerialNumber))
                {
                    PCCommLink link = new PCCommLink(ftdilink, false);

                    // Only a link that opened is kept and gets the progress handlers; the handlers
                    // feed the status bar during ReadFile and writes.
                    if (link.OpenLink(true))
                    {
                        lME20Link = link;
                        lME20Link.DeviceLinkReadProgressEvent += lME20ReadStatusHandler;
                        lME20Link.DeviceLinkWriteProgressEvent += lME20WriteStatusHandler;
                        reply = true;
                    }
                    else
                    {
                        link.CloseLinkQuiet();
                        ftdilink.ClosePort();
                    }
                }
            }

            return reply;
        }

        #region ME20 update process loop

        /// <summary>
        /// The file on an ME20/Spectrum multi-load tuner that holds its VIN usage: the use count
        /// and the remaining uses (32-bit each, little-endian), then the VINs used, each zero
        /// terminated.
        /// </summary>
        private const string lME20VinUsageManifestFile = "0:\\01\\op\\vinuse.bin";

        /// <summary>
        /// Drives an ME20 or Spectrum update session (lSpectrumDeviceDetected picks the Spectrum
        /// reads) as a state machine on mUpdateLoopStatus, over the lME20 steps: each step
        /// returns the next state, and lME20GetUpdateStatus walks the server's update actions.
        /// The loop ends in UpdateProcessComplete, which releases the link and returns to Idle.
        /// </summary>
        void lME20UpdateProcessLoop()
        {
            // Text reused by several states for the return code and the file name in their
            // messages.
            string errorMsg = "";
            bool runLoop = true;
            // Set once a download has succeeded; it gates the status log upload at completion.
            bool updatesWritten = false;

            // Per-session state is reset here, so a session never sees the previous session's
            // result, counters or VIN list.
            DebugMsg = "";
            mHasExeToUpdate = false;
            lME20RestartAfterUpdate = false;
            lME20UpdateResult = null;
            lME20ProgarmmerInfo = null;
            lME20UpdateActionStep = 0;
            lME20UpdateReadActionStep = 0;
            lME20UpdateWriteActionStep = 0;
            lME20CanConnectToInternet = false;
            lME20VINList.Clear();
            ClearErrorObjects();

            // runLoop is cleared only in UpdateProcessComplete, so every state must eventually
            // lead there.
            while (runLoop)
            {
                // Pumps UI messages on each pass, so repaints and a cancel request are processed
                // between states.
                Application.DoEvents();

                switch (mUpdateLoopStatus)
                {
                    // Idle changes nothing, so mUpdateLoopStatus must hold a working state such as
                    // Start when the loop is entered.
                    case UpdateLoopStates.Idle:
                        {
                            break;
                        }

                    case UpdateLoopStates.Start:
                        {
                            txtConnectedSerial.Text = "";
                            AddStatusMsg("Starting Update Process..." + newLine);
                            mUpdateLoopStatus = lME20Start();
                            break;
                        }

                    case UpdateLoopStates.ScanForConnectedDevice:
                        {
                            // As for the other tuners, a required PC application update blocks the
                            // device operations.
                            if (mMustUpdateAppication)
                            {
                                MessageBox.Show(this,
                                "Tuner updates cannot be performed until the PC application is updated.",
                                "Tuner Internet Application Update Required",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);

                                txtMainStatus.Text = "Tuner updates cannot be performed until the PC application is updated.";
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            else if (lME20TestForConnectedDevice())
                            {
                                // The link opened; the ping then decides between DeviceFound and
                                // DeviceNotFound.
                                mUpdateLoopStatus = lME20ScanForDevice();
                            }
                            else
                            {
                                // No FTDI device, or the port or link failed to open.
                                mUpdateLoopStatus = UpdateLoopStates.DeviceNotFound;
                            }
                            break;
                        }

                    case UpdateLoopStates.DeviceFound:
                        {
                            if (CancelUpdate && ReallyCancelUpdate())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                                break;
                            }

                            mUpdateLoopStatus = UpdateLoopStates.GetDeviceInformation;
                            break;
                        }

                    case UpdateLoopStates.DeviceNotFound:
                        {
                            if (!mGetOnlineSupportUrl)
                            {
                                // For example, code 1284 adds "Return Code: 0504"; a zero code
                                // adds nothing.
                                errorMsg = (mErrorCode != 0) ? "Return Code: " + mErrorCode.ToString("X4") + newLine : "";

                                AddStatusMsg("Could not connect to Tuner..." + newLine + errorMsg);

                                MessageBox.Show(this,
                                "A Tuner was not detected on an USB port.\n" +
                                "Make sure the Tuner is connected to the computer through a working USB port and try again.",
                                "Tuner Not Found",
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                            }

                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.GetDeviceInformation:
                        {
                            // lSpectrumDeviceDetected is reset only at completion, so it must be
                            // set before this state for the Spectrum reader to run.
                            if (lSpectrumDeviceDetected)
                            {
                                mUpdateLoopStatus = lSpectrumGetDeviceInformation();
                            }
                            else
                            {
                                mUpdateLoopStatus = lME20GetDeviceInformation();
                            }

                            // The update server and the restart step tell the two programmers
                            // apart by IsSpectrum.
                            if (lME20ProgarmmerInfo != null)
                            {
                                lME20ProgarmmerInfo.IsSpectrum = lSpectrumDeviceDetected;
                            }
                            break;
                        }

                    case UpdateLoopStates.PingUpdateServer:
                        {
                            // TestInternetConnectionMe20 sets PingUpdateServerSuccess or
                            // PingUpdateServerError.
                            if (EnableProxy())
                            {
                                TestInternetConnectionMe20();
                            }
                            else
                            {
                                // A proxy setup failure is handled the same way as an unreachable
                                // server, offering Retry or Cancel.
                                mUpdateLoopStatus = UpdateLoopStates.PingUpdateServerError;
                            }
                            break;
                        }

                    case UpdateLoopStates.PingUpdateServerError:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";

                            errorMsg = "The Tuner Update application could not connect to the update server." + newLine +
                                       "Please connect to the Internet and then " + newLine +
                                       "Press Retry to continue with the update process." + newLine + "Or" + newLine +
                                       "Press Cancel to abort the update process.";

                            // Retry clears the error objects and pings again, as many times as the
                            // user chooses. Cancel reports the code and ends the session.
                            if (MessageBox.Show(this, errorMsg, "Cannot connect to Update Server", MessageBoxButtons.RetryCancel, MessageBoxIcon.Information) == DialogResult.Retry)
                            {
                                ClearErrorObjects();
                                mUpdateLoopStatus = UpdateLoopStates.PingUpdateServer;
                            }
                            else
                            {
                                errorMsg = (mErrorCode != 0) ? "Return Code: " + mErrorCode.ToString("X4") + newLine : "";
                                AddStatusMsg("A connection to the update server could not be established." + newLine + errorMsg);
                                mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            }
                            break;
                        }

                    case UpdateLoopStates.PingUpdateServerSuccess:
                        {
                            // Records that the server was reachable in this session.
                            lME20CanConnectToInternet = true;

                            if (CancelUpdate && ReallyCancelUpdate())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                                break;
                            }

                            mUpdateLoopStatus = UpdateLoopStates.SendDeviceInfoToUpdateServer;
                            break;
                        }

                    case UpdateLoopStates.SendDeviceInfoToUpdateServer:
                        {
                            // The service's answer goes to lME20UpdateResult, and the returned
                            // state reports success or the error.
                            mUpdateLoopStatus = lME20SendInfoToUpdateServer();
                            break;
                        }

                    case UpdateLoopStates.SendDeviceInfoToUpdateServerError:
                        {
                            // The code is either the 1282 or 1283 set by
                            // lME20SendInfoToUpdateServer, or empty.
                            errorMsg = (mErrorCode != 0) ? "Return Code: " + mErrorCode.ToString("X4") + newLine : "";
                            AddStatusMsg("An error occurred sending the Tuner information to the update server." + newLine + errorMsg);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.SendDeviceInfoToUpdateServerSuccess:
                        {
                            // The last cancel check before update actions start; a confirmed
                            // cancel here ends the session before any file is written.
                            if (CancelUpdate && ReallyCancelUpdate())
                            {
                                mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                                break;
                            }

                            mUpdateLoopStatus = UpdateLoopStates.ProcessUpdateInformation;
                            break;
                        }

                    case UpdateLoopStates.ProcessUpdateInformation:
                        {
                            // The returned state picks what follows the server's answer.
                            mUpdateLoopStatus = lME20ProcessUpdateInformation();
                            break;
                        }

                    case UpdateLoopStates.GetUpdateFromUpdateServer:
                        {
                            // lME20GetUpdateStatus returns this state only while
                            // lME20UpdateActionStep is within UpdateActions, so the index is in
                            // range on that path.
                            if (lME20DownloadUpdateFile(lME20UpdateResult.UpdateActions[lME20UpdateActionStep]))
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServerSuccess;
                            }
                            else
                            {
                                mUpdateLoopStatus = UpdateLoopStates.GetUpdateFromUpdateServerError;
                            }
                            break;
                        }

                    case UpdateLoopStates.GetUpdateFromUpdateServerSuccess:
                        {
                            // lME20WriteFileToUnit moves on through lME20GetUpdateStatus once the
                            // file is written.
                            updatesWritten = true;
                            mUpdateLoopStatus = lME20WriteFileToUnit();
                            break;
                        }

                    case UpdateLoopStates.GetUpdateFromUpdateServerError:
                        {
                            AddStatusMsg("An error occurred downloading the update from the update server." + newLine);
                            // The failure state's message adds the file name that
                            // lME20DownloadUpdateFile stored in lME20FileTransferringAtError.
                            mUpdateLoopStatus = UpdateLoopStates.AllUpdatesSentToDeviceFaliure;
                            break;
                        }

                    case UpdateLoopStates.ReadCalNotFoundFromDevice:
                        {
                            // lME20ReadFileFromUnit carries out the current read action and
                            // returns the next state from lME20GetUpdateStatus.
                            mUpdateLoopStatus = lME20ReadFileFromUnit();
                            break;
                        }

                    case UpdateLoopStates.CheckForNeededRestart:
                        {
                            // Reached once all actions are done and lME20RestartAfterUpdate is
                            // set.
                            mUpdateLoopStatus = lME20RestartUnit();
                            break;
                        }

                    case UpdateLoopStates.NoUpdateDeviceIsCurrent:
                        {
                            AddStatusMsg(newLine + "The Tuner already has the latest updates installed." + newLine + "It is now safe to disconnect the Tuner from the computer." + newLine);
                            MessageBox.Show(this, "The Tuner already has the latest updates installed.\r\nIt is now safe to disconnect the Tuner from the computer.", "Tuner Is Up To Date", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.NoUpdateDeviceIsProgrammed:
                        {
                            // Environment.NewLine and newLine are mixed in this text, which is
                            // shown both in the status box and in the message box.
                            errorMsg = "The Tuner could not be updated for the following reason: " + Environment.NewLine + "Tuner is programmed" +
                                       Environment.NewLine + Environment.NewLine + "Please return the last programmed vehicle back to stock before updating." + newLine +
                                       "If this problem continues, contact technical support.";
                            AddStatusMsg(errorMsg + newLine);
                            MessageBox.Show(this, errorMsg, "Tuner Cannot Be Updated At This Time", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.AllUpdatesSentToDeviceSuccess:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";

                            errorMsg = "The Tuner was successfully updated";
                            // For example, ImageVersion "5.10" gives "The Tuner was successfully
                            // updated to version 5.10." With no version, the sentence ends after
                            // "updated".
                            if (lME20UpdateResult.ImageVersion != null && lME20UpdateResult.ImageVersion.Length > 0)
                            {
                                errorMsg += " to version " + lME20UpdateResult.ImageVersion;
                            }
                            errorMsg += ".\r\nIt is now safe to disconnect the Tuner from the computer.";

                            AddStatusMsg(newLine + errorMsg + newLine);
                            MessageBox.Show(this, errorMsg, "Tuner Update Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    // A download failure and a general error share one report, with the return
                    // code and the file being transferred.
                    case UpdateLoopStates.AllUpdatesSentToDeviceFaliure:
                    case UpdateLoopStates.Error:
                        {
                            tsPbar.Value = 0;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";

                            errorMsg = (mErrorCode != 0) ? "Return Code: " + mErrorCode.ToString("X4") + newLine : "";
                            if (mErrorCode != 0)
                            {
                                // Only a nonzero code is passed to WriteError.
                                WriteError(mErrorCode, null);
                            }
                            if (lME20FileTransferringAtError != null)
                            {
                                errorMsg += "File: " + lME20FileTransferringAtError + newLine;
                            }

                            AddStatusMsg("An error occurred while updating the Tuner." + newLine + errorMsg +
                                         "If this problem continues please report the above return code to customer support." + newLine);
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.UpdateCanceledByUser:
                        {
                            AddStatusMsg("Update Process Canceled By User." + newLine);
                            // Cleared so the next session does not start with a pending cancel.
                            CancelUpdate = false;
                            mUpdateLoopStatus = UpdateLoopStates.UpdateProcessComplete;
                            break;
                        }

                    case UpdateLoopStates.UpdateProcessComplete:
                        {
                            // The session log goes to the update server only when the server
                            // answered with an update result for this tuner.
                            if (!mGetDeviceInfoForView && lME20UpdateResult != null && lME20ProgarmmerInfo != null && updatesWritten)
                            {
                                WriteMe20StatusLog();
                            }

                            if (lME20ProgarmmerInfo != null)
                            {
                                // The label keeps the last serial after the link is released.
                                txtConnectedSerial.Text = "Last Connected to Serial Number " + lME20ProgarmmerInfo.SerialNumber.ToString();
                            }

                            // Deletes the temporary folder and closes the link and port.
                            lME20Stop();

                            CancelUpdate = false;
                            // The service proxy is dropped at the end of every session.
                            mUs = null;
                            tsPbar.Value = 0;
                            tsPbar.Visible = false;
                            tsStatusLabel.Text = "";
                            tsStatusLabel2.Text = "";
                            tmrFlash.Stop();
                            lblAlert.Visible = false;

                            // Returning to Idle and clearing the view-only and Spectrum flags
                            // leaves the form ready for the next request, before the controls are
                            // re-enabled.
                            mUpdateLoopStatus = UpdateLoopStates.Idle;
                            mGetDeviceInfoForView = false;
                            lSpectrumDeviceDetected = false;
                            EnableControls();
                            runLoop = false;
                            break;
                        }

                    default:
                        {
                            // An unknown state becomes Error, which reports and then completes the
                            // session.
                            mUpdateLoopStatus = UpdateLoopStates.Error;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Picks the next state from the server's update actions: the action at
        /// lME20UpdateActionStep decides (a write downloads its file first, a read reads from the
        /// tuner); with all actions done, a pending restart comes first, then success, or "up to
        /// date" when nothing was read or written.
        /// </summary>
        UpdateLoopStates lME20GetUpdateStatus()
        {
            // Error is returned for a null result or an unknown action type.
            UpdateLoopStates reply = UpdateLoopStates.Error;

            // Without a server result there are no actions to walk; the session ends with the
            // updater's initial-error code.
            if (lME20UpdateResult == null)
            {
                mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.UpdaterInitialErroe;
                mErrorMsg = "An internal error prevented processing updates.";
                return UpdateLoopStates.Error;
            }

            // A null action list is treated as empty, so it goes straight to the restart, success
            // or up-to-date choice.
            if (lME20UpdateResult.UpdateActions != null && lME20UpdateActionStep < lME20UpdateResult.UpdateActions.Length)
            {
                switch (lME20UpdateResult.UpdateActions[lME20UpdateActionStep].FileAction)
                {
                    case TunerUpdate1.FileActions.Write:
                        reply = UpdateLoopStates.GetUpdateFromUpdateServer;
                        break;
                    case TunerUpdate1.FileActions.ReadForCalNotFound:
                    case TunerUpdate1.FileActions.ReadForMiscFile:
                        reply = UpdateLoopStates.ReadCalNotFoundFromDevice;
                        break;
                    // Any other FileAction value stops the session with the invalid-action code.
                    default:
                        mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.InvalidFileAction;
                        mErrorMsg = "A specified update operation was invalid.";
                        reply = UpdateLoopStates.Error;
                        break;
                }
            }
            else if (lME20RestartAfterUpdate)
            {
                // A pending restart comes before the final report.
                reply = UpdateLoopStates.CheckForNeededRestart;
            }
            else if (lME20UpdateWriteActionStep > 0 || lME20UpdateReadActionStep > 0)
            {
                // At least one read or write was done, so the run is reported as a success. The
                // read counter is raised in lME20ReadFileFromUnit.
                reply = UpdateLoopStates.AllUpdatesSentToDeviceSuccess;
            }
            else
            {
                // With no actions performed, for example an empty action list, the tuner is
                // reported as up to date.
                reply = UpdateLoopStates.NoUpdateDeviceIsCurrent;
            }

            return reply;
        }

        /// <summary>
        /// Downloads the file of a write action from the address the server gave into the
        /// temporary folder, where lME20WriteFileToUnit takes it from.
        /// </summary>
        bool lME20DownloadUpdateFile(TunerUpdate1.Me20UpdateAction UpdateAction)
        {
            try
            {
                // Cleared so a failure here reports only this download's error.
                mErrorCode = 0;
                mErrorMsg = "";
                AddStatusMsg("Downloading " + UpdateAction.FileName + " from the update server..." + newLine);
                tsStatusLabel.Text = "Downloading update...";
                Application.DoEvents();

                // The temporary folder is created on demand; lME20Stop deletes it at the end of
                // the session.
                if (!Directory.Exists(lME20TempPath))
                {
                    Directory.CreateDirectory(lME20TempPath);
                }

                System.Net.WebClient client = new System.Net.WebClient();
                // Reload makes the request go to the server instead of reusing a cached copy.
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                // The whole file is downloaded into memory and then saved under the action's
                // FileName.
                byte[] data = client.DownloadData(new Uri(UpdateAction.HttpUrl));
                File.WriteAllBytes(Path.Combine(lME20TempPath, UpdateAction.FileName), data);
                // Marks that at least one update file came from the server in this session.
                lME20UpdateFilesReadFromServer = true;
                return true;
            }
            catch (Exception ex)
            {
                // Any download or file error is recorded with the temp-file code, and the file
                // name is kept for the failure message.
                mErrorMsg = ex.Message;
                mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.TempUpdateFileIo;
                lME20FileTransferringAtError = UpdateAction.FileName;
                return false;
            }
            finally
            {
                // The label is cleared after both success and failure.
                tsStatusLabel.Text = "";
            }
        }

        /// <summary>
        /// Carries out a read action: reads the named file from the tuner into the temporary
        /// folder and lists it; for a calibration not found, the customer's information goes to
        /// the update server.
        /// </summary>
        UpdateLoopStates lME20ReadFileFromUnit()
        {
            // The current action is taken from the list; this state is reached through
            // lME20GetUpdateStatus only while the step is in range.
            TunerUpdate1.Me20UpdateAction updateAction = lME20UpdateResult.UpdateActions[lME20UpdateActionStep];
            string fileOnDevice = updateAction.FileName;

            mErrorCode = 0;
            mErrorMsg = "";
            // Raised before the read, so the message is 1-based; the first of two reads shows "1
            // of 2". A nonzero count later lets lME20GetUpdateStatus report success.
            lME20UpdateReadActionStep++;
            AddStatusMsg("Performing read update " + lME20UpdateReadActionStep + " of " + lME20UpdateReadActionTotal + "..." + newLine);

            if (updateAction.ImagePath != null && updateAction.ImagePath.Length > 0)
            {
                // The image path gets "0:\" in front and forward slashes turned to backslashes.
                // For example, "01/cal" and "x.bin" give "0:\01\cal\x.bin".
                fileOnDevice = Path.Combine("0:\\" + updateAction.ImagePath.Replace("/", "\\"), updateAction.FileName);
            }

            byte[] data = lME20Link.ReadFile(fileOnDevice, true, true);

            // Only a null read is an error; an empty array is still saved and counted.
            if (data == null)
            {
                mErrorCode = (uint)DeviceInternetUpdate_Net2.TunerUpdate1.Me20UpdaterErrors.TempUpdateFileRead;
                mErrorMsg = "Unable to read the file from the Tuner.";
                lME20FileTransferringAtError = fileOnDevice;
                return UpdateLoopStates.Error;
            }

            if (!Directory.Exists(lME20TempPath))
            {
                Directory.CreateDirectory(lME20TempPath);
            }
            // Saved in the temporary folder under the file name part alone, whatever device path
            // it came from.
            File.WriteAllBytes(Path.Combine(lME20TempPath, Path.GetFileName(updateAction.FileName)), data);
            lME20UpdateFilesReadList.Add(fileOnDevice);

            // A calibration-not-found read also sets the CNF flag and sends the customer
            // information to the server.
            if (updateAction.FileAction == TunerUpdate1.FileActions.ReadForCalNotFound)
            {
                lME20CNFReadIndicated = true;
                SendCustomerInformationForMe20CalNotFound();
            }

            // Moves to the next action and lets lME20GetUpdateStatus choose the following state.
            lME20UpdateActionStep++;
            return lME20GetUpdateStatus();
        }

        /// <summary>
        /// Shows the progress of a file read from the tuner in the status bar.
        /// </summary>
        void lME20ReadStatusHandler(object caller, DeviceLinkProgressArgs progressargs)
        {
            // Progress events may come from another thread, so the call is moved onto the form's
            // thread before any control is touched.
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => lME20ReadStatusHandler(caller, progressargs)));
                return;
            }

            // Integer division shows whole kilobytes; for example, 1536 of 10240 bytes reads "1KB
            // of 10KB".
            tsStatusLabel2.Text = "Reading " + (progressargs.CurrentValue / 1024).ToString() + "KB of " + (progressargs.TotalValue / 1024).ToString() + "KB";
            Application.DoEvents();
        }

        /// <summary>
        /// Shows the progress of a file write to the tuner: the percentage in the progress bar,
        /// the file being written and the kilobytes written in the status bar.
        /// </summary>
        void lME20WriteStatusHandler(object caller, DeviceLinkProgressArgs progressargs)
        {
            if (this.InvokeRequired)
            {
                // Marshalled to the form's thread like the read handler.
                this.Invoke(new MethodInvoker(() => lME20WriteStatusHandler(caller, progressargs)));
                return;
            }

            int percent = 0;

            if (progressargs.TotalValue > 0)
            {
                // The value is widened to long before the multiply, so large files cannot
                // overflow. For example, 25,000,000 of 50,000,000 bytes gives 50. A zero total
                // leaves 0.
                percent = (int)((long)progressargs.CurrentValue * 100 / progressargs.TotalValue);
            }
            // The value is clamped to the bar's range, since out-of-range progress values would
            // make the Value setter throw.
            if (percent < tsPbar.Minimum) percent = tsPbar.Minimum;
            else if (percent > tsPbar.Maximum) percent = tsPbar.Maximum;

            tsPbar.Value = percent;
            // The caption comes from lFileWriteStatusText, set by the write code for the file
            // being sent.
            tsStatusLabel.Text = lFileWriteStatusText;
            tsStatusLabel2.Text = "Writing " + (progressargs.CurrentValue / 1024).ToString() + "KB of " + (progressargs.TotalValue / 1024).ToString() + "KB";
            Application.DoEvents();
        }

        /// <summary>
        /// Reads the VIN usage manifest of a multi-load tuner into lME20ProgarmmerInfo.MultiUse:
        /// the file as read, and the use count and remaining uses it holds. A tuner without the
        /// file gets an empty manifest and zero counts.
        /// </summary>
        void ReadVinUsageManifestFromDevice()
        {
            // Reads the fixed VIN usage path; a tuner without the file gives null.
            byte[] buff = lME20Link.ReadFile(lME20VinUsageManifestFile, false, true);

            // New objects on each call, so no counts from an earlier tuner carry over.
            lME20ProgarmmerInfo.MultiUse = new MultiUseInfoWithVinFile();
            lME20ProgarmmerInfo.MultiUse.VinFile = new VinUsageFileInfo();
            lME20ProgarmmerInfo.MultiUse.VinUseInfo = new MultiUseInfo();
            lME20ProgarmmerInfo.MultiUse.VinFile.IsZipped = false;

            if (buff == null)
            {
                // A missing file is sent as an empty byte array, not null.
                buff = new byte[0];
            }

            lME20ProgarmmerInfo.MultiUse.VinFile.VinUsageFile = buff;

            // Both counts need the first 8 bytes. For example, bytes 03 00 00 00 07 00 00 00 give
            // a UseCount of 3 and 7 RemainingUses. A shorter file leaves the counts unset.
            if (buff.Length >= 8)
            {
                lME20ProgarmmerInfo.MultiUse.VinUseInfo.UseCount = BitConverter.ToUInt32(buff, 0);
                lME20ProgarmmerInfo.MultiUse.VinUseInfo.RemainingUses = BitConverter.ToUInt32(buff, 4);
            }
        }

        #endregion

}
}
