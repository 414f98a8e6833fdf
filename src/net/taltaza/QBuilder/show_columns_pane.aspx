<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.Generic_Pane" %>
<% Response.Redirect("Write_Cols.aspx?sa=" + Server.UrlEncode(alias)); %>
