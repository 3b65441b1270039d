/*
 * Reads a tuner's identity, status and versions through mPP4FtdiComm into mDeviceDetailsOut,
 * checks the update web service and the device's registration, and handles the form's buttons,
 * menus, timers and download events. GetDeviceInformationAfterCcUpdate is a loop over
 * GetDeviceInfoStates in which each case picks the next state, so the steps run in a fixed order
 * until Success or Error leads to Exit. The connection tests put the service header on mUs before
 * calling it and report their outcome through mUpdateLoopStatus and mIsRegistered. Between
 * blocking calls, the status strip, progress bar and flashing alert are repainted with
 * Application.DoEvents. Cancel requests travel through CancelUpdate and mCancelButtonPressed,
 * which dd_DoEvents hands back to its caller, and closing the form is refused until
 * mUpdateLoopStatus is Idle.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.IO;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Fills a new mDeviceDetailsOut from the connected tuner. Returns true on reaching
        /// Success, or false after Error, where WriteError is given the failing step's mErrorCode.
        /// For HW2129 hardware the path is identity, baud, status, hardware check, firmware version
        /// and memory map. The HW2368 variants instead read product type, platform, application,
        /// core and data-file versions, build the version strings, and read session records and the
        /// use count before the memory map.
        /// </summary>
        private bool GetDeviceInformationAfterCcUpdate()
        {
            GetDeviceInfoStates state = GetDeviceInfoStates.Undefined;
            UInt32 tmpValue = 0;
            string tmpString = "";
            Byte tmpByteValue;
            // Becomes true only in the Success state; every path through Error returns false.
            Boolean returnStatus = false;

            state = GetDeviceInfoStates.Start;
            while (state != GetDeviceInfoStates.Exit)
            {
                // Scratch values for the use-count and memory-map states, declared inside the loop
                // so each pass starts without them.
                int loadCount;
                string tmpStr;
                int index;
                switch (state)
                {
                    case GetDeviceInfoStates.Start:
                       
                        mErrorCode = 0;
                        mErrorMsg = "";
                        // A maximum of 4 matches the four progress points: 1 here, 2 before the
                        // baud change, 3 after it and 4 once the status is parsed.
                        tsPbar.Maximum = 4;
                        tsPbar.Value = 1;
                        tsStatusLabel.Text = "Communicating with the Tuner...";
                        state = GetDeviceInfoStates.InitDeviceInfoStruct;
                        break;
                    case GetDeviceInfoStates.InitDeviceInfoStruct:
                        // A new object on each run, so nothing from an earlier device carries
                        // over. Every field below gets an explicit empty, zero, false or NotSet
                        // value, and the calibration and update arrays start at length 0 rather
                        // than null.
                        mDeviceDetailsOut = new TunerUpdate1.DeviceDetails();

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
                        mDeviceDetailsOut.HardwareType = TunerUpdate1.HardwareTypes.Undefined;
                        mDeviceDetailsOut.HasMessage = false;
                        mDeviceDetailsOut.MessageInformation = new TunerUpdate1.MessageInformationStruct();
                        mDeviceDetailsOut.NumberOfUpdates = 0;
                        mDeviceDetailsOut.PartDescription = "";
                        mDeviceDetailsOut.PartNumber = "";
                        mDeviceDetailsOut.PlatformEnumValue = 0;
                        mDeviceDetailsOut.ProductTypeEnumValue = 0;
                        mDeviceDetailsOut.SuccessFlag = false;
                        mDeviceDetailsOut.TransactionId = 0;
                        mDeviceDetailsOut.UpdateApplicationVersion = "";
                        mDeviceDetailsOut.Updates = new TunerUpdate1.UpdateDetailStruct[0];
                        mDeviceDetailsOut.UpdateStatus = TunerUpdate1.UpdateStatusMsgs.NotSet;
                        mDeviceDetailsOut.UpdatingToPlatform = 0;
                        mDeviceDetailsOut.UpdatingToVIN = "";
                        mDeviceDetailsOut.UpgradePartNumber = "";
                        mDeviceDetailsOut.VIN = "";
                        mDeviceDetailsOut.SupportsPicDlc = false;
                        mDeviceDetailsOut.PicDlcVersion = "";

                        // The two expanded calibration arrays get 13 slots each, all starting as
                        // null.
                        mDeviceDetailsOut.ExpandedEcmCalibrations = new string[13];
                        mDeviceDetailsOut.ExpandedTcmCalibrations = new string[13];


                        state = GetDeviceInfoStates.GetDeviceInformation;
                        break;
                    case GetDeviceInfoStates.GetDeviceInformation:
                        // Reads the identity block into mDeviceIdentificationInfoData, which later
                        // steps use for the serial, versions and memory maps. A failed read ends
                        // the run with code 520.
                        if (mPP4FtdiComm.GetDeviceInformation(ref mDeviceIdentificationInfoData))
                        {
                            state = GetDeviceInfoStates.ParseDeviceInfoStruct;
                        }
                        else
                        {
                            mErrorCode = 520;
                            state = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.ParseDeviceInfoStruct:
                        mDeviceDetailsOut.UpdateApplicationVersion = mMyVersion;
                        // The serial arrives as a string and is parsed in base 10, so "123456"
                        // gives 123456. Convert throws on a string that is not a decimal number,
                        // and this method does not catch that. TransactionId is then the link's
                        // mSeed plus this serial.
                        mDeviceDetailsOut.DeviceSerialNumber = Convert.ToUInt64(mDeviceIdentificationInfoData.SerialNumber, 10);
                        mDeviceDetailsOut.TransactionId = (mPP4FtdiComm.mSeed + mDeviceDetailsOut.DeviceSerialNumber);
                        mDeviceDetailsOut.DeviceBootLoaderVersion = mDeviceIdentificationInfoData.DeviceSoftwareVersion;
                        mDeviceDetailsOut.PartNumber = mDeviceIdentificationInfoData.PartNumber;
                        mDeviceDetailsOut.DeviceHardWareVersion = mDeviceIdentificationInfoData.DeviceHardwareVersion;

                        state = GetDeviceInfoStates.SetBaud;
                        break;
                    case GetDeviceInfoStates.SetBaud:
                        tsPbar.Value = 2;
                        // The baud change runs after the identity read and before the status read.
                        // A failure gives code 537, and the bar stays at 2.
                        if (SetBaudRate())
                        {
                            tsPbar.Value = 3;

                            state = GetDeviceInfoStates.GetDeviceStatus;
                        }
                        else
                        {
                            mErrorCode = 537;
                            state = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetDeviceStatus:
                        // The status read fills mDeviceStatusInfoData with the status mask,
                        // calibrations and VIN used by the next state. A failed read gives code
                        // 521.
                        if (mPP4FtdiComm.GetDeviceStatus(ref mDeviceStatusInfoData))
                        {
                            state = GetDeviceInfoStates.ParseDeviceStatusStruct;
                        }
                        else
                        {
                            mErrorCode = 521;
                            state = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.ParseDeviceStatusStruct:
                        // Counts as used and programmed when bit 2 is set, or when bits 4 and 5
                        // differ. For example, a mask of 0x04 or 0x10 counts as used, while 0x30
                        // (bits 4 and 5 both set, bit 2 clear) and 0x00 do not.
                        if (((mDeviceStatusInfoData.StatusMask >> 2) & 0x01) == 0x01 ||
                            (((mDeviceStatusInfoData.StatusMask >> 4) & 0x01) != ((mDeviceStatusInfoData.StatusMask >> 5) & 0x01)))
                        {
                            mDeviceDetailsOut.DeviceIsUsed = true;
                            mDeviceDetailsOut.DeviceIsProgrammed = true;
                        }
                        else
                        {
                            mDeviceDetailsOut.DeviceIsProgrammed = false;
                            mDeviceDetailsOut.DeviceIsUsed = false;
                        }

                        // The array is sized by CalibrationCount, so CalibrationInfo must hold at
                        // least that many entries; a count of 0 leaves an empty array. Each entry
                        // copies the name, flags, address, segment and size, and StatusEnumValue
                        // starts at 0.
                        mDeviceDetailsOut.DeviceCalibrationDetails = new TunerUpdate1.DeviceCalibrationInfo[mDeviceStatusInfoData.CalibrationCount];
                        for (int i = 0; i < mDeviceStatusInfoData.CalibrationCount; i++)
                        {
                            mDeviceDetailsOut.DeviceCalibrationDetails[i] = new TunerUpdate1.DeviceCalibrationInfo();

                            mDeviceDetailsOut.DeviceCalibrationDetails[i].CalibrationName = mDeviceStatusInfoData.CalibrationInfo[i].CalibrationName;
                            mDeviceDetailsOut.DeviceCalibrationDetails[i].Required = mDeviceStatusInfoData.CalibrationInfo[i].Required;
                            mDeviceDetailsOut.DeviceCalibrationDetails[i].Supported = mDeviceStatusInfoData.CalibrationInfo[i].Supported;
                            mDeviceDetailsOut.DeviceCalibrationDetails[i].MemoryAddress = mDeviceStatusInfoData.CalibrationInfo[i].MemoryAddress;
                            mDeviceDetailsOut.DeviceCalibrationDetails[i].MemorySegmentNum = mDeviceStatusInfoData.CalibrationInfo[i].MemorySegmentNum;
                            mDeviceDetailsOut.DeviceCalibrationDetails[i].Size = mDeviceStatusInfoData.CalibrationInfo[i].Size;
                            mDeviceDetailsOut.DeviceCalibrationDetails[i].StatusEnumValue = 0;
                        }

                        tsPbar.Value = 4;

                        // Get VIN
                        mDeviceDetailsOut.VIN = mDeviceStatusInfoData.CurrentVin;

                        state = GetDeviceInfoStates.DetermineHardware;
                        break;
                    case GetDeviceInfoStates.DetermineHardware:
                        // Any hardware version shorter than three characters is treated as HW2129.
                        // This includes "P8", which therefore never reaches the HW2368_V2 test
                        // below, while "P80" does.
                        if (mDeviceDetailsOut.DeviceHardWareVersion.Length < 3)
                        {
                            mDeviceDetailsOut.HardwareType = TunerUpdate1.HardwareTypes.HW2129;
                            state = GetDeviceInfoStates.Get2129FirmwareVersion;
                        }
                        else
                        {
                            // The prefix test ignores case and checks only the start, so "p25" and
                            // "P12" both count as HW2129.
                            if (mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P1") ||
                                mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P2") ||
                                mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P3"))
                            {
                                mDeviceDetailsOut.HardwareType = TunerUpdate1.HardwareTypes.HW2129;
                                state = GetDeviceInfoStates.Get2129FirmwareVersion;
                            }
                            else
                            {
                                if (mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().StartsWith("P8"))
                                {
                                    mDeviceDetailsOut.HardwareType = TunerUpdate1.HardwareTypes.HW2368_V2;
                                }
                                else
                                {
                                    mDeviceDetailsOut.HardwareType = TunerUpdate1.HardwareTypes.HW2368_V1;
                                }

                                // Both HW2368 variants take the longer path of separate version
                                // reads.
                                state = GetDeviceInfoStates.GetProductTypeValue;
                            }
                        }
                        break;
                    case GetDeviceInfoStates.Get2129FirmwareVersion:
                        tmpString = "";
                        tmpValue = 0;

                        if (mPP4FtdiComm.GetDeviceFirmwareVersion(ref tmpValue))
                        {
                            mDeviceDetailsOut.DeviceApplicationVersionUint = tmpValue;

                            tmpString = "";

                            for (int i = 4; i > 0; i--)
                            {
                                tmpByteValue = (byte)((tmpValue >> (i - 1) * 8) & 0xFF);
                                tmpString += tmpByteValue.ToString();

                                if (i > 1) tmpString += ".";
                            }

                            mDeviceDetailsOut.DeviceApplicationVersion = tmpString;

                            // Goes straight to the memory map. HW2129 devices therefore get no
                            // product, platform, core or data-file values, no session records and
                            // no load count from this method, and DeviceApplicationVersionHex is
                            // not assigned.
                            state = GetDeviceInfoStates.GetSegmentMemoryMap;
                        }
                        else
                        {
                            mErrorCode = 522;
                            state = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetProductTypeValue:
                        tmpValue = 0;

                        // A failed read is tolerated: the value becomes 0 and the run continues,
                        // unlike the application and core version reads, which end in Error.
                        if (mPP4FtdiComm.GetDeviceProductTypeValue(ref tmpValue))
                        {
                            mDeviceDetailsOut.ProductTypeEnumValue = tmpValue;

                            state = GetDeviceInfoStates.GetPlatformValue;
                        }
                        else
                        {
                            mDeviceDetailsOut.ProductTypeEnumValue = 0;

                            state = GetDeviceInfoStates.GetPlatformValue;
                        }
                        break;
                    case GetDeviceInfoStates.GetPlatformValue:
                        tmpValue = 0;

                        // Like the product type, a failed platform read stores 0 and the run
                        // continues.
                        if (mPP4FtdiComm.GetDevicePlatformTypeValue(ref tmpValue))
                        {
                            mDeviceDetailsOut.PlatformEnumValue = tmpValue;

                            state = GetDeviceInfoStates.GetApplicationVersion;
                        }
                        else
                        {
                            mDeviceDetailsOut.PlatformEnumValue = 0;

                            state = GetDeviceInfoStates.GetApplicationVersion;
                        }
                        break;
                    case GetDeviceInfoStates.GetApplicationVersion:
                        tmpValue = 0;

                        // This is the same firmware call as the HW2129 step, but here only the
                        // number is kept. The dotted string is built later in BuildVersionStrings.
                        // A failed read gives code 540.
                        if (mPP4FtdiComm.GetDeviceFirmwareVersion(ref tmpValue))
                        {
                            mDeviceDetailsOut.DeviceApplicationVersionUint = tmpValue;

                            state = GetDeviceInfoStates.GetCoreVersion;
                        }
                        else
                        {
                            mErrorCode = 540;
                            state = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetCoreVersion:
                        tmpValue = 0;

                        if (mPP4FtdiComm.GetDeviceCoreVersion(ref tmpValue))
                        {
                            mDeviceDetailsOut.CoreVersionUint = tmpValue;
                            // The short core version is the upper 16 bits, so 0x02160005 gives
                            // 0x0216. This value appears in both version strings and gates the
                            // use-count read. A failed read gives code 541.
                            mDeviceDetailsOut.CoreVersionUintShort = (tmpValue >> 16) & 0xFFFF;
                            state = GetDeviceInfoStates.GetDataFileVersion;
                        }
                        else
                        {
                            mErrorCode = 541;
                            state = GetDeviceInfoStates.Error;
                        }
                        break;
                    case GetDeviceInfoStates.GetDataFileVersion:
                        tmpValue = 0;

                        if (mPP4FtdiComm.GetDeviceDataFileVersion(ref tmpValue))
                        {
                            mDeviceDetailsOut.DataFileVersionUint = tmpValue;
                            // Both branches go on to BuildVersionStrings. On a failed read,
                            // tmpValue stays at the 0 it was reset to.
                            state = GetDeviceInfoStates.BuildVersionStrings;
                        }
                        else
                        {
                            mDeviceDetailsOut.DataFileVersionUint = tmpValue;
                            state = GetDeviceInfoStates.BuildVersionStrings;
                        }
                        break;
                    case GetDeviceInfoStates.BuildVersionStrings:
                        mDeviceDetailsOut.DeviceApplicationVersion = mDeviceDetailsOut.PlatformEnumValue.ToString() + "." +
                                                                        mDeviceDetailsOut.CoreVersionUintShort.ToString() + "." +
                                                                        mDeviceDetailsOut.DeviceApplicationVersionUint.ToString() + "." +
                                                                        mDeviceDetailsOut.DataFileVersionUint.ToString();

                        mDeviceDetailsOut.DeviceApplicationVersionHex = mDeviceDetailsOut.PlatformEnumValue.ToString("X") + "." +
                                                                        mDeviceDetailsOut.CoreVersionUintShort.ToString("X") + "." +
                                                                        mDeviceDetailsOut.DeviceApplicationVersionUint.ToString("X") + "." +
                                                                        mDeviceDetailsOut.DataFileVersionUint.ToString("X");

                        state = GetDeviceInfoStates.GetSessionRecords;
                        break;
                    case GetDeviceInfoStates.GetSessionRecords:
                        if ((mDeviceDetailsOut.HardwareType == TunerUpdate1.HardwareTypes.HW2368_V1) ||
                            (mDeviceDetailsOut.HardwareType == TunerUpdate1.HardwareTypes.HW2368_V2))
                        {
                            // Session records are read here only for the two HW2368 variants.
                            GetSessionRecords(mDeviceDetailsOut.HardwareType);
                        }

                        state = GetDeviceInfoStates.GetUseCount;
                        break;
                    case GetDeviceInfoStates.GetUseCount:
                        loadCount = -1;

                        // The use count is read only when the short core version is 0x0216 or
                        // higher. A core of 0x0215 records -1 instead.
                        if (mDeviceDetailsOut.CoreVersionUintShort >= 0x0216)
                        {
                            loadCount = mPP4FtdiComm.GetUseCount();
                            mDeviceDetailsOut.DeviceLoadCountPriorToUpdate = loadCount;
                        }
                        else
                        {
                            mDeviceDetailsOut.DeviceLoadCountPriorToUpdate = -1;
                        }
                            
                        state = GetDeviceInfoStates.GetSegmentMemoryMap;
                        break;
                    case GetDeviceInfoStates.GetSegmentMemoryMap:
                        tmpStr = "";
                        index = 4768;
                        mDeviceDetailsOut.SupportsPicDlc = false;
                        mDeviceDetailsOut.PicDlcVersion = "";

                        // The segment map is read again only when a tune file is waiting to be
                        // written or details are wanted for viewing. Otherwise the map already in
                        // mDeviceIdentificationInfoData stays as it is.
                        if (mHasTuneFileToUpdate || mGetDeviceInfoForView)
                        {
                            mPP4FtdiComm.GetDeviceSegmentMemoryMap(ref mDeviceIdentificationInfoData.SegmentMemoryMap);
                        }

                        for (int i = 0; i < mDeviceIdentificationInfoData.MemoryMap.Length; i++)
                        {
                            // Only the first memory-map entry of type 14 is examined. The break
                            // below leaves the loop after it whatever the outcome, and if there is
                            // no such entry, SupportsPicDlc stays false.
                            if (mDeviceIdentificationInfoData.MemoryMap[i].memoryType == 14)
                            {
                                try
                                {
                                    // Every "P" is removed and the rest is parsed as a number. For
                                    // example, "P52" gives 52, which is above 51 and so is
                                    // supported, while "P51" is not.
                                    int pNum = Convert.ToInt32(mDeviceDetailsOut.DeviceHardWareVersion.ToUpper().Replace("P", ""));

                                    if (pNum > 51)
                                    {
                                        mDeviceDetailsOut.SupportsPicDlc = true;

                                        // The version is read from offset 4768 as characters up to
                                        // the first zero byte. An image of 4800 bytes or fewer
                                        // leaves the version empty while SupportsPicDlc stays
                                        // true.
                                        if (mPclImage.Length > 4800)
                                        {
                                            while (mPclImage[index] != 0)
                                            {
                                                tmpStr += ((char)mPclImage[index]).ToString();
                                                index++;
                                            }
                                        }
                                        mDeviceDetailsOut.PicDlcVersion = tmpStr;
                                    }
                                }
                                catch
                                {
                                    // Any exception in the check clears both values, and the run
                                    // still reaches Success. Causes include a hardware version
                                    // that is not numeric once the P is removed, a null image, or
                                    // no zero byte before the image ends.
                                    mDeviceDetailsOut.SupportsPicDlc = false;
                                    mDeviceDetailsOut.PicDlcVersion = "";
                                }

                                break;
                            }
                        }

                        state = GetDeviceInfoStates.Success;
                        break;
                    case GetDeviceInfoStates.Error:
                        // WriteError receives only the code set by the failing step, with no
                        // exception object.
                        WriteError(mErrorCode, null);
                        returnStatus = false;
                        state = GetDeviceInfoStates.Exit;
                        break;
                    case GetDeviceInfoStates.Success:
                        returnStatus = true;
                        state = GetDeviceInfoStates.Exit;
                        break;
                    case GetDeviceInfoStates.Exit:
                        break;
                }
            }

            return returnStatus;
        }

        /// <summary>
        /// Pings the update service and, for a device other than an ME20 with a known part number
        /// and serial, asks for a registration URL. It returns true whenever no exception escapes,
        /// even after a failed ping; the ping result is in mUpdateLoopStatus. An escaping exception
        /// sets code 769 and returns false.
        /// </summary>
        private bool TestInternetConnection()
        {
            try
            {
                mErrorCode = 0;
                mErrorMsg = "";

                TunerUpdate1.S_Header myHeader = new TunerUpdate1.S_Header();

                // The credentials header is placed on mUs before the ping, as the other connection
                // tests in this file also do.
                myHeader.Username = "YOUR_SERVICE_USERNAME";
                myHeader.Password = "YOUR_SERVICE_PASSWORD";
                mUs.S_HeaderValue = myHeader;

                tsStatusLabel.Text = "Testing Internet Connection:";
                tsPbar.Minimum = 0;
                tsPbar.Maximum = 100;
                tsPbar.Value = 45;
                // During the ping the flash timer stops and the alert is shown steadily, and
                // DoEvents repaints before the blocking network call. The timer restarts after a
                // failed ping as well, but not after an exception.
                tmrFlash.Stop();
                lblAlert.Visible = true;
                Application.DoEvents();

                if (mUs.PingWebServer())
                {
                    // Any exception inside this block is swallowed. The success status stays set
                    // and mIsRegistered may keep its earlier value.
                    try
                    {
                        tsStatusLabel.Text = "Internet Connection Good:";
                        mUpdateLoopStatus = UpdateLoopStates.PingUpdateServerSuccess;
                        mRegistrationURL = "";

                        // Registration is checked only when no ME20 device was detected.
                        if (lME20DeviceDetected == false)
                        {
                            GetRegistrationPreferences();
                            // A null part number or a serial of 0 skips the whole registration
                            // check, so mIsRegistered keeps its earlier value.
                            if (mDeviceDetailsOut.PartNumber != null && mDeviceDetailsOut.DeviceSerialNumber != 0)
                            {
                                if(mDeviceDetailsOut.PartNumber.Length > 0 && mDeviceDetailsOut.DeviceSerialNumber != 0)
                                {
                                    mRegistrationURL = mUs.GetRegistrationURL(mDeviceDetailsOut.PartNumber, mDeviceDetailsOut.DeviceSerialNumber.ToString());
                                }

                                // A registration URL longer than 6 characters means the service is
                                // asking for registration, so the device counts as unregistered
                                // and, unless the prompt is hidden, the registration page opens.
                                // An empty URL means it is registered. The URL stays empty when
                                // the part number is empty or the serial number is 0.
                                if (mRegistrationURL.Length > 6)
                                {
                                    mIsRegistered = false;
                                    if (!mIgnoreRegistration)
                                    {
                                        SendToRegistrationPage();
                                    }
                                }
                                else
                                {
                                    mIsRegistered = true;
                                }
                            }
                        }
                    }
                    catch { }
                }
                else
                {
                    tsStatusLabel.Text = "Could not connect to the Internet:";
                    mUpdateLoopStatus = UpdateLoopStates.PingUpdateServerError;
                }

                // The bar is finished and the flashing resumes on both the good and the failed
                // ping paths.
                tsPbar.Value = 100;
                tmrFlash.Start();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                mErrorMsg = ex.Message;
                mUpdateLoopStatus = UpdateLoopStates.PingUpdateServerError;
                mErrorCode = 769;
                WriteError(mErrorCode, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Follows the same flow as TestInternetConnection, but the ping carries the ME20
        /// programmer's session record file names and serial, and the reply's SessionRecordsNeeded
        /// is kept. It only sets mIsRegistered and does not open the registration page.
        /// </summary>
        private bool TestInternetConnectionMe20()
        {
            try
            {
                mErrorCode = 0;
                mErrorMsg = "";

                TunerUpdate1.S_Header myHeader = new TunerUpdate1.S_Header();

                myHeader.Username = "YOUR_SERVICE_USERNAME";
                myHeader.Password = "YOUR_SERVICE_PASSWORD";
                mUs.S_HeaderValue = myHeader;

                tsStatusLabel.Text = "Testing Internet Connection:";
                tsPbar.Minimum = 0;
                tsPbar.Maximum = 100;
                tsPbar.Value = 45;
                tmrFlash.Stop();
                lblAlert.Visible = true;
                Application.DoEvents();

                TunerUpdate1.PingInfo pInfo = new TunerUpdate1.PingInfo();

                // The reply object holds both the ping result and the list of session records the
                // service still needs.
                pInfo = mUs.PingWebServerMe20(lME20ProgarmmerInfo.SessionRecordFileNamesOnDevice, lME20ProgarmmerInfo.SerialNumber);

                if (pInfo.Result == true)
                {
                    try
                    {
                        lMe20SessionRecordsNeeded = pInfo.SessionRecordsNeeded;
                        tsStatusLabel.Text = "Internet Connection Good:";
                        mUpdateLoopStatus = UpdateLoopStates.PingUpdateServerSuccess;
                        mRegistrationURL = "";

                        if (lME20DeviceDetected == false)
                        {
                            GetRegistrationPreferences();
                            if (mDeviceDetailsOut.PartNumber != null && mDeviceDetailsOut.DeviceSerialNumber != 0)
                            {
                                if (mDeviceDetailsOut.PartNumber.Length > 0 && mDeviceDetailsOut.DeviceSerialNumber != 0)
                                {
                                    mRegistrationURL = mUs.GetRegistrationURL(mDeviceDetailsOut.PartNumber, mDeviceDetailsOut.DeviceSerialNumber.ToString());
                                }

                                if (mRegistrationURL.Length > 6)
                                {
                                    mIsRegistered = false;
                                }
                                else
                                {
                                    mIsRegistered = true;
                                }
                            }
                        }
                    }
                    catch { }
                }
                else
                {
                    // Set to an empty array after a failed ping or an exception, so a list from an
                    // earlier ping does not stay behind.
                    lMe20SessionRecordsNeeded = new string[0];
                    tsStatusLabel.Text = "Could not connect to the Internet:";
                    mUpdateLoopStatus = UpdateLoopStates.PingUpdateServerError;
                }

                tsPbar.Value = 100;
                tmrFlash.Start();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                lMe20SessionRecordsNeeded = new string[0];
                mErrorMsg = ex.Message;
                mUpdateLoopStatus = UpdateLoopStates.PingUpdateServerError;
                mErrorCode = 769;
                WriteError(mErrorCode, ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets up the proxy and then calls KeepAlive, returning its result. Any exception becomes
        /// false, and this method sets no header of its own.
        /// </summary>
        private bool WebServiceKeepAlivePing()
        {
            bool returnValue = false;

            try
            {
                EnableProxy();
                Application.DoEvents();
                returnValue = mUs.KeepAlive();
                Application.DoEvents();
            }
            catch
            {
                return false;
            }
            
            return returnValue;
        }

        /// <summary>
        /// Opens mRegistrationURL in the desktop's browser through OpenWithShell; an empty URL does
        /// nothing. The finally block shows lnkRegister in every case, including the early return
        /// after a rejected URL.
        /// </summary>
        private void SendToRegistrationPage()
        {
            try
            {
                try
                {
                    if (mRegistrationURL.Length > 0)
                    {
                        Uri registrationUri;
                        // Only absolute http or https URLs are opened. Anything else shows an
                        // error, so the shell never receives a local path or another scheme.
                        if (!Uri.TryCreate(mRegistrationURL, UriKind.Absolute, out registrationUri) ||
                            (registrationUri.Scheme != Uri.UriSchemeHttp && registrationUri.Scheme != Uri.UriSchemeHttps))
                        {
                            MessageBox.Show("Could not open registration URL", "Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }

                        // The status message and DoEvents come before the browser start, so the
                        // message is painted before the slow shell call.
                        AddStatusMsg(newLine + "Starting web browser, please wait..." + newLine);
                        Application.DoEvents();
                        // AbsoluteUri passes the parsed, normalised form of the address rather
                        // than the raw string.
                        OpenWithShell(registrationUri.AbsoluteUri);
                    }
                }
                catch (Exception e1)
                {
                    MessageBox.Show("Could not open registration URL\n" + e1.Message.ToString(), "Registration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                lnkRegister.Visible = true;
            }
        }

        /// <summary>
        /// Restores the idle layout: Cancel off, Exit, update, read and every menu on, alert
        /// hidden. It resets CancelUpdate but does not change lnkRegister.
        /// </summary>
        private void EnableControls()
        {
            CancelUpdate = false;
            btnCancel.Enabled = false;
            btnExit.Enabled = true;
            btnCheckForUpdates.Enabled = true;
            lblAlert.Visible = false;
            cmMain.Enabled = true;
            mnuFile.Enabled = true;
            mnuHelp.Enabled = true;
            mnuTools.Enabled = true;
            mnuLogs.Enabled = true;
            mnuPreferences.Enabled = true;
            btnReadDeviceInfo.Enabled = true;

        }

        /// <summary>
        /// The busy layout, the mirror of EnableControls: only Cancel stays enabled and the
        /// registration link is hidden. CancelUpdate starts false, so a new run begins uncancelled.
        /// </summary>
        private void DisableControls()
        {
            lnkRegister.Visible = false;
            CancelUpdate = false;
            btnCancel.Enabled = true;
            btnExit.Enabled = false;
            btnCheckForUpdates.Enabled = false;
            cmMain.Enabled = false;
            mnuFile.Enabled = false;
            mnuHelp.Enabled = false;
            mnuTools.Enabled = false;
            mnuLogs.Enabled = false;
            mnuPreferences.Enabled = false;
            btnReadDeviceInfo.Enabled = false;
        }

        /// <summary>
        /// A connection test started from the menus. It shows a dialog with the service and library
        /// versions on success, or the same warning for a failed ping or any exception, and the
        /// finally block always restores the controls.
        /// </summary>
        public void TestInternetConnectionOnly()
        {
            try
            {
                DisableControls();
                // Cancel is turned off again after DisableControls, since this test offers no way
                // to cancel.
                btnCancel.Enabled = false;

                txtMainStatus.Text = "Testing Internet Connection, please wait..." + newLine;
                Application.DoEvents();
                // The proxy is configured before the header is set and the service is pinged.
                EnableProxy();

                TunerUpdate1.S_Header myHeader = new TunerUpdate1.S_Header();

                myHeader.Username = "YOUR_SERVICE_USERNAME";
                myHeader.Password = "YOUR_SERVICE_PASSWORD";
                mUs.S_HeaderValue = myHeader;

                Application.DoEvents();

                if (mUs.PingWebServer())
                {
                    // Both version strings are fetched only after a good ping. An exception from
                    // either call falls into the catch and shows the failure warning.
                    string tmpstr = mUs.GetWebServiceVersion();
                    string libVer = mUs.GetHtDaoVersion();

                    MessageBox.Show(this, "Internet connection good!\r\nWeb Svc Ver = " + tmpstr + "\r\nLib Ver = " + libVer, "Internet Connection Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                    MessageBox.Show(this, "The application could not establish a connection to the update server.", "Internet Connection Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e)
            {
                string msg = e.Message;
                MessageBox.Show(this, "The application could not establish a connection to the update server.", "Internet Connection Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // The finally block clears the status text and restores the prompt whether the
                // test passed, failed or threw.
                txtMainStatus.Text = "";
                AddStatusMsg("Press the Update or Configure Device button to start the update process or to configure the device." + newLine + newLine);
                btnCancel.Enabled = true;
                EnableControls();
            }
        }

        /// <summary>
        /// Opens a file or link with the program the desktop has for it: the Windows shell, or
        /// xdg-open where Mono's shell start finds no handler (it throws on Linux).
        /// </summary>
        private static void OpenWithShell(string Target)
        {
            // On Unix the target goes to xdg-open, quoted, with backslashes turned into slashes.
            // For example, a log path ending in "\Logs\error_log.txt" becomes
            // ".../Logs/error_log.txt". UseShellExecute is false so xdg-open runs directly;
            // elsewhere the shell opens the target with its registered program.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "\"" + Target.Replace('\\', '/') + "\"") { UseShellExecute = false });
            else
                System.Diagnostics.Process.Start(Target);
        }

        /// <summary>
        /// Opens the error log from the Logs folder beside the executable. A missing file shows a
        /// warning, and any exception is reported in a dialog rather than thrown.
        /// </summary>
        private void OpenErrorLog()
        {
            string path = "";

            try
            {
                // For example, an executable in C:\App gives C:\App\Logs\error_log.txt.
                path = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\error_log.txt";

                if (File.Exists(path))
                {
                    OpenWithShell(path);
                }
                else
                {
                    MessageBox.Show(this, "An error log could not be located", "Could Not Find Error Log", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "An exception occurred while attempting to open error log\nError Message: " + ex.Message, "Error Log Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Same as OpenErrorLog, but for status_log.txt.
        /// </summary>
        private void OpenStatusLog()
        {
            string path = "";
            
            try
            {
                path = Path.GetDirectoryName(Application.ExecutablePath) + "\\Logs\\status_log.txt";

                if (File.Exists(path))
                {
                    OpenWithShell(path);
                }
                else
                {
                    MessageBox.Show(this, "A status log could not be located", "Could Not Find Status Log", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "An exception occurred while attempting to open status log\nError Message: " + ex.Message, "Status Log Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// A progress callback: a non-empty message is logged with "..." and a line break added, so
        /// "Erasing" becomes "Erasing...\r\n". It then pumps pending UI events and returns true
        /// once Cancel has been pressed, which tells the caller to stop.
        /// </summary>
        private Boolean dd_DoEvents(String Message)
        {
            if (Message != "")
            {
                AddStatusMsg(Message + "...\r\n");
            }
            Application.DoEvents();
            return (mCancelButtonPressed);
        }

        #region *** CONTROL EVENTS ***

        private void btnExit_Click(object sender, System.EventArgs e) { Close(); }

        private void btnCheckForUpdates_Click(object sender, System.EventArgs e) { StartUpdateProcess(); }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Both flags are set, because loops check CancelUpdate while dd_DoEvents reports
            // mCancelButtonPressed.
            CancelUpdate = true;
            mCancelButtonPressed = true;
        }

        private void mnuFileExit_Click(object sender, EventArgs e) { Close(); }

        private void mnuHelpAbout_Click(object sender, EventArgs e)
        {
            frmAbout dialog = new frmAbout();
            dialog.ShowDialog(this);
        }

        private void mnuUpdatesCheckForUpdates_Click(object sender, EventArgs e) { StartUpdateProcess(); }

        private void frmDeviceUpdateApplicationMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is cancelled while an update loop is running, and the device and the ME20
            // link are then left open.
            if (mUpdateLoopStatus != UpdateLoopStates.Idle)
            {
                e.Cancel = true;
                return;
            }

            // The device is closed only if it is open, which makes closing safe to run when no
            // device was ever opened.
            if (mPP4FtdiComm != null)
            {
                if(mPP4FtdiComm.DeviceIsOpen)
                    mPP4FtdiComm.CloseDevice(0);
            }

            if (lME20Link != null)
            {
                // The link is closed before its port, and both references are cleared so nothing
                // keeps using them after the form closes.
                lME20Link.CloseLink();

                if (lME20Link.CommPort != null)
                {
                    lME20Link.CommPort.ClosePort();
                    lME20Link.CommPort = null;
                }

                lME20Link = null;
            }
        }

        private void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            // ProgressBar.Value throws when the percentage lies outside the bar's Minimum to
            // Maximum range, so the bar must span 0 to 100 during downloads.
            tsPbar.Value = e.ProgressPercentage;
            // Byte counts are shown in KB with one decimal place; for example, 1536 bytes is shown
            // as 1.5.
            float bytesIn = e.BytesReceived / 1024f;
            float totalBytes = e.TotalBytesToReceive / 1024f;
            tsStatusLabel.Text = "Downloaded " + bytesIn.ToString("F1") + " of " + totalBytes.ToString("F1") + " KB";
            Application.DoEvents();
        }

        private void client_DownloadDataCompleted(object sender, System.Net.DownloadDataCompletedEventArgs e)
        {
            try
            {
                // The result is taken only when the download was neither cancelled nor failed;
                // otherwise tmpBuffer becomes null. Either way, tmpBuffer ends up referring to
                // e.Result or to null.
                if ((!e.Cancelled & e.Error == null))
                {
                    tmpBuffer = new byte[e.Result.Length];
                    tmpBuffer = e.Result;
                }
                else
                {
                    tmpBuffer = null;
                }
            }
            finally
            {
                // The flag is set in the finally block, so whatever polls DownLoadComplete stops
                // waiting even if reading the result throws.
                DownLoadComplete = true;
            }
        }

        private void mnuDeviceInformation_Click(object sender, EventArgs e)
        {
            GetDeviceInformationForView();
        }

        private void frmDeviceUpdateApplicationMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // When the running application itself is being updated, the setup program at
            // mSetupExePath starts once the form has closed.
            if (mUpdatingMainApplication)
            {
                System.Diagnostics.Process.Start(mSetupExePath);
            }
        }

        private void mnuHelpCheckForUpdates_Click(object sender, EventArgs e)
        {
            // Asked for by the user, so the check answers with its dialogs (start-up set the
            // automatic mode).
            mAutoUpdate = false;
            CheckForApplicationUpdate();
        }
        #endregion

        private void mnuToolTestInternetConnection_Click(object sender, EventArgs e)
        {
            TestInternetConnectionOnly();
        }

        private void tmrFlash_Tick(object sender, EventArgs e)
        {
            // Each tick toggles the alert, which makes it flash. TestInternetConnection stops this
            // timer and shows the alert steadily while it pings.
            if (lblAlert.Visible)
                lblAlert.Visible = false;
            else
                lblAlert.Visible = true;
        }

        private void updateTunerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartUpdateProcess();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void internetConnectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TestInternetConnectionOnly();
        }

        private void getDeviceInfomrationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GetDeviceInformationForView();
        }

        private void checkForUpdatesToThisApplicationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Uses the same manual mode as the Help menu's update check, so the result is shown in
            // dialogs.
            mAutoUpdate = false;
            CheckForApplicationUpdate();
        }

        private void aboutTunerUpdateApplicationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmAbout dialog = new frmAbout();
            dialog.ShowDialog(this);
        }

        private void tmrCoreRpgWait_Tick(object sender, EventArgs e)
        {
            // The timer works as a one-shot: the first tick sets the expired flag and stops the
            // timer, so it fires once per start.
            mCoreRogTImerExpired = true;
            tmrCoreRpgWait.Enabled = false;
            tmrCoreRpgWait.Stop();
        }

        private void mnuToolViewErrorLog_Click_1(object sender, EventArgs e)
        {
            OpenErrorLog();
        }
    }
}
