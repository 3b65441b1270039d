/*
 * Lets the user narrow a vehicle table step by step, year then make then model then engine, and
 * returns the software platform row that matches the four choices. Each step filters the same
 * source table by the ids already chosen, keeps the distinct id and text pairs, and binds them to
 * the next combo box; a step with just one choice fills itself and moves on to the next. The
 * handler for each combo clears every box after it, so a box is only filled from the choices
 * before it. The caller reads the result from the properties after the form closes: the chosen
 * row's values after a confirmed Select, -1 after a confirmed Cancel, and 0 with empty text after
 * any error.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;


namespace DeviceInternetUpdate_Net2
{
    public partial class frmYMMESelection : Form
    {
        #region Define Public Variables and Access Procedires

        /// <summary>
        /// Stays 0 until a confirmed Select or Cancel; set to -1 by Cancel and back to 0 by any
        /// caught exception, so callers can tell the three outcomes apart.
        /// </summary>
        private int mSelectedSwPlatforId = 0;
        /// <summary>
        /// Same sentinels as mSelectedSwPlatforId: the row's SwPlatFormEnumValue, -1 on Cancel, 0
        /// on error.
        /// </summary>
        private int mSelectedPlatformEnumValue = 0;
        /// <summary>
        /// Used only as a filter value to find a description for the platform already in use; it is
        /// not checked against the table.
        /// </summary>
        private int mCurrentPlatformEnumValue = 0;
        private string mSelectedPlatformDescription = "";
        private string mCurrentPlatformDescription = "";
        /// <summary>
        /// Source rows for every step; the columns read are YearId, Year, MakeId, Make, ModelId,
        /// Model, EngineId, Engine, SwPlatformId, SwPlatFormEnumValue and PlatformDescription.
        /// </summary>
        private DataTable mYmmeDataTable = new DataTable();

        public int SelectedSwPlatformId
        {
            get { return mSelectedSwPlatforId; }            
        }

        public int SelectedPlatformEnumValue
        {
            get { return mSelectedPlatformEnumValue; }
        }

        /// <summary>
        /// Setting this after construction only changes the lookups done by later Select or Cancel
        /// clicks.
        /// </summary>
        public int CurrentPlatformEnumValue
        {
            get { return mCurrentPlatformEnumValue; }
            set { mCurrentPlatformEnumValue = value; }
        }

        /// <summary>
        /// Filled by btnSelect_Click or btnCancel_Click from the PlatformDescription of a row whose
        /// SwPlatFormEnumValue equals CurrentPlatformEnumValue; empty if no row matches.
        /// </summary>
        public string CurrentPlatformDescription
        {
            get { return mCurrentPlatformDescription; }
        }

        public string SelectedPlatformDescription
        {
            get { return mSelectedPlatformDescription; }
        }

        /// <summary>
        /// Setting a new table after construction does not rebind the year list; the later steps
        /// and Select do read the new table.
        /// </summary>
        public DataTable YmmeDataTable
        {
            get { return mYmmeDataTable; }
            set { mYmmeDataTable = value; }
        }

        #endregion

        #region DataView and DataTable Declarations
        /// <summary>
        /// One view per step, each pointed at mYmmeDataTable and given its own RowFilter;
        /// mSwPlatfromsToYmmeDv is only given a table in btnSelect_Click.
        /// </summary>
        DataView mYearsDv = new DataView();
        DataView mMakesDv = new DataView();
        DataView mModelsDv = new DataView();
        DataView mEnginesDv = new DataView();
        DataView mSwPlatfromsToYmmeDv = new DataView();

        /// <summary>
        /// Distinct id and text tables built from the views and bound to the combo boxes; the first
        /// row of each may be an added placeholder with id 0.
        /// </summary>
        DataTable mYearsDt = new DataTable();
        DataTable mMakesDt = new DataTable();
        DataTable mModelsDt = new DataTable();
        DataTable mEnginesDt = new DataTable();
        DataTable mSwPlatformsToYmmeDt = new DataTable();
        #endregion

        #region Error variables
        Exception mException = new Exception();
        int mLastErrorCode = 0;

        public Exception LastException
        { get { return mException; } }

        public int LastErrorCode
        { get { return mLastErrorCode; } }
        #endregion

        /// <summary>
        /// The table and current enum value must be stored before SetupYears runs, since it reads
        /// mYmmeDataTable straight away.
        /// </summary>
        public frmYMMESelection(DataTable Ymme_DataTable, int CurrentSwPlatformEnumValue)
        {
            mYmmeDataTable = Ymme_DataTable;
            mCurrentPlatformEnumValue = CurrentSwPlatformEnumValue;

            // Controls must exist before SetupYears binds the year list.
            InitializeComponent();
            SetupYears();
        }

        /// <summary>
        /// Fills the year list from the whole table; if it fails, the wrapped exception is rethrown
        /// out of the constructor, so creating the form fails.
        /// </summary>
        private void SetupYears()
        {
            try
            {
                cmbMakes.Enabled = false;
                cmbModels.Enabled = false;
                cmbEngines.Enabled = false;

                // With no RowFilter set, the view exposes every row of the table.
                mYearsDv.Table = mYmmeDataTable;

                // ToTable with distinct true keeps one row per YearId and Year pair, so many
                // vehicles of one year give one entry.
                mYearsDt = mYearsDv.ToTable(true, new string[] { "YearId", "Year" });

                // Unlike the later steps, the year list always gets the placeholder, even when
                // only one year exists, so the user must always pick a year.
                DataRow dr = mYearsDt.NewRow();
                dr[0] = 0;
                dr[1] = "Select Year";
                mYearsDt.Rows.InsertAt(dr, 0);

                // Binding selects the first item, the placeholder, so SelectedIndex starts at 0.
                cmbYears.DataSource = mYearsDt;
                cmbYears.DisplayMember = "Year";
                cmbYears.ValueMember = "YearId";
                // Attached after binding, so the binding itself does not start the cascade;
                // SetupYears runs once, so this is attached once.
                cmbYears.SelectedIndexChanged += new System.EventHandler(this.cmbYears_SelectedIndexChanged);

                cmbYears.Focus();
            }
            catch (Exception exc)
            {
                // Every catch in this form follows the same steps: clear the selection fields to 0
                // and empty text, close the form, show the error, and rethrow the exception
                // wrapped with the same message.
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List", 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }
        }


        /// <summary>
        /// Resets the three later steps on any year change, then rebuilds makes only for a real
        /// year; index 0 is the placeholder.
        /// </summary>
        private void cmbYears_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Clearing a bound list can raise that box's own SelectedIndexChanged; those
                // handlers then see index -1 and only clear further, so the order here is
                // harmless.
                cmbMakes.Enabled = false;
                cmbMakes.DataSource = null;
                cmbModels.Enabled = false;
                cmbModels.DataSource = null;
                cmbEngines.Enabled = false;
                cmbEngines.DataSource = null;
                btnSelect.Enabled = false;

                if (cmbYears.SelectedIndex > 0)
                {
                    SetupMakes();
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// Builds the make list for the chosen year and, when only one make is left, goes straight
        /// on to the models.
        /// </summary>
        private void SetupMakes()
        {
            try
            {
                // Detaching before rebinding keeps the binding from firing the handler and stops
                // the handler being attached more than once, since this method runs on every year
                // change.
                cmbMakes.SelectedIndexChanged -= new System.EventHandler(this.cmbMakes_SelectedIndexChanged);
                cmbModels.Enabled = false;
                cmbEngines.Enabled = false;

                mMakesDv.Table = mYmmeDataTable;
                // Ids are written as quoted strings; for YearId 2010 the filter is YearId =
                // '2010', which the DataView expression compares after converting to the column's
                // type.
                mMakesDv.RowFilter = "YearId = '" + cmbYears.SelectedValue.ToString() + "'";
                // Distinct on MakeId and Make, so the placeholder's 0 goes into a column of the
                // same type as MakeId.
                mMakesDt = mMakesDv.ToTable(true, new string[] { "MakeId", "Make" });

                // Only add the placeholder when there is a real choice; for makes {3, 5} the table
                // becomes [0 Select Make, 3, 5] with 3 rows.
                if (mMakesDt.Rows.Count > 1)
                {
                    DataRow dr = mMakesDt.NewRow();
                    dr[0] = 0;
                    dr[1] = "Select Make";
                    mMakesDt.Rows.InsertAt(dr, 0);
                }

                // Binding selects row 0, which is the placeholder when one was added, or the only
                // make otherwise.
                cmbMakes.DataSource = mMakesDt;
                cmbMakes.DisplayMember = "Make";
                cmbMakes.ValueMember = "MakeId";
                cmbMakes.Enabled = true;
                
                // Attached after binding, so building the list never runs the handler itself.
                cmbMakes.SelectedIndexChanged += new System.EventHandler(this.cmbMakes_SelectedIndexChanged);

                // A count of 1 means a single make and no placeholder; that make is already
                // selected, so SetupModels can read it as SelectedValue. A count of 0 also lands
                // in the else branch and leaves an empty list.
                if (mMakesDt.Rows.Count == 1)
                {
                    SetupModels();
                }
                else
                {
                    cmbMakes.Focus();
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }
        }

        /// <summary>
        /// Resets models, engines and Select, then rebuilds models only when a real make (index
        /// above 0) is chosen.
        /// </summary>
        private void cmbMakes_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                cmbModels.Enabled = false;
                cmbModels.DataSource = null;
                cmbEngines.Enabled = false;
                cmbEngines.DataSource = null;
                btnSelect.Enabled = false;

                if (cmbMakes.SelectedIndex > 0)
                {
                    SetupModels();
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }

        }
        
        /// <summary>
        /// Same pattern as SetupMakes, one level down, filtered by both year and make.
        /// </summary>
        private void SetupModels()
        {
            try
            {
                cmbModels.SelectedIndexChanged -= new System.EventHandler(this.cmbModels_SelectedIndexChanged);
                cmbEngines.Enabled = false;

                mModelsDv.Table = mYmmeDataTable;
                // Reads SelectedValue from both earlier boxes, so it must only run once both hold
                // a real choice or a single auto-selected item.
                mModelsDv.RowFilter = "YearId = '" + cmbYears.SelectedValue.ToString() + 
                                        "' AND MakeId = '" + cmbMakes.SelectedValue.ToString() + "'";
                mModelsDt = mModelsDv.ToTable(true, new string[] { "ModelId", "Model" });

                // Placeholder only when more than one distinct model matches the year and make.
                if (mModelsDt.Rows.Count > 1)
                {
                    DataRow dr = mModelsDt.NewRow();
                    dr[0] = 0;
                    dr[1] = "Select Model";
                    mModelsDt.Rows.InsertAt(dr, 0);
                }

                cmbModels.DataSource = mModelsDt;
                cmbModels.DisplayMember = "Model";
                cmbModels.ValueMember = "ModelId";
                cmbModels.Enabled = true;

                cmbModels.SelectedIndexChanged += new System.EventHandler(this.cmbModels_SelectedIndexChanged);

                // A single model without a placeholder moves straight on to the engines.
                if (mModelsDt.Rows.Count == 1)
                {
                    SetupEngines();
                }
                else
                {
                    cmbModels.Focus();
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }

        }

        /// <summary>
        /// Resets engines and Select, then builds engines only for a real model.
        /// </summary>
        private void cmbModels_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                cmbEngines.Enabled = false;
                cmbEngines.DataSource = null;
                btnSelect.Enabled = false;

                if (cmbModels.SelectedIndex > 0)
                {
                    SetupEngines();
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }

        }

        /// <summary>
        /// Builds the engine list for the chosen year, make and model and decides whether Select
        /// can be used yet.
        /// </summary>
        private void SetupEngines()
        {
            try
            {
                cmbEngines.SelectedIndexChanged -= new System.EventHandler(this.cmbEngines_SelectedIndexChanged);
                cmbEngines.Enabled = false;

                mEnginesDv.Table = mYmmeDataTable;
                // Filter on all three earlier ids, e.g. YearId = '2010' AND MakeId = '3' AND
                // ModelId = '12'.
                mEnginesDv.RowFilter = "YearId = '" + cmbYears.SelectedValue.ToString() +
                                        "' AND MakeId = '" + cmbMakes.SelectedValue.ToString() + "'" +
                                        " AND ModelId = '" + cmbModels.SelectedValue.ToString() + "'";
                mEnginesDt = mEnginesDv.ToTable(true, new string[] { "EngineId", "Engine" });

                if (mEnginesDt.Rows.Count > 1)
                {
                    DataRow dr = mEnginesDt.NewRow();
                    dr[0] = 0;
                    dr[1] = "Select Engine";
                    mEnginesDt.Rows.InsertAt(dr, 0);
                }

                cmbEngines.DataSource = mEnginesDt;
                cmbEngines.DisplayMember = "Engine";
                cmbEngines.ValueMember = "EngineId";
                cmbEngines.Enabled = true;

                cmbEngines.SelectedIndexChanged += new System.EventHandler(this.cmbEngines_SelectedIndexChanged);

                // One engine means no placeholder and the only engine is already selected, so
                // Select is enabled at once; otherwise the user must still pick.
                if (mEnginesDt.Rows.Count == 1)
                {
                    btnSelect.Enabled = true;
                }
                else
                {
                    btnSelect.Enabled = false;
                    cmbEngines.Focus();
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }

        }

        /// <summary>
        /// Enables Select for a real engine choice; the count check covers the one-engine list,
        /// where index 0 is a real engine rather than the placeholder.
        /// </summary>
        private void cmbEngines_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cmbEngines.SelectedIndex > 0 || mEnginesDt.Rows.Count == 1)
                {
                    btnSelect.Enabled = true;
                }
                else
                {
                    btnSelect.Enabled = false;
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }

        }

        /// <summary>
        /// Answering Cancel in the warning returns to the selector with nothing changed; answering
        /// OK records the -1 sentinels and closes.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, "A vehicle selection is required to complete the update process." +
                                        "\r\n\r\nSelect Ok to continue without updating." +
                                        "\r\nSelect Cancel to return to the vehicle selector.",
                                        "A vehicle was not selected.",
                                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
            {
                // -1 tells the caller the user chose to skip, unlike 0, which comes from an error.
                mSelectedSwPlatforId = -1;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = -1;

                // Looks up the current platform's description even on cancel, so the caller can
                // still show it.
                string lFilterExpression = "SwPlatFormEnumValue = '" + mCurrentPlatformEnumValue.ToString() + "'";
                try
                {
                    // The view is only given a table in btnSelect_Click; an empty result or any
                    // exception here leaves the description empty instead of stopping the close.
                    mSwPlatfromsToYmmeDv.RowFilter = lFilterExpression;

                    if (mSwPlatfromsToYmmeDv.Count > 0)
                    {
                        mCurrentPlatformDescription = mSwPlatfromsToYmmeDv[0]["PlatformDescription"].ToString();
                    }
                    else
                    {
                        mCurrentPlatformDescription = "";
                    }
                }
                catch
                {
                    mCurrentPlatformDescription = "";
                }

                this.Close();
            }
        }

        /// <summary>
        /// Finds the platform row for the four chosen ids, records it and the current platform's
        /// description, then asks for confirmation and closes only on Yes.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            try
            {
                // The engine id comes from the engine box, which holds a real engine whenever
                // Select is enabled.
                string lFilterExpression = "YearId = '" + cmbYears.SelectedValue.ToString() +
                                            "' AND MakeId = '" + cmbMakes.SelectedValue.ToString() + "'" +
                                            " AND ModelId = '" + cmbModels.SelectedValue.ToString() + "'" +
                                            " and EngineId = '" + cmbEngines.SelectedValue.ToString() + "'";

                // Built from the visible texts, e.g. Year 2010, Make A, Model B, Engine C gives
                // "2010 A B C" for the confirmation message.
                string lSelectedVehicle = cmbYears.Text.ToString() + " " + cmbMakes.Text + " " +
                                        cmbModels.Text + " " + cmbEngines.Text;

                // Binding the whole table here also makes the view usable by later Cancel clicks.
                mSwPlatfromsToYmmeDv.Table = mYmmeDataTable;
                mSwPlatfromsToYmmeDv.RowFilter = lFilterExpression;
                // Without distinct, all matching rows are copied; only the first one is read, so
                // if several match, the first wins.
                mSwPlatformsToYmmeDt = mSwPlatfromsToYmmeDv.ToTable();

                // Throws if no row matches or if the column is not Int32; the catch then resets
                // the fields and closes the form.
                mSelectedSwPlatforId = (int)mSwPlatformsToYmmeDt.Rows[0]["SwPlatformId"];
                mSelectedPlatformEnumValue = (int)mSwPlatformsToYmmeDt.Rows[0]["SwPlatFormEnumValue"];
                mSelectedPlatformDescription = mSwPlatformsToYmmeDt.Rows[0]["PlatformDescription"].ToString();

                // Reuses the same view with a new filter over the whole table to find any row of
                // the current platform.
                lFilterExpression = "SwPlatFormEnumValue = '" + mCurrentPlatformEnumValue.ToString() + "'";
                mSwPlatfromsToYmmeDv.RowFilter = lFilterExpression;
                if (mSwPlatfromsToYmmeDv.Count > 0)
                {
                    mCurrentPlatformDescription = mSwPlatfromsToYmmeDv[0]["PlatformDescription"].ToString();
                }
                else
                {
                    mCurrentPlatformDescription = "";
                }

                // On No the form stays open, but the selected fields already hold this vehicle's
                // values until a later Select or Cancel replaces them.
                if (MessageBox.Show(this, "You have chosen " + lSelectedVehicle + ".\r\nIs this correct?" + 
                                        "\r\n\r\nClick Yes if correct.\r\nClick No to go back and choose again",
                                        "Confirm Selection", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                mSelectedSwPlatforId = 0;
                mSelectedPlatformDescription = "";
                mSelectedPlatformEnumValue = 0;
                mCurrentPlatformDescription = "";
                this.Close();
                MessageBox.Show(this, "An error occurred getting supported application list." +
                                        "\r\nPlease try again. Contact tech support if the problem continues." +
                                        "\r\n\r\nError:\r\n" + exc.Message, "Unexpected Error Getting Application List",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new Exception(exc.Message, exc);
            }
        }
    }
}
