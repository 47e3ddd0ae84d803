<%@ Page Language="C#" AutoEventWireup="true" Inherits="DotNetNuke.Framework.LoginPage" %>
<%-- Sign-in stand-in: signs in as a Users row by its user name, without a password. --%>
<!DOCTYPE html>
<html>
<head><title>Sign in</title></head>
<body>
    <form method="get" action="Login.aspx">
        <label>User name <input type="text" name="username" /></label>
        <input type="submit" value="Sign in" />
    </form>
    <p><asp:Literal ID="Message" runat="server" /></p>
</body>
</html>
