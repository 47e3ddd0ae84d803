<%@ Control Language="C#" AutoEventWireup="true" Inherits="TorvaLor.LiveChat.EditAgent" %>
<asp:HiddenField ID="hidAgentId" runat="server" />
<p><label>User <asp:DropDownList ID="ddlDNNUsers" runat="server" /></label></p>
<p>
    <asp:LinkButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:LinkButton ID="btnDelete" runat="server" Text="Delete" Visible="false" OnClick="btnDelete_Click" />
    <asp:LinkButton ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</p>
