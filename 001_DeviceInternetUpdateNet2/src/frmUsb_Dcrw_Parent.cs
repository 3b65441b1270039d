/*
 * Runs a three-step repair wizard inside one dialog. ShowStep swaps the title, the instructions
 * and the action buttons, and Back and Next move the step by one. The first two steps query the
 * FTDI driver directly: each query makes a new SharpFTD2XX and writes its findings to the
 * read-only status box. The third step calls the driver installers on the owning main form. The
 * only state kept between clicks is mStep, the current step.
 */
using System;
using System.Windows.Forms;
using FTD2XX_Net;
using UsbSerialLib;

namespace DeviceInternetUpdate_Net2
{
    /// <summary>
    /// The USB tuner device detection repair wizard. Three steps, each built from what the
    /// program already does: list the FTDI devices and serial ports the PC sees, reset the FTDI
    /// devices and load the FTDI device list afresh, and run the main form's driver installers.
    /// </summary>
    public partial class frmUsb_Dcrw_Parent : Form
    {
        #region Private Data

        /// <summary>
        /// The numeric values matter, because Back and Next step through the wizard by adding 1 to
        /// or subtracting 1 from the current value.
        /// </summary>
        private enum WizardSteps
        {
            ListDevices = 0,
            ResetFtdi = 1,
            InstallDrivers = 2
        }

        /// <summary>
        /// This is the step now on screen. Only ShowStep assigns it, so the labels, the buttons and
        /// this field always agree.
        /// </summary>
        private WizardSteps mStep = WizardSteps.ListDevices;

        #endregion

        #region Constructors

        /// <summary>
        /// Shows step 1 and lists the devices straight away, so the dialog opens with the current
        /// devices already in the status box.
        /// </summary>
        public frmUsb_Dcrw_Parent()
        {
            InitializeComponent();

            ShowStep(WizardSteps.ListDevices);
            ListDevices();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Sets the wizard to Step: it stores the step, then sets the labels and buttons to match.
        /// </summary>
        private void ShowStep(WizardSteps Step)
        {
            mStep = Step;

            switch (Step)
            {
                case WizardSteps.ListDevices:
                    lblStepTitle.Text = "Step 1 of 3: Devices Found";
                    lblInstructions.Text = "Connect the tuner to the computer's USB and click List Devices. " +
                        "A connected tuner shows as an FTDI device or as a serial port.";
                    break;
                case WizardSteps.ResetFtdi:
                    lblStepTitle.Text = "Step 2 of 3: Reset USB Devices";
                    lblInstructions.Text = "If the tuner is not listed, or is listed but not detected, click Reset USB Devices. " +
                        "Each FTDI device is reset and the device list is loaded again.";
                    break;
                case WizardSteps.InstallDrivers:
                    lblStepTitle.Text = "Step 3 of 3: Install USB Drivers";
                    lblInstructions.Text = "If the tuner is still not listed, install the USB drivers, then unplug the tuner, " +
                        "plug it in again and go back to step 1.";
                    break;
            }

            // The List, Reset and Install FTDI buttons sit at the same spot, so exactly one of
            // them may be visible at a time. For example, ResetFtdi shows only the Reset button,
            // with Back and Next both enabled.
            btnListDevices.Visible = (Step == WizardSteps.ListDevices);
            btnResetFtdi.Visible = (Step == WizardSteps.ResetFtdi);
            btnInstallFtdiDrivers.Visible = (Step == WizardSteps.InstallDrivers);
            btnInstallTunerDrivers.Visible = (Step == WizardSteps.InstallDrivers);
            // Disabling Back on the first step and Next on the last keeps mStep within 0 to 2, so
            // the arithmetic in the Back and Next handlers never leaves the enum's range.
            btnBack.Enabled = (Step != WizardSteps.ListDevices);
            btnNext.Enabled = (Step != WizardSteps.InstallDrivers);
        }

        /// <summary>
        /// Writes the FTDI devices and the serial ports that are present to the status box.
        /// </summary>
        private void ListDevices()
        {
            SharpFTD2XX lFtdi = new SharpFTD2XX();
            lFtdi.PollForDeviceCount = false;

            txtStatus.Text = "FTDI USB devices:\r\n";
            // A failed load and an empty list both give "none found". The loop runs only when at
            // least one device was loaded.
            if (lFtdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_LIST_ALL) && (lFtdi.FtdiDevices.Length > 0))
            {
                for (int i = 0; i < lFtdi.FtdiDevices.Length; i++)
                {
                    txtStatus.Text += "    " + lFtdi.FtdiDevices[i].SerialNumber + "  " +
                        lFtdi.FtdiDevices[i].DeviceType.ToString() + "  " + lFtdi.FtdiDevices[i].ComportName + "\r\n";
                }
            }
            else
            {
                txtStatus.Text += "    none found\r\n";
            }

            // The status box is rebuilt from scratch: the FTDI section replaces the old text, and
            // the serial port section is appended, with the port names comma-joined on one line.
            string[] lPorts = new UsbSerialPorts(false).ListPorts();
            txtStatus.Text += "\r\nSerial ports:\r\n";
            if (lPorts.Length > 0)
            {
                txtStatus.Text += "    " + string.Join(", ", lPorts) + "\r\n";
            }
            else
            {
                txtStatus.Text += "    none found\r\n";
            }
        }

