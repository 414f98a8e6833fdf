/*
 * Builds the column list for a pane from the tagged query in session TAG_QRY. It first settles
 * which table alias is meant. It then loads the columns of that one table, or the union or the
 * intersection of the columns of every FROM table. Page_Load fills cols, onchange and ColsAreFrom,
 * and reads the session without changing it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Xml;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace net.taltaza.QBuilder {
    /// <summary>
    /// Summary description for Write_Cols.
    /// </summary>
    public class ShowColsPane : System.Web.UI.Page
    {
        protected MetaColumn[] cols;
        protected string a1, c1, op, a2, sa, size,onchange ;
        protected DBInterface dbi;
        protected XmlDocument doc;
        protected string ColsAreFrom;
        protected bool Mult;
        protected string loadTo, colID;
        private void Page_Load(object sender, System.EventArgs e)
        {
            a1 = Request.Params["a1"];
            c1 = Request.Params["c1"];
            op = Request.Params["op"];
            a2 = Request.Params["a2"];
            sa = Request.Params["sa"];
            loadTo = Request.Params["loadTo"];
            colID = Request.Params["colID"];



            // True only when MULT_COLS is set and holds true; a missing key reads as false.
            Mult = Session["MULT_COLS"] != null && (Boolean)Session["MULT_COLS"];

            dbi = Head.GetDBI();
            doc = (XmlDocument)Session["TAG_QRY"];

            // I think this is old, but it still works
            string alias = sa == null ? a2 : sa;

            // It is bad that we are storing stuff in the session...Happened because a colID was not ever of the cols that were displayed
            string xpath = Session["LAST_XPATH"] as string;
            // When LAST_XPATH selects a node in the document, that node's alias overrides the
            // alias from the request. Any failure here keeps the request alias.
            try
            {
                XmlNode n = doc.SelectSingleNode(xpath);
                alias = BuilderADQLTools.GetAlias(n);
            }
            catch { }

            // size records whether sa was sent, so it must be set before the next line overwrites
            // sa.
            size = sa == null ? "5" : "7";
            sa = alias;

            // With no alias at all, cols stays null.
            if (sa == null)
                return;
            try
            {
                // UNION or INTERSECTION, in any letter case, selects the combined lists; any other
                // value names a single table alias.
                switch (sa.ToUpper())
                {
                    case "UNION":
                        cols = UnionTableColumns();
                        onchange = "aselectcolssome();";
                        ColsAreFrom = "Table Union";
                        break;
                    case "INTERSECTION":
                        cols = IntersectTableColumns();
                        onchange = "aselectcolsall();";
                        ColsAreFrom = "Table Intersection";
                        break;
                    default:
                        cols = GetColumns(alias);
                        // The alias is escaped because it is placed inside a quoted JavaScript
                        // argument.
                        onchange = "aselectcols('" + JsStringContent(alias) + "');";
                        break;
                }

            }
            catch (Exception e1)
            {
                // A failure is reported through showMessage on the parent frame, with details only
                // in debug mode. cols then stays null.
                if (CONF.DEBUG)
                    Response.Write("<script language=\"javascript\">window.parent.showMessage('" + WebUtils.text2html(e1.ToString()) + "');</script>");
                else
                    Response.Write("<script>window.parent.showMessage('Error loading columns., node may be down.');</script>");
            }
        }

        private static string JsStringContent(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (char.IsLetterOrDigit(c) || c == '_')
                    sb.Append(c);
                else
                    sb.Append("\\u").Append(((int)c).ToString("x4"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Uses the first FROM table whose alias matches exactly, with letter case counting. When
        /// none matches, node, table and ColsAreFrom stay null.
        /// </summary>
        private MetaColumn[] GetColumns(string alias)
        {
            string node = null, table = null;
            foreach (XmlNode n in BuilderADQLTools.GetFromTables(doc))
                if (BuilderADQLTools.GetAlias(n).CompareTo(alias) == 0)
                {
                    node = BuilderADQLTools.GetNode(n);
                    table = BuilderADQLTools.GetTable(n);
                    break;
                }
            ColsAreFrom = node == null ? table : node + ":" + table;

            if (node != null && node.CompareTo("MyData") == 0)
            {
                // A MyData table name is a key of the map, and the mapped value is the name the
                // interface knows.
                Hashtable tm = dbi.GetTableMap();
                table = tm[table].ToString();
            }

            return dbi.GetMetaColumns(node, table);
        }

        /// <summary>
        /// Merges the columns of all FROM tables and compares names without regard to case. The
        /// first table that brings a name supplies its MetaColumn. The StringCollection keeps
        /// first-seen order, and the Hashtable gives the lookup. For example, T1(a, B) and T2(b, c)
        /// give a, B and c, with B taken from T1.
        /// </summary>
        private MetaColumn[] UnionTableColumns()
        {
            MetaColumn[] tmp;
            string name, node, table;
            Hashtable cols = new Hashtable();
            StringCollection colnames = new StringCollection();

            foreach (XmlNode n in BuilderADQLTools.GetFromTables(doc))
            {
                node = BuilderADQLTools.GetNode(n);
                table = BuilderADQLTools.GetTable(n);
                tmp = dbi.GetMetaColumns(node, table);
                foreach (MetaColumn m in tmp)
                {
                    name = m.Name.ToLower();
                    if (!colnames.Contains(name))
                    {
                        colnames.Add(name);
                        cols.Add(name, m);
                    }
                }
            }
            MetaColumn[] res = new MetaColumn[colnames.Count];
            for (int i = 0; i < res.Length; i++)
                res[i] = (MetaColumn)cols[colnames[i]];

            return res;
        }

        /// <summary>
        /// Keeps only the names present in every FROM table. The first table seeds the set, and
        /// each later table removes what it lacks. For example, T1(a, b, c) and T2(b, c, d) give b
        /// and c, as T1's MetaColumns in T1's order.
        /// </summary>
        private MetaColumn[] IntersectTableColumns()
        {
            MetaColumn[] tmp;
            string name, node, table;
            Hashtable cols = new Hashtable();
            StringCollection all = null;
            StringCollection tmpcoll;

            // csv if index gets really high (i.e. query is huge and dbi is a DB that doesn't know cols
            // outside of this query.
            foreach (XmlNode n in BuilderADQLTools.GetFromTables(doc))
            {
                node = BuilderADQLTools.GetNode(n);
                table = BuilderADQLTools.GetTable(n);

                if (all == null)
                {
                    tmp = dbi.GetMetaColumns(node, table);
                    all = new StringCollection();
                    foreach (MetaColumn m in tmp)
                    {
                        name = m.Name.ToLower();
                        all.Add(name);
                        cols.Add(name, m);
                    }
                }
                else
                {
                    tmpcoll = new StringCollection();
                    // With more than ten names left, the table's full column list is fetched once.
                    // With ten or fewer, each name gets its own TableContainsColumn call.
                    if (all.Count > 10)
                    {//This is probably fastest....
                        tmp = dbi.GetMetaColumns(node, table);
                        StringCollection tableCols = new StringCollection();
                        foreach (MetaColumn m in tmp)
                        {
                            name = m.Name.ToLower();
                            tableCols.Add(name);
                        }
                        foreach (string n2 in all)
                            if (!tableCols.Contains(n2))
                                tmpcoll.Add(n2);
                    }//this is probably closer for a short list.
                    else foreach (string n2 in all)
                            if (!dbi.TableContainsColumn(node, table, n2))
                                tmpcoll.Add(n2);

                    // Removals are gathered in tmpcoll and applied here because all was being
                    // enumerated while they were found.
                    foreach (string n2 in tmpcoll)
                    {
                        all.Remove(n2);
                        cols.Remove(n2);
                    }
                }
            }

            // all is still null when the FROM list is empty, so at least one table is needed.
            MetaColumn[] res = new MetaColumn[all.Count];
            for (int i = 0; i < res.Length; i++)
                res[i] = (MetaColumn)cols[all[i]];

            return res;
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
