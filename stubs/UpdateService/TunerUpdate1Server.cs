// Stands in for the update web service (TunerUpdate1.asmx): each web method the program calls,
// each reply computed from the request, the data folder (Store) and the client's session; what
// clients send is kept in the records folder. README.md describes the files.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using Microsoft.AspNetCore.Http;

namespace UpdateService
{
    public class TunerUpdate1Server : ITunerUpdate1
    {
        public const string SessionCookie = "TU1Session";

        private readonly Store mStore;
        private readonly HttpContext mContext;

        public TunerUpdate1Server(Store Store, IHttpContextAccessor Accessor)
        {
            mStore = Store;
            mContext = Accessor.HttpContext;
        }

        #region Helpers

        private Session Session
        {
            get { return mStore.Sessions.GetOrAdd((string)mContext.Items[SessionCookie] ?? "", k => new Session()); }
        }

        private string WebSvcVersion { get { return mStore.Setting("WebServiceVersion"); } }
        private string DaoLibVersion { get { return mStore.Setting("DaoLibVersion"); } }

        /// <summary>Where the program downloads a file of the data folder (served by Program.cs).</summary>
        private string FileUrl(string Name)
        {
            return mContext.Request.Scheme + "://" + mContext.Request.Host + "/files/" + Uri.EscapeDataString(Name);
        }

        /// <summary>
        /// The device record behind a serial number, remembered in the session for the calls that
        /// follow (results, uploads); NotSet when it may be updated, else why not.
        /// </summary>
        private UpdateStatusMsgs Check(string Serial, string Family, out DeviceRecord Device)
        {
            Device = mStore.Device(Serial);
            if (Device == null || Device.Family != Family)
            {
                Device = null;
                Session.Serial = null;
                return UpdateStatusMsgs.CantUpdateInvalidSerialNumber;
            }
            Session.Family = Family;
            Session.Serial = Device.Serial;
            if (Device.State == "disabled")
                return UpdateStatusMsgs.UpdatesAreDisabled;
            return Device.Registered ? UpdateStatusMsgs.NotSet : UpdateStatusMsgs.CantUpdateNotRegistered;
        }

        /// <summary>The newest release of a kind when it is newer than what the device has, else null.</summary>
        private static Release Pending(List<Release> Releases, string Kind, string DeviceVersion)
        {
            Release latest = Store.Latest(Releases, Kind);
            return (latest != null && Store.IsNewer(latest.Version, DeviceVersion)) ? latest : null;
        }

        private NxcadFileDetail NxcadFile(Release R)
        {
            byte[] file = mStore.FileBytes(R.FileName);
            return new NxcadFileDetail { FileName = R.FileName, FileType = R.FileType, File = file, FileSize = (ulong)file.Length, SuccessFlag = true };
        }

        private IntereceptorFileDetail InterceptorFile(Release R)
        {
            byte[] file = mStore.FileBytes(R.FileName);
            return new IntereceptorFileDetail { FileName = R.FileName, FileType = R.FileType, File = file, FileSize = (ulong)file.Length, SuccessFlag = true };
        }

        /// <summary>The program's download checksum: big-endian 32-bit words summed (CalculateFileChecksums).</summary>
        private static uint Checksum(byte[] File)
        {
            uint sum = 0;
            for (int i = 0; i < File.Length; i++)
                sum += (uint)File[i] << (8 * (3 - (i % 4)));
            return sum;
        }

        private FileDetail DownloadFile(Release R, bool PreloadOrTune)
        {
            byte[] file = mStore.FileBytes(R.FileName);
            return new FileDetail
            {
                FileName = R.FileName, FileTransferName = R.FileName, FileType = R.FileType, File = file, FileSize = (ulong)file.Length,
                FileChecksum = Checksum(file), FullUrlAndFileName = FileUrl(R.FileName), IsPreloadOrTunedFile = PreloadOrTune,
                LoaderFileName = PreloadOrTune ? R.FileName : null,
                LoaderCustomFileName = PreloadOrTune ? Path.GetFileNameWithoutExtension(R.FileName) : null,
            };
        }

        private void Result(string Family, bool Success, uint ErrorCode)
        {
            mStore.Record("update-results.txt", Family + "\t" + (Session.Serial ?? "(no device in this session)") + "\t" + (Success ? "success" : "failure") + "\t0x" + ErrorCode.ToString("X4"));
        }

        private string Xml(object Value)
        {
            StringWriter writer = new StringWriter();
            new XmlSerializer(Value.GetType()).Serialize(writer, Value);
            return writer.ToString();
        }

        #endregion

        #region Service, application and session records

        public bool PingWebServer() { return true; }

        public bool KeepAlive() { return true; }

        public string GetWebServiceVersion() { return WebSvcVersion; }

        public string GetHtDaoVersion() { return DaoLibVersion; }

        /// <summary>The registration page of a device the data has as unregistered; "" (registered) for the rest.</summary>
        public string GetRegistrationURL(string PartNumber, string SerialNumber)
        {
            DeviceRecord device = mStore.Device(SerialNumber);
            if (device == null || device.State != "unregistered")
                return "";
            return string.Format(mStore.Setting("RegistrationUrl"), Uri.EscapeDataString(PartNumber ?? ""), Uri.EscapeDataString(SerialNumber ?? ""));
        }

        public int[] GetPrefUpdates()
        {
            return mStore.Setting("PrefUpdates").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(v => int.Parse(v.Trim())).ToArray();
        }

        public bool GetDbMForPP4() { return bool.Parse(mStore.Setting("DbMForPP4", "false")); }

