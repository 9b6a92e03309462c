<%@ Application Inherits="AlmeFen.MvcApplication" Language="C#" %>
