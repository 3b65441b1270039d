/*
 * Turns the update web service's answers and the attached device's contents into state for the
 * form's update loop, reporting the outcome through mUpdateLoopStatus, mErrorCode and mErrorMsg
 * instead of throwing. Most methods clear the error fields, call EnableProxy, set an S_Header on
 * the mUs client and then make one service call. GetPlatformInformation fills mPP4_PartInfo, which
 * GetUpdatePlatform then reads, so it must run first. The calibration methods rebuild the shared
 * mCalibrationUploadDetail and mCalibrationFiles arrays. Each call replaces what the previous one
 * left there.
 */
namespace DeviceInternetUpdate_Net2
{
    using System;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using DeviceInternetUpdate_Net2.TunerUpdate1;
    using FtdiCommunitcationsLib;
    using IxnoRix;
    using ICSharpCode.SharpZipLib.Zip;

    public partial class frmDeviceUpdateApplicationMain : Form
    {
        /// <summary>
        /// Maps the service's UpdateStatus in mDeviceDetailsIn to a local loop state and always
        /// returns true. The progress bar goes from 30 to 100 around the mapping.
        /// </summary>
        private bool ProcessUpdateInformation()
        {
            this.tsStatusLabel.Text = "Processing updates:";
            this.tsPbar.Maximum = 100;
            this.tsPbar.Value = 30;
            switch (this.mDeviceDetailsIn.UpdateStatus)
            {
                // Only this case and Error record an error code here; the other refusals just set
                // a state for the loop to act on.
                case TunerUpdate1.UpdateStatusMsgs.CantUpdateCalIsNotSupported:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateCalNotSupported;
                    this.mErrorCode = 0x107;
                    this.WriteError(this.mErrorCode, null);
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateCalNotFoundNotRead:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateCalNotFoundAndNeedIt;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateCalNotFoundRead:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateCalNotFoundAndHaveIt;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateCalNotFoundAlreadyOnAnotherPlatform:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateCalNotFoundOnANotherPlatform;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateDeviceIsCurrent:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateDeviceIsCurrent;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateDeviceIsProgrammed:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateDeviceIsProgrammed;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateInvalidSerialNumber:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateInvalidSerialNumber;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateNotRegistered:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateNotRegistered;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateNoVIN:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateVinIsInvalid;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdatePlatformSwitched:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateOutOfPlatform;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateVinNotSupported:
                    this.mUpdateLoopStatus = UpdateLoopStates.NoUpdateVinNotSupported;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.Error:
                    this.mUpdateLoopStatus = UpdateLoopStates.Error;
                    this.mErrorCode = 0x108;
                    this.mErrorMsg = "Undetermined error";
                    this.WriteError(this.mErrorCode, null);
                    break;

                // Sets the Error state but leaves mErrorCode untouched, so any earlier code stays
                // in place.
                case TunerUpdate1.UpdateStatusMsgs.NotSet:
                    this.mUpdateLoopStatus = UpdateLoopStates.Error;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.ReadExternalFlashMemory:
                    this.mUpdateLoopStatus = UpdateLoopStates.ReadExternalFlash;
                    break;

                // A plain update leaves mUpgrade and mCustPaidUpgrade as they were; only the two
                // upgrade cases below set them.
                case TunerUpdate1.UpdateStatusMsgs.UpdateIsAvailable:
                    this.mUpdateLoopStatus = UpdateLoopStates.UpdateIsAvailable;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateUndeterminedHardwareType:
                    this.mUpdateLoopStatus = UpdateLoopStates.CantUpdateUnrecognizedHardware;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.UpdatesAreDisabled:
                    this.mUpdateLoopStatus = UpdateLoopStates.UpdatesDisabled;
                    break;

                // Both upgrade kinds reuse the UpdateIsAvailable state and are told apart later by
                // the mUpgrade and mCustPaidUpgrade flags.
                case TunerUpdate1.UpdateStatusMsgs.UpgradeIsAvailable:
                    this.mUpgrade = true;
                    this.mCustPaidUpgrade = false;
                    this.mUpdateLoopStatus = UpdateLoopStates.UpdateIsAvailable;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CustPaidUpgradeAvailable:
                    this.mUpgrade = true;
                    this.mCustPaidUpgrade = true;
                    this.mUpdateLoopStatus = UpdateLoopStates.UpdateIsAvailable;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpgradeNotRegistered:
                    this.mUpdateLoopStatus = UpdateLoopStates.CantUpgradeNotRegistered;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateCouldNotDetermineFile:
                    this.mUpdateLoopStatus = UpdateLoopStates.CantUpdateCouldNotDetermineFile;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateCoreOutOfSync:
                    this.mUpdateLoopStatus = UpdateLoopStates.CantUpdateCoreOutOfSync;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdatePreloadCantBeBuilt:
                    this.mUpdateLoopStatus = UpdateLoopStates.CantUpdatePreloadNotFound;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.CantUpdateNoTunesSetup:
                    this.mUpdateLoopStatus = UpdateLoopStates.CantUpdateNoTunesSetup;
                    break;

                case TunerUpdate1.UpdateStatusMsgs.ReInitDeviceIsProgrammed:
                    this.mUpdateLoopStatus = UpdateLoopStates.ReInitializeDevice;
                    break;

                // The status was set to Error just above, so the low 16 bits of the code hold
                // Error's numeric value. For instance, if that value were 5, the code would be
                // 0x1020005.
                default:
                    this.mUpdateLoopStatus = UpdateLoopStates.Error;
                    this.mErrorCode = 0x1020000;
                    this.mErrorCode += ((uint) this.mUpdateLoopStatus) & 0xffff;
                    break;
            }
            this.tsPbar.Value = 100;
            return true;
        }

