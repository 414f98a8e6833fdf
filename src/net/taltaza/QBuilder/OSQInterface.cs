/*
 * Answers the query builder's catalog questions by passing each one to a PProx built from the
 * configured URL, and checks SQL syntax against the database named by a configured connection
 * string. Both settings are read once, when the class is first used.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using net.taltaza;

namespace net.taltaza.QBuilder {
	public class OSQInterface : DBInterface {
		private static string URL = ConfigurationSettings.AppSettings["osqinterface.url"];
		private static string SDB = ConfigurationSettings.AppSettings["syntaxdb.cstring"];
		private PProx pprox;
		
		public void CheckSyntax(string qry) {
			SqlCommand com = new SqlCommand();
			com.Connection = new SqlConnection (OSQInterface.SDB);
			com.Connection.Open();
			// With PARSEONLY on, SQL Server only parses the batch, so a malformed query throws
			// while a valid one runs nothing.
			com.CommandText = "SET PARSEONLY ON " + qry;
			try {				
				com.ExecuteNonQuery();
			}
			catch (Exception ex) {
				string cooked = Regex.Replace(ex.Message,"Line[^\\:]+\\:", "");
				throw new Exception(cooked);
			}
			finally {				
				com.Connection.Close();
			}		
		}
		public OSQInterface() {
			pprox = new PProx( URL );
		}	
		public DataSet GetAllNodes() {
			return pprox.GetAllSkyNodes();
		}		
		
		public MetaColumn[] GetMetaColumns(string node, string table) {
			return pprox.GetMetaColumns(node, table);
		}
		
		public DataSet GetSomeNodes(string args) {
			return pprox.GetSomeSkyNodes( args );
		}
		
		public MetaTable[] GetTables(string node) {
			return pprox.GetMetaTables( node );
		}
		public Hashtable GetTableMap() {
			return null;
		}
		public bool TableContainsColumn(string node, string table, string column) {
			return pprox.NodeContainsColumn(node, table, column);
		}
	}
}
