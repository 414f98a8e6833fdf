/*
 * Turns query results into DataTables, converts sexagesimal coordinates to degrees, and copies a
 * table into SQL Server. WrapperFactory puts either kind of result behind a DataWrapper, and the
 * DataUtils conversions rewrite that wrapper's table in place. DBUtil.Load creates a new table and
 * inserts the rows through a caller's command, optionally adding a cx, cy, cz unit vector computed
 * from ra and dec.
 */
namespace net.taltaza {
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Globalization;
	using net.taltaza.VOTable;

	public class DataUtils {
		/// <summary>msg plus the row count and column names of the data, or its error.</summary>
		public static string AppendTableInfo(VOData vod, string msg) {
			if (vod is ErrorData) return msg + "ERROR: " + ((ErrorData)vod).Error;
			DataTable t = WrapperFactory.GetDataWrapper(vod).Table;
			string cols = "";
			foreach (DataColumn c in t.Columns) cols += (cols == "" ? "" : ", ") + c.ColumnName;
			return msg + "Rows: " + t.Rows.Count + " Columns: " + cols;
		}
		/// <summary>Column ra as hh:mm:ss.s and dec as ±dd:mm:ss.s become degrees.</summary>
		public static void hmsSingle2Degrees(DataWrapper w) {
			SetDegrees(w.Table, "ra", 15, "ra", null, null);
			SetDegrees(w.Table, "dec", 1, "dec", null, null);
		}
		/// <summary>Columns ra_h, ra_m, ra_s and dec_d, dec_m, dec_s become ra and dec in degrees.</summary>
		public static void hmsMulti2Degrees(DataWrapper w) {
			SetDegrees(w.Table, "ra", 15, "ra_h", "ra_m", "ra_s");
			SetDegrees(w.Table, "dec", 1, "dec_d", "dec_m", "dec_s");
		}
		/// <summary>
		/// f scales the summed value: 15 turns hours into degrees and 1 keeps degrees. "12:30:00"
		/// sums to 12 + 30/60 + 0/3600 = 12.5, which times 15 gives 187.5. Each part is taken as an
		/// absolute value and the sign comes only from a leading minus, so "-00:30:00" gives -0.5.
		/// An empty cell has no parts and gives 0; a non-numeric part makes double.Parse throw.
		/// </summary>
		static void SetDegrees(DataTable t, string name, double f, string a, string b, string c) {
			// All values are computed before the column is replaced, because the target can be the
			// source column itself, as ra is in hmsSingle2Degrees.
			double[] v = new double[t.Rows.Count];
			for (int i = 0; i < v.Length; i++) {
				DataRow r = t.Rows[i];
				string s = b == null ? r[a].ToString() : r[a] + ":" + r[b] + ":" + r[c];
				string[] p = s.Split(new char[] {':', ' '}, StringSplitOptions.RemoveEmptyEntries);
				double d = 0;
				for (int j = 0; j < p.Length; j++)
					d += Math.Abs(double.Parse(p[j], CultureInfo.InvariantCulture)) / Math.Pow(60, j);
				v[i] = (s.Trim().StartsWith("-") ? -d : d) * f;
			}
			// The new column is always double, whatever type a column of the same name had before.
			if (t.Columns.Contains(name)) t.Columns.Remove(name);
			t.Columns.Add(name, typeof(double));
			for (int i = 0; i < v.Length; i++) t.Rows[i][name] = v[i];
		}
	}

	/// <summary>The rows and columns of a VOData's table.</summary>
	public class DataWrapper {
		public DataTable Table;
		public DataWrapper(DataTable t) { Table = t; }
	}