        /// <summary>
        /// Reports an error code to the web service. Returns false if the proxy cannot be enabled
        /// or the call throws, otherwise whatever the service returns.
        /// </summary>
        private bool SendErrorToWebServer(uint ErrorCode, ulong SerialNumber, ref string ErrorMsg)
        {
            bool flag = false;
            try
            {
                if (!this.EnableProxy())
                {
                    return false;
                }
                TunerUpdate1.S_Header header1 = new TunerUpdate1.S_Header {
                    Username = "USERNAME_PLACEHOLDER_1",
                    Password = "PASSWORD_PLACEHOLDER_1"
                };
                this.mUs.S_HeaderValue = header1;
                // ErrorMsg is passed by ref, so the caller's string also becomes "NA2" when it was
                // null or empty.
                if ((ErrorMsg == null) || (ErrorMsg.Length == 0))
                {
                    ErrorMsg = "NA2";
                }
                flag = this.mUs.SendDeviceErrorToWebService2(ErrorCode, SerialNumber, ErrorMsg);
            }
            catch (Exception)
            {
                return false;
            }
            return flag;
        }

        /// <summary>
        /// Fetches the device's part and platform list into mPP4_PartInfo and returns how many
        /// platforms it has, or -1 on any failure. It also decides mByPassGettingPlatform from the
        /// special-update flags.
        /// </summary>
        private int GetPlatformInformation()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            bool flag = false;
            if (!this.EnableProxy())
            {
                return -1;
            }
            int specialUpdateFlags = 0;
            TunerUpdate1.S_Header header1 = new TunerUpdate1.S_Header {
                Username = "USERNAME_PLACEHOLDER_2",
                Password = "PASSWORD_PLACEHOLDER_2"
            };
            this.mUs.S_HeaderValue = header1;
            this.mByPassGettingPlatform = false;
            try
            {
                // A VIN that is null or shorter than 17 characters (0x11) is blanked, so a
                // 16-character VIN becomes "" before it is copied to UpdatingToVIN.
                if ((this.mDeviceDetailsOut.VIN == null) || (this.mDeviceDetailsOut.VIN.Length < 0x11))
                {
                    this.mDeviceDetailsOut.VIN = "";
                }
                this.mDeviceDetailsOut.UpdatingToVIN = this.mDeviceDetailsOut.VIN;
                this.mPP4_PartInfo = this.mUs.GetPlatformInformation2(this.mDeviceDetailsOut.DeviceSerialNumber, this.mDeviceDetailsOut.DeviceApplicationVersion);
                if (this.mPP4_PartInfo != null)
                {
                    // A reply with no platform list is treated the same as no reply: error state
                    // and a count of -1.
                    if ((this.mPP4_PartInfo.PlatformInformation == null) || (this.mPP4_PartInfo.PlatformInformation.Length == 0))
                    {
                        this.mUpdateLoopStatus = UpdateLoopStates.GetPlatformInfoError;
                        this.mPlatformCount = -1;
                    }
                    else
                    {
                        // Checks whether the server's current platform is one of the listed
                        // platforms.
                        foreach (TunerUpdate1.PlatformInformation info in this.mPP4_PartInfo.PlatformInformation)
                        {
                            if (this.mPP4_PartInfo.CurrentPlatformValue == info.PlatformValue)
                            {
                                flag = true;
                                break;
                            }
                        }
                        // This branch is only reached with at least one listed platform, so index
                        // 0 exists. An unknown current platform falls back to the first one.
                        if (!flag)
                        {
                            this.mPP4_PartInfo.CurrentPlatformValue = this.mPP4_PartInfo.PlatformInformation[0].PlatformValue;
                        }
                        header1 = new TunerUpdate1.S_Header {
                            Username = "USERNAME_PLACEHOLDER_3",
                            Password = "PASSWORD_PLACEHOLDER_3"
                        };
                        this.mUs.S_HeaderValue = header1;
                        this.mByPassGettingPlatform = false;
                        specialUpdateFlags = this.mUs.GetSpecialUpdateWaitingFlag(this.mDeviceDetailsOut.DeviceSerialNumber);
                        // Bypass is set when the flags equal exactly 0x10, or when bit 0x4, 0x20
                        // or 0x800 is set. The (flags & 5) == 5 test already implies bit 0x4.
                        // Examples: 0x24 has bit 0x4, so bypass; 0x11 is not exactly 0x10 and has
                        // none of those bits, so no bypass.
                        if (!((specialUpdateFlags != 0x10) && ((specialUpdateFlags & 4) != 4) && ((specialUpdateFlags & 0x20) != 0x20) && ((specialUpdateFlags & 0x800) != 0x800)) || ((specialUpdateFlags & 5) == 5))
                        {
                            this.mByPassGettingPlatform = true;
                        }
                        else
                        {
                            this.mByPassGettingPlatform = false;
                        }
                        this.mUpdateLoopStatus = UpdateLoopStates.GetPlatformInfoSuccess;
                        this.mPlatformCount = this.mPP4_PartInfo.PlatformInformation.Length;
                    }
                }
                else
                {
                    this.mUpdateLoopStatus = UpdateLoopStates.GetPlatformInfoError;
                    this.mPlatformCount = -1;
                }
                // Returns -1 for the error states and otherwise the number of platforms set above.
                return this.mPlatformCount;
            }
            catch (Exception exception1)
            {
                // Any exception from the service calls ends in code 770 with the exception text in
                // mErrorMsg.
                this.mUpdateLoopStatus = UpdateLoopStates.GetPlatformInfoError;
                this.mErrorMsg = exception1.Message;
                this.mErrorCode = 770;
                this.WriteError(this.mErrorCode, exception1);
                return -1;
            }
        }

