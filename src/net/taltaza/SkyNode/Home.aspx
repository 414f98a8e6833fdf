<%@ Page Language="C#" AutoEventWireup="false" Inherits="net.taltaza.SkyNode.Home" %>
<html>
<head><title>SkyNode</title></head>
<body>
<form id="Form1" method="post" runat="server">
<asp:TextBox id="QueryBox" runat="server" TextMode="MultiLine" Rows="6" Columns="100" /><br>
<asp:Button id="TablesButton" runat="server" Text="Tables" OnClick="Tables" />
<asp:Button id="TablesAndColumnsButton" runat="server" Text="Tables and columns" OnClick="TablesAndColumns" />
<asp:Button id="ShowADQLButton" runat="server" Text="Show ADQL" OnClick="ShowADQL" />
<asp:Button id="RunSQLButton" runat="server" Text="Run SQL" OnClick="RunSQL" /><br>
<asp:TextBox id="OutBox" runat="server" TextMode="MultiLine" Rows="30" Columns="100" />
</form>
</body>
</html>
