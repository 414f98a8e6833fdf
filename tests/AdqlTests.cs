/*
 * Tests ADQLTools' conversions between SQL text, the ADQL object and its XML document, all three
 * of which must print the same canonical SQL. They also check that the XML has the shape its XPath
 * helpers read, and that nodes built by the builder helpers write back into valid SQL. Further
 * tests cover removing region elements, syntax errors that name the failing token, and the
 * WebUtils string helpers. Every XML-based check reaches the document through Doc, so the SQL
 * parser is always the first step.
 */
using System;
using System.Xml;
using net.taltaza;
using net.taltaza.adql;
using Xunit;

namespace Backend.Tests {
	public class AdqlTests {
		/// <summary>
		/// A cross-match query with node prefixes, an XMATCH with sigma and a Region circle; it is
		/// already in canonical form, so it serves as both input and expected output.
		/// </summary>
		const string XQ = "SELECT a.objid, b.objid FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b) < 3.5 AND Region('CIRCLE J2000 181.3 -0.76 6.5') AND a.r BETWEEN 15 AND 20";

		/// <summary>
		/// SQL goes to an ADQL object first and only then to an XmlDocument.
		/// </summary>
		static XmlDocument Doc(string q) { return ADQLTools.LoadXmlDoc(ADQLTools.Sql2ADQL(q)); }

		/// <summary>
		/// Canonical form has upper-case keywords and single spacing. Identifiers, #temp names and
		/// string literals with doubled quotes are left unchanged. An XMATCH with a numeric third
		/// argument, such as xmatch(a,b,3.5), is printed as XMATCH(a, b) &lt; 3.5.
		/// </summary>
		[Theory]
		[InlineData("select top 10 a.objid, a.ra, a.dec from photoobj a", "SELECT TOP 10 a.objid, a.ra, a.dec FROM photoobj a")]
		[InlineData(XQ, XQ)]
		[InlineData("select count(*) from photoprimary a where a.ra > 180 and (a.dec < 0 or not a.type = 6)", "SELECT COUNT(*) FROM photoprimary a WHERE a.ra > 180 AND (a.dec < 0 OR NOT a.type = 6)")]
		[InlineData("select a.* from x:y a, z:w b where xmatch(a, b, !c) < 2", "SELECT a.* FROM x:y a, z:w b WHERE XMATCH(a, b, !c) < 2")]
		[InlineData("select (-1) as no_column_specified from tab a", "SELECT (-1) AS no_column_specified FROM tab a")]
		[InlineData("select a.ra * 2 + 1 as r2 from t a where a.name like 'x%'", "SELECT a.ra * 2 + 1 AS r2 FROM t a WHERE a.name LIKE 'x%'")]
		[InlineData("select Click._SELECT_to_add_columns FROM Click FROM_to_add_tables", "SELECT Click._SELECT_to_add_columns FROM Click FROM_to_add_tables")]
		[InlineData(CONST.IDENT_QRY, "SELECT a.* FROM tab a WHERE 1 = 1")]
		[InlineData("select a.x from t a, u b where xmatch(a,b,3.5)", "SELECT a.x FROM t a, u b WHERE XMATCH(a, b) < 3.5")]
		[InlineData("select distinct f(a.x, 'it''s') from #upload a where (a.x + 1) >= 2 and a.y not like 'q' order by a.x desc",
			"SELECT DISTINCT f(a.x, 'it''s') FROM #upload a WHERE (a.x + 1) >= 2 AND a.y NOT LIKE 'q' ORDER BY a.x DESC")]
		public void SqlRoundTrips(string q, string sql) {
			// The raw text must print the canonical form.
			Assert.Equal(sql, ADQLTools.Sql2ADQL(q).ToString());
			// Reparsing the canonical form must give it back unchanged.
			Assert.Equal(sql, ADQLTools.Sql2ADQL(sql).ToString());
			// The path through the XML document must give the same text as the direct path.
			Assert.Equal(sql, ADQLTools.Xml2ADQL(Doc(q)).ToString());
		}

		[Fact]
		public void XmlHasTheShapeTheXPathsRead() {
			// The realHeader check is made on the second line of the serialized XML, the first
			// line being split off at the first newline.
			Assert.StartsWith(ADQLTools.realHeader, ADQLTools.Object2XmlString(ADQLTools.Sql2ADQL(XQ)).Split('\n')[1]);
			XmlDocument doc = Doc(XQ);
			XmlNodeList tables = ADQLTools.GetFromTables(doc);
			Assert.Equal(2, tables.Count);
			Assert.Equal("xsi:type", tables[1].Attributes[0].Name);
			// For "TWOMASS:twomass b" the three helpers read the alias, the table and the node
			// prefix: "b twomass TWOMASS".
			Assert.Equal("b twomass TWOMASS", ADQLTools.GetAlias(tables[1]) + " " + ADQLTools.GetTable(tables[1]) + " " + ADQLTools.GetNode(tables[1]));
			XmlNodeList cols = ADQLTools.GetSelectColumnNodes(doc);
			Assert.Equal("b.objid", ADQLTools.GetAlias(cols[1]) + "." + ADQLTools.GetColumn(cols[1]));
			XmlNode region = ADQLTools.GetRegionClause(doc).FirstChild;
			Assert.Equal("q1:circleType", region.Attributes["xsi:type"].Value);
			// The circle keeps "ra dec" as one text node and the radius as a second node, giving
			// "181.3 -0.76|6.5".
			Assert.Equal("181.3 -0.76|6.5", region.ChildNodes[0].InnerText + "|" + region.ChildNodes[1].InnerText);
			XmlNode xm = ADQLTools.GetXMatchClause(doc);
			// The sigma from "< 3.5" is stored in the Value attribute of a Sigma child, one of the
			// condition's four children.
			Assert.Equal("3.5", xm.SelectSingleNode("Sigma").Attributes["Value"].Value);
			Assert.Equal(4, xm.ChildNodes.Count);
			// For "a.r BETWEEN 15 AND 20" the third child is the upper bound.
			Assert.Equal("20", ADQLTools.GetValue(doc.SelectSingleNode("//Condition[@*='betweenPredType']").ChildNodes[2]));
			// GetRegionObj reads the circle straight from the SQL text, with no XML step.
			CircleRegion c = (CircleRegion)ADQLTools.GetRegionObj(XQ);
			Assert.Equal(-0.76, c.dec);
		}

