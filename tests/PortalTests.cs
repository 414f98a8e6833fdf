/*
 * Drives the portal web service on a local port through PProx: the node registry, metadata relayed
 * from each node, plan making, distributed cross-match queries, uploads and the jobs log. Expected
 * answers are worked out from full reads of each node's seeded table through SubmitQuery, with Sky
 * supplying distances and the seeded pairs, so the checks depend on no fixed row counts. Prox
 * extends PProx with two more web methods; the tests use it for the location lookup and to drop an
 * uploaded table afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Services.Protocols;
using net.taltaza;
using net.taltaza.SkyNode;
using Xunit;

namespace Backend.Tests {
	public class PortalTests {
		const string PortalUrl = "http://127.0.0.1:10098/sky/skyportal/Portal.asmx";
		const string XQ = "SELECT a.objid, b.objid FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, b) < 3.5";
		static PProx P() { return new PProx(PortalUrl); }
		static DataTable Rows(VOData v) { return Assert.IsType<DataSetData>(v).DataSet.Tables[0]; }
		static long Id(object o) { return Convert.ToInt64(o); }
		static DataTable All(string node, string table) { return Rows(P().SubmitQuery("SELECT t.objid, t.ra, t.dec FROM " + table + " t", node, "DataSet")); }
		// the plan renames the lower node's objid: b_objid when TWOMASS runs first, a_objid when SDSS does
		static Dictionary<long, long> Pairs(DataTable t) {
			// Chooses the key and value columns by whether b_objid exists, so the result maps SDSS
			// objid to TWOMASS objid in either plan order.
			bool b = t.Columns.Contains("b_objid");
			return t.Rows.Cast<DataRow>().ToDictionary(r => Id(r[b ? "objid" : "a_objid"]), r => Id(r[b ? "b_objid" : "objid"]));
		}

		// FakeLocation and DropImportTable are web methods PProx has no call for
		class Prox : PProx {
			public Prox() : base(PortalUrl) { }
			/// <summary>
			/// The SOAP action and both namespaces name the portal's own web method; the result
			/// array from Invoke holds the return value at index 0.
			/// </summary>
			[SoapDocumentMethod("SkyPortal.taltaza.net/FakeLocation", RequestNamespace = "SkyPortal.taltaza.net", ResponseNamespace = "SkyPortal.taltaza.net")]
			public double[] FakeLocation(string shortName) { return (double[])Invoke("FakeLocation", new object[] {shortName})[0]; }
			[SoapDocumentMethod("SkyPortal.taltaza.net/DropImportTable", RequestNamespace = "SkyPortal.taltaza.net", ResponseNamespace = "SkyPortal.taltaza.net")]
			public void DropImportTable(string tableName) { Invoke("DropImportTable", new object[] {tableName}); }
		}

		[Fact]
		public void RegistryListsTheNodes() {
			PProx p = P();
			// The registry must list exactly these short names, in this order.
			string[] names = p.GetAllSkyNodes().Tables[0].Rows.Cast<DataRow>().Select(r => r["ShortName"].ToString()).ToArray();
			Assert.Equal(new[] {"SDSS", "TWOMASS"}, names);
			string vot = string.Join(" ", p.GetAllSkyNodesVOTable().RESOURCE[0].TABLE[0].DATA.TABLEDATA.TR.SelectMany(tr => tr.TD).Select(td => td.Value));
			Assert.Contains("SDSS", vot);
			Assert.Contains("TWOMASS", vot);
			Assert.Single(p.GetSomeSkyNodes("shortname='SDSS'").Tables[0].Rows);
			// A known node gives its two coordinates, while an unknown short name gives a
			// one-element array holding -1.
			Assert.Equal(new[] {-105.82, 32.78}, new Prox().FakeLocation("SDSS"));
			Assert.Equal(new[] {-1.0}, new Prox().FakeLocation("NOSUCH"));
		}

		[Fact]
		public void MetadataIsRelayedFromTheNode() {
			PProx p = P();
			Assert.Contains(p.GetTables("SDSS"), t => t.Name == "photoprimary");
			Assert.Contains(p.GetMetaTables("TWOMASS"), t => t.Name == "twomass");
			Assert.Equal(All("SDSS", "photoprimary").Rows.Count, p.GetTableInfo("SDSS", "photoprimary").Rows);
			Assert.Contains(p.GetMetaColumns("SDSS", "photoprimary"), c => c.Name == "ra");
			Assert.Contains("objid", p.GetColumns("TWOMASS", "twomass"));
			Assert.Equal("dec", p.GetColumnInfo("SDSS", "photoprimary", "dec").Name);
			Assert.True(p.NodeContainsColumn("SDSS", "photoprimary", "ra"));
			Assert.False(p.NodeContainsColumn("SDSS", "photoprimary", "nosuchcolumn"));
			// An unknown node and an unknown column both fault here, while NodeContainsColumn just
			// answers false.
			Assert.Throws<SoapException>(() => p.GetTables("NOSUCH"));
			Assert.Throws<SoapException>(() => p.GetColumnInfo("SDSS", "photoprimary", "nosuchcolumn"));
		}

		[Fact]
		public void PlanOrdersTheNodesAndCutsTheStatements() {
			// Plan ID 1 is passed straight in, and the plan must hold one element per node.
			ExecPlan ep = P().MakePlan(XQ, 1, "DataSet");
			Assert.Equal(2, ep.PlanElements.Length);
			int sdss = All("SDSS", "photoprimary").Rows.Count, tm = All("TWOMASS", "twomass").Rows.Count;
			// With equal row counts, the expected order would be undecided.
			Assert.NotEqual(sdss, tm);
			PlanElement top = ep.PlanElements[0], last = ep.PlanElements[1];
			// The node with fewer rows comes last. For example, with 40 SDSS rows and 60 TWOMASS
			// rows, the last element targets SDSS.
			Assert.Equal(sdss < tm ? "SDSS" : "TWOMASS", last.Target);
			string own = last.Target == "SDSS" ? "photoprimary a" : "twomass b", other = last.Target == "SDSS" ? "twomass b" : "photoprimary a";
			// The last element's statement keeps only its own table in FROM. The first element's
			// statement names the other table with the uploaded rows as "#upload up", and not the
			// last node's table.
			Assert.Contains(" FROM " + own + " WHERE ", last.Statement.ToString());
			Assert.DoesNotContain(other, last.Statement.ToString());
			Assert.Contains(" #upload up", top.Statement.ToString());
			Assert.Contains(other, top.Statement.ToString());
			Assert.DoesNotContain(own, top.Statement.ToString());
		}

		[Fact]
		public void DistributedQueriesGiveTheSeededPairs() {
			PProx p = P();
			DataTable sdss = All("SDSS", "photoprimary");
			Dictionary<long, long> seeded = Sky.SeededPairs(sdss, All("TWOMASS", "twomass"));
			Assert.True(seeded.Count > 0 && seeded.Count < sdss.Rows.Count);
			Assert.Equal(seeded.OrderBy(x => x.Key), Pairs(Rows(p.SubmitDistributedQuery(XQ, "DataSet"))).OrderBy(x => x.Key));

			// 300 arcseconds is the 5 arcmin radius of the Region added below, so inside holds the
			// SDSS objids that the filter should keep.
			HashSet<long> inside = new HashSet<long>(sdss.Rows.Cast<DataRow>().Where(r => Sky.Arcsec(r, 181.3, -0.76) < 300).Select(r => Id(r["objid"])));
			Dictionary<long, long> want = seeded.Where(x => inside.Contains(x.Key)).ToDictionary(x => x.Key, x => x.Value);
			// The region must drop some pairs but not all, or the filter would not be shown
			// working.
			Assert.True(want.Count > 0 && want.Count < seeded.Count);
			Assert.Equal(want.OrderBy(x => x.Key), Pairs(Rows(p.SubmitDistributedQuery(XQ + " AND Region('CIRCLE J2000 181.3 -0.76 5')", "DataSet"))).OrderBy(x => x.Key));

			long[] lone = sdss.Rows.Cast<DataRow>().Select(r => Id(r["objid"])).Where(id => !seeded.ContainsKey(id)).OrderBy(x => x).ToArray();
			// "!b" asks for SDSS objects with no TWOMASS match; they must be exactly the objects
			// missing from the seeded pairs.
			DataTable got = Rows(p.SubmitDistributedQuery("SELECT a.objid FROM SDSS:photoprimary a, TWOMASS:twomass b WHERE XMATCH(a, !b) < 3.5", "DataSet"));
			Assert.Equal(lone, got.Rows.Cast<DataRow>().Select(r => Id(r["objid"])).OrderBy(x => x).ToArray());
		}

		[Fact]
		public void UploadedTableMatchesAgainstSDSS() {
			DataRow[] some = All("SDSS", "photoprimary").Rows.Cast<DataRow>().Take(3).ToArray();
			DataSet ds = new DataSet();
			DataTable t = ds.Tables.Add("t");
			t.Columns.Add("name");
			t.Columns.Add("ra", typeof(double));
			t.Columns.Add("dec", typeof(double));
			// Each uploaded name is "o" plus the objid of the SDSS row whose position it copies,
			// so a correct match pairs it back with that objid.
			foreach (DataRow r in some) t.Rows.Add("o" + r["objid"], r["ra"], r["dec"]);
			DataSetData d = new DataSetData();
			d.DataSet = ds;
			string tab = P().UploadTable(d, 0);
			Assert.Matches("^TMP_[0-9]+$", tab);
			// The uploaded table is named as MyData: plus the name UploadTable returned; the Sigma
			// variant takes an extra argument, 0.1.
			DataTable got = Rows(P().SubmitDistributedQuerySigma("SELECT u.name, a.objid FROM MyData:" + tab + " u, SDSS:photoprimary a WHERE XMATCH(u, a) < 3.5", "DataSet", 0.1));
			Assert.Equal(some.Select(r => "o" + r["objid"]).OrderBy(x => x), got.Rows.Cast<DataRow>().Select(r => "o" + r["objid"]).OrderBy(x => x));
			Assert.All(got.Rows.Cast<DataRow>(), r => Assert.Equal("o" + r["objid"], r["name"]));
			new Prox().DropImportTable(tab);
		}

		[Fact]
		public void JobsLogThePlanAndCheckSyntax() {
			PortalProxy jobs = new PortalProxy("http://127.0.0.1:10098/sky/skyportal/PortalJobs.asmx");
			// A fresh plan ID ties the submitted plan to its log entries.
			long id = jobs.NewPlan();
			PProx p = P();
			Assert.NotEmpty(Rows(p.SubmitPlan(p.MakePlan(XQ, id, "DataSet"))).Rows);
			// Both nodes must have logged work under that plan ID.
			string[] nodes = jobs.FetchPlanLog(null, id).Tables[0].Rows.Cast<DataRow>().Select(r => r["node"].ToString()).Distinct().ToArray();
			Assert.Contains("SDSS", nodes);
			Assert.Contains("TWOMASS", nodes);
			Assert.NotEmpty(jobs.FetchLog("SDSS", 5).Tables[0].Rows);
			// CheckSyntax returns quietly for a valid query and faults on a malformed one.
			jobs.CheckSyntax(XQ);
			Assert.Throws<SoapException>(() => jobs.CheckSyntax("SELECT FROM WHERE"));
		}
	}
}