        /// <summary>The program's own version against the latest (ApplicationVersion) and the oldest still allowed (ApplicationMinimumVersion).</summary>
        public ApplicationFileDetail GetIUAUpdateStatusWithPersonality(string ApplicationVersion, int Personality)
        {
            ApplicationFileDetail reply = new ApplicationFileDetail { UpdateStatus = ApplicaionUpdateStatus.NoUpdate };
            if (Store.IsNewer(mStore.Setting("ApplicationMinimumVersion", "0.0"), ApplicationVersion))
                reply.UpdateStatus = ApplicaionUpdateStatus.MustUpdateApp;
            else if (Store.IsNewer(mStore.Setting("ApplicationVersion", "0.0"), ApplicationVersion))
                reply.UpdateStatus = ApplicaionUpdateStatus.UpdateAvailabeForApp;
            if (reply.UpdateStatus != ApplicaionUpdateStatus.NoUpdate)
            {
                // FileName lists the installer's files; the URL and bytes are the first one's (the
                // program fetches each listed name from the URL's folder).
                reply.FileName = mStore.Setting("ApplicationInstaller");
                reply.FullUrlAndFileName = FileUrl(reply.FileName.Split(',')[0]);
                reply.File = mStore.FileBytes(reply.FileName.Split(',')[0]);
            }
            return reply;
        }

        public void WriteUpdateSessionRecord(string SessionLog, ulong SerialNumber, byte[] PclImage)
        {
            string name = "sessions/" + SerialNumber + "-" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff");
            mStore.Keep(name + ".txt", Encoding.UTF8.GetBytes(SessionLog ?? ""));
            if (PclImage != null && PclImage.Length > 0)
                mStore.Keep(name + ".bin", PclImage);
        }

        public bool SendDeviceErrorToWebService2(uint ErrorCode, ulong SerialNumber, string ErrorMsg)
        {
            mStore.Record("errors.txt", SerialNumber + "\t0x" + ErrorCode.ToString("X4") + "\t" + ErrorMsg);
            return true;
        }

        private bool CustomerInfo(string What, string Text)
        {
            mStore.Record("customer-info.txt", What + "\t" + (Session.Serial ?? "") + "\t" + Text);
            return true;
        }

        public bool SendCustomerInfoForPreloadNotFounds(StockFilePreloadInfo PreloadInfo, string EmailAddress)
        {
            return CustomerInfo("preload-not-found", EmailAddress + "\t" + (PreloadInfo == null ? "" : PreloadInfo.VIN + "\t" + PreloadInfo.CalibrationListFromVehicle));
        }

        public bool SendCustomerInfoForMe20CalNotFound(string EmailAddress) { return CustomerInfo("me20-cal-not-found", EmailAddress); }

        public bool SendCustomerInfoForCalNotFounds(CalibrationUploadDetail CalibrationDetail)
        {
            return CalibrationDetail != null && CustomerInfo("cal-not-found", CalibrationDetail.EmailAddress + "\t" + CalibrationDetail.DeviceSerialNumber + "\t" + CalibrationDetail.VIN + "\t" + CalibrationDetail.CalibrationName);
        }

        public bool SendCustomerInfoForConfigNotFounds(string EmailAddress) { return CustomerInfo("config-not-found", EmailAddress); }

        public bool SendCustomerInfoForConfigNotFounds_Me20(string EmailAddress) { return CustomerInfo("me20-config-not-found", EmailAddress); }

        #endregion

        #region PP4 tuner (DeviceDetails)

        /// <summary>
        /// Compares the tuner's versions with the releases of its platform (or the platform it
        /// switches to) and lists what it lacks: application, flash, preload and KAM files in
        /// Updates, tunes of a new platform, and the core as the separate CC update; a calibration
        /// the service does not support stops the update instead.
        /// </summary>
        public DeviceDetails GetDeviceUpdateDetails(DeviceDetails Device)
        {
            DeviceDetails reply = Device ?? new DeviceDetails();
            reply.SuccessFlag = true;
            reply.WebSvcVersion = WebSvcVersion;
            reply.DaoLibVersion = DaoLibVersion;
            reply.Updates = new UpdateDetailStruct[0];
            reply.NumberOfUpdates = 0;
            reply.HasCCUpdate = false;
            reply.DeviceLoadsUpdate = reply.DeviceLoadsUpdate ?? new DeviceLoadInfo[0];
            DeviceRecord device;
            reply.UpdateStatus = Check(reply.DeviceSerialNumber.ToString(), "PP4", out device);
            if (reply.UpdateStatus != UpdateStatusMsgs.NotSet)
                return reply;

            int platform = (reply.UpdatingToPlatform > 0) ? reply.UpdatingToPlatform : device.Platform;
            List<Release> releases = mStore.Releases("PP4", platform);
            reply.PartNumber = device.PartNumber;
            reply.PartDescription = device.Description;
            reply.CurrentPlatform = device.Platform;
            reply.PlatformEnumValue = (uint)platform;
            Release application = Store.Latest(releases, "application");
            reply.CurrentReleasedVersion = (application == null) ? null : application.Version;

            // A calibration the vehicle needs and the tuner lacks stops the update (calibrations.txt).
            DeviceCalibrationInfo[] calibrations = reply.DeviceCalibrationDetails ?? new DeviceCalibrationInfo[0];
            List<string[]> calibrationRows = mStore.Rows("calibrations.txt").ToList();
            foreach (DeviceCalibrationInfo calibration in calibrations)
                calibration.StatusEnumValue = CalibrationStatus(calibration, platform, calibrationRows);
            foreach (var stop in CalibrationReplies)
            {
                if (calibrations.Any(c => c.StatusEnumValue == stop.Status))
                {
                    reply.UpdateStatus = stop.Reply;
                    return reply;
                }
            }
            // Nor is there an update when no stock preload can be built for a calibration the vehicle requires.
            if (calibrations.Any(c => c.Required && calibrationRows.Any(r => r[0] == platform.ToString() && r[1] == c.CalibrationName && r[2] == "nopreload")))
            {
                reply.StockFilePreloadInfo = new StockFilePreloadInfo { VIN = reply.VIN, CalibrationListFromVehicle = string.Join(",", calibrations.Select(c => c.CalibrationName)) };
                reply.UpdateStatus = UpdateStatusMsgs.CantUpdatePreloadCantBeBuilt;
                return reply;
            }

            List<Release> updates = new List<Release>();
            updates.Add(Pending(releases, "application", reply.DeviceApplicationVersion));
            updates.Add(Pending(releases, "flash", reply.DeviceBootLoaderVersion));
            updates.Add(Pending(releases, "preload", reply.DataFileVersionUint.ToString()));
            updates.Add(Pending(releases, "kam", reply.KamDataFileVersion));
            updates.RemoveAll(r => r == null);
            // A new platform's tunes go to the loader (GetPreloadFileDownLoadDetailsForLoader).
            reply.NumberOfLoaderTunedFileUpdates = LoaderTunes(releases, platform, device).Count;
            reply.IsLoaderDeliveryDevice = reply.NumberOfLoaderTunedFileUpdates > 0;
            reply.LoaderCalReaderMode = -1;
            reply.Updates = updates.Select(r => new UpdateDetailStruct { FileId = r.Id, FileType = r.FileType, FileSize = mStore.FileBytes(r.FileName).Length }).ToArray();
            reply.NumberOfUpdates = updates.Count;

            Release core = Pending(releases, "core", reply.CoreVersionUintShort.ToString());
            if (core != null)
            {
                reply.HasCCUpdate = true;
                reply.CcUpdates = new CcUpdateDetailStruct { FileId = core.Id, FileType = core.FileType, FileSize = mStore.FileBytes(core.FileName).Length };
            }
            reply.UpdateStatus = (updates.Count > 0 || core != null || reply.NumberOfLoaderTunedFileUpdates > 0) ? UpdateStatusMsgs.UpdateIsAvailable : UpdateStatusMsgs.CantUpdateDeviceIsCurrent;
            return reply;
        }

