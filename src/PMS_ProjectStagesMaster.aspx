<%@ Page Language="C#" AutoEventWireup="true" CodeFile="PMS_ProjectStagesMaster.aspx.cs" Inherits="PMS_ProjectStagesMaster" %>
<%@ Register Src="~/Message.ascx" TagPrefix="uc" TagName="Message" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Project Stages Master</title><link rel="stylesheet" href="pms.css" /></head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="lblheader" runat="server" Text="Project Stages Master" /></h2>
        <uc:Message ID="MessageBox" runat="server" />
        <div id="cardInput" runat="server">
            <table class="form">
                <tr><td>Stage Code</td><td><asp:TextBox ID="txtStageCode" runat="server" MaxLength="20" /></td></tr>
                <tr><td>Stage Description</td><td><asp:TextBox ID="txtStageDescription" runat="server" MaxLength="200" /></td></tr>
                <tr><td>Image Required</td><td><asp:CheckBox ID="chkIsImageRequired" runat="server" /></td></tr>
                <tr><td>Video Required</td><td><asp:CheckBox ID="chkIsVideoRequired" runat="server" /></td></tr>
                <tr><td>Stage Owner (code)</td><td><asp:TextBox ID="txtStageOwner" runat="server" AutoPostBack="true" OnTextChanged="btnEmpChange_Click" /></td></tr>
                <tr><td>Email ID</td><td><asp:TextBox ID="txtEmailID" runat="server" MaxLength="100" /></td></tr>
                <tr><td>Mobile</td><td><asp:TextBox ID="txtMobile" runat="server" MaxLength="20" /></td></tr>
                <tr id="trActive" runat="server"><td>Active</td><td><asp:CheckBox ID="chkIsActive" runat="server" /></td></tr>
            </table>
            <button id="htmlSave" runat="server" type="button" onserverclick="btnSave_Click">Save</button>
            <button id="htmlUpdate" runat="server" type="button" onserverclick="btnUpdate_Click">Update</button>
            <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
        </div>
        <div id="cardList" runat="server">
            <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
            <asp:TextBox ID="txtSearch" runat="server" placeholder="Stage description" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:LinkButton ID="lnkExport" runat="server" Text="Export" OnClick="lnkExport_Click" />
            <asp:GridView ID="grdMasterView" runat="server" AllowPaging="true" PageSize="10" AutoGenerateColumns="true"
                OnRowCommand="grdMasterView_RowCommand" OnRowDeleting="grdMasterView_RowDeleting"
                OnPageIndexChanging="grdMasterView_PageIndexChanging" OnRowCreated="grdMasterView_RowCreated">
                <Columns>
                    <asp:TemplateField HeaderText="Edit">
                        <ItemTemplate>
                            <asp:LinkButton ID="lnkUpdate" runat="server" Text="Edit" CommandArgument='<%# Eval("ProjectStagesID") %>' OnClick="lnkUpdate_Click" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </div>
    </form>
</body>
</html>
