/*
 * Backs the sigma pane. Page_Load gets the database interface, and QueryNodes then returns a sigma
 * for each node in the FROM list of the session query. A value comes from the SIGMAS session
 * dictionary when it is set there, and otherwise from the node's CoverageRegionOfRegard entry
 * fetched through GetSomeNodes. Keys are lower-cased node names, matching the way StringDictionary
 * stores its keys, so repeated nodes give a single entry.
 */
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using net.taltaza.adql;

namespace net.taltaza.QBuilder {
    /// <summary>
    /// Summary description for WriteSigmas.
    /// </summary>
    public class SigmaPane : System.Web.UI.Page
    {
        protected DBInterface dbi;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            dbi = Head.GetDBI();
        }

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

    /// <summary>
    /// Single quotes in the node name are doubled before it goes into the quoted condition. The
    /// first returned row is read, so a matching node must exist.
    /// </summary>
    protected string getSigma( string node ) {
        string safeNode = node == null ? node : node.Replace("'", "''");
        DataSet ds = dbi.GetSomeNodes("resourcetype = 'skynode' and shortname='" + safeNode + "'");
        return ds.Tables[0].Rows[0]["CoverageRegionOfRegard"].ToString();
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
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.Load += new System.EventHandler(this.Page_Load);

    }
    #endregion
}

}