        /// <summary>
        /// The program's calibration statuses that stop a PP4 update, the first found deciding the
        /// reply: not read (3, the tuner reads and uploads it), read on another platform (10), read
        /// (2), will not be supported (5).
        /// </summary>
        private static readonly (int Status, UpdateStatusMsgs Reply)[] CalibrationReplies =
        {
            (3, UpdateStatusMsgs.CantUpdateCalNotFoundNotRead), (10, UpdateStatusMsgs.CantUpdateCalNotFoundAlreadyOnAnotherPlatform),
            (2, UpdateStatusMsgs.CantUpdateCalNotFoundRead), (5, UpdateStatusMsgs.CantUpdateCalIsNotSupported),
        };

        /// <summary>
        /// A calibration's status (the program's CalibrationStatus): 1 when the vehicle does not
        /// require it or the tuner supports it; else the calibrations.txt row (of Rows) of the
        /// platform (read 2, unsupported 5, else 1), 10 when only another platform's row names it,
        /// 3 when none does.
        /// </summary>
        private static int CalibrationStatus(DeviceCalibrationInfo Calibration, int Platform, List<string[]> Rows)
        {
            if (!Calibration.Required || Calibration.Supported)
                return 1;
            List<string[]> rows = Rows.Where(r => r[1] == Calibration.CalibrationName).ToList();
            string[] row = rows.FirstOrDefault(r => r[0] == Platform.ToString());
            if (row == null)
                return (rows.Count > 0) ? 10 : 3;
            return (row[2] == "read") ? 2 : (row[2] == "unsupported" ? 5 : 1);
        }

        /// <summary>The files of the Updates that GetDeviceUpdateDetails listed, in that order.</summary>
        public FileDetail[] GetDownloadFileDetailsByPlatform(DeviceDetails Device)
        {
            if (Device == null || Device.Updates == null)
                return null;
            List<FileDetail> files = new List<FileDetail>();
            foreach (UpdateDetailStruct update in Device.Updates)
            {
                Release r = mStore.ReleaseById(update.FileId);
                if (r == null)
                    return null;
                files.Add(DownloadFile(r, r.Kind == "tune"));
            }
            return files.ToArray();
        }

        /// <summary>The loader tune files GetDeviceUpdateDetails counted.</summary>
        public FileDetail[] GetPreloadFileDownLoadDetailsForLoader(DeviceDetails Device)
        {
            DeviceRecord device;
            if (Device == null || Check(Device.DeviceSerialNumber.ToString(), "PP4", out device) != UpdateStatusMsgs.NotSet)
                return new FileDetail[0];
            int platform = (Device.UpdatingToPlatform > 0) ? Device.UpdatingToPlatform : device.Platform;
            return LoaderTunes(mStore.Releases("PP4", platform), platform, device).Select(r => DownloadFile(r, true)).ToArray();
        }

        /// <summary>The tunes of the platform a tuner switches to; none when it stays.</summary>
        private static List<Release> LoaderTunes(List<Release> Releases, int Platform, DeviceRecord Device)
        {
            return (Platform != Device.Platform) ? Releases.Where(r => r.Kind == "tune").ToList() : new List<Release>();
        }

        public CcFileDetail GetCCDownloadFileDetails(DeviceDetails Device)
        {
            Release r = (Device == null || Device.CcUpdates == null) ? null : mStore.ReleaseById(Device.CcUpdates.FileId);
            if (r == null)
                return null;
            byte[] file = mStore.FileBytes(r.FileName);
            uint version;
            uint.TryParse(r.Version, out version);
            return new CcFileDetail { FileName = r.FileName, FileTransferName = r.FileName, FileType = r.FileType, File = file, FileSize = (ulong)file.Length, FullUrlAndFileName = FileUrl(r.FileName), Version = version };
        }

