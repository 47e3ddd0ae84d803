<%@ Control Language="C#" AutoEventWireup="true" Inherits="TorvaLor.LiveChat.LiveChat" %>
<asp:HyperLink ID="lnkChat" runat="server" CssClass="torvalor-livechat-link" />
<asp:HiddenField ID="hidWidth" runat="server" />
<asp:HiddenField ID="hidHeight" runat="server" />