		[Fact]
		public void BuilderNodesWriteBack() {
			XmlDocument doc = Doc("select a.ra from t a where a.r < 20 and Region('CIRCLE J2000 1 2 3')");
			XmlNode sel = ADQLTools.GetSelectionList(doc);
			sel.AppendChild(doc.ImportNode(ADQLTools.GetSpacerSelectNode(), true));
			sel.AppendChild(doc.ImportNode(ADQLTools.GetAliasColumn("a", "dec", "d"), true));
			sel.AppendChild(doc.ImportNode(ADQLTools.GetCountStarNode(), true));
			ADQLTools.AddSelectCol(doc, "a", "ra");
			ADQLTools.AddSelectCol(doc, "a", "g");
			ADQLTools.AddArchiveTable(doc, "SDSS", "PhotoObj");
			ADQLTools.NullNode(doc, ADQLTools.GetRegionClause(doc));
			XmlNode and = doc.SelectSingleNode("Select/Where/Condition");
			and.ReplaceChild(doc.ImportNode(ADQLTools.CreateXMatchClause("b"), true), and.FirstChild);
			Assert.Equal("b", ADQLTools.GetAlias(ADQLTools.CreateXMatchNodeClause("b")));
			// Traced from the calls above: the spacer prints as (-1) AS no_column_specified, and
			// AddSelectCol adds nothing for a.ra, which is already selected, but appends a.g. The
			// added archive table takes alias b. The nulled region prints as 1 = 1, and the new
			// XMATCH clause replaces a.r < 20, the AND's first child, with the default sigma 3.5.
			Assert.Equal("SELECT a.ra, (-1) AS no_column_specified, a.dec AS d, COUNT(*), a.g FROM t a, SDSS:PhotoObj b WHERE XMATCH(b) < 3.5 AND 1 = 1",
				ADQLTools.Xml2ADQL(doc).ToString());
		}

		[Fact]
		public void RemovingElementsKeepsTheSqlValid() {
			XmlDocument doc = ADQLTools.RemoveAllElementsWithAttribute(Doc(XQ), "regionSearchType");
			// Only the Region operand leaves the AND; the other conditions stay in order.
			Assert.Equal("SELECT a.objid, b.objid FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b) < 3.5 AND a.r BETWEEN 15 AND 20", ADQLTools.Xml2ADQL(doc).ToString());
			doc = ADQLTools.RemoveAllElementsWithAttribute(Doc("select a.x from t a where not (Region('CIRCLE J2000 1 2 3'))"), "regionSearchType");
			// When the region sits alone under NOT, the whole WHERE clause goes.
			Assert.Equal("SELECT a.x FROM t a", ADQLTools.Xml2ADQL(doc).ToString());
		}

		[Theory]
		[InlineData("select from", "'from' (character 8)")]
		[InlineData("select a.b from", "end of query (character 16)")]
		[InlineData("select a.b from t a where Region('BOX 1 2')", "'BOX 1 2'")]
		public void SyntaxErrorsNameTheToken(string q, string where) {
			// Positions count from 1. In "select from", 'from' starts at character 8 after the
			// seven characters "select ". In the 15-character "select a.b from", the end of the
			// query is character 16.
			Assert.Contains(where, Assert.ThrowsAny<Exception>(() => ADQLTools.Sql2ADQL(q)).Message);
		}

		[Fact]
		public void WebUtilsCleanAndFormat() {
			// Node prefixes are dropped, and both XMATCH with its comparison and Region become 1 =
			// 1.
			Assert.Equal("SELECT a.objid FROM photoprimary a, twomass b WHERE 1 = 1 AND 1 = 1", WebUtils.ClearNonSQL("SELECT a.objid FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b, !c) < 3.5 AND Region('CIRCLE J2000 1 2 3')"));
			// HtmlEncode runs first, so the apostrophe is already &#39; and no \' appears. The
			// backslash is doubled and CRLF becomes one <br>.
			Assert.Equal("it&#39;s &lt;b&gt;\\\\<br>x", WebUtils.text2html("it's <b>\\\r\nx"));
			Assert.Equal("SELECT a.x\nFROM t a\nWHERE a.x = 1", WebUtils.AutoFormatQuery("SELECT a.x FROM t a WHERE a.x = 1"));
		}
	}
}
