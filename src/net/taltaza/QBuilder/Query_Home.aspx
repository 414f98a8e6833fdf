<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.QHome" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<% net.taltaza.QBuilder.DBInterface dbi = net.taltaza.QBuilder.Head.GetDBI(); string n = Session["node"] as string, t = Session["table"] as string;
System.Data.DataSet ds = dbi.GetAllNodes(); if (ds != null) { %><b>Nodes:</b><% foreach (System.Data.DataRow r in ds.Tables[0].Rows) { %> <a href="?node=<%= r["ShortName"] %>"><%= r["ShortName"] %></a><% } }
if (n != null || ds == null) { %><br><b>Tables<%= n == null ? "" : " of " + n %>:</b><% foreach (net.taltaza.MetaTable m in dbi.GetTables(n)) { %> <a href="?table=<%= m.Name %>"><%= m.Name %></a><% } }
if (t != null) { %><br><b>Columns of <%= t %>:</b><% foreach (net.taltaza.MetaColumn c in dbi.GetMetaColumns(n, t)) { %> <a href="?column=<%= c.Name %>"><%= c.Name %></a><% } } %>
<br>Chosen: <%= n %> <%= t %> <%= Session["column"] %></body></html>
