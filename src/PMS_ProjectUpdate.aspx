<%@ Page Language="C#" AutoEventWireup="true" CodeFile="PMS_ProjectUpdate.aspx.cs" Inherits="PMS_ProjectUpdate" %>
<%@ Register Src="~/Message.ascx" TagPrefix="uc" TagName="Message" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Project Update</title><link rel="stylesheet" href="pms.css" /></head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="lblheader" runat="server" Text="Project Update" /></h2>
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <uc:Message ID="MessageBox" runat="server" />
        <div id="cardInput" runat="server">
            <table class="form">
                <tr><td>Order Code</td><td><asp:Label ID="lblOrderCode" runat="server" /></td><td>Customer Name</td><td><asp:Label ID="lblCustomerName" runat="server" /></td></tr>
                <tr><td>Project Name</td><td><asp:Label ID="lblProjectName" runat="server" /></td><td>Project Owner</td><td><asp:Label ID="lblProjectOwner" runat="server" /></td></tr>
                <tr><td>Start Date</td><td><asp:Label ID="lblStartDate" runat="server" /></td><td>End Date</td><td><asp:Label ID="lblEndDate" runat="server" /></td></tr>
                <tr><td>Total Days</td><td><asp:Label ID="lblTotalDays" runat="server" /></td><td>Remarks</td><td><asp:Label ID="lblRemarks" runat="server" /></td></tr>
            </table>
            <asp:GridView ID="grdProjectStage" runat="server" AutoGenerateColumns="false" OnRowDataBound="grdProjectStage_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Stage" HeaderText="Stage" />
                    <asp:BoundField DataField="Sequence" HeaderText="Sequence" />
                    <asp:BoundField DataField="Start Date" HeaderText="Start Date" />
                    <asp:BoundField DataField="End Date" HeaderText="End Date" />
                    <asp:TemplateField HeaderText="Member">
                        <ItemTemplate>
                            <asp:Label ID="lblMemberName" runat="server" Text='<%# Eval("Member Name") %>' />
                            <asp:Label ID="lblMemberNameID" runat="server" Text='<%# Eval("MemberNameID") %>' Visible="false" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Status">
                        <ItemTemplate><asp:Label ID="lblStatus" runat="server" Text='<%# Eval("Status") %>' /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Status Date" HeaderText="Status Date" />
                    <asp:BoundField DataField="Remarks" HeaderText="Remarks" />
                    <asp:TemplateField HeaderText="Update">
                        <ItemTemplate>
                            <asp:LinkButton ID="lnkProjectStageUpdate" runat="server" Text="Update" CommandArgument='<%# Eval("ProjectStageSummaryID") %>' OnClick="lnkProjectStageUpdate_Click" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:GridView ID="grdProjectStatusView" runat="server" AutoGenerateColumns="false" OnRowDataBound="grdProjectStatusView_RowDataBound">
                <Columns>
                    <asp:BoundField DataField="Stage" HeaderText="Stage" />
                    <asp:BoundField DataField="Member Name" HeaderText="Member" />
                    <asp:BoundField DataField="Status Date" HeaderText="Status Date" />
                    <asp:BoundField DataField="Status" HeaderText="Status" />
                    <asp:BoundField DataField="Remarks" HeaderText="Remarks" />
                    <asp:TemplateField HeaderText="Document">
                        <ItemTemplate>
                            <asp:LinkButton ID="lbtnOpenfile" runat="server" Text="Open" CommandArgument='<%# Eval("FilePath") %>' OnClick="lbtnOpenfile_Click" />
                        </ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:Button ID="btnBack" runat="server" Text="Back" OnClick="btnBack_Click" />
            <ajaxToolkit:ModalPopupExtender ID="mpeUpdateStatus" runat="server" PopupControlID="pnlUpdateStatus" />
            <asp:Panel ID="pnlUpdateStatus" runat="server" CssClass="popup">
                <h3>Update Status</h3>
                <table class="form">
                    <tr><td>Status Date</td><td><asp:TextBox ID="txtStatusDate" runat="server" /></td></tr>
                    <tr><td>Status</td><td>
                        <asp:DropDownList ID="ddlStatus" runat="server">
                            <asp:ListItem Text="--Select--" Value="" />
                            <asp:ListItem Text="STARTED" Value="STARTED" />
                            <asp:ListItem Text="IN PROGRESS" Value="IN PROGRESS" />
                            <asp:ListItem Text="ON HOLD" Value="ON HOLD" />
                            <asp:ListItem Text="CLOSED" Value="CLOSED" />
                        </asp:DropDownList></td></tr>
                    <tr><td>Remarks</td><td><asp:TextBox ID="txtRemarks" runat="server" MaxLength="500" /></td></tr>
                    <tr><td>Document (JPG/JPEG/PNG/PDF)</td><td><asp:FileUpload ID="fuDocumment" runat="server" /></td></tr>
                </table>
                <asp:Button ID="btnUpdateStatusSave" runat="server" Text="Save" OnClick="btnUpdateStatus_Click" />
                <asp:Button ID="btnUpdateStatusCancel" runat="server" Text="Cancel" OnClick="btnUpdateStatusCancel_Click" />
            </asp:Panel>
        </div>
        <div id="cardList" runat="server">
            <asp:TextBox ID="txtSearch" runat="server" placeholder="Customer name" />
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:LinkButton ID="lnkExport" runat="server" Text="Export" OnClick="lnkExport_Click" />
            <asp:GridView ID="grdMasterView" runat="server" AllowPaging="true" PageSize="10" AutoGenerateColumns="false"
                OnRowCommand="grdMasterView_RowCommand" OnRowDeleting="grdMasterView_RowDeleting" OnPageIndexChanging="grdMasterView_PageIndexChanging"
                OnRowCreated="grdMasterView_RowCreated" OnRowDataBound="grdMasterView_RowDataBound">
                <Columns>
                    <asp:TemplateField HeaderText="Action">
                        <ItemTemplate>
                            <asp:LinkButton ID="lnkUpdate" runat="server" Text="Update" CommandArgument='<%# Eval("ProjectCreationSummaryID") %>' OnClick="lnkUpdate_Click" />
                            <asp:LinkButton ID="lnkView" runat="server" Text="View" CommandArgument='<%# Eval("ProjectCreationSummaryID") %>' OnClick="lnkView_Click" />
                            <asp:LinkButton ID="lnkClose" runat="server" Text="Close" CommandName="Close" CommandArgument='<%# Eval("ProjectCreationSummaryID") %>' />
                            <asp:Label ID="lblProjectOwnerID" runat="server" Text='<%# Eval("ProjectOwnerID") %>' Visible="false" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="Order Code" HeaderText="Order Code" />
                    <asp:BoundField DataField="Customer Name" HeaderText="Customer Name" />
                    <asp:BoundField DataField="Project Name" HeaderText="Project Name" />
                    <asp:BoundField DataField="Project Owner" HeaderText="Project Owner" />
                    <asp:BoundField DataField="Start Date" HeaderText="Start Date" />
                    <asp:BoundField DataField="End Date" HeaderText="End Date" />
                    <asp:BoundField DataField="Total Days" HeaderText="Total Days" />
                    <asp:BoundField DataField="Remarks" HeaderText="Remarks" />
                </Columns>
            </asp:GridView>
        </div>
    </form>
</body>
</html>
