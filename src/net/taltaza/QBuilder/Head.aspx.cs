/*
 * Serves the query builder's head frame. It takes a query from the request or the session, checks
 * its syntax and wraps it in a Builder. It then applies the edit actions named by request
 * parameters and renders the result. Session keys carry state between requests: QRY holds the
 * query text, TAG_QRY the tagged XML document the Builder edits, and SIGMAS the per-node sigma
 * values. Page_Load must create the Builder before ProcessParams runs, because LoadValidArgs binds
 * its handlers to that instance. OnUnload writes the Builder's last query back to QRY, so the next
 * request starts from it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Web;
using System.Web.SessionState;
using System.Configuration;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using net.taltaza.adql;

namespace net.taltaza.QBuilder
{
	/// <summary>
	/// Summary description for Head.
	/// </summary>
	public class Head : System.Web.UI.Page
	{
		private DBInterface dbi;
		protected string qry, sqlqry, message;
		protected Builder b;
		protected string error;
		/// <summary>
		/// Signature of every edit handler; it receives the raw request value of its parameter.
		/// </summary>
		private delegate void process(string s);
		internal class QEvent
		{
		}
		private Hashtable todo;

		private void Page_Load(object sender, System.EventArgs e)
		{
			message = Request.Params["message"];
			// A query in the request replaces the session copy; without one, the page goes on
			// editing the stored query.
			if ( Request.Params["query"] != null )
				Session["QRY"] = Request.Params["query"];

			qry = Session["QRY"] as String;
			// The literal CLEAR resets both the text and the tagged document, so the builder
			// starts empty.
			if ( qry != null &&  qry.CompareTo("CLEAR") == 0 ) {
				Session["QRY"] = null;
				Session["TAG_QRY"] = null;
				qry = null;
			}

			dbi = GetDBI();
			// catch syntax errors in pasted query
			if ( qry != null ) {
				try {
					// Plus signs that arrive as the __PLUS__ token are restored before the check
					// and the Builder see the text.
					qry = qry.Replace("__PLUS__", "+");
					String checkqry = WebUtils.ClearNonSQL(qry);
					dbi.CheckSyntax(checkqry);
				} catch (Exception e2) {
					// The full exception text is shown only in debug mode, and it is HTML-encoded
					// because it is placed into markup.
					string errmsg = HttpUtility.HtmlEncode(CONF.DEBUG ? e2.ToString() : e2.Message);
					sqlqry  = qry;
					qry = "Error:<br><font color=\"red\">" + errmsg + "</font><br>Please correct this error in 'Edit' mode and try again.";
					// Returning here leaves b null, so OnUnload saves nothing and the session
					// keeps the failing query for editing.
					return;
				}
			}
			
			b = new Builder(qry, dbi.GetTableMap(), dbi );
			
			// try to use session copy of document if needed.  This is mainly here to deal with remapping issues...
			XmlDocument doc = (XmlDocument)Session["TAG_QRY"];
			// The stored tagged document is reused only while it still describes the same query.
			// Both texts are compared with all spaces, tabs and line breaks removed, so "SELECT a
			// FROM t" matches "SELECT a" plus a line break plus "FROM t", because both become
			// SELECTaFROMt.
			if( doc != null) {
				selectType selectQry = 
					(selectType)BuilderADQLTools.Xml2ADQL(doc);
				
				string qry2 = selectQry.ToString();
				string a = qry2.Replace(" ","").Replace("\t", "").Replace("\n","").Replace("\r","");
				string b2 = qry.Replace(" ","").Replace("\t", "").Replace("\n","").Replace("\r","");
				if( a == b2)
					b.doc = (XmlDocument)Session["TAG_QRY"];
			}
			// Saved before the edits run, so a failure below still leaves a tagged document in the
			// session.
			Session["TAG_QRY"] = b.getTaggedQry();
			
			try {
				ProcessParams();
			} catch (Exception e1) {
				// On failure the Builder falls back to the document read from the session earlier,
				// which may be null, and rebuilds its SQL from it.
				showError(e1);
				// Just reset b.doc to the old version so things are OK....
				b.doc = doc;
				b.qry = b.getsql();
			}

			// qry becomes the rendered HTML and sqlqry the plain SQL; the session then gets the
			// document as the edits left it.
			qry = b.GetHTML();
			sqlqry = b.getsql();
			Session["TAG_QRY"] = b.getTaggedQry();
		}

		/// <summary>
		/// The first configuration key found decides, in the order sqlserverinterface.cstring,
		/// osqinterface.url, sdssinterface.cstring. If the first two keys are both set,
		/// SqlServerInterface wins. The method throws when none of the keys is present.
		/// </summary>
		public static DBInterface GetDBI() {
			string tmp;
			tmp = System.Configuration.ConfigurationSettings.AppSettings["sqlserverinterface.cstring"];
			if( tmp != null )
				return new SqlServerInterface();
			tmp = System.Configuration.ConfigurationSettings.AppSettings["osqinterface.url"];
			if( tmp != null )
				return new OSQInterface();
			tmp = System.Configuration.ConfigurationSettings.AppSettings["sdssinterface.cstring"];
			if( tmp != null )
				return new BELNORIOInterface();
			throw new Exception("Could not load db interface: Error in Web.Config");
		}

		protected override void OnUnload(EventArgs e) 
		{
			if ( b != null ) {
				try {
					// Any failure is ignored, so unloading always completes.
					Session["QRY"] = b.LastQry();
				} catch {
				}
			}
			base.OnUnload (e);
		}


		private void ProcessParams() 
		{
			NameValueCollection nvc = Request.Params;
			todo = LoadValidArgs(nvc);

			// Hashtable enumeration order is unspecified, so several actions sent together may not
			// run in request order.
			foreach ( String k in todo.Keys ) {
				process p = (process)todo[k];
				p(nvc[k]);
			}
		}

		private void showError(Exception e)
		{
			string errmsg = CONF.DEBUG ? e.ToString() : e.Message;
			Response.Write("<script language=\"javascript\">window.parent.showMessage('" + WebUtils.text2html(errmsg) + "');</script>");
		}

        private Hashtable LoadValidArgs(NameValueCollection nvc)
        {
            // Only the keys listed below get a handler, and all other keys are ignored. AllKeys
            // lists each name once, so Add never sees a duplicate.
            Hashtable res = new Hashtable();

            foreach (String akey in nvc.AllKeys)
            {
                switch (akey)
                {
                    case "acconst":
                        res.Add(akey, new process(b.AddConditionColConst));
                        break;
                    case "aregion":
                        res.Add("aregion", new process(b.AddRegion));
                        break;
                    case "aselectcols":
                        res.Add(akey, new process(b.AddSelectCols));
                        break;
                    case "aselectcolsall":
                        res.Add(akey, new process(b.AddSelectColsAll));
                        break;
                    case "aselectcolssome":
                        res.Add(akey, new process(b.AddSelectColsSome));
                        break;
                    case "asigmas":
                        res.Add(akey, new process(b.AddSigmas));
                        // This script is written as soon as the key is seen, before any handler
                        // has run.
                        Response.Write("<script language=\"javascript\">window.parent.loadSigmaMenu()</script>");
                        break;
                    case "aarchtables":
                        res.Add(akey, new process(b.AddArchiveTables));
                        break;
                    case "atables":
                        res.Add(akey, new process(b.AddTables));
                        break;
                    case "awcol":
                        res.Add(akey, new process(b.AddWhereCol));
                        break;
                    case "awbetween":
                        res.Add(akey, new process(b.AddWhereBetween));
                        break;
                    case "axnodes":
                        res.Add(akey, new process(b.AddXNodes));
                        break;
                    case "mregion":
                        res.Add(akey, new process(b.ModifyRegion));
                        break;
                    // This case acts at once instead of being deferred: it removes every stored
                    // sigma except the MyData entry.
                    case "resetsigmas":
                        StringDictionary sds = Session["SIGMAS"] as StringDictionary;
                        if (sds == null)
                            break;
                        // The keys are collected first because removing entries while enumerating
                        // sds.Keys would break the loop.
                        ArrayList tbr = new ArrayList();
                        foreach (string s in sds.Keys)
                            if (s.CompareTo("MyData") != 0)
                                tbr.Add(s);
                        foreach (object o in tbr)
                            sds.Remove((string)o);
                        break;
                    case "relement":
                        res.Add(akey, new process(b.RemoveElement));
                        break;
                    case "ssigmas":
                        // Also applied at once, so sigma changes reach the session before the
                        // deferred Builder handlers run.
                        setsigmas(nvc[akey]);
                        break;
                    default:
                        break;
                }

            }
            return res;
        }

		/// <summary>
		/// Reads a comma-separated list of name_value pairs into SIGMAS. For "nodeA_2.5,nodeB_0",
		/// nodeA is set to "2.5" and nodeB is removed, because zero means the box was unchecked. A
		/// pair without an underscore, or with a value that is not a number, throws.
		/// </summary>
		private void setsigmas(string arg) {
			StringDictionary sigmas = Session["SIGMAS"] as StringDictionary;
			if( sigmas == null )
				sigmas = new StringDictionary();
			string[] regions = arg.Split(',');
			foreach( string region in regions ) {
				string[] parts = region.Split('_');
				// The value is stored re-formatted from the parsed double, so "2.50" is saved as
				// "2.5".
				double newval = double.Parse(parts[1]);
				string name = parts[0];
				if( newval == 0 ) {  // the user unchecked the checkbox
					try {
						sigmas.Remove(name);
					} catch {}
				} else 
					sigmas[name] = newval.ToString();
			}
			Session["SIGMAS"] = sigmas;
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
