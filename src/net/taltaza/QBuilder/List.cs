/*
 * Fills a list of names for the page: node short names when the nodes setting is on, otherwise the
 * table names from the database interface. astring records which kind of list it holds.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace net.taltaza.QBuilder
{
	public class List : System.Web.UI.Page
	{
    protected string[] list;
    protected string astring;
    private void Page_Load(object sender, System.EventArgs e)
		{
      //retrieve list of tables
      DBInterface dbi=Head.GetDBI();
      //also does list of nodes, if enabled
      if(ENABLE.NODES)
      {
        DataSet ds=dbi.GetAllNodes();
        list=new string[ds.Tables[0].Rows.Count];
        for(int i=0;i<list.Length;i++)
          list[i]=ds.Tables[0].Rows[i]["ShortName"] as string;
        astring="axnodes";
      }
      else // node list NOT enabled
      {
        MetaTable[] mts=dbi.GetTables(null);
        list=new string[mts.Length];
        for(int i=0;i<list.Length;i++)
          list[i]=mts[i].Name;
        astring="atables";
      }
    }

		override protected void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{ 
   
      this.Load += new System.EventHandler(this.Page_Load);
		}
	}
}