        /// <summary>
        /// Sends the preload details and the customer's email address to the service. There is no
        /// try block, so exceptions from the service reach the caller.
        /// </summary>
        private bool SendCustomerInformationForVciPreloadFound()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            if (!this.EnableProxy())
            {
                return false;
            }
            TunerUpdate1.S_Header header1 = new TunerUpdate1.S_Header {
                Username = "USERNAME_PLACEHOLDER_1",
                Password = "PASSWORD_PLACEHOLDER_1"
            };
            this.mUs.S_HeaderValue = header1;
            // A refusal from the service gives error code 0x31b.
            if (!this.mUs.SendCustomerInfoForPreloadNotFounds(this.mDeviceDetailsIn.StockFilePreloadInfo, this.mEmailAddress))
            {
                this.mErrorCode = 0x31b;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike most methods here it sets no S_Header, so the request goes out with whichever
        /// header was last assigned to mUs.
        /// </summary>
        private bool SendCustomerInformationForMe20CalNotFound()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            try
            {
                if (!this.EnableProxy())
                {
                    return false;
                }
                // A refusal gives 0x3a0; an exception gives 0x3a1 and is also logged through
                // WriteError.
                if (!this.mUs.SendCustomerInfoForMe20CalNotFound(this.mEmailAddress))
                {
                    this.mErrorCode = 0x3a0;
                    return false;
                }
                return true;
            }
            catch (Exception exception)
            {
                this.mErrorCode = 0x3a1;
                this.WriteError(this.mErrorCode, exception);
                return false;
            }
        }

