<%@ Control Language="C#" AutoEventWireup="true" CodeFile="Message.ascx.cs" Inherits="Message" %>
<div id="divMessage" runat="server"><asp:Label ID="lblMessage" runat="server" /></div>
