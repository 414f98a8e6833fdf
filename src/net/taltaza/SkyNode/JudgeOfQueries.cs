/*
 * Classifies one ADQL select and its place in an execution plan by serializing the query to XML
 * and searching for elements whose attribute values mark region searches, cross-matches and
 * drop-table steps. The constructor runs the checks in a fixed order and leaves the results in
 * public fields. IsMyData reads IsBottom, so CheckOrder must run first, and CheckPosition runs
 * only for a cross-match that has a plan.
 */
namespace net.taltaza.SkyNode {
	using System;
	using System.Xml;

	public class JudgeOfQueries {
		
		public const int X_INCLUDE = 0;
		public const int X_DROP = 1;
		public const int X_MAYBE = 2;
	
		public bool IsXMatch;
		public bool IsRegion;
		public bool IsBottom;
		public bool IsTop;
		public bool IsPlanXMatch;
		public bool IsMyData;
		public int N;
		public int XMatchType = -1;

		private net.taltaza.adql.selectType RootQuery;
		private ExecPlan plan;
		private XmlDocument RootDoc;

		public JudgeOfQueries(net.taltaza.adql.selectType select,ExecPlan plan_) {
			RootQuery = select;
			plan = plan_;
			RootDoc = net.taltaza.adql.ADQLTools.LoadXmlDoc(RootQuery);
			
			this.CheckRegion();
			this.CheckXMatch();
			this.CheckOrder();
			this.IsMyData = (IsBottom && plan.PlanElements[plan.PlanElements.Length-1].Target.ToUpper().CompareTo("MyData".ToUpper())==0);
			this.CheckPlanXMatch();
			if(IsXMatch && plan != null) this.CheckPosition();
		}
		public void CheckPosition() {
			bool found = false;
			int xmNo = 0;
			int N1 = 0;
			int N2 = plan.PlanElements.Length-1;
			for(int i=N2;i>-1;i--) {
				if(found)break;
				if(plan.PlanElements[i].Statement==RootQuery) {
					N1 = i;
					found = true;
				}
				XmlDocument xmDoc = net.taltaza.adql.ADQLTools.LoadXmlDoc(plan.PlanElements[i].Statement);
				XmlNodeList xms = xmDoc.SelectNodes(".//*[@*=\"dropTableType\"]");
				if(xms.Count > 0)
					xmNo++;
					
			}
			// Example: five elements (N2 = 4) with the query at index 1; the backward scan counts
			// indexes 4 down to 1, and if two of them hold a dropTableType node, N = (4 - 1 + 1) -
			// 2 = 2. If the query is never found, N1 stays 0 and every element is counted.
			this.N = (N2-N1+1)-xmNo;
		}
		public void CheckPlanXMatch() {
			if(plan == null || plan.PlanElements.Length < 2) this.IsPlanXMatch = false;
			else {
				XmlDocument xmDoc = net.taltaza.adql.ADQLTools.LoadXmlDoc(plan.PlanElements[0].Statement);
				XmlNodeList xms = xmDoc.SelectNodes("//*[@*=\"xMatchType\"]");
				this.IsPlanXMatch = (xms != null && xms.Count > 0);
			}
		}
		private void CheckXMatch() {
			XmlNodeList list = RootDoc.SelectNodes("//*[@*=\"xMatchType\"]");
			this.IsXMatch = (list!=null && list.Count > 0);
			if(this.IsXMatch) {
				// A dropTableType node inside the first cross-match node gives X_DROP, and a 'not
				// defined' value gives X_MAYBE; anything else gives X_INCLUDE, and with no
				// cross-match XMatchType stays -1.
				XmlNodeList dropAtts = list[0].SelectNodes(".//*[@*=\"dropTableType\"]");
				if(dropAtts!=null && dropAtts.Count > 0) this.XMatchType = X_DROP;
				else {
					dropAtts = list[0].SelectNodes(".//*[@*=\"not defined\"]");
					if(dropAtts!=null && dropAtts.Count > 0) this.XMatchType = X_MAYBE;
					else this.XMatchType = X_INCLUDE;
				}
			}
		}
		private void CheckRegion() {
			XmlNodeList list = RootDoc.SelectNodes("//*[@*=\"regionSearchType\"]");
			this.IsRegion = (list!=null && list.Count > 0);
		}
		private void CheckOrder() {
			if(plan == null) {this.IsTop = false; this.IsBottom = false;}
			else {
				// Positions are compared by ToString text, so a statement that prints identically
				// counts as the same one.
				this.IsBottom = (plan.PlanElements[plan.PlanElements.Length-1].Statement.ToString().CompareTo(RootQuery.ToString()) == 0);
				this.IsTop = (plan.PlanElements[0].Statement.ToString().CompareTo(RootQuery.ToString()) == 0);
			}
		}
	}
}