        public void ClearDeviceDownLoadFiles(ulong SerialNumber, bool Success, uint ErrorCode, bool ClearPreloads, DeviceDetails Device)
        {
            Session.Serial = SerialNumber.ToString();
            Result("PP4", Success, ErrorCode);
            mStore.Record("cleared-downloads.txt", SerialNumber + "\tpreloads " + (ClearPreloads ? "cleared" : "kept"));
        }

        public PartInfo2 GetPlatformInformation2(ulong SerialNumber, string ApplicationVersion)
        {
            DeviceRecord device = mStore.Device(SerialNumber.ToString());
            if (device == null)
                return new PartInfo2 { PlatformInformation = new PlatformInformation[0] };
            List<string[]> platforms = mStore.Rows("platforms.txt").Where(r => r[0] == device.PartNumber).ToList();
            return new PartInfo2
            {
                PartNumber = device.PartNumber, PartDescription = device.Description, CurrentPlatformValue = device.Platform,
                PlatformInformation = platforms.Select(r => new PlatformInformation { PlatformValue = int.Parse(r[1]), PlatformDescrption = r[2] }).ToArray(),
                // The part type of the device's platform row (0x1c: the vehicle is chosen by YMME).
                PartTypeId = platforms.Where(r => r[1] == device.Platform.ToString() && r.Length > 3)
                    .Select(r => Convert.ToInt32(r[3], 16)).FirstOrDefault(),
            };
        }

        public int GetSpecialUpdateWaitingFlag(ulong SerialNumber)
        {
            DeviceRecord device = mStore.Device(SerialNumber.ToString());
            return (device == null) ? 0 : device.SpecialUpdateWaiting;
        }

        public XmlReply GetCamLockerTuningSupportYmme() { return new XmlReply(mStore.Table("camlocker-ymme")); }

        public void UpdateSerialNumberRecordForCoreUpdate()
        {
            mStore.Record("serial-numbers.txt", (Session.Serial ?? "(no device in this session)") + "\tcore updated");
        }

        #endregion

        #region Uploads (flash reads and calibrations)

        private bool Prepare(string Name, ulong Size)
        {
            Session.UploadName = Name;
            Session.UploadSize = Size;
            Session.Upload = new MemoryStream();
            Session.UploadHeader = new MemoryStream();
            return true;
        }

        private static int Put(MemoryStream Stream, byte[] Buffer, uint Offset, uint Length)
        {
            if (Stream == null || Buffer == null || Length > Buffer.Length)
                return 0;
            Stream.Position = Offset;
            Stream.Write(Buffer, 0, (int)Length);
            return (int)Length;
        }

        /// <summary>Keeps the upload when all its bytes came; false otherwise.</summary>
        private bool Complete()
        {
            Session s = Session;
            if (s.Upload == null || (ulong)s.Upload.Length != s.UploadSize)
                return false;
            mStore.Keep("uploads/" + s.UploadName + ".bin", s.Upload.ToArray());
            if (s.UploadHeader.Length > 0)
                mStore.Keep("uploads/" + s.UploadName + ".header.bin", s.UploadHeader.ToArray());
            mStore.Record("uploads.txt", s.UploadName + "\t" + s.Upload.Length + " bytes");
            s.Upload = null;
            return true;
        }

        public bool PrepareForFlashUpload(FlashUploadDetail UploadDetail)
        {
            return UploadDetail != null && Prepare("flash-" + UploadDetail.DeviceSerialNumber + "-" + DateTime.UtcNow.ToString("yyyyMMddHHmmss"), UploadDetail.FileSize);
        }

        public int UploadHeaderFile(byte[] Buffer, uint Offset, uint Length) { return Put(Session.UploadHeader, Buffer, Offset, Length); }

        public bool FlashUpLoadComplete() { return Complete(); }

        public bool PrepareForUpload(CalibrationUploadDetail UploadDetail)
        {
            if (UploadDetail == null || string.IsNullOrEmpty(UploadDetail.CalibrationName))
                return false;
            string name = string.Concat(UploadDetail.CalibrationName.Split(Path.GetInvalidFileNameChars()));
            return Prepare("cal-" + UploadDetail.DeviceSerialNumber + "-" + name + "-segment" + UploadDetail.SegmentNumber, UploadDetail.FileSize);
        }

        public int UploadFile(byte[] Buffer, uint Offset, uint Length) { return Put(Session.Upload, Buffer, Offset, Length); }

        public bool UpLoadComplete() { return Complete(); }

        #endregion

        #region ME20 / Spectrum programmers

        /// <summary>The session records the programmer holds that the records folder lacks.</summary>
        public PingInfo PingWebServerMe20(string[] SessionRecordFileNames, uint SerialNumber)
        {
            string folder = Path.Combine(mStore.RecordsFolder, "sessions", SerialNumber.ToString());
            return new PingInfo
            {
                Result = true,
                SessionRecordsNeeded = (SessionRecordFileNames ?? new string[0]).Where(n => !File.Exists(Path.Combine(folder, Path.GetFileName(n)))).ToArray(),
            };
        }

