<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.BaseMenu" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<h3><%= Server.HtmlEncode(menu.KeyWord) %> <small>(<%= menu.Type %>)</small></h3>
<div><%= menu.Description %></div><ul>
<% foreach (net.taltaza.QBuilder.MenuItem mi in menu.MenuItems) { %>
<li><a href="<%= mi.Link %>" target="maction_pane"><%= mi.Title %></a> - <%= mi.Description %></li><% } %>
</ul></body></html>
