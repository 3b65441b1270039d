/*
 * Drives one HyperPAC unit on a named COM port through a PcLink, which Init creates in the
 * constructor. ConnectToHpac runs a state machine that opens the port, sends the bootloader,
 * start-link, ack and unlock steps, and returns a code for where it stopped. After a successful
 * connect, GetDeviceInformation, ProgramSerialNumber and ProgramPartNumber use the same PcLink.
 * DisconnectFromDevice closes and disposes the port afterward. Each loop step first raises
 * DoApplicationEvents and then DeviceConnectionStatus with the current message.
 */
using System.Diagnostics;

namespace UsbSerialLib
{
    public class HyperPacComm
    {

        public event DoApplicationEventsHandler DoApplicationEvents;

        public event DeviceConnectionStatusEventHandler DeviceConnectionStatus;


        /// <summary>
        /// The one link for the whole object. It is created once in Init and used by every call.
        /// </summary>
        private PcLink mPclink;

        private string mComPortName = "";

        private ProductTypes mProductType = ProductTypes.NotSet;

        private bool mSerialPortClosed = true;

        private bool mSerialPortClosedAndDisposed = true;

        public HyperPacComm(string comPortName)
        {
            mComPortName = comPortName;
            // Fixed to HyperPAC whatever the port holds, so ConnectedProductType reports HyperPAC
            // even before or without a successful connect.
            mProductType = ProductTypes.HyperPAC;
            Init();
        }


        public ProductTypes ConnectedProductType
        {
            get { return mProductType; }
        }

        /// <summary>
        /// Reads straight from the PcLink, so it shows whatever that link last stored.
        /// </summary>
        public PcLink.DeviceIdentificationInfoData HyperPacDeviceInfoData
        {
            get { return this.mPclink.HpacDeviceInformation; }
        }

        private void Init()
        {
            mPclink = new PcLink(mComPortName, mProductType);
            mSerialPortClosed = true;
            mSerialPortClosedAndDisposed = false;
        }


