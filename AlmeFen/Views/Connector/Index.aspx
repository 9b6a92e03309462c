<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<%@ Register TagPrefix="almefen" TagName="Connector" Src="~/Views/Connector/Connector.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Translation Services Connector</title>
</head>
<body>
    <almefen:Connector ID="ConnectorControl" runat="server" />
    <%= global::Connector.Models.ConnectorModels.CheckAuthenticationSettings() %>
</body>
</html>
