<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.Generic_Pane" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<% string[] ts = new string[0]; try { ts = mutil.QueryTables(); } catch { %>Add a table first.<% }
foreach (string t in ts) { %><a href="Write_Cols.aspx?sa=<%= t.Substring(t.LastIndexOf(' ') + 1) %>"><%= t %></a><br><% } %>
<a href="Write_Cols.aspx?sa=UNION">Columns of any table (union)</a><br>
<a href="Write_Cols.aspx?sa=INTERSECTION">Columns of every table (intersection)</a></body></html>
