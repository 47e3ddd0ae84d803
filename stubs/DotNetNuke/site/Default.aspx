<%@ Page Language="C#" AutoEventWireup="true" Inherits="DotNetNuke.Framework.DefaultPage" %>
<%-- Stand-in for the DotNetNuke host page: the tab's module control in ContentPane. --%>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Portal</title>
</head>
<body>
    <div class="userbar">Signed in: <asp:Literal ID="UserName" runat="server" /> |
        <a href="Login.aspx">Sign in</a> | <a href="Login.aspx?logout=1">Sign out</a> |
        <a href="Default.aspx?tabid=1">Tab 1</a> | <a href="Default.aspx?tabid=2">Tab 2</a> | <a href="Default.aspx?tabid=3">Tab 3</a></div>
    <form id="Form" runat="server">
        <asp:PlaceHolder ID="ContentPane" runat="server" />
    </form>
</body>
</html>
