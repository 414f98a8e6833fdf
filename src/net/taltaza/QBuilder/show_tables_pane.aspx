<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.Generic_Pane" %>
<% Response.Redirect("add_tables_pane.aspx" + Request.Url.Query); %>
