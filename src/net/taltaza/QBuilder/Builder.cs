/*
 * Keeps one ADQL query as an XmlDocument (doc) and lets a web page edit it one step at a time.
 * Most edits render doc back to ADQL text with Xml2ADQL, splice or regex-edit that text, and
 * re-parse it through sql2doc, which rebuilds doc and stamps clickable nodes with hash-code IDs.
 * Other edits, such as removals, change doc in place. GetHTML renders a clone of doc as keyword,
 * table and column links that call loadBaseMenu with those IDs, and getsql strips that HTML back
 * to plain text. The qry and doc fields are shared by every call and must stay in step.
 */
namespace net.taltaza.QBuilder
{
    using System;
    using System.Collections;
    using System.Xml;
    using System.Web;
    using System.Web.SessionState;
    using System.Xml.Serialization;
    using System.Text.RegularExpressions;
    using net.taltaza.adql;
    using SkyNode = System.String;
    using TableName = System.String;
    using ColumnName = System.String;

    public class Builder
    {

        /// <summary>
        /// Four non-breaking spaces placed after each rendered line break; getsql turns them back
        /// into four plain spaces.
        /// </summary>
        protected const String indent = "&nbsp;&nbsp;&nbsp;&nbsp;";
        public const string DUMMY_COLT = "Click";
        public const string DUMMY_COLC = "_SELECT_to_add_columns";
        /// <summary>
        /// Placeholder select column "Click._SELECT_to_add_columns" that stands in for a real
        /// column until the first column is added.
        /// </summary>
        public const string DUMMY_COL = DUMMY_COLT + "." + DUMMY_COLC;
        public const string DUMMY_TABLET = "Click";
        public const string DUMMY_TABLEA = "FROM_to_add_tables";
        /// <summary>
        /// Placeholder FROM entry: table "Click" with alias DUMMY_TABLEA, which reads as an
        /// instruction once rendered.
        /// </summary>
        public const string DUMMY_TABLE = "Click FROM_to_add_tables";
        /// <summary>
        /// Latest ADQL text; null means there is no query, and GetHTML and getsql then return null.
        /// </summary>
        internal string qry;
        protected XmlDocument htmldoc;
        private DBInterface dbi;
        protected Hashtable tableMap;
        public XmlDocument doc;
        private String lstAlias;

        //constructors
		/// <summary>Initialize a qbuilder object specifying a starting query, a valid hashtable of archives vs tables
		/// and a DBinterface object to bridge database operations not directly in the builder classes.</summary>
        public Builder(string qry_, Hashtable tableMap_, DBInterface dbi_)
        {
            // A null or blank query becomes the placeholder query, so the page always has SELECT
            // and FROM links to click.
            this.qry = qry_;
            if (this.qry == null || this.qry.Trim().CompareTo("") == 0)
                this.qry = "select " + Builder.DUMMY_COL + " FROM " + Builder.DUMMY_TABLE;
            this.tableMap = tableMap_;
            // Text shorter than five characters is dropped and doc stays null; AddTables and
            // AddXNodes then seed a fresh query.
            if (this.qry != null && this.qry.Length < 5)
                this.qry = null;
            if (this.qry != null)
                sql2doc(this.qry);
            this.dbi = dbi_;
        }

        public string LastQry() { return BuilderADQLTools.Xml2ADQL(doc).ToString(); }
        public void AddConditionColConst(string alias_col_op_const) 
        {
            // Expects "alias,col,op,const", e.g. "a,ra,>,10" becomes the condition "a.ra > 10";
            // anything after a fourth comma is ignored.
            String[] parts = alias_col_op_const.Split(',');
            string newqry = BuilderADQLTools.Xml2ADQL(doc).ToString();
            newqry = BuilderADQLTools.AddStringCondition(newqry, 
				parts[0] + "." 
				+ parts[1] + " " 
				+ parts[2] + " " 
				+ parts[3]);
            sql2doc(newqry);
        }

        public void AddRegion(string empty)
        {
            // Only one region clause is allowed. A fixed default circle is added, and ModifyRegion
            // changes its centre and radius later.
            if (BuilderADQLTools.GetRegionClause(doc) != null) throw new Exception("Query already has a region clause");
            string newqry = BuilderADQLTools.Xml2ADQL(doc).ToString();
            newqry = BuilderADQLTools.AddStringCondition(newqry,
                "Region('CIRCLE J2000 181.3 -0.76 6.5')");
            sql2doc(newqry);
        }

