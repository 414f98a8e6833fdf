/*
 * Code-behind for a page that lets a user list the node's tables, list tables with their column
 * details, show the XML form of a typed SQL query, or run it; each button handler writes plain
 * text into OutBox. Page_Load builds a new NodeB on every request, and the handlers call its
 * methods directly in-process. The query box gets its sample query only on the first, non-postback
 * load.
 */
namespace net.taltaza.SkyNode {
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using net.taltaza.adql;
	
	public class Home : System.Web.UI.Page {
		protected net.taltaza.SkyNode.NodeB node;
		protected System.Web.UI.WebControls.TextBox OutBox;
		protected System.Web.UI.WebControls.TextBox QueryBox;
		private net.taltaza.MetaTable[] tables;
		
		private void Page_Load(object sender, System.EventArgs e) {
			node = new net.taltaza.SkyNode.NodeB();
			if (!IsPostBack) QueryBox.Text = @"select top 10 a.* from photoobj a";

		}
		
		protected void Run(object sender, System.EventArgs e) {

		}
		protected void ADQL(object sender, System.EventArgs e) {

		}
		protected void Tables(object sender, System.EventArgs e) {
			tables = node.Tables();
			OutBox.Text = "";
			foreach(net.taltaza.MetaTable m in tables) {
				OutBox.Text += m.Name+"\n";
			}
		}
		protected void TablesAndColumns(object sender, System.EventArgs e) {
			tables = node.Tables();
			OutBox.Text = "";
			foreach(net.taltaza.MetaTable m in tables) {
				
				OutBox.Text += m.Name+"\n";
				// Columns is called once per table, so each table costs another database round
				// trip, and the text grows with tables times columns.
				net.taltaza.MetaColumn[] mc = node.Columns(m.Name);
				foreach(net.taltaza.MetaColumn c in mc) {
					OutBox.Text += "\t"+c.Name+"\n";
					OutBox.Text += "\t\tUCD: "+c.UCD+"\n";
					OutBox.Text += "\t\tUnit: "+c.Unit+"\n";
					OutBox.Text += "\t\tDescription: "+c.Description+"\n";
				}
			}
		}

		protected void ShowADQL(object sender, System.EventArgs e) {
			OutBox.Text = ADQLTools.Object2XmlString(ADQLTools.Sql2ADQL(QueryBox.Text));
		}

		protected void RunSQL(object sender, System.EventArgs e) {
			OutBox.Text = ADQLTools.Object2XmlString(node.PerformQuery(ADQLTools.Sql2ADQL(QueryBox.Text),"VOTABLE"));
		}
		
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		private void InitializeComponent() {    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		
	}
}
