<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.ShowColsPane" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<% if (cols != null) { %><b>Columns of <%= ColsAreFrom %></b><br><select id="cols" multiple size="<%= size %>">
<% foreach (net.taltaza.MetaColumn c in cols) { %><option value="<%= c.Name %>"><%= c.Name %> <%= Server.HtmlEncode(c.Unit) %></option><% } %>
</select><br><input type="button" value="Add to SELECT" onclick="parent.<%= onchange %>"><% } %></body></html>
