<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.SubMenu" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<% string[] ns = node == null && cr == null && !sigma && table == null ? Nodes() : null;
if (cr != null) { %>Region: CIRCLE J2000 <%= cr.ra %> <%= cr.dec %> <%= cr.radius %>
<% } else if (sigma) foreach (System.Collections.DictionaryEntry d in QueryNodes()) { %><%= d.Key %>: <%= d.Value %><br>
<% } else if (table != null) foreach (net.taltaza.MetaColumn c in Columns(node ?? "", table)) { %><a href="Head.aspx?aselectcols=<%= alias %>.<%= c.Name %>" target="qhead"><%= c.Name %></a> <%= c.Unit %> <%= c.Description %><br>
<% } else if (ns == null) foreach (net.taltaza.MetaTable t in Tables(node ?? "")) { %><a href="?node=<%= node %>&table=<%= t.Name %>&alias=<%= alias %>"><%= t.Name %></a><br>
<% } else foreach (string n in ns) { %><a href="?node=<%= n %>"><%= n %></a><br><% } %></body></html>