        public void AddSelectCols(string nalias_col_csv)
        {

            // Input is "alias.col" pairs separated by commas, e.g. "a.ra,b.dec".
            String[] ac = nalias_col_csv.Split(',');
            foreach (String s in ac)
            {
                String[] alias_col = s.Split('.');
                BuilderADQLTools.AddSelectCol(doc, alias_col[0], alias_col[1]);
            }
            // The placeholder column is removed only after the real columns are added, because
            // RemoveElement refuses to remove the last column. It is found by its ID attribute, so
            // tagging must come first.
            tagColumns(doc);
            XmlNode stub = doc.SelectSingleNode("//*[@*=\"" + DUMMY_COLC + "\"]");
            if (stub != null) RemoveElement(stub.Attributes["ID"].Value);

        }

        public void AddSelectColsAll(string col_csv)
        {

            // Every column is added once for each FROM table alias, e.g. "ra,dec" with tables a
            // and b gives a.ra, b.ra, a.dec, b.dec.
            XmlNodeList fromTables = BuilderADQLTools.GetFromTables(doc);
            String[] ac = col_csv.Split(',');
            foreach (String s in ac)
            {
                foreach (XmlNode node in fromTables)
                {
                    String alias = BuilderADQLTools.GetAlias(node);
                    BuilderADQLTools.AddSelectCol(doc, alias, s);
                }
            }
            tagColumns(doc);
        }

        public void AddSelectColsSome(string col_csv)
        {
            XmlNodeList fromTables = BuilderADQLTools.GetFromTables(doc);
            String[] ac = col_csv.Split(',');
            foreach (String s in ac)
            {
                foreach (XmlNode node in fromTables)
                {
                    String db = BuilderADQLTools.GetNode(node);
                    String table = BuilderADQLTools.GetTable(node);
                    // Unlike AddSelectColsAll, a column is added for a table only when dbi reports
                    // that the node's table contains it.
                    if (dbi.TableContainsColumn(db, table, s))
                    {
                        String alias = BuilderADQLTools.GetAlias(node);
                        BuilderADQLTools.AddSelectCol(doc, alias, s);
                    }
                }
            }
            tagColumns(doc);
        }


        public void AddSigmas(string notused)
        {
            if (doc == null)
                throw new Exception("Query contains no nodes; please add some first.");
        }

        public void AddArchiveTables(string nodetable)
        {
            // Input is "node:table" pairs separated by commas.
            String[] ns = nodetable.Split(',');
            foreach (String nodeAndTable in ns)
            {
                XmlNodeList fromTable = BuilderADQLTools.GetFromTables(doc);
                String[] parts = nodeAndTable.Split(':');
                bool exists = false;
                foreach (XmlNode node in fromTable)
                {
                    try
                    {
                        // Node and table are compared case-insensitively, so an entry already in
                        // FROM is skipped. Entries whose GetNode or GetTable call throws are
                        // treated as non-matching.
                        if (BuilderADQLTools.GetNode(node).ToUpper().CompareTo(parts[0].ToUpper()) == 0 &&
                            BuilderADQLTools.GetTable(node).ToUpper().CompareTo(parts[1].ToUpper()) == 0)// Do not add if table already in qry
                        {
                            exists = true;
                            break;
                        }
                    }
                    catch { }
                }
                // lstAlias keeps the alias of the last table actually added; it is left unchanged
                // when every entry is a duplicate.
                if(!exists) lstAlias = BuilderADQLTools.AddArchiveTable(doc, parts[0], parts[1]);
            }
            tagTables(doc);
        }


