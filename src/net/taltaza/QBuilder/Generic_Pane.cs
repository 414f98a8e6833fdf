/*
 * Base page that, on load, gathers the query-builder context its derived panes share: request
 * parameters, the session's current query and selected element, the database interface and, for a
 * region element, the circle region parsed from the query.
 */
namespace net.taltaza.QBuilder
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Xml;

	public class Generic_Pane : System.Web.UI.Page
	{
		protected DBInterface dbi;

		protected Menu_Util mutil;
	
		protected string loadTo;
		protected string from;
		protected string alias;
		protected string palias;
		protected string node;
		protected string onchange;
		
		protected CircleRegion cr = null;
		protected bool Mult;
		/// <summary>
		/// Fields are filled in order. Alias and node lookups that throw are swallowed and leave
		/// the field null. A "node" request parameter takes precedence over the node read from the
		/// selected element.
		/// </summary>
		protected virtual void Page_Load(object sender, System.EventArgs e)
		{
			mutil = new Menu_Util((String)Session["LAST_XPATH"], (String)Session["QRY"]); 
			
			onchange = Request.Params["oc"];
			dbi = Head.GetDBI();
			loadTo = Request.Params["loadTo"];
			from = Request.Params["from"];

			XmlDocument doc = (XmlDocument)Session["TAG_QRY"];
			XmlNode n = BuilderADQLTools.getNodeByID(doc, (String)Session["LAST_XPATH"]);
			palias = Request.Params["palias"];

			DataSet ds = new DataSet();
			
				Mult = false;
				if(Session["MULT_COLS"] != null)
					Mult = (Boolean) Session["MULT_COLS"];

			try
			{
				alias = BuilderADQLTools.GetAlias(n);
			}
			catch
			{
				
			}
			node = Request.Params["node"];
			if(node == null)
			{
				try
				{
					node = BuilderADQLTools.GetNode(n);
				}
				catch{}
			}

			// The element's first attribute carries its type name, and only a regionSearchType
			// element yields a circle region.
			if(n!= null && n.Attributes[0].Value.CompareTo("regionSearchType")==0)
				cr = (CircleRegion)BuilderADQLTools.GetRegionObj((string) Session["QRY"]);
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
