<%-- Stand-in for the application's sign-in page, which is not part of the PMS pages: it signs an
     employee in by code alone, with no password, and fills the session as the real one does. --%>
<%@ Page Language="C#" AutoEventWireup="true" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="CeaseFireLibrary" %>
<%@ Register Src="~/Message.ascx" TagPrefix="uc" TagName="Message" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        MessageBox.Visible = false;
    }

    protected void btnLogIn_Click(object sender, EventArgs e)
    {
        try
        {
            DataRow employee = InformationManager.GetDataRow("EmployeeMaster", "EmployeeCode", txtEmployeeCode.Text.Trim().ToUpper());
            if (employee == null)
            {
                MessageBox.Show(Message.MessageType.Error, "Please Check Employee Code !");
                txtEmployeeCode.Focus();
                return;
            }
            DataRow office = InformationManager.GetDataRow("OfficeMaster", "OfficeID", employee["OfficeID"].ToString());
            SessionManager.CompanyName = office["CompanyName"].ToString();
            SessionManager.OfficeID = (Guid)office["OfficeID"];
            SessionManager.IsHeadOffice = (bool)office["IsHeadOffice"];
            SessionManager.EmployeeID = (Guid)employee["EmployeeID"];
            lblUser.Text = employee["EmployeeName"] + ", " + office["OfficeName"];
            pnlLogIn.Visible = false;
            pnlPages.Visible = true;
        }
        catch (Exception ex)
        {
            MessageBox.Show(Message.MessageType.Error, ex.Message);
        }
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Log In</title><link rel="stylesheet" href="pms.css" /></head>
<body>
    <form id="form1" runat="server">
        <uc:Message ID="MessageBox" runat="server" />
        <asp:Panel ID="pnlLogIn" runat="server" DefaultButton="btnLogIn">
            Employee Code <asp:TextBox ID="txtEmployeeCode" runat="server" />
            <asp:Button ID="btnLogIn" runat="server" Text="Log In" OnClick="btnLogIn_Click" />
        </asp:Panel>
        <asp:Panel ID="pnlPages" runat="server" Visible="false">
            <p>Signed in: <asp:Label ID="lblUser" runat="server" /></p>
            <ul>
                <li><a href="PMS_ProjectStagesMaster.aspx">Project Stages Master</a></li>
                <li><a href="PMS_ProjectCreation.aspx">Project Creation</a></li>
                <li><a href="PMS_ProjectUpdate.aspx">Project Update</a></li>
            </ul>
        </asp:Panel>
    </form>
</body>
</html>