        public void AddTables(string stables)
        {
            String[] tables = stables.Split(',');
            foreach (String table in tables)
            {
                // With no query yet, the first table seeds "select a.objid from T a", and the loop
                // moves on to the next table.
                if (doc == null)
                {
                    qry = "select a.objid from " + table + " a";
                    sql2doc(qry);
                    continue;
                }
                XmlNodeList fromTable = BuilderADQLTools.GetFromTables(doc);
                bool exists = false;
                foreach (XmlNode node in fromTable)
                    if (BuilderADQLTools.GetTable(node).ToUpper().CompareTo(table.ToUpper()) == 0)
                    {
                        exists = true;
                        break;
                    }
                if(!exists) lstAlias = BuilderADQLTools.AddTable(doc, table);
            }
            tagTables(doc);
            // The placeholder table goes only after a real table exists, since RemoveElement's
            // FROM case needs at least two tables.
            XmlNode stub = doc.SelectSingleNode("//*[@*=\"" + DUMMY_TABLEA + "\"]");
            if (stub != null) RemoveElement(stub.Attributes["ID"].Value);
        }

        public void AddWhereBetween(string a1_c1_low_high)
        {
            // Expects "alias,col,low,high", e.g. "a,ra,10,20" becomes "a.ra between 10 and 20".
            String[] parts = a1_c1_low_high.Split(',');
            qry = BuilderADQLTools.AddStringCondition(BuilderADQLTools.Xml2ADQL(doc).ToString(),
                parts[0] + "." + parts[1] + " between " + parts[2] + " and " + parts[3]);
            sql2doc(qry);
        }


        public void AddWhereCol(string a1_c1_op_a2_c2)
        {
            // Expects "a1,c1,op,a2,c2", e.g. "a,ra,=,b,ra" becomes "a.ra = b.ra".
            String[] parts = a1_c1_op_a2_c2.Split(',');
            qry = BuilderADQLTools.AddStringCondition(BuilderADQLTools.Xml2ADQL(doc).ToString(),
                parts[0] + "." + parts[1] + " " + parts[2] + " " + parts[3] + "." + parts[4]);
            sql2doc(qry);
        }


        public void AddXNodes(string nodescsv)
        {
            String[] nodes = nodescsv.Split(',');
            if (nodes == null) nodes = new string[] { nodescsv };
            String table = null;
            for (int i = 0; i < nodes.Length; i++)
            {
                // Each named node contributes the "primarytable" value from the first row of the
                // first table in its registry lookup. "MyData" instead takes the first key that
                // tableMap enumerates, and Hashtable key order is not defined.
                if (nodes[i].CompareTo("MyData") != 0)
                    table = RegistryTools.DSGetNode(nodes[i]).Tables[0].Rows[0]["primarytable"].ToString();
                else
                {
                    IEnumerator keys = tableMap.Keys.GetEnumerator();
                    keys.MoveNext();
                    table = keys.Current.ToString();
                }
                // A missing query is seeded from this node and table, and the duplicate check
                // below then finds it, so it is not added twice.
                if (doc == null)
                {
                    qry = "select a.objid from " + nodes[i] + ":" + table + " a";
                    sql2doc(qry);
                }

                XmlNodeList fromTable = BuilderADQLTools.GetFromTables(doc);
                bool exists = false;
                foreach (XmlNode node in fromTable)
                {
                    try
                    {
                        if (BuilderADQLTools.GetNode(node).ToUpper().CompareTo(nodes[i].ToUpper()) == 0 &&
                            BuilderADQLTools.GetTable(node).ToUpper().CompareTo(table.ToUpper()) == 0)// Do not add if table already in qry
                        {
                            exists = true;
                            break;
                        }
                    }
                    catch { }
                }
                if (!exists) AddArchiveTables(nodes[i] + ":" + table);
            }
            // qry is refreshed before XMatchTables because XMatchTables reads and splices that
            // text, and it is refreshed again after the placeholder table is removed.
            qry = getsql();
            XMatchTables();
            XmlNode stub = doc.SelectSingleNode("//*[@*=\"" + DUMMY_TABLEA + "\"]");
            if (stub != null) RemoveElement(stub.Attributes["ID"].Value);
            qry = getsql();
        }

