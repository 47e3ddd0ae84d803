<%@ Control Language="C#" AutoEventWireup="true" Inherits="TorvaLor.LiveChat.EditSession" %>
<asp:HiddenField ID="hidSessionId" runat="server" />
<p>Agent: <asp:Label ID="lblAgent" runat="server" /></p>
<p>Name: <asp:Label ID="lblName" runat="server" /></p>
<p>E-mail: <asp:Label ID="lblEmail" runat="server" /></p>
<p>IP: <asp:Label ID="lblIp" runat="server" /></p>
<p>Referrer: <asp:Label ID="lblUrlReferrer" runat="server" /></p>
<p>Category: <asp:Label ID="lblCategory" runat="server" /></p>
<p>Question: <asp:Label ID="lblQuestion" runat="server" /></p>
<p><label>Notes <asp:TextBox ID="txtNotes" runat="server" TextMode="MultiLine" Rows="4" Columns="60" /></label></p>
<div class="transcript">
    <asp:Repeater ID="rptMessages" runat="server" OnItemDataBound="rptMessages_ItemDataBound">
        <ItemTemplate>
            <asp:Literal ID="litMessageDivOpen" runat="server" /><asp:Label ID="lblName" runat="server" CssClass="name" />: <asp:Label ID="lblBody" runat="server" CssClass="body" /></div>
        </ItemTemplate>
    </asp:Repeater>
</div>
<p>
    <asp:LinkButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:LinkButton ID="btnDelete" runat="server" Text="Delete" Visible="false" OnClick="btnDelete_Click" />
    <asp:LinkButton ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</p>
