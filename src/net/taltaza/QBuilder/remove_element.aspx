<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.Generic_Pane" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<form action="Head.aspx" target="qhead"><input type="hidden" name="relement" value="<%= Session["LAST_XPATH"] %>">
<input type="submit" value="Remove it from the query"></form></body></html>
