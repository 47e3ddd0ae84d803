<%@ Page Language="C#" AutoEventWireup="true" Inherits="TorvaLor.LiveChat.AgentChat" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Live Chat - Agent</title>
</head>
<body class="torvalor-livechat agent">
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidAgentId" runat="server" />
        <asp:HiddenField ID="hidChatPageWebPath" runat="server" />
        <asp:HiddenField ID="hidIp" runat="server" />
        <asp:HiddenField ID="hidPortalId" runat="server" />
        <asp:HiddenField ID="hidUserId" runat="server" />
        <div class="queue">
            <h3>Waiting</h3>
            <div id="divQueue"></div>
        </div>
        <div class="sessions">
            <h3>My sessions</h3>
            <div id="divSessions"></div>
        </div>
    </form>
</body>
</html>
