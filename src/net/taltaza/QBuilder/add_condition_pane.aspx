<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.DoConditionPane" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<a href="?type=0">column vs value</a> | <a href="?type=1">column vs column</a> | <a href="?type=2">column between</a>
<% string o = ""; try { foreach (string t in mutil.QueryTables()) { int k = t.IndexOf(':'), s = t.LastIndexOf(' ');
foreach (net.taltaza.MetaColumn c in mutil.Columns(k < 0 ? "" : t.Substring(0, k), t.Substring(k + 1, s - k - 1)))
o += "<option>" + t.Substring(s + 1) + "." + c.Name + "</option>"; } } catch { %><p>Add a table first.</p><% } %>
<form action="Head.aspx" target="qhead" onsubmit="var e=this.elements,r=[e.c1.value.replace('.',',')];
if(e.op)r.push(e.op.value);r.push(e.c2?e.c2.value.replace('.',','):e.v.value);if(e.hi)r.push(e.hi.value);e[0].value=r.join(',')">
<input type="hidden" name="<%= new string[] {"acconst", "awcol", "awbetween"}[type] %>"><select name="c1"><%= o %></select>
<% if (type == 2) { %>between <input name="v" size="6"> and <input name="hi" size="6"><% } else { %>
<select name="op"><option>=</option><option>&lt;&gt;</option><option>&lt;</option><option>&gt;</option><option>&lt;=</option><option>&gt;=</option></select>
<% if (type == 1) { %><select name="c2"><%= o %></select><% } else { %><input name="v" size="8"><% } } %>
<input type="submit" value="Add"></form></body></html>
