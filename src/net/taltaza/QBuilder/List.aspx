<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.List" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<form action="Head.aspx" target="qhead"><select name="<%= astring %>" multiple size="10">
<% foreach (string s in list) { %><option><%= Server.HtmlEncode(s) %></option><% } %>
</select><br><input type="submit" value="Add"></form></body></html>
