/*
 * Maintains a master list of project stages on a Web Forms page that switches between a list card
 * and an input card. The stage table is fetched into ViewState, and every grid fill, search, edit
 * lookup and Excel export reads from that cached DataSet. For that reason, every successful save
 * or update calls GetData again before FillGridView. The selected stage's key is also kept in
 * ViewState; Guid.Empty there means no record is selected, which goes with the Save button being
 * shown and makes btnUpdate_Click refuse to run. Enter-key navigation between fields is wired on
 * every request by SetCtrlFocus, and its last hop depends on which of Save or Update is visible at
 * that moment.
 */
using CeaseFireLibrary;
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public partial class PMS_ProjectStagesMaster : System.Web.UI.Page
{
    /// <summary>
    /// ViewState keys under which the cached stage DataSet and the selected stage's Guid survive
    /// postbacks.
    /// </summary>
    private String kMasterDataSet = "vsMasterDataSet";
    private string kMasterID = "vsMasterID";

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // A missing company name in the session is treated as not logged in, and the request
            // is sent to the login page.
            if (String.IsNullOrEmpty(SessionManager.CompanyName))
            {
                Response.Redirect("~/LogIn.aspx");
            }

            // Runs before the first-load block so Enter navigation is wired on postbacks too; on a
            // postback it reads htmlSave.Visible as restored from the previous request.
            SetCtrlFocus();
            // Hidden on each request so a message only appears on the request whose handler shows
            // it.
            MessageBox.Visible = false;

            if (!this.Page.IsPostBack)
            {
                string menuname = Helper.GetMenuName("FMS MANAGEMENT");
                if (!string.IsNullOrEmpty(menuname))
                {
                    lblheader.Text = menuname;
                }
                // First load only: list card shown, stages fetched into ViewState, grid bound, and
                // the input panel set to add mode (Save shown, Update and the Active row hidden).
                Card(false);
                GetData();
                FillGridView();

                htmlSave.Visible = true;
                htmlUpdate.Visible = false;
                trActive.Visible = false;
                txtStageDescription.Focus();

            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// True shows the input card and hides the list; false does the reverse, so exactly one of the
    /// two is visible after a call.
    /// </summary>
    private void Card(bool flag)
    {
        try
        {
            cardInput.Visible = flag;
            cardList.Visible = !flag;
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Parses the stored value back from its string form; with no entry it returns Guid.Empty,
    /// which the page treats as no record selected.
    /// </summary>
    private Guid vsMasterID
    {
        get
        {
            if (ViewState[kMasterID] != null)
            {
                return new Guid(ViewState[kMasterID].ToString());
            }
            else
            {
                return Guid.Empty;
            }
        }
        set
        {
            ViewState[kMasterID] = value;
        }
    }

    /// <summary>
    /// The whole DataSet is stored in ViewState and round-trips with the page; it stays null until
    /// a GetData call succeeds.
    /// </summary>
    private DataSet vsMasterDataSet
    {
        get
        {
            if (ViewState[kMasterDataSet] != null)
                return (ViewState[kMasterDataSet] as DataSet);
            else
                return null;
        }
        set
        {
            ViewState[kMasterDataSet] = value;
        }
    }

    /// <summary>
    /// If the fetch throws, the message is shown and the previously cached DataSet is left
    /// unchanged.
    /// </summary>
    private void GetData()
    {
        try
        {
            vsMasterDataSet = InformationManager.GetProjectStagesMaster();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    /// <summary>
    /// Binds the grid from the cache in one of three ways: empty when there is no data, a filtered
    /// copy when search text is present, or the whole set otherwise. The export link is shown only
    /// when rows are bound.
    /// </summary>
    private void FillGridView()
    {
        try
        {
            if (vsMasterDataSet != null && vsMasterDataSet.Tables.Count > 0 && vsMasterDataSet.Tables[0].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    // Prefix match on Stage Description; single quotes are doubled for the filter
                    // syntax, so a search of O'NE becomes like 'O''NE%'.
                    DataRow[] rows = vsMasterDataSet.Tables[0].Select("[Stage Description] like '" + txtSearch.Text.Replace("'", "''") + "%'");
                    if (rows != null && rows.Length > 0)
                    {
                        // Select returns an array, so the rows are copied into a table;
                        // CopyToDataTable throws on an empty source, which is why the length check
                        // comes first.
                        grdMasterView.DataSource = rows.CopyToDataTable();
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
                    // Binding the DataSet itself makes the GridView use its first table.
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
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    private void SetCtrlFocus()
    {
        // Enter moves focus in this order: code, description, image flag, video flag, owner,
        // email, mobile, then the visible Save or Update button.
        EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtStageCode, txtStageDescription);
        EnterKeyHelper.AddAttributesTxtBoxToChkBox(txtStageDescription, chkIsImageRequired);
        EnterKeyHelper.AddAttributesChkBoxToChkBox(chkIsImageRequired, chkIsVideoRequired);
        EnterKeyHelper.AddAttributesChkBoxToTxtBox(chkIsVideoRequired, txtStageOwner);
        EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtStageOwner, txtEmailID);
        EnterKeyHelper.AddAttributesTxtBoxToTxtBox(txtEmailID, txtMobile);
        // The final hop is chosen by htmlSave's visibility at call time, so code that switches
        // between Save and Update calls this again afterwards.
        if (htmlSave.Visible == true)
        {
            EnterKeyHelper.AddAttributesTxtBoxToHtmlBtn(txtMobile, htmlSave);
        }
        else
        {
            EnterKeyHelper.AddAttributesTxtBoxToHtmlBtn(txtMobile, htmlUpdate);
        }
        EnterKeyHelper.AddAttributesTxtBoxToButton(txtSearch, btnSearch);
    }

    /// <summary>
    /// Returns the form to add mode with the selected key cleared; it does not touch chkIsActive or
    /// which card is shown.
    /// </summary>
    private void ClearControl()
    {
        htmlUpdate.Visible = false;
        trActive.Visible = false;
        htmlSave.Visible = true;
        vsMasterID = Guid.Empty;
        txtStageCode.Text = string.Empty;
        txtStageDescription.Text = string.Empty;
        chkIsImageRequired.Checked = false;
        chkIsVideoRequired.Checked = false;
        txtStageOwner.Text = string.Empty;
        txtEmailID.Text = string.Empty;
        txtMobile.Text = string.Empty;
        txtStageDescription.Focus();
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        try
        {
            // Fields are checked in order: code, description, then owner. The first failure shows
            // a message, focuses that field and stops.
            if (String.IsNullOrEmpty(txtStageCode.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Stage Code !");
                txtStageCode.Focus();
                return;
            }
            if (String.IsNullOrEmpty(txtStageDescription.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Stage Description !");
                txtStageDescription.Focus();
                return;
            }
            else
            {
                // The owner text is reduced by Helper.GetCode and resolved to an employee Guid;
                // Guid.Empty means no match, and the record is not saved.
                Guid StageOwner = PKMaster.GetEmployeeID(Helper.GetCode(txtStageOwner.Text));
                if (StageOwner == Guid.Empty)
                {
                    MessageBox.Show(Message.MessageType.Error, "Please Check Stage Owner !");
                    txtStageOwner.Focus();
                    return;
                }
                DataRow drHeader = TransactionManager.CreateDataRow("PMS_ProjectStagesMaster");
                // A new stage gets a fresh Guid key. Code and description are trimmed and
                // upper-cased, so " ab " is stored as "AB". Email and mobile are stored as typed,
                // and new stages are always active.
                drHeader["ProjectStagesID"] = Guid.NewGuid();
                drHeader["StageCode"] = txtStageCode.Text.Trim().ToUpper();
                drHeader["StageDescription"] = txtStageDescription.Text.Trim().ToUpper();
                drHeader["IsImageRequired"] = chkIsImageRequired.Checked;
                drHeader["IsVideoRequired"] = chkIsVideoRequired.Checked;
                drHeader["StageOwner"] = StageOwner;
                drHeader["EmailID"] = txtEmailID.Text;
                drHeader["Mobile"] = txtMobile.Text;
                drHeader["IsActive"] = true;
                TransactionManager.Save(drHeader, "PMS_ProjectStagesMaster");

                MessageBox.Show(Message.MessageType.Success, "Record added successfully !");
                // After saving, the form is reset and the cache refetched so the grid shows the
                // new row; the input card stays open for the next entry.
                ClearControl();
                SetCtrlFocus();
                GetData();
                FillGridView();
                txtStageDescription.Focus();
            }
        }
        catch (System.Exception ex)
        {
            try
            {
                // A refresh is attempted so the grid matches the store; any error from it is
                // swallowed so the user sees the original save error.
                GetData();
                FillGridView();
            }
            catch (System.Exception)
            { }
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    protected void btnUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            // Update needs a key set by an edit link; without one it stops before any validation.
            if (vsMasterID == Guid.Empty)
            {
                MessageBox.Show(Message.MessageType.Error, "Please select the record !");
                txtStageDescription.Focus();
                return;
            }

            if (String.IsNullOrEmpty(txtStageCode.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Stage Code !");
                txtStageCode.Focus();
                return;
            }
            if (String.IsNullOrEmpty(txtStageDescription.Text))
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Stage Description !");
                txtStageDescription.Focus();
                return;
            }
            else
            {
                Guid StageOwner = PKMaster.GetEmployeeID(Helper.GetCode(txtStageOwner.Text));
                if (StageOwner == Guid.Empty)
                {
                    MessageBox.Show(Message.MessageType.Error, "Please Check Stage Owner !");
                    txtStageOwner.Focus();
                    return;
                }
                // Loads the stored row by key and overwrites its fields. Unlike Save, IsActive is
                // taken from the checkbox shown in the Active row.
                DataRow drHeader = InformationManager.GetDataRow("PMS_ProjectStagesMaster", "ProjectStagesID", vsMasterID.ToString());
                drHeader["StageCode"] = txtStageCode.Text.Trim().ToUpper();
                drHeader["StageDescription"] = txtStageDescription.Text.Trim().ToUpper();
                drHeader["IsImageRequired"] = chkIsImageRequired.Checked;
                drHeader["IsVideoRequired"] = chkIsVideoRequired.Checked;
                drHeader["StageOwner"] = StageOwner;
                drHeader["EmailID"] = txtEmailID.Text;
                drHeader["Mobile"] = txtMobile.Text;
                drHeader["IsActive"] = chkIsActive.Checked;

                TransactionManager.Update(drHeader, "PMS_ProjectStagesMaster");

                MessageBox.Show(Message.MessageType.Success, "Record updated successfully !");
                // On success the form returns to add mode, the list is refetched and shown, and
                // focus moves to the search box.
                ClearControl();
                SetCtrlFocus();
                GetData();
                FillGridView();
                Card(false);
                txtSearch.Focus();
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtStageDescription.Focus();
        }
    }

    protected void btnCancel_Click(object sender, EventArgs e)
    {
        try
        {
            // Resets to add mode and the list card, then refetches so the grid reflects the stored
            // data.
            ClearControl();
            Card(false);
            GetData();
            FillGridView();
            // Cancel leaves the detail fields disabled until Add or an edit link enables them again.
            // Stage code is not part of that set and stays editable.
            DisableEnable(false);
            txtSearch.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtStageDescription.Focus();
        }
    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        try
        {
            // Opens the input card in whatever mode ClearControl or the first load last set, with
            // the detail fields enabled.
            Card(true);
            DisableEnable(true);
            txtStageCode.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }

    protected void lnkUpdate_Click(object sender, EventArgs e)
    {
        try
        {
            LinkButton lnkButton = sender as LinkButton;
            // The stage key comes from the clicked link's CommandArgument.
            vsMasterID = GenericConversion.ConvertToGUID(lnkButton.CommandArgument);

            // Fills the fields from the cached DataSet rather than a fresh read, then switches to
            // update mode. SetCtrlFocus runs after the switch so Enter on Mobile targets
            // htmlUpdate.
            ViewRecord();
            htmlSave.Visible = false;
            htmlUpdate.Visible = true;
            trActive.Visible = true;
            SetCtrlFocus();
            DisableEnable(true);
            Card(true);
            txtStageCode.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }

    protected void grdMasterView_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        try
        {
            // Command names are compared upper-cased, so "Edit" and "EDIT" both match.
            if ((e.CommandName.ToUpper() == "VIEW") || (e.CommandName.ToUpper() == "DELETE") || (e.CommandName.ToUpper() == "EDIT") || (e.CommandName.ToUpper() == "UPDATE"))
            {
                string commandName = ((LinkButton)e.CommandSource).Text;
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtStageDescription.Focus();
        }
    }

    protected void grdMasterView_RowDeleting(object sender, GridViewDeleteEventArgs e)
    {
    }

    protected void grdMasterView_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        try
        {
            // Rebinding through FillGridView reapplies the current search text, so paging stays
            // within the filtered rows.
            if (vsMasterDataSet != null)
            {
                this.grdMasterView.PageIndex = e.NewPageIndex;
                this.FillGridView();
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtStageDescription.Focus();
        }
    }

    protected void grdMasterView_RowCreated(object sender, GridViewRowEventArgs e)
    {
        try
        {
            // Hides the cell at index 2 in both header and data rows, so the two stay aligned. The
            // index has to follow the grid's column layout.
            if ((e.Row.RowType == DataControlRowType.DataRow) || (e.Row.RowType == DataControlRowType.Header))
            {
                e.Row.Cells[2].Visible = false;
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtStageDescription.Focus();
        }
    }

    private void ViewRecord()
    {
        try
        {
            // Looks up the stage by Guid in the cached table. That table uses display column names
            // such as "Stage Code" and shows flags as Yes/No text. If no row matches, the fields
            // are left as they were.
            DataRow[] rows = vsMasterDataSet.Tables[0].Select("[ProjectStagesID]= '" + vsMasterID + "'");
            if (rows != null && rows.Length > 0)
            {
                txtStageCode.Text = rows[0]["Stage Code"].ToString();
                txtStageDescription.Text = rows[0]["Stage Description"].ToString();
                // The comparison ignores case, and any value other than YES leaves the box
                // unchecked.
                if (rows[0]["Image Required"].ToString().ToUpper() == "YES")
                {
                    chkIsImageRequired.Checked = true;
                }
                else
                {
                    chkIsImageRequired.Checked = false;
                }
                if (rows[0]["Video Required"].ToString().ToUpper() == "YES")
                {
                    chkIsVideoRequired.Checked = true;
                }
                else
                {
                    chkIsVideoRequired.Checked = false;
                }
                txtStageOwner.Text = rows[0]["Stage Owner"].ToString();
                txtEmailID.Text = rows[0]["Email ID"].ToString();
                txtMobile.Text = rows[0]["Mobile"].ToString();
                if (rows[0]["Active"].ToString().ToUpper() == "YES")
                {
                    chkIsActive.Checked = true;
                }
                else
                {
                    chkIsActive.Checked = false;
                }
                txtStageDescription.Focus();
                SetCtrlFocus();
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.ToString());
        }
    }

    /// <summary>
    /// Enables or disables the detail fields together, including chkIsActive.
    /// </summary>
    private void DisableEnable(bool flag)
    {
        txtStageDescription.Enabled = flag;
        chkIsImageRequired.Enabled = flag;
        chkIsVideoRequired.Enabled = flag;
        txtStageOwner.Enabled = flag;
        txtEmailID.Enabled = flag;
        txtMobile.Enabled = flag;
        chkIsActive.Enabled = flag;
    }

    protected void lnkExport_Click(object sender, EventArgs e)
    {
        try
        {
            if (vsMasterDataSet != null)
            {
                // Clone gives an empty table with the same columns, so a search with no matches
                // exports headers only.
                DataTable dtreport = vsMasterDataSet.Tables[0].Clone();
                if (!string.IsNullOrEmpty(txtSearch.Text))
                {
                    DataRow[] rows = vsMasterDataSet.Tables[0].Select("[Stage Description] like '" + txtSearch.Text.Replace("'", "''") + "%'");
                    if (rows != null && rows.Length > 0)
                    {
                        dtreport = rows.CopyToDataTable();
                    }
                }
                else
                {
                    dtreport = vsMasterDataSet.Tables[0].Copy();
                }

                // Inserts a serial column at position 0, numbered from 1 in row order. The key
                // column is removed before the table is written to Excel.
                dtreport.Columns.Add("SL#", typeof(int)).SetOrdinal(0);
                for (int i = 0; i < dtreport.Rows.Count; i++)
                {
                    dtreport.Rows[i]["SL#"] = i + 1;
                }
                Helper.DeleteColumn(dtreport, "ProjectStagesID");

                ExportToExcel.ConvertDtToExcel(dtreport, "ProjectStagesMaster", "");
            }
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {
            // Search only changes how the cached data is filtered; it does not refetch.
            FillGridView();
            txtSearch.Focus();
        }
        catch (System.Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
            txtSearch.Focus();
        }
    }

    protected void btnEmpChange_Click(object sender, EventArgs e)
    {
        try
        {
            // Looks up the owner's contact details by the code taken from the owner text. Email
            // and mobile come from the first returned row and replace whatever was typed.
            DataSet ds = InformationManager.GetEmployeeWiseOfficeEmailAndMobileNo(Helper.GetCode(txtStageOwner.Text));
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                txtEmailID.Text = ds.Tables[0].Rows[0]["Email ID"].ToString();
                txtMobile.Text = ds.Tables[0].Rows[0]["Mobile"].ToString();
                htmlSave.Focus();
            }
            else
            {
                MessageBox.Show(Message.MessageType.Error, "EMail and Mobile No. Not Found");
                txtStageOwner.Focus();
            }
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
}