        /// <summary>
        /// Every path ends in PrepareToExit and then Exit, and returns the code set at the failing
        /// step or Connected. The port stays open on both success and failure until
        /// DisconnectFromDevice is called.
        /// </summary>
        public ConnectToHpacReturnCodes ConnectToHpac()
        {

            bool PortConnected = false;

            string MessageStr = "Starting Connection Process";

            HpacConnectionStates ConnectState = HpacConnectionStates.Pcl_Undefined;

            ConnectToHpacReturnCodes ReturnCode = ConnectToHpacReturnCodes.NotSet;

            ConnectState = HpacConnectionStates.Pcl_Start;

            // Each pass reports the message set by the previous pass, so "Opening comport - COM3"
            // is sent just before OpenComm runs. On a failure, the error message is reported
            // twice, during the Error and PrepareToExit passes.
            while (ConnectState != HpacConnectionStates.Pcl_Exit)
            {
                HandleDoApplicationEvents();
                HandleHyperPacConnectionStatus(MessageStr);

                switch (ConnectState)
                {
                    case HpacConnectionStates.Pcl_Start:
                        {
                            ConnectState = HpacConnectionStates.Pcl_ValidateComport;
                        }
                        break;

                    case HpacConnectionStates.Pcl_ValidateComport:

                        // The first failure exit comes before any port is opened.
                        if (mPclink.ComportInList)
                        {
                            ConnectState = HpacConnectionStates.Pcl_OpenComm;
                            MessageStr = "Opening comport - " + mComPortName;
                        }
                        else
                        {
                            ReturnCode = ConnectToHpacReturnCodes.Error_ComportNotInList;
                            ConnectState = HpacConnectionStates.Pcl_Error;
                            MessageStr = "Comport " + mComPortName + " is not valid";
                        }

                        break;


                    case HpacConnectionStates.Pcl_OpenComm:

                        // The true argument is passed through to PcLink.OpenComPort unchanged.
                        if (mPclink.OpenComPort(true) == true)
                        {
                            PortConnected = true;
                            ConnectState = HpacConnectionStates.Pcl_SendBootLoader;
                            MessageStr = "Resetting unit";
                        }
                        else
                        {
                            ReturnCode = ConnectToHpacReturnCodes.Error_CantOpenPort;
                            PortConnected = false;
                            ConnectState = HpacConnectionStates.Pcl_Error;
                            MessageStr = "Error opening comport " + mComPortName;
                        }

                        break;

                    case HpacConnectionStates.Pcl_SendBootLoader:

                        if (mPclink.SendBootLoadedCmd())
                        {
                            // Success paths pause before moving on: 200 ms after the bootloader
                            // and 150 ms after start-link, ack and unlock. A full successful
                            // connect therefore sleeps at least 650 ms.
                            System.Threading.Thread.Sleep(200);
                            ConnectState = HpacConnectionStates.Pcl_SendStartLink;
                            MessageStr = "Sending Start Link";
                        }
                        else
                        {
                            MessageStr = "Error sending bootloader to module";
                            ReturnCode = ConnectToHpacReturnCodes.Error_ResettingModule;
                            ConnectState = HpacConnectionStates.Pcl_Error;
                        }

                        break;

                    case HpacConnectionStates.Pcl_SendStartLink:
                        if (mPclink.SendStartLink())
                        {
                            System.Threading.Thread.Sleep(150);
                            ConnectState = HpacConnectionStates.Pcl_SendAck;
                            MessageStr = "Sending Ack after start link";

                        }
                        else
                        {
                            MessageStr = "Error sending start link to module";
                            ReturnCode = ConnectToHpacReturnCodes.Error_SendingStartLink;
                            ConnectState = HpacConnectionStates.Pcl_Error;
                        }
                        break;


                    case HpacConnectionStates.Pcl_SendAck:
                        if (mPclink.SendAck())
                        {
                            System.Threading.Thread.Sleep(150);
                            ConnectState = HpacConnectionStates.Pcl_Unlock;
                            MessageStr = "Sending Unlock";
                        }
                        else
                        {
                            MessageStr = "Error sending Ack after start link";
                            // Ack and unlock failures reuse Error_SendingStartLink, so the code
                            // alone cannot tell these three steps apart; the status message does.
                            ReturnCode = ConnectToHpacReturnCodes.Error_SendingStartLink;
                            ConnectState = HpacConnectionStates.Pcl_Error;
                        }
                        break;


                    case HpacConnectionStates.Pcl_Unlock:
                        if (mPclink.UnlockDevice())
                        {
                            System.Threading.Thread.Sleep(150);
                            ConnectState = HpacConnectionStates.Pcl_SuccessEnd;
                            MessageStr = "Successfully connected and unlocked";
                        }
                        else
                        {
                            MessageStr = "Error unlocking module";
                            ReturnCode = ConnectToHpacReturnCodes.Error_SendingStartLink;
                            ConnectState = HpacConnectionStates.Pcl_Error;
                        }
                        break;

                    // Spends one pass here and another in PrepareToExit so the error message is
                    // still reported before the loop ends.
                    case HpacConnectionStates.Pcl_Error:

                        ConnectState = HpacConnectionStates.Pcl_PrepareToExit;
                        break;

                    case HpacConnectionStates.Pcl_SuccessEnd:
                        {
                            ReturnCode = ConnectToHpacReturnCodes.Connected;
                            ConnectState = HpacConnectionStates.Pcl_PrepareToExit;
                        }
                        break;


                    case HpacConnectionStates.Pcl_PrepareToExit:
                        ConnectState = HpacConnectionStates.Pcl_Exit;
                        break;

                } // switch



            } // while


            return ReturnCode;
        }


        public bool ProgramSerialNumber(string SerialNumber)
        {

            // Each character is cast to one byte, keeping only its low 8 bits. For example, "AB12"
            // becomes 0x41 0x42 0x31 0x32, an empty string writes zero bytes, and a null argument
            // throws at Length.
            byte[] SerialNumberBytes = new byte[SerialNumber.Length];

            string SnFileName = PcLink.GetDeviceFullFilePath(PcLink.HpacFiles.Ht_HpFiles_SerialNumber);

            for (int i = 0; i < SerialNumberBytes.Length; i++)
            {
                SerialNumberBytes[i] = (byte)SerialNumber[i];
            }

            // Writes to the device file path that PcLink gives for the serial-number entry, and
            // returns the write's success flag.
            return this.mPclink.WriteDeviceFile(ref SnFileName, ref SerialNumberBytes);

        }

