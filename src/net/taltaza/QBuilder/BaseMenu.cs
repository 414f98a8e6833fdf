/*
 * Builds the menu for one part of the query being edited: the request's type picks a menu class,
 * which gets the query XML kept in session and the xpath from the request. After loading, the
 * menu's node path is saved in session for the next request.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;

namespace net.taltaza.QBuilder
{
	public class BaseMenu : Page
	{
    protected string type, xpath;
    protected Menu menu;
    protected XmlDocument doc;

    private void Page_Load(object sender, EventArgs e)
		{
      type=Request.Params["type"];
      xpath=Request.Params["xpath"];
      // The cast gives null when the session holds no query, and the menu then receives null.
      doc=(XmlDocument)Session["TAG_QRY"];

      menu=loadMenu();
      foreach(MenuItem mi in menu.MenuItems)
        {
        }
      Session["LAST_XPATH"]=menu.NodePath;
    }

    private Menu loadMenu()
    {
      if(izit(type,"SELECT")) return new Select_Menu(doc,xpath);
      if(izit(type,"FROM")) return new From_Menu(doc,xpath);
      if(izit(type,"WHERE")) return new Where_Menu(doc,xpath);
      if(izit(type,"TABLE"))
      {
        Session["MULT_COLS"]=true;
        return new Table_Menu(doc,xpath);
      }
      if(izit(type,"COLUMN")) return new Column_Menu(doc,xpath);
      if(izit(type,"CONDITION")) return new Condition_Menu(doc,xpath);
      if(izit(type,"REGION")) return new Region_Menu(doc,xpath);
      if(izit(type,"NODE")) return new Node_Menu(doc,xpath);
      // Unknown types throw; a missing type parameter already fails inside izit, because ToUpper
      // is called on null.
      throw new Exception("Cannot create menu for '"+type+"'.");
    }

    private bool izit(string a,string b)
    {
      // Both sides are upper-cased, so "select" matches "SELECT".
      return a.ToUpper().CompareTo(b.ToUpper())==0;
    }

    protected override void OnInit(EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{    
      Load+=new EventHandler(Page_Load);
		}
	}
}