	public class WrapperFactory {
		public static DataWrapper GetDataWrapper(object data) {
			// A DataSet result is wrapped directly. The wrapper holds its first table itself, not
			// a copy, so conversions change the DataSet too.
			if (data is DataSetData) return new DataWrapper(((DataSetData)data).DataSet.Tables[0]);
			if (!(data is VOTableData)) throw new Exception("Cannot read data of type " + (data == null ? "null" : data.GetType().Name));
			// Only the first TABLE of the first RESOURCE is read.
			TABLE vt = ((VOTableData)data).VOTABLE.RESOURCE[0].TABLE[0];
			DataTable t = new DataTable();
			foreach (FIELD f in vt.FIELD) {
				switch (f.datatype) {
					case "double": case "float": t.Columns.Add(f.name, typeof(double)); break;
					case "long": t.Columns.Add(f.name, typeof(long)); break;
					case "int": case "short": case "unsignedByte": t.Columns.Add(f.name, typeof(int)); break;
					case "boolean": t.Columns.Add(f.name, typeof(bool)); break;
					default: t.Columns.Add(f.name, typeof(string)); break;
				}
			}
			// Cells map to columns by position. An empty or missing TD leaves DBNull, and any
			// other text is converted to the column type with the invariant culture.
			if (vt.DATA != null && vt.DATA.TABLEDATA.TR != null)
				foreach (TR tr in vt.DATA.TABLEDATA.TR) {
					DataRow r = t.NewRow();
					for (int i = 0; i < tr.TD.Length; i++)
						if (tr.TD[i].Value != null && tr.TD[i].Value != "")
							r[i] = Convert.ChangeType(tr.TD[i].Value, t.Columns[i].DataType, CultureInfo.InvariantCulture);
					t.Rows.Add(r);
				}
			return new DataWrapper(t);
		}
	}

	public class DBUtil {
		/// <summary>Creates table with the wrapper's columns plus cx, cy, cz from ra, dec and inserts every row.</summary>
		public static void LoadDataWrapperAsXYZ(DataWrapper w, SqlCommand cmd, string table) {
			Load(w, cmd, table, true);
		}
		/// <summary>Creates table with the wrapper's columns (and cx, cy, cz if xyz) on cmd's connection and transaction and fills it, values as parameters.</summary>
		public static void Load(DataWrapper w, SqlCommand cmd, string table, bool xyz) {
			DataTable t = w.Table;
			string cols = "", pars = "", create = "";
			int n = 0;
			foreach (DataColumn c in t.Columns) {
				// In xyz mode, existing cx, cy and cz columns are skipped so that the computed
				// ones replace them.
				if (xyz && (c.ColumnName == "cx" || c.ColumnName == "cy" || c.ColumnName == "cz")) continue;
				Type y = c.DataType;
				// Numeric and bool column types map to SQL Server types; every other type becomes
				// varchar(8000).
				create += "[" + c.ColumnName + "] " + (y == typeof(long) ? "bigint" : y == typeof(int) || y == typeof(short) || y == typeof(byte) ? "int"
					: y == typeof(double) || y == typeof(float) || y == typeof(decimal) ? "float" : y == typeof(bool) ? "bit" : "varchar(8000)") + ", ";
				cols += "[" + c.ColumnName + "], ";
				// Parameters are numbered @p0, @p1 and so on in column order. The insert loop
				// below numbers them the same way, which keeps each value matched to its column.
				pars += "@p" + n++ + ", ";
			}
			if (xyz) {
				create += "cx float, cy float, cz float, ";
				cols += "cx, cy, cz, ";
				pars += "@cx, @cy, @cz, ";
			}
			// Parameters are cleared before the insert, for each row and afterwards, so cmd
			// carries only the current row's values and is left empty for reuse.
			cmd.Parameters.Clear();
			cmd.CommandText = "create table " + table + " (" + create.TrimEnd(',', ' ') + ")";
			cmd.ExecuteNonQuery();
			cmd.CommandText = "insert into " + table + " (" + cols.TrimEnd(',', ' ') + ") values (" + pars.TrimEnd(',', ' ') + ")";
			foreach (DataRow r in t.Rows) {
				cmd.Parameters.Clear();
				n = 0;
				foreach (DataColumn c in t.Columns)
					if (!xyz || (c.ColumnName != "cx" && c.ColumnName != "cy" && c.ColumnName != "cz"))
						cmd.Parameters.AddWithValue("@p" + n++, r[c]);
				if (xyz) {
					// ra and dec must be in degrees. They become the unit vector (cos dec cos ra,
					// cos dec sin ra, sin dec): ra 0 and dec 0 give (1, 0, 0), and dec 90 gives
					// about (0, 0, 1).
					double ra = Convert.ToDouble(r["ra"]) * Math.PI / 180, dec = Convert.ToDouble(r["dec"]) * Math.PI / 180;
					cmd.Parameters.AddWithValue("@cx", Math.Cos(dec) * Math.Cos(ra));
					cmd.Parameters.AddWithValue("@cy", Math.Cos(dec) * Math.Sin(ra));
					cmd.Parameters.AddWithValue("@cz", Math.Sin(dec));
				}
				cmd.ExecuteNonQuery();
			}
			cmd.Parameters.Clear();
		}
	}
}
