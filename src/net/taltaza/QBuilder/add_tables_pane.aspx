<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.Generic_Pane" %>
<%@ Import Namespace="net.taltaza" %><%@ Import Namespace="net.taltaza.QBuilder" %>
<html><head><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>"></head><body>
<form action="Head.aspx" target="qhead"><select name="<%= ENABLE.NODES ? "aarchtables" : "atables" %>" multiple size="15">
<% System.Collections.ArrayList ns = new System.Collections.ArrayList();
if (node != null) ns.Add(node); else if (ENABLE.NODES) foreach (System.Data.DataRow r in dbi.GetAllNodes().Tables[0].Rows) ns.Add(r["ShortName"]); else ns.Add("");
foreach (string n in ns) foreach (MetaTable t in mutil.Tables(n)) { string v = n == "" ? t.Name : n + ":" + t.Name; %>
<option value="<%= v %>"><%= v %></option><% } %>
</select><br><input type="submit" value="Add"></form></body></html>
