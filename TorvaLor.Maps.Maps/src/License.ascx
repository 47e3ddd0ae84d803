<%@ Control Language="C#" AutoEventWireup="true" Inherits="TorvaLor.Maps.Maps.License" %>
<%@ Register Assembly="TorvaLor.Licensing.Client" Namespace="TorvaLor.Licensing.Client.WebControls" TagPrefix="licensing" %>
<licensing:ModuleLicenseAdminControl ID="licenseControl" runat="server" />
