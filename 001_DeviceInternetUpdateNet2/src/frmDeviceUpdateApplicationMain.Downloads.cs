/*
 * Downloads update files from the server, sends device details to it, and sets the port speed of
 * the connected device. The four download overloads follow one pattern. Each starts an async
 * WebClient download and pumps the UI message loop until the form field DownLoadComplete turns
 * true or UserCanceled is set. It then moves the bytes in the form field tmpBuffer into the
 * caller's detail object and clears the field. Because both fields belong to the form, only one
 * download can run at a time. SendDeviceInfoToUpdateServer reports the server's verdict through
 * mUpdateLoopStatus and mErrorCode, and its return value covers only exceptions and proxy setup.
 */
using System;
using System.Net;
using System.Windows.Forms;
using FTD2XX_NET;
using React.TimeTools;
using System.Diagnostics;
using React.Common;
using React.IO;
using React.Threading;
using React.USB;
using System.IO;
using System.Xml.Serialization;
using System.Web.Services.Description;
using System.CodeDom.Compiler;
using DeviceInternetUpdate_Net2.TunerUpdate1;
using React.Environment;
using Microsoft.Win32;
using ICSharpCode.SharpZipLib.GZip;
using React.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;
using React.PlatformType;
using React.Generic;
using System.Threading;
using React.FtdiCommunitcationsLib;
using React.UsbSerialLib;
using ErrorNumbers = DeviceInternetUpdate_Net2.TunerUpdate1.ErrorNumbers;
using React.IxnoRix;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        /// <summary>
        /// Downloads the file details and contents of specific location on the internet
        /// </summary>
        /// <returns>Returns a boolean value indicating if the file download was completed successfully or not</returns>
        private bool DownloadFileFromUpdateServer(ref TunerUpdate1.ApplicationFileDetail fileDetail, string FileName)
        {
            // This overload fetches a file that sits beside FullUrlAndFileName on the server,
            // named by FileName. Any exception, including a malformed URL, is rethrown to the
            // caller.
            try
            {
                WebClient client = new WebClient();
                // Reload makes the request skip any cached copy, so a file that was replaced on
                // the server is fetched fresh.
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                // Keeps everything up to the last '/' and appends FileName, so a/b/setup.exe with
                // FileName data.cab becomes a/b/data.cab. A URL with no '/' gives LastIndexOf -1,
                // so Substring throws and the catch rethrows it.
                string urlSubFile = fileDetail.FullUrlAndFileName.Substring(0, fileDetail.FullUrlAndFileName.LastIndexOf('/')) + "/" + FileName;
                Uri uri = new Uri(urlSubFile);
                // The shared progress bar is reset to 0 of 100 before each file, because the same
                // bar serves every download.
                tsPbar.Visible = true;
                tsPbar.Maximum = 100;
                tsPbar.Value = 0;
                // The handlers are attached before the download starts, so no progress or
                // completion event can be missed.
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                // Reset before starting. The loop below ends only when the flag becomes true
                // again, and tmpBuffer is then taken as the downloaded bytes.
                DownLoadComplete = false;
                client.DownloadDataAsync(uri);
                // WebClient raises its events on the thread that started the download, here the UI
                // thread. The DoEvents call inside the loop is what lets those events run; without
                // it the flag would never change and the loop would never end.
                while (!DownLoadComplete)
                {
                    Application.DoEvents();
                    // Checked on every pass of the pump, so a cancel takes effect within one
                    // message cycle.
                    if (UserCanceled)
                    {
                        // A cancel returns true but never assigns fileDetail.File, so the old
                        // contents remain. Callers must check UserCanceled before they use the
                        // file.
                        client.CancelAsync();
                        // Removing a newly created delegate works because delegates compare equal
                        // when their target and method match. Detaching keeps a late completion
                        // event from this cancelled client from writing DownLoadComplete or
                        // tmpBuffer during a later download.
                        client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                        client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                        // Cleared so that bytes from the cancelled download are not picked up by
                        // the next one.
                        tmpBuffer = null;
                        tsPbar.Visible = false;
                        return true;
                    }
                }
                client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                tsPbar.Visible = false;
                // A null buffer after completion means no data arrived. File is then set to an
                // empty array and false is returned, so callers never see a null File.
                if (tmpBuffer != null)
                {
                    // The array reference is handed to the detail object and the field is cleared,
                    // so the detail object is the only holder of the bytes.
                    fileDetail.File = tmpBuffer;
                    tmpBuffer = null;
                    return true;
                }
                else
                {
                    fileDetail.File = new byte[0];
                    tmpBuffer = null;
                    return false;
                }
            }
            catch
            {
                // Rethrowing leaves error handling to the caller; GetNewApplicationMsi catches the
                // exception and reports error 265.
                throw;
            }
        }

        /// <summary>
        /// Downloads the file details and contents of specific location on the internet
        /// </summary>
        /// <returns>Returns a boolean value indicating if the file download was completed successfully or not</returns>
        private bool DownloadFileFromUpdateServer(ref ApplicationFileDetail fileDetail)
        {
            // Downloads FullUrlAndFileName itself. Unlike the FileName overload, it never shows or
            // hides tsPbar, leaving visibility to the caller. Like that overload, it rethrows
            // exceptions.
            try
            {
                WebClient client = new WebClient();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                string urlWithVersion = fileDetail.FullUrlAndFileName;
                Uri uri = new Uri(urlWithVersion);
                tsPbar.Maximum = 100;
                tsPbar.Value = 0;
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                DownLoadComplete = false;
                client.DownloadDataAsync(uri);
                while (!DownLoadComplete)
                {
                    Application.DoEvents();
                    if (UserCanceled)
                    {
                        // As in the other overloads, a cancel returns true and leaves
                        // fileDetail.File unchanged.
                        client.CancelAsync();
                        client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                        client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                        tmpBuffer = null;
                        return true;
                    }
                }
                client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                if (tmpBuffer != null)
                {
                    fileDetail.File = tmpBuffer;
                    tmpBuffer = null;
                    return true;
                }
                else
                {
                    fileDetail.File = new byte[0];
                    tmpBuffer = null;
                    return false;
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This is the same download loop for a FileDetail, but exceptions are caught and turned
        /// into false. To the caller, a bad URL or a network failure looks the same as an empty
        /// download.
        /// </summary>
        private bool DownloadFileFromUpdateServer(ref TunerUpdate1.FileDetail fileDetail)
        {
            try
            {
                WebClient client = new WebClient();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                string urlWithVersion = fileDetail.FullUrlAndFileName;
                Uri uri = new Uri(urlWithVersion);
                tsPbar.Maximum = 100;
                tsPbar.Value = 0;
                tsPbar.Visible = true;
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                DownLoadComplete = false;
                client.DownloadDataAsync(uri);
                while (!DownLoadComplete)
                {
                    Application.DoEvents();
                    if (UserCanceled)
                    {
                        client.CancelAsync();
                        client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                        client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                        tmpBuffer = null;
                        return true;
                    }
                }
                client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                if (tmpBuffer != null)
                {
                    fileDetail.File = tmpBuffer;
                    tmpBuffer = null;
                    return true;
                }
                else
                {
                    fileDetail.File = new byte[0];
                    tmpBuffer = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The message is kept only in a local, so the failure reaches the caller only as a
                // false return.
                string err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The CcFileDetail variant follows the FileDetail one: failures return false, and the
        /// progress bar's visibility is left as it was.
        /// </summary>
        private bool DownloadFileFromUpdateServer(ref TunerUpdate1.CcFileDetail fileDetail)
        {
            try
            {
                WebClient client = new WebClient();
                client.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
                string urlWithVersion = fileDetail.FullUrlAndFileName;
                Uri uri = new Uri(urlWithVersion);
                tsPbar.Maximum = 100;
                tsPbar.Value = 0;
                client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted += new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                DownLoadComplete = false;
                client.DownloadDataAsync(uri);
                while (!DownLoadComplete)
                {
                    Application.DoEvents();
                    if (UserCanceled)
                    {
                        client.CancelAsync();
                        client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                        client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                        tmpBuffer = null;
                        return true;
                    }
                }
                client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                client.DownloadDataCompleted -= new DownloadDataCompletedEventHandler(client_DownloadDataCompleted);
                if (tmpBuffer != null)
                {
                    fileDetail.File = tmpBuffer;
                    tmpBuffer = null;
                    return true;
                }
                else
                {
                    fileDetail.File = new byte[0];
                    tmpBuffer = null;
                    return false;
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Public wrapper so that code holding a reference to this form can pump the Windows Forms
        /// message queue.
        /// </summary>
        public void DoEvents()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Method to send device information, such as serial number, model, firmware version, and optionally the unit's configuration
        /// </summary>
        /// <returns>Returns a boolean value indicating if the method executed successfully or if there was an error before the method finished</returns>
        private bool SendDeviceInfoToUpdateServer()
        {
            try
            {
                // Cleared up front so that error state from an earlier pass is not reported again.
                mErrorCode = 0;
                mErrorMsg = "";

                tsStatusLabel.Text = "Communicating with update server:";
                // Progress jumps to 30 before the service call and to 100 after it; there is no
                // finer progress for the call itself.
                tsPbar.Value = 30;
                tsPbar.Maximum = 100;

                // If EnableProxy fails, the method returns false before any server call and leaves
                // mUpdateLoopStatus as it was.
                if (!EnableProxy())
                    return false;
                S_Header sHeader = new S_Header();
                // The credentials travel in a SOAP header attached to the shared proxy mUs. They
                // apply to this call and every later one until another method sets its own header.
                sHeader.Username = "SERVICE_USERNAME";
                sHeader.Password = "SERVICE_PASSWORD";
                mUs.S_HeaderValue = sHeader;
                mDeviceDetailsIn = new DeviceDetails();
                // If the service call throws, this failed placeholder stays in mDeviceDetailsIn,
                // so no earlier success flag survives.
                mDeviceDetailsIn.SuccessFlag = false;

                 Application.DoEvents();
                // Sends mDeviceDetailsOut, which must be filled before this method runs, and
                // replaces mDeviceDetailsIn with the server's reply.
                mDeviceDetailsIn = mUs.GetDeviceUpdateDetails(mDeviceDetailsOut);
                // A reply with SuccessFlag false still counts as a completed exchange. Error 771
                // is recorded and shown, but the method returns true, so callers must read
                // mUpdateLoopStatus to tell success from rejection.
                if (mDeviceDetailsIn.SuccessFlag)
                {
                    mUpdateLoopStatus = UpdateLoopStates.SendDeviceInfoToUpdateServerSuccess;
                }
                else
                {
                    mErrorCode = 771u;
                    // WriteError shows a dialog and logs an entry for mErrorCode, which is set on
                    // the line above.
                    WriteError(mErrorCode,null);
                    mUpdateLoopStatus = UpdateLoopStates.SendDeviceInfoToUpdateServerError; 
                }
                tsPbar.Value = 100;
                Application.DoEvents();
                return  true;
            }
            catch (Exception ex)
            {
                // An exception sets error 772 and returns false. mErrorMsg keeps both the message
                // and the stack trace.
                mErrorMsg = ex.Message + " - " + ex.StackTrace;
                mUpdateLoopStatus = UpdateLoopStates.SendDeviceInfoToUpdateServerError;
                mErrorCode = 772u;
                WriteError(mErrorCode, ex);
                return false;
            }
        }

        /// <summary>
        /// Chooses a baud rate from the device's CommSpeedMask and applies it to the device first,
        /// then to the local FTDI link. If the device call fails, the local speed is not touched
        /// and false is returned.
        /// </summary>
        private bool SetBaudRate()
        {
            uint newBaudRate = 0; 
            BaudRates br = new BaudRates();

            // mDeviceIdentificationInfoData must already hold the device's identification data. A
            // mask that maps to no rate gives 0.
            newBaudRate = br.GetBaudRateByBitMask(mDeviceIdentificationInfoData.CommSpeedMask);

            // A zero rate skips both speed changes, and the method falls through to the true
            // return below.
            if (newBaudRate != 0)
            {
                if (!mPP4FtdiComm.SetDeviceBaudRate(newBaudRate))
                    return false;
                else if (!mPP4FtdiComm.SetFtdiSpeed(newBaudRate))
                    return false;
                else
                    return true;
            }
            return true; //If does not apply return true for continuation

        }

    }
}