        /// <summary>
        /// Compares the programmer's image, main program and core versions with the releases of its
        /// family (ME20 or SPECTRUM) and lists a write action for each file it lacks.
        /// </summary>
        public Me20UpdateResult GetMe20UpdateInfo(Me20ProgarmmerInfo ProgrammerInfo)
        {
            Me20UpdateResult reply = new Me20UpdateResult { WebSvcVersion = WebSvcVersion, DaoLibVersion = DaoLibVersion, UpdateActions = new Me20UpdateAction[0] };
            string family = (ProgrammerInfo != null && ProgrammerInfo.IsSpectrum) ? "SPECTRUM" : "ME20";
            DeviceRecord device = null;
            UpdateStatusMsgs status = (ProgrammerInfo == null) ? UpdateStatusMsgs.CantUpdateInvalidSerialNumber : Check(ProgrammerInfo.SerialNumber.ToString(), family, out device);
            if (status != UpdateStatusMsgs.NotSet)
            {
                // An unknown programmer is an error; a known one that may not update gets no actions.
                reply.Result = status != UpdateStatusMsgs.CantUpdateInvalidSerialNumber;
                reply.ReturnCode = reply.Result ? Me20UpdateReturnCodes.Success : Me20UpdateReturnCodes.ErrorGettingSerialNumberInfo;
                return reply;
            }
            if (ProgrammerInfo.SessionRecords != null && ProgrammerInfo.SessionRecords.Length > 0)
                mStore.Keep("sessions/" + device.Serial + "/programmer-" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + ".bin", ProgrammerInfo.SessionRecords);
            List<Release> releases = mStore.Releases(family, device.Platform);
            List<Release> updates = new List<Release>
            {
                Pending(releases, "image", ProgrammerInfo.ImageVersionFromME20),
                Pending(releases, "application", ProgrammerInfo.MainExeVersionFromME20),
                Pending(releases, "core", ProgrammerInfo.SpectrumCoreVersionStr),
            };
            updates.RemoveAll(r => r == null);
            Release image = Store.Latest(releases, "image");
            reply.ImageVersion = (image == null) ? null : image.Version;
            reply.SessionId = (string)mContext.Items[SessionCookie];
            // The program writes a file that is not a zip to ImagePath + FileName on the card: the
            // application goes to 01\updates\ under the programmer's application name.
            string application = (family == "SPECTRUM") ? "m2capp.bin" : "me2app.bin";
            reply.UpdateActions = updates.Select(r => new Me20UpdateAction
            {
                FileAction = FileActions.Write, FileName = (r.Kind == "application") ? application : r.FileName, HttpUrl = FileUrl(r.FileName), FileType = r.FileType,
                IsZipped = r.FileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase), DbId = r.Id.ToString(),
                ImagePath = (r.Kind == "application") ? "01/updates/" : null,
            }).ToArray();
            reply.HasUpdates = updates.Count > 0;
            reply.HasCoreUpdate = updates.Any(r => r.Kind == "core");
            reply.ImageFileCOunt = updates.Count;
            reply.Result = true;
            reply.ReturnCode = Me20UpdateReturnCodes.Success;
            return reply;
        }

        #endregion

        #region NXCAD, TPMS repeater, PowerStay and React modules

        public NxcadUpdateDetails GetNxcadUpdateDetails(NxcadDeviceInfoWeb Device)
        {
            NxcadUpdateDetails reply = new NxcadUpdateDetails { Device = Device, UpdateService = new NxcadWebServiceDeviceDetails(), UpdateServiceFileInfo = new NxcadFileDetail[0] };
            if (Device == null)
                return reply;
            DeviceRecord device;
            reply.UpdateService.NxcadUpdateStatusMessage = ModuleDetails(reply.UpdateService, Device.SerialNumber, "NXCAD", out device);
            if (device != null && reply.UpdateService.NxcadUpdateStatusMessage == UpdateStatusMsgs.NotSet)
            {
                List<Release> releases = mStore.Releases("NXCAD", device.Platform);
                Release application = Pending(releases, "application", Device.AppVersion.ToString());
                Release core = Pending(releases, "core", Device.CoreVersion.ToString());
                reply.UpdateService.CurrentApplicationVersion = Version(releases, "application");
                reply.UpdateService.CurrentCoreVersion = Version(releases, "core");
                reply.UpdateService.HasApplicationUpdate = application != null;
                reply.UpdateService.HasCoreFileUpdate = core != null;
                reply.UpdateServiceFileInfo = new[] { application, core }.Where(r => r != null).Select(NxcadFile).ToArray();
                reply.UpdateService.NxcadUpdateStatusMessage = reply.UpdateServiceFileInfo.Length > 0 ? UpdateStatusMsgs.UpdateIsAvailable : UpdateStatusMsgs.CantUpdateDeviceIsCurrent;
            }
            reply.SuccessFlag = reply.UpdateService.SuccessFlag = true;
            return reply;
        }

        /// <summary>The fields every module reply carries; the status (NotSet when it may be updated).</summary>
        private UpdateStatusMsgs ModuleDetails(NxcadWebServiceDeviceDetails Details, string Serial, string Family, out DeviceRecord Device)
        {
            Details.WebSvcVersion = WebSvcVersion;
            Details.DaoLibVersion = DaoLibVersion;
            Details.ForcedUpdateValue = long.Parse(mStore.Setting("ForcedUpdateValue", "0"));
            UpdateStatusMsgs status = Check(Serial, Family, out Device);
            if (Device != null)
            {
                Details.PartNumber = Device.PartNumber;
                Details.PartNumberDescription = Device.Description;
                Details.CurrentSwPlatformEnumValue = Device.Platform;
            }
            return status;
        }

        private static string Version(List<Release> Releases, string Kind)
        {
            Release r = Store.Latest(Releases, Kind);
            return (r == null) ? null : r.Version;
        }

