/*
 * Sends the session's tagged query document as XML text with the content type text/xml. If
 * serializing fails, it writes an HTML error fragment instead.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using net.taltaza.adql;

namespace net.taltaza.QBuilder {
	/// <summary>
	/// Summary description for Write_ADQL.
	/// </summary>
	public class ViewADQL : Generic_Pane
	{
		protected string startTable;
		protected int type;
		protected string smenu, colID, tabID;
		protected override void Page_Load(object sender, System.EventArgs e)
		{
			XmlDocument doc = (XmlDocument)Session["TAG_QRY"];
			try {
				Response.Write( ADQLTools.Object2XmlString(doc));
				Response.ContentType = "text/xml";
			} catch {
				Response.Write("<font color=\"red\"><i>Could not create ADQL</i></font>");
			}
		}
	}
}
