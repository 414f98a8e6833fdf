/*
 * Shows the editable query page and, on the first load only, clears the query text and tree kept
 * in session.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace net.taltaza.QBuilder
// this is the page which displays the editable query page
{
	public class QueryEditor : System.Web.UI.Page
	{
    private void Page_Load(object sender, System.EventArgs e)
		{
      // Postbacks keep the existing session values.
      if(!IsPostBack)
      {
        Session["qry_text"]="";
        Session["qry_tree"]=null;
      }
    }
    protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
      Load += new System.EventHandler(Page_Load);
		}
	}
}