        /// <summary>
        /// Sends one service request per calibration whose status is 2, 3 or 10, each carrying the
        /// device serial, target VIN and email preferences. It returns true at once when none
        /// match.
        /// </summary>
        private bool SendCustomerInformationForCalNotFound()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            if (!this.EnableProxy())
            {
                return false;
            }
            int length = this.mDeviceDetailsIn.DeviceCalibrationDetails.Length;
            // The array is sized for every calibration, filled from the front and trimmed later.
            // For example, 5 calibrations with 2 matches fill slots 0 and 1, and the array is then
            // cut to 2.
            this.mCalibrationUploadDetail = new TunerUpdate1.CalibrationUploadDetail[length];
            int num2 = 0;
            for (int i = 0; i < length; i++)
            {
                if (((this.mDeviceDetailsIn.DeviceCalibrationDetails[i].StatusEnumValue == 3) || (this.mDeviceDetailsIn.DeviceCalibrationDetails[i].StatusEnumValue == 2)) || (this.mDeviceDetailsIn.DeviceCalibrationDetails[i].StatusEnumValue == 10))
                {
                    this.mCalibrationUploadDetail[num2] = new TunerUpdate1.CalibrationUploadDetail();
                    this.mCalibrationUploadDetail[num2].CalibrationName = this.mDeviceDetailsIn.DeviceCalibrationDetails[i].CalibrationName;
                    this.mCalibrationUploadDetail[num2].DeviceSerialNumber = this.mDeviceDetailsIn.DeviceSerialNumber;
                    this.mCalibrationUploadDetail[num2].VIN = this.mDeviceDetailsIn.UpdatingToVIN;
                    this.mCalibrationUploadDetail[num2].EMailWhenAvailable = this.mEmailWhenSupported;
                    this.mCalibrationUploadDetail[num2].EmailAddress = this.mEmailAddress;
                    num2++;
                }
            }
            // With nothing to report no request is sent and the result counts as success.
            if (num2 == 0)
            {
                return true;
            }
            Array.Resize<TunerUpdate1.CalibrationUploadDetail>(ref this.mCalibrationUploadDetail, num2);
            int num3 = this.mCalibrationUploadDetail.Length;
            if (num2 != num3)
            {
                this.mErrorCode = 0x306;
                return false;
            }
            // Stops at the first refused request with 0x305; requests already sent are not undone.
            for (int j = 0; j < num3; j++)
            {
                if (!this.mUs.SendCustomerInfoForCalNotFounds(this.mCalibrationUploadDetail[j]))
                {
                    this.mErrorCode = 0x305;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Also sets no S_Header, so it reuses the last header given to mUs; a refusal gives 0x3a5.
        /// </summary>
        private bool SendCustomerInformationForConfigNotFound()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            if (!this.EnableProxy())
            {
                return false;
            }
            if (!this.mUs.SendCustomerInfoForConfigNotFounds(this.mEmailAddress))
            {
                this.mErrorCode = 0x3a5;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as the method above but for the Me20 request, with 0x3b5 on refusal.
        /// </summary>
        private bool SendCustomerInformationForConfigNotFound_Me20()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            if (!this.EnableProxy())
            {
                return false;
            }
            if (!this.mUs.SendCustomerInfoForConfigNotFounds_Me20(this.mEmailAddress))
            {
                this.mErrorCode = 0x3b5;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The flag is set before StartUpdateProcess so the process can tell a view-only request
        /// from a real update.
        /// </summary>
        public void GetDeviceInformationForView()
        {
            this.mGetDeviceInfoForView = true;
            this.StartUpdateProcess();
        }

        /// <summary>
        /// Lets the user choose the target platform and stores it in
        /// mDeviceDetailsOut.UpdatingToPlatform, along with the current and new platform
        /// descriptions. Needs mPP4_PartInfo from GetPlatformInformation.
        /// </summary>
        private bool GetUpdatePlatform()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            this.mYmmeNotSelected = false;
            try
            {
                int selectedPlatform;
                DataRow row;
                TunerUpdate1.S_Header header1;
                // Part type 0x1c chooses through a year/make/model/engine table fetched from the
                // service; every other part type uses the platform list already held.
                if (this.mPP4_PartInfo.PartTypeId == 0x1c)
                {
                    DataTable vehicleSelectionDataTable = new DataTable();
                    try
                    {
                        this.mErrorCode = 0;
                        this.mErrorMsg = "";
                        if (!this.EnableProxy())
                        {
                            this.mErrorCode = 0x1e9;
                            this.mErrorMsg = "Enable Proxy Failed";
                            return false;
                        }
                        header1 = new TunerUpdate1.S_Header {
                            Username = "USERNAME_PLACEHOLDER_4",
                            Password = "PASSWORD_PLACEHOLDER_4"
                        };
                        this.mUs.S_HeaderValue = header1;
                        // DoEvents pumps pending window messages so the form can repaint around
                        // the service call.
                        Application.DoEvents();
                        vehicleSelectionDataTable = this.mUs.GetCamLockerTuningSupportYmme();
                        Application.DoEvents();
                        // An empty table gives 0x1e8 and no dialog is shown.
                        if (vehicleSelectionDataTable.Rows.Count <= 0)
                        {
                            this.mErrorCode = 0x1e8;
                            this.mErrorMsg = "YMME Data Table was empty";
                            return false;
                        }
                        try
                        {
                            frmYMMESelection selection = new frmYMMESelection(vehicleSelectionDataTable, this.mPP4_PartInfo.CurrentPlatformValue);
                            selection.ShowDialog(this);
                            // Only a positive value counts as a selection. A value of -1 sets
                            // mYmmeNotSelected so callers can tell a skipped selection from other
                            // failures; both return false.
                            if (selection.SelectedPlatformEnumValue > 0)
                            {
                                selectedPlatform = selection.SelectedPlatformEnumValue;
                                this.mDeviceDetailsOut.UpdatingToPlatform = selectedPlatform;
                                this.mCurrentPlatformDesc = selection.CurrentPlatformDescription;
                                this.mNewPlatformDesc = selection.SelectedPlatformDescription;
                                return true;
                            }
                            if (selection.SelectedPlatformEnumValue == -1)
                            {
                                this.mYmmeNotSelected = true;
                            }
                            return false;
                        }
                        catch (Exception exception1)
                        {
                            this.mErrorMsg = exception1.Message;
                            this.mErrorCode = 0x1e7;
                            this.WriteError(this.mErrorCode, exception1);
                            return false;
                        }
                    }
                    catch (Exception exception2)
                    {
                        this.mErrorMsg = exception2.Message;
                        this.mErrorCode = 0x1e6;
                        this.WriteError(this.mErrorCode, exception2);
                        return false;
                    }
                }
                // Builds a two-column table (platform value, description) with one row per listed
                // platform for the selection dialog.
                frmPlatformSelection selection2 = new frmPlatformSelection(this.mPP4_PartInfo.PartDescription, this.mPP4_PartInfo.PartNumber, this.mPP4_PartInfo.CurrentPlatformValue, this.mDeviceDetailsOut.UpdatingToVIN);
                selection2.PlatformsDataTable = new DataTable();
                selection2.PlatformsDataTable.Columns.Add("PlatformEnumValue", Type.GetType("System.Int32"));
                selection2.PlatformsDataTable.Columns.Add("PlatformDescription", Type.GetType("System.String"));
                selection2.PlatformsDataTable.Clear();
                for (int i = 0; i < this.mPP4_PartInfo.PlatformInformation.Length; i++)
                {
                    row = selection2.PlatformsDataTable.NewRow();
                    row["PlatformEnumValue"] = this.mPP4_PartInfo.PlatformInformation[i].PlatformValue;
                    row["PlatformDescription"] = this.mPP4_PartInfo.PlatformInformation[i].PlatformDescrption;
                    selection2.PlatformsDataTable.Rows.Add(row);
                }
                // This path returns true whatever the dialog leaves in SelectedPlatform; it does
                // not check for a cancelled selection.
                selection2.ShowDialog(this);
                selectedPlatform = selection2.SelectedPlatform;
                this.mDeviceDetailsOut.UpdatingToPlatform = selectedPlatform;
                this.mCurrentPlatformDesc = selection2.CurrentPlatformDescription;
                this.mNewPlatformDesc = selection2.NewPlatformDesc;
                return true;
            }
            catch (Exception exception3)
            {
                this.mErrorMsg = exception3.Message;
                this.mErrorCode = 0x101;
                this.WriteError(this.mErrorCode, exception3);
                return false;
            }
        }

        /// <summary>
        /// Reads every calibration with status 3 from the device over the FTDI link, fills the
        /// upload details and the raw files, and stores a copy of each under a "files" folder next
        /// to the executable.
        /// </summary>
        private bool GetCalibrationsFromDevice()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            int length = this.mDeviceDetailsIn.DeviceCalibrationDetails.Length;
            // The service's calibration list and the device's own status must have the same count;
            // a mismatch gives 0x103 before anything is read.
            if (length != this.mDeviceStatusInfoData.CalibrationCount)
            {
                this.mUpdateLoopStatus = UpdateLoopStates.ReadCalNotFoundFromDeviceError;
                this.mErrorCode = 0x103;
                this.WriteError(this.mErrorCode, null);
                return false;
            }
            // Counts the status-3 entries first so both result arrays can be sized exactly; index
            // then runs from 0 up to that count.
            int num3 = 0;
            for (int j = 0; j < length; j++)
            {
                if (this.mDeviceDetailsIn.DeviceCalibrationDetails[j].StatusEnumValue == 3)
                {
                    num3++;
                }
            }
            this.mCalibrationUploadDetail = new TunerUpdate1.CalibrationUploadDetail[num3];
            this.mCalibrationFiles = new CalibrationFiles[num3];
            int index = 0;
            for (int k = 0; k < length; k++)
            {
                if (this.mDeviceDetailsIn.DeviceCalibrationDetails[k].StatusEnumValue != 3)
                {
                    continue;
                }
                bool flag = false;
                // Each status-3 calibration must also appear by name in the device's
                // CalibrationInfo; if no match is found, flag stays false and the method fails
                // with 0x104.
                for (int m = 0; m < this.mDeviceStatusInfoData.CalibrationInfo.Length; m++)
                {
                    if (this.mDeviceDetailsIn.DeviceCalibrationDetails[k].CalibrationName != this.mDeviceStatusInfoData.CalibrationInfo[m].CalibrationName)
                    {
                        continue;
                    }
                    flag = true;
                    // The buffer is sized from the service's reported Size for this calibration
                    // before the device fills it.
                    this.mCalibrationFiles[index].File = new byte[this.mDeviceDetailsIn.DeviceCalibrationDetails[k].Size];
                    // The details entry is passed by ref as an array element, so the read can
                    // update that entry in place.
                    if (!this.mPP4FtdiComm.ReadCalibrationFromDevice(ref this.mDeviceDetailsIn.DeviceCalibrationDetails[k], ref this.mCalibrationFiles[index].File))
                    {
                        this.mUpdateLoopStatus = UpdateLoopStates.ReadCalNotFoundFromDeviceError;
                        // A code already present is kept; otherwise 0x105 is recorded and logged.
                        if (this.mErrorCode == 0)
                        {
                            this.mErrorCode = 0x105;
                            this.WriteError(this.mErrorCode, null);
                        }
                        return false;
                    }
                    this.mCalibrationUploadDetail[index] = new TunerUpdate1.CalibrationUploadDetail();
                    this.mCalibrationUploadDetail[index].CalibrationName = this.mDeviceDetailsIn.DeviceCalibrationDetails[k].CalibrationName;
                    this.mCalibrationUploadDetail[index].DeviceSerialNumber = this.mDeviceDetailsIn.DeviceSerialNumber;
                    this.mCalibrationUploadDetail[index].EmailAddress = "test@com";
                    this.mCalibrationUploadDetail[index].EMailWhenAvailable = true;
                    this.mCalibrationUploadDetail[index].FileSize = this.mDeviceDetailsIn.DeviceCalibrationDetails[k].Size;
                    this.mCalibrationUploadDetail[index].SegmentNumber = 1;
                    this.mCalibrationUploadDetail[index].VIN = this.mDeviceDetailsIn.UpdatingToVIN;
                    // The file is named after the calibration with a ".cal" extension.
                    string path = this.mCalibrationUploadDetail[index].CalibrationName + ".cal";
                    string str3 = Path.GetDirectoryName(Application.ExecutablePath) + @"\files";
                    string fileName = "";
                    try
                    {
                        if (!Directory.Exists(str3))
                        {
                            Directory.CreateDirectory(str3);
                        }
                        fileName = str3 + @"\" + path;
                        // When ZipFile returns bytes, the compressed data is written with an added
                        // ".gz" extension; an empty result writes the raw bytes under the plain
                        // name instead.
                        byte[] buffer2 = this.ZipFile(ref this.mCalibrationFiles[index].File);
                        if (buffer2.Length != 0)
                        {
                            fileName = fileName + ".gz";
                            File.WriteAllBytes(fileName, buffer2);
                        }
                        else
                        {
                            File.WriteAllBytes(fileName, this.mCalibrationFiles[index].File);
                        }
                        GC.Collect();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // index advances in finally, so the file and detail slots stay aligned
                        // with the next calibration even if writing the local copy throws.
                        index++;
                    }
                    // Stops searching CalibrationInfo after the first name match.
                    break;
                }
                if (!flag)
                {
                    this.mUpdateLoopStatus = UpdateLoopStates.ReadCalNotFoundFromDeviceError;
                    this.mErrorCode = 0x104;
                    this.WriteError(this.mErrorCode, null);
                    return false;
                }
            }
            // Success is reported only after every status-3 calibration has been read.
            this.mUpdateLoopStatus = UpdateLoopStates.ReadCalNotFoundFromDeviceSuccess;
            return true;
        }

        /// <summary>
        /// Builds upload details for calibrations with status 10 without reading the device: each
        /// gets an empty file and FileSize 0. It sets no loop state.
        /// </summary>
        private bool GetCalibrationDetailsForCalAlreadyStoredOnServer()
        {
            this.mErrorCode = 0;
            this.mErrorMsg = "";
            int length = this.mDeviceDetailsIn.DeviceCalibrationDetails.Length;
            // The same count check as the device read, reported as 0x114.
            if (length != this.mDeviceStatusInfoData.CalibrationCount)
            {
                this.mErrorCode = 0x114;
                this.WriteError(this.mErrorCode, null);
                return false;
            }
            int num3 = 0;
            for (int k = 0; k < length; k++)
            {
                if (this.mDeviceDetailsIn.DeviceCalibrationDetails[k].StatusEnumValue == 10)
                {
                    num3++;
                }
            }
            this.mCalibrationUploadDetail = new TunerUpdate1.CalibrationUploadDetail[num3];
            this.mCalibrationFiles = new CalibrationFiles[num3];
            int index = 0;
            for (int m = 0; m < length; m++)
            {
                if (this.mDeviceDetailsIn.DeviceCalibrationDetails[m].StatusEnumValue != 10)
                {
                    continue;
                }
                bool flag = false;
                for (int n = 0; n < this.mDeviceStatusInfoData.CalibrationInfo.Length; n++)
                {
                    if (this.mDeviceDetailsIn.DeviceCalibrationDetails[m].CalibrationName == this.mDeviceStatusInfoData.CalibrationInfo[n].CalibrationName)
                    {
                        flag = true;
                        this.mCalibrationFiles[index].File = new byte[0];
                        this.mCalibrationUploadDetail[index] = new TunerUpdate1.CalibrationUploadDetail();
                        this.mCalibrationUploadDetail[index].CalibrationName = this.mDeviceDetailsIn.DeviceCalibrationDetails[m].CalibrationName;
                        this.mCalibrationUploadDetail[index].DeviceSerialNumber = this.mDeviceDetailsIn.DeviceSerialNumber;
                        this.mCalibrationUploadDetail[index].EmailAddress = "test@com";
                        this.mCalibrationUploadDetail[index].EMailWhenAvailable = true;
                        this.mCalibrationUploadDetail[index].FileSize = 0;
                        this.mCalibrationUploadDetail[index].SegmentNumber = 1;
                        this.mCalibrationUploadDetail[index].VIN = this.mDeviceDetailsIn.UpdatingToVIN;
                        index++;
                        break;
                    }
                }
                // A status-10 calibration missing from the device's CalibrationInfo gives 0x115
                // and stops the build, leaving the remaining slots null.
                if (!flag)
                {
                    this.mErrorCode = 0x115;
                    this.WriteError(this.mErrorCode, null);
                    return false;
                }
            }
            return true;
        }

    }
}