        public bool ProgramPartNumber(string PartNumber)
        {
            byte[] PartNumberBytes = new byte[PartNumber.Length];

            // Same conversion as ProgramSerialNumber, but aimed at the part-number file.
            string PnFileName = PcLink.GetDeviceFullFilePath(PcLink.HpacFiles.Ht_HpFiles_PartNumber);

            for (int i = 0; i < PartNumberBytes.Length; i++)
            {
                PartNumberBytes[i] = (byte)PartNumber[i];
            }

            return this.mPclink.WriteDeviceFile(ref PnFileName, ref PartNumberBytes);
        }

        /// <summary>
        /// Three steps in order: read the info, switch to the highest supported baud rate, then
        /// send an ack. It returns false at the first step that fails, leaving the later steps
        /// unsent.
        /// </summary>
        public bool GetDeviceInformation()
        {
            if (this.mPclink.GetDeviceInformation())
            {
                if(mPclink.SetCommSpeedToMaxSupportedBaudRate() == PcLink.ReturnCodes.HtDevice_Success)
                {
                    return this.mPclink.SendAck();
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Any exception from closing is swallowed, so a caller's cleanup, such as the discovery
        /// loop, never fails here.
        /// </summary>
        public void DisconnectFromDevice()
        {
            try
            {
                if (this.mPclink != null)
                {
                    this.mPclink.CloseAndDisposePort();
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// Wraps the text in event args. Nothing is raised when no handler is attached.
        /// </summary>
        private void HandleHyperPacConnectionStatus(string message)
        {
            HandleHyperPacConnectionStatus(new DeviceConnectionStatusEventArgs(message));
        }

        private void HandleHyperPacConnectionStatus(DeviceConnectionStatusEventArgs ea)
        {
            if (DeviceConnectionStatus != null)
            {
                DeviceConnectionStatus(ea);
            }
        }


        private void HandleDoApplicationEvents()
        {
            if (DoApplicationEvents != null)
            {
                DoApplicationEvents();
            }
        }


        /// <summary>
        /// Values are implicit after NotSet = 0, so adding a member before Connected changes
        /// Connected's number. ConnectToHpac produces only NotSet, Error_ComportNotInList,
        /// Error_CantOpenPort, Error_ResettingModule, Error_SendingStartLink and Connected.
        /// </summary>
        public enum ConnectToHpacReturnCodes
        {

            NotSet = 0,

            Error_CantOpenPort,
            Error_ResettingModule,
            Error_ResettingModuleByCmd,
            Error_SendingConnectCmd,
            Error_ReadingPartInfo,
            Error_ReadingVersionInfo,
            Error_ReadingMasterParm,
            Error_BuildingDeviceDetails,
            Error_NotConnected,
            Error_ConnectionLost,
            Error_ComportNotInList,
            Error_Exception,
            Error_PortNameNotSet,
            Error_ProductTypeNotSet,
            Error_SendingStartLink,
            Error_SendingAckAfter,

            Connected,
        };



        /// <summary>
        /// The order of steps comes from the transitions in ConnectToHpac's switch, not from the
        /// order or values of these members.
        /// </summary>
        private enum HpacConnectionStates : uint
        {
            Pcl_Undefined,
            Pcl_Start,
            Pcl_ValidateComport,
            Pcl_SetCtrlLines,
            Pcl_SendAck,
            Pcl_StartLink,

            Pcl_OpenComm,

            Pcl_SetupCommControl,

            Pcl_SendBootLoader,
            Pcl_SendStartLink,
            Pcl_Unlock,
            Pcl_Error,

            Pcl_PrepareToExit,
            Pcl_SuccessEnd,
            Pcl_Exit
        };


    }
}
