/*
 * Declares the query-filling page, whose load handler does nothing.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace net.taltaza.QBuilder
{
	public partial class QueryFiller : System.Web.UI.Page
	{
    protected void Page_Load(object src,EventArgs args)
    {
      
    }
	}
}
