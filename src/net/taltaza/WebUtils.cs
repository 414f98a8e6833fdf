using System;
using System.Text.RegularExpressions;
using System.Web;

namespace net.taltaza {
	public class WebUtils {
		/// <summary>The query with Region(...), XMATCH(...) &lt; n (each made `1 = 1`) and NODE: prefixes taken out, so SQL Server can check the rest.</summary>
		public static string ClearNonSQL(string qry) {
			qry = Regex.Replace(qry, @"\bRegion\s*\(\s*'[^']*'\s*\)", "1 = 1", RegexOptions.IgnoreCase);
			qry = Regex.Replace(qry, @"\bXMATCH\s*\([^)]*\)(\s*(<=|>=|<>|!=|<|>|=)\s*[0-9.eE+-]+)?", "1 = 1", RegexOptions.IgnoreCase);
			return Regex.Replace(qry, @"\b[A-Za-z_]\w*\s*:\s*(?=[A-Za-z_#])", "");
		}

		/// <summary>A message made safe inside a JavaScript '...' string in an HTML page; line breaks become &lt;br&gt;.</summary>
		public static string text2html(string s) {
			s = HttpUtility.HtmlEncode(s == null ? "" : s).Replace("\\", "\\\\").Replace("'", "\\'");
			return Regex.Replace(s, "\r\n|[\r\n\u2028\u2029]", "<br>");
		}

		/// <summary>SELECT, FROM and WHERE each start a line.</summary>
		public static string AutoFormatQuery(string qry) {
			return Regex.Replace(qry.Trim(), @"\s+(FROM|WHERE)\s+", "\n$1 ", RegexOptions.IgnoreCase);
		}
	}
}
