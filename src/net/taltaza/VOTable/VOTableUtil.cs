/*
 * Builds the VOTable form of a DataSet, the inverse of what WrapperFactory reads. All tables go
 * under one RESOURCE named after the DataSet. Each DataTable's columns become FIELDs typed by
 * DataType, and its rows become TRs of text TDs in column order.
 */
namespace net.taltaza.VOTable {
	using System;
	using System.Data;
	using System.Globalization;

	public class VOTableUtil {
		/// <summary>One RESOURCE with a TABLE per DataTable: a FIELD per column with its datatype, a TR of TDs per row.</summary>
		public static VOTABLE DataSet2VOTable(DataSet ds) {
			VOTABLE vot = new VOTABLE();
			vot.RESOURCE = new RESOURCE[] {new RESOURCE()};
			vot.RESOURCE[0].name = ds.DataSetName;
			vot.RESOURCE[0].TABLE = new TABLE[ds.Tables.Count];
			for (int k = 0; k < ds.Tables.Count; k++) {
				DataTable dt = ds.Tables[k];
				TABLE t = vot.RESOURCE[0].TABLE[k] = new TABLE();
				t.name = dt.TableName;
				t.FIELD = new FIELD[dt.Columns.Count];
				for (int i = 0; i < dt.Columns.Count; i++) {
					t.FIELD[i] = new FIELD();
					t.FIELD[i].name = dt.Columns[i].ColumnName;
					t.FIELD[i].datatype = DataType(dt.Columns[i].DataType);
					// Text columns are declared as char arrays of variable length.
					if (t.FIELD[i].datatype == "char") t.FIELD[i].arraysize = "*";
				}
				t.DATA = new DATA();
				t.DATA.TABLEDATA = new TABLEDATA();
				t.DATA.TABLEDATA.TR = new TR[dt.Rows.Count];
				for (int j = 0; j < dt.Rows.Count; j++) {
					TR tr = t.DATA.TABLEDATA.TR[j] = new TR();
					tr.TD = new TD[dt.Columns.Count];
					for (int i = 0; i < dt.Columns.Count; i++) {
						tr.TD[i] = new TD();
						object v = dt.Rows[j][i];
						// Doubles use the round-trip "R" format so the exact value is kept, and
						// other values use the invariant culture. DBNull becomes an empty string,
						// which WrapperFactory reads back as DBNull.
						tr.TD[i].Value = v is double ? ((double)v).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);
					}
				}
			}
			return vot;
		}
		/// <summary>
		/// decimal is written as double; any type not listed here, string and DateTime included,
		/// becomes char.
		/// </summary>
		static string DataType(Type y) {
			if (y == typeof(double) || y == typeof(decimal)) return "double";
			if (y == typeof(float)) return "float";
			if (y == typeof(long)) return "long";
			if (y == typeof(int)) return "int";
			if (y == typeof(short)) return "short";
			if (y == typeof(byte)) return "unsignedByte";
			if (y == typeof(bool)) return "boolean";
			return "char";
		}
	}
}
