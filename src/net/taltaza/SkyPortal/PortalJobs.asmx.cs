/*
 * Keeps plans, plan ids and a status log in static fields shared by every request, and the log
 * table's lock guards all three. Callers take an id from NewPlan, store the plan with SetPlan, and
 * report progress through the status methods, each of which appends one log row. FetchLog and
 * FetchPlanLog read rows back as a separate DataSet.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.Services;
using net.taltaza.adql;

namespace net.taltaza.SkyPortal
{
	/// <summary>The portal's job service: plans, their statuses and the nodes' log rows, kept in memory.</summary>
	[WebService(Namespace="SkyPortal.taltaza.net", Name="Portal Jobs")]
	public class PortalJobs : System.Web.Services.WebService
	{
		static Hashtable plans = new Hashtable();
		static DataTable log = NewLog();
		/// <summary>
		/// Ids start from the clock ticks at class load and rise by one per NewPlan call, so they
		/// are unique within this process.
		/// </summary>
		static long lastPlan = DateTime.Now.Ticks;

		static DataTable NewLog() {
			DataTable t = new DataTable("log");
			t.Columns.Add("planid", typeof(long));
			t.Columns.Add("node", typeof(string));
			t.Columns.Add("status", typeof(string));
			t.Columns.Add("message", typeof(string));
			t.Columns.Add("rows", typeof(int));
			t.Columns.Add("time", typeof(DateTime));
			return t;
		}

		[WebMethod]
		public long NewPlan() {
			lock (log) return ++lastPlan;
		}

		[WebMethod]
		public void CheckSyntax(string qry) {
			ADQLTools.Sql2ADQL(qry);
		}

		[WebMethod]
		public void SetPlan(long planid, ExecPlan plan, bool isJustUpdate) {
			// With isJustUpdate set, the plan is stored only when planid is already known;
			// otherwise it is added or replaced.
			lock (log) if (!isJustUpdate || plans.ContainsKey(planid)) plans[planid] = plan;
		}

		[WebMethod]
		public void UpdateStatus(long planid, string fromNode, string status, int rows) {
			Add(planid, fromNode, status, null, rows);
		}

		[WebMethod]
		public void UpdateStatusWithMessage(long planid, string fromNode, string status, string message, int rows) {
			Add(planid, fromNode, status, message, rows);
		}

		[WebMethod]
		public void FailPlan(long planid, string message) {
			// Plan-level rows have a null node.
			Add(planid, null, "FAILED", message, 0);
		}

		[WebMethod]
		public void CompletePlan(long planid, VOData result) {
			Add(planid, null, "COMPLETE", null, 0);
		}

		[WebMethod]
		public void CompletePlanWithStatus(long planid, string message, string status, VOData result) {
			Add(planid, null, status, message, 0);
		}

		[WebMethod]
		public void NodeLog(long planid, string node, string status, string log) {
			Add(planid, node, status, log, 0);
		}

		[WebMethod]
		public DataSet FetchLog(string node, int howmany) {
			return Fetch("node = '" + node.Replace("'", "''") + "'", howmany);
		}

		[WebMethod]
		public DataSet FetchPlanLog(string node, long id) {
			// A null or empty node returns every row for the plan.
			return Fetch("planid = " + id + (node == null || node == "" ? "" : " and node = '" + node.Replace("'", "''") + "'"), int.MaxValue);
		}

		static void Add(long planid, string node, string status, string message, int rows) {
			lock (log) log.Rows.Add(new object[] {planid, node, status, message, rows, DateTime.Now});
		}

		static DataSet Fetch(string condition, int howmany) {
			DataSet ds = new DataSet();
			lock (log) {
				DataTable t = log.Clone();
				DataRow[] found = log.Select(condition);
				// Keeps the last howmany matches: with 10 found and howmany 3, rows 7, 8 and 9 are
				// copied into a clone, so the result does not share rows with the log.
				for (int i = Math.Max(0, found.Length - howmany); i < found.Length; i++)
					t.ImportRow(found[i]);
				ds.Tables.Add(t);
			}
			return ds;
		}
	}
}
