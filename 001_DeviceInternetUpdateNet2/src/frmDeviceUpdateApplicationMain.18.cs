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
        /// Runs after the ID and status read and picks the next loop state: show device info, stop
        /// after an online-support lookup, or go on to ping the update server.
        /// </summary>
        UpdateLoopStates lME20GetDeviceInformation()
        {
            UpdateLoopStates reply = UpdateLoopStates.Error;

            if (lME20GetIDAndStatus())
            {
                txtConnectedSerial.Text = "Connected to Serial Number " + lME20ProgarmmerInfo.SerialNumber.ToString();
                Application.DoEvents();

                // A cancel request is honoured only once the user confirms it; otherwise the flag
                // is ignored and the flow carries on.
                if (CancelUpdate && ReallyCancelUpdate())
                {
                    reply = UpdateLoopStates.UpdateCanceledByUser;
                }
                else
                {
                    tsPbar.Value = 0;
                    tsStatusLabel.Text = "";
                    tsStatusLabel2.Text = "";

                    // The info-only view ends the loop after the dialog closes, so nothing is sent
                    // to the server.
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
                        txtMainStatus.Text = "";
                        reply = UpdateLoopStates.UpdateProcessComplete;
                    }
                    else
                    {
                        reply = UpdateLoopStates.PingUpdateServer;
                    }
                }
            }
            else
            {
                tsPbar.Value = 0;
                tsStatusLabel.Text = "";
                tsStatusLabel2.Text = "";

                // In online-support mode a read failure is not reported here; the loop simply
                // completes.
                if (!mGetOnlineSupportUrl)
                {
                    string sz = "";

                    // A zero code means the failure came with no code set, for example an
                    // exception caught in the read, so no code line is shown.
                    if (mErrorCode != 0)
                        sz = "Return Code: " + mErrorCode.ToString("X4") + newLine;

                    AddStatusMsg("An error occurred getting the necessary information from the Tuner." + newLine + sz);
                }

                reply = UpdateLoopStates.UpdateProcessComplete;
            }

            return reply;
        }



        /// <summary>
        /// Mirrors the ME20 flow but reads device data through the Spectrum rules; results land in
        /// the same ME20-named fields and the dialog is opened with the ME20 device type.
        /// </summary>
        UpdateLoopStates lSpectrumGetDeviceInformation()
        {
            UpdateLoopStates reply = UpdateLoopStates.Error;

            if (lSpectrumGetIDAndStatus())
            {
                txtConnectedSerial.Text = "Connected to Serial Number " + lME20ProgarmmerInfo.SerialNumber.ToString();
                Application.DoEvents();

                if (CancelUpdate && ReallyCancelUpdate())
                {
                    reply = UpdateLoopStates.UpdateCanceledByUser;
                }
                else
                {
                    tsPbar.Value = 0;
                    tsStatusLabel.Text = "";
                    tsStatusLabel2.Text = "";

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
                        txtMainStatus.Text = "";
                        reply = UpdateLoopStates.UpdateProcessComplete;
                    }
                    else
                    {
                        reply = UpdateLoopStates.PingUpdateServer;
                    }
                }
            }
            else
            {
                tsPbar.Value = 0;
                tsStatusLabel.Text = "";
                tsStatusLabel2.Text = "";

                if (!mGetOnlineSupportUrl)
                {
                    string sz = "";

                    if (mErrorCode != 0)
                        sz = "Return Code: " + mErrorCode.ToString("X4") + newLine;

                    AddStatusMsg("An error occurred getting the necessary information from the Tuner." + newLine + sz);
                }

                reply = UpdateLoopStates.UpdateProcessComplete;
            }

            return reply;
        }
        /// <summary>
        /// Reads serial, versions, VIN list, session record and file manifest into
        /// lME20ProgarmmerInfo. Returns false and sets mErrorCode and mErrorMsg on a failed check;
        /// exceptions yield false.
        /// </summary>
        bool lME20GetIDAndStatus()
        {
            bool reply = false;
            mErrorCode = 0;

            try
            {
                // An empty serial number means no usable device answer, so nothing else is read.
                if (lME20Link.SerialNumber != null && lME20Link.SerialNumber.Length > 0)
                {
                    txtConnectedSerial.Text = "Connected to Serial Number " + lME20Link.SerialNumber;

                    // DoEvents here and in the loop keeps the status text and progress bar painted
                    // because the device reads block the UI thread.
                    tsStatusLabel.Text = "Communicating with Tuner, reading information...";
                    Application.DoEvents();
                    tsStatusLabel.Visible = true;
                    tsStatusLabel2.Visible = true;
                    tsPbar.Visible = true;
                    tsPbar.Minimum = 0;
                    tsPbar.Maximum = 100;
                    tsPbar.Value = 0;

                    lME20MainExeVersion = (this.lME20Link.ApplicationType + "." + this.lME20Link.DatabaseVersion + "." + this.lME20Link.ApplicationVersion);
                    lME20ImageVersion = (this.lME20Link.SDImageVersion);

                    byte[] buff = lME20Link.ReadFile(PCCommLink.SystemOpFileVINStructure, false, true);
                    tsPbar.Value = 20;

                    //Put all the info together
                    lME20ProgarmmerInfo = new Me20ProgarmmerInfo();
                    lME20ProgarmmerInfo.ImageVersionFromME20 = lME20ImageVersion;

                    // An image version starting with "5." marks a multi-load part, which later
                    // also triggers a read of the VIN usage manifest.
                    if (lME20ProgarmmerInfo.ImageVersionFromME20.StartsWith("5."))
                        lME20ProgarmmerInfo.IsMultiLoadPart = true;
                    else
                        lME20ProgarmmerInfo.IsMultiLoadPart = false;

                    lME20ProgarmmerInfo.MainExeVersionFromME20 = lME20MainExeVersion;

                    // A bootloader link is accepted even when the VIN file read returns nothing,
                    // since a device in that mode cannot serve the file; it then skips VIN parsing
                    // and session reads.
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
                            buff = new byte[0];

                            //Read the programmer loop status
                            lME20ProgramStatus = ME20ProgramStatus.Undetermined;
                        }
                        else
                        {
                            // The VIN file is a run of null-terminated strings packed back to
                            // back. Each step skips the string plus its terminator, so "AB\0CD\0"
                            // yields "AB" at 0 and "CD" at 3.
                            while (i < buff.Length)
                            {
                                string sz = MemoryHandler.GetStringFromBuffer(ref buff, i);

                                // lME20VINList is appended to and never cleared here, so a repeat
                                // read adds to entries from an earlier pass.
                                lME20VINList.Add(sz);

                                i += (sz.Length + 1);
                            }

                            //Read the programmer loop status
                            if (lME20VINList.Count > 0 && lME20VINList[0].Length > 0)
                                lME20ProgramStatus = ME20ProgramStatus.Programmed;
                            else
                                lME20ProgramStatus = ME20ProgramStatus.NotProgrammed;
                        }

                        lME20ProgarmmerInfo.PcAppVersion = mMyVersion;
                        lME20ProgarmmerInfo.SerialNumber = StringHandler.SafeStringToUInt32(lME20Link.SerialNumber);
                        lME20ProgarmmerInfo.PartNumber = lME20Link.PartID;
                        lME20ProgarmmerInfo.ProgrammerStatus = (int)lME20ProgramStatus;
                        lME20ProgarmmerInfo.LastConnectedVehicle = new LastConnectedVecichleDetail();
                        // This four-slot array is a default only; every later branch that reads a
                        // session record replaces it with an array sized to the record's preload
                        // list, or with an empty one.
                        lME20ProgarmmerInfo.PreloadTypes = new uint[4];

                        lde = lME20Link.GetDirectoryListing(PCCommLink.SystemDirSessionFiles);
                        tsPbar.Value = 30;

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

                        // The current-session file holds only the name of the active session
                        // record, read as a null-terminated string at offset 0; the record itself
                        // is fetched next by that name.
                        buff2 = lME20Link.ReadFile(PCCommLink.SystemOpFileCurrentSession, false, true);
                        tsPbar.Value = 50;
                        sz2 = "";
                        se = null;

                        // In bootloader mode no session data is read and fixed placeholders are
                        // sent instead: VIN "NA", counter "0" and empty calibration, preload and
                        // error arrays.
                        if ((buff2 != null && buff2.Length != 0) || lME20ProgarmmerInfo.InBootloaderMode)
                        {
                            if (lME20ProgarmmerInfo.InBootloaderMode)
                            {
                                lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "NA";
                                lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                                lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                                lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                                lME20ProgarmmerInfo.Counter = "0";
                            }
                            else
                            {
                                sz2 = MemoryHandler.GetStringFromBuffer(ref buff2, 0);

                                byte[] buff3 = lME20Link.ReadFile(sz2, true, true);
                                tsPbar.Value = 70;

                                if (buff3 != null && buff3.Length != 0)
                                {
                                    se = SessionEntry.CreateFromME20SessionRecord(ref buff3);

                                    // The married VIN is reported only when the device counts as
                                    // programmed (status above zero). IsMarriedVin is set to true
                                    // only on a match and otherwise keeps the default of a new
                                    // detail object.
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

                                            // Only printable ASCII (0x20 to 0x7E) is kept from the
                                            // calibration name; padding and control bytes are
                                            // dropped rather than replaced, so the length may
                                            // shrink.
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

                                    // The null test on se cannot be true here because se was
                                    // assigned just above; the real choice is between an empty
                                    // array and a copy of the preload IDs.
                                    if (se == null || se.PreloadIDs.Count == 0)
                                    {
                                        lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                                    }
                                    else
                                    {
                                        lME20ProgarmmerInfo.PreloadTypes = new uint[se.PreloadIDs.Count];
                                        se.PreloadIDs.CopyTo(lME20ProgarmmerInfo.PreloadTypes);
                                    }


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
                                    lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "";
                                    lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                                    lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                                }
                            }

                            // The manifest read runs on every non-bootloader path, including when
                            // the session record itself could not be read.
                            if (lME20ProgarmmerInfo.IsMultiLoadPart)
                                ReadVinUsageManifestFromDevice();
                        }
                        else
                        {
                            // Error codes 1284 to 1286 follow the order of the checks: serial
                            // number, then VIN file, then session name. Callers show the code as
                            // four hex digits.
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

                // Any failing check above leaves mErrorCode non-zero and reply false. The file
                // manifest is fetched only for a real update run and not for the info-only view.
                if (mErrorCode == 0)
                {
                    if (!mGetDeviceInfoForView)
                    {
                        lME20ProgarmmerInfo.FileManifest = lME20Link.ReadFile(PCCommLink.SystemFileManifest, true, true);
                        tsPbar.Value = 80;

                        // A missing manifest becomes an empty array so the object sent to the
                        // server never carries a null for this field.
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

                tsPbar.Value = 100;

                return reply;
            }
            catch
            {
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

        bool lSpectrumGetIDAndStatus()
        {
            bool reply = false;
            mErrorCode = 0;
            int mainexeFileIndex = -1;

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

                    // The main exe version for Spectrum is built from the fixed prefix "1.1" plus
                    // the application version, not from the device's application type and database
                    // version.
                    lME20MainExeVersion = ("1.1" + "." + this.lME20Link.ApplicationVersion);
                    lME20ImageVersion = (this.lME20Link.SDImageVersion);
                    lSpectrumCoreVersionStr = lME20Link.BootloaderVersion;

                    // Spectrum devices get no bootloader branch: an empty or unreadable VIN file
                    // always fails with 1285, even when the link is in bootloader mode.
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

                    if (buff != null && buff.Length != 0)
                    {
                        lME20ProgarmmerInfo.InBootloaderMode = false;                        

                        int i = 0;
                        PCCommLinkDirent[] lde;
                        string sz2;
                        SessionEntry se;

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


                        lME20ProgarmmerInfo.PcAppVersion = mMyVersion;
                        lME20ProgarmmerInfo.SerialNumber = StringHandler.SafeStringToUInt32(lME20Link.SerialNumber);
                        lME20ProgarmmerInfo.PartNumber = lME20Link.PartID;
                        lME20ProgarmmerInfo.ProgrammerStatus = (int)lME20ProgramStatus;
                        lME20ProgarmmerInfo.LastConnectedVehicle = new LastConnectedVecichleDetail();
                        lME20ProgarmmerInfo.PreloadTypes = new uint[4];

                        lde = lME20Link.GetDirectoryListing(PCCommLink.SystemDirSessionFiles);
                        tsPbar.Value = 30;

                        if (lde != null && lde.Length != 0)
                        {
                            string[] astr = new string[lde.Length];
                            int j = 0;
                            int maxindex = -1;

                            foreach (PCCommLinkDirent item in lde)
                            {
                                astr[j] = item.Name;
                                // The active session record is the file whose name starts with the
                                // largest four-digit hex number; .log and .bin files and names of
                                // four characters or fewer are skipped. For example, "00A3x" (163)
                                // wins over "0010x" (16).
                                if(astr[j].Length > 4 && !astr[j].ToLower().EndsWith(".log") && !astr[j].ToLower().EndsWith(".bin"))
                                {
                                    string s1 = astr[j].Substring(0, 4);
                                    int val = -1;

                                    try
                                    {
                                        // A prefix that is not hex throws, and the -1 result
                                        // leaves the file out of the selection.
                                        val = Convert.ToInt32(s1, 16);
                                    }
                                    catch
                                    {
                                        val = -1;
                                    }

                                    if(val > -1)
                                    {
                                        if (val > maxindex)
                                        {
                                            maxindex = val;
                                            mainexeFileIndex = j;
                                        }                                        
                                    }
                                }
                               

                                ++j;
                            }
                            // j starts at 0 and only grows, so this test always passes and the
                            // full name list is kept.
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
                        // Without a file whose name carries a hex prefix, no session record is
                        // read and the placeholder values below are used.
                        if (lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice != null && lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice.Length != 0 && mainexeFileIndex > -1)
                        {
                            sz2 = lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice[mainexeFileIndex];
                        }
                        else
                        {
                            sz2 = "";
                        }
                        se = null;

                        if (sz2 != null && sz2.Length > 0)
                        {
                            // The session name comes from the directory listing, so the path is
                            // built from the session record directory instead of being read from a
                            // current-session file.
                            byte[] buff3 = lME20Link.ReadFile(PCCommLink.SessionRecordDir + "\\" + sz2, true, true);
                            tsPbar.Value = 70;

                            if (buff3 != null && buff3.Length != 0)
                            {
                                se = SessionEntry.CreateFromME20SessionRecord(ref buff3);

                                // Same married-VIN rule as in the ME20 path: reported only for
                                // programmed devices.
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

                                if (se == null || se.PreloadIDs.Count == 0)
                                {
                                    lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                                }
                                else
                                {
                                    lME20ProgarmmerInfo.PreloadTypes = new uint[se.PreloadIDs.Count];
                                    se.PreloadIDs.CopyTo(lME20ProgarmmerInfo.PreloadTypes);
                                }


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
                                lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "";
                                lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                                lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                            }

                            if (lME20ProgarmmerInfo.IsMultiLoadPart)
                                ReadVinUsageManifestFromDevice();                            
                        }
                        else
                        {
                            lME20ProgarmmerInfo.LastConnectedVehicle.VIN = "NA";
                            lME20ProgarmmerInfo.LastConnectedVehicle.Calibrations = new Me20CalibrationInfo[0];
                            lME20ProgarmmerInfo.PreloadTypes = new uint[0];
                            lME20ProgarmmerInfo.DeviceErrors = new Me20Error[0];
                            lME20ProgarmmerInfo.Counter = "0";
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

                if (mErrorCode == 0)
                {
                    if (!mGetDeviceInfoForView)
                    {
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

                tsPbar.Value = 100;

                return reply;
            }
            catch
            {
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
        /// Sends the collected device information to the update service. A false Result maps to
        /// code 1282 and an exception to 1283, both logged through WriteError.
        /// </summary>
        UpdateLoopStates lME20SendInfoToUpdateServer()
        {
            UpdateLoopStates reply = UpdateLoopStates.Error;

            try
            {
                mErrorCode = 0;
                mErrorMsg = "";

                tsStatusLabel.Text = "Communicating with update server:";
                tsPbar.Minimum = 0;
                tsPbar.Maximum = 100;
                tsPbar.Value = 30;
                tsPbar.Visible = true;

                // If EnableProxy fails, the state stays Error, which differs from the two
                // server-error states.
                if (EnableProxy())
                {
                    S_Header mHeader = new S_Header();
                    mHeader.Username = "<SERVICE_USERNAME>";
                    mHeader.Password = "<SERVICE_PASSWORD>";
                    mUs.S_HeaderValue = mHeader;
                    // The timeout is in milliseconds, so this call waits up to 20 seconds.
                    mUs.Timeout = 20000;

                    lME20UpdateResult = new Me20UpdateResult();
                    lME20UpdateResult.MultiUse = new MultiUseInfo();
                    lME20UpdateResult.GmSdKy = new GmSdKyInfo();
                    Application.DoEvents();

                    // The placeholder result built above is replaced by whatever the service
                    // returns.
                    lME20UpdateResult = mUs.GetMe20UpdateInfo(lME20ProgarmmerInfo);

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
                mErrorMsg = e.Message + " - " + e.StackTrace;
                reply = UpdateLoopStates.SendDeviceInfoToUpdateServerError;

                mErrorCode = 1283;
                WriteError(mErrorCode, e);
            }
            finally
            {
                tsPbar.Value = 0;
                tsPbar.Visible = false;
            }

            return reply;
        }

        /// <summary>
        /// Resets the transfer bookkeeping before a new run so counts and file lists from an
        /// earlier attempt do not carry over.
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

            // The warning box is skipped in the info-only view, but the flashing alert is still
            // shown; the info path stops the timer and hides it before opening its dialog.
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
        /// Removes the temp folder and releases the link and its port. Closing the link before the
        /// port lets the link close while its transport is still open.
        /// </summary>
        void lME20Stop()
        {
            if (Directory.Exists(lME20TempPath))
                FileHandler.DirectoryDelete(lME20TempPath);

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
        /// Opens only the first FTDI device in the list. On failure the link is closed quietly and
        /// the port released, so a later scan can reopen it.
        /// </summary>
        bool lME20TestForConnectedDevice()
        {
            string[] asz = FTDISerial.GetDeviceList();
            bool reply = false;
            lME20Link = null;

            // The first name must be non-empty, since an empty entry cannot be opened as a port.
            if (asz != null && asz.Length != 0 && asz[0].Length > 0)
            {
                ftdilink = new FTDISerial();

                if (ftdilink.OpenPort(asz[0]))
                {
                    PCCommLink link = new PCCommLink(ftdilink, false);

                    // The progress handlers are attached only once the link is open, and lME20Link
                    // stays null on every failure path.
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

}
}
