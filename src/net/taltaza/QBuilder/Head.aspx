<%@ Page Language="C#" AutoEventWireup="false" ValidateRequest="false" Inherits="net.taltaza.QBuilder.Head" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>">
<script>function loadBaseMenu(t,id){parent.loadBaseMenu(t,id);}</script></head><body>
<div id="qry"><%= qry %></div>
<textarea id="sqlqry" style="display:none"><%= Server.HtmlEncode(sqlqry) %></textarea>
<% if (message != null) { %><p class="msg"><%= Server.HtmlEncode(message) %></p><% } %>
</body></html>
