<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="System.Data.SqlClient" %>
<%-- Stand-in for the SkyServer SQL search (an outside site): runs cmd on the SDSS database through
     the SQL Server stand-in and answers the rows as html, xml or csv (format); with syntax=Syntax it
     only says whether cmd parses. --%>
<script runat="server">
void Page_Load(object sender, EventArgs e) {
	string format = Request["format"];
	bool syntax = Request["syntax"] == "Syntax";
	DataTable t = new DataTable("row");
	try {
		using (SqlDataAdapter a = new SqlDataAdapter((syntax ? "SET PARSEONLY ON " : "") + Request["cmd"], ConfigurationManager.AppSettings["cstring"]))
			a.Fill(t);
	} catch (SqlException ex) {
		Response.ContentType = "text/plain";
		Response.Write("SQL error: " + ex.Message);
		return;
	}
	if (syntax) {
		Response.ContentType = "text/plain";
		Response.Write("Syntax OK");
	} else if (format == "xml") {
		Response.ContentType = "text/xml";
		t.WriteXml(Response.Output);
	} else if (format == "csv") {
		Response.ContentType = "text/plain";
		foreach (DataColumn c in t.Columns) Response.Write((c.Ordinal > 0 ? "," : "") + c.ColumnName);
		foreach (DataRow r in t.Rows) Response.Write("\n" + String.Join(",", r.ItemArray));
	} else {
		Response.Write("<html><body><table border='1'><tr>");
		foreach (DataColumn c in t.Columns) Response.Write("<th>" + Server.HtmlEncode(c.ColumnName) + "</th>");
		foreach (DataRow r in t.Rows) {
			Response.Write("</tr><tr>");
			foreach (object o in r.ItemArray) Response.Write("<td>" + Server.HtmlEncode(o.ToString()) + "</td>");
		}
		Response.Write("</tr></table></body></html>");
	}
}
</script>
