/*
 * Builds and edits ADQL queries held as XmlDocuments. New pieces are made by writing a small SQL
 * statement, parsing it with Sql2ADQL into a selectType, serializing that with LoadXmlDoc and
 * picking the wanted node by XPath. Such template nodes belong to their own document, so callers
 * ImportNode them before inserting, as AddTable and AddSelectCol do. LoadXmlDoc drops the ADQL
 * default namespace so the unprefixed XPaths here match, and Xml2ADQL puts it back before
 * deserializing the edited document. Nodes are told apart by their xsi:type attribute, which both
 * the [@*="..."] XPath tests and the Get/Set switches read.
 */
using System;
using System.Text.RegularExpressions;
using System.Data;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using net.taltaza;
using net.taltaza.adql;
using net.taltaza.VOTable;

namespace net.taltaza {
	public class BuilderADQLTools {
		/// <summary>
		/// The root start tag as XmlSerializer writes a selectType, and the same tag without the
		/// default namespace; LoadXmlDoc and Xml2ADQL swap one for the other by regex replacement.
		/// </summary>
		public const string realHeader = @"<Select xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns=""http://www.taltaza.net/xml/ADQL/v0.9"">";
		public const string fakeHeader = @"<Select xmlns:xsd=""http://www.w3.org/2001/XMLSchema"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">";
		public const string SELECT = @"Select/SelectionList";
		
