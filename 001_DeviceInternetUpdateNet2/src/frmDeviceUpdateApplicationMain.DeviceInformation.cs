/*
 * Reads identity, status and version data from a connected tuner over mPP4FtdiComm and fills
 * mDeviceDetailsOut, the shared record the rest of the form works from. GetDeviceInformation runs
 * a state machine in which each case does one step and picks the next state. A required read that
 * fails sets mErrorCode and moves to Error, which makes the method return false. Along the way it
 * calls GetSessionRecords to load mPclImage from the device memory regions and GetSeedKeyInfo to
 * read seed/key status. mGetDeviceInfoForView and mHasTuneFileToUpdate decide which optional steps
 * run. The identification read must come first, because later steps depend on its serial number,
 * hardware version and memory map.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Windows.Forms;

using System.IO.Ports;
using System.Drawing;

using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Zip;

using FTD2XX_NET;
using USBCommon;
using UsbSerial;

using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;



using System.Net.Security;
using ReactCommon;
using ReactDataManager;
using DeviceInternetUpdate_Net2.TunerUpdate1;


using UsbSerialLib;


namespace DeviceInternetUpdate_Net2
{
	public partial class frmDeviceUpdateApplicationMain : Form
	{
        /// <summary>
        /// Returns true only when the Success state is reached; on false the caller reads
        /// mErrorCode, which is reset to 0 at Start so no code from an earlier call carries over.
        /// The progress bar moves through values 1 to 4 as the main reads complete.
        /// </summary>
        private bool GetDeviceInformation()
        {
            GetDeviceInfoStates GetDeviceInfoState = GetDeviceInfoStates.Undefined;
            UInt32 tmp = 0;
            UInt32 deviceTypeValue = 0;
            String str = "";
            byte b;
            // Reused as a plain "found" flag in two places: the scan for a DtrsRead memory region
            // in GetKamFileVersion and the platform lookup in mGmSkPlt in GetEcmSeedKeyInfo.
            bool HasDlcFile = false;
            bool retVal = false;

            GetDeviceInfoState = GetDeviceInfoStates.Start;
            // Each pass runs the case for the current state; a case that left the state unchanged
            // would simply run again, so every case sets its successor, and only Error and Success
            // lead to Exit.
            while (GetDeviceInfoState != GetDeviceInfoStates.Exit)
            {
                switch (GetDeviceInfoState)
                {
                    case GetDeviceInfoStates.Start:
                        mErrorCode = 0;
                        mErrorMsg = "";

                        // Maximum of 4 matches the highest value set later, in
                        // ParseDeviceStatusStruct.
                        tsPbar.Maximum = 4;
                        tsPbar.Value = 1;
                        tsStatusLabel.Text = "Communicating with Tuner...";
                        GetDeviceInfoState = GetDeviceInfoStates.InitDeviceInfoStruct;
                        break;
                    case GetDeviceInfoStates.InitDeviceInfoStruct:
                        // A new DeviceDetails object is built on every call, so no value from a
                        // previously read device survives in mDeviceDetailsOut.
                        mDeviceDetailsOut = new DeviceDetails();
                        mDeviceDetailsOut.CoreVersionUint = 0;
                        mDeviceDetailsOut.CurrentBootLoaderVersion = "";
                        mDeviceDetailsOut.CurrentPlatform = 0;
                        mDeviceDetailsOut.CurrentReleasedVersion = "";
                        mDeviceDetailsOut.DataFileVersionUint = 0;
                        mDeviceDetailsOut.DeviceBootLoaderVersion = "";
                        mDeviceDetailsOut.DeviceCalibrationDetails = new TunerUpdate1.DeviceCalibrationInfo[0];
                        mDeviceDetailsOut.DeviceApplicationVersion = "";
                        mDeviceDetailsOut.DeviceApplicationVersionUint = 0;
                        mDeviceDetailsOut.DeviceHardWareVersion = "";
                        mDeviceDetailsOut.DeviceIsProgrammed = false;
                        mDeviceDetailsOut.DeviceIsUsed = false;
                        mDeviceDetailsOut.DeviceSerialNumber = 0;
                        mDeviceDetailsOut.HardwareType = HardwareTypes.Undefined;
                        mDeviceDetailsOut.HasMessage = false;
                        mDeviceDetailsOut.MessageInformation = new MessageInformationStruct();
                        mDeviceDetailsOut.NumberOfUpdates = 0;
                        mDeviceDetailsOut.PartDescription = "";
                        mDeviceDetailsOut.PartNumber = "";
                        mDeviceDetailsOut.PlatformEnumValue = 0;
                        mDeviceDetailsOut.ProductTypeEnumValue = 0;
                        mDeviceDetailsOut.SuccessFlag = false;
                        mDeviceDetailsOut.TransactionId = 0;
                        mDeviceDetailsOut.UpdateApplicationVersion = "";
                        mDeviceDetailsOut.Updates = new UpdateDetailStruct[0];
                        mDeviceDetailsOut.UpdateStatus = UpdateStatusMsgs.NotSet;
                        mDeviceDetailsOut.UpdatingToPlatform = 0;
                        mDeviceDetailsOut.UpdatingToVIN = "";
                        mDeviceDetailsOut.UpgradePartNumber = "";
                        mDeviceDetailsOut.VIN = "";
                        mDeviceDetailsOut.KamDataFileVersion = "";

                        // -1 stands for "not read"; GetUseCount overwrites the prior count only
                        // when the core version is 534 or higher.
                        mDeviceDetailsOut.DeviceLoadCountPriorToUpdate = -1;
                        mDeviceDetailsOut.DeviceLoadCountAfterUpdate = -1;

                        mDeviceDetailsOut.SupportsPicDlc = false;
                        mDeviceDetailsOut.PicDlcVersion = "";

                        mDeviceDetailsOut.HasEcmKnf = false;
                        mDeviceDetailsOut.HasTcmKnf = false;
                        mDeviceDetailsOut.Ekd = 0;
                        mDeviceDetailsOut.Ekws = 0;
                        mDeviceDetailsOut.Esd = 0;
                        mDeviceDetailsOut.Esws = 0;
                        mDeviceDetailsOut.Tkd = 0;
                        mDeviceDetailsOut.Tkdws = 0;
                        mDeviceDetailsOut.Tsd = 0;
                        mDeviceDetailsOut.Tsws = 0;
                        mDeviceDetailsOut.HasEcmKupdate = false;
                        mDeviceDetailsOut.Eks = false;
                        mDeviceDetailsOut.Tks = false;

                        mDeviceDetailsOut.InFullReadMode = false;
                        mDeviceDetailsOut.InReaderMode = false;

                        // The installed loader list is refilled only in GetInstalledTunes. The two
                        // 13-entry calibration arrays are filled by GetSessionRecords from 4-byte
                        // values in mPclImage; entries it doesn't reach stay null.
                        mInstalledLoaderFiles = new InstalledLoaderFiles[0];
                        mDeviceDetailsOut.ExpandedEcmCalibrations = new String[13];
                        mDeviceDetailsOut.ExpandedTcmCalibrations = new String[13];

                        GetDeviceInfoState = GetDeviceInfoStates.GetDeviceInformation;
                        break;
                    case GetDeviceInfoStates.GetDeviceInformation:
                        // Fills mDeviceIdentificationInfoData with the serial number, software and
                        // hardware versions, part number and memory map that nearly every later
                        // state reads.
                        if (mPP4FtdiComm.GetDeviceInformation(ref mDeviceIdentificationInfoData))
                        {
                            GetDeviceInfoState = GetDeviceInfoStates.ParseDeviceInfoStruct;
                        }
                        else
                        {
                            mErrorCode = 520;
                            GetDeviceInfoState = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.ParseDeviceInfoStruct:
                        mDeviceDetailsOut.UpdateApplicationVersion = mMyVersion;
                        // An empty serial maps to 0, which the check below turns into error 552.
                        if (mDeviceIdentificationInfoData.SerialNumber == "")
                        {
                            mDeviceDetailsOut.DeviceSerialNumber = 0;
                        }
                        else
                        {
                            mDeviceDetailsOut.DeviceSerialNumber = Convert.ToUInt64(mDeviceIdentificationInfoData.SerialNumber, 10);
                        }
                        // Transaction id is the comm seed plus the serial, e.g. mSeed 1000 and
                        // serial 123456 give 124456.
                        mDeviceDetailsOut.TransactionId = mPP4FtdiComm.mSeed + mDeviceDetailsOut.DeviceSerialNumber;
                        mDeviceDetailsOut.DeviceBootLoaderVersion = mDeviceIdentificationInfoData.DeviceSoftwareVersion;
                        mDeviceDetailsOut.PartNumber = mDeviceIdentificationInfoData.PartNumber;
                        mDeviceDetailsOut.DeviceHardWareVersion = mDeviceIdentificationInfoData.DeviceHardwareVersion;

                        // Serial 0 comes from an empty string or a literal "0"; the Error state
                        // reports this code through WriteError only when mTriedReint is set.
                        if (mDeviceDetailsOut.DeviceSerialNumber == 0)
                        {
                            mErrorCode = 552;
                            GetDeviceInfoState = GetDeviceInfoStates.Error;
                        }
                        else
                        {
                            GetDeviceInfoState = GetDeviceInfoStates.SetBaud;
                        }
                        break;
                    case GetDeviceInfoStates.SetBaud:
                        tsPbar.Value = 2;
                        // Baud rate is changed only after identification has succeeded; a failure
                        // gives error 537.
                        if (SetBaudRate())
                        {
                            tsPbar.Value = 3;
                            GetDeviceInfoState = GetDeviceInfoStates.GetDeviceStatus;
                        }
                        else
                        {
                            mErrorCode = 537;
                            GetDeviceInfoState = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetDeviceStatus:
                        // Fills mDeviceStatusInfoData with the status mask, calibration list and
                        // current VIN.
                        if (mPP4FtdiComm.GetDeviceStatus(ref mDeviceStatusInfoData))
                        {
                            GetDeviceInfoState = GetDeviceInfoStates.ParseDeviceStatusStruct;
                        }
                        else
                        {
                            mErrorCode = 521;
                            GetDeviceInfoState = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.ParseDeviceStatusStruct:
                        // Marks the device as programmed and used when bit 2 is set or bits 4 and
                        // 5 differ. For example, 0x04 and 0x10 both count as used, while 0x30 and
                        // 0x00 do not. Both flags are always set together here; in view mode
                        // DeviceIsUsed is overwritten later in GetAllowBackToStock.
                        if (((mDeviceStatusInfoData.StatusMask >> 2) & 1) == 1 || (((mDeviceStatusInfoData.StatusMask >> 4) & 1) != ((mDeviceStatusInfoData.StatusMask >> 5) & 1)))
                        {
                            mDeviceDetailsOut.DeviceIsUsed = true;
                            mDeviceDetailsOut.DeviceIsProgrammed = true;
                        }
                        else
                        {
                            mDeviceDetailsOut.DeviceIsProgrammed = false;
                            mDeviceDetailsOut.DeviceIsUsed = false;
                        }
                        // The array is sized from CalibrationCount, so CalibrationInfo must hold
                        // at least that many entries. Each entry is copied field by field, and its
                        // status starts at 0.
                        mDeviceDetailsOut.DeviceCalibrationDetails = new TunerUpdate1.DeviceCalibrationInfo[mDeviceStatusInfoData.CalibrationCount];
                        for (int n = 0; n < mDeviceStatusInfoData.CalibrationCount; n++)
                        {
                            mDeviceDetailsOut.DeviceCalibrationDetails[n] = new TunerUpdate1.DeviceCalibrationInfo();
                            mDeviceDetailsOut.DeviceCalibrationDetails[n].CalibrationName = mDeviceStatusInfoData.CalibrationInfo[n].CalibrationName;
                            mDeviceDetailsOut.DeviceCalibrationDetails[n].Required = mDeviceStatusInfoData.CalibrationInfo[n].Required;
                            mDeviceDetailsOut.DeviceCalibrationDetails[n].Supported = mDeviceStatusInfoData.CalibrationInfo[n].Supported;
                            mDeviceDetailsOut.DeviceCalibrationDetails[n].MemoryAddress = mDeviceStatusInfoData.CalibrationInfo[n].MemoryAddress;
                            mDeviceDetailsOut.DeviceCalibrationDetails[n].MemorySegmentNum = mDeviceStatusInfoData.CalibrationInfo[n].MemorySegmentNum;
                            mDeviceDetailsOut.DeviceCalibrationDetails[n].Size = mDeviceStatusInfoData.CalibrationInfo[n].Size;
                            mDeviceDetailsOut.DeviceCalibrationDetails[n].StatusEnumValue = 0;

                        }
                        tsPbar.Value = 4;
                        mDeviceDetailsOut.VIN = mDeviceStatusInfoData.CurrentVin;
                        GetDeviceInfoState = GetDeviceInfoStates.DetermineHardware;
                        break;
                    case GetDeviceInfoStates.DetermineHardware:
                        // Classification by hardware version string, case-insensitive: shorter
                        // than 3 characters, or starting with P1, P2 or P3, gives HW2129; P8 gives
                        // HW2368_V2; anything else gives HW2368_V1. For example, "P5" gives HW2129
                        // by length, "p12" gives HW2129, "P85" gives V2 and "P52" gives V1.
                        if (mDeviceDetailsOut.DeviceHardWareVersion.Length < 3)
                        {
                            mDeviceDetailsOut.HardwareType = HardwareTypes.HW2129;
                            GetDeviceInfoState = GetDeviceInfoStates.Get2129FirmwareVersion;
                        }
                        else
                        {
                            if (mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P1") || mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P2") || mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P3"))
                            {
                                mDeviceDetailsOut.HardwareType = HardwareTypes.HW2129;
                                GetDeviceInfoState = GetDeviceInfoStates.Get2129FirmwareVersion;
                            }
                            else
                            {
                                if (mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P8"))
                                {
                                    mDeviceDetailsOut.HardwareType = HardwareTypes.HW2368_V2;
                                }
                                else
                                {
                                    mDeviceDetailsOut.HardwareType = HardwareTypes.HW2368_V1;
                                }
                                GetDeviceInfoState = GetDeviceInfoStates.GetProductTypeValue;
                            }
                        }
                        break;
                    // HW2129 path: one firmware read, then a jump straight to GetSegmentMemoryMap.
                    // It skips product type, platform, core, KAM, data file, version strings,
                    // session records and use count, so those fields keep their reset values for
                    // this hardware.
                    case GetDeviceInfoStates.Get2129FirmwareVersion:
                        str = "";
                        tmp = 0;
                        if (mPP4FtdiComm.GetDeviceFirmwareVersion(ref tmp))
                        {
                            mDeviceDetailsOut.DeviceApplicationVersionUint = tmp;
                            str = "";
                            for (int n = 4; n > 0; n--)
                            {
                                b = (byte)((tmp >> ((n - 1) * 8)) & 255);
                                str = str + b.ToString();
                                if (n > 1) str = str + ".";
                            }
                            mDeviceDetailsOut.DeviceApplicationVersion = str;
                            if (mDeviceDetailsOut.DeviceApplicationVersionUint == 0)
                            {
                                mErrorCode = 553;
                                GetDeviceInfoState = GetDeviceInfoStates.Error;

                            }
                            else
                            {
                                GetDeviceInfoState = GetDeviceInfoStates.GetSegmentMemoryMap;

                            }
                        }
                        else
                        {
                            mErrorCode = 522;
                            GetDeviceInfoState = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetProductTypeValue:
                        tmp = 0;
                        // Product type and platform reads are optional: on failure the value is
                        // set to 0 and the flow continues.
                        if (mPP4FtdiComm.GetDeviceProductTypeValue(ref tmp))
                        {
                            mDeviceDetailsOut.ProductTypeEnumValue = tmp;
                            GetDeviceInfoState = GetDeviceInfoStates.GetPlatformValue;
                        }
                        else
                        {
                            mDeviceDetailsOut.ProductTypeEnumValue = 0;
                            GetDeviceInfoState = GetDeviceInfoStates.GetPlatformValue;
                        }
                        break;
                    case GetDeviceInfoStates.GetPlatformValue:
                        tmp = 0;
                        if (mPP4FtdiComm.GetDevicePlatformTypeValue(ref tmp))
                        {
                            mDeviceDetailsOut.PlatformEnumValue = tmp;
                            GetDeviceInfoState = GetDeviceInfoStates.GetApplicationVersion;
                        }
                        else
                        {
                            mDeviceDetailsOut.PlatformEnumValue = 0;
                            GetDeviceInfoState = GetDeviceInfoStates.GetApplicationVersion;
                        }
                        break;
                    case GetDeviceInfoStates.GetApplicationVersion:
                        tmp = 0;
                        // On HW2368 the firmware read is required (error 540). Only the number is
                        // kept here; BuildVersionStrings puts it into the combined version string.
                        if (mPP4FtdiComm.GetDeviceFirmwareVersion(ref tmp))
                        {
                            mDeviceDetailsOut.DeviceApplicationVersionUint = tmp;
                            GetDeviceInfoState = GetDeviceInfoStates.GetCoreVersion;
                        }
                        else
                        {
                            mErrorCode = 540;
                            GetDeviceInfoState = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetCoreVersion:
                        tmp = 0;
                        if (mPP4FtdiComm.GetDeviceCoreVersion(ref tmp))
                        {
                            mDeviceDetailsOut.CoreVersionUint = tmp;
                            // The short core version is the upper 16 bits, e.g. 0x02170005 gives
                            // 0x0217 = 535. This value gates later steps: above 531 for the KAM
                            // read, 534 or more for the use count, above 536 for installed tunes
                            // and 554 or more for seed/key.
                            mDeviceDetailsOut.CoreVersionUintShort = ((tmp >> 16) & 0xFFFF);
                            GetDeviceInfoState = GetDeviceInfoStates.GetKamFileVersion;
                        }
                        else
                        {
                            mErrorCode = 541;
                            GetDeviceInfoState = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetKamFileVersion:
                        tmp = 0;
                        str = "";
                        HasDlcFile = false;
                        // The KAM version is read only when the core version is above 531, the
                        // platform is neither 461 nor 358, and the memory map has a DtrsRead
                        // region. In every skipped or failed case the version stays "" and the
                        // flow moves on to the data file version.
                        if (mDeviceDetailsOut.CoreVersionUintShort > 531 && mDeviceDetailsOut.PlatformEnumValue != 461 && mDeviceDetailsOut.PlatformEnumValue != 358)
                        {
                            for (int m = 0; m < mDeviceIdentificationInfoData.MemoryMap.Length; m++)
                            {
                                if (mDeviceIdentificationInfoData.MemoryMap[m].memoryType == DeviceMemoryTypes.DtrsRead)
                                {
                                    HasDlcFile = true;
                                    break;
                                }
                            }
                            if (HasDlcFile)
                            {
                                if (mPP4FtdiComm.GetKamDataFileVersion(ref tmp))
                                {
                                    str = "";
                                    if (tmp != 0)
                                    {
                                        for (int n = 4; n > 0; n--)
                                        {
                                            b = (byte)((tmp >> ((n - 1) * 8)) & 255);
                                            str = str + b.ToString();
                                            if (n > 1) str = str + ".";
                                        }
                                    }
                                    mDeviceDetailsOut.KamDataFileVersion = str;
                                    GetDeviceInfoState = GetDeviceInfoStates.GetDataFileVersion;
                                }
                                else
                                {
                                    mDeviceDetailsOut.KamDataFileVersion = "";
                                    GetDeviceInfoState = GetDeviceInfoStates.GetDataFileVersion;
                                }
                            }
                            else
                            {
                                mDeviceDetailsOut.KamDataFileVersion = "";
                                GetDeviceInfoState = GetDeviceInfoStates.GetDataFileVersion;
                            }
                        }
                        else
                        {
                            mDeviceDetailsOut.KamDataFileVersion = "";
                            GetDeviceInfoState = GetDeviceInfoStates.GetDataFileVersion;
                        }
                        break;

                    case GetDeviceInfoStates.GetDataFileVersion:
                        tmp = 0;
                        // The data file version is optional; both outcomes store tmp and continue.
                        if (mPP4FtdiComm.GetDeviceDataFileVersion(ref tmp))
                        {
                            mDeviceDetailsOut.DataFileVersionUint = tmp;
                            GetDeviceInfoState = GetDeviceInfoStates.BuildVersionStrings;
                        }
                        else
                        {
                            mDeviceDetailsOut.DataFileVersionUint = tmp;
                            GetDeviceInfoState = GetDeviceInfoStates.BuildVersionStrings;
                        }
                        break;
                    case GetDeviceInfoStates.BuildVersionStrings:
                        mDeviceDetailsOut.DeviceApplicationVersion = mDeviceDetailsOut.PlatformEnumValue.ToString() + "." + mDeviceDetailsOut.CoreVersionUintShort.ToString() + "." + mDeviceDetailsOut.DeviceApplicationVersionUint.ToString() + "." + mDeviceDetailsOut.DataFileVersionUint.ToString();
                        mDeviceDetailsOut.DeviceApplicationVersionHex = mDeviceDetailsOut.PlatformEnumValue.ToString("X") + "." + mDeviceDetailsOut.CoreVersionUintShort.ToString("X") + "." + mDeviceDetailsOut.DeviceApplicationVersionUint.ToString("X") + "." + mDeviceDetailsOut.DataFileVersionUint.ToString("X");
                        GetDeviceInfoState = GetDeviceInfoStates.GetSessionRecords;
                        break;
                    case GetDeviceInfoStates.GetSessionRecords:
                        // Loads mPclImage and, outside view mode, the expanded calibration
                        // strings; the Start state doesn't reset mPclImage, so this is where it
                        // gets a new value on HW2368.
                        GetSessionRecords(mDeviceDetailsOut.HardwareType);
                        GetDeviceInfoState = GetDeviceInfoStates.GetUseCount;
                        break;
                    case GetDeviceInfoStates.GetUseCount:
                        int usecount = -1;
                        // The use count is read only from core version 534 up; the returned value
                        // is cast to int.
                        if (mDeviceDetailsOut.CoreVersionUintShort >= 534)
                        {
                            usecount = (int)mPP4FtdiComm.GetUseCount();
                            mDeviceDetailsOut.DeviceLoadCountPriorToUpdate = usecount;
                        }
                        else
                        {
                            mDeviceDetailsOut.DeviceLoadCountPriorToUpdate = -1;
                        }
                        GetDeviceInfoState = GetDeviceInfoStates.GetSegmentMemoryMap;
                        break;
                    // Both hardware paths reach this state. The segment memory map is read only
                    // when a tune file is waiting to be written or the details are being read for
                    // display.
                    case GetDeviceInfoStates.GetSegmentMemoryMap:
                        String tmpstr = "";
                        int startOfLabel = 4768;
                        mDeviceDetailsOut.SupportsPicDlc = false;
                        mDeviceDetailsOut.PicDlcVersion = "";

                        if (mHasTuneFileToUpdate || mGetDeviceInfoForView)
                        {
                            mPP4FtdiComm.GetDeviceSegmentMemoryMap(ref mDeviceIdentificationInfoData.SegmentMemoryMap);
                        }
                        // Only the first FlDReadWrite region is considered, because of the break.
                        // The hardware number is the version string with every 'P' removed, e.g.
                        // "P52" gives 52, which is above 51 and marks PIC DLC support. Text that
                        // doesn't parse throws into the catch, which clears both values.
                        for (int n = 0; n < mDeviceIdentificationInfoData.MemoryMap.Length; n++)
                        {
                            if (mDeviceIdentificationInfoData.MemoryMap[n].memoryType == DeviceMemoryTypes.FlDReadWrite)
                            {
                                try
                                {
                                    int hw = Convert.ToInt32(mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().Replace("P", ""));
                                    if (hw > 51)
                                    {
                                        // If no image is loaded yet, GetSessionRecords is called.
                                        // For HW2129 it only leaves an empty array, so the length
                                        // test below fails and the PIC DLC version stays "".
                                        if(mPclImage == null || mPclImage.Length == 0)
                                        {
                                            GetSessionRecords(mDeviceDetailsOut.HardwareType);
                                        }
                                        mDeviceDetailsOut.SupportsPicDlc = true;
                                        // The label is read one byte per character from offset
                                        // 4768 until a zero byte, e.g. 'V','1','2',0 gives "V12".
                                        // An index past the end of the image lands in the catch
                                        // below.
                                        if (mPclImage.Length > 4800)
                                        {
                                            while (mPclImage[startOfLabel] != 0)
                                            {
                                                tmpstr = tmpstr + ((char)mPclImage[startOfLabel]).ToString();
                                                startOfLabel++;
                                            }
                                        }
                                        mDeviceDetailsOut.PicDlcVersion = tmpstr;
                                    }
                                }
                                catch
                                {
                                    mDeviceDetailsOut.SupportsPicDlc = false;
                                    mDeviceDetailsOut.PicDlcVersion = "";
                                }
                                break;
                            }
                        }
                        GetDeviceInfoState = GetDeviceInfoStates.GetDeviceType;
                        break;
                    case GetDeviceInfoStates.GetDeviceType:
                        deviceTypeValue = 0;
                        // The device type is queried only in view mode; a value of 1 marks a
                        // loader delivery device, and any other value clears the flag.
                        if (mGetDeviceInfoForView)
                        {
                            mPP4FtdiComm.GetDeviceType(ref deviceTypeValue);
                            if (deviceTypeValue == 1)
                            {
                                mDeviceDetailsOut.IsLoaderDeliveryDevice = true;
                            }
                            else
                            {
                                mDeviceDetailsOut.IsLoaderDeliveryDevice = false;
                            }
                        }
                        GetDeviceInfoState = GetDeviceInfoStates.GetAllowBackToStock;
                        break;
                    case GetDeviceInfoStates.GetAllowBackToStock:
                        // Starts at -1 (unknown) on every call. In view mode DeviceIsUsed comes
                        // from the device's back-to-stock setting. Loader delivery devices also
                        // read reader mode and full read mode, then go on to installed tunes;
                        // other devices skip to the seed/key step, which in view mode ends in
                        // Success.
                        mBackToStockEnabledValue = -1;
                        if (mGetDeviceInfoForView)
                        {
                            mBackToStockEnabledValue = -1;
                            mDeviceDetailsOut.DeviceIsUsed = GetAllowBackToStockFromDevice();
                            if (mDeviceDetailsOut.IsLoaderDeliveryDevice)
                            {
                                mDeviceDetailsOut.InReaderMode = GetReaderModeSettingFromLoader();
                                mDeviceDetailsOut.InFullReadMode = GetFullReadMode();
                                GetDeviceInfoState = GetDeviceInfoStates.GetInstalledTunes;
                            }
                            else
                            {
                                GetDeviceInfoState = GetDeviceInfoStates.GetEcmSeedKeyInfo;
                            }
                        }
                        else
                        {

                            // Outside view mode only HW2368 has a back-to-stock value: bit 0x02 of
                            // mPclImage[1028] gives 1 when set and 0 when clear, e.g. 0x03 gives 1
                            // and 0x01 gives 0. A missing or too-short image (1029 bytes or fewer)
                            // leaves -1.
                            if (mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V1 || mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V2)
                            {
                                if (mPclImage != null)
                                {
                                    if (mPclImage.Length > 1029)
                                    {
                                        byte tmpByte1 = (byte)(mPclImage[1028] & 0x02);
                                        if (tmpByte1 == 0x02)
                                        {
                                            mBackToStockEnabledValue = 1;
                                        }
                                        else
                                        {
                                            mBackToStockEnabledValue = 0;
                                        }
                                    }
                                    else
                                    {
                                        mBackToStockEnabledValue = -1;
                                    }
                                }
                                else
                                {
                                    mBackToStockEnabledValue = -1;

                                }
                                mDeviceDetailsOut.InReaderMode = GetReaderModeSettingFromLoader();
                                mDeviceDetailsOut.InFullReadMode = GetFullReadMode();
                            }
                            else
                            {
                                mBackToStockEnabledValue = -1;
                            }

                            GetDeviceInfoState = GetDeviceInfoStates.GetInstalledTunes;
                        }
                        break;
                    case GetDeviceInfoStates.GetInstalledTunes:
                        // The installed tune list is read only for a loader delivery device in
                        // view mode with core version above 536 on either HW2368 variant;
                        // otherwise it is cleared to empty.
                        if (mDeviceDetailsOut.IsLoaderDeliveryDevice && mGetDeviceInfoForView && mDeviceDetailsOut.CoreVersionUintShort > 536 && (mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V1 || mDeviceDetailsOut.HardwareType == HardwareTypes.HW2368_V2))
                        {
                            GetInstalledTuneInfo();
                        }
                        else
                        {
                            mInstalledLoaderFiles = new InstalledLoaderFiles[0];
                        }
                        GetDeviceInfoState = GetDeviceInfoStates.GetEcmSeedKeyInfo;
                        break;
                    case GetDeviceInfoStates.GetEcmSeedKeyInfo:
                        // View mode skips seed/key entirely. Otherwise the ECM seed/key is read
                        // (ECU type 0) only when the platform is listed in mGmSkPlt and the core
                        // version is 554 or more. In all other cases the four result fields are
                        // set to NotRequired.
                        HasDlcFile = false;
                        if (mGetDeviceInfoForView)
                        {
                            GetDeviceInfoState = GetDeviceInfoStates.Success;
                        }
                        else
                        {
                            for (int n = 0; n < mGmSkPlt.Length; n++)
                            {
                                if (mGmSkPlt[n] == mDeviceDetailsOut.PlatformEnumValue)
                                {
                                    HasDlcFile = true;
                                    break;
                                }
                            }
                            if (HasDlcFile)
                            {
                                if (mDeviceDetailsOut.CoreVersionUintShort >= 554)
                                {
                                    GetSeedKeyInfo(0);
                                    GetDeviceInfoState = GetDeviceInfoStates.GetTcmSeedKeyInfo;
                                }
                                else
                                {
                                    mGmGetEcmSdResult = FTD2DeviceComm.GmSdRt.NotRequired;
                                    mGmSetEcmSdResult = FTD2DeviceComm.GmSdRt.NotRequired;
                                    mGmGetTcmKyResult = FTD2DeviceComm.GmKyRt.NotRequired;
                                    mGmSetTcmKyResult = FTD2DeviceComm.GmKyRt.NotRequired;
                                    GetDeviceInfoState = GetDeviceInfoStates.Success;
                                }
                            }
                            else
                            {
                                mGmGetEcmSdResult = FTD2DeviceComm.GmSdRt.NotRequired;
                                mGmSetEcmSdResult = FTD2DeviceComm.GmSdRt.NotRequired;
                                mGmGetTcmKyResult = FTD2DeviceComm.GmKyRt.NotRequired;
                                mGmSetTcmKyResult = FTD2DeviceComm.GmKyRt.NotRequired;
                                GetDeviceInfoState = GetDeviceInfoStates.Success;
                            }
                        }
                        break;
                    case GetDeviceInfoStates.GetTcmSeedKeyInfo:
                        // The TCM step holds no work of its own and moves straight to Success.
                        GetDeviceInfoState = GetDeviceInfoStates.Success;
                        break;
                    case GetDeviceInfoStates.Error:
                        // Only error 552 after mTriedReint is written out, with 0xF000 ORed in:
                        // 552 is 0x228, so 0xF228 is sent. Other codes stay in mErrorCode for the
                        // caller.
                        if (mErrorCode == 552 && mTriedReint)
                        {
                            this.WriteError(mErrorCode | 0xF000, null);
                        }
                        retVal = false;
                        GetDeviceInfoState = GetDeviceInfoStates.Exit;
                        break;
                    case GetDeviceInfoStates.Success:
                        // In view mode the PCL image is dropped on success, so a later call reads
                        // it from the device again instead of reusing it.
                        if (mGetDeviceInfoForView)
                        {
                            mPclImage = null;
                        }
                        retVal = true;
                        GetDeviceInfoState = GetDeviceInfoStates.Exit;
                        break;
                    case GetDeviceInfoStates.Exit:
                        break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Sends the Ekws value from mDeviceDetailsIn (not mDeviceDetailsOut) for the given module
        /// type and returns the comm layer's result.
        /// </summary>
        private bool WriteGmKy(int ModuleType)
        {
            return mPP4FtdiComm.WriteGmKy(mDeviceDetailsIn.Ekws, ModuleType);
        }

        /// <summary>
        /// Reads the seed for EcuType. The key is read only when a seed is reported and nonzero,
        /// and an unset key marks HasEcmKnf. sd and ky start at 0, so a skipped read stores 0 in
        /// Esd and Ekd, which are written in every case.
        /// </summary>
        private void GetSeedKeyInfo(int EcuType)
        {
            UInt64 sd = 0;
            UInt64 ky = 0;
            mGmGetEcmSdResult = mPP4FtdiComm.GetGmSd(ref sd, EcuType);
            if (mGmGetEcmSdResult == FTD2DeviceComm.GmSdRt.HasSd)
            {
                if (sd != (UInt64)0)
                {
                    mGmGetEcmKyResult = mPP4FtdiComm.GetGmKy(ref ky, EcuType);
                    if (mGmGetEcmKyResult == FTD2DeviceComm.GmKyRt.KyNotSet)
                    {
                        mDeviceDetailsOut.HasEcmKnf = true;
                    }
                }
            }
            mDeviceDetailsOut.Esd = sd;
            mDeviceDetailsOut.Ekd = ky;
        }

        /// <summary>
        /// Resets mPclImage to an empty array, so hardware other than HW2368 always ends with an
        /// empty image. On HW2368 each DatalinkDevData or FlDReadWrite region is read through the
        /// same mPclImage reference.
        /// </summary>
        private void GetSessionRecords(HardwareTypes Hardwaretype)
        {
            mPclImage = new byte[0];
            if (Hardwaretype == HardwareTypes.HW2368_V1 || Hardwaretype == HardwareTypes.HW2368_V2)
            {
                mDeviceDetailsOut.NumberOfLoaderTunedFilesInstalled = 0;
                for (int n = 0; n < mDeviceIdentificationInfoData.MemoryMap.Length; n++)
                {
                    if (mDeviceIdentificationInfoData.MemoryMap[n].memoryType == DeviceMemoryTypes.DatalinkDevData || mDeviceIdentificationInfoData.MemoryMap[n].memoryType == DeviceMemoryTypes.FlDReadWrite)
                    {
                        if (mPP4FtdiComm.ReadSessionRecordsFromDevice(ref mDeviceIdentificationInfoData.MemoryMap[n], ref mPclImage))
                        {
                            if (mDeviceIdentificationInfoData.MemoryMap[n].memoryType == DeviceMemoryTypes.DatalinkDevData)
                            {
                                // The installed loader file count is (low << 8) + high, where high
                                // is byte 1028 masked with 0xF0 and low is byte 1029 masked with
                                // 0x0F. For example, bytes 0x35 and 0x02 give high 48, low 2 and a
                                // count of 560.
                                UInt16 high = (UInt16)(mPclImage[1028] & 0xf0);
                                UInt16 low = (UInt16)(mPclImage[1029] & 0x0f);
                                if (high > 0 || low > 0)
                                {
                                    mDeviceDetailsOut.NumberOfLoaderTunedFilesInstalled = (int)((low << 8) + high);
                                }
                                else
                                {
                                    mDeviceDetailsOut.NumberOfLoaderTunedFilesInstalled = 0;
                                }
                            }
                            else
                            {
                                // A successful FlDReadWrite read resets the count to 0, so the
                                // result depends on which region type is read last.
                                mDeviceDetailsOut.NumberOfLoaderTunedFilesInstalled = 0;
                            }
                        }
                    }
                }

                // Only outside view mode and with an image longer than 197 bytes. ECM entries are
                // 13 uint32 values at offsets 132 to 180. TCM entries start at 184 and stop once 4
                // bytes no longer fit: with 198 bytes, three entries (offsets 184, 188, 192) are
                // read and the rest stay null.
                if (!mGetDeviceInfoForView)
                {
                    if (mPclImage.Length > 197)
                    {
                        for (int n = 0; n < mDeviceDetailsOut.ExpandedEcmCalibrations.Length; n++)
                        {
                            UInt32 a = BitConverter.ToUInt32(mPclImage, 132 + (n * 4));
                            mDeviceDetailsOut.ExpandedEcmCalibrations[n] = a.ToString();
                        }

                        for (int n = 0; n < mDeviceDetailsOut.ExpandedEcmCalibrations.Length && 184 + (n * 4) + 3 < mPclImage.Length; n++)
                        {
                            UInt32 a = BitConverter.ToUInt32(mPclImage, 184 + (n * 4));
                            mDeviceDetailsOut.ExpandedTcmCalibrations[n] = a.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads every DatalinkDevData region through ReadSessionRecordsFromDevice, passing the
        /// memory map entry by ref. The bytes go into a local buffer rather than mPclImage, and the
        /// call's return value is not checked.
        /// </summary>
        private void ReadPclForKamClose()
        {
            byte[] r = new byte[0];
            for (int n = 0; n < mDeviceIdentificationInfoData.MemoryMap.Length; n++)
            {
                if (mDeviceIdentificationInfoData.MemoryMap[n].memoryType == DeviceMemoryTypes.DatalinkDevData)
                {
                    mPP4FtdiComm.ReadSessionRecordsFromDevice(ref mDeviceIdentificationInfoData.MemoryMap[n], ref r);
                }
            }
        }
    }
}
