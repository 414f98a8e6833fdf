/*
 * Builds the plan for a distributed query in two calls that must come in order. CreatePlan makes
 * one PlanElement per archive named in FROM and records that archive's table aliases. FormatPlan
 * then sorts those elements by a cost key and hands them, together with the aliases and upload
 * names, to QueryMaker, returning its result. The aliases table and tmpPlan carry the state
 * between the two calls.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;
using System.Xml;
using net.taltaza.adql;
using net.taltaza.SkyNode;
using net.taltaza.SkyPortal;

namespace net.taltaza.adql.query
{
	/// <summary>Makes a query's ExecPlan: one element per node, ordered by cost, one statement each.</summary>
	public class PlanMaker
	{
		public const string UpNodeURL = @"http://vo-portal.example/nodes/upnode/upnode.asmx";
		public const string UploadAlias = "up";
		/// <summary>
		/// FormatPlan reads this, so CreatePlan must run first.
		/// </summary>
		public ExecPlan tmpPlan;
		private selectType select;
		private string outputType, portalJobsUrl, upload;
		private bool runCosts;
		private StringDictionary sigmas;
		private RunIDHeader rid;
		private Hashtable aliases = new Hashtable(); //node -> ArrayList of its table aliases

		public PlanMaker(selectType select, string outputType, string portalJobsUrl, bool runCosts, string upload, bool test, StringDictionary sigmas, RunIDHeader rid)
		{
			this.select = select;
			this.outputType = outputType;
			this.portalJobsUrl = portalJobsUrl;
			this.runCosts = runCosts;
			this.upload = upload;
			this.sigmas = sigmas;
			this.rid = rid;
		}

		public ExecPlan CreatePlan(long planid)
		{
			ArrayList elements = new ArrayList();
			// Only tables written as archive:table count, and plain tables get no element.
			// Archives appear in FROM order, and a further table on the same archive only adds its
			// alias.
			foreach (fromTableType t in select.From.Table)
			{
				archiveTableType at = t as archiveTableType;
				if (at == null) continue;
				if (!aliases.ContainsKey(at.Archive))
				{
					aliases[at.Archive] = new ArrayList();
					PlanElement pe = new PlanElement();
					pe.Target = at.Archive;
					// MYDATA, in any case, goes to the fixed UpNodeURL; every other archive is
					// looked up through RegistryTools.
					pe.Hosts = new string[] { IsMyData(at.Archive) ? UpNodeURL : RegistryTools.GetURLForNode(at.Archive) };
					// Every element starts with the whole statement; it is cut per node later,
					// through QueryMaker in FormatPlan.
					pe.Statement = select;
					// StringDictionary keys ignore case, so a sigma entry matches the archive name
					// in any case; the value goes through double.Parse in the current culture.
					if (sigmas != null && sigmas[at.Archive] != null)
						pe.Sigma = double.Parse(sigmas[at.Archive]);
					elements.Add(pe);
				}
				(aliases[at.Archive] as ArrayList).Add(at.Alias);
			}
			tmpPlan = new ExecPlan();
			tmpPlan.PlanId = planid;
			tmpPlan.Format = outputType;
			tmpPlan.PortalURL = portalJobsUrl;
			tmpPlan.PlanElements = (PlanElement[])elements.ToArray(typeof(PlanElement));
			return tmpPlan;
		}

		/// <summary>Orders the elements so the cheapest node runs first (last element), MyData always last,
		/// a node whose tables are all dropped above the rest; then cuts each node's statement.</summary>
		public ExecPlan FormatPlan()
		{
			ExecPlan plan = tmpPlan;
			// Finds the '!' tables of XMATCH as any element that carries an attribute with the
			// value dropTableType.
			XmlNodeList drops = ADQLTools.LoadXmlDoc(select).SelectNodes("//*[@*=\"dropTableType\"]");
			Match region = Regex.Match(select.ToString(), @"Region\('[^']*'\)");
			double[] keys = new double[plan.PlanElements.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				PlanElement pe = plan.PlanElements[i];
				ArrayList als = aliases[pe.Target] as ArrayList;
				int dropped = 0;
				foreach (XmlNode d in drops)
					if (als.Contains(d.Attributes["Name"].Value)) dropped++;
				// MyData gets +infinity and sorts last, a node whose aliases are all dropped gets
				// -infinity and sorts first, and the rest get their cost negated, or 0 when costs
				// are not run.
				if (IsMyData(pe.Target)) keys[i] = double.PositiveInfinity;
				else if (dropped == als.Count) keys[i] = double.NegativeInfinity;
				else if (runCosts)
				{
					// Builds a list such as "T1 a, T2 b" from this node's tables and asks the node
					// for its COUNT(*), limited by the Region('...') text when the statement
					// contains one.
					string tables = "";
					foreach (fromTableType t in select.From.Table)
						if (t is archiveTableType && als.Contains(((archiveTableType)t).Alias))
							tables += (tables == "" ? "" : ", ") + ((archiveTableType)t).Name + " " + ((archiveTableType)t).Alias;
					NodeProxy np = new NodeProxy(pe.Hosts[0]);
					np.RunIDHeaderValue = rid;
					// Negation puts costlier nodes earlier: costs 100 and 10 give keys -100 and
					// -10, so the node costing 10 ends up last.
					keys[i] = -np.QueryCost(plan.PlanId, ADQLTools.Sql2ADQL("SELECT COUNT(*) FROM " + tables + (region.Success ? " WHERE " + region.Value : "")));
				}
			}
			// Sorts the elements by key in place, ascending. Array.Sort is not stable, so equal
			// keys, such as all zeros when costs are off, keep no guaranteed order.
			Array.Sort(keys, plan.PlanElements);
			plan.UploadTableName = upload;
			plan.UploadTableAlias = UploadAlias;
			return new QueryMaker(plan, aliases, select.ToString(), upload, UploadAlias).ExtractQueries();
		}

		private static bool IsMyData(string node)
		{
			return node.ToUpper() == "MYDATA";
		}
	}
}
