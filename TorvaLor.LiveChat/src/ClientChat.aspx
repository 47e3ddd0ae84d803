<%@ Page Language="C#" AutoEventWireup="true" Inherits="TorvaLor.LiveChat.ClientChat" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Live Chat</title>
</head>
<body class="torvalor-livechat client">
    <form id="form1" runat="server">
        <asp:HiddenField ID="hidChatPageWebPath" runat="server" />
        <asp:HiddenField ID="hidClientId" runat="server" />
        <asp:HiddenField ID="hidEmail" runat="server" />
        <asp:HiddenField ID="hidFirstName" runat="server" />
        <asp:HiddenField ID="hidIp" runat="server" />
        <asp:HiddenField ID="hidLastName" runat="server" />
        <asp:HiddenField ID="hidPortalId" runat="server" />
        <asp:HiddenField ID="hidUrlReferrer" runat="server" />
        <asp:HiddenField ID="hidUserId" runat="server" />
        <asp:Label ID="lblMessage" runat="server" CssClass="notice" Visible="false" />
        <div id="divQuestions" runat="server" class="questions">
            <p><label>First name <input type="text" id="txtFirstName" maxlength="50" /></label></p>
            <p><label>Last name <input type="text" id="txtLastName" maxlength="50" /></label></p>
            <p><label>E-mail <input type="text" id="txtEmail" maxlength="256" /></label></p>
            <p><label>Category <asp:DropDownList ID="ddlCategories" runat="server" /></label></p>
            <p><label>Question <textarea id="txtQuestion" rows="3" cols="40"></textarea></label></p>
            <p><input type="button" id="btnStartChat" value="Start chat" /></p>
        </div>
        <div id="divTranscript" runat="server" class="transcript"></div>
        <div id="divInput" runat="server" class="input">
            <textarea id="txtMessage" rows="2" cols="40"></textarea>
            <input type="button" id="btnSend" value="Send" />
            <input type="button" id="btnClose" value="Close chat" />
        </div>
    </form>
</body>
</html>
