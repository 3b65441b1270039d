/*
 * Shows a read-only text report about one connected device in a fixed-size dialog. The caller
 * passes a DeviceTypes value to the constructor and fills the public data fields that match that
 * type. On Load, one SetControlsFor* builder formats those fields into txtStatus. Each builder
 * uses SetCaption to pad its labels into aligned columns. A link copies the report text to the
 * clipboard. A second link is shown only by the PP4 builder, and it opens a modal frmTuneFIleInfo
 * dialog with mInstalledLoaderFiles.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DeviceInternetUpdate_Net2.TunerUpdate1;



namespace DeviceInternetUpdate_Net2
{
	/// <summary>
	/// The public m-prefixed fields are the only inputs. Nothing in this class reads a device, so
	/// those fields must be set after construction and before the form is shown, because Load reads
	/// them.
	/// </summary>
	public class frmDeviceInfo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.ToolTip toolTip1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Chooses which builder frmDeviceInfo_Load runs. NotSet has no branch there, so the text
		/// box stays empty.
		/// </summary>
		public enum DeviceTypes
		{
			NotSet,
			PP4,
			Interceptor,
			ME20,
			Spectrum,
			Nxcad,
			InlineSpeedo,
			TpmsRepeater, PowerStayV1,
            HascSpeedo }


		/// <summary>
		/// Read only by the PP4 builder, which also writes "?" and VIN placeholders back into this
		/// object when values are missing.
		/// </summary>
		public TunerUpdate1.DeviceDetails mDeviceDetails = new TunerUpdate1.DeviceDetails();
		/// <summary>
		/// Shared by the ME20 and Spectrum builders, which read it in the same way.
		/// </summary>
		public TunerUpdate1.Me20ProgarmmerInfo mME20ProgarmmerInfo = new TunerUpdate1.Me20ProgarmmerInfo();
		/// <summary>
		/// Shown as given, including the initial "Unknown". Only a null or empty value is replaced
		/// with "?.?.?" when displayed.
		/// </summary>
		public string mME20ImageVersion = "Unknown";
		public string mME20MainExeVersion = "Unknown";
		/// <summary>
		/// Read by the PP4 builder for StatusMask and ErrorListFields. It has no initializer here,
		/// so a caller showing a PP4 report should assign it first.
		/// </summary>
		public DeviceStatusInfoData mDeviceStatusInfoData;
		/// <summary>
		/// Starts as a four-slot array. The PP4 builder shows the tune-file link whenever Length is
		/// non-zero, so the link appears unless a caller assigns an empty array.
		/// </summary>
		public InstalledLoaderFiles[] mInstalledLoaderFiles = new InstalledLoaderFiles[4];
		/// <summary>
		/// Source of every line in the Interceptor report.
		/// </summary>
		public FtdiCommunitcationsLib.DataClasses.ProductionData mProductionData = new FtdiCommunitcationsLib.DataClasses.ProductionData();
		/// <summary>
		/// Source of every line in the Nxcad report.
		/// </summary>
		public NxcadDeviceInfoWeb mNxcadDeviceInfo = new NxcadDeviceInfoWeb();

		/// <summary>
		/// Source of every line in the TpmsRepeater report.
		/// </summary>
		public DeviceInternetUpdate_Net2.TunerUpdate1.TpmsRepeaterDeviceInfoWeb mTpmsRepeaterDeviceInfo = new TunerUpdate1.TpmsRepeaterDeviceInfoWeb();
		/// <summary>
		/// Source of every line in the PowerStayV1 report.
		/// </summary>
		public DeviceInternetUpdate_Net2.TunerUpdate1.PowerStayV1DeviceInfoWeb mPowerStayV1DeviceInfo = new TunerUpdate1.PowerStayV1DeviceInfoWeb();

		/// <summary>
		/// Set once by the constructor and read only in frmDeviceInfo_Load.
		/// </summary>
		DeviceTypes mDeviceType = DeviceTypes.NotSet;
		/// <summary>
		/// Shared by the InlineSpeedo and HascSpeedo builders. Both overwrite its SerialNumber with
		/// "NA" when SerialNumberInt is zero.
		/// </summary>
		public FtdiCommunitcationsLib.DataClasses.Device mInlineDeviceInfo = new FtdiCommunitcationsLib.DataClasses.Device();
		private System.Windows.Forms.LinkLabel lnkCopyToClipboard;
		private System.Windows.Forms.TextBox txtStatus;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.LinkLabel lnkViewTuneFileInfo;
		


		

		/// <summary>
		/// The type is stored before InitializeComponent, which wires the Load handler, so the type
		/// is known when the report is built.
		/// </summary>
		public frmDeviceInfo(DeviceTypes DeviceType)
		{
			mDeviceType = DeviceType;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Runs exactly one builder for the chosen type. Each builder starts by assigning
		/// txtStatus.Text, so no text from an earlier layout survives.
		/// </summary>
		private void frmDeviceInfo_Load(object sender, System.EventArgs e)
		{
			if(mDeviceType == DeviceTypes.PP4)
			{
				this.SetControlsForPP4();
			}
			else if(mDeviceType == DeviceTypes.Interceptor)
			{
				this.SetControlsForInterceptor();
			}
			else if(mDeviceType == DeviceTypes.ME20)
			{
				this.SetControlsForME20();
			}
			else if(mDeviceType == DeviceTypes.Spectrum)
			{
				this.SetControlsForSpectrum();
			}
			else if(mDeviceType == DeviceTypes.Nxcad)
			{
				this.SetControlsForNxcad();
			}
			else if(mDeviceType == DeviceTypes.InlineSpeedo)
			{
				this.SetControlsForInline();
			}
			else if ( mDeviceType == DeviceTypes.TpmsRepeater )
			{
				this.SetControlsForTpmsRepeater();
			}
            else if (mDeviceType == DeviceTypes.PowerStayV1)
            {
                this.SetControlsForPowerStay();
            }
            else if (mDeviceType == DeviceTypes.HascSpeedo)
            {
                this.SetControlsForHasc();
            }


		}
		
		/// <summary>
		/// Builds five aligned lines, each ending in "\r\n", from mTpmsRepeaterDeviceInfo.
		/// </summary>
		private void SetControlsForTpmsRepeater()
		{
			int StringStartPos = 21;     //21 is set here so as to line up with "Hardware Version:"
			// Both values are 21, so SetCaption right-aligns each caption to end at column 21 and
			// adds no trailing space. For example, "Part Number: " (13 chars) gets 8 leading
			// spaces.
			int CaptionOffset = 21;

			txtStatus.Text  = this.SetCaption("Serial Number: ",CaptionOffset,StringStartPos) + 
				this.mTpmsRepeaterDeviceInfo.SerialNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Part Number: ",CaptionOffset,StringStartPos) + 
				this.mTpmsRepeaterDeviceInfo.PartNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Application Version: ",CaptionOffset,StringStartPos) +
				this.mTpmsRepeaterDeviceInfo.AppVersionString + "\r\n";

			// "X2" gives at least two uppercase hex digits, so a HardwareId of 10 shows as "0A".
			txtStatus.Text += this.SetCaption("Hardware ID: ",CaptionOffset,StringStartPos) +
				this.mTpmsRepeaterDeviceInfo.HardwareId.ToString("X2") + "\r\n";
		
			txtStatus.Text += this.SetCaption("PCB Name: ",CaptionOffset,StringStartPos) +
				this.mTpmsRepeaterDeviceInfo.PcbName + "\r\n";;

			
		}

        /// <summary>
        /// Same layout as the TpmsRepeater report, but it reads mPowerStayV1DeviceInfo.
        /// </summary>
        private void SetControlsForPowerStay()
        {
            int StringStartPos = 21;     //21 is set here so as to line up with "Hardware Version:"
            int CaptionOffset = 21;

            txtStatus.Text = this.SetCaption("Serial Number: ", CaptionOffset, StringStartPos) +
                this.mPowerStayV1DeviceInfo.SerialNumber + "\r\n";

            txtStatus.Text += this.SetCaption("Part Number: ", CaptionOffset, StringStartPos) +
                this.mPowerStayV1DeviceInfo.PartNumber + "\r\n";

            txtStatus.Text += this.SetCaption("Application Version: ", CaptionOffset, StringStartPos) +
                this.mPowerStayV1DeviceInfo.AppVersionString + "\r\n";

            txtStatus.Text += this.SetCaption("Hardware ID: ", CaptionOffset, StringStartPos) +
                this.mPowerStayV1DeviceInfo.HardwareId.ToString("X2") + "\r\n";

            // Every space is removed from the PCB name, so "AB 12" is shown as "AB12".
            txtStatus.Text += this.SetCaption("PCB Name: ", CaptionOffset, StringStartPos) +
                this.mPowerStayV1DeviceInfo.PcbName.Replace(" ","") + "\r\n"; ;
        }
        
        /// <summary>
        /// Builds the identity lines, then a "Programming Information" block without column
        /// padding.
        /// </summary>
        private void SetControlsForInline()
		{
			int StringStartPos = 21;     //21 is set here so as to line up with "Hardware Version:"
			int CaptionOffset = 21;

			// A zero numeric serial is treated as unset. The "NA" is stored back into the shared
			// object, so it persists after the dialog closes.
			if(this.mInlineDeviceInfo.SerialNumberInt == 0)
			{
				this.mInlineDeviceInfo.SerialNumber = "NA";
			}

			txtStatus.Text  = this.SetCaption("Serial Number: ",CaptionOffset,StringStartPos) + 
				this.mInlineDeviceInfo.SerialNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Part Number: ",CaptionOffset,StringStartPos) + 
				this.mInlineDeviceInfo.PartNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Application Version: ",CaptionOffset,StringStartPos) +
				this.mInlineDeviceInfo.Software.ApplicationVersionString + "\r\n";

			// The core-version line appears only when the software reports a core.
			if(this.mInlineDeviceInfo.Software.HasCore)
			{
				txtStatus.Text += this.SetCaption("Core Version: ",CaptionOffset,StringStartPos) +
					this.mInlineDeviceInfo.Software.CoreVersionString + "\r\n";
			}

			txtStatus.Text += this.SetCaption("Hardware Version: ",CaptionOffset,StringStartPos) +
				this.mInlineDeviceInfo.Hardware.HardwareId.ToString() + "\r\n";

			txtStatus.Text += "\r\nProgramming Information:\r\n" +
				"Programmed platform: " + this.mInlineDeviceInfo.ProgrammedConfigurationName + "\r\n";
			
			txtStatus.Text += "Has Valid Configuration: " + 
				this.mInlineDeviceInfo.HasValidMasterParmFile.ToString() + "\r\n";

			    // "0.000" always gives three decimals, so a scaler of 1.5 shows as "1.500".
			    txtStatus.Text += "Programmed Scale factor = " + 
				    this.mInlineDeviceInfo.ProgrammedScaler.ToString("0.000") + "\r\n";

		}

		/// <summary>
		/// Same structure as the Inline report, but it uses Software.FullVersionFromString and
		/// Hardware.HardwareVersion and has no core-version line.
		/// </summary>
		private void SetControlsForHasc()
		{
			int StringStartPos = 21;     //21 is set here so as to line up with "Hardware Version:"
			int CaptionOffset = 21;

			if(this.mInlineDeviceInfo.SerialNumberInt == 0)
			{
				this.mInlineDeviceInfo.SerialNumber = "NA";
			}

			txtStatus.Text  = this.SetCaption("Serial Number: ",CaptionOffset,StringStartPos) + 
				this.mInlineDeviceInfo.SerialNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Part Number: ",CaptionOffset,StringStartPos) + 
				this.mInlineDeviceInfo.PartNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Application Version: ",CaptionOffset,StringStartPos) +
				this.mInlineDeviceInfo.Software.FullVersionFromString + "\r\n";

			txtStatus.Text += this.SetCaption("Hardware Version: ",CaptionOffset,StringStartPos) +
				this.mInlineDeviceInfo.Hardware.HardwareVersion.ToString() + "\r\n";

			txtStatus.Text += "\r\nProgramming Information:\r\n" +
				"Programmed platform: " + this.mInlineDeviceInfo.ProgrammedConfigurationName + "\r\n";
			
			txtStatus.Text += "Has Valid Configuration: " + 
				this.mInlineDeviceInfo.HasValidMasterParmFile.ToString() + "\r\n";

			txtStatus.Text += "Programmed Scale factor = " + 
				this.mInlineDeviceInfo.ProgrammedScaler.ToString("0.000") + "\r\n";
		
		}

		/// <summary>
		/// Four aligned lines from mNxcadDeviceInfo. The core version is appended as given, with no
		/// formatting.
		/// </summary>
		private void SetControlsForNxcad()
		{
			int StringStartPos = 21;     //21 is set here so as to line up with "Hardware Version:"
			int CaptionOffset = 21;

			txtStatus.Text  = this.SetCaption("Serial Number: ",CaptionOffset,StringStartPos) + 
				this.mNxcadDeviceInfo.SerialNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Part Number: ",CaptionOffset,StringStartPos) + 
				this.mNxcadDeviceInfo.PartNumber + "\r\n";
			
			txtStatus.Text += this.SetCaption("Application Version: ",CaptionOffset,StringStartPos) +
				this.mNxcadDeviceInfo.AppVersionString + "\r\n";

			txtStatus.Text += this.SetCaption("Core Version: ",CaptionOffset,StringStartPos) +
				this.mNxcadDeviceInfo.CoreVersion + "\r\n";

		}

		/// <summary>
		/// Uses caption offset 19 with start position 21. SetCaption then adds exactly one space
		/// after each caption, so values begin at column 21.
		/// </summary>
		private void SetControlsForInterceptor()
		{
			int StringStartPos = 21;
			// For example, "Serial Number:" (14 chars) gets 5 leading spaces, reaching 19
			// characters, plus 1 trailing space.
			int CaptionOffset = 19;
			

			txtStatus.Text  = this.SetCaption("Serial Number:",CaptionOffset,StringStartPos) + 
			this.mProductionData.SerialNumberForDisplay + "\r\n";

			txtStatus.Text += this.SetCaption("Part Number:",CaptionOffset,StringStartPos) +
				this.mProductionData.PartNumber + "\r\n";  

			txtStatus.Text += this.SetCaption("Boot loader Version:",CaptionOffset,StringStartPos) +
				this.mProductionData.BootloaderVersion + "\r\n";  

			txtStatus.Text += this.SetCaption("Firmware Version:",CaptionOffset,StringStartPos) +
				this.mProductionData.FirmwareVersion + "\r\n";  

			txtStatus.Text += this.SetCaption("TuneId Version:",CaptionOffset,StringStartPos) +
				this.mProductionData.TuneId + "\r\n";  

			txtStatus.Text += this.SetCaption("Device Status:",CaptionOffset,StringStartPos) +
				this.mProductionData.ConnectedDeviceType.ToString() + "\r\n";
		
		}

		/// <summary>
		/// Derives several display strings first and writes txtStatus afterwards. An exception
		/// during derivation therefore leaves the box empty and only shows the message box.
		/// </summary>
		private void SetControlsForPP4()
		{
			// Keeps only bits 2 to 5 of the status mask. For example, a StatusMask of 0x0F gives
			// 0x0C (12), which is "Programmed".
			int Temp = this.mDeviceStatusInfoData.StatusMask & 0x3C;
			uint Temp1 = 0;
			string CoreVersion = "";
			string KamDbVersion = "";
			string AvailableLoads = "";
			string ProgrammerStatus = "";
			string ErrorText = "";
			string CalibrationText = "";
			try
			{
				// Core version, KAM version and load count are only derived for these two hardware
				// types. All other types get empty strings, which hides those lines later.
				if( this.mDeviceDetails.HardwareType == TunerUpdate1.HardwareTypes.HW2368_V1 ||
					this.mDeviceDetails.HardwareType == TunerUpdate1.HardwareTypes.HW2368_V2 )
				{
					// Formats as top byte, next byte and low 16 bits in hex. For example,
					// 0x0102000A gives "1.2.A".
					Temp1 = ((this.mDeviceDetails.CoreVersionUint >> 24) & (uint)0xff);
					CoreVersion = Temp1.ToString("X") + ".";
					Temp1 = ((this.mDeviceDetails.CoreVersionUint >> 16) & (uint)0xff);
					CoreVersion += Temp1.ToString("X") + ".";
					Temp1 = (this.mDeviceDetails.CoreVersionUint & (uint)0xffff);
					CoreVersion += Temp1.ToString("X");

					if( (this.mDeviceDetails.KamDataFileVersion == null) || 
						(this.mDeviceDetails.KamDataFileVersion == "") )
					{
						KamDbVersion = "";
					}
					else
					{
						KamDbVersion = this.mDeviceDetails.KamDataFileVersion;
					}

					// -1 means no count. The empty string that results suppresses the "Available
					// Loads" line.
					if(this.mDeviceDetails.DeviceLoadCountPriorToUpdate == -1)
					{
						AvailableLoads = "";
					}
					else
					{
						AvailableLoads = this.mDeviceDetails.DeviceLoadCountPriorToUpdate.ToString();
					}
				}
				else
				{
					CoreVersion = "";
					KamDbVersion = "";
					AvailableLoads = "";
				}

				// Status values not listed here show "?". Both 0 and 48 show "Back To Stock".
				switch(Temp)
				{
					case 0:
						ProgrammerStatus = "Back To Stock";
						break;
					case 4:
						ProgrammerStatus = "Programmed - ** Interrupted **";
						break;
					case 12:
						ProgrammerStatus = "Programmed";
						break;
					case 16:
						ProgrammerStatus = "Back To Stock - ** Interrupted **";
						break;
					case 48:
						ProgrammerStatus = "Back To Stock";
						break;
					default:
						ProgrammerStatus = "?";
						break;
				}

				// These placeholders are written back into mDeviceDetails, not just into local
				// display text.
				if(this.mDeviceDetails.DeviceApplicationVersion == null)
				{
					this.mDeviceDetails.DeviceApplicationVersion = "?.?.?.?";
				}

				if(this.mDeviceDetails.PartNumber == null)
				{
					this.mDeviceDetails.PartNumber = "?";
				}

				// A null or zero-length VIN is replaced by a message in the shared object.
				if((this.mDeviceDetails.VIN == null) || (this.mDeviceDetails.VIN.Length < 1))
				{
					this.mDeviceDetails.VIN = "A VIN Has Not Been Read";
				}

				if(this.mDeviceDetails.DeviceHardWareVersion == null)
				{
					this.mDeviceDetails.DeviceHardWareVersion = "?";
				}

				// An empty array gives the single "No Calibrations Read" line. Otherwise each
				// entry adds one tab-separated line.
				if(this.mDeviceDetails.DeviceCalibrationDetails.Length == 0)
				{
					CalibrationText = "\tNo Calibrations Read";
				}
				else
				{
					for(int i = 0; i < this.mDeviceDetails.DeviceCalibrationDetails.Length; i++)
					{
						if( (this.mDeviceDetails.DeviceCalibrationDetails[i].CalibrationName == null) ||
							(this.mDeviceDetails.DeviceCalibrationDetails[i].CalibrationName.Length < 1) )
						{
							CalibrationText += "?\t\t";
						}
						else
						{
							CalibrationText += "\t" + this.mDeviceDetails.DeviceCalibrationDetails[i].CalibrationName + "\t";
						}

						// Only a required calibration that is not supported shows "Not Supported".
						// Non-required calibrations always show "Is Supported".
						if(this.mDeviceDetails.DeviceCalibrationDetails[i].Required)
						{
							if(this.mDeviceDetails.DeviceCalibrationDetails[i].Supported)
							{
								CalibrationText += "Is Supported\r\n";
							}
							else
							{
								CalibrationText += "Not Supported\r\n";
							}
						}
						else
						{
							CalibrationText += "Is Supported\r\n";
						}
					}
				}

				// The header count is capped at five, matching the loop below.
				if(this.mDeviceStatusInfoData.ErrorListFields.Length == 0)
				{
					ErrorText = "\r\nProgrammer Error History:\r\n\tNo Errors reported\r\n";
				}
				else
				{
					try
					{
						if(this.mDeviceStatusInfoData.ErrorListFields.Length > 4)
						{
							ErrorText = "\r\nProgrammer Error History (Last 5):\r\n";
						}
						else
						{
							ErrorText = "\r\nProgrammer Error History (Last " + 
								this.mDeviceStatusInfoData.ErrorListFields.Length.ToString() + "):\r\n";
						}

						// Walks backwards from the last entry, so the newest entries come first,
						// and stops after five. For example, with 7 entries it prints indices 6,
						// 5, 4, 3 and 2.
						for(int i = this.mDeviceStatusInfoData.ErrorListFields.Length - 1;
							(i > -1) && ((this.mDeviceStatusInfoData.ErrorListFields.Length - 1 - i) < 5);
							i--)
						{
							ErrorText += "\tError: " + 
								this.mDeviceStatusInfoData.ErrorListFields[i].ErrorNumber.ToString("X2") + 
								" @ 0x" +
								this.mDeviceStatusInfoData.ErrorListFields[i].ErrorAddress.ToString("X4") + "\r\n";
						}
					}
					catch
					{
						// If building an error line throws, one extra line marked "**" is appended
						// from the final array entry, after any lines already added.
						ErrorText += "\t**Error: " + 
							this.mDeviceStatusInfoData.ErrorListFields[this.mDeviceStatusInfoData.ErrorListFields.Length - 1].ErrorNumber.ToString("X2") + 
							" @ 0x" +
							this.mDeviceStatusInfoData.ErrorListFields[this.mDeviceStatusInfoData.ErrorListFields.Length - 1].ErrorAddress.ToString("X4") + "\r\n";
					}
				}
				

				int StringStartPos = 21;     //21 is set here so as to line up with "Hardware Version:" and "Available Loads:"
				// With offset 19 and start 21, every caption shorter than 20 chars ends at column
				// 19 followed by one space. For example, "Hardware Version:" (17 chars) gets 2
				// leading spaces and 1 trailing space.
				int CaptionOffset = 19;
	
				// From here on txtStatus is written line by line, so an exception below leaves a
				// partial report on screen as well as the error box.
				txtStatus.Text  = this.SetCaption("Serial Number:",CaptionOffset,StringStartPos) + 
					this.mDeviceDetails.DeviceSerialNumber.ToString() + "\r\n";

				txtStatus.Text += this.SetCaption("Part Number:",CaptionOffset,StringStartPos) + 
					this.mDeviceDetails.PartNumber.ToString() + "\r\n";

				txtStatus.Text += this.SetCaption("Hardware Version:",CaptionOffset,StringStartPos) + 
					this.mDeviceDetails.DeviceHardWareVersion + " - " +
					this.mDeviceDetails.HardwareType.ToString() + "\r\n";
				
				txtStatus.Text += this.SetCaption("Firmware Version:",CaptionOffset,StringStartPos) + 
						this.mDeviceDetails.DeviceApplicationVersion.ToString() + "\r\n";	

				if(CoreVersion != "")
				{
					txtStatus.Text += this.SetCaption("CC Version:",CaptionOffset,StringStartPos) +
								CoreVersion + "\r\n";
				}

				if(KamDbVersion != "")
				{
					txtStatus.Text += this.SetCaption("KAM db Version:",CaptionOffset,StringStartPos) +
						KamDbVersion + "\r\n";
				}

				// An empty PicDlcVersion puts the "?" inside the caption itself. A null value
				// takes the else branch, where string concatenation treats the null as empty.
				if(this.mDeviceDetails.SupportsPicDlc)
				{
					if(this.mDeviceDetails.PicDlcVersion == "")
					{
						txtStatus.Text += this.SetCaption("PIC DLC Version: ?",CaptionOffset,StringStartPos) + "\r\n";
					}
					else
					{
						txtStatus.Text += this.SetCaption("PIC DLC Version:",CaptionOffset,StringStartPos) +
							this.mDeviceDetails.PicDlcVersion + "\r\n";
					}
				}

				txtStatus.Text += this.SetCaption("Last Read VIN:",CaptionOffset,StringStartPos) + 
					this.mDeviceDetails.VIN.ToString() + "\r\n";
				
				txtStatus.Text += this.SetCaption("Programmer Status:",CaptionOffset,StringStartPos) +
					ProgrammerStatus + "\r\n";

				// The load count line needs this product-type value and a count that was produced
				// above.
				if(this.mDeviceDetails.ProductTypeEnumValue == 10u)
				{
					if(AvailableLoads != "")
					{
						txtStatus.Text += this.SetCaption("Available Loads:",CaptionOffset,StringStartPos) +
							AvailableLoads + "\r\n";
					}
				}

				txtStatus.Text += ErrorText;

				txtStatus.Text += "\r\nCalibration Info:\r\n" + CalibrationText + "\r\n";

				// These three flags are appended without SetCaption padding, each on a new line.
				if(this.mDeviceDetails.IsLoaderDeliveryDevice == true)
				{
					txtStatus.Text +=  "\r\nAllow Back To Stock: " + this.mDeviceDetails.DeviceIsUsed.ToString();
					txtStatus.Text += "\r\nCal Read Mode: " + this.mDeviceDetails.InReaderMode.ToString();
					txtStatus.Text += "\r\nFull Read Mode: " + this.mDeviceDetails.InFullReadMode.ToString();
				}

				// This is the only place that reveals the tune-file link. The ME20 and Spectrum
				// builders hide it explicitly.
				if(this.mInstalledLoaderFiles.Length != 0)
				{
					this.lnkViewTuneFileInfo.Visible = true;
				}
			}
			catch(Exception ex)
			{
				// Shows the exception message modally, over this form.
				MessageBox.Show(this,"The following error occurred.\n"+ex.Message,"Device Information Error",MessageBoxButtons.OK,MessageBoxIcon.Error);
			}

		}

		/// <summary>
		/// Collects every display value first, with placeholders for missing data, then writes the
		/// whole report in one pass.
		/// </summary>
		private void SetControlsForME20()
		{
			int StringStartPos = 21;
			int CaptionOffset = 19;
			string ProgrammerStatus = "";
			string PartNumber = "";
			string LastReadVin = "";
			string Calibrations = "";
			string ErrorString = "";
			string UseCount = "";
			string UseCredits = "";
			string MainExeVersion = "";
			string ImageVersion = "";
			

			// Null and empty part numbers are both shown as "?". Unlike PP4, nothing is written
			// back to the source object.
			if(mME20ProgarmmerInfo.PartNumber == null || mME20ProgarmmerInfo.PartNumber.Length == 0)
			{
				PartNumber = "?";
			}
			else
			{
				PartNumber = mME20ProgarmmerInfo.PartNumber;
			}

			if(this.mME20ImageVersion == null || this.mME20ImageVersion.Length == 0)
			{
				ImageVersion = "?.?.?";
			}
			else
			{
				ImageVersion = this.mME20ImageVersion;
			}

			if(this.mME20MainExeVersion == null || this.mME20MainExeVersion.Length == 0)
			{
				MainExeVersion = "?.?.?";
			}
			else
			{
				MainExeVersion = this.mME20MainExeVersion;
			}

			if(mME20ProgarmmerInfo.LastConnectedVehicle.VIN == null || mME20ProgarmmerInfo.LastConnectedVehicle.VIN.Length == 0)
			{
				LastReadVin = "A VIN Has Not Been Read";
			}
			else
			{
				LastReadVin = mME20ProgarmmerInfo.LastConnectedVehicle.VIN;
			}

			// The usage and credit strings stay empty for single-load parts, which suppresses both
			// lines below.
			if(mME20ProgarmmerInfo.IsMultiLoadPart == true)
			{
				UseCount = this.mME20ProgarmmerInfo.MultiUse.VinUseInfo.UseCount.ToString();
				UseCredits = this.mME20ProgarmmerInfo.MultiUse.VinUseInfo.RemainingUses.ToString();
			}

			// Only zero counts as not programmed. Any other value shows "Programmed".
			if(mME20ProgarmmerInfo.ProgrammerStatus == 0)
			{
				ProgrammerStatus = "Not Programmed";
			}
			else
			{
				ProgrammerStatus = "Programmed";
			}

			// The header becomes either " (Last N):" followed by the entries, or ": No Errors
			// Reported".
			ErrorString = "\r\nProgrammer Error History";
			int ErrorCount = mME20ProgarmmerInfo.DeviceErrors.Length;
			if(ErrorCount > 0)
			{
				int i = 0;
				int l = 5;

				if(ErrorCount < 5)
				{
					l = ErrorCount;
				}

				ErrorString += " (Last " + l.ToString("D") + "):\r\n";

				// Prints only the entries where ErrorCount - i is at most 5, that is the last five
				// in array order, oldest first. For example, with 8 errors it prints i = 3 to 7.
				foreach (Me20Error err in mME20ProgarmmerInfo.DeviceErrors)
				{
					if(!((ErrorCount - i) > 5))
					{
						ErrorString += "\tError: " + err.ErrorCode + ": " + err.ErrorMessage + "\r\n";
					}
					
					i++;
				}
			}
			else
			{
				ErrorString += ": No Errors Reported\r\n";
			}

			// Same per-calibration wording as PP4, but the lines are joined with
			// Environment.NewLine.
			if(mME20ProgarmmerInfo.LastConnectedVehicle.Calibrations.Length != 0)
			{
				foreach(Me20CalibrationInfo calInfo in mME20ProgarmmerInfo.LastConnectedVehicle.Calibrations)
				{
					string CalText = "?\t\t";

					if(calInfo.CalibrationName != null && calInfo.CalibrationName.Length > 0)
					{
						CalText = "\t" + calInfo.CalibrationName + "\t";
					}

					if(calInfo.IsRequired )
					{
						if(calInfo.IsSupported)
						{
							CalText += "Is Supported";
						}
						else
						{
							CalText += "Not Supported";
						}
					}
					else
					{
						CalText += "Is Supported";
					}
 
					Calibrations += CalText + System.Environment.NewLine;
				}
			}
			else
			{
				Calibrations =  "\tNo Calibrations Read";
			}

			txtStatus.Text  = this.SetCaption("Serial Number:",CaptionOffset,StringStartPos) + 
				this.mME20ProgarmmerInfo.SerialNumber.ToString() + "\r\n";
			
			txtStatus.Text += this.SetCaption("Part Number:",CaptionOffset,StringStartPos) +
				PartNumber + "\r\n";  

			txtStatus.Text += this.SetCaption("Main App Version:",CaptionOffset,StringStartPos) +
				MainExeVersion + "\r\n";  

			txtStatus.Text += this.SetCaption("Image Version:",CaptionOffset,StringStartPos) +
				ImageVersion + "\r\n";  

			if(UseCount != "")
			{
				txtStatus.Text += this.SetCaption("Usage Info:",CaptionOffset,StringStartPos) +
					UseCount + "\r\n";  
			}

			if(UseCredits != "")
			{
				txtStatus.Text += this.SetCaption("Remaining Credits:",CaptionOffset,StringStartPos) +
				UseCredits + "\r\n";
			}

			txtStatus.Text += this.SetCaption("Last Read VIN:",CaptionOffset,StringStartPos) + 
				LastReadVin + "\r\n";
			
			txtStatus.Text += this.SetCaption("Programmer Status:",CaptionOffset,StringStartPos) +
				ProgrammerStatus + "\r\n";

			txtStatus.Text += ErrorString;

			txtStatus.Text += "\r\nCalibration Info:" + "\r\n";
			txtStatus.Text += Calibrations + "\r\n";

			// This builder never shows the loader-file link.
			lnkViewTuneFileInfo.Visible = false;
		}

		/// <summary>
		/// Identical to SetControlsForME20, reading the same mME20* fields.
		/// </summary>
		private void SetControlsForSpectrum()
		{
			int StringStartPos = 21;
			int CaptionOffset = 19;
			string ProgrammerStatus = "";
			string PartNumber = "";
			string LastReadVin = "";
			string Calibrations = "";
			string ErrorString = "";
			string UseCount = "";
			string UseCredits = "";
			string MainExeVersion = "";
			string ImageVersion = "";
			

			if(mME20ProgarmmerInfo.PartNumber == null || mME20ProgarmmerInfo.PartNumber.Length == 0)
			{
				PartNumber = "?";
			}
			else
			{
				PartNumber = mME20ProgarmmerInfo.PartNumber;
			}

			if(this.mME20ImageVersion == null || this.mME20ImageVersion.Length == 0)
			{
				ImageVersion = "?.?.?";
			}
			else
			{
				ImageVersion = this.mME20ImageVersion;
			}

			if(this.mME20MainExeVersion == null || this.mME20MainExeVersion.Length == 0)
			{
				MainExeVersion = "?.?.?";
			}
			else
			{
				MainExeVersion = this.mME20MainExeVersion;
			}

			if(mME20ProgarmmerInfo.LastConnectedVehicle.VIN == null || mME20ProgarmmerInfo.LastConnectedVehicle.VIN.Length == 0)
			{
				LastReadVin = "A VIN Has Not Been Read";
			}
			else
			{
				LastReadVin = mME20ProgarmmerInfo.LastConnectedVehicle.VIN;
			}

			if(mME20ProgarmmerInfo.IsMultiLoadPart == true)
			{
				UseCount = this.mME20ProgarmmerInfo.MultiUse.VinUseInfo.UseCount.ToString();
				UseCredits = this.mME20ProgarmmerInfo.MultiUse.VinUseInfo.RemainingUses.ToString();
			}

			if(mME20ProgarmmerInfo.ProgrammerStatus == 0)
			{
				ProgrammerStatus = "Not Programmed";
			}
			else
			{
				ProgrammerStatus = "Programmed";
			}

			ErrorString = "\r\nProgrammer Error History";
			int ErrorCount = mME20ProgarmmerInfo.DeviceErrors.Length;
			if(ErrorCount > 0)
			{
				int i = 0;
				int l = 5;

				if(ErrorCount < 5)
				{
					l = ErrorCount;
				}

				ErrorString += " (Last " + l.ToString("D") + "):\r\n";

				foreach (Me20Error err in mME20ProgarmmerInfo.DeviceErrors)
				{
					if(!((ErrorCount - i) > 5))
					{
						ErrorString += "\tError: " + err.ErrorCode + ": " + err.ErrorMessage + "\r\n";
					}
					
					i++;
				}
			}
			else
			{
				ErrorString += ": No Errors Reported\r\n";
			}

			if(mME20ProgarmmerInfo.LastConnectedVehicle.Calibrations.Length != 0)
			{
				foreach(Me20CalibrationInfo calInfo in mME20ProgarmmerInfo.LastConnectedVehicle.Calibrations)
				{
					string CalText = "?\t\t";

					if(calInfo.CalibrationName != null && calInfo.CalibrationName.Length > 0)
					{
						CalText = "\t" + calInfo.CalibrationName + "\t";
					}

					if(calInfo.IsRequired )
					{
						if(calInfo.IsSupported)
						{
							CalText += "Is Supported";
						}
						else
						{
							CalText += "Not Supported";
						}
					}
					else
					{
						CalText += "Is Supported";
					}
 
					Calibrations += CalText + System.Environment.NewLine;
				}
			}
			else
			{
				Calibrations =  "\tNo Calibrations Read";
			}

			txtStatus.Text  = this.SetCaption("Serial Number:",CaptionOffset,StringStartPos) + 
				this.mME20ProgarmmerInfo.SerialNumber.ToString() + "\r\n";
			
			txtStatus.Text += this.SetCaption("Part Number:",CaptionOffset,StringStartPos) +
				PartNumber + "\r\n";  

			txtStatus.Text += this.SetCaption("Main App Version:",CaptionOffset,StringStartPos) +
				MainExeVersion + "\r\n";  

			txtStatus.Text += this.SetCaption("Image Version:",CaptionOffset,StringStartPos) +
				ImageVersion + "\r\n";  

			if(UseCount != "")
			{
				txtStatus.Text += this.SetCaption("Usage Info:",CaptionOffset,StringStartPos) +
					UseCount + "\r\n";  
			}

			if(UseCredits != "")
			{
				txtStatus.Text += this.SetCaption("Remaining Credits:",CaptionOffset,StringStartPos) +
					UseCredits + "\r\n";
			}

			txtStatus.Text += this.SetCaption("Last Read VIN:",CaptionOffset,StringStartPos) + 
				LastReadVin + "\r\n";
			
			txtStatus.Text += this.SetCaption("Programmer Status:",CaptionOffset,StringStartPos) +
				ProgrammerStatus + "\r\n";

			txtStatus.Text += ErrorString;

			txtStatus.Text += "\r\nCalibration Info:" + "\r\n";
			txtStatus.Text += Calibrations + "\r\n";

			lnkViewTuneFileInfo.Visible = false;
		}

		/// <summary>
		/// Returns CaptionText right-aligned so it ends at column offset, then pads so the value
		/// starts after column NextStringStart. This alignment relies on the Courier New monospaced
		/// font set on txtStatus.
		/// </summary>
		private string SetCaption(string CaptionText, int offset, int NextStringStart)
		{
			string pad = "";
			try
			{
				int temp = 0;

				// A caption longer than offset leaves temp negative and gets no leading spaces.
				// The negative value still feeds the trailing-space formula below.
				temp = offset - CaptionText.Length;
				if(temp > 0)
				{
					for (int iCount = 0; iCount < temp; iCount++)
					{
						pad += " ";
					}
				}

				pad += CaptionText;

				// This simplifies to NextStringStart - 1 - offset whenever the caption is shorter
				// than offset. So 21/21 gives no trailing space and 19/21 gives one.
				temp = (NextStringStart - CaptionText.Length - 1) - temp;
				if(temp > 0)
				{
					for (int iCount = 0; iCount < temp; iCount++)
					{
						pad += " ";
					}
				}
			}
			catch(Exception)
			{
				// A null CaptionText throws on Length, and the caller then gets a single space
				// instead of a caption.
				return " ";
			}

			return pad;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container, which owns the ImageList and ToolTip, only on
			// explicit disposal.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDeviceInfo));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnClose = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.lnkCopyToClipboard = new System.Windows.Forms.LinkLabel();
			this.txtStatus = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.lnkViewTuneFileInfo = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// btnClose
			// 
			this.btnClose.Location = new System.Drawing.Point(381, 331);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(73, 23);
			this.btnClose.TabIndex = 14;
			this.btnClose.Text = "&Close";
			this.toolTip1.SetToolTip(this.btnClose, @"Closes this window.");
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// toolTip1
			// 
			this.toolTip1.ToolTipTitle = "Programmer Status Information";
			// 
			// lnkCopyToClipboard
			// 
			this.lnkCopyToClipboard.AutoSize = true;
			this.lnkCopyToClipboard.Location = new System.Drawing.Point(9, 331);
			this.lnkCopyToClipboard.Name = "lnkCopyToClipboard";
			this.lnkCopyToClipboard.Size = new System.Drawing.Size(116, 13);
			this.lnkCopyToClipboard.TabIndex = 20;
			this.lnkCopyToClipboard.TabStop = true;
			this.lnkCopyToClipboard.Text = "Copy Info To ClipBoard";
			this.lnkCopyToClipboard.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCopyToClipboard_LinkClicked);
			// 
			// txtStatus
			// 
			this.txtStatus.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.txtStatus.Location = new System.Drawing.Point(12, 21);
			this.txtStatus.Multiline = true;
			this.txtStatus.Name = "txtStatus";
			this.txtStatus.ReadOnly = true;
			this.txtStatus.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtStatus.Size = new System.Drawing.Size(442, 304);
			this.txtStatus.TabIndex = 25;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(172, 13);
			this.label1.TabIndex = 26;
			this.label1.Text = "Programmer Information and Status";
			// 
			// lnkViewTuneFileInfo
			// 
			this.lnkViewTuneFileInfo.AutoSize = true;
			this.lnkViewTuneFileInfo.Location = new System.Drawing.Point(153, 331);
			this.lnkViewTuneFileInfo.Name = "lnkViewTuneFileInfo";
			this.lnkViewTuneFileInfo.Size = new System.Drawing.Size(98, 13);
			this.lnkViewTuneFileInfo.TabIndex = 27;
			this.lnkViewTuneFileInfo.TabStop = true;
			this.lnkViewTuneFileInfo.Text = "View Tune File Info";
			this.lnkViewTuneFileInfo.Visible = false;
			this.lnkViewTuneFileInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkViewTuneFileInfo_LinkClicked);
			// 
			// frmDeviceInfo
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(465, 366);
			this.Controls.Add(this.lnkViewTuneFileInfo);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtStatus);
			this.Controls.Add(this.lnkCopyToClipboard);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmDeviceInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Device & Status Information";
			this.Load += new System.EventHandler(this.frmDeviceInfo_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Passing true asks the clipboard to keep the text after this application exits.
		/// </summary>
		private void lnkCopyToClipboard_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			System.Windows.Forms.Clipboard.SetDataObject(txtStatus.Text,true);
		}

		private void lnkViewTuneFileInfo_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{

			// Opens the tune-file dialog modally over this form, passing the same array reference
			// the caller supplied.
			frmTuneFIleInfo TuneFileInfoDlg = new frmTuneFIleInfo(mInstalledLoaderFiles);
			TuneFileInfoDlg.ShowDialog(this);
		}


	}
}
