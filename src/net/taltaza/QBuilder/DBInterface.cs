/*
 * Declares the database operations the query builder pages use: syntax checks, node listings,
 * table and column metadata, and the table-name map.
 */
using System.Collections;
using System.Data;

namespace net.taltaza.QBuilder
{
	/// <summary>
	/// Summary description for DBInterface.
	/// </summary>
	public interface DBInterface
	{
		void CheckSyntax(string qry);
		DataSet GetAllNodes();
		MetaColumn[] GetMetaColumns(string opt_node, string table);
		DataSet GetSomeNodes(string condition);
		MetaTable[] GetTables(string opt_node);
		Hashtable GetTableMap();
		bool TableContainsColumn(string opt_node, string table, string column );
	}
}
