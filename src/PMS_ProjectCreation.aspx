<%@ Page Language="C#" AutoEventWireup="true" CodeFile="PMS_ProjectCreation.aspx.cs" Inherits="PMS_ProjectCreation" %>
<%@ Register Src="~/Message.ascx" TagPrefix="uc" TagName="Message" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Project Creation</title><link rel="stylesheet" href="pms.css" /></head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="lblheader" runat="server" Text="Project Creation" /></h2>
        <uc:Message ID="MessageBox" runat="server" />
        <div id="cardInput" runat="server">
            <table class="form">
                <tr><td>Order Code</td><td><asp:Label ID="lblOrderCode" runat="server" /></td></tr>
                <tr><td>Customer Name</td><td><asp:Label ID="lblCustomerName" runat="server" /></td></tr>
                <tr><td>Address</td><td><asp:Label ID="lblAddress" runat="server" /></td></tr>
                <tr><td>Project Name</td><td><asp:TextBox ID="txtProjectName" runat="server" MaxLength="200" /></td></tr>
                <tr><td>Project Owner (code)</td><td><asp:TextBox ID="txtProjectOwner" runat="server" /></td></tr>
                <tr><td>Start Date (dd/MM/yyyy)</td><td><asp:TextBox ID="txtStartDate" runat="server" /></td></tr>
                <tr><td>End Date (dd/MM/yyyy)</td><td><asp:TextBox ID="txtEndDate" runat="server" AutoPostBack="true" OnTextChanged="btnEndDateChange_Click" /></td></tr>
                <tr><td>Total Days</td><td><asp:TextBox ID="txtTotalDays" runat="server" /></td></tr>
                <tr><td>Remarks</td><td><asp:TextBox ID="txtRemarks" runat="server" MaxLength="500" /></td></tr>
                <tr><td>Project Stage (code)</td><td><asp:TextBox ID="txtProjectStage" runat="server" /></td></tr>
                <tr><td>Sequence</td><td><asp:TextBox ID="txtSequence" runat="server" /></td></tr>
                <tr><td>Dependent On</td><td><asp:TextBox ID="txtDependentOn" runat="server" /></td></tr>
                <tr><td>Stage Start Date (dd/MM/yyyy)</td><td><asp:TextBox ID="txtProjectStageStartDate" runat="server" /></td></tr>
                <tr><td>Stage End Date (dd/MM/yyyy)</td><td><asp:TextBox ID="txtProjectStageEndDate" runat="server" AutoPostBack="true" OnTextChanged="btnProjectStageEndDateChange_Click" /></td></tr>
                <tr><td>Stage Total Days</td><td><asp:TextBox ID="txtProjectStageTotalDays" runat="server" /></td></tr>
            </table>
            <asp:Button ID="btnAssign" runat="server" Text="Assign" OnClick="btnAssign_Click" />
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
            <asp:Button ID="btnBacK" runat="server" Text="Back" OnClick="btnBacK_Click" />
            <ajaxToolkit:ModalPopupExtender ID="mpeAssign" runat="server" PopupControlID="pnlAssign" />
            <asp:Panel ID="pnlAssign" runat="server" CssClass="popup">
                <h3>Project Stages</h3>
                <asp:GridView ID="grdProjectStage" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:BoundField DataField="Project Name" HeaderText="Project Name" />
                        <asp:BoundField DataField="Stage" HeaderText="Stage" />
                        <asp:BoundField DataField="Sequence" HeaderText="Sequence" />
                        <asp:BoundField DataField="Dependent On" HeaderText="Dependent On" />
                        <asp:BoundField DataField="Start Date" HeaderText="Start Date" />
                        <asp:BoundField DataField="End Date" HeaderText="End Date" />
                        <asp:BoundField DataField="Total Days" HeaderText="Total Days" />
                    </Columns>
                </asp:GridView>
                <h3>Stage Members</h3>
                <asp:GridView ID="grdMember" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:BoundField DataField="Member Name" HeaderText="Member Name" />
                        <asp:BoundField DataField="Email ID" HeaderText="Email ID" />
                        <asp:BoundField DataField="Phone" HeaderText="Phone" />
                    </Columns>
                </asp:GridView>
                <table class="form">
                    <tr><td>Member (code)</td><td><asp:TextBox ID="txtMemberName" runat="server" AutoPostBack="true" OnTextChanged="txtMemberName_TextChanged" /></td></tr>
                    <tr><td>Email ID</td><td><asp:TextBox ID="txtEmailID" runat="server" MaxLength="100" /></td></tr>
                    <tr><td>Phone</td><td><asp:TextBox ID="txtPhoneNo" runat="server" MaxLength="20" /></td></tr>
                </table>
                <asp:Button ID="btnAddMember" runat="server" Text="Add Member" OnClick="btnAddMember_Click" />
                <asp:Button ID="btnAssignClose" runat="server" Text="Close" OnClick="btnAssignClose_Click" />
            </asp:Panel>
        </div>
        <div id="cardList" runat="server">
            <asp:TextBox ID="txtSearch" runat="server" placeholder="Order name" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:LinkButton ID="lnkExport" runat="server" Text="Export" OnClick="lnkExport_Click" />
            <asp:GridView ID="grdMasterView" runat="server" AllowPaging="true" PageSize="10" AutoGenerateColumns="true"
                OnRowCommand="grdMasterView_RowCommand" OnRowDeleting="grdMasterView_RowDeleting"
                OnPageIndexChanging="grdMasterView_PageIndexChanging" OnRowCreated="grdMasterView_RowCreated">
                <Columns>
                    <asp:TemplateField HeaderText="Open">
                        <ItemTemplate>
                            <asp:LinkButton ID="lnkUpdate" runat="server" Text="Open" CommandArgument='<%# Eval("JobOrderID") %>' OnClick="lnkUpdate_Click" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </form>
</body>
</html>
