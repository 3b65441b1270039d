/*
 * Calls each web method of the generated TunerUpdate1Service client against the running update
 * service and checks the replies against the service's sample data and the records it writes.
 * Every test takes a fresh client from the shared fixture, so each test has its own cookie
 * session. The tests that rely on a session make all their calls through one client. The expected
 * versions, statuses, file types and serials are the ones held in the sample data, and downloaded
 * files are compared byte for byte with the inline copies and with the data folder.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using Xunit;

namespace DeviceInternetUpdate.Tests
{
    /// <summary>
    /// The program's update web-service client (TunerUpdate1Service) against the service stand-in,
    /// call by call as the main form and the calibrator screens make them.
    /// </summary>
    [Collection("UpdateService")]
    public class UpdateServiceTests
    {
        private readonly UpdateServiceFixture mService;

        public UpdateServiceTests(UpdateServiceFixture Service)
        {
            mService = Service;
        }

        // Tools/Test Internet Connection and the start-up check: ping, then both versions.
        [Fact]
        public void PingAndVersionsReachTheService()
        {
            TunerUpdate1Service us = mService.Proxy();
            Assert.True(us.PingWebServer());
            // Both version strings come from the service's sample data.
            Assert.Equal("3.4.0", us.GetWebServiceVersion());
            Assert.Equal("2.1.7", us.GetHtDaoVersion());
        }

        [Fact]
        public void UnreachableServiceThrowsToTheCaller()
        {
            TunerUpdate1Service us = mService.Proxy();
            // A loopback port where nothing is expected to listen: the connection fails, and the
            // client lets the WebException through instead of returning false.
            us.Url = "http://127.0.0.1:9/TunerUpdate1.asmx";
            Assert.Throws<WebException>(() => us.PingWebServer());
        }

        // Start-up: the application's own version against the latest and the oldest allowed.
        [Theory]
        [InlineData("0.9.0.0", ApplicaionUpdateStatus.MustUpdateApp)]
        [InlineData("2.4.0.0", ApplicaionUpdateStatus.UpdateAvailabeForApp)]
        [InlineData("2.5.0.0", ApplicaionUpdateStatus.NoUpdate)]
        public void ApplicationUpdateStatus(string Version, ApplicaionUpdateStatus Expected)
        {
            // The three versions are ordered so that the first is below the oldest allowed and the
            // last is not below the latest, which gives the three statuses; 0 is passed as the
            // personality argument.
            ApplicationFileDetail detail = mService.Proxy().GetIUAUpdateStatusWithPersonality(Version, 0);
            Assert.Equal(Expected, detail.UpdateStatus);
            // When an update is offered, the reply carries the file inline and a URL for it, and
            // both must give the same bytes.
            if (Expected != ApplicaionUpdateStatus.NoUpdate)
            {
                Assert.Equal(detail.File, new WebClient().DownloadData(detail.FullUrlAndFileName));
            }
        }

        // PP4 update: the device's versions against the data; then the files it lacks, each
        // downloadable from its URL.
        [Fact]
        public void TunerGetsTheFilesItLacks()
        {
            TunerUpdate1Service us = mService.Proxy();
            // Serial 100001 is the sample data's registered device; its versions are older than
            // the data's latest, so exactly one update is offered.
            DeviceDetails device = new DeviceDetails
            {
                DeviceSerialNumber = 100001, DeviceApplicationVersion = "12.530.341.7", KamDataFileVersion = "0.0.0.7", DataFileVersionUint = 7,
                DeviceBootLoaderVersion = "1.0", CoreVersionUint = 0x02120000, CoreVersionUintShort = 530,
            };
            DeviceDetails reply = us.GetDeviceUpdateDetails(device);
            Assert.True(reply.SuccessFlag);
            Assert.Equal(UpdateStatusMsgs.UpdateIsAvailable, reply.UpdateStatus);
            Assert.Equal(1, reply.NumberOfUpdates);
            Assert.True(reply.HasCCUpdate);

            // The reply from the previous call is sent back as it is; the service answers with the
            // one file the device lacks, whose bytes match both the data folder's copy and its
            // download URL.
            FileDetail[] files = us.GetDownloadFileDetailsByPlatform(reply);
            Assert.Equal(8, Assert.Single(files).FileType);
            Assert.Equal(File.ReadAllBytes(Path.Combine(mService.DataFolder, "files", "pp4-app-3.2.0.bin")), files[0].File);
            Assert.Equal(files[0].File, new WebClient().DownloadData(files[0].FullUrlAndFileName));
            // The CC file, which HasCCUpdate above flagged, comes from its own call and has its
            // own file type.
            Assert.Equal(9, us.GetCCDownloadFileDetails(reply).FileType);
        }

        [Theory]
        [InlineData(999999UL, "12.530.341.7", UpdateStatusMsgs.CantUpdateInvalidSerialNumber)]
        [InlineData(100002UL, "12.530.341.7", UpdateStatusMsgs.CantUpdateNotRegistered)]
        [InlineData(100003UL, "12.530.341.7", UpdateStatusMsgs.UpdatesAreDisabled)]
        [InlineData(100001UL, "12.540.342.7", UpdateStatusMsgs.CantUpdateDeviceIsCurrent)]
        public void TunerStatusFromItsRecord(ulong Serial, string Version, UpdateStatusMsgs Expected)
        {
            // Each serial hits a different sample record (unknown, not registered, updates
            // disabled, and registered but already current), so no case counts an update.
            DeviceDetails device = new DeviceDetails
            {
                DeviceSerialNumber = Serial, DeviceApplicationVersion = Version, KamDataFileVersion = "0.0.0.7", DataFileVersionUint = 7, DeviceBootLoaderVersion = "1.0", CoreVersionUint = 0x021C0000, CoreVersionUintShort = 540,
            };
            DeviceDetails reply = mService.Proxy().GetDeviceUpdateDetails(device);
            Assert.True(reply.SuccessFlag);
            Assert.Equal(Expected, reply.UpdateStatus);
            Assert.Equal(0, reply.NumberOfUpdates);
        }

        // Module updates: the TPMS repeater and PowerStay replies under their own names.
        [Fact]
        public void RepeaterAndPowerStayGetTheirApplication()
        {
            TunerUpdate1Service us = mService.Proxy();
            // These modules use string serials and numeric application versions, unlike the
            // tuner's DeviceDetails; the repeater is offered one file and the PowerStay is already
            // current.
            TpmsRepeaterUpdateDetails tpms = us.GetTpmsRepeaterUpdateDetails(new TpmsRepeaterDeviceInfoWeb { SerialNumber = "300001", AppVersion = 32 });
            Assert.Equal(UpdateStatusMsgs.UpdateIsAvailable, tpms.UpdateService.UpdateStatusMessage);
            Assert.Equal(1051, Assert.Single(tpms.UpdateServiceFileInfo).FileType);

            PowerStayV1UpdateDetails powerStay = us.GetPowerStayV1UpdateDetails(new PowerStayV1DeviceInfoWeb { SerialNumber = "310001", AppVersion = 12 });
            Assert.Equal(UpdateStatusMsgs.CantUpdateDeviceIsCurrent, powerStay.UpdateService.UpdateStatusMessage);
            Assert.False(powerStay.UpdateService.HasApplicationUpdate);
            Assert.Equal("310001", powerStay.Device.SerialNumber);
        }

        // The result of an update reaches the records with the device of the session's earlier call.
        [Fact]
        public void UpdateResultIsRecordedForTheSessionsDevice()
        {
            TunerUpdate1Service us = mService.Proxy();
            NxcadUpdateDetails details = us.GetNxcadUpdateDetails(new NxcadDeviceInfoWeb { SerialNumber = "200001", AppVersion = 250, CoreVersion = 101 });
            Assert.True(details.UpdateService.HasApplicationUpdate);
            Assert.False(details.UpdateService.HasCoreFileUpdate);
            // No device is passed here: the service takes the serial from this client's session,
            // so the same proxy object must make the earlier call. The record line is
            // tab-separated, with the result written as failure and the code in hex.
            us.InsertNxcadUpdateResults(false, 0x0312);
            Assert.Contains("NXCAD\t200001\tfailure\t0x0312", mService.Record("update-results.txt"));
        }

        // Calibration upload in parts, as frmDeviceUpdateApplicationMain.FlashAndCalibrationUploads.cs
        // sends it: it lands in the records folder whole; a part with no upload prepared in the
        // session fails (0), as the program checks.
        [Fact]
        public void CalibrationUploadLandsInTheRecords()
        {
            TunerUpdate1Service us = mService.Proxy();
            // 50000 bytes of the repeating pattern (i*7) cut to a byte, so any part that lands in
            // the wrong place changes the file.
            byte[] calibration = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
            Assert.True(us.PrepareForUpload(new CalibrationUploadDetail { CalibrationName = "12345678", DeviceSerialNumber = 100001, SegmentNumber = 2, FileSize = (uint)calibration.Length }));
            byte[] buffer = new byte[40960];
            // Parts of 40960 bytes at offsets 0 and 40960; the second carries 50000 − 40960 = 9040
            // bytes, and the buffer's stale tail past that length is not sent as data.
            for (uint location = 0; location < calibration.Length; location += 40960)
            {
                uint length = (uint)Math.Min(40960, calibration.Length - location);
                Array.Copy(calibration, location, buffer, 0, length);
                Assert.NotEqual(0, us.UploadFile(buffer, location, length));
            }
            // Completing joins the parts into the named file under uploads; a second completion
            // has no upload left and returns false.
            Assert.True(us.UpLoadComplete());
            Assert.Equal(calibration, File.ReadAllBytes(Path.Combine(mService.RecordsFolder, "uploads", "cal-100001-12345678-segment2.bin")));
            Assert.False(us.UpLoadComplete());
            // A new client has no session cookie, so there is no prepared upload for this part and
            // it returns 0.
            Assert.Equal(0, mService.Proxy().UploadFile(buffer, 0, 10));
        }

        // Calibrator screens: the YMME tables, with the filter leaving out models without a parameter image.
        [Fact]
        public void CalibratorTablesComeAsDataSet()
        {
            DataSet tables = mService.Proxy().GetIscTables(true);
            // Follows link row 3 to its EparamFiles row and checks the stored image against the
            // data file.
            DataRow link = tables.Tables["YearsToModelsToEparamFiles"].Select("Isc_YearsToModelsToEparamFileId = '3'")[0];
            DataRow image = tables.Tables["EparamFiles"].Select("Isc_EparamFileId = '" + link["Isc_EparamFileId"] + "'")[0];
            Assert.Equal(File.ReadAllBytes(Path.Combine(mService.DataFolder, "files", "eparam-3.bin")), (byte[])image["EpramFileImage"]);
            // With the filter argument true, a model with no parameter image is left out; the
            // analog tables fetched with false keep it.
            Assert.Empty(tables.Tables["MODELS"].Select("Model = 'Colorado'"));
            Assert.Single(mService.Proxy().GetHascTables(false).Tables["MODELS"].Select("Model = 'Colorado'"));
        }

        // PP4 platform switch: the YMME table the vehicle selection screen filters.
        [Fact]
        public void YmmeTableForTheVehicleSelection()
        {
            DataTable ymme = mService.Proxy().GetCamLockerTuningSupportYmme();
            Assert.Equal(3, ymme.Rows.Count);
            // The platform value is read as an int column.
            Assert.Equal(14, (int)ymme.Select("Model = 'Camaro'")[0]["SwPlatFormEnumValue"]);
        }

        // Inline speedometer: the request with its master parameters; the reply with application and core.
        [Fact]
        public void InlineSpeedometerGetsApplicationAndCore()
        {
            // The master parameter block goes with the request; the reply offers application 120
            // against the device's 110, and the next core file from the data folder.
            IscUpdateInfoFromDevice request = new IscUpdateInfoFromDevice
            {
                SerialNumber = 500001, ApplicationVersionUint = 110, HasCore = true, CoreVersionUint = 14,
                MasterParam = new MasterParmStruct { AltCnt = 1, AltTab = new[] { new MsgAlter { Id = 0x3E9, Len = 2 } }, CANSpeed = new CanSpeed { Speed = 500 }, ProgrammedInfo = new TireAndGearInfo { Signature = 44973 } },
            };
            IscUpdateInfoToDevice reply = mService.Proxy().GetIscUpdateInformation(request);
            Assert.True(reply.HaveValidSerialNumber);
            Assert.True(reply.HasApplicationUpdate);
            Assert.Equal("120", reply.ApplicationVersionString);
            Assert.True(reply.HasCoreUpdate);
            Assert.Equal(File.ReadAllBytes(Path.Combine(mService.DataFolder, "files", "isc-core-15.bin")), reply.CoreBinary);
            Assert.Equal(UpdateStatusMsgs.UpdateIsAvailable, reply.InLineUpdateStatusMessage);
        }

        // ME20 programmer: a write action for each file it lacks; an unknown programmer is an error.
        [Fact]
        public void Me20GetsWriteActions()
        {
            TunerUpdate1Service us = mService.Proxy();
            // A known programmer with an older image and executable gets one zipped write action
            // whose URL must be downloadable.
            Me20UpdateResult result = us.GetMe20UpdateInfo(new Me20ProgarmmerInfo { SerialNumber = 600001, ImageVersionFromME20 = "8.0.0", MainExeVersionFromME20 = "8.1.2" });
            Assert.Equal(Me20UpdateReturnCodes.Success, result.ReturnCode);
            Assert.True(result.HasUpdates);
            Me20UpdateAction action = Assert.Single(result.UpdateActions);
            Assert.Equal(FileActions.Write, action.FileAction);
            Assert.True(action.IsZipped);
            Assert.NotEmpty(new WebClient().DownloadData(action.HttpUrl));

            // An unknown serial gives a failed Result and the serial-number error code, not an
            // exception.
            result = us.GetMe20UpdateInfo(new Me20ProgarmmerInfo { SerialNumber = 999 });
            Assert.False(result.Result);
            Assert.Equal(Me20UpdateReturnCodes.ErrorGettingSerialNumberInfo, result.ReturnCode);
        }

        [Fact]
        public void SessionRecordIsKept()
        {
            mService.Proxy().WriteUpdateSessionRecord("Update finished", 100004, new byte[] { 1, 2, 3 });
            // Single fails if more than one record exists for serial 100004, so only this test
            // uses that serial; the binary lands next to the text file under the same name with
            // .bin.
            string record = Directory.GetFiles(Path.Combine(mService.RecordsFolder, "sessions"), "100004-*.txt").Single();
            Assert.Equal("Update finished", File.ReadAllText(record));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.ChangeExtension(record, ".bin")));
        }
    }
}
