<%@ Control Language="C#" Inherits="AlmeFen.Views.Connector.Connector" %>
<div id="solvofen-connector">Translation Services Connector</div>
