/*
 * Hosts the query-building page, keeping only the configured onsubmit setting in a field the page
 * can read.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace net.taltaza.QBuilder
// this page suports the building of queries
{
	public class BrowseQuery : Page
	{
    protected string onsubmit=CONF.ONSUBMIT;

    private void Page_Load(object sender, EventArgs e)
		{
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