        /// <summary>TPMS repeater and PowerStay: the application only.</summary>
        private NxcadFileDetail[] RepeaterDetails(TpmsRepeaterWebServiceDeviceDetails Details, TpmsRepeaterDeviceInfoWeb Device, string Family)
        {
            DeviceRecord device;
            Details.UpdateStatusMessage = ModuleDetails(Details, Device.SerialNumber, Family, out device);
            Details.SuccessFlag = true;
            if (device == null || Details.UpdateStatusMessage != UpdateStatusMsgs.NotSet)
                return new NxcadFileDetail[0];
            List<Release> releases = mStore.Releases(Family, device.Platform);
            Release application = Pending(releases, "application", Device.AppVersion.ToString());
            Details.CurrentApplicationVersion = Version(releases, "application");
            Details.HasApplicationUpdate = application != null;
            Details.UpdateStatusMessage = (application != null) ? UpdateStatusMsgs.UpdateIsAvailable : UpdateStatusMsgs.CantUpdateDeviceIsCurrent;
            return (application == null) ? new NxcadFileDetail[0] : new[] { NxcadFile(application) };
        }

        public TpmsRepeaterUpdateDetails GetTpmsRepeaterUpdateDetails(TpmsRepeaterDeviceInfoWeb Device)
        {
            TpmsRepeaterUpdateDetails reply = new TpmsRepeaterUpdateDetails { Device = Device, UpdateService = new TpmsRepeaterWebServiceDeviceDetails() };
            reply.UpdateServiceFileInfo = (Device == null) ? new NxcadFileDetail[0] : RepeaterDetails(reply.UpdateService, Device, "TPMS");
            reply.SuccessFlag = Device != null;
            return reply;
        }

        public PowerStayV1UpdateDetails GetPowerStayV1UpdateDetails(PowerStayV1DeviceInfoWeb Device)
        {
            PowerStayV1UpdateDetails reply = new PowerStayV1UpdateDetails { Device = Device, UpdateService = new TpmsRepeaterWebServiceDeviceDetails() };
            reply.UpdateServiceFileInfo = (Device == null) ? new NxcadFileDetail[0] : RepeaterDetails(reply.UpdateService, Device, "POWERSTAY");
            reply.SuccessFlag = Device != null;
            return reply;
        }

        /// <summary>React: application and tune (the tune release's version against the personality value).</summary>
        public ReactUpdateDetails GetReactUpdateDetails(ReactDeviceInfoWeb Device)
        {
            ReactUpdateDetails reply = new ReactUpdateDetails { Device = Device, UpdateService = new ReactWebServiceDeviceDetails(), UpdateServiceFileInfo = new IntereceptorFileDetail[0] };
            if (Device == null)
                return reply;
            DeviceRecord device;
            ReactWebServiceDeviceDetails details = reply.UpdateService;
            details.WebSvcVersion = WebSvcVersion;
            details.DaoLibVersion = DaoLibVersion;
            details.ForcedUpdateValue = long.Parse(mStore.Setting("ForcedUpdateValue", "0"));
            details.ReactUpdateStatusMessage = Check(Device.SerialNumber, "REACT", out device);
            // The program learns that updates are off from bit 0x80.
            if (details.ReactUpdateStatusMessage == UpdateStatusMsgs.UpdatesAreDisabled)
                details.ForcedUpdateValue |= 0x80;
            if (Device.DiagnosticDataBinary != null)
                mStore.Keep("react/" + Device.SerialNumber + "-eeprom.bin", Device.DiagnosticDataBinary);
            if (Device.CurveDataBinary != null)
                mStore.Keep("react/" + Device.SerialNumber + "-parameters.bin", Device.CurveDataBinary);
            if (device != null)
            {
                details.PartNumber = device.PartNumber;
                details.CurrentSwPlatformEnumValue = device.Platform;
            }
            if (device != null && details.ReactUpdateStatusMessage == UpdateStatusMsgs.NotSet)
            {
                List<Release> releases = mStore.Releases("REACT", device.Platform);
                Release application = Pending(releases, "application", Device.AppVersion.ToString());
                Release tune = Pending(releases, "tune", Device.RawPersonalityTypeValue.ToString());
                details.CurrentApplicationVersion = Version(releases, "application");
                details.CurrentTuneVersion = Version(releases, "tune");
                details.CurrentSwPlatformVersionFull = details.CurrentApplicationVersion;
                details.HasApplicationUpdate = application != null;
                details.HasTuneFileUpdate = tune != null;
                reply.UpdateServiceFileInfo = new[] { application, tune }.Where(r => r != null).Select(InterceptorFile).ToArray();
                details.ReactUpdateStatusMessage = reply.UpdateServiceFileInfo.Length > 0 ? UpdateStatusMsgs.UpdateIsAvailable : UpdateStatusMsgs.CantUpdateDeviceIsCurrent;
            }
            reply.SuccessFlag = details.SuccessFlag = true;
            return reply;
        }

        public void InsertNxcadUpdateResults(bool Success, uint ErrorCode) { Result("NXCAD", Success, ErrorCode); }

        public void InsertTpmsRepeaterUpdateResults(bool Success, uint ErrorCode) { Result("TPMS", Success, ErrorCode); }

        public void InsertPowerStayV1UpdateResults(bool Success, uint ErrorCode) { Result("POWERSTAY", Success, ErrorCode); }

        public void InsertReactUpdateResults(bool Success, uint ErrorCode) { Result("REACT", Success, ErrorCode); }

        #endregion

        #region Interceptor

