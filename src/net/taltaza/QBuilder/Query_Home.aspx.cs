/*
 * Keeps the node, table and column the user picked in the session keys node, table and column.
 * Choosing another node clears the table and column, and choosing another table clears the column.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace net.taltaza.QBuilder {
	/// <summary>
	/// Summary description for Main.
	/// </summary>
	public class QHome : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			string node = Request.Params["node"];
			string table = Request.Params["table"];
			string column = Request.Params["column"];
			string oldNode = Session["node"] as String;
			string oldTable = Session["table"] as String;
			// Only one parameter acts per request, in the order node, table, column. With both
			// node=A and table=T sent, only the node is stored.
			if( node != null ) {
				Session["node"] = node;
				if( oldNode != null && oldNode.CompareTo(node) != 0 ) {
					Session["table"] = null;
					Session["column"] = null;
				}
			} else if( table != null ) {
				Session["table"] = table;
				if( oldTable != null && oldTable.CompareTo(table) != 0 )
					Session["column"] = null;
			} else if( column != null )
				Session["column"] = column;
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
