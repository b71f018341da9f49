/*
 * A Web Forms page for setting up a project on a job order: it checks the session, shows either an
 * input card for one job order or a searchable, pageable list of job orders, and then lets the
 * user enter project and stage details and add team members to a stage. The job order list is
 * fetched once by GetData into a ViewState DataSet, and FillGridView, paging, search and export
 * all read that cached copy. btnAssign_Click validates the project and stage inputs, loads
 * existing stage and member rows through GetProjectStageWiseMemberData, and opens the assign
 * popup. btnAddMember_Click repeats those checks and then checks the member. It reuses summary ids
 * found in the cached stage and member DataSet, or creates new summary rows, and saves up to three
 * rows in one transaction. GetProjectStageWiseMemberData must therefore run before each add so
 * that existing summaries are reused rather than inserted again.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

public partial class PMS_ProjectCreation : System.Web.UI.Page
{
    #region --Local Consants

    /// <summary>
    /// Keys into ViewState, one for each property in the ViewState region; each property reads and
    /// writes only through its own key.
    /// </summary>
    private const string kMasterDataSet = "vsMasterDataSet";
    private const string kDataSet = "vsDataSet";
    private const string kMasterID = "vsMasterID";
    private const string kProjectStageID = "vsProjectStageID";
    private const string kProjectStageWiseMemberDataDataSet = "vsProjectStageWiseMemberDataDataSet";

    #endregion --Local Consants

    #region ViewState

    /// <summary>
    /// Selected job order id, kept across postbacks. The getter parses the stored value's string
    /// form back into a Guid and returns Guid.Empty when nothing is stored. lnkUpdate_Click sets it
    /// and ViewRecord filters on it.
    /// </summary>
    private Guid vsMasterID
    {
        get
        {
            if (ViewState[kMasterID] != null)
                return new Guid(this.ViewState[kMasterID].ToString());
            else
                return Guid.Empty;
        }
        set
        {
            this.ViewState[kMasterID] = value;
        }
    }

    /// <summary>
    /// Same storage pattern as vsMasterID: a Guid round-tripped through ViewState, read back as
    /// Guid.Empty when absent.
    /// </summary>
    private Guid vsProjectStageID
    {
        get
        {
            if (ViewState[kProjectStageID] != null)
                return new Guid(this.ViewState[kProjectStageID].ToString());
            else
                return Guid.Empty;
        }
        set
        {
            this.ViewState[kProjectStageID] = value;
        }
    }

    /// <summary>
    /// Job order list from GetData, cached in ViewState so paging, search and export do not fetch
    /// it again. Because it lives in ViewState, the whole DataSet is serialised into every page
    /// response.
    /// </summary>
    private DataSet vsMasterDataSet
    {
        get
        {
            if (ViewState[kMasterDataSet] != null)
                return ViewState[kMasterDataSet] as DataSet;
            else
                return null;
        }
        set
        {
            ViewState[kMasterDataSet] = value;
        }
    }

    private DataSet vsDataSet
    {
        get
        {
            if (ViewState[kMasterDataSet] != null)
                return ViewState[kDataSet] as DataSet;
            else
                return null;
        }
        set
        {
            ViewState[kDataSet] = value;
        }
    }

    /// <summary>
    /// Result of GetProjectStageWiseMemberData. Table 0 holds stage rows for grdProjectStage and
    /// supplies ProjectCreationSummaryID; table 1 holds member rows for grdMember and supplies
    /// ProjectStageSummaryID. btnAddMember_Click reads both to decide whether summary rows must be
    /// inserted.
    /// </summary>
    private DataSet vsProjectStageWiseMemberDataDataSet
    {
        get
        {
            if (ViewState[kProjectStageWiseMemberDataDataSet] != null)
                return ViewState[kProjectStageWiseMemberDataDataSet] as DataSet;
            else
                return null;
        }
        set
        {
            ViewState[kProjectStageWiseMemberDataDataSet] = value;
        }
    }

    #endregion ViewState

    #region --Form Events--

    /// <summary>
    /// Runs on every request. The session check, the Enter-key wiring and hiding the message box
    /// happen on each postback; loading and binding the data happens only on the first request.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // An empty company name in the session is treated as no login.
            if (string.IsNullOrEmpty(CeaseFireLibrary.SessionManager.CompanyName))
            {
                Response.Redirect("~/LogIn.aspx");
            }
            SetCtrlFocus();
            // Hidden on each request, so a message appears only on the request that calls Show.
            MessageBox.Visible = false;
            if (!this.Page.IsPostBack)
            {
                string pageHeader = CeaseFireLibrary.Helper.GetMenuName("PROJECT MANAGEMENT");
                string strParentMenuName = CeaseFireLibrary.Helper.GetMenuNameWithParentMenuName("PROJECT MANAGEMENT");
                if (!string.IsNullOrEmpty(pageHeader))
                {
                    lblheader.Text = pageHeader;
                }
                // A non-empty JobOrderID in the query string opens the input card directly. A
                // missing id, or an id that returns no detail row, shows an error and the list
                // card instead.
                if ((Request.QueryString["JobOrderID"] != null) && (Request.QueryString["JobOrderID"] != string.Empty))
                {
                    Card(true);
                    // Only the first row of the first table is read; it fills the order code, name
                    // and address labels that later validation and lookups depend on.
                    DataSet MasterDataSet = CeaseFireLibrary.InformationManager.GetPMSJobOrderDetail(CeaseFireLibrary.GenericConversion.ConvertToGUID(Request.QueryString["JobOrderID"]));
                    if (MasterDataSet != null && MasterDataSet.Tables.Count > 0 && MasterDataSet.Tables[0].Rows.Count > 0)
                    {
                        lblOrderCode.Text = MasterDataSet.Tables[0].Rows[0]["Order Code"].ToString();
                        lblCustomerName.Text = MasterDataSet.Tables[0].Rows[0]["Order Name"].ToString();
                        lblAddress.Text = MasterDataSet.Tables[0].Rows[0]["Address"].ToString();
                    }
                    else
                    {
                        MessageBox.Show(Message.MessageType.Error, "Job Order Detail Not Found !");
                        Card(false);
                    }
                }
                else
                {
                    MessageBox.Show(Message.MessageType.Error, "Job Order Detail Not Found !");
                    Card(false);
                }
                // The popup is hidden and the list is loaded and bound whichever card is shown, so
                // Back and Cancel find a populated grid.
                mpeAssign.Hide();
                GetData();
                FillGridView();
                txtProjectName.Focus();
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    #endregion --Form Events--

    /// <summary>
    /// Shows exactly one of the two panels: true shows the input card, false shows the list card.
    /// </summary>
    private void Card(bool flag)
    {
        try
        {
            cardInput.Visible = flag;
            cardList.Visible = !flag;
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Fetches job orders for the session's office, passing the head-office flag, and caches them.
    /// It is called on first load and by Back; search and paging only rebind this cache.
    /// </summary>
    private void GetData()
    {
        try
        {
            vsMasterDataSet = CeaseFireLibrary.InformationManager.GetJobOrderMaster(CeaseFireLibrary.SessionManager.OfficeID, CeaseFireLibrary.SessionManager.IsHeadOffice);
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Binds the cached list in one of three ways: filtered by the search text, unfiltered, or
    /// empty. The export link is visible only when rows are bound. For search text AB the filter is
    /// [Order Name] like 'AB%', a prefix match.
    /// </summary>
    private void FillGridView()
    {
        try
        {
            if (vsMasterDataSet != null && vsMasterDataSet.Tables.Count > 0 && vsMasterDataSet.Tables[0].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // Doubling single quotes keeps the text inside the Select literal: O'Neil
                    // becomes 'O''Neil%'.
                    DataRow[] dr = vsMasterDataSet.Tables[0].Select("[Order Name] like '" + txtSearch.Text.Replace("'", "''") + "%'");
                    if (dr != null && dr.Length > 0)
                    {
                        grdMasterView.DataSource = dr.CopyToDataTable();
                        grdMasterView.DataBind();
                        lnkExport.Visible = true;
                    }
                    else
                    {
                        grdMasterView.DataSource = null;
                        grdMasterView.DataBind();
                        lnkExport.Visible = false;
                    }
                }
                else
                {
                    // Binding the DataSet itself lets the GridView use its first table.
                    grdMasterView.DataSource = vsMasterDataSet;
                    grdMasterView.DataBind();
                    lnkExport.Visible = true;
                }
            }
            else
            {
                grdMasterView.DataSource = null;
                grdMasterView.DataBind();
                lnkExport.Visible = false;
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    #region Grid

    /// <summary>
    /// The link's CommandArgument carries the job order id. vsMasterID must be set before
    /// ViewRecord, because ViewRecord filters on it. The input card then opens with all fields
    /// enabled and with project name and stage cleared.
    /// </summary>
    protected void lnkUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            LinkButton lnkUpdate = sender as LinkButton;
            vsMasterID = CeaseFireLibrary.GenericConversion.ConvertToGUID(lnkUpdate.CommandArgument);
            ViewRecord();
            SetCtrlFocus();
            DisableEnable(true);
            Card(true);
            txtProjectName.Text = string.Empty;
            txtProjectStage.Text = string.Empty;
            txtProjectName.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }

    /// <summary>
    /// Command names are compared upper-cased, so View and VIEW are treated alike. CommandSource is
    /// cast to LinkButton for these four commands, and any cast failure is reported through the
    /// catch.
    /// </summary>
    protected void grdMasterView_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            if ((e.CommandName.ToUpper() == "VIEW") || (e.CommandName.ToUpper() == "DELETE") || (e.CommandName.ToUpper() == "EDIT") || (e.CommandName.ToUpper() == "UPDATE"))
            {
                string test = ((System.Web.UI.WebControls.LinkButton)(e.CommandSource)).Text;
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtProjectName.Focus();
        }
    }

    /// <summary>
    /// An empty handler is enough for the GridView not to throw when a Delete command raises
    /// RowDeleting on a grid bound without a data source control.
    /// </summary>
    protected void grdMasterView_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
    }

    /// <summary>
    /// Sets the new page and then rebinds through FillGridView, so the current search filter stays
    /// applied across pages. Nothing happens when no list is cached.
    /// </summary>
    protected void grdMasterView_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            if (vsMasterDataSet != null)
            {
                grdMasterView.PageIndex = e.NewPageIndex;
                FillGridView();
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtProjectName.Focus();
        }
    }

    /// <summary>
    /// Hides the cell at index 2 in header and data rows alike, so the column stays in the bound
    /// data but is not displayed. A row with fewer than three cells throws, and the catch reports
    /// it.
    /// </summary>
    protected void grdMasterView_RowCreated(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if ((e.Row.RowType == DataControlRowType.DataRow) || (e.Row.RowType == DataControlRowType.Header))
            {
                e.Row.Cells[2].Visible = false;
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtProjectName.Focus();
        }
    }

    #endregion Grid

    /// <summary>
    /// Looks up the selected job order in the cached list and copies its order code, name and
    /// address into the labels. With no match the labels keep their previous text. A null cache
    /// throws, and the full exception text is shown.
    /// </summary>
    private void ViewRecord()
    {
        try
        {
            // The Guid is put into the filter in its string form and compared with the JobOrderID
            // column.
            DataRow[] dr = vsMasterDataSet.Tables[0].Select("[JobOrderID]= '" + vsMasterID + "'");
            if (dr != null && dr.Length > 0)
            {
                lblOrderCode.Text = dr[0]["Order Code"].ToString();
                lblCustomerName.Text = dr[0]["Order Name"].ToString();
                lblAddress.Text = dr[0]["Address"].ToString();
                txtProjectName.Focus();
                SetCtrlFocus();
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }

    /// <summary>
    /// Sets Enabled on all thirteen project, stage and member text boxes together; every call shown
    /// passes true.
    /// </summary>
    private void DisableEnable(bool flag)
    {
        txtProjectName.Enabled = flag;
        txtProjectOwner.Enabled = flag;
        txtStartDate.Enabled = flag;
        txtEndDate.Enabled = flag;
        txtRemarks.Enabled = flag;
        txtProjectStage.Enabled = flag;
        txtSequence.Enabled = flag;
        txtDependentOn.Enabled = flag;
        txtProjectStageStartDate.Enabled = flag;
        txtProjectStageEndDate.Enabled = flag;
        txtMemberName.Enabled = flag;
        txtEmailID.Enabled = flag;
        txtPhoneNo.Enabled = flag;
    }

    #region Search, Export

    /// <summary>
    /// Exports the cached order list with a leading 1-based SL# column, so three rows get SL# 1, 2
    /// and 3. A search that matches nothing exports the headings alone.
    /// </summary>
    protected void lnkExport_Click(object sender, EventArgs e)
    {
        try
        {
            if (vsMasterDataSet != null)
            {
                // Clone copies only the schema, which is what remains when the filtered search
                // finds nothing.
                DataTable dtExcel = vsMasterDataSet.Tables[0].Clone();
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // The export filter runs on Order Name, as in FillGridView.
                    DataRow[] dr = vsMasterDataSet.Tables[0].Select("[Order Name] like '" + txtSearch.Text.Replace("'", "''") + "%'");
                    if (dr != null && dr.Length > 0)
                    {
                        dtExcel = dr.CopyToDataTable();
                    }
                }
                else
                {
                    // A copy is used so that adding the SL# column does not change the cached
                    // table stored in ViewState.
                    dtExcel = vsMasterDataSet.Tables[0].Copy();
                }
                // SetOrdinal(0) moves the new column to the front.
                dtExcel.Columns.Add("SL#", typeof(System.Int32)).SetOrdinal(0);
                // column order number
                for (int i = 0; i < dtExcel.Rows.Count; i++)
                {
                    dtExcel.Rows[i]["SL#"] = i + 1;
                }
                // The ProjectStageID column, if present, is dropped by name before the table is
                // passed to ConvertDtToExcel.
                CeaseFireLibrary.Helper.DeleteColumn(dtExcel, "ProjectStageID");
                 CeaseFireLibrary.ExportToExcel.ConvertDtToExcel(dtExcel, "ProjectStagesMaster", "");

            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Rebinds from the cache only; orders added elsewhere appear after GetData runs again, on
    /// first load or Back.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {
            FillGridView();
            txtSearch.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtSearch.Focus();
        }
    }

    /// <summary>
    /// Queries stage and member data by office, head-office flag, the order code label and the code
    /// part of the stage text box, then caches the result. Each grid is filled from its own table
    /// or cleared when that table is missing or empty, independently of the other grid.
    /// </summary>
    private void GetProjectStageWiseMemberData()
    {
        try
        {
            vsProjectStageWiseMemberDataDataSet = CeaseFireLibrary.InformationManager.GetProjectStageWiseMemberData(CeaseFireLibrary.SessionManager.OfficeID, CeaseFireLibrary.SessionManager.IsHeadOffice,lblOrderCode.Text, CeaseFireLibrary.Helper.GetCode(txtProjectStage.Text));
            if (vsProjectStageWiseMemberDataDataSet != null && vsProjectStageWiseMemberDataDataSet.Tables.Count > 0 && vsProjectStageWiseMemberDataDataSet.Tables[0].Rows.Count > 0)
            {
                grdProjectStage.DataSource = vsProjectStageWiseMemberDataDataSet.Tables[0];
                grdProjectStage.DataBind();
            }
            else
            {
                grdProjectStage.DataSource = null;
                grdProjectStage.DataBind();
            }
            if (vsProjectStageWiseMemberDataDataSet != null && vsProjectStageWiseMemberDataDataSet.Tables.Count > 1 && vsProjectStageWiseMemberDataDataSet.Tables[1].Rows.Count > 0)
            {
                grdMember.DataSource = vsProjectStageWiseMemberDataDataSet.Tables[1];
                grdMember.DataBind();
            }
            else
            {
                grdMember.DataSource = null;
                grdMember.DataBind();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    #endregion Search, Export
    /// <summary>
    /// Wires Enter-key moves through EnterKeyHelper. Project fields lead into stage fields and end
    /// at btnAssign, member name leads to email and phone, and the search box leads to btnSearch.
    /// It runs on every request and after saves and cancels.
    /// </summary>
    private void SetCtrlFocus()
    {
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtProjectName, txtProjectOwner);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtProjectOwner, txtStartDate);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtStartDate, txtEndDate);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtEndDate, txtRemarks);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtRemarks, txtProjectStage);

        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtProjectStage, txtSequence);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtSequence, txtDependentOn);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtDependentOn, txtProjectStageStartDate);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtProjectStageStartDate, txtProjectStageEndDate);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToButton(txtProjectStageEndDate, btnAssign);

        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtMemberName, txtEmailID);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtEmailID, txtPhoneNo);
        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToButton(txtEmailID, btnAddMember);

        CeaseFireLibrary.EnterKeyHelper.AddAttributesTxtBoxToButton(txtSearch, btnSearch);
    }

    /// <summary>
    /// Clears only the member inputs, so after a save the project and stage inputs stay filled for
    /// the next member.
    /// </summary>
    private void ClearControl()
    {
        txtMemberName.Text = string.Empty;
        txtEmailID.Text = string.Empty;
        txtPhoneNo.Text = string.Empty;
    }

    /// <summary>
    /// Validates in a fixed order, and the first failure shows a message, focuses its field and
    /// returns. The order is: order code resolves to a job order, project name present, owner code
    /// resolves to an employee, project dates usable and ordered, stage code resolves, sequence and
    /// dependent-on present, and stage dates inside the project period. Nothing is saved here; on
    /// success the popup opens with current data.
    /// </summary>
    protected void btnAssign_Click(object sender, EventArgs e)
    {
        try
        {
            Guid jobOrderID = CeaseFireLibrary.PKMaster.GetJobOrderID(lblOrderCode.Text);
            if (jobOrderID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Order Code !");
                return;
            }
            if (string.IsNullOrEmpty(txtProjectName.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Name !");
                txtProjectName.Focus();
                return;
            }
            Guid projectOwnerID = CeaseFireLibrary.PKMaster.GetEmployeeID(CeaseFireLibrary.Helper.GetCode(txtProjectOwner.Text));
            if (projectOwnerID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Owner !");
                txtProjectOwner.Focus();
                return;
            }
            DateTime startDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtStartDate.Text);
            // A converted date equal to DateTime.MinValue or MaxValue is rejected as unusable.
            if (startDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtStartDate.Focus();
                return;
            }
            if (startDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtStartDate.Focus();
                return;
            }
            // Only the date parts are compared: today passes and yesterday fails.
            if (startDate.Date < DateTime.Now.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Start Date can not be less than today date !");
                txtStartDate.Focus();
                return;
            }
            DateTime endDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtEndDate.Text);
            if (endDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtEndDate.Focus();
                return;
            }
            if (endDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtEndDate.Focus();
                return;
            }
            if (!CeaseFireLibrary.Helper.ValidateFromDateAndTodate(txtStartDate.Text, txtEndDate.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "End Date must be greater Start Date !");
                txtEndDate.Focus();
                return;
            }
            Guid projectStageID = CeaseFireLibrary.PKMaster.GetProjectStageID(CeaseFireLibrary.Helper.GetCode(txtProjectStage.Text));
            if (projectStageID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Stage !");
                txtProjectStage.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtSequence.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Sequence !");
                txtSequence.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtDependentOn.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check DependentOn !");
                txtDependentOn.Focus();
                return;
            }
            DateTime ProjectStageStartDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtProjectStageStartDate.Text);
            if (ProjectStageStartDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtProjectStageStartDate.Focus();
                return;
            }
            if (ProjectStageStartDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtProjectStageStartDate.Focus();
                return;
            }
            // The range is inclusive at both ends. For a project from day 1 to day 10, a stage
            // starting on day 1 or day 10 passes and one starting on day 11 fails.
            if (ProjectStageStartDate.Date >= startDate.Date && ProjectStageStartDate.Date <= endDate.Date)
            { }
            else
            {
                MessageBox.Show(Message.MessageType.Error, "Stage Start Date must be between Project Start Date and End Date !");
                txtProjectStageStartDate.Focus();
                return;
            }
            DateTime ProjectStageEndDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtProjectStageEndDate.Text);
            if (ProjectStageEndDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtProjectStageEndDate.Focus();
                return;
            }
            if (ProjectStageEndDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtProjectStageEndDate.Focus();
                return;
            }
            if (!CeaseFireLibrary.Helper.ValidateFromDateAndTodate(txtProjectStageStartDate.Text, txtProjectStageEndDate.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "End Date must be greater Start Date !");
                txtProjectStageEndDate.Focus();
                return;
            }
            if (ProjectStageEndDate.Date >= startDate.Date && ProjectStageEndDate.Date <= endDate.Date)
            { }
            else
            {
                MessageBox.Show(Message.MessageType.Error, "Stage End Date must be between Project Start Date and End Date !");
                txtProjectStageStartDate.Focus();
                return;
            }
            // The popup grids are loaded only after every check passes, and this also refreshes
            // the cache that btnAddMember_Click reads.
            GetProjectStageWiseMemberData();
            txtMemberName.Focus();
            mpeAssign.Show();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Re-runs all of btnAssign_Click's checks on the current field values, then checks the member
    /// fields, then saves parent rows before child rows in one transaction. Because the start date
    /// must not be before today, a member cannot be added once the project's start date has passed.
    /// </summary>
    protected void btnAddMember_Click(object sender, EventArgs e)
    {
        try
        {
            Guid jobOrderID = CeaseFireLibrary.PKMaster.GetJobOrderID(lblOrderCode.Text);
            if (jobOrderID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Order Code !");
                return;
            }
            if (string.IsNullOrEmpty(txtProjectName.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Name !");
                txtProjectName.Focus();
                return;
            }
            Guid projectOwnerID = CeaseFireLibrary.PKMaster.GetEmployeeID(CeaseFireLibrary.Helper.GetCode(txtProjectOwner.Text));
            if (projectOwnerID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Owner !");
                txtProjectOwner.Focus();
                return;
            }
            DateTime startDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtStartDate.Text);
            if (startDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtStartDate.Focus();
                return;
            }
            if (startDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtStartDate.Focus();
                return;
            }
            if (startDate.Date < DateTime.Now.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Start Date can not be less than today date !");
                txtStartDate.Focus();
                return;
            }
            DateTime endDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtEndDate.Text);
            if (endDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtEndDate.Focus();
                return;
            }
            if (endDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtEndDate.Focus();
                return;
            }
            if (!CeaseFireLibrary.Helper.ValidateFromDateAndTodate(txtStartDate.Text, txtEndDate.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "End Date must be greater Start Date !");
                txtEndDate.Focus();
                return;
            }
            Guid projectStageID = CeaseFireLibrary.PKMaster.GetProjectStageID(CeaseFireLibrary.Helper.GetCode(txtProjectStage.Text));
            if (projectStageID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Project Stage !");
                txtProjectStage.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtSequence.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Sequence !");
                txtSequence.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtDependentOn.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check DependentOn !");
                txtDependentOn.Focus();
                return;
            }
            DateTime ProjectStageStartDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtProjectStageStartDate.Text);
            if (ProjectStageStartDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtProjectStageStartDate.Focus();
                return;
            }
            if (ProjectStageStartDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtProjectStageStartDate.Focus();
                return;
            }
            // As in btnAssign_Click, both stage dates must fall inside the project period.
            if (ProjectStageStartDate.Date >= startDate.Date && ProjectStageStartDate.Date <= endDate.Date)
            { }
            else
            {
                MessageBox.Show(Message.MessageType.Error, "Stage Start Date must be between Project Start Date and End Date !");
                txtProjectStageStartDate.Focus();
                return;
            }
            DateTime ProjectStageEndDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtProjectStageEndDate.Text);
            if (ProjectStageEndDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtProjectStageEndDate.Focus();
                return;
            }
            if (ProjectStageEndDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtProjectStageEndDate.Focus();
                return;
            }
            if (!CeaseFireLibrary.Helper.ValidateFromDateAndTodate(txtProjectStageStartDate.Text, txtProjectStageEndDate.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "End Date must be greater Start Date !");
                txtProjectStageEndDate.Focus();
                return;
            }
            if (ProjectStageEndDate.Date >= startDate.Date && ProjectStageEndDate.Date <= endDate.Date)
            { }
            else
            {
                MessageBox.Show(Message.MessageType.Error, "Stage End Date must be between Project Start Date and End Date !");
                txtProjectStageEndDate.Focus();
                return;
            }

            #region MemberDetail Validate
            // The member name's code must resolve to an employee, and the resolved id, not the
            // typed text, is what gets stored in MemberName.
            Guid memberID = CeaseFireLibrary.PKMaster.GetEmployeeID(CeaseFireLibrary.Helper.GetCode(txtMemberName.Text));
            if (memberID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Member Name !");
                txtMemberName.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtEmailID.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check EmailID !");
                txtEmailID.Focus();
                return;
            }
            if (!CeaseFireLibrary.Helper.ValidateEmail(txtEmailID.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check EmailID !");
                txtEmailID.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtPhoneNo.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Phone !");
                txtPhoneNo.Focus();
                return;
            }
            if (!CeaseFireLibrary.Helper.ValidateMobleNo(txtPhoneNo.Text, true))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Phone !");
                txtPhoneNo.Focus();
                return;
            }
            #endregion

            // Empty ids mean the matching summary row does not exist yet and must be inserted
            // below.
            Guid projectCreationSummaryID = System.Guid.Empty;
            Guid projectStageSummaryID = System.Guid.Empty;
            // The ids come from the first rows of whatever the last GetProjectStageWiseMemberData
            // call cached, that is, for the order code and stage at the time of that call.
            if (vsProjectStageWiseMemberDataDataSet != null && vsProjectStageWiseMemberDataDataSet.Tables.Count > 0 && vsProjectStageWiseMemberDataDataSet.Tables[0].Rows.Count > 0)
            {
                projectCreationSummaryID = CeaseFireLibrary.GenericConversion.ConvertToGUID(vsProjectStageWiseMemberDataDataSet.Tables[0].Rows[0]["ProjectCreationSummaryID"].ToString());
            }
            if (vsProjectStageWiseMemberDataDataSet != null && vsProjectStageWiseMemberDataDataSet.Tables.Count > 1 && vsProjectStageWiseMemberDataDataSet.Tables[1].Rows.Count > 0)
            {
                projectStageSummaryID = CeaseFireLibrary.GenericConversion.ConvertToGUID(vsProjectStageWiseMemberDataDataSet.Tables[1].Rows[0]["ProjectStageSummaryID"].ToString());
            }
            DataRow rowProjectsSummary = null;
            DataRow rowProjectStageSummary = null;
            // A new project summary gets a fresh id, the upper-cased project name, and TotalDays
            // from txtTotalDays, which btnEndDateChange_Click fills. A non-numeric or empty value
            // there is passed through ConvertToInt32.
            if (projectCreationSummaryID == Guid.Empty)
            {
                projectCreationSummaryID = Guid.NewGuid();
                rowProjectsSummary = CeaseFireLibrary.TransactionManager.CreateDataRow("PMS_ProjectSummary");
                rowProjectsSummary["ProjectCreationSummaryID"] = projectCreationSummaryID;
                rowProjectsSummary["JobOrderID"] = jobOrderID;
                rowProjectsSummary["ProjectName"] = txtProjectName.Text.ToUpper();
                rowProjectsSummary["ProjectOwner"] = projectOwnerID;
                rowProjectsSummary["StartDate"] = startDate;
                rowProjectsSummary["EndDate"] = endDate;
                rowProjectsSummary["TotalDays"] = CeaseFireLibrary.GenericConversion.ConvertToInt32(txtTotalDays.Text);
                rowProjectsSummary["Remarks"] = txtRemarks.Text;
                rowProjectsSummary["CreatedBy"] = CeaseFireLibrary.SessionManager.EmployeeID;
                rowProjectsSummary["CreatedOn"] = System.DateTime.Now;
            }
            // A new stage summary points at projectCreationSummaryID, whether that id was reused
            // or was just generated above, so the stage always links to the project row saved in
            // this call or an earlier one.
            if (projectStageSummaryID == Guid.Empty)
            {
                projectStageSummaryID = Guid.NewGuid();
                rowProjectStageSummary = CeaseFireLibrary.TransactionManager.CreateDataRow("PMS_ProjectStageSummary");
                rowProjectStageSummary["ProjectStageSummaryID"] = projectStageSummaryID;
                rowProjectStageSummary["ProjectCreationSummaryID"] = projectCreationSummaryID;
                rowProjectStageSummary["ProjectStageID"] = projectStageID;
                rowProjectStageSummary["Sequence"] = CeaseFireLibrary.GenericConversion.ConvertToInt32(txtSequence.Text);
                rowProjectStageSummary["DependentOn"] = CeaseFireLibrary.GenericConversion.ConvertToInt32(txtDependentOn.Text);
                rowProjectStageSummary["ProjectStageStartDate"] = ProjectStageStartDate;
                rowProjectStageSummary["ProjectStageEndDate"] = ProjectStageEndDate;
                rowProjectStageSummary["ProjectStageTotalDays"] = CeaseFireLibrary.GenericConversion.ConvertToInt32(txtProjectStageTotalDays.Text);
            }
            // A member row is always created with a new id. Nothing here looks for an existing
            // member, so adding the same person twice saves two rows.
            DataRow rowProjectStageMemberDetil = CeaseFireLibrary.TransactionManager.CreateDataRow("PMS_ProjectStageTeamDetail");
            rowProjectStageMemberDetil["ProjectStageTeamID"] = Guid.NewGuid();
            rowProjectStageMemberDetil["ProjectStageSummaryID"] = projectStageSummaryID;
            rowProjectStageMemberDetil["MemberName"] = memberID;
            rowProjectStageMemberDetil["EmailID"] = txtEmailID.Text;
            rowProjectStageMemberDetil["Phone"] = txtPhoneNo.Text;

            // All saves share one transaction and run parent first: project summary, then stage
            // summary, then member. A false result from Save rolls back and returns, so no partial
            // set of rows is committed.
            System.Data.Common.DbTransaction trnsctn = CeaseFireLibrary.TransactionManager.CreateTransaction();
            try
            {
                if (rowProjectsSummary != null)
                {
                    if (!CeaseFireLibrary.TransactionManager.Save(rowProjectsSummary, "PMS_ProjectSummary", trnsctn))
                    {
                        if (trnsctn != null && trnsctn.Connection != null)
                        {
                            trnsctn.Rollback();
                        }
                        MessageBox.Show(Message.MessageType.Error, "Error in saving record !");
                        return;
                    }
                }
                if (rowProjectStageSummary != null)
                {
                    if (!CeaseFireLibrary.TransactionManager.Save(rowProjectStageSummary, "PMS_ProjectStageSummary", trnsctn))
                    {
                        if (trnsctn != null && trnsctn.Connection != null)
                        {
                            trnsctn.Rollback();
                        }
                        MessageBox.Show(Message.MessageType.Error, "Error in saving record !");
                        return;
                    }
                }
                if (!CeaseFireLibrary.TransactionManager.Save(rowProjectStageMemberDetil, "PMS_ProjectStageTeamDetail", trnsctn))
                {
                    if (trnsctn != null && trnsctn.Connection != null)
                    {
                        trnsctn.Rollback();
                    }
                    MessageBox.Show(Message.MessageType.Error, "Error in saving record !");
                    return;
                }
                // After commit, only the member inputs are cleared; the project and stage inputs
                // stay for the next member.
                trnsctn.Commit();
                MessageBox.Show(Message.MessageType.Success, "Record added successfully !");
                ClearControl();
                SetCtrlFocus();
                DisableEnable(true);
                txtProjectStage.Focus();
            }
            catch (Exception ex)
            {
                // On an exception the transaction is rolled back and the list is rebound in its
                // own try block, so an error while rebinding cannot replace the original message.
                if (trnsctn != null && trnsctn.Connection != null)
                {
                    trnsctn.Rollback();
                }
                try
                {
                    FillGridView();
                }
                catch (Exception)
                {
                }
                MessageBox.Show(Message.MessageType.Error, ex.Message);
                txtProjectStage.Focus();
                return;
            }
            // Reloading after a successful save shows the new member and caches the summary ids
            // just created, so the next add reuses them instead of inserting another summary.
            GetProjectStageWiseMemberData();
            txtMemberName.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
            txtProjectStage.Focus();
        }
    }

    /// <summary>
    /// Clears the member inputs and returns to the list card without fetching the list again; Back
    /// is the handler that refetches.
    /// </summary>
    protected void btnCancel_Click(object sender, EventArgs e)
    {
        try
        {
            ClearControl();
            Card(false);
            SetCtrlFocus();
            DisableEnable(true);
            txtProjectName.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtProjectName.Focus();
        }
    }

    /// <summary>
    /// Clears stage, sequence and dependent-on, empties the member grid and closes the popup.
    /// Project inputs and grdProjectStage are left as they are.
    /// </summary>
    protected void btnAssignClose_Click(object sender, EventArgs e)
    {
        try
        {
            txtProjectStage.Text = string.Empty;
            txtSequence.Text = string.Empty;
            txtDependentOn.Text = string.Empty;
            txtProjectStage.Text = string.Empty;
            grdMember.DataSource = null;
            grdMember.DataBind();
            mpeAssign.Hide();
            txtProjectStage.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Uses the same project date checks as btnAssign_Click and then writes an inclusive day count
    /// into txtTotalDays, which btnAddMember_Click saves as TotalDays.
    /// </summary>
    protected void btnEndDateChange_Click(object sender, EventArgs e)
    {
        try
        {
            DateTime startDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtStartDate.Text);
            if (startDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtStartDate.Focus();
                return;
            }
            if (startDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Start Date !");
                txtStartDate.Focus();
                return;
            }
            if (startDate.Date < DateTime.Now.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Start Date can not be less than today date !");
                txtStartDate.Focus();
                return;
            }
            DateTime endDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtEndDate.Text);
            if (endDate.Date == DateTime.MinValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtEndDate.Focus();
                return;
            }
            if (endDate.Date == DateTime.MaxValue.Date)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check End Date !");
                txtEndDate.Focus();
                return;
            }
            if (!CeaseFireLibrary.Helper.ValidateFromDateAndTodate(txtStartDate.Text, txtEndDate.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "End Date must be greater Start Date !");
                txtEndDate.Focus();
                return;
            }
            // TimeSpan.Days counts whole days, and adding 1 counts both ends: start day 1 and end
            // day 3 give 2 + 1 = 3.
            TimeSpan ts = endDate - startDate;
            txtTotalDays.Text = (ts.Days+1).ToString();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }

    /// <summary>
    /// Fills txtProjectStageTotalDays with the same inclusive count (day 4 to day 6 gives 3) but
    /// checks neither date. Its result is saved as ProjectStageTotalDays.
    /// </summary>
    protected void btnProjectStageEndDateChange_Click(object sender, EventArgs e)
    {
        try
        {
            DateTime ProjectStageStartDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtProjectStageStartDate.Text);
            DateTime ProjectStageEndDate = CeaseFireLibrary.GenericConversion.ConvertToDateTime(txtProjectStageEndDate.Text);
            TimeSpan ts = ProjectStageEndDate - ProjectStageStartDate;
            txtProjectStageTotalDays.Text = (ts.Days+1).ToString();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }

    /// <summary>
    /// Returns to the list card and fetches the job orders again, then binds them with whatever
    /// search text is still in the box.
    /// </summary>
    protected void btnBacK_Click(object sender, EventArgs e)
    {
        try
        {
            Card(false);
            GetData();
            FillGridView();
            txtSearch.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Looks up the employee's email and mobile by the code part of the member name and fills both
    /// boxes when a row is found. Otherwise the boxes keep their text. Either way the values can
    /// still be edited and are validated on add.
    /// </summary>
    protected void txtMemberName_TextChanged(object sender, EventArgs e)
    {
        try
        {
            DataSet ds = CeaseFireLibrary.InformationManager.GetEmployeeWiseOfficeEmailAndMobileNo(CeaseFireLibrary.Helper.GetCode(txtMemberName.Text));
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                txtEmailID.Text = ds.Tables[0].Rows[0]["Email ID"].ToString();
                txtPhoneNo.Text = ds.Tables[0].Rows[0]["Mobile"].ToString();
            }
            txtEmailID.Focus();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }
}