        /// <summary>The Interceptor's status and the platforms its part number may run (platforms.txt).</summary>
        public InterceptorUpdateDetails GetInterceptorDeviceDetails(InterceptorDeviceDetails Device)
        {
            InterceptorUpdateDetails reply = new InterceptorUpdateDetails { Device = Device, UpdateService = new InterceptorWebServiceDeviceDetails(), UpdateServiceFileInfo = new IntereceptorFileDetail[0] };
            if (Device == null)
                return reply;
            InterceptorWebServiceDeviceDetails details = reply.UpdateService;
            details.WebSvcVersion = WebSvcVersion;
            details.DaoLibVersion = DaoLibVersion;
            details.ForcedUpdateValue = long.Parse(mStore.Setting("ForcedUpdateValue", "0"));
            details.AvailabePlatforms = new InterceptorPlatformDetails[0];
            DeviceRecord device;
            details.InterceptorUpdateStatusMessage = Check(Device.SerialNumber, "INTERCEPTOR", out device);
            // The program learns that updates are off from bit 0x80 (as the other module replies).
            if (details.InterceptorUpdateStatusMessage == UpdateStatusMsgs.UpdatesAreDisabled)
                details.ForcedUpdateValue |= 0x80;
            if (device != null && details.InterceptorUpdateStatusMessage == UpdateStatusMsgs.NotSet)
            {
                int platform = (Device.InstalledPlatformId > 0) ? Device.InstalledPlatformId : device.Platform;
                List<Release> releases = InterceptorReleases(platform, Device);
                details.PartNumber = device.PartNumber;
                details.PartNumberDescription = device.Description;
                details.CurrentSwPlatformEnumValue = platform;
                details.CurrentSwPlatformDecsription = mStore.Rows("platforms.txt").Where(r => r[0] == device.PartNumber && r[1] == platform.ToString()).Select(r => r[2]).FirstOrDefault();
                details.CurrentApplicationVersion = Version(releases, "application");
                details.CurrentTuneVersion = Version(releases, "tune");
                details.HasApplicationUpdate = Pending(releases, "application", Device.ApplicationVersion) != null;
                details.HasTuneFileUpdate = Pending(releases, "tune", Device.TuneIdVersion) != null;
                details.AvailabePlatforms = mStore.Rows("platforms.txt").Where(r => r[0] == device.PartNumber).Select(r =>
                {
                    List<Release> p = InterceptorReleases(int.Parse(r[1]), Device);
                    return new InterceptorPlatformDetails
                    {
                        PlatformId = int.Parse(r[1]), SwPlatformId = int.Parse(r[1]), SwPlatformEnumValue = int.Parse(r[1]), PlatformDescription = r[2],
                        ApplicationVersion = Version(p, "application"), TuneIdVersion = Version(p, "tune"), CurrentVersion = Version(p, "application"), SuccessFlag = true,
                    };
                }).ToArray();
                details.InterceptorUpdateStatusMessage = (details.HasApplicationUpdate || details.HasTuneFileUpdate) ? UpdateStatusMsgs.UpdateIsAvailable : UpdateStatusMsgs.CantUpdateDeviceIsCurrent;
            }
            reply.SuccessFlag = details.SuccessFlag = true;
            return reply;
        }

        /// <summary>The application and tune files for the platform the Interceptor is going to (or has).</summary>
        public InterceptorUpdateDetails GetInterceptorUpdateetails(InterceptorUpdateDetails UpdateDetails)
        {
            if (UpdateDetails == null || UpdateDetails.Device == null)
                return UpdateDetails;
            DeviceRecord device;
            if (Check(UpdateDetails.Device.SerialNumber, "INTERCEPTOR", out device) != UpdateStatusMsgs.NotSet)
            {
                UpdateDetails.SuccessFlag = false;
                return UpdateDetails;
            }
            InterceptorDeviceDetails d = UpdateDetails.Device;
            int platform = (d.UpdatingToPlatform != null && d.UpdatingToPlatform.PlatformId > 0) ? d.UpdatingToPlatform.PlatformId : (d.InstalledPlatformId > 0 ? d.InstalledPlatformId : device.Platform);
            bool switching = platform != d.InstalledPlatformId;
            List<Release> releases = InterceptorReleases(platform, d);
            Release application = switching ? Store.Latest(releases, "application") : Pending(releases, "application", d.ApplicationVersion);
            Release tune = switching ? Store.Latest(releases, "tune") : Pending(releases, "tune", d.TuneIdVersion);
            UpdateDetails.UpdateServiceFileInfo = new[] { application, tune }.Where(r => r != null).Select(InterceptorFile).ToArray();
            // What the files are for the platform the module is going to
            if (UpdateDetails.UpdateService != null)
            {
                UpdateDetails.UpdateService.HasApplicationUpdate = application != null;
                UpdateDetails.UpdateService.HasTuneFileUpdate = tune != null;
                UpdateDetails.UpdateService.InterceptorUpdateStatusMessage = (UpdateDetails.UpdateServiceFileInfo.Length > 0) ? UpdateStatusMsgs.UpdateIsAvailable : UpdateStatusMsgs.CantUpdateDeviceIsCurrent;
            }
            UpdateDetails.SuccessFlag = true;
            return UpdateDetails;
        }

        /// <summary>
        /// The Interceptor releases of a platform for the connected module: the MAP module
        /// (ConnectedDeviceStatus 4) takes the MAP files (file types 2 and 4), the APP module the
        /// APP files (1 and 3).
        /// </summary>
        private List<Release> InterceptorReleases(int Platform, InterceptorDeviceDetails Device)
        {
            bool map = Device.ConnectedDeviceStatus == 4;
            return mStore.Releases("INTERCEPTOR", Platform).Where(r => (r.FileType == 2 || r.FileType == 4) == map).ToList();
        }

        public void InsertInterceptorUpdateResults(bool Success, uint ErrorCode) { Result("INTERCEPTOR", Success, ErrorCode); }

        #endregion

        #region Inline speedometer (ISC) and analog speedometer (HASC)

