<%@ Control Language="C#" AutoEventWireup="true" Inherits="TorvaLor.LiveChat.Default" %>
<div class="torvalor-livechat-admin" id="torvalorLiveChatAdmin" data-portal-id="<%= PortalId %>" data-module-path="<%= DotNetNuke.Common.Globals.ApplicationPath + ModuleWebPath %>">
    <p>
        <asp:HyperLink ID="lnkChat" runat="server" Text="Open the agent chat" Target="_blank" />
        <asp:Panel ID="pnlSignIntoDifferentAccount" runat="server" Visible="false" CssClass="signin">
            You are not an agent. Sign in to a different account to chat with visitors.
        </asp:Panel>
    </p>
    <fieldset>
        <legend>Settings</legend>
        <p><label>Welcome message <asp:TextBox ID="txtWelcomeMessage" runat="server" /></label></p>
        <p><label>Chat online text <asp:TextBox ID="txtChatOnlineMessage" runat="server" /></label></p>
        <p><label>Chat offline text <asp:TextBox ID="txtChatOfflineMessage" runat="server" /></label></p>
        <p><label>Queue timeout (seconds) <asp:TextBox ID="txtQueueTimeout" runat="server" /></label></p>
        <p><label>Queue timeout message <asp:TextBox ID="txtQueueTimeoutMessage" runat="server" /></label></p>
        <p><asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" /></p>
    </fieldset>
    <h3>Agents</h3>
    <p><a href="javascript:__doPostBack('EditAgent','-1')">Add agent</a></p>
    <div id="agentsGrid" class="grid"></div>
    <h3>Categories</h3>
    <p><a href="javascript:__doPostBack('EditCategory','-1')">Add category</a></p>
    <div id="categoriesGrid" class="grid"></div>
    <h3>Sessions</h3>
    <div id="sessionsGrid" class="grid"></div>
</div>