        public void XMatchTables()
        {
            XmlNodeList tableList = BuilderADQLTools.GetFromTables(doc);
            XmlNode xMatch = null;
            // Cross-matching needs at least two tables. A lookup that throws is treated the same
            // as having no xmatch clause.
            if (tableList.Count < 2) return;
            else try { xMatch = BuilderADQLTools.GetXMatchClause(doc); }
            catch { };
            if (xMatch == null)
            {
                this.qry = getsql();
                // The default xmatch(a,b,3.5) is joined with WHERE or AND depending on whether the
                // rendered text already has a WHERE.
                String sql = qry.IndexOf("WHERE") == -1 ? " where " : " and ";
                qry = qry + sql + "xmatch(a,b,3.5) ";
                sql2doc(qry);
            }
            xMatch = BuilderADQLTools.GetXMatchClause(doc);
            String al = "";
            XmlNode sig = xMatch.SelectSingleNode(".//Sigma");
            String sigma = sig.Attributes["Value"].Value;
            // Builds the new XMATCH argument list from every FROM alias plus the current sigma,
            // e.g. tables a, b, c with sigma 3.5 give "a,b,c,3.5".
            for (int i = 0; i < tableList.Count; i++)
            {
                al += BuilderADQLTools.GetAlias(tableList[i]);
                if (i < tableList.Count - 1)
                    al += ",";
            }
            al += "," + sigma;
            Regex regex = new Regex(@"XMATCH\((?<1>[^)]+)\)", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled);
            Match match = regex.Match(qry);
            qry = qry.Replace(match.Result("$1"), al);

            sql2doc(qry);
        }

        public string GetHTML()
        {
            if (qry == null) return null;
            // The clone leaves doc free of markup. Attribute values are HTML-encoded before links
            // are inserted, so query text cannot become markup of its own.
            htmldoc = (XmlDocument)doc.Clone();
            foreach (XmlAttribute at in htmldoc.SelectNodes("//@*"))
                at.Value = HttpUtility.HtmlEncode(at.Value);
            loadTables(htmldoc);
            loadColumns(htmldoc);
            string xml = BuilderADQLTools.Xml2ADQL(htmldoc).ToString();
            return htmltextedit(xml);
        }

        public void ModifyRegion(string ra_dec_radius)
        {
            // Expects "ra,dec,radius"; every Region('...') in the text is rewritten as a J2000
            // circle with these values.
            String[] ra_dec_rad = ra_dec_radius.Split(',');
            qry = Regex.Replace(BuilderADQLTools.Xml2ADQL(doc).ToString(),
                "Region\\(\\'[^)]+\\'\\)",
                "Region('CIRCLE J2000 " + ra_dec_rad[0] + " " + ra_dec_rad[1] + " " + ra_dec_rad[2] + "')");
            sql2doc(qry);
        }



        public void RemoveAliasConditions(string alias)
        {
            XmlNode xmatch = BuilderADQLTools.GetXMatchClause(doc);
            // Any WHERE condition that references the alias is nulled as a whole, even if it also
            // references other aliases.
            foreach (XmlNode condition in BuilderADQLTools.GetWhereConditions(doc))
            {
                foreach (XmlNode colRef in condition.SelectNodes(".//*[@*=\"columnReferenceType\"]"))
                    if (BuilderADQLTools.GetAlias(colRef).CompareTo(alias) == 0)
                        BuilderADQLTools.NullNode(doc, condition);
            }
            if (xmatch != null)
            {
                foreach (XmlNode n in xmatch.SelectNodes("Table"))
                    if (BuilderADQLTools.GetAlias(n).CompareTo(alias) == 0)
                        xmatch.RemoveChild(n);
                // Once fewer than four child nodes remain, the xmatch clause is nulled. ClearNulls
                // then strips "1 = 1" terms and any WHERE left dangling.
                if (xmatch.ChildNodes.Count < 4) BuilderADQLTools.NullNode(doc, xmatch);
            }
            ClearNulls();
        }


        public void RemoveAliasSelections(string alias)
        {
            XmlNode selectCol;
            foreach (object o in GetAliasSelections(alias))
            {
                selectCol = (XmlNode)o;
                // Checked before each removal. If the alias owns every column, removal stops with
                // one column left, and the columns already removed stay removed unless the caller
                // restores a backup.
                if (BuilderADQLTools.GetSelectColumnNodes(doc).Count == 1)
                    throw new Exception("Cannot remove alias \\\'" + alias + "\\\' from query, as "
                        + "this would result in an empty \\\'Select\\\'");
                try
                {
                    XmlNode selecs = selectCol.ParentNode;
                    selecs.RemoveChild(selectCol);
                }
                catch { /*ignore*/ }
            }
        }