        /// <summary>Fills the reply fields ISC and HASC share; the application release when it is pending.</summary>
        private Release InlineDetails(HascUpdateInfoToDevice Reply, long Serial, string Family, uint ApplicationVersion, out List<Release> Releases)
        {
            Reply.WebSvcVersion = WebSvcVersion;
            Reply.DaoLibVersion = DaoLibVersion;
            Reply.SerialNumber = Serial;
            Reply.ForcedUpdateValue = long.Parse(mStore.Setting("ForcedUpdateValue", "0"));
            Releases = new List<Release>();
            DeviceRecord device;
            Reply.InLineUpdateStatusMessage = Check(Serial.ToString(), Family, out device);
            Reply.HaveValidSerialNumber = device != null;
            Reply.Success = true;
            if (device == null || Reply.InLineUpdateStatusMessage != UpdateStatusMsgs.NotSet)
                return null;
            Reply.PartNumber = device.PartNumber;
            Reply.PartNumberDescription = device.Description;
            Reply.CurrentSwPlatformEnumValue = device.Platform;
            Releases = mStore.Releases(Family, device.Platform);
            Release application = Pending(Releases, "application", ApplicationVersion.ToString());
            Release latest = Store.Latest(Releases, "application");
            Reply.CurrentSwPlatformVersionFull = (latest == null) ? null : latest.Version;
            Reply.HasApplicationUpdate = application != null;
            if (application != null)
            {
                Reply.ApplicationBinary = mStore.FileBytes(application.FileName);
                Reply.ApplicationVersionString = application.Version;
                uint version;
                Reply.ApplicationVersionUint = uint.TryParse(application.Version, out version) ? version : 0;
            }
            Reply.InLineUpdateStatusMessage = (application != null) ? UpdateStatusMsgs.UpdateIsAvailable : UpdateStatusMsgs.CantUpdateDeviceIsCurrent;
            return application;
        }

        public IscUpdateInfoToDevice GetIscUpdateInformation(IscUpdateInfoFromDevice FromDevice)
        {
            IscUpdateInfoToDevice reply = new IscUpdateInfoToDevice();
            if (FromDevice == null)
                return reply;
            List<Release> releases;
            InlineDetails(reply, FromDevice.SerialNumber, "ISC", FromDevice.ApplicationVersionUint, out releases);
            Release core = FromDevice.HasCore ? Pending(releases, "core", FromDevice.CoreVersionUint.ToString()) : null;
            if (core != null)
            {
                reply.HasCoreUpdate = true;
                reply.CoreBinary = mStore.FileBytes(core.FileName);
                reply.CoreVersionString = core.Version;
                reply.InLineUpdateStatusMessage = UpdateStatusMsgs.UpdateIsAvailable;
            }
            return reply;
        }

        public HascUpdateInfoToDevice GetHascUpdateInformation(HascUpdateInfoFromDevice FromDevice)
        {
            HascUpdateInfoToDevice reply = new HascUpdateInfoToDevice();
            List<Release> releases;
            if (FromDevice != null)
                InlineDetails(reply, FromDevice.SerialNumber, "HASC", FromDevice.ApplicationVersionUint, out releases);
            return reply;
        }

        public void InsertInlineUpdateResults(bool Success, uint ErrorCode) { Result("ISC", Success, ErrorCode); }

        public void InsertHascUpdateResults(bool Success, uint ErrorCode) { Result("HASC", Success, ErrorCode); }

        public XmlReply GetIscTables(bool ModelOnlyFilter) { return new XmlReply(Tables("isc", ModelOnlyFilter)); }

        public XmlReply GetHascTables(bool ModelOnlyFilter) { return new XmlReply(Tables("hasc", ModelOnlyFilter)); }

        /// <summary>
        /// The year/make/model tables and the parameter images of a calibrator; with the filter,
        /// only the models that have a parameter image for a year.
        /// </summary>
        private DataSet Tables(string Folder, bool ModelOnlyFilter)
        {
            DataSet set = new DataSet("Tables");
            foreach (string name in new[] { "Years", "MAKES", "MODELS", "YearsToModelsToEparamFiles", "EparamFiles" })
                set.Tables.Add(mStore.Table(Folder + "/" + name));
            if (ModelOnlyFilter)
            {
                DataTable links = set.Tables["YearsToModelsToEparamFiles"];
                foreach (DataRow model in set.Tables["MODELS"].Select())
                {
                    if ((int)model["Isc_ModelId"] != 0 && links.Select("Isc_YearId = " + model["Isc_YearId"] + " AND Isc_ModelId = " + model["Isc_ModelId"]).Length == 0)
                        model.Delete();
                }
                set.AcceptChanges();
            }
            return set;
        }

        public void UploadHascFlashFiles(byte[] MainFlash, byte[] DataFlash, byte[] Eeprom, byte[] MfgData)
        {
            string folder = "hasc-flash/" + (Session.Serial ?? "unknown") + "-" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + "/";
            mStore.Keep(folder + "main.bin", MainFlash);
            mStore.Keep(folder + "data.bin", DataFlash);
            mStore.Keep(folder + "eeprom.bin", Eeprom);
            mStore.Keep(folder + "mfg.bin", MfgData);
        }

        public void InsertInlineCofigProgrammedResultsBySerialNumber(long SerialNumber, ISC_SerialNumbersToProgrammedInfo ProgrammedInfo)
        {
            mStore.Keep("programmed/" + SerialNumber + "-" + DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") + ".xml", Encoding.UTF8.GetBytes(Xml(ProgrammedInfo ?? new ISC_SerialNumbersToProgrammedInfo())));
        }

        #endregion
    }

    /// <summary>
    /// A DataSet or DataTable reply: its schema and diffgram inside the result element, as the
    /// program's proxy reads them (SoapCore would name the element after the type).
    /// </summary>
    public class XmlReply : IXmlSerializable
    {
        private readonly IXmlSerializable mValue;

        public XmlReply() { }

        public XmlReply(IXmlSerializable Value) { mValue = Value; }

        public System.Xml.Schema.XmlSchema GetSchema() { return null; }

        public void ReadXml(System.Xml.XmlReader Reader) { throw new NotSupportedException(); }

        public void WriteXml(System.Xml.XmlWriter Writer) { mValue.WriteXml(Writer); }
    }
}
