<%@ Control Language="C#" Inherits="AlmeFen.Views.Connector.Connector" %>
<%@ Register TagPrefix="solvofen" TagName="TSConnector" Src="~/Views/Connector/TSConnector.ascx" %>
<solvofen:TSConnector ID="TSConnector" runat="server" />