        public ArrayList GetAliasSelections(string alias)
        {
            // Collected into a list first, so removing nodes does not disturb the live XmlNodeList
            // that is being iterated.
            ArrayList n = new ArrayList();
            foreach (XmlNode s in BuilderADQLTools.GetSelectColumnNodes(doc))
                if (BuilderADQLTools.GetAlias(s).CompareTo(alias) == 0)
                    n.Add(s);
            return n;
        }


        public void RemoveElement(string id)
        {
            XmlNode node = BuilderADQLTools.getNodeByID(doc, id);
            XmlNode parent_ = node.ParentNode;
            // Any failure below restores this backup and re-parses it, so a refused removal leaves
            // the query unchanged.
            XmlDocument docbackup = (XmlDocument)doc.Clone();
            try
            {

                while (true)
                {
                    // Walks up the ancestors until it reaches the clause that holds the node; that
                    // clause decides how the removal is done.
                    switch (parent_.Name.ToUpper())
                    {
                        case "SELECTIONLIST":
                            {
                                XmlNodeList selectylist = BuilderADQLTools.GetSelectColumnNodes(doc);
                                if (selectylist.Count == 1)
                                    throw new Exception("This is the last column and cannot be removed.");
                                node.ParentNode.RemoveChild(node);
                                return;
                            }
                        case "FROM":
                            {
                                XmlNodeList tablelist = BuilderADQLTools.GetFromTables(doc);
                                if (tablelist.Count < 2)
                                    throw new Exception("This is the last table and cannot be removed.");
                                // Removing a table also drops its select columns and its
                                // conditions, which keeps the query free of references to an
                                // unknown alias.
                                String alis = ADQLTools.GetAlias(node);
                                node.ParentNode.RemoveChild(node);
                                RemoveAliasSelections(alis);
                                RemoveAliasConditions(alis);
                                return;
                            }
                        case "WHERE":
                            {
                                // Only the first attribute of the parent is checked. An operand of
                                // an intersection is removed by keeping its sibling in place of
                                // the whole intersection.
                                if (node.ParentNode.Name.CompareTo("Condition") == 0
                                    && node.ParentNode.Attributes[0].Value.CompareTo("intersectionSearchType") == 0)
                                {
                                    XmlNodeList xmatches = doc.SelectNodes("//Condition[@*=\"intersectionSearchType\"]");
                                    // With several intersections, the surviving operand is moved
                                    // up into the enclosing node. With just one, that node is
                                    // emptied and left holding only the surviving operand.
                                    if (xmatches.Count > 1)
                                    {
                                        XmlNode ifound = node.ParentNode;
                                        XmlNode newxmatchnode = node.ParentNode.ParentNode;
                                        XmlNode otherintersector = node.NextSibling != null ? node.NextSibling : node.PreviousSibling;
                                        newxmatchnode.AppendChild(otherintersector);
                                        newxmatchnode.RemoveChild(ifound);
                                    }
                                    else
                                    {
                                        XmlNode clausenode = node.ParentNode.ParentNode;
                                        XmlNode otherintersector = node.NextSibling != null ? node.NextSibling : node.PreviousSibling;
                                        clausenode.RemoveAll();
                                        clausenode.AppendChild(otherintersector);
                                    }
                                }
                                else
                                {

                                    XmlNode parentinsert = node.ParentNode;
                                    XmlNode parentinserttothis = node.ParentNode.ParentNode;
                                    // Any other WHERE element removes its whole enclosing
                                    // condition.
                                    parentinserttothis.RemoveChild(parentinsert);
                                }
                                return;
                            }
                    }
                    parent_ = parent_.ParentNode;
                }
            }
            catch (Exception e)
            {
                doc = docbackup;
                // The re-parse restores the ID tags that the clone already carries and resyncs doc
                // with the text.
                sql2doc(getsql());
                throw e;
            }
        }

        private void tagTables(XmlDocument doc)
        {
            tag(doc, BuilderADQLTools.GetFromTables(doc));
        }

