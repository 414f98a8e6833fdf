/*
 * After the base page load, reads the condition pane's request parameters and picks the menu
 * element to target.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace net.taltaza.QBuilder
{
	public class DoConditionPane : Generic_Pane
	{
    protected string startTable;
    protected int type;
    protected string smenu,colID, tabID;

    protected override void Page_Load(object sender, EventArgs e)
		{
      base.Page_Load(sender,e);
      
      // A missing or non-numeric type leaves type at 0, because TryParse fails.
      int.TryParse(Request.Params["type"],out type);
      colID=Request.Params["colID"];
      startTable=Request.Params["startTable"];
      loadTo=Request.Params["loadTo"];
      tabID=Request.Params["tabID"];

      // An empty loadTo still counts as given and selects smenu2.
      smenu=(loadTo==null)?"smenu1":"smenu2";
    }
	}
}
