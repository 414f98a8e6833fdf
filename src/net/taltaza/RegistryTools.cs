/*
 * Reads the registry file on every call and returns a DataSet with the same schema, holding only
 * the first table's rows that match a DataTable.Select filter. DSGetNode builds that filter from a
 * short name with its quotes doubled and throws when no row matches. GetURLForNode reads
 * ServiceURL from the first match.
 */
namespace net.taltaza {
	using System;
	using System.Configuration;
	using System.Data;

	/// <summary>Reads the node registry, a DataSet XML file named by the appSetting "registry".</summary>
	public class RegistryTools {
		public static DataSet DSListSkyNodes() {
			return DSListSomeSkyNodes("resourcetype = 'skynode'");
		}
		public static DataSet DSListSomeSkyNodes(string condition) {
			DataSet all = new DataSet();
			all.ReadXml(ConfigurationSettings.AppSettings["registry"]);
			DataSet ds = all.Clone();
			foreach (DataRow row in all.Tables[0].Select(condition))
				ds.Tables[0].ImportRow(row);
			return ds;
		}
		public static DataSet DSGetNode(string name) {
			DataSet ds = DSListSomeSkyNodes("ShortName = '" + name.Replace("'", "''") + "'");
			if (ds.Tables[0].Rows.Count == 0) throw new Exception("Node " + name + " is not in the registry");
			return ds;
		}
		public static string GetURLForNode(string name) {
			return DSGetNode(name).Tables[0].Rows[0]["ServiceURL"].ToString();
		}
	}
}
