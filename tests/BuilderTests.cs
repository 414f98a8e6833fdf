/*
 * Drives the query-builder web apps over HTTP the way their pages do, with each Browser keeping
 * one cookie session. The query under construction lives in that session, so each call works on
 * the state left by the calls before it, and the order of calls matters. Head.aspx applies an
 * action and shows the resulting SQL. Id scrapes element ids from its links, and the menu test
 * follows BaseMenu links into each pane. The last test checks the SQL-only and SDSS variants of
 * the app.
 */
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace Backend.Tests {
	// The query builder apps over HTTP, one session cookie, called as the builder page calls them.
	public class BuilderTests {
		class Browser {
			/// <summary>
			/// One jar per Browser, so every request shares one server session, and a new Browser
			/// starts a fresh one.
			/// </summary>
			readonly CookieContainer jar = new CookieContainer();
			readonly string app;
			/// <summary>
			/// Holds the body of the last response; assertions made after Sql or Id read it.
			/// </summary>
			public string Page;
			public Browser(string app) { this.app = "http://127.0.0.1:10098/" + app + "/"; }
			public string Get(string page, string form = null) {
				HttpWebRequest q = (HttpWebRequest)WebRequest.Create(app + page);
				q.CookieContainer = jar;
				// A form string turns the request into a url-encoded POST; without one it is a
				// GET.
				if (form != null) {
					q.Method = "POST";
					q.ContentType = "application/x-www-form-urlencoded";
					using (StreamWriter w = new StreamWriter(q.GetRequestStream())) w.Write(form);
				}
				using (WebResponse r = q.GetResponse()) return Page = new StreamReader(r.GetResponseStream()).ReadToEnd();
			}
			// Head.aspx with the action (posted as the editor posts it); the SQL it shows, on one line
			public string Sql(string args, bool post = false) {
				// post sends the action as a form body, as the editor does for pasted queries.
				if (post) Get("Head.aspx", args); else Get("Head.aspx?" + args);
				// Any page carrying a showMessage( call fails the test here.
				Assert.DoesNotContain("showMessage(", Page);
				// Takes the sqlqry textarea, HTML-decodes it and collapses every whitespace run,
				// so the line breaks from formatting vanish: "SELECT a.x\nFROM t a" becomes
				// "SELECT a.x FROM t a".
				return Regex.Replace(WebUtility.HtmlDecode(Regex.Match(Page, "<textarea id=\"sqlqry\"[^>]*>(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value), @"\s+", " ").Trim();
			}
			// the id of the query element the builder links as type with the text shown
			public string Id(string type, string text) {
				Get("Head.aspx");
				// Takes the possibly negative id from loadBaseMenu('type','id') on the link whose
				// text is exactly text. When nothing matches, the failed match's group value is
				// "".
				return Regex.Match(Page, "loadBaseMenu\\('" + type + "','(-?\\d+)'\\)[^>]*>" + text + "<").Groups[1].Value;
			}
		}

		/// <summary>
		/// The query state after the first six actions of the next test.
		/// </summary>
		const string Xq = "SELECT a.ra, a.dec, a.objid, b.objid, b.j_m FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b) < 3.5";

		[Fact]
		public void HeadActionsBuildTheQuery() {
			Browser b = new Browser("qbuilder");
			// CLEAR leaves the placeholder column and table that the builder shows for an empty
			// query.
			Assert.Equal("SELECT Click._SELECT_to_add_columns FROM Click FROM_to_add_tables", b.Sql("query=CLEAR"));
			Assert.Equal("SELECT Click._SELECT_to_add_columns FROM Click FROM_to_add_tables, SDSS:photoprimary a", b.Sql("aarchtables=SDSS:photoprimary"));
			// Adding the second node brings in twomass b and an XMATCH with sigma 3.5, and the
			// placeholder table is dropped.
			Assert.Equal("SELECT Click._SELECT_to_add_columns FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b) < 3.5", b.Sql("axnodes=TWOMASS"));
			Assert.Equal("SELECT a.ra, a.dec FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b) < 3.5", b.Sql("aselectcols=a.ra,a.dec"));
			// objid is added from both tables, and the next action adds j_m, which only b has.
			b.Sql("aselectcolsall=objid");
			Assert.Equal(Xq, b.Sql("aselectcolssome=j_m"));
			// Each condition action appends one more AND term at the end.
			Assert.Equal(Xq + " AND a.r < 20", b.Sql("acconst=a,r,<,20"));
			Assert.Equal(Xq + " AND a.r < 20 AND a.r < b.j_m", b.Sql("awcol=a,r,<,b,j_m"));
			Assert.Equal(Xq + " AND a.r < 20 AND a.r < b.j_m AND a.r BETWEEN 15 AND 20", b.Sql("awbetween=a,r,15,20"));
			b.Sql("aregion=1");
			string q = Xq + " AND a.r < 20 AND a.r < b.j_m AND a.r BETWEEN 15 AND 20 AND Region('CIRCLE J2000 181.3 -0.76 3')";
			// aregion adds a circle and mregion sets its ra, dec and radius.
			Assert.Equal(q, b.Sql("mregion=181.3,-0.76,3"));
			// sigmas: the registry's, then set, then reset
			Assert.Contains("name=\"twomass\" value=\"0.1\"", b.Get("WriteSigmas.aspx"));
			Assert.Equal(q, b.Sql("ssigmas=twomass_0.5"));
			Assert.Contains("name=\"twomass\" value=\"0.5\"", b.Get("WriteSigmas.aspx"));
			b.Sql("resetsigmas=1");
			Assert.Contains("name=\"twomass\" value=\"0.1\"", b.Get("WriteSigmas.aspx"));
			b.Sql("asigmas=1");
			Assert.Contains("window.parent.loadSigmaMenu()", b.Page);
			// removing a column, a condition, then a table with its columns, conditions and the XMATCH
			Assert.Equal(q.Replace("a.ra, ", ""), b.Sql("relement=" + b.Id("COLUMN", "ra")));
			// The CONDITION link with text r is a.r < 20. With it gone, the WHERE clause is
			// printed in a new order, with a.r < b.j_m before the XMATCH.
			Assert.Equal("SELECT a.dec, a.objid, b.objid, b.j_m FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE a.r < b.j_m AND XMATCH(a, b) < 3.5 AND a.r BETWEEN 15 AND 20 AND Region('CIRCLE J2000 181.3 -0.76 3')", b.Sql("relement=" + b.Id("CONDITION", "r")));
			// Removing twomass also removes b's columns, the condition that names b, and the
			// XMATCH.
			Assert.Equal("SELECT a.dec, a.objid FROM SDSS:photoprimary a WHERE a.r BETWEEN 15 AND 20 AND Region('CIRCLE J2000 181.3 -0.76 3')", b.Sql("relement=" + b.Id("TABLE", "twomass")));
			// pasted queries, one with a syntax error
			Assert.Equal("SELECT a.ra FROM SDSS:photoprimary a WHERE a.r < b.j_m", b.Sql("query=" + Uri.EscapeDataString("select a.ra from SDSS:photoprimary a where a.r <b.j_m"), true));
			b.Sql("query=" + Uri.EscapeDataString("select a.ra frm SDSS:photoprimary a"));
			Assert.Contains("Error:", b.Page);
			Assert.Contains("syntax error", b.Page);
			// markup in a query is shown as text, a failing check without its stack trace
			b.Sql("query=" + Uri.EscapeDataString("select a.ra frm <i>x</i> a"));
			Assert.DoesNotContain("<i>", b.Page);
			Assert.DoesNotContain(" at net.taltaza", b.Page);
			// Within a string literal the markup stays in the SQL, but the page holds it only
			// escaped.
			Assert.Equal("SELECT a.ra FROM SDSS:photoprimary a WHERE a.r < '<i>x</i>'", b.Sql("query=" + Uri.EscapeDataString("select a.ra from SDSS:photoprimary a where a.r < '<i>x</i>'")));
			Assert.DoesNotContain("<i>", b.Page);
			// an action in the request that pastes a lower-case query works on that query
			string p = "query=" + Uri.EscapeDataString("select a.ra from SDSS:photoprimary a where region('circle j2000 181.3 -0.76 6')");
			// The action applies to the query pasted in the same request, not to the session's
			// earlier one: mregion turns the radius 6 into 3 and writes the region in canonical
			// case.
			Assert.Equal("SELECT a.ra FROM SDSS:photoprimary a WHERE Region('CIRCLE J2000 181.3 -0.76 3')", b.Sql(p + "&mregion=181.3,-0.76,3"));
			// Here the pasted radius 6 is kept and the BETWEEN is appended.
			Assert.Equal("SELECT a.ra FROM SDSS:photoprimary a WHERE Region('CIRCLE J2000 181.3 -0.76 6') AND a.r BETWEEN 15 AND 20", b.Sql(p + "&awbetween=a,r,15,20"));
			// two tables of one node: one sigma line
			b.Sql("query=" + Uri.EscapeDataString("select a.ra, b.ra from SDSS:photoprimary a, SDSS:photoprimary b"));
			// Two aliases of the one node SDSS give a single sigma line.
			Assert.Contains("sdss: 0.1", b.Get("SubMenu.aspx?sigma=1"));
			Assert.Contains("name=\"sdss\" value=\"0.1\"", b.Get("WriteSigmas.aspx"));
		}

		[Fact]
		public void MenusPanesAndResults() {
			Browser b = new Browser("qbuilder");
			Assert.Contains("function aselectcolssome()", b.Get("BrowseQuery.aspx"));
			Assert.Contains("href=\"SkyPortal/QueryDistributed.aspx\"", b.Page);
			b.Sql("query=" + Uri.EscapeDataString(Xq + " AND a.r < 20 AND Region('CIRCLE J2000 181.3 -0.76 30')"));
			// Each row holds the menu type, the xpath id passed to BaseMenu, and then the exact
			// links expected in order.
			string[][] menus = {
				new[] { "SELECT", "Select", "add_columns_pane.aspx" },
				new[] { "FROM", "", "add_nodes_pane.aspx", "./add_tables_pane.aspx", "add_columns_pane.aspx", "add_condition_pane.aspx" },
				new[] { "WHERE", "", "add_condition_pane.aspx" },
				new[] { "TABLE", b.Id("TABLE", "twomass"), "./show_columns_pane.aspx?loadTo=maction_pane&colID=colddl", "add_condition_pane.aspx", "remove_element.aspx" },
				new[] { "COLUMN", b.Id("COLUMN", "dec"), "remove_element.aspx" },
				new[] { "CONDITION", b.Id("CONDITION", "r"), "remove_element.aspx" },
				new[] { "REGION", b.Id("REGION", "Region"), "region_pane.aspx", "remove_element.aspx" },
				new[] { "NODE", b.Id("NODE", "TWOMASS"), "show_tables_pane.aspx?loadTo=maction_pane", "remove_element.aspx" } };
			foreach (string[] m in menus) {
				b.Get("BaseMenu.aspx?type=" + m[0] + "&xpath=" + m[1]);
				string links = "";
				// hrefs are HTML-decoded and each is followed by a comma, so the list must match
				// m[2..] exactly in order.
				foreach (Match l in Regex.Matches(b.Page, "<li><a href=\"([^\"]*)\"")) links += WebUtility.HtmlDecode(l.Groups[1].Value) + ",";
				Assert.Equal(string.Join(",", m, 2, m.Length - 2) + ",", links);
				// Each linked pane must hold at least one form control or link.
				foreach (string l in links.TrimEnd(',').Split(',')) Assert.Matches("<option|<input|<a href", b.Get(l));
			}
			// remove_element fills in the id of the element from the last BaseMenu call, the NODE
			// row, so pane contents depend on that session state.
			Assert.Contains("name=\"relement\" value=\"" + menus[7][1] + "\"", b.Get("remove_element.aspx"));
			Assert.Contains("<option value=\"TWOMASS:twomass\">", b.Get("show_tables_pane.aspx?loadTo=maction_pane"));
			Assert.Contains("<option>SDSS</option><option>TWOMASS</option>", b.Get("add_nodes_pane.aspx"));
			// The add_tables pane below needs FROM to be the current menu.
			b.Get("BaseMenu.aspx?type=FROM");
			Assert.Contains("<option value=\"SDSS:photoprimary\">", b.Get("add_tables_pane.aspx"));
			Assert.Contains("sa=b\">TWOMASS:twomass b</a>", b.Get("add_columns_pane.aspx"));
			Assert.Contains("<option value=\"j_m\">", b.Get("Write_Cols.aspx?sa=b"));
			Assert.Contains("parent.aselectcols('b');", b.Page);
			// UNION lists the columns of either table, so j_m appears.
			Assert.Contains("<option value=\"j_m\">", b.Get("Write_Cols.aspx?sa=UNION"));
			// INTERSECTION leaves out j_m, which only twomass has, but keeps ra.
			Assert.DoesNotContain("<option value=\"j_m\">", b.Get("Write_Cols.aspx?sa=INTERSECTION"));
			Assert.Contains("<option value=\"ra\">", b.Page);
			Assert.Contains("<option>b.j_m</option>", b.Get("add_condition_pane.aspx?type=1"));
			Assert.Contains("name=\"awcol\"", b.Page);
			b.Get("BaseMenu.aspx?type=REGION&xpath=" + menus[6][1]);
			// The region pane shows the radius 30 from the pasted query.
			Assert.Contains("name=\"r\" size=\"5\" value=\"30\"", b.Get("region_pane.aspx"));
			Assert.Contains("twomass: 0.1", b.Get("SubMenu.aspx?sigma=1"));
			Assert.Contains("?node=TWOMASS", b.Get("SubMenu.aspx"));
			Assert.Contains("table=twomass", b.Get("SubMenu.aspx?node=TWOMASS"));
			Assert.Contains("aselectcols=b.j_m", b.Get("SubMenu.aspx?node=TWOMASS&table=twomass&alias=b"));
			Assert.Contains("CIRCLE J2000 181.3 -0.76 30", b.Get("SubMenu.aspx?key=Region"));
			Assert.Contains("<option>SDSS</option>", b.Get("List.aspx"));
			// Node, table and column choices build up over three requests in the session.
			b.Get("Query_Home.aspx?node=TWOMASS"); b.Get("Query_Home.aspx?table=twomass");
			Assert.Contains("Chosen: TWOMASS twomass j_m", b.Get("Query_Home.aspx?column=j_m"));
			Assert.Contains("XMATCH(a, b) &lt; 3.5", b.Get("QueryEditor.aspx"));
			Assert.Contains("Head.aspx?query=SELECT", b.Get("QueryFiller.aspx"));
			XmlDocument x = new XmlDocument();
			x.LoadXml(b.Get("Write_ADQL.aspx"));
			// The XMATCH is the condition with a Sigma child, and its xsi:type must be xMatchType.
			Assert.Equal("xMatchType", x.SelectSingleNode("/Select/Where//Condition[Sigma]").Attributes["xsi:type"].Value);
			x.LoadXml(b.Get("SkyPortal/QueryDistributed.aspx"));
			// The VOTable field is named alias_column and typed long.
			Assert.Contains("<FIELD name=\"b_objid\" datatype=\"long\" />", b.Page);
			// TR is matched by local-name so that the VOTable namespace does not matter, and the
			// page is printed on failure.
			Assert.True(x.SelectNodes("//*[local-name()='TR']").Count > 0, b.Page);
		}

		[Fact]
		public void SqlAndSdssInterfaces() {
			Browser s = new Browser("qbuilder-sql");
			Assert.Contains("<option>dbcolumns</option>", s.Get("List.aspx"));
			Assert.Contains("name=\"atables\"", s.Page);
			// The SQL app takes table names without a node prefix.
			Assert.Equal("SELECT Click._SELECT_to_add_columns FROM photoprimary a", s.Sql("atables=photoprimary"));
			Assert.Equal("SELECT a.ra FROM photoprimary a WHERE a.r < 20", s.Sql("query=" + Uri.EscapeDataString("select a.ra from photoprimary a where a.r < 20")));
			// Column options here show the name followed by its type.
			Assert.Contains("<option value=\"err_r\">err_r float", s.Get("Write_Cols.aspx?sa=a"));
			Browser d = new Browser("qbuilder-sdss");
			Assert.Contains("<option>fGetNearbyObjEq</option>", d.Get("List.aspx"));
			d.Sql("atables=star");
			// The SDSS app lists functions and shows column descriptions.
			Assert.Contains("<option value=\"g\">g g magnitude</option>", d.Get("Write_Cols.aspx?sa=a"));
		}
	}
}