		/// <summary>
		/// Returns the first element anywhere in doc whose ID attribute equals id, or null when
		/// there is none.
		/// </summary>
		public static XmlNode getNodeByID(XmlDocument doc, string id) {
			XmlNode node = doc.SelectSingleNode(@"//*[@ID=""" + id + @"""]");
			return node;
		}
		
		/// <summary>
		/// Adds a node-qualified table to the From clause under a fresh alias and returns that
		/// alias; the select list is left unchanged. For node "n1" and table "stars", with aliases
		/// a and b already used, it parses `select c.* from n1:stars c` and appends the resulting
		/// archiveTableType Table node.
		/// </summary>
		public static string AddArchiveTable(XmlDocument doc, string n, string table) {
			string alias = GetNewAlias(doc);
			string sql = @"select " + alias + @".* from " + n + @":" + table + @" " + alias;
			XmlDocument docToAdd = LoadXmlDoc(Sql2ADQL(sql));
			XmlNode node = docToAdd.SelectSingleNode(@"Select/From/Table");
			node = doc.ImportNode(node, true);
			XmlNode froms = doc.SelectSingleNode(@"Select/From");
			froms.AppendChild(node);
			return alias;
		}
		/// <summary>
		/// Works like AddArchiveTable for a table without a node, so the appended node is a
		/// tableType.
		/// </summary>
		public static string AddTable(XmlDocument doc, string table) {
			string alias = GetNewAlias(doc);
			string sql = @"select " + alias + @".* from " + table + @" " + alias;
			XmlDocument docToAdd = LoadXmlDoc(Sql2ADQL(sql));
			XmlNode node = docToAdd.SelectSingleNode(@"Select/From/Table");
			node = doc.ImportNode(node, true);
			XmlNode froms = doc.SelectSingleNode(@"Select/From");
			froms.AppendChild(node);
			return alias;
		}
		/// <summary>
		/// Appends alias.col to the select list unless a top-level column reference with the same
		/// table and name already exists, compared case-insensitively: with A.RA present, adding
		/// a.ra changes nothing. Only direct children of SelectionList are checked, so a column
		/// inside an expression or an AS item does not count as a duplicate.
		/// </summary>
		public static void AddSelectCol(XmlDocument doc, string al, string col) {
			XmlNode node = GetSelectColumnNode(al, col);
			node = doc.ImportNode(node, true);
			XmlNodeList currentSET = GetSelectColumnNodes(doc);
			bool exists = false;
			foreach (XmlNode selAl in currentSET) {
				string cal = GetAlias(selAl).ToUpper();
				string ccol = GetColumn(selAl).ToUpper();
				if (cal.CompareTo(al.ToUpper()) == 0 && ccol.CompareTo(col.ToUpper()) == 0) {
					exists = true;
					break;
				}
			}
			if (!exists) 
				GetSelectionList(doc).AppendChild(node);
		}
		/// <summary>
		/// Adds condition as plain text: " AND condition" when the word WHERE occurs anywhere in
		/// qry in any case, else " WHERE condition". For example, "select * from t" with "x &gt; 1"
		/// gives "select * from t WHERE x &gt; 1".
		/// </summary>
		public static string AddStringCondition(string qry, string condition) {
			qry += (Regex.IsMatch(qry, @"\bWHERE\b", RegexOptions.IgnoreCase) ? " AND " + condition : " WHERE " + condition);
			return qry;
		}
		/// <summary>
		/// Makes a deep copy by serializing o with XmlSerializer and reading it back. The type of o
		/// must be serializable that way, and only what the serializer writes survives the copy.
		/// </summary>
		public static object CopyXMLObject(object o) {
			XmlSerializer ser = new XmlSerializer(o.GetType());
			StringWriter writer = new StringWriter();
			ser.Serialize(writer, o);
			object retVal = ser.Deserialize(new StringReader(writer.ToString()));
			return retVal;			
		}
		public static void DumpXML(object o) {
			DumpXML(o, Console.Out);
		}	
		public static void DumpXML(object o, TextWriter writer) {
			XmlSerializer ser = new XmlSerializer(o.GetType());
			ser.Serialize(new XmlTextWriter(writer), o);
		}	
		public static XmlNodeList GetFromTables(XmlDocument doc) {
			// Matches elements under From that have any attribute equal to tableType or
			// archiveTableType, so both kinds of table are found by their xsi:type.
			XmlNodeList retval = GetFromClause(doc).SelectNodes(".//*[@*=\"tableType\" or @*=\"archiveTableType\"]");
			return retval;			
		}		
		public static XmlNode GetFromClause(XmlDocument doc) {
			return doc.SelectSingleNode("Select/From");
		}		
		/// <summary>
		/// Returns direct children of SelectionList only; GetAllSelectColumnRefs below also finds
		/// references nested inside expressions.
		/// </summary>
		public static XmlNodeList GetSelectColumnNodes(XmlDocument doc) {
			return doc.SelectNodes(@"Select/SelectionList/*[@*=""columnReferenceType""]");
		}
		public static XmlNodeList GetAllSelectColumnRefs(XmlDocument doc) {
			return doc.SelectNodes(@"Select/SelectionList//*[@*=""columnReferenceType""]");
		}
		public static XmlNodeList GetAliasedSelectRefs(XmlDocument doc) {
			return doc.SelectNodes(@"Select/SelectionList/*[@*=""aliasSelectionItemType""]");
		}			
		
		/// <summary>
		/// Reads the first Region('...') in sql. The quoted text is split on single spaces: the
		/// first word picks the shape, the second is skipped, and the next three are ra, dec and
		/// radius. "Region('CIRCLE J2000 10 20 0.5')" gives a CircleRegion with ra 10, dec 20 and
		/// radius 0.5; any shape other than CIRCLE throws.
		/// </summary>
		public static Region GetRegionObj(string sql) {
			Regex reg = new Regex(@"Region\(\'(?<1>[^)]+)\'\)", RegexOptions.ExplicitCapture);
			Match m = reg.Match(sql);
			string remainder = m.Result("$1");
			string[] parts = remainder.Split(' ');
			switch (parts[0]) {
				case "CIRCLE" :
					CircleRegion cReg = new CircleRegion();
					cReg.ra = double.Parse(parts[2]);
					cReg.dec = double.Parse(parts[3]);
					cReg.radius = double.Parse(parts[4]);
					return cReg;
				default:
					throw new Exception("Unrecognized region " + parts[0]);
			}
		}
		public static XmlNode GetSelectionList(XmlDocument doc) {
			return doc.SelectSingleNode(SELECT);
		}		
		public static XmlNodeList GetWhereColumns(XmlDocument doc) {
			return doc.SelectNodes(@"Select/Where//*[@*=""columnReferenceType""]");
		}
		public static XmlNodeList GetWhereConditions(XmlDocument doc) {
			// Returns Condition elements under Where whose xsi:type is not intersectionSearchType,
			// so AND nodes are left out while their operands are returned.
			return doc.SelectNodes(@"Select/Where//Condition[@*!=""intersectionSearchType""]");
		}
		public static XmlNodeList GetSelectStars(XmlDocument doc) {
			return doc.SelectNodes(@"Select/SelectionList//Item[@Name=""*"" and @*=""columnReferenceType""]");
		}
		/// <summary>
		/// The table name in the template SQL is never used; only the parsed COUNT(*) selection
		/// item is returned, and it belongs to its own document.
		/// </summary>
		public static XmlNode GetCountStarNode() {
			string sql = "select count(*) from tabas a";
			selectType adql = Sql2ADQL(sql);
			XmlDocument doc = LoadXmlDoc(adql);
			return doc.SelectSingleNode("Select/SelectionList/Item");
		}		
		public static XmlNode GetIdentNode() {
			selectType adql = Sql2ADQL(CONST.IDENT_QRY);
			XmlDocument doc = LoadXmlDoc(adql);
			return doc.SelectSingleNode(@"Select/Where/Condition");
		}		
		public static XmlNode GetStarNode() {
			string sql = "select * from tab a";
			selectType adql = Sql2ADQL(sql);
			XmlDocument doc = LoadXmlDoc(adql);
			return doc.SelectSingleNode("Select/SelectionList/Item");
		}
		/// <summary>
		/// Returns the aliased constant item `(-1) AS no_column_specified`, taken from its own
		/// template document.
		/// </summary>
		public static XmlNode GetSpacerSelectNode() {
			string sql = "select (-1) as no_column_specified from tab a";
			selectType adql = Sql2ADQL(sql);
			XmlDocument doc = LoadXmlDoc(adql);
			return doc.SelectSingleNode("Select/SelectionList/Item");
		}
		
		/// <summary>
		/// Parses a query whose Where clause is `xmatch(alias) &lt; 3.5` and returns the xMatchType
		/// node, with alias as its one included table; CreateXMatchNodeClause returns just that
		/// includeTableType entry.
		/// </summary>
		public static XmlNode CreateXMatchClause( string alias) {
			string sql = "select " + alias + ".* from asldjfask a where xmatch(" + alias + ") < 3.5";
			selectType adql = Sql2ADQL(sql);
			XmlDocument doc = LoadXmlDoc(adql);
			return doc.SelectSingleNode(@"Select/Where/*[@*=""xMatchType""]");			
		}
		public static XmlNode CreateXMatchNodeClause(string alias) {
			XmlNode node = CreateXMatchClause(alias);
			return node.SelectSingleNode(@".//*[@*=""includeTableType""]");
		}
		public static XmlNode GetSelectColumnNode(string alias, string column) {
			string sql = "select " + alias + "." + column + " from tab " + alias;
			selectType adql = Sql2ADQL( sql );
			XmlDocument doc = LoadXmlDoc( adql );
			return doc.SelectSingleNode( @"Select/SelectionList/Item" );
		}
		
		public static XmlNode GetXMatchClause(XmlDocument doc) {
			
			// Searches the whole Where tree, so a cross match nested under AND is found too; only
			// the first one is returned.
			return doc.SelectSingleNode("Select/Where//*[@*=\"xMatchType\"]");
		}
		/// <summary>
		/// Returns an aliasSelectionItemType whose Expression is table.col and whose As is alias:
		/// the arguments ("a", "ra", "x") parse `select a.ra as x from tab x`.
		/// </summary>
		public static XmlNode GetAliasColumn(string table, string col, string alias) {
			string sql = "select " + table + "." + col + " as " + alias + " from tab " + alias;
			selectType adql = Sql2ADQL( sql );
			XmlDocument doc = LoadXmlDoc( adql );
			return doc.SelectSingleNode( @"Select/SelectionList/Item" );
		}
		/// <summary>
		/// Returns the Value attribute of the first child of n, such as the Literal of an atomType.
		/// </summary>
		public static string GetValue(XmlNode n) {
			return n.ChildNodes[0].Attributes["Value"].Value;	
		}		
		public static XmlNode GetRegionClause(XmlDocument doc) {	
			return doc.SelectSingleNode("Select/Where//Condition[@*=\"regionSearchType\"]");
		}
		/// <summary>
		/// Reverses LoadXmlDoc: the document is written to text, the namespace-free root tag is
		/// replaced with the real one, and the text is deserialized as a selectType, so callers can
		/// cast the result to selectType.
		/// </summary>
		public static object Xml2ADQL(XmlDocument doc) {
			StringWriter writer = new StringWriter();
			doc.WriteTo(new XmlTextWriter(writer));
			string sXML = writer .ToString();
			sXML = Regex.Replace(sXML, fakeHeader, realHeader);
			XmlSerializer ser = new XmlSerializer(typeof(selectType));
			return ser.Deserialize(new StringReader(sXML));
		}
		/// <summary>
		/// parser.sql() runs the parse over the whole statement and leaves the built query in
		/// parser.adqlb.
		/// </summary>
		public static selectType Sql2ADQL(string sql) {
			SqlLexer sqlLex = new SqlLexer(new StringReader(sql));
			SqlParser parser = new SqlParser(sqlLex);
			parser.sql();
			return parser.adqlb.GetSelectType();
		}
		/// <summary>
		/// Replaces node, in place under its parent, with a copy of the Where condition parsed from
		/// CONST.IDENT_QRY; node must have a parent.
		/// </summary>
		public static void NullNode(XmlDocument doc, XmlNode node) {			
			XmlNode n = GetIdentNode();
			n = doc.ImportNode(n,true);
			XmlNode parent = node.ParentNode;
			parent.ReplaceChild(n, node);
		}
		/// <summary>
		/// XmlSerializer writes the root in the ADQL namespace, where the unprefixed "//Select"
		/// finds nothing. The text is then reloaded with the namespace declaration removed, so
		/// every path in this class matches. A document whose root is already unqualified is kept
		/// as first loaded.
		/// </summary>
		public static XmlDocument LoadXmlDoc(object o) {
			string xml = Object2XmlString(o);
			XmlDocument retval = new XmlDocument();

			retval.Load(new StringReader(xml));
			XmlNodeList nl = retval.SelectNodes("//Select");
			if (nl.Count == 0) {
				xml = Regex.Replace(xml, realHeader, fakeHeader);
				retval.Load(new StringReader(xml));
			}
			return retval;
		}
		public static string Object2XmlString(object o) {
			XmlSerializer ser = new XmlSerializer(o.GetType());
			StringWriter writer = new StringWriter();
			ser.Serialize(writer, o);
			return writer.ToString();
		}
		public static void DumpExecPlan( ExecPlan exec) {
			DumpExecPlan(exec, Console.Out);
		}
		public static void DumpExecPlan( ExecPlan exec, TextWriter writer ) {
			writer.WriteLine("===========>EXEC_PLAN_DUMP<============");
			writer.WriteLine("FORMAT: " + exec.Format);
			writer.WriteLine("PortalURL:\t" + exec.PortalURL);
			foreach (PlanElement pe in exec.PlanElements) {
				writer.WriteLine("PlanElement===========>");
				writer.WriteLine("\tTARGET:\t" + pe.Target);
				writer.WriteLine("\tSTATEMENT:\n----------------------------------\n" + WebUtils.AutoFormatQuery( pe.Statement.ToString() ) + "\n----------------------------------");
				writer.WriteLine("\tHOSTS:");
				foreach(string host in pe.Hosts)
					writer.WriteLine("\t\t" + host);
				writer.WriteLine("<======================");
			}
			writer.WriteLine("<=================================================>");			
		}
		/// <summary>
		/// Returns the name used to refer to a node's table: the alias of a From table, the table
		/// qualifier of a column reference, the AS name of an aliased item, or the listed name of
		/// an xmatch entry. Any other xsi:type throws.
		/// </summary>
		public static string GetAlias(XmlNode n) {
			switch (n.Attributes["xsi:type"].Value) {
				case "tableType" :
				case "archiveTableType" :
					return n.Attributes["Alias"].Value;
				case "columnReferenceType" :					
					return n.Attributes["Table"].Value;
				case "aliasSelectionItemType" :
					return n.Attributes["As"].Value;
				case "includeTableType":
				case "dropTableType" :
					return n.Attributes["Name"].Value;
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);
			}			
		}		
		/// <summary>
		/// Only archive tables, column references and aliased items can be renamed here; every
		/// other xsi:type throws.
		/// </summary>
		public static void SetAlias(XmlNode n, string alias) {
			switch (n.Attributes["xsi:type"].Value) {
				case "archiveTableType" :
					n.Attributes["Alias"].Value = alias;
					return;
				case "columnReferenceType" :					
					n.Attributes["Table"].Value = alias;
					return;
				case "aliasSelectionItemType" :
					n.Attributes["As"].Value = alias;
					return;
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);
			}						
		}
		/// <summary>
		/// prefix is joined directly to the step, so it must end in / or //, for example
		/// "Select/Where//".
		/// </summary>
		public static XmlNodeList GetColumnReferences(string prefix, XmlDocument doc) {
			return doc.SelectNodes (prefix + "*[@*=\"columnReferenceType\"]" );	
		}
		public static XmlNodeList GetColumnReferences(string prefix, XmlNode node) {
			return node.SelectNodes (prefix + "*[@*=\"columnReferenceType\"]" );	
		}
		public static XmlNodeList GetAliases(string prefix, XmlDocument doc) {
			return doc.SelectNodes (prefix + "*[@*=\"aliasSelectionItemType\"]" );	
		}
		
		public static string GetColumn(XmlNode n) {			
			switch (n.Attributes["xsi:type"].Value) {
				case "aliasSelectionItemType" :
					return n.Attributes["As"].Value;
				case "columnReferenceType" :					
					return n.Attributes["Name"].Value;
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);	
			}
		}
		
		/// <summary>
		/// Swaps aliasNode, in place under its parent, for a plain reference alias.col, which drops
		/// its AS name.
		/// </summary>
		public static void ConvertSelectAliasToColumn(XmlDocument doc, XmlNode aliasNode, string alias, string col) {
			XmlNode colRef = BuilderADQLTools.GetSelectColumnNode(alias, col);
			XmlNode parent = aliasNode.ParentNode;
			colRef = doc.ImportNode(colRef, true);
			parent.ReplaceChild(colRef, aliasNode);
		}
		
		public static void SetColumn(XmlNode n, string column) {			
			switch (n.Attributes["xsi:type"].Value) {
				case "aliasSelectionItemType" :
					n.Attributes["As"].Value = column;
					break;
				case "columnReferenceType" :					
					n.Attributes["Name"].Value = column;
					break;
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);	
			}
		}
		/// <summary>
		/// Reads attribute 0 as the type, so xsi:type must be the node's first attribute; the error
		/// message reads xsi:type by name.
		/// </summary>
		public static string GetTable(XmlNode n) {			
			switch (n.Attributes[0].Value) {
				case "archiveTableType" :
				case "tableType" :				
					return n.Attributes["Name"].Value;				
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);	
			}
		}
		/// <summary>
		/// Matches Alias exactly, case included, and looks at From tables only.
		/// </summary>
		public static XmlNode GetTableFromAlias( XmlDocument doc, string alias ) {
			return doc.SelectSingleNode(@"Select/From/Table[@Alias=""" + alias + @"""]");
		}
		public static void SetTable(XmlNode n, string table) {			
			switch (n.Attributes["xsi:type"].Value) {
				case "archiveTableType" :
				case "tableType" :				
					n.Attributes["Name"].Value = table;				
					break;
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);	
			}
		}
		public static void SetNode(XmlNode n, string node) {			
			switch (n.Attributes["xsi:type"].Value) {
				case "archiveTableType" :
					n.Attributes["Archive"].Value = node;				
					break;
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);	
			}
		}
		/// <summary>
		/// Removes opening anchor tags that carry an href and every closing &lt;/a&gt;, keeping the
		/// link text, then trims: "&lt;a href='x'&gt;M31&lt;/a&gt; " gives "M31".
		/// </summary>
		public static string striphtml(string s) {
			s = Regex.Replace(s, "<a[^>]+href+[^>]+>", "", RegexOptions.IgnoreCase);
			s = Regex.Replace(s, "</a>", "", RegexOptions.IgnoreCase);
			return s.Trim();
		}
		/// <summary>
		/// Tries single letters from 'a' upward and returns the first one that no From table uses
		/// as its alias: with a and b taken, it returns "c".
		/// </summary>
		public static string GetNewAlias(XmlDocument doc) {
			XmlNodeList tables = net.taltaza.BuilderADQLTools.GetFromTables(doc);
			char currentAlias = 'a';
			currentAlias--;
			bool available = false;
			while (!available) {
				available = true;
				currentAlias++;
				string cAlias = new string(currentAlias, 1);
				foreach (XmlNode table in tables) {
					string alias = net.taltaza.BuilderADQLTools.GetAlias(table);
					if (alias.CompareTo(cAlias) == 0 || alias.CompareTo(cAlias) == ' ')
						available = false;						
				}			
			}	
			return new string(currentAlias, 1);
		}
		
		/// <summary>
		/// Returns the node an archive table is on, or null for a plain table.
		/// </summary>
		public static string GetNode(XmlNode n) {
			switch (n.Attributes["xsi:type"].Value) {
				case "archiveTableType" :
					return n.Attributes["Archive"].Value;
				case "tableType" :					
					return null;
				default:
					throw new Exception("Don't recognize type: " + n.Attributes["xsi:type"].Value);
				}						
		}
		public static bool IsColumnRef(XmlNode n) {
			return n.Attributes["xsi:type"].Value.CompareTo("columnReferenceType") == 0;
		}
		public static bool IsAliasRef(XmlNode n) {
			return n.Attributes["xsi:type"].Value.CompareTo("aliasSelectionItemType") == 0;
		}
		public static void QuickTableDump(VOData data) {
			QuickTableDump(data, Console.Out);
		}		
		/// <summary>
		/// Any other kind of VOData writes nothing.
		/// </summary>
		public static void QuickTableDump(VOData data, TextWriter writer) {
			if (data is DataSetData) {
				DataSet ds = (data as DataSetData).DataSet;
				QuickDataSetDump(ds, writer);
			}
			else if (data is ErrorData) {
				ErrorData ed = (data as ErrorData);
				writer.WriteLine(ed.Error);
			}						
		}
				
		public static void QuickDataSetDump(DataSet ds, TextWriter writer) {
			writer.WriteLine("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$");
			// Only the first table is read, so ds needs at least one table; the row count goes in
			// braces before the column names.
			writer.Write("{" + ds.Tables[0].Rows.Count + "} ");
			foreach (DataColumn dc in ds.Tables[0].Columns)
				writer.Write(dc.ColumnName + " ");
			writer.WriteLine();
			for (int i = 0; i < 0; i++) {
				for (int j = 0; j  < ds.Tables[0].Columns.Count; j++)
					writer.Write(ds.Tables[0].Rows[i][j] + " ");
				writer.WriteLine();
			}
			writer.WriteLine("$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$$");
		}
	}
}
