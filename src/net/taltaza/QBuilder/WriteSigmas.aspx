<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.SigmaPane" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<b>Cross-match sigma per node</b><form action="Head.aspx" target="qhead" onsubmit="var e=this.elements,r=[];
for(var i=1;i<e.length;i++)if(e[i].type=='text')r.push(e[i].name+'_'+(e[i-1].checked?e[i].value:0));e[0].value=r.join(',')"><input type="hidden" name="ssigmas">
<% foreach (System.Collections.DictionaryEntry d in QueryNodes()) { %><br><input type="checkbox" checked> <%= d.Key %> <input name="<%= d.Key %>" value="<%= d.Value %>" size="5"><% } %>
<br><input type="submit" value="Set"> <a href="Head.aspx?resetsigmas=1" target="qhead">Reset</a></form></body></html>
