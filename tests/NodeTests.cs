/*
 * Runs end-to-end checks against the node services on a local port: metadata calls, query
 * execution in DataSet and VOTABLE form, region queries, cross-match plans, imports into the
 * upload node, and the node's home page form. Small static helpers build a proxy from a node name,
 * turn SQL into ADQL through ADQLTools.Sql2ADQL, and unwrap a DataSetData result into its first
 * table. Most assertions compare a service answer with counts or pairs worked out from a full read
 * of the same seeded tables. Calls that need a run ID first get a fresh RunIDHeader on the proxy,
 * and each plan gets a new plan ID from the jobs service.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Services.Protocols;
using net.taltaza;
using net.taltaza.adql;
using net.taltaza.SkyNode;
using Xunit;

namespace Backend.Tests {
	public class NodeTests {
		const string Nodes = "http://127.0.0.1:10098/nodes/";
		const string Jobs = "http://127.0.0.1:10098/sky/skyportal/PortalJobs.asmx";
		/// <summary>
		/// Every node name other than "upnode" is served at NodeB.asmx under its own folder, so
		/// Url("sdss") ends in "sdss/NodeB.asmx" and Url("upnode") ends in "upnode/upnode.asmx".
		/// </summary>
		static string Url(string node) { return Nodes + node + (node == "upnode" ? "/upnode.asmx" : "/NodeB.asmx"); }
		static NodeProxy Node(string node) { return new NodeProxy(Url(node)); }
		/// <summary>
		/// The ID is "test" plus the current tick count, so headers made at different moments carry
		/// different IDs.
		/// </summary>
		static RunIDHeader Rid() { RunIDHeader h = new RunIDHeader(); h.ID = "test" + DateTime.Now.Ticks; return h; }
		/// <summary>
		/// Fails the test unless the result is DataSetData, then returns the first table of its
		/// DataSet.
		/// </summary>
		static DataTable Rows(VOData v) { return Assert.IsType<DataSetData>(v).DataSet.Tables[0]; }
		static DataTable Query(string node, string sql) { return Rows(Node(node).PerformQuery(ADQLTools.Sql2ADQL(sql), "DataSet")); }
		/// <summary>
		/// Reads objid, ra and dec for every row; the tests check the service's answers against
		/// this full read.
		/// </summary>
		static DataTable All(string node, string table) { return Query(node, "select t.objid, t.ra, t.dec from " + table + " t"); }

		[Fact]
		public void MetadataGivesTheSeededTablesAndColumns() {
			NodeProxy n = Node("sdss");
			int rows = All("sdss", "photoprimary").Rows.Count;
			Assert.True(rows > 0);
			// The row count in the metadata must equal the rows actually read, whether it comes
			// from the table list, the single-table call or the asynchronous Begin/End pair.
			Assert.Equal(rows, n.Tables().Single(t => t.Name == "photoprimary").Rows);
			Assert.Equal(rows, n.Table("photoprimary").Rows);
			Assert.Equal(rows, n.EndTables(n.BeginTables(null, null)).Single(t => t.Name == "photoprimary").Rows);
			Assert.Equal(All("twomass", "twomass").Rows.Count, Node("twomass").Table("twomass").Rows);
			string[] cols = n.Columns("photoprimary").Select(c => c.Name).ToArray();
			Assert.Contains("objid", cols);
			Assert.Contains("ra", cols);
			Assert.Equal("dec", n.Column("photoprimary", "dec").Name);
			// An unknown column is expected to raise a SOAP fault rather than return null.
			Assert.Throws<SoapException>(() => n.Column("photoprimary", "nosuchcolumn"));
			// Exactly these two formats must be advertised, in this order.
			Assert.Equal(new[] {"DataSet", "VOTABLE"}, n.Formats());
		}

		[Fact]
		public void PerformQueryGivesDataSetVOTableRegionAndErrors() {
			NodeProxy n = Node("sdss");
			selectType q = ADQLTools.Sql2ADQL("select top 10 a.objid, a.ra from photoprimary a");
			Assert.Equal(10, Rows(n.PerformQuery(q, "DataSet")).Rows.Count);
			Assert.Equal(10, Assert.IsType<VOTableData>(n.PerformQuery(q, "VOTABLE")).VOTABLE.RESOURCE[0].TABLE[0].DATA.TABLEDATA.TR.Length);
			// A format outside that list is expected to come back as ErrorData, not as a fault.
			Assert.IsType<ErrorData>(n.PerformQuery(q, "XML"));
			// DISTINCT with and without TOP, and a name holding "select", under the row limit
			Assert.Equal(3, Query("sdss", "select distinct top 3 a.objid from photoprimary a").Rows.Count);
			Assert.Equal(Query("sdss", "select a.objid from photoprimary a").Rows.Count, Query("sdss", "select distinct a.objid as selected from photoprimary a").Rows.Count);

			DataTable all = All("sdss", "photoprimary");
			long[] want = null;
			foreach (int arcmin in new[] {10, 2}) {
				// Works out the expected answer: objids whose great-circle distance from the
				// centre is under the radius. The factor arcmin * 60 turns the Region radius into
				// arcseconds, so 10 arcmin gives 600.
				want = all.Rows.Cast<DataRow>().Where(r => Sky.Arcsec(r, 181.3, -0.76) < arcmin * 60).Select(r => Convert.ToInt64(r["objid"])).OrderBy(x => x).ToArray();
				DataTable got = Query("sdss", "select a.objid, a.ra, a.dec from photoprimary a where Region('CIRCLE J2000 181.3 -0.76 " + arcmin + "')");
				// Rejects a radius that selects nothing or everything, since either would make the
				// comparison prove little.
				Assert.True(want.Length < all.Rows.Count && want.Length > 0);
				Assert.Equal(want, got.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["objid"])).OrderBy(x => x).ToArray());
			}

			selectType cq = ADQLTools.Sql2ADQL("select count(*) from photoprimary a where Region('CIRCLE J2000 181.3 -0.76 10')");
			// Without a RunIDHeader on the proxy, the cost call is expected to fault.
			Assert.Throws<SoapException>(() => n.QueryCost(1, cq));
			n.RunIDHeaderValue = Rid();
			// Once a header is set, the cost must equal the number of rows inside the same
			// 600-arcsecond circle that the count query names.
			Assert.Equal(all.Rows.Cast<DataRow>().Count(r => Sky.Arcsec(r, 181.3, -0.76) < 600), n.QueryCost(1, cq));
			Assert.Equal(n.QueryCost(1, cq), n.EndQueryCost(n.BeginQueryCost(1, cq, null, null)));
		}

		[Fact]
		public void QueryMakerFindsThePrimaryTableWhateverItsCaseAndNeedsNoPlan() {
			// The table is given as "PhotoPrimary" while the query says "photoprimary", so the
			// lookup must ignore case; the plan argument is null.
			NodeQueryMaker m = new NodeQueryMaker(ADQLTools.Sql2ADQL("select a.objid from photoprimary a where Region('CIRCLE J2000 181.3 -0.76 2')"), null, "PhotoPrimary", "objid", "0.1");
			Assert.Equal(2, m.GetQueries().Count);
			m = new NodeQueryMaker(ADQLTools.Sql2ADQL("select a.objid from photoprimary a, #upload up where XMATCH(a, up) < 3.5"), null, "photoprimary", "objid", "0.1");
			// An XMATCH against the upload table must be recognised through judge.IsXMatch.
			Assert.True(m.judge.IsXMatch);
		}

		/// <summary>
		/// Hosts come from the lowercased target, so "SDSS" resolves to the sdss node URL.
		/// </summary>
		static PlanElement El(string target, string sql) {
			PlanElement e = new PlanElement();
			e.Target = target;
			e.Hosts = new[] {Url(target.ToLower())};
			e.Statement = ADQLTools.Sql2ADQL(sql);
			return e;
		}
		/// <summary>
		/// Each call asks the jobs service for a new plan ID. The upload table name and alias match
		/// the "#upload up" used in the element statements.
		/// </summary>
		static ExecPlan Plan(string portal, params PlanElement[] els) {
			ExecPlan p = new ExecPlan();
			p.PlanId = new PortalProxy(Jobs).NewPlan();
			p.PlanElements = els;
			p.Format = "DataSet";
			p.PortalURL = portal;
			p.UploadTableName = "#upload";
			p.UploadTableAlias = "up";
			return p;
		}
		/// <summary>
		/// ToDictionary throws on a repeated objid, so an object returned twice fails the test.
		/// </summary>
		static Dictionary<long, long> Pairs(DataTable t) {
			return t.Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt64(r["objid"]), r => Convert.ToInt64(r["b_objid"]));
		}

		[Fact]
		public void ExecutePlanCrossMatchesTwoNodes() {
			DataTable sdss = All("sdss", "photoprimary");
			Dictionary<long, long> seeded = Sky.SeededPairs(sdss, All("twomass", "twomass"));
			// Some objects must have a counterpart and some must not, so both the matched and the
			// unmatched cases are tested.
			Assert.True(seeded.Count > 0 && seeded.Count < sdss.Rows.Count);
			NodeProxy n = Node("sdss");
			n.RunIDHeaderValue = Rid();
			ExecPlan p = Plan(Jobs,
				El("SDSS", "SELECT a.objid, a.ra, up.b_objid, xup.xmatch_chisq FROM photoprimary a, #upload up WHERE XMATCH(a, up) < 3.5"),
				El("TWOMASS", "SELECT b.objid AS b_objid, b.ra AS b_ra FROM twomass b WHERE 1 = 1"));
			// Run on the sdss node, the plan must return exactly the seeded pairs of objid and
			// b_objid.
			Assert.Equal(seeded.OrderBy(x => x.Key), Pairs(Rows(n.ExecutePlan(p))).OrderBy(x => x.Key));

			NodeProxy t = Node("twomass");
			t.RunIDHeaderValue = Rid();
			p = Plan(Jobs,
				El("TWOMASS", "SELECT up.objid, up.ra, xup.xmatch_chisq FROM #upload up, twomass b WHERE XMATCH(up, !b) < 3.5"),
				El("SDSS", "SELECT a.objid, a.ra FROM photoprimary a WHERE 1 = 1"));
			// With "!b", the result must be exactly the sdss objects that have no seeded
			// counterpart.
			long[] lone = sdss.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["objid"])).Where(id => !seeded.ContainsKey(id)).OrderBy(x => x).ToArray();
			Assert.Equal(lone, Rows(t.ExecutePlan(p)).Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["objid"])).OrderBy(x => x).ToArray());
		}

		[Fact]
		public void TestModeRunsThePlanInProcess() {
			// test mode: every node is the dev database's photoprimary, so each object pairs with itself
			ExecPlan p = Plan("http://portal.example/sky/skyportal/portaljobs.asmx",
				El("SDSS", "SELECT a.objid, a.ra, up.b_objid, xup.xmatch_chisq FROM photoprimary a, #upload up WHERE XMATCH(a, up) < 3.5"),
				El("TWOMASS", "SELECT b.objid AS b_objid, b.ra AS b_ra FROM photoprimary b WHERE 1 = 1"));
			DataTable got = Rows(new NodeB("SDSS").ExecutePlan(p));
			// The in-process run must return as many rows as photoprimary holds.
			Assert.Equal(All("sdss", "photoprimary").Rows.Count, got.Rows.Count);
			Assert.All(Pairs(got), x => Assert.Equal(x.Key, x.Value));
		}

		static DataSetData Data(string cols, params object[][] rows) {
			DataSet ds = new DataSet();
			DataTable t = ds.Tables.Add("t");
			// A column is typed string when it is named "name" or when the first row's value at
			// its index is a string; otherwise it is double. The index is the column count before
			// the column is added, and at least one row is needed.
			foreach (string c in cols.Split(' ')) t.Columns.Add(c, c == "name" || rows[0][t.Columns.Count] is string ? typeof(string) : typeof(double));
			foreach (object[] r in rows) t.Rows.Add(r);
			DataSetData d = new DataSetData();
			d.DataSet = ds;
			return d;
		}

		[Fact]
		public void UpNodeImportsQueriesAndDrops() {
			NodeProxy u = Node("upnode");
			DataSetData[] data = {
				Data("name ra dec", new object[] {"x", 181.3, -0.76}),
				Data("name ra dec", new object[] {"x", "12:05:12.0", "-00:45:36.0"}),
				Data("name ra_h ra_m ra_s dec_d dec_m dec_s", new object[] {"x", "12", "05", "12.0", "-00", "45", "36.0"})};
			// Format code passed with each table above, in the same order.
			int[] formats = {0, 2, 3};
			for (int i = 0; i < 3; i++) {
				string tab = u.ImportVOData(data[i], formats[i]);
				Assert.Matches("^TMP_[0-9]+$", tab);
				// Both sexagesimal forms must be stored in degrees. For example, 12h05m12s is
				// 12.0867 h, and times 15 that gives 181.3; -00:45:36 is -(45/60 + 36/3600), which
				// gives -0.76.
				DataRow r = Query("upnode", "select t.name, t.ra, t.dec, t.cz from " + tab + " t").Rows[0];
				Assert.Equal(181.3, (double)r["ra"], 6);
				Assert.Equal(-0.76, (double)r["dec"], 6);
				// The import adds a cz column, which is expected to equal the sine of the
				// declination.
				Assert.Equal(Math.Sin(-0.76 * Math.PI / 180), (double)r["cz"], 9);
				u.DropImportTable(tab);
				// After the drop the table is gone, and a query on it gives ErrorData.
				Assert.IsType<ErrorData>(u.PerformQuery(ADQLTools.Sql2ADQL("select t.ra from " + tab + " t"), "DataSet"));
			}
			// Dropping a seeded table, which was not imported, must fault.
			Assert.Throws<SoapException>(() => u.DropImportTable("photoprimary"));
			// imports at the same time each get a table of their own
			string[] tabs = Enumerable.Range(0, 8).AsParallel().WithDegreeOfParallelism(8).Select(i => Node("upnode").ImportVOData(data[0], 0)).ToArray();
			Assert.Equal(8, tabs.Distinct().Count());
			foreach (string tab in tabs) u.DropImportTable(tab);
		}

		/// <summary>
		/// Loads the sdss home page and copies its hidden fields (names starting with "__") and the
		/// QueryBox text. It posts them back with the given button pressed and returns the decoded
		/// OutBox text. The regex only finds tags where name comes before value.
		/// </summary>
		static string Page(string button) {
			string url = Nodes + "sdss/Home.aspx";
			WebClient wc = new WebClient();
			string page = wc.DownloadString(url);
			NameValueCollection f = new NameValueCollection();
			foreach (Match m in Regex.Matches(page, "name=\"(__\\w+)\"[^>]*value=\"([^\"]*)\""))
				f[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
			f["QueryBox"] = Regex.Match(page, "<textarea[^>]*QueryBox[^>]*>([^<]*)<").Groups[1].Value;
			f[button] = "x";
			string res = Encoding.UTF8.GetString(wc.UploadValues(url, f));
			return WebUtility.HtmlDecode(Regex.Match(res, "<textarea[^>]*OutBox[^>]*>([^<]*)<").Groups[1].Value);
		}

		[Fact]
		public void HomePageListsShowsADQLAndRuns() {
			// Each button must put its own kind of text into the output box: the table list,
			// column UCDs, the ADQL XML, or a VOTABLE.
			Assert.Contains("photoprimary", Page("TablesButton"));
			Assert.Contains("UCD: POS_EQ_RA_MAIN", Page("TablesAndColumnsButton"));
			Assert.Contains("<Select ", Page("ShowADQLButton"));
			Assert.Contains("<VOTABLE", Page("RunSQLButton"));
		}
	}
}
