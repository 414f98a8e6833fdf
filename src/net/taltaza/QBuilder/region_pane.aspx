<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.Generic_Pane" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<% if (cr == null) { %>The query has no region.<% } else { %>
<form action="Head.aspx" target="qhead" onsubmit="var e=this.elements;e[0].value=[e.ra.value,e.dec.value,e.r.value].join(',')">
<input type="hidden" name="mregion">CIRCLE J2000 ra <input name="ra" size="8" value="<%= cr.ra %>"> dec <input name="dec" size="8" value="<%= cr.dec %>">
radius (arcmin) <input name="r" size="5" value="<%= cr.radius %>"> <input type="submit" value="Set"></form><% } %></body></html>
