/*
 * Answers menu questions about catalog metadata and the current query: the tables and columns of a
 * node, the from tables of the query text given at construction, and node names and coverage from
 * the database interface. The "MyData" node stands for user datasets, whose display names are the
 * keys of the interface's table map.
 */
namespace net.taltaza.QBuilder
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Web.UI;
	using System.Web.UI.HtmlControls;
	using System.Web.UI.WebControls;
	using System.Xml;
	using System.Xml.Xsl;
	using System.Xml.Serialization;
	using net.taltaza.adql;
	using net.taltaza.adql.code_gen.csharp;
	
	public class NoTablesException : Exception
	{
		public NoTablesException() {}
	}

	public class Menu_Util
	{

		protected DBInterface dbi;
		private string nodePath;
		private string qry;
		public Menu_Util(string lastXPath, String _qry)
		{
			dbi = Head.GetDBI();
			nodePath = lastXPath;
			qry = _qry;
		}

 
		public MetaTable[] Tables(string node)
		{
			// For MyData, one MetaTable is built per table-map key, with only Name set, in
			// Hashtable enumeration order.
			if( node.CompareTo("MyData") == 0 )
			{	
				// We're asking for a list of tables that represent user datasets, so look them
				// up and return an array of MetaTables named after them.
				Hashtable ht = dbi.GetTableMap();
				System.Collections.IEnumerator ie = ht.Keys.GetEnumerator();
				MetaTable[] rs = new MetaTable[ht.Count];
				int i = 0;
				while(ie.MoveNext())
				{
					string tmp = ie.Current.ToString();
					rs[i] = new MetaTable();
					rs[i].Name = tmp;
					i++;
				}
				return rs;
			}
			else
			{
				return dbi.GetTables(node);			
			}
		}
		
		public MetaColumn[] Columns(string node, string table)
		{
			if(node.CompareTo("MyData") == 0)
			{
				// Swaps the displayed dataset name for the table name it maps to before the
				// metadata lookup.
				table = dbi.GetTableMap()[table].ToString();
			}
			return dbi.GetMetaColumns(node, table);
		}
		
		public string[] QueryTables()
		{
			// Convert the query into an XmlDocument and get the from tables.
			selectType c = BuilderADQLTools.Sql2ADQL(qry);
			XmlDocument doc = BuilderADQLTools.LoadXmlDoc(c);
			XmlNodeList nl = BuilderADQLTools.GetFromTables(doc);

			// Make sure that we have some tables...
			XmlNode xn = doc.SelectSingleNode("//*[@*=\"" + Builder.DUMMY_TABLEA + "\"]");
			// A dummy table as the sole from table means the user has not added a table yet.
			if (xn != null && nl.Count == 1)
				throw new NoTablesException();
	        	
			// Make an array of from tables
			string[] x = new string[nl.Count];
			
			for(int i = 0; i<x.Length; i++)
			{
				// Each entry has the form "table alias", e.g. "photo p", and is prefixed with
				// "node:" when nodes are enabled.
				x[i] = BuilderADQLTools.GetTable(nl[i])+" "+BuilderADQLTools.GetAlias(nl[i]);
				if(ENABLE.NODES)
					x[i] = BuilderADQLTools.GetNode(nl[i]) + ":"+x[i];
			}
			
			// return tables
			return x;
		}

		protected string getSigma(string node)
		{
			// Doubling single quotes keeps the name inside the quoted SQL literal. The method
			// expects a matching row and returns the coverage of the first one.
			string safeNode = node == null ? null : node.Replace("'", "''");
			DataSet ds = dbi.GetSomeNodes("resourcetype = 'skynode' and shortname='"+safeNode+"'");
			return ds.Tables[0].Rows[0]["CoverageRegionOfRegard"].ToString();
		}

		protected string[] Nodes()
		{
			DataSet ds = dbi.GetAllNodes();
			if(ds == null)
				return null;

			string[] x = new string[ds.Tables[0].Rows.Count];
			for(int i = 0; i < x.Length; i++)
			{
				x[i] = ds.Tables[0].Rows[i]["shortname"].ToString();
			}
			return x;
		}
	}
}
