/*
 * Shows a dialog where the user picks a vehicle platform for a part from a DataTable the caller
 * supplies, and checks that choice against the last recorded VIN before the dialog closes. The
 * caller constructs the form with a part description, part number, current platform value and VIN,
 * assigns PlatformsDataTable, and then shows it. Load binds the list and preselects the current
 * value, and only after that subscribes to selection changes, so mPlatformHasChanged marks a
 * choice the user made. The OK handler asks for confirmation when nothing was picked, then runs
 * VerifyPlatform, which may prompt the user about VIN mismatches. Afterwards the caller reads
 * SelectedPlatform, NewPlatformDesc and the other properties.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

namespace DeviceInternetUpdate_Net2
{
	/// <summary>
	/// Summary description for frmPlatformSelection.
	/// </summary>
	public class frmPlatformSelection : System.Windows.Forms.Form
	{

		#region Private Data

		/// <summary>
		/// List source; it needs PlatformDescription and PlatformEnumValue columns, since Load
		/// binds to those names, and it must be assigned through PlatformsDataTable before the form
		/// loads.
		/// </summary>
		private System.Data.DataTable mPlatformDataTable;
		
		#endregion

		#region Private Controls

		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label lblPartDesc;
		private System.Windows.Forms.Label lblPartNumber;
		private System.Windows.Forms.ListBox lbPlatforms;
		private System.Windows.Forms.TextBox txtCurrentSelection;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Platform value that Load preselects by matching it against the PlatformEnumValue column.
		/// </summary>
		private int mCurrentSelection = 0;
		private string mCurrentPlatformDesc = "";
		private string mNewPlatformDesc = "";
		/// <summary>
		/// Set only by the selection-change handler, which is subscribed after Load's preselection,
		/// so true means the user picked a row.
		/// </summary>
		private bool mPlatformHasChanged = false;
		/// <summary>
		/// Upper-cased VIN; VerifyPlatform reads its characters at index 7 and 9 and skips all
		/// checks when it is shorter than ten characters.
		/// </summary>
		private string mVin = "";
		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Constructors and Destructor

		public frmPlatformSelection()
		{
			InitializeComponent();

			mPlatformDataTable = new DataTable();
		}

		/// <summary>
		/// Any exception here, including ToUpper on a null VIN, is caught and shown in a message
		/// box instead of being thrown, so construction still returns a form.
		/// </summary>
		public frmPlatformSelection(string PartDescription, string PartNumber, int CurrentSelection, string VIN)
		{
			try
			{
				InitializeComponent();

				mPlatformDataTable = new DataTable();

				lblPartDesc.Text	= PartDescription;
				lblPartNumber.Text	= PartNumber;
				mCurrentSelection	= CurrentSelection;
				// Upper-casing lets VerifyPlatform compare against upper-case letters only.
				mVin				= VIN.ToUpper();
			}
			catch(Exception err)
			{
				MessageBox.Show(this, "An error occurred initializing platform selection form.\n" +
					err.Source + "\n" + err.StackTrace,
					"Platform Selection Form Init Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Text of the row the user last picked; stays empty unless the selection changed after
		/// load.
		/// </summary>
		public string NewPlatformDesc
		{
			get{ return mNewPlatformDesc; }
			set{ mNewPlatformDesc = value; }
		}

		/// <summary>
		/// Description of the preselected row, captured in Load and quoted in the confirmation
		/// shown when OK is pressed without a new choice.
		/// </summary>
		public string CurrentPlatformDescription
		{
			get{return mCurrentPlatformDesc;}
			set{mCurrentPlatformDesc = value;}
		}

		public string SetPartNumber
		{
			get{return lblPartNumber.Text;}
			set{lblPartNumber.Text = value;}
		}

		public string SetPartDescription
		{
			get{return lblPartDesc.Text;}
			set{lblPartDesc.Text = value;}
		}

		public System.Data.DataTable PlatformsDataTable
		{
			get{return mPlatformDataTable;}
			set{mPlatformDataTable = value;}
		}

		public int SelectedPlatform
		{
			// Unboxes the selected row's PlatformEnumValue as int, so that column must hold int
			// values and a row must be selected.
			get{return (int) lbPlatforms.SelectedValue;}
		}

		public int SelectedPlatformIndex
		{
			// -1 when no row is selected.
			get{return lbPlatforms.SelectedIndex;}
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Determines if the platform selected
		/// </summary>
		bool VerifyPlatform()
		{
			// Returns true when the selection is accepted, either because no check applies or
			// because the user pressed OK on every mismatch prompt; Cancel on any prompt gives
			// false.
			bool blResult = false;
			string blMessage = "";

			// A VIN shorter than ten characters has no index 9, so verification is skipped and any
			// platform is accepted.
			if((mVin == "") || (mVin.Length < 10))
			{
				blResult = true;
			}
			else
			{
				// Only the values 497 and 369 are checked, and every other value falls to default
				// and is accepted. Both cases first test the tenth VIN character against an
				// allowed letter set, then test whether the eighth is '8' or 'L'.
				switch (SelectedPlatform)
				{
					case 497:
						// Example: for 497 with index 9 'G' and index 7 'L', no prompt appears and
						// the result is true; with index 9 'H' and index 7 '8', one year prompt
						// appears and OK gives true.
						if((mVin[9] == 'F') || (mVin[9] == 'G'))
						{
							if((mVin[7] != (char)'8') &&
								(mVin[7] != (char)'L'))
							{
								blMessage =
									"The selected platform is for GM Duaramax vehicles.\r\n" +
									"The VIN that was recorded from the last connected vehicle does not appear to be from a GM Duramax vehicle.\r\n\r\n";

								blMessage +=
									"To continue the update process using this platform select OK\r\n" +
									"To go back and selected another platform select Cancel";

								if(MessageBox.Show(this, blMessage, "Verify Selected Platform",
									MessageBoxButtons.OKCancel,
									MessageBoxIcon.Question) == DialogResult.OK)
								{
									blResult = true;
								}
								else
								{
									blResult = false;
								}
							}
							else
							{
								blResult = true;
							}
						}
						else
						{
							blMessage = "The selected platform's vehicle year range doesn't appear to match the year that was recorded from the last connected vehicle's VIN.\r\n\r\n";

							blMessage +=
								"To continue the update process using this platform select OK\r\n" +
								"To go back and selected another platform select Cancel";

							if(MessageBox.Show(this, blMessage, "Verify Selected Platform",
								MessageBoxButtons.OKCancel,
								MessageBoxIcon.Question) == DialogResult.OK)
							{
								// The engine check runs only after the user accepted the year
								// mismatch, so a VIN failing both tests shows two prompts in a
								// row.
								if((mVin[7] != (char)'8') &&
									(mVin[7] != (char)'L'))
								{
									blMessage =
										"The selected platform is for GM Duaramax vehicles.\r\n" +
										"The VIN that was recorded from the last connected vehicle does not appear to be from a GM Duramax vehicle.\r\n\r\n";

									blMessage +=
										"To continue the update process using this platform select OK\r\n" +
										"To go back and selected another platform select Cancel";

									if(MessageBox.Show(this, blMessage, "Verify Selected Platform",
										MessageBoxButtons.OKCancel,
										MessageBoxIcon.Question) == DialogResult.OK)
									{
										blResult = true;
									}
									else
									{
										blResult = false;
									}
								}
								else
								{
									blResult = true;
								}
							}
							else
							{
								blResult = false;
							}
						}
						break;
					case 369:
						// Same pattern as 497, but the allowed tenth characters are B, C, D and E.
						if(((mVin[9] == 'B') || (mVin[9] == 'C')	|| (mVin[9] == 'D')
								|| (mVin[9] == 'E')))
						{
							if((mVin[7] != (char)'8') &&
								(mVin[7] != (char)'L'))
							{
								blMessage =
									"The selected platform is for GM Duaramax vehicles.\r\n" +
									"The VIN that was recorded from the last connected vehicle does not appear to be from a GM Duramax vehicle.\r\n\r\n";

								blMessage +=
									"To continue the update process using this platform select OK\r\n" +
									"To go back and selected another platform select Cancel";

								if(MessageBox.Show(this, blMessage, "Verify Selected Platform",
									MessageBoxButtons.OKCancel,
									MessageBoxIcon.Question) == DialogResult.OK)
								{
									blResult = true;
								}
								else
								{
									blResult = false;
								}
							}
							else
							{
								blResult = true;
							}
						}
						else
						{
							blMessage = "The selected platform's vehicle year range doesn't appear to match the year that was recorded from the last connected vehicle's VIN.\r\n\r\n";

							blMessage +=
								"To continue the update process using this platform select OK\r\n" +
								"To go back and selected another platform select Cancel";

							if(MessageBox.Show(this, blMessage, "Verify Selected Platform",
								MessageBoxButtons.OKCancel,
								MessageBoxIcon.Question) == DialogResult.OK)
							{
								if((mVin[7] != (char)'8') &&
									(mVin[7] != (char)'L'))
								{
									blMessage =
										"The selected platform is for GM Duaramax vehicles.\r\n" +
										"The VIN that was recorded from the last connected vehicle does not appear to be from a GM Duramax vehicle.\r\n\r\n";

									blMessage +=
										"To continue the update process using this platform select OK\r\n" +
										"To go back and selected another platform select Cancel";

									if(MessageBox.Show(this, blMessage, "Verify Selected Platform",
										MessageBoxButtons.OKCancel,
										MessageBoxIcon.Question) == DialogResult.OK)
									{
										blResult = true;
									}
									else
									{
										blResult = false;
									}
								}
								else
								{
									blResult = true;
								}
							}
							else
							{
								blResult = false;
							}
						}
						break;
					default:
						blResult = true;
						break;
				}
			}

			return blResult;
		}
		#endregion

		#region Event Handlers

		/// <summary>
		/// The form closes only when VerifyPlatform returns true; a rejection leaves the dialog
		/// open so another row can be picked.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if(mPlatformHasChanged)
			{
				if(VerifyPlatform())
				{
					Close();
				}
				else
				{
					return;  //leaves for after selection change
				}
			}
			else
			{
				// Nothing was picked since load, so the user first confirms the preselected
				// description. No returns without closing, and Yes still goes through
				// VerifyPlatform.
				string blMessage = "A platform was not selected. " +
					"However, the default platform may be correct." +
					"Please verify that the platform " +
					"listed below matches the vehicle that is going to " +
					"be programmed.\r\n\r\n";

				blMessage += "Selected platform: " + mCurrentPlatformDesc + "\r\n";

				blMessage += "\r\nIf this is the correct platform click Yes." +
					"\r\nOtherwise click No to return to the select screen " +
					"to select the correct platform for the " +
					"vehicle being programmed.";

				if(MessageBox.Show(this, blMessage, "Verify Selected Platform",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.Yes)
				{
					if(VerifyPlatform())
					{
						Close();
					}
					else
					{
						return; //leaves the for after selection change
					}
				}
			}
		}

		private void frmPlatformSelection_Load(object sender, System.EventArgs e)
		{
			try{
				// DataSource, DisplayMember and ValueMember are set before SelectedValue so that
				// the lookup of mCurrentSelection uses the PlatformEnumValue column.
				lbPlatforms.DataSource		= mPlatformDataTable;
				lbPlatforms.DisplayMember	= "PlatformDescription";
				lbPlatforms.ValueMember		= "PlatformEnumValue";
				lbPlatforms.SelectedValue	= mCurrentSelection;

				// Text now holds the preselected row's description, which the no-change
				// confirmation in btnOk_Click quotes.
				mCurrentPlatformDesc		= lbPlatforms.Text;
				// The handler is subscribed here rather than in InitializeComponent, after the
				// preselection, so the programmatic selection does not set mPlatformHasChanged.
				lbPlatforms.SelectedIndexChanged +=new
					System.EventHandler(this.lbPlatforms_SelectedIndexChanged);
			}
			catch(Exception err)
			{
				MessageBox.Show(this, "An error occurred loading platform selection form.\n" +
					err.Source + "\n" + err.StackTrace,
					"Platform Selection Form Load Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Mirrors the chosen description into the read-only text box and NewPlatformDesc and sets
		/// the change flag, which makes btnOk_Click skip its confirmation prompt.
		/// </summary>
		private void lbPlatforms_SelectedIndexChanged(object sender,
			System.EventArgs e)
		{
			try
			{
				txtCurrentSelection.Text = lbPlatforms.Text;
				mNewPlatformDesc		 = lbPlatforms.Text;
				mPlatformHasChanged		 = true;
			}
			catch(Exception err)
			{
				MessageBox.Show(this, "An error occurred in platform selection form, platform " +
					"selection index change.\n" + err.Source + "\n" + err.StackTrace,
					"Platform Selection Index Change Error",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only on an explicit Dispose call, when disposing is
			// true.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOk = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.lblPartDesc = new System.Windows.Forms.Label();
			this.lblPartNumber = new System.Windows.Forms.Label();
			this.lbPlatforms = new System.Windows.Forms.ListBox();
			this.txtCurrentSelection = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// btnOk
			// 
			this.btnOk.Location = new System.Drawing.Point(247, 506);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(85, 28);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = "&OK";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(2, 89);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(344, 19);
			this.label1.TabIndex = 3;
			this.label1.Text = "Select the vehicle platform this programmer will be programming";
			this.label1.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(5, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(69, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Part Number:";
			this.label2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(5, 31);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(85, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Part Description:";
			this.label3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lblPartDesc
			// 
			this.lblPartDesc.Location = new System.Drawing.Point(89, 31);
			this.lblPartDesc.Name = "lblPartDesc";
			this.lblPartDesc.Size = new System.Drawing.Size(422, 13);
			this.lblPartDesc.TabIndex = 6;
			// 
			// lblPartNumber
			// 
			this.lblPartNumber.Location = new System.Drawing.Point(86, 9);
			this.lblPartNumber.Name = "lblPartNumber";
			this.lblPartNumber.Size = new System.Drawing.Size(327, 14);
			this.lblPartNumber.TabIndex = 7;
			this.lblPartNumber.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// lbPlatforms
			// 
			this.lbPlatforms.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lbPlatforms.FormattingEnabled = true;
			this.lbPlatforms.ItemHeight = 18;
			this.lbPlatforms.Location = new System.Drawing.Point(4, 111);
			this.lbPlatforms.Name = "lbPlatforms";
			this.lbPlatforms.Size = new System.Drawing.Size(566, 382);
			this.lbPlatforms.TabIndex = 0;
			// 
			// txtCurrentSelection
			// 
			this.txtCurrentSelection.BackColor = System.Drawing.Color.White;
			this.txtCurrentSelection.Location = new System.Drawing.Point(5, 66);
			this.txtCurrentSelection.Name = "txtCurrentSelection";
			this.txtCurrentSelection.ReadOnly = true;
			this.txtCurrentSelection.Size = new System.Drawing.Size(564, 20);
			this.txtCurrentSelection.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(5, 44);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(91, 19);
			this.label4.TabIndex = 10;
			this.label4.Text = "Current Selection:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// frmPlatformSelection
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(581, 546);
			this.ControlBox = false;
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txtCurrentSelection);
			this.Controls.Add(this.lbPlatforms);
			this.Controls.Add(this.lblPartNumber);
			this.Controls.Add(this.lblPartDesc);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "frmPlatformSelection";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Vehicle Platform Selection";
			this.Load += new System.EventHandler(this.frmPlatformSelection_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