        private void tagColumns(XmlDocument doc)
        {
            tag(doc, BuilderADQLTools.GetAllSelectColumnRefs(doc));
            // The XPath is relative to the document root, so it only matches when the root element
            // is Select.
            XmlNodeList columnReferences = doc.SelectNodes("Select/Where//Arg[@*=\"columnReferenceType\"]");
            foreach(XmlNode n in columnReferences)
            {
                        n.Attributes.Append(doc.CreateAttribute("ID"));
                        // A WHERE column argument carries its parent's hash code as its ID, not
                        // its own.
                        String id = n.ParentNode.GetHashCode() + "";
                        n.Attributes["ID"].Value = id;
            }
        }
        private void tagConditions(XmlDocument doc)
        {
            tag(doc, doc.SelectNodes("//Condition[@*=\"comparisonPredType\"]"));
            tag(doc, doc.SelectNodes("//Condition[@*=\"betweenPredType\"]"));
        }
        private void tagAstro(XmlDocument doc)
        {
            tag(doc, doc.SelectNodes("//Condition[@*=\"xMatchType\"]"));
            tag(doc, doc.SelectNodes("//Condition[@*=\"regionSearchType\"]"));
        }

        private void tag(XmlDocument doc, XmlNodeList list)
        {
            foreach (XmlNode node in list)
            {
                // Appending an attribute with an existing name replaces the old one, so re-tagging
                // is harmless. IDs are object hash codes, which change whenever sql2doc rebuilds
                // doc, so the page must use IDs from the latest render.
                node.Attributes.Append(doc.CreateAttribute("ID"));
                String id = node.GetHashCode().ToString();
                node.Attributes["ID"].Value = id;
            }
        }
        private void loadTables(XmlDocument doc)
        {
            XmlNodeList fromTables = BuilderADQLTools.GetFromTables(doc);

            int count = 0;
            bool didIt = false;
            foreach (XmlNode n in fromTables)
            {
                count++;
                // Every third table starts a new indented line, e.g. the third table gets "<br>"
                // plus the indent in front of it.
                String newl = count % 3 == 0 ? "<br>" + Builder.indent : "";
                String node = BuilderADQLTools.GetNode(n);
                didIt = false;
                if (node != null)
                {
                    BuilderADQLTools.SetNode(n, newl + "<a class=\"node\" href=\"#\" onclick=\"loadBaseMenu('NODE','"
                        + n.Attributes["ID"].Value + "');\">" + HttpUtility.HtmlEncode(node) + "</a>");
                    didIt = true;
                }
                // If a node link already carries the line break, the table link must not repeat
                // it.
                if (didIt) newl = "";
                String alias = BuilderADQLTools.GetAlias(n);
                String table = BuilderADQLTools.GetTable(n);
                // The placeholder table is left as plain text so it renders as the "Click
                // FROM_to_add_tables" prompt.
                if (alias.CompareTo(DUMMY_TABLEA) != 0)
                {
                    BuilderADQLTools.SetTable(n, newl + "<a class=\"table\" href=\"#\" onclick=\"loadBaseMenu('TABLE','"
                        + n.Attributes["ID"].Value + "');\">" + HttpUtility.HtmlEncode(table) + "</a>");
                }
            }
        }
        private void loadColumns(XmlDocument doc)
        {
            XmlNodeList columns = BuilderADQLTools.GetAllSelectColumnRefs(doc);

            int count = 0;
            foreach (XmlNode n in columns)
            {
                count++;
                String column = BuilderADQLTools.GetColumn(n);
                String alias = BuilderADQLTools.GetAlias(n);
                String newl = count % 3 == 0 ? "<br>" + Builder.indent : ""; ;
                // The placeholder column still counts towards the every-third line break but gets
                // no link.
                if (DUMMY_COLC.CompareTo(column) == 0) continue;
                BuilderADQLTools.SetColumn(n, "<a class=\"column\" href=\"#\" onclick=\"loadBaseMenu('COLUMN','"
                    + n.Attributes["ID"].Value + "');\">" + HttpUtility.HtmlEncode(column) + "</a>");
                // The line break is put in front of the alias so it appears before "alias.column".
                BuilderADQLTools.SetAlias(n, newl + BuilderADQLTools.GetAlias(n));
            }

            // WHERE column arguments link to the 'CONDITION' menu using the ID that tagColumns
            // gave them.
            XmlNodeList args = doc.SelectNodes("Select/Where//Arg[@*=\"columnReferenceType\"]");
            foreach (XmlNode arg in args)
            {
                String coln = BuilderADQLTools.GetColumn(arg);
                String aliase = BuilderADQLTools.GetAlias(arg);
                BuilderADQLTools.SetColumn(arg,
                    "<a class=\"column\" href=\"#\" onclick=\"loadBaseMenu('CONDITION','"
                    + arg.Attributes["ID"].Value + "');\">"
                    + HttpUtility.HtmlEncode(coln) + "</a>");
                BuilderADQLTools.SetAlias(arg, BuilderADQLTools.GetAlias(arg));
            }
            return;
            
        }
        private string htmltextedit(string html)
        {
            // Depends on Xml2ADQL writing upper-case keywords with a space around them; lower-case
            // keywords would stay unlinked.
            html = html.Replace("SELECT ", "<a href=\"#\" onclick=\"loadBaseMenu('SELECT','Select')\" class=\"key\">SELECT</a> ");
            html = html.Replace(" FROM ", "<br><a href=\"#\" onclick=\"loadBaseMenu('FROM')\" class=\"key\">FROM</a> ");
            html = html.Replace(" WHERE ", "<br><a href=\"#\" onclick=\"loadBaseMenu('WHERE')\" class=\"key\">WHERE</a> ");
            // The region ID is read from doc, which matches the clone because Clone copies the
            // attributes.
            XmlNode region = doc.SelectSingleNode("//Condition[@*=\"regionSearchType\"]");
            if (region != null)
                html = html.Replace("Region", "<a href=\"#\" onclick=\"loadBaseMenu('REGION','" 
                    + region.Attributes["ID"].Value
                    + "')\" class=\"astro\">Region</a>");
            // Each AND starts a new indented line, which getsql later turns into a newline and
            // four spaces.
            html = html.Replace(" AND ", " AND<br>" + indent);
            return html;
        }

