/*
 * Supplies the submenu page with node, table and column listings, and with the tables and nodes of
 * the query held in session QRY. Page_Load copies the request parameters into fields and gets the
 * database interface, so it must run before the helpers. The node MyData is handled through the
 * interface's table map instead of a node.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using net.taltaza.adql;

namespace net.taltaza.QBuilder {
	/// <summary>
	/// Summary description for SubMenu.
	/// </summary>
	public class SubMenu : System.Web.UI.Page
	{
		protected string node, table, n_alias, alias, col, key;
		protected bool sigma;
		private DBInterface dbi;
		protected int ctype;
		protected CircleRegion cr;

		private void Page_Load(object sender, System.EventArgs e)
		{
			node  = Request.Params["node"];
			table = Request.Params["table"];
			n_alias = Request.Params["n_alias"];
			alias = Request.Params["alias"];
			col = Request.Params["col"];
			key = Request.Params["key"];
			sigma = Request.Params["sigma"] != null;

			try {
				// A missing or non-numeric ctype leaves -1.
				ctype = int.Parse(Request.Params["ctype"]);
			} catch {
				ctype = -1;
			}

			dbi = Head.GetDBI();
			if( key != null && key.CompareTo("Region") == 0 )
				cr = (CircleRegion)BuilderADQLTools.GetRegionObj(Session["QRY"].ToString());
		}

		protected MetaTable[] Tables( string node ) {
			// For MyData, each key of the map becomes a new MetaTable that carries only its name,
			// in Hashtable order.
			if( node.CompareTo("MyData") == 0 ) {
				Hashtable map = dbi.GetTableMap();
				MetaTable[] tabs = new MetaTable[map.Count];
				int i = 0;
				foreach( object k in map.Keys ) {
					tabs[i] = new MetaTable();
					tabs[i].Name = k.ToString();
					i++;
				}
				return tabs;
			}
            return dbi.GetTables(node);
		}

		protected MetaColumn[] Columns(string node, string table) {
			// MyData names are keys of the table map, and the mapped value is the table actually
			// queried, so the name must be in the map.
			if( node.CompareTo("MyData") == 0 )
				table = dbi.GetTableMap()[table].ToString();
			return dbi.GetMetaColumns(node, table);
		}


		/// <summary>
		/// Returns each FROM table of the session query as "table alias", prefixed with "node:"
		/// when ENABLE.NODES is set, for example N:T t.
		/// </summary>
		protected string[] QueryTables() {
			string qry  = Session["QRY"].ToString();
			selectType sqry = BuilderADQLTools.Sql2ADQL(qry);
            XmlDocument doc = BuilderADQLTools.LoadXmlDoc(sqry);
            XmlNodeList nl = BuilderADQLTools.GetFromTables(doc);
            string[] res = new string[nl.Count];
			for( int i = 0; i < res.Length; i++ ) {
				res[i] = BuilderADQLTools.GetTable(nl[i]) + " " + BuilderADQLTools.GetAlias(nl[i]);
				if( ENABLE.NODES )
					res[i] = BuilderADQLTools.GetNode(nl[i]) + ":" + res[i];
			}

			return res;
		}

		/// <summary>
		/// Returns one sigma per distinct node, keyed by lower-cased name to match
		/// StringDictionary's lower-case keys. A value in SIGMAS wins over the default from
		/// getSigma.
		/// </summary>
		protected StringDictionary QueryNodes() {
			string qry  = Session["QRY"].ToString();
			selectType sqry = BuilderADQLTools.Sql2ADQL(qry);
            XmlDocument doc = BuilderADQLTools.LoadXmlDoc(sqry);
            XmlNodeList nl = BuilderADQLTools.GetFromTables(doc);

			StringDictionary sigmas = Session["SIGMAS"] as StringDictionary;
			if( sigmas == null )
				sigmas = new StringDictionary();
			StringDictionary res = new StringDictionary();
			for( int i = 0; i < nl.Count; i++ )  {
				string n = BuilderADQLTools.GetNode(nl[i]).ToLower();
				string ss = sigmas.ContainsKey(n) ? sigmas[n] : getSigma(n);
				res[n] = ss;
			}

			return res;
		}

		private string getSigma( string node ) {
			// Single quotes are doubled so the name stays inside the quoted literal of the
			// condition. Only the first row is read, so a matching node must exist.
			string safeNode = node == null ? node : node.Replace("'", "''");
			DataSet ds = dbi.GetSomeNodes("resourcetype = 'skynode' and shortname='" + safeNode + "'");
			return ds.Tables[0].Rows[0]["CoverageRegionOfRegard"].ToString();
		}

		protected string[] Nodes() {
			DataSet ds = dbi.GetAllNodes();
			if( ds == null )
				return null;
			string[] nodes = new string[ds.Tables[0].Rows.Count];
			for( int i = 0; i < nodes.Length; i++ )
				nodes[i] = ds.Tables[0].Rows[i]["shortname"].ToString();
			return nodes;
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
