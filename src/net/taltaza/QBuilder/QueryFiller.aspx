<%@ Page Language="C#" Inherits="net.taltaza.QBuilder.QueryFiller" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<b>Example queries</b><% foreach (string q in net.taltaza.QBuilder.ENABLE.NODES ? new string[] {
"SELECT a.objid, a.ra, a.dec, b.j_m FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b) < 3.5 AND Region('CIRCLE J2000 181.3 -0.76 3')",
"SELECT a.objid, a.r FROM SDSS:photoprimary a WHERE a.r < 20" } : new string[] {
"SELECT a.objid, a.ra, a.dec, a.r FROM photoprimary a WHERE a.r < 20" }) { %>
<br><a href="Head.aspx?query=<%= Server.UrlEncode(q) %>" target="qhead"><%= Server.HtmlEncode(q) %></a><% } %></body></html>
