<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.QueryEditor" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<b>Type or paste SQL</b><form action="Head.aspx" target="qhead" method="post">
<textarea name="query" rows="10" cols="80"><%= Server.HtmlEncode(Session["QRY"] as string) %></textarea><br><input type="submit" value="Use this query"></form></body></html>
