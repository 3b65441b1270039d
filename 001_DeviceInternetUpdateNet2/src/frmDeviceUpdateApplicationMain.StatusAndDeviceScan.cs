/*
 * Drives device status, progress display and device detection for the update form. The tune-file
 * write and the connection test talk to the Interceptor device through mInterceptorFtdiComm, while
 * the scans go through mPP4FtdiComm using the serial number in mSelectedDeviceInfo. Scan outcomes
 * are recorded in mUpdateLoopStatus, and failures are stored in mErrorMsg and mErrorCode and
 * passed to WriteError. The public UI helpers can be called from any thread: they marshal onto the
 * UI thread with Invoke and then pump messages with DoEvents so the form keeps repainting during
 * long work.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using FtdiCommunitcationsLib;
using FtdiCommunitcationsLib.Enums;
using DeviceInternetUpdate_Net2.Properties;
using System.IO;
using FtdiCommunitcationsLib.DataClasses;

namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {

        /// <summary>
        /// The progress bar's range runs from 0 to the file length in bytes, not 0 to 100, and a
        /// packet-written handler is attached before the write starts. Returns the device write's
        /// result, or false after logging error 0x401.
        /// </summary>
        bool WriteInterceptorAppTuneFile(byte[] FileIn)
        {
            try
            {
                bool rsltoperation = false;
                tsPbar.Value = 0;
                tsPbar.Minimum = 0;
                tsPbar.Maximum = FileIn.Length;
                tsPbar.Visible = true;
                tsStatusLabel.Text = "Writing Tune File...";
                mInterceptorFtdiComm.FilePacketWritten += new FilePacketWrittenEvenHandler(mInterceptorFtdiComm_FilePacketWritten);
                // FileIn is passed by reference, and the device call's boolean result becomes this
                // method's result.
                rsltoperation = mInterceptorFtdiComm.WriteTuneFileToAppDevice(ref FileIn);

                return rsltoperation;
            }
            catch (Exception error)
            {
                mErrorMsg = error.Message;
                mErrorCode = 0x401;
                WriteError(this.mErrorCode, error);

                return false;
            }


        }




        /// <summary>
        /// Each call builds a fresh comm object, hooks its application-events handler, tries to
        /// connect and then disconnects on both result paths. It returns true only when the result
        /// is Connected. An exception is logged with code 0x400 and gives false.
        /// </summary>
        bool TestForConnectedInterceptorDevice()
        {
            try
            {

                mInterceptorFtdiComm = new FtdiCommunitcationsLib.InterceptorFtdiComm();
                mInterceptorFtdiComm.DoApplicationEvents += new DoApplicationEventsHandler(mInterceptorFtdiComm_DoApplicationEvents);
                ConnectToDeviceReturnCodes rslt = mInterceptorFtdiComm.ConnectToDevice(true, true, true);
                if (rslt == ConnectToDeviceReturnCodes.Connected)
                {
                    mInterceptorFtdiComm.DisconnectFromDevice();
                    return true;
                }
                else
                {
                    mInterceptorFtdiComm.DisconnectFromDevice();
                    return false;
                }

            }
            catch (Exception error)
            {
                mErrorMsg = error.Message;
                mErrorCode = 0x400;
                WriteError(this.mErrorCode, error);
                return false;

            }

        }

        public void AddStatusMsg(string Msg)
        {
            // Text is appended with no separator, so callers must include their own line breaks.
            txtMainStatus.Text += Msg;
            label1.Select();
        }


        /// <summary>
        /// The value is assigned unchanged, so it must lie within the bar's current Minimum and
        /// Maximum, or the assignment throws ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateProgressBar(int percent)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has rerun this method,
                // which then takes the else branch.
                this.Invoke((MethodInvoker)delegate
                {
                    UpdateProgressBar(percent);
                });
            }
            else
            {
                
                
                tsPbar.Value = percent;
                // DoEvents lets pending paint and input messages run while the UI thread is busy
                // with synchronous work.
                System.Windows.Forms.Application.DoEvents();
            }              
            
        }



        public void UpdateUiForLongProcess()
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    UpdateUiForLongProcess();
                });
            }
            else
            {
                System.Windows.Forms.Application.DoEvents();
            }
        }


        public void SetStatusText(string statustext)
        {
            if (this.InvokeRequired)
            {
                this.Invoke((MethodInvoker)delegate
                {
                    SetStatusText(statustext);
                });
            }
            else
            {
                tsStatusLabel.Text = statustext;
                System.Windows.Forms.Application.DoEvents();
            }
        }



        /// <summary>
        /// Resets the error state and then scans for the selected device. A cancel request checked
        /// after the scan overrides a found result.
        /// </summary>
        public bool ScanForDevice(bool StartBootloader)
        {
            try
            {
                this.mErrorCode = 0;
                this.mErrorMsg = "";
                System.Windows.Forms.Application.DoEvents();
                bool fnddevice = mPP4FtdiComm.ScanForDevice(StartBootloader,this.mSelectedDeviceInfo.FtdiSerialNumber);
                if (CancelUpdate)
                {
                    mUpdateLoopStatus = UpdateLoopStates.UpdateCanceledByUser;
                    return false;
                }
                if (fnddevice)
                {
                    mUpdateLoopStatus = UpdateLoopStates.DeviceFound;
                    return true;
                }
                else
                {
                    // This branch still returns true, so callers must read mUpdateLoopStatus to
                    // tell found from not found. Only cancellation or an exception returns false.
                    mUpdateLoopStatus = UpdateLoopStates.DeviceNotFound;
                    WriteError(mErrorCode, null);
                    return true;
                }

            }
            catch (Exception error)
            {
                string s1 = error.StackTrace;
                mUpdateLoopStatus = UpdateLoopStates.DeviceNotFound;
                // Any exception raised during the scan is reported to the user as a missing file.
                MessageBox.Show(this, "A required file appears to be missing.\nReinstalling the application may fix this problem.", "File Missing", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            
        }


        /// <summary>
        /// Performs the same scan as ScanForDevice but ignores CancelUpdate and returns the raw
        /// result. It changes mUpdateLoopStatus only when an exception occurs.
        /// </summary>
        public bool ReScanForDevice(bool SendBootloader)
        {
            try
            {
                this.mErrorCode = 0;
                this.mErrorMsg = "";
                System.Windows.Forms.Application.DoEvents();
                bool fnddevice = mPP4FtdiComm.ScanForDevice(SendBootloader,this.mSelectedDeviceInfo.FtdiSerialNumber);
                return fnddevice;
            }
            catch (Exception error)
            {
                string s1 = error.StackTrace;
                mUpdateLoopStatus = UpdateLoopStates.DeviceNotFound;
                MessageBox.Show(this, "A required file appears to be missing.\nReinstalling the application may fix this problem.", "File Missing", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }



        /// <summary>
        /// Returns true only when the user chooses Yes; closing the dialog counts as No, which
        /// clears CancelUpdate so the update goes on without asking again.
        /// </summary>
        public bool ReallyCancelUpdate()
        {
            DialogResult x = MessageBox.Show(this, "Are you sure you want to cancel the update process?", "Cancel Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (x == DialogResult.Yes)
            {
                return true;
            }
            else
            {
                CancelUpdate = false;
                return false;
            }

        }

    }
}
