using System;
using System.Collections.Specialized;
using net.taltaza.adql;

namespace net.taltaza.adql.query
{
	public class PlanMaker
	{
		public ExecPlan tmpPlan;

		public PlanMaker(selectType select, string outputType, string portalJobsUrl, bool runCosts, string upload, bool test, StringDictionary sigmas, RunIDHeader rid)
		{
			throw new NotImplementedException("issue 7: PlanMaker");
		}
		public ExecPlan CreatePlan(long planid)
		{
			throw new NotImplementedException("issue 7: PlanMaker.CreatePlan");
		}
		public ExecPlan FormatPlan()
		{
			throw new NotImplementedException("issue 7: PlanMaker.FormatPlan");
		}
	}
}
