<%@ Control Language="C#" AutoEventWireup="true" Inherits="TorvaLor.LiveChat.EditCategory" %>
<asp:HiddenField ID="hidCategoryId" runat="server" />
<p><label>Name <asp:TextBox ID="txtCategoryName" runat="server" MaxLength="50" /></label></p>
<p><label>Parent <asp:DropDownList ID="ddlCategories" runat="server" /></label></p>
<p>
    <asp:LinkButton ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:LinkButton ID="btnDelete" runat="server" Text="Delete" Visible="false" OnClick="btnDelete_Click" />
    <asp:LinkButton ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</p>
