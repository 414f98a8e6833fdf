<%@ Page Language="C#" AutoEventWireup="false" CodeBehind="SqlParser.aspx.cs" Inherits="edu.zennelor.SqlBuilder" ValidateRequest="false" %>
<html>
<head><title>SQL Builder</title></head>
<body>
<form id="Form1" method="post" runat="server">
<table>
<tr><td>RA</td><td><asp:TextBox id="centerRA" runat="server" /></td>
<td>Dec</td><td><asp:TextBox id="centerDec" runat="server" /></td>
<td>Radius (arcmin)</td><td><asp:TextBox id="radius" runat="server" /></td></tr>
<tr><td>B-V</td><td><asp:TextBox id="bv_low" runat="server" /></td><td>to</td><td><asp:TextBox id="bv_high" runat="server" /></td></tr>
<tr><td>U-B</td><td><asp:TextBox id="ub_low" runat="server" /></td><td>to</td><td><asp:TextBox id="ub_high" runat="server" /></td></tr>
<tr><td>Faint V limit</td><td><asp:TextBox id="faintvLimit" runat="server" /></td>
<td>Scale</td><td><asp:TextBox id="scale" runat="server" /></td></tr>
</table>
<asp:CheckBox id="Objids" runat="server" Text="IAU name" />
<asp:CheckBox id="radec" runat="server" Text="ra, dec" />
<asp:CheckBox id="Magnitudes" runat="server" Text="ugriz" />
<asp:CheckBox id="magerrors" runat="server" Text="ugriz errors" />
<asp:CheckBox id="uvbMagnitudes" runat="server" Text="UBV colours" />
<asp:CheckBox id="uvbmagerrors" runat="server" Text="V error" />
<asp:CheckBox id="distance" runat="server" Text="distance" />
<br />Order by
<asp:RadioButtonList id="orderby" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="distance" Selected="True">distance</asp:ListItem>
<asp:ListItem Value="vmagsort">V magnitude</asp:ListItem>
</asp:RadioButtonList>
Output
<asp:RadioButtonList id="RadioButtonList1" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="html" Selected="True">HTML</asp:ListItem>
<asp:ListItem Value="xml">XML</asp:ListItem>
<asp:ListItem Value="csv">CSV</asp:ListItem>
</asp:RadioButtonList>
<asp:Button id="Button1" runat="server" Text="Show Query" OnClick="showQuery" />
<asp:Button id="Button4" runat="server" Text="Edit Query" OnClick="enableEdit" Enabled="false" />
<asp:Button id="Button3" runat="server" Text="Run Query" OnClick="runSql" />
<asp:Button id="Button7" runat="server" Text="Syntax Check" OnClick="runSqlSyntaxCheck" Enabled="false" />
<asp:Button id="Button5" runat="server" Text="Image List" OnClick="runImageList" />
<asp:Button id="Button2" runat="server" Text="Finding Chart" OnClick="runFindingChart" />
<asp:Button id="Button6" runat="server" Text="Reset" OnClick="resetForm" />
<br /><asp:TextBox id="SqlBox" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="10" Columns="80" />
<br /><asp:Label id="g_err_label" runat="server" />
<p>Output: <%= SkyServerText %> | Edit: <%= EditQueryStatus %> | <a href="<%= Server.HtmlEncode(ImageListText) %>">Chart</a></p>
</form>
</body>
</html>
