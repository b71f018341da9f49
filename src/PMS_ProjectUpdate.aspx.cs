/*
 * Lists the projects a signed-in employee may update, lets them close a project, and records dated
 * status updates with an optional uploaded document against each project stage. The master list,
 * the stage list and the update history are each fetched through InformationManager and kept in
 * view-state DataSets, so paging, searching and export run on the cached data without another
 * fetch. The selected project's ID lives in vsMasterID and must be set before the detail and stage
 * grids are loaded, because those loads read it. The stage being updated is held in view state
 * under kProjectStageSummaryID between opening the status popup and saving it. The status save
 * writes a new update row and changes the stage summary row inside one shared transaction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CeaseFireLibrary;
using System.Data.OleDb;
using System.Data.Common;
using System.Data.SqlClient;

public partial class PMS_ProjectUpdate : System.Web.UI.Page
{
    //Dataset
    private const string kMasterDataSet = "vsMasterDataSet";
    /// <summary>
    /// View-state keys for the cached DataSets; each key has a matching property below that reads
    /// and writes it.
    /// </summary>
    private const string kProjectStageDataSet = "vsProjectStageDataSet";
    private const string kProjectStageUpdateDataSet = "vsProjectStageUpdateDataSet";
    //ID
    private const string kMasterID = "vsMasterID";
    /// <summary>
    /// Has no wrapper property: lnkProjectStageUpdate_Click writes this key and
    /// btnUpdateStatus_Click reads it.
    /// </summary>
    private const string kProjectStageSummaryID = "vsProjectStageSummaryID";

    #region ====Property Section ====
    /// <summary>
    /// Selected project ID, kept across postbacks; returns Guid.Empty until a row's Update or View
    /// link sets it.
    /// </summary>
    private Guid vsMasterID
    {
        get
        {
            if (ViewState[kMasterID] != null)
            {
                // View state holds the Guid itself, so ToString followed by new Guid gives the
                // same value back.
                return new Guid(ViewState[kMasterID].ToString());
            }
            else
            {
                return Guid.Empty;
            }
        }
        set { ViewState[kMasterID] = value; }
    }
    /// <summary>
    /// Master project list from GetPMSProjectUpdation, cached so searching, paging and export reuse
    /// it; null before the first load.
    /// </summary>
    private DataSet vsMasterDataSet
    {
        get
        {
            if (ViewState[kMasterDataSet] != null)
            {
                return ViewState[kMasterDataSet] as DataSet;
            }
            else
            {
                return null;
            }
        }
        set { ViewState[kMasterDataSet] = value; }
    }
    /// <summary>
    /// Stages of the selected project, filled by GetProjectStageData for the Update view.
    /// </summary>
    private DataSet vsProjectStageDataSet
    {
        get
        {
            if (ViewState[kProjectStageDataSet] != null)
            {
                return ViewState[kProjectStageDataSet] as DataSet;
            }
            else
            {
                return null;
            }
        }
        set { ViewState[kProjectStageDataSet] = value; }
    }
    /// <summary>
    /// Update history of the selected project, filled by GetProjectStageUpdateViewData for the View
    /// screen.
    /// </summary>
    private DataSet vsProjectStageUpdateDataSet
    {
        get
        {
            if (ViewState[kProjectStageUpdateDataSet] != null)
            {
                return ViewState[kProjectStageUpdateDataSet] as DataSet;
            }
            else
            {
                return null;
            }
        }
        set { ViewState[kProjectStageUpdateDataSet] = value; }
    }
    #endregion

    #region ======EVENT SECTION ======
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Without a company name in session the user is sent to the login page.
            if (string.IsNullOrEmpty(SessionManager.CompanyName))
            {
                Response.Redirect("~/LogIn.aspx");
            }
            // Enter-key wiring is reapplied on every request, postbacks included.
            SetCtrlFocus();
            // Hidden on every request so a message shown on an earlier postback does not show
            // again.
            MessageBox.Visible = false;
            // First load only: fetch the master list, bind it and open on the list card; postbacks
            // rebuild from the cached DataSet instead.
            if (!Page.IsPostBack)
            {
                string menuName = Helper.GetMenuName("FMS MANAGEMENT");
                if (!string.IsNullOrEmpty(menuName))
                {
                    lblheader.Text = menuName;
                }
                mpeUpdateStatus.Hide();
                GetData();
                FillGridView();
                Card(false);
                txtSearch.Focus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Switches between the detail/input card (true) and the project list card (false); exactly one
    /// of the two is visible.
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
    /// Reloads the master list for the session's office and employee into view state, replacing any
    /// earlier copy.
    /// </summary>
    private void GetData()
    {
        try
        {
             vsMasterDataSet = InformationManager.GetPMSProjectUpdation(SessionManager.OfficeID, SessionManager.EmployeeID);
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Binds the master grid from the cached list, filtered by the search box when it has text, and
    /// shows the export link only when rows are bound.
    /// </summary>
    private void FillGridView()
    {
        try
        {
            if (vsMasterDataSet != null && vsMasterDataSet.Tables.Count > 0 && vsMasterDataSet.Tables[0].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // Prefix match on customer name: "Ab" keeps names that start with "Ab".
                    // Doubling single quotes keeps a search such as ab'c from ending the filter's
                    // string literal early.
                    DataRow[] drw = vsMasterDataSet.Tables[0].Select("[Customer Name] like '" + txtSearch.Text.Replace("'", "''") + "%'");
                    if (drw != null && drw.Length > 0)
                    {

                        // CopyToDataTable turns the matching rows into a fresh table that the grid
                        // can bind to.
                        grdMasterView.DataSource = drw.CopyToDataTable();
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
                    // A DataSet with no DataMember set binds the grid to its first table.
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
    /// <summary>
    /// Loads the stages of the project in vsMasterID for the Update view; when the result is empty
    /// the grid is bound to nothing so it shows no rows.
    /// </summary>
    private void GetProjectStageData()
    {
        try
        {
            vsProjectStageDataSet = InformationManager.GetPMSProjectStageDataForUpdate(SessionManager.OfficeID, SessionManager.IsHeadOffice, SessionManager.EmployeeID, vsMasterID);
            if (vsProjectStageDataSet != null && vsProjectStageDataSet.Tables.Count > 0 && vsProjectStageDataSet.Tables[0].Rows.Count > 0)
            {
                grdProjectStage.DataSource = vsProjectStageDataSet;
                grdProjectStage.DataBind();
            }
            else
            {
                grdProjectStage.DataSource = null;
                grdProjectStage.DataBind();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Loads the update history of the project in vsMasterID for the View screen, binding an empty
    /// grid when nothing comes back.
    /// </summary>
    private void GetProjectStageUpdateViewData()
    {
        try
        {
            vsProjectStageUpdateDataSet = InformationManager.GetPMSProjectStageUpdateView(SessionManager.OfficeID, SessionManager.IsHeadOffice, SessionManager.EmployeeID, vsMasterID);
            if (vsProjectStageUpdateDataSet != null && vsProjectStageUpdateDataSet.Tables.Count > 0 && vsProjectStageUpdateDataSet.Tables[0].Rows.Count > 0)
            {
                grdProjectStatusView.DataSource = vsProjectStageUpdateDataSet;
                grdProjectStatusView.DataBind();
            }
            else
            {
                grdProjectStatusView.DataSource = null;
                grdProjectStatusView.DataBind();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    
    /// <summary>
    /// Enter in the status list moves to remarks, Enter in remarks triggers the popup's save
    /// button, and Enter in the search box triggers search.
    /// </summary>
    private void SetCtrlFocus()
    {
        EnterKeyHelper.AddAttributesddlistToTxtBox(ddlStatus, txtRemarks);
        EnterKeyHelper.AddAttributesTxtBoxToButton(txtRemarks, btnUpdateStatusSave);
        EnterKeyHelper.AddAttributesTxtBoxToButton(txtSearch, btnSearch);
    }
    private void ClearControl()
    {
        vsMasterID = Guid.Empty;
    }
    #endregion

    #region Grid  event
    /// <summary>
    /// Only closing a project is handled here; the other listed command names pass through with no
    /// action.
    /// </summary>
    protected void grdMasterView_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            if (e.CommandName.ToUpper() == "VIEW" || e.CommandName.ToUpper() == "DELETE" || e.CommandName.ToUpper() == "EDIT" || e.CommandName.ToUpper() == "UPDATE" || e.CommandName.ToUpper() == "CLOSE")
            {
                // The LinkButton's caption, not the command name, decides the close action, so the
                // caption must read "Close" (in any case).
                string ht = (e.CommandSource as LinkButton).Text;
                if (ht.ToUpper() == "CLOSE")
                {
                    // The project is closed only when this check on its ProjectCreationSummaryID
                    // passes; otherwise an error says some stages are still open.
                    if (InformationManager.Validate_PMS_IsStageClosed(GenericConversion.ConvertToGUID(e.CommandArgument.ToString())))
                    {
                        // Fetches the project summary row by its ID, stamps it closed by the
                        // current employee at the current time, then saves it.
                        DataRow drw = InformationManager.GetDataRow("PMS_ProjectSummary", "ProjectCreationSummaryID", GenericConversion.ConvertToString(e.CommandArgument));
                        drw["IsClosed"] = true;
                        drw["ClosedBy"] = SessionManager.EmployeeID;
                        drw["ClosedOn"] = DateTime.Now;
                        TransactionManager.Update(drw, "PMS_ProjectSummary");
                        MessageBox.Show(Message.MessageType.Information, "The Project is Closed Successfully!");
                        // Reload and rebind so the list shows the project's new state.
                        GetData();
                        FillGridView();
                    }
                    else
                    {
                        MessageBox.Show(Message.MessageType.Error, "All Stages Of The Project is not Closed!");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void grdMasterView_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {

    }
    /// <summary>
    /// The new page index is set before FillGridView rebinds, so the grid shows the requested page
    /// of the cached list, filter included.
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
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void grdMasterView_RowCreated(object sender, GridViewRowEventArgs e)
    {

    }
    /// <summary>
    /// Shows the Close link only on rows whose project owner is the signed-in employee.
    /// </summary>
    protected void grdMasterView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton lnkClose = e.Row.FindControl("lnkClose") as LinkButton;
                Label lblProjectOwnerID = e.Row.FindControl("lblProjectOwnerID") as Label;

                // The hidden owner label's text is converted to a Guid and compared with the
                // session employee ID.
                if (SessionManager.EmployeeID == GenericConversion.ConvertToGUID(lblProjectOwnerID.Text))
                {
                    lnkClose.Visible = true;
                }
                else
                {
                    lnkClose.Visible = false;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    #endregion

    #region User defind function
    /// <summary>
    /// Fills the detail labels for the project in vsMasterID and shows the stage grid in place of
    /// the history grid.
    /// </summary>
    private void ViewRecord()
    {
        try
        {
            grdProjectStage.Visible = true;
            grdProjectStatusView.Visible = false;
            // Looks up the selected project in the cached master table; the Guid is put into the
            // filter as a quoted string. No match leaves the labels as they were.
            DataRow[] drw = vsMasterDataSet.Tables[0].Select("[ProjectCreationSummaryID]= '" + vsMasterID + "'");
            if (drw != null && drw.Length > 0)
            {
                lblOrderCode.Text = drw[0]["Order Code"].ToString();
                lblCustomerName.Text = drw[0]["Customer Name"].ToString();
                lblProjectName.Text = drw[0]["Project Name"].ToString();
                lblProjectOwner.Text = drw[0]["Project Owner"].ToString();
                lblStartDate.Text = drw[0]["Start Date"].ToString();
                lblEndDate.Text = drw[0]["End Date"].ToString();
                lblTotalDays.Text = drw[0]["Total Days"].ToString();
                lblRemarks.Text = drw[0]["Remarks"].ToString();
                SetCtrlFocus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }
    /// <summary>
    /// Same label fill as ViewRecord, but shows the update history grid and hides the stage grid.
    /// </summary>
    private void ViewProjectStageUpdateRecord()
    {
        try
        {
            grdProjectStage.Visible = false;
            grdProjectStatusView.Visible = true;
            DataRow[] drw = vsMasterDataSet.Tables[0].Select("[ProjectCreationSummaryID]= '" + vsMasterID + "'");
            if (drw != null && drw.Length > 0)
            {
                lblOrderCode.Text = drw[0]["Order Code"].ToString();
                lblCustomerName.Text = drw[0]["Customer Name"].ToString();
                lblProjectName.Text = drw[0]["Project Name"].ToString();
                lblProjectOwner.Text = drw[0]["Project Owner"].ToString();
                lblStartDate.Text = drw[0]["Start Date"].ToString();
                lblEndDate.Text = drw[0]["End Date"].ToString();
                lblTotalDays.Text = drw[0]["Total Days"].ToString();
                lblRemarks.Text = drw[0]["Remarks"].ToString();
                SetCtrlFocus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }
    #endregion

    #region Button Event
    /// <summary>
    /// Update link on a master row: its CommandArgument becomes vsMasterID before ViewRecord and
    /// GetProjectStageData run, since both read it.
    /// </summary>
    protected void lnkUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            LinkButton linkbutton = sender as LinkButton;
            vsMasterID = GenericConversion.ConvertToGUID(linkbutton.CommandArgument);
            ViewRecord();
            GetProjectStageData();
            SetCtrlFocus();
            Card(true);
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }
    /// <summary>
    /// View link on a master row: same order as Update, but it loads the read-only update history.
    /// </summary>
    protected void lnkView_Click(object sender, EventArgs e)
    {
        LinkButton linkbutton = sender as LinkButton;
        vsMasterID = GenericConversion.ConvertToGUID(linkbutton.CommandArgument);
        ViewProjectStageUpdateRecord();
        GetProjectStageUpdateViewData();
        SetCtrlFocus();
        Card(true);
    }
    /// <summary>
    /// Exports the master list to Excel with the same customer-name filter the grid uses, adding a
    /// running serial number.
    /// </summary>
    protected void lnkExport_Click(object sender, EventArgs e)
    {
        try
        {
            if (vsMasterDataSet != null)
            {
                // Clone copies only the schema, so when a search matches nothing the export has
                // column headers and no rows.
                DataTable dt = vsMasterDataSet.Tables[0].Clone();
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    DataRow[] dr = vsMasterDataSet.Tables[0].Select("[Customer Name] like '" + txtSearch.Text.Replace("'", "''") + "%'");
                    if (dr != null && dr.Length > 0)
                    {
                        dt = dr.CopyToDataTable();
                    }
                }
                else
                {
                    // Copy gives an independent table, so adding the SL# column below does not
                    // change the cached DataSet.
                    dt = vsMasterDataSet.Tables[0].Copy();
                }

                // SL# is put first and numbered from 1 in row order: three rows get 1, 2 and 3.
                dt.Columns.Add("SL#", typeof(int)).SetOrdinal(0);
                for (int i = 0; i < dt.Rows.Count; i++)
                { dt.Rows[i]["SL#"] = i + 1; }

                // ProjectStagesID is passed to Helper.DeleteColumn before the table is handed to
                // the Excel export.
                Helper.DeleteColumn(dt, "ProjectStagesID");

                ExportToExcel.ConvertDtToExcel(dt, "ProjectStagesMaster", "");
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {
            FillGridView();
            txtSearch.Focus();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtSearch.Focus();
        }
    }
    /// <summary>
    /// Saves one status update for the stage chosen in lnkProjectStageUpdate_Click: checks the
    /// form, optionally stores a file, then inserts the update and updates the stage summary in one
    /// transaction.
    /// </summary>
    protected void btnUpdateStatus_Click(object sender, EventArgs e)
    {
        try
        {
            DateTime _StatusDate = GenericConversion.ConvertToDateTime(txtStatusDate.Text);
            // Fields are checked in order date, status, remarks; the first one that fails shows
            // its message and stops the save.
            if (!Helper.ValidateDateByCurrentDate(txtStatusDate.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please check Status Date !");
                return;
            }
            // Index 0 is the list's first entry, which counts as no status chosen.
            if (ddlStatus.SelectedIndex == 0)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Select Status !");
                ddlStatus.Focus();
                return;
            }
            if (string.IsNullOrEmpty(txtRemarks.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Remarks !");
                txtRemarks.Focus();
                return;
            }
            // Stage ID stored in view state when the popup was opened.
            Guid _StageSummaryID = GenericConversion.ConvertToGUID(GenericConversion.ConvertToString(ViewState[kProjectStageSummaryID]));

            DataRow drw = TransactionManager.CreateDataRow("PMS_ProjectStageUpdate");
            drw["ProjectStageUpdateID"] = System.Guid.NewGuid();
            drw["ProjectStageSummaryID"] = _StageSummaryID;
            drw["MemberID"] = SessionManager.EmployeeID;
            drw["StatusDate"] = _StatusDate;
            // Status is saved in upper case, so the later checks against "CLOSED" match whatever
            // case the list values use.
            drw["Status"] = ddlStatus.SelectedValue.ToUpper();


            // Stays null when no file is uploaded, so both the update row's Filepath and the
            // summary's LastFilePath are set to null.
            string _FilePath = null;
            if (fuDocumment.HasFile)
            {
                // The extension is lower-cased before comparison, so "photo.JPG" is accepted.
                if (System.IO.Path.GetExtension(fuDocumment.FileName).ToLower() == ".jpeg" || System.IO.Path.GetExtension(fuDocumment.FileName).ToLower() == ".jpg" || System.IO.Path.GetExtension(fuDocumment.FileName).ToLower() == ".png" || System.IO.Path.GetExtension(fuDocumment.FileName).ToLower() == ".pdf")
                {
                    // A missing DocumentPath setting stops the save before anything is written to
                    // disk or the database.
                    if (System.Configuration.ConfigurationManager.AppSettings["DocumentPath"] == null)
                    {
                        MessageBox.Show(Message.MessageType.Error, "Path missing in configuration !");
                        return;
                    }

                    string filename = System.IO.Path.GetFileName(fuDocumment.PostedFile.FileName);
                    string path = System.Configuration.ConfigurationManager.AppSettings["DocumentPath"];
                    // The folder is resolved under the application root and created on first use.
                    string serverpath = Server.MapPath("~") + "\\" + path;
                    if (!System.IO.Directory.Exists(serverpath))
                    {
                        System.IO.Directory.CreateDirectory(serverpath);
                    }
                    // The timestamp prefix keeps two uploads with the same file name from
                    // overwriting each other.
                    string imagename = DateTime.Now.ToString("ddMMMyyyhhmmss") + "_" + filename;
                    string pathtosave = serverpath + "\\" + imagename;
                    fuDocumment.SaveAs(pathtosave);
                    // Stored as an app-relative URL; with a DocumentPath of "Docs" this gives
                    // "~/Docs/<stamp>_name.jpg", which lbtnOpenfile_Click later turns into a full
                    // URL.
                    _FilePath = "~/" + path + "/" + imagename;
                }
                else
                {
                    MessageBox.Show(Message.MessageType.Error, "Ony JPG/JPEG/PNG allowed !");
                    return;
                }
            }

            drw["Filepath"] = _FilePath;
            drw["Remarks"] = txtRemarks.Text;

            // The stage summary keeps a copy of the latest status, date, file and remarks beside
            // the full history in PMS_ProjectStageUpdate.
            DataRow drwStageSummary = InformationManager.GetDataRow("PMS_ProjectStageSummary", "ProjectStageSummaryID", _StageSummaryID.ToString());
            drwStageSummary["LastStatusDate"] = _StatusDate;
            drwStageSummary["LastStatus"] = ddlStatus.SelectedValue.ToUpper();
            drwStageSummary["LastFilePath"] = _FilePath;
            drwStageSummary["LastRemarks"] = txtRemarks.Text;

            // Choosing CLOSED also marks the stage closed, after which
            // grdProjectStage_RowDataBound hides its update link.
            if (ddlStatus.SelectedValue.ToUpper() == "CLOSED")
            {
                drwStageSummary["IsClosed"] = true;
                drwStageSummary["ClosedBy"] = SessionManager.EmployeeID;
                drwStageSummary["ClosedOn"] = DateTime.Now;
                drwStageSummary["ClosingRemarks"] = txtRemarks.Text;
            }

            // The insert and the summary update share this transaction, so either both are
            // committed or both are rolled back.
            DbTransaction tran = TransactionManager.CreateTransaction();
            try
            {
                TransactionManager.Save(drw, "PMS_ProjectStageUpdate", tran);
                TransactionManager.Update(drwStageSummary, "PMS_ProjectStageSummary", tran);
                tran.Commit();
                MessageBox.Show(Message.MessageType.Information, "Record updated successfully !");
                // On success the popup fields are reset, the popup is hidden and the stage grid is
                // rebound to show the new status.
                txtStatusDate.Text = string.Empty;
                ddlStatus.SelectedIndex = 0;
                txtRemarks.Text = string.Empty;
                mpeUpdateStatus.Hide();
                GetProjectStageData();
            }
            catch (Exception ex)
            {
             
                // Rolls back only while the transaction still has a connection.
                if (tran != null && tran.Connection != null)
                {

                    tran.Rollback();
                }
                MessageBox.Show(Message.MessageType.Error, ex.Message);
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Discards the popup's entries and closes it without saving; this is the same reset as after a
    /// successful save.
    /// </summary>
    protected void btnUpdateStatusCancel_Click(object sender, EventArgs e)
    {
        try
        {
            txtStatusDate.Text = string.Empty;
            ddlStatus.SelectedIndex = 0;
            txtRemarks.Text = string.Empty;
            mpeUpdateStatus.Hide();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Opens the status popup for one stage: remembers the stage ID from the link's CommandArgument
    /// and fixes the status date to today in dd/MM/yyyy, with the date box disabled.
    /// </summary>
    protected void lnkProjectStageUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            ViewState[kProjectStageSummaryID] = (sender as LinkButton).CommandArgument;
            txtStatusDate.Enabled = false;
            txtStatusDate.Text = DateTime.Now.ToString("dd/MM/yyyy");
            mpeUpdateStatus.Show();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Returns to the project list: empties both detail grids, then reloads the master list so
    /// changes made in the detail view appear.
    /// </summary>
    protected void btnBack_Click(object sender, EventArgs e)
    {
        try
        {
            grdProjectStage.DataSource = null;
            grdProjectStage.DataBind();

            grdProjectStatusView.DataSource = null;
            grdProjectStatusView.DataBind();

            GetData();
            FillGridView();
            Card(false);
            txtSearch.Focus();
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    #endregion

    #region Grid Event
    /// <summary>
    /// Shows a stage's update link only to the member assigned to that stage, and only while its
    /// status is not CLOSED (compared without regard to case).
    /// </summary>
    protected void grdProjectStage_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                Label lblMemberName = e.Row.FindControl("lblMemberName") as Label;
                Label lblMemberNameID = e.Row.FindControl("lblMemberNameID") as Label;
                Label lblStatus = e.Row.FindControl("lblStatus") as Label;
                LinkButton lnkProjectStageUpdate = e.Row.FindControl("lnkProjectStageUpdate") as LinkButton;

                if (SessionManager.EmployeeID == GenericConversion.ConvertToGUID(lblMemberNameID.Text) && lblStatus.Text.ToUpper() != "CLOSED")
                {
                    lnkProjectStageUpdate.Visible = true;
                }
                else
                {
                    lnkProjectStageUpdate.Visible = false;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Shows the open-file link only for history rows whose CommandArgument holds a stored file
    /// path.
    /// </summary>
    protected void grdProjectStatusView_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        try
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                LinkButton linkFile = e.Row.FindControl("lbtnOpenfile") as LinkButton;
                if (!string.IsNullOrEmpty(linkFile.CommandArgument))
                {
                    linkFile.Visible = true;
                }
                else
                {
                    linkFile.Visible = false;
                }
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
    /// <summary>
    /// Opens a stored document in a new browser window by turning its app-relative path into an
    /// absolute URL on the current host.
    /// </summary>
    protected void lbtnOpenfile_Click(object sender, EventArgs e)
    {
        try
        {
            LinkButton lnkOpen = sender as LinkButton;
            string Path = lnkOpen.CommandArgument;
            string serverPath = System.Web.HttpContext.Current.Request.Url.Authority;

            string path = Path.Remove(0, 1);
            string newPath = "http://" + serverPath + path;
            if (!string.IsNullOrEmpty(newPath))
            {
                // The URL is JavaScript-encoded before going into the quoted string, and a new
                // Guid key registers a separate script block on each click.
                ScriptManager.RegisterClientScriptBlock(this.Page, Page.GetType(), System.Guid.NewGuid().ToString(), "window.open('" + HttpUtility.JavaScriptStringEncode(newPath) + "',520,300,'');", true);
            }
            else
            {
                MessageBox.Show(Message.MessageType.Error, "No File Found !");
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }
    #endregion
}