        public string getsql()
        {
            if (qry == null) return null;
            // Plain text is produced by rendering the HTML and undoing it, so qry always shows the
            // same layout as the page.
            string sql = GetHTML();
            sql = sql.Replace("<br>", "\n");
            sql = sql.Replace("\t", " ");
            sql = sql.Replace("  ", " ");
            sql = sql.Replace("\n\n", "\n");
            // Runs after the double-space collapse, so the indent ends up as exactly four spaces.
            sql = sql.Replace(indent, "    ");
            return HttpUtility.HtmlDecode(BuilderADQLTools.striphtml(sql));
        }

        public XmlDocument getTaggedQry()
        {
            // Returns the live document itself, so any change to it changes this builder's query.
            return doc;
        }

        public XmlDocument setTaggedQry(XmlDocument doc)
        {

            return doc;
        }
        
        internal void sql2doc(string qry)
        {
            
            // Replaces doc wholesale, so node references and IDs taken earlier go stale. All four
            // tag passes run so that every linked element has an ID.
            selectType temp = BuilderADQLTools.Sql2ADQL(qry);
            doc = BuilderADQLTools.LoadXmlDoc(temp);
            tagTables(doc);
            tagColumns(doc);
            tagConditions(doc);
            tagAstro(doc);
        }

        private void ClearNulls()
        {
            qry = getsql();
            // Removes "1 = 1" terms with an optional leading AND. For example, "WHERE a.ra > 10
            // AND\n    1 = 1" becomes "WHERE a.ra > 10 ", and "WHERE 1 = 1 AND\n    a.ra > 10"
            // becomes "WHERE AND ..." until the next replace joins it.
            qry = Regex.Replace(qry, @"(AND)?[\n\t\ \r]*\b1 \= 1\b", "",
                RegexOptions.Multiline);
            qry = Regex.Replace(qry, @"WHERE\s+AND", "WHERE ",
                RegexOptions.Multiline);
            // A WHERE with nothing after it is removed, leaving a query with no WHERE clause.
            if (qry.Trim().EndsWith("WHERE")) qry = Regex.Replace(qry, "WHERE", "");
            sql2doc(qry);
        }
    }
}
