/*
 * Handles the main form's menu, link, timer and text-box events, mostly by passing straight to
 * helper methods on the same form such as the log openers, driver installers, registration page
 * and update checks. The longest handler restarts a tuner over USB. It polls for any connected
 * device while pumping window messages so a cancel can be seen. It then skips Interceptor modules
 * and, for other tuners, opens a fresh FTDI link, sets its hardware lines, waits one second and
 * closes it. The timers only count ticks or raise flags kept in form fields, and preference
 * changes are mirrored between the saved settings and the registration-prompt menu check.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2.Properties;
using FtdiCommunitcationsLib;
using HardwareObjects;
using ReactCommonObjects;
using GetSysFiles;
using System.Drawing.Imaging;


namespace DeviceInternetUpdate_Net2
{
    public partial class frmDeviceUpdateApplicationMain : Form
    {
        private void viewUpdateStatusLogToolStripMenuItem_Click_1(object sender, EventArgs e)
        {
            OpenStatusLog();
        }

        private void viewTunerUpdateErrorLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenErrorLog();
        }

        /// <summary>
        /// Opens the same status log as the other status-log menu item; both go through
        /// OpenStatusLog.
        /// </summary>
        private void viewUpdateHistoryStatusLogToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenStatusLog();
        }

        private void promptToRegisterProgrammerToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // The menu check state is stored directly as HideRegistrationPrompt and saved at once,
            // so it persists across runs.
            Preferences.Default.HideRegistrationPrompt = promptToRegisterProgrammerToolStripMenuItem.Checked;
            Preferences.Default.Save();
        }

        private void tmrWaitTimer_Tick(object sender, EventArgs e)
        {
            // Each tick only adds one to mWaitTimerTicks; elapsed time is that count times the
            // timer's interval.
            mWaitTimerTicks++;
        }

        private void applicationPreferencesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var preferences = new frmPreferences {};
            preferences.ShowDialog(this);
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // once the dialog returns.
            preferences.Dispose();
        }

        private void Default_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whenever a preference changes, the network settings are re-applied and the
            // registration flag and menu check are re-read, so all three follow the stored value.
            UpdateNetworkSettings();
            mIgnoreRegistration = Preferences.Default.HideRegistrationPrompt;
            promptToRegisterProgrammerToolStripMenuItem.Checked = Preferences.Default.HideRegistrationPrompt;
        }

        private void restartProgrammerViaUSBToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Disabled first because the polling loop below pumps messages, which would otherwise
            // let this item be clicked again while a restart is still running.
            restartProgrammerViaUSBToolStripMenuItem.Enabled = false;

            bool deviceFound = false;
            this.txtMainStatus.Text = "Looking for a connected tuner device....\r\n";
            // find old device
            mInterceptorFtdiComm = new InterceptorFtdiComm();
            // FIND ANY DEVICES

            mCancelButtonPressed = false;
            lblAlert.Text = "Looking For A Connected Tuner Device";
            lblAlert.Visible = true;
            tmrFlash.Start();

            DisableControls();

            // Ends only when a device answers or the user cancels; there is no timeout.
            while ((deviceFound == false) && (mCancelButtonPressed == false))
            {
                // Any count above zero counts as a device found.
                if (mInterceptorFtdiComm.TestForDevicePresent() > 0)
                {
                    deviceFound = true;
                }

                // Pumping messages keeps the window responsive and lets a cancel click set
                // mCancelButtonPressed; without it the loop could never see that flag change.
                Application.DoEvents();
            }

            // On cancel the alert is cleared and controls and this menu item are re-enabled, and
            // the status text keeps a note of the cancel.
            if (mCancelButtonPressed)
            {
                //cancel pressed notification
                this.lblAlert.Visible = false;
                this.tmrFlash.Stop();
                this.txtMainStatus.Text += "User canceled update process while looking for a tuner device....\r\n";
                EnableControls();
                restartProgrammerViaUSBToolStripMenuItem.Enabled = true;
            }
            else //update was not canceled
            {
                // turn off the alert
                this.lblAlert.Visible = false;
                this.tmrFlash.Stop();

                if (deviceFound)
                {
                    this.txtMainStatus.Text += "Tuner device found....\r\n";

                    // Interceptor modules offer no USB reset, so only a notice is shown and the
                    // shared cleanup below still runs.
                    if (TestForConnectedInterceptorDevice()) // if Interceptor device - no reset avail
                    {

                        MessageBox.Show(this, "This feature is not supported on Interceptor modules.",
                            "Reset Via USB Not Supported on Interceptor",
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }
                    else // Transtar 4
                    {

                        // find new device (a fresh PP4 link, as each update session makes one):
                        // whichever tuner answers now, not the last session's
                        mPP4FtdiComm = new FTD2DeviceComm(this);
                        // If the scan finds no tuner a warning is shown and nothing is reset.
                        if (!mPP4FtdiComm.ScanForDevice(false, ""))
                        {
                            MessageBox.Show(this,
                            "A Tuner was not detected on an USB port.\n" +
                            "Make sure the Tuner is connected to the computer through a working USB port and try again.",
                            "Tuner Not Found",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        }
                        else
                        {
                            DoEvents();

                            this.tsPbar.Visible = true;
                            // The progress bar steps 2, 3, 4 as the reset moves from setting lines
                            // to resetting to closing.
                            this.tsPbar.Value = 2;
                            this.tsStatusLabel.Text = "Setting Hardware Lines...";
                            DoEvents();

                            // use OLD device to Reset it via hardware line flip
                            this.mPP4FtdiComm.SetHardwareLines();

                            this.tsStatusLabel.Text = "Resetting Tuner...";
                            this.tsPbar.Value = 3;
                            DoEvents();
                            // Keeps the link open for one second after the line change before the
                            // device is closed.
                            Thread.Sleep(1000);
                            this.tsPbar.Value = 4;
                            DoEvents();

                            // close old device
                            this.mPP4FtdiComm.CloseDevice(0);
                            DoEvents();
                            this.tsStatusLabel.Text = "";
                            this.tsStatusLabel2.Text = "";
                            this.tsPbar.Visible = false;
                            this.tsPbar.Value = 0;
                        }
                    }
                }
                else
                {
                    this.lblAlert.Visible = false;
                    this.tmrFlash.Stop();
                }

                // The status text is cleared once the restart attempt ends, whichever branch ran,
                // before controls are restored.
                this.txtMainStatus.Text = "";
                EnableControls();
                restartProgrammerViaUSBToolStripMenuItem.Enabled = true;
                DoEvents();
            }
        }

        private void viewFilesDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The files folder sits beside the executable, e.g. C:\App\tool.exe gives
                // C:\App\files.
                string strPath = Path.GetDirectoryName(Application.ExecutablePath) + "\\files";
                if (Directory.Exists(strPath))
                {
                    // Explorer's /n and /root switches open a new window rooted at the folder.
                    var p1 = new Process {StartInfo = {Arguments = "/n,/root, " + strPath, FileName = "Explorer.exe"}};
                    p1.Start();
                }
                else
                {
                    try
                    {
                        // A missing folder is created first so the same Explorer call can open it.
                        Directory.CreateDirectory(strPath);
                        // Pauses 100 ms after creating the folder before Explorer is started on
                        // it.
                        Thread.Sleep(100);
                        var p1 = new Process { StartInfo = { Arguments = "/n,/root, " + strPath, FileName = "Explorer.exe" } };
                        p1.Start();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "The files directory could not be located or created.\r\n" +
                            "Error message: " + ex.StackTrace,
                            "Could Not Find or Create File Directory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                // The outer catch covers failures in the path lookup or in opening an existing
                // folder.
                MessageBox.Show(this, "An exception occurred while attempting to open the file directory" +
                    "\nError Message: " + ex.Message,
                    "File Directory Exception", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void tmrWebServiceKeepAlive_Tick(object sender, EventArgs e)
        {
            WebServiceKeepAlivePing();
        }

        private void onlineDocumentationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The link goes to the desktop's default handler (the browser).
            OpenWithShell(mInlineDocumentationLink);
        }

        private void tmr100milisec_Tick(object sender, EventArgs e)
        {

        }

        private void tmrMe20ReconnectTimeOut_Tick(object sender, EventArgs e)
        {
            // Only raises the flag; the timer keeps its own state and is not stopped here.
            mMe20ReconnectTimeOutExpired = true;
        }

        private void updateInlineSpeedometerFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The auto-update flag is set before the application update check runs.
            mAutoUpdate = true;
            //New version of this tool available

            if (CheckForApplicationUpdate())
            {
                // A mandatory application update stops here, so the firmware tool is not opened.
                if (mMustUpdateAppication)
                {
                    return;
                }
            }
            frmILSCMFirmwareUpdateTool pick = new frmILSCMFirmwareUpdateTool();
            pick.ShowDialog(this); 
        }

        private void btnRegister_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SendToRegistrationPage();
        }

        private void mnuTuaUpdate_Click(object sender, EventArgs e)
        {            
            GetNewApplicationMsi();
        }

        private void installUSBDriversToolStripMenuItem_Click(object sender, EventArgs e)
        {            
            // Only OK starts the driver installer; Cancel or closing the box does nothing.
            if (MessageBox.Show(this,
                    "Selecting OK will launch the FTDI USB driver install package." +
                    "\r\nThere is no need to run the driver installer if drivers are already installed on the target computer." +
                    "\r\nSelect OK to continue with the driver installer" +
                    "\r\nSelect Cancel to abort",
                    "Install USB Device Drivers",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                InstallFTDIUsbDeviceDrivers();
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {

        }

        private void btnReadDeviceInfo_Click(object sender, EventArgs e)
        {
            this.GetDeviceInformationForView();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

        }

        private void txtMainStatus_TextChanged(object sender, EventArgs e)
        {
            // Moving the caret to the end and scrolling to it keeps the newest status line in view
            // as text is added.
            txtMainStatus.SelectionStart = txtMainStatus.Text.Length;
            txtMainStatus.SelectionLength = 0;
            txtMainStatus.ScrollToCaret();
        }

        private void installTunerUpdateDeviceDriversToolStripMenuItem_Click(object sender, EventArgs e)
        {
            InstallStraightUsbDeviceDrivers();
        }

        private void uSBTunerDeviceDetectionRepairWizardToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var frmTunerDetectionFix = new frmUsb_Dcrw_Parent();
            frmTunerDetectionFix.ShowDialog(this);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer's component container is released only on an explicit dispose; the base
            // form is disposed either way.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
