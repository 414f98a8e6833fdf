<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.QBuilder.BrowseQuery" %>
<html><head><title>Query Builder</title><link rel="stylesheet" href="<%= net.taltaza.QBuilder.CONF.CSS %>">
<script>
function go(q){frames['qhead'].location='Head.aspx?'+q;}
function loadBaseMenu(type,id){frames['menu'].location='BaseMenu.aspx?type='+type+(id?'&xpath='+encodeURIComponent(id):'');}
function showMessage(msg){document.getElementById('msg').innerHTML=msg;}
function loadSigmaMenu(){frames['maction_pane'].location='WriteSigmas.aspx';}
function cols(pre){var r=[],o=frames['maction_pane'].document.getElementById('cols').options;
for(var i=0;i<o.length;i++)if(o[i].selected)r.push(pre+o[i].value);return encodeURIComponent(r.join(','));}
function aselectcols(alias){go('aselectcols='+cols(alias+'.'));}
function aselectcolsall(){go('aselectcolsall='+cols(''));}
function aselectcolssome(){go('aselectcolssome='+cols(''));}
</script></head><body>
<b>Query Builder</b> &middot; click the query's words to build it &middot;
<a href="#" onclick="go('query=CLEAR')">Clear</a> &middot;
<a href="QueryEditor.aspx" target="maction_pane">Edit</a> &middot;
<a href="QueryFiller.aspx" target="maction_pane">Examples</a> &middot;
<% if (net.taltaza.QBuilder.ENABLE.REGION) { %><a href="#" onclick="go('aregion=1')">Add Region</a> &middot;<% } %>
<% if (net.taltaza.QBuilder.ENABLE.NODES) { %><a href="#" onclick="go('asigmas=1')">Sigmas</a> &middot;<% } %>
<a href="Query_Home.aspx" target="maction_pane">Browse</a> &middot;
<a href="Write_ADQL.aspx" target="maction_pane">ADQL</a> &middot;
<a href="<%= onsubmit %>" target="maction_pane"><b>Submit</b></a>
<div id="msg" class="msg"></div>
<iframe name="qhead" src="Head.aspx" height="180"></iframe>
<table width="100%"><tr valign="top"><td width="35%"><iframe name="menu" height="500"></iframe></td>
<td><iframe name="maction_pane" height="500"></iframe></td></tr></table>
</body></html>