        /// <summary>
        /// Resets every FTDI device that opens, drops the FTDI instance so its handles are
        /// released, and lists the devices again with a new one.
        /// </summary>
        private void ResetFtdi()
        {
            // lResult gathers one line per device. It stays empty when the device list cannot be
            // loaded.
            SharpFTD2XX lFtdi = new SharpFTD2XX();
            lFtdi.PollForDeviceCount = false;
            string lResult = "";

            if (lFtdi.LoadDeviceList(SharpFTD2XX.FT_Device.FT_DEVICE_LIST_ALL))
            {
                for (int i = 0; i < lFtdi.FtdiDevices.Length; i++)
                {
                    // When OpenDevice fails, ResetDevice is never tried because of the
                    // short-circuit, and the device is reported as not reset.
                    if (lFtdi.OpenDevice(lFtdi.FtdiDevices[i].SerialNumber) && lFtdi.ResetDevice())
                    {
                        lResult += "Reset " + lFtdi.FtdiDevices[i].SerialNumber + "\r\n";
                    }
                    else
                    {
                        lResult += "Could not reset " + lFtdi.FtdiDevices[i].SerialNumber + "\r\n";
                    }
                    // Runs after every attempt, successful or not, so no device stays open while
                    // the loop moves to the next one.
                    lFtdi.CloseDevice();
                }
            }

            lFtdi = null;
            GC.Collect();

            // ListDevices overwrites the status box, so the reset results are put in front of the
            // new listing afterwards rather than before it.
            ListDevices();
            txtStatus.Text = lResult + "\r\n" + txtStatus.Text;
        }

        #endregion

        #region Event Handlers

        private void btnListDevices_Click(object sender, EventArgs e)
        {
            ListDevices();
        }

        private void btnResetFtdi_Click(object sender, EventArgs e)
        {
            // The reset and the new listing run on the UI thread and block the dialog, so the wait
            // cursor covers the whole call.
            Cursor = Cursors.WaitCursor;
            ResetFtdi();
            Cursor = Cursors.Default;
        }

        private void btnInstallFtdiDrivers_Click(object sender, EventArgs e)
        {
            // The wizard is opened only by the main form, as its owner.
            ((frmDeviceUpdateApplicationMain)this.Owner).InstallFTDIUsbDeviceDrivers();
        }

        /// <summary>
        /// Relies on the same main-form owner as the FTDI driver button.
        /// </summary>
        private void btnInstallTunerDrivers_Click(object sender, EventArgs e)
        {
            ((frmDeviceUpdateApplicationMain)this.Owner).InstallStraightUsbDeviceDrivers();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Subtracting 1 from ResetFtdi gives ListDevices. Button enabling keeps the result in
            // range.
            ShowStep(mStep - 1);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            ShowStep(mStep + 1);
        }

        #endregion
    }
}
