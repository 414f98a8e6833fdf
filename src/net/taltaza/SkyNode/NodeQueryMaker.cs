/*
 * Rewrites an ADQL select for this node into an ordered list of SQL batches, adding temp-table
 * steps when the query holds a region search or a cross-match. The constructor loads the query
 * into XML, asks JudgeOfQueries how to treat it, resolves the primary table and its alias, and
 * prebuilds T-SQL declarations from sigma. GetQueries strips the region and cross-match elements
 * from a copy, converts the rest back to text, then joins in #region_table and #xmatch_table by
 * lower-casing and plain text replacement. Later batches read temp tables created by earlier ones,
 * so they must run in list order on one connection.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;
using net.taltaza.adql;
namespace net.taltaza.SkyNode
{
	/// <summary>
	/// Writes queries for regions and xmatch that can be executed on
	/// this database.
	/// </summary>
	public class NodeQueryMaker
	{
        

        public net.taltaza.ExecPlan plan;
       
		string REGION_TABLE = "#region_table";
		string REGION_ALIAS = "r_tab";
		string UP_TABLE;
		string UP_ALIAS;
		string PRIMARY_TABLE;
		string PRIMARY_ALIAS;
		string PRIMARY_KEY;
		string DECLARE_SIGMA; 
		string DECLARE_W;
		string DECLARE_EPS;
		string SIGMA_ARC;
		string XMATCH_THRESHOLD;
		string DECLARE_R;
		XmlDocument rootDoc;
		public JudgeOfQueries judge;
		net.taltaza.adql.selectType  rootQuery;

        public NodeQueryMaker(net.taltaza.adql.selectType  select, net.taltaza.ExecPlan plan_, string primaryTable,string primaryTableKey,string sigma ){
			rootQuery = select;
			plan = plan_;
			rootDoc = ADQLTools.LoadXmlDoc(rootQuery);
            if (plan != null)
            {
                UP_ALIAS = plan.UploadTableAlias;
                UP_TABLE = plan.UploadTableName;
            }
 			
			judge = new JudgeOfQueries(rootQuery,plan);
			if (judge.IsXMatch){
 				// Selects the Sigma child of any element that has an attribute whose value is
 				// xMatchType; a second match is rejected.
 				XmlNodeList matches = rootDoc.SelectNodes("//*[@*=\"xMatchType\"]/Sigma");
				if (matches.Count > 1) throw new Exception("one xmatch per query pls");
				XMATCH_THRESHOLD =  SqlNumber(matches[0].Attributes["Value"].Value);
			}
			// For the node's own data the primary table is the first FROM item; otherwise the
			// caller's table name is used.
			PRIMARY_TABLE =  judge.IsMyData ? ADQLTools.GetTable(ADQLTools.GetFromClause(rootDoc).ChildNodes[0]) : primaryTable;
			PRIMARY_KEY = primaryTableKey;
			// PRIMARY_TABLE must be assigned first, because GetPrimaryTableAlias compares FROM
			// entries against it.
			PRIMARY_ALIAS = judge.IsMyData ?  ADQLTools.GetAlias(ADQLTools.GetFromClause(rootDoc).ChildNodes[0]) : GetPrimaryTableAlias();
			SIGMA_ARC = sigma;
			// Converts arcseconds to radians: a sigma of 1 gives pi/648000, about 4.85e-6, and @w
			// below is then about 4.25e10.
			DECLARE_SIGMA = @"
				declare @sigma float;
				set @sigma= (" + SIGMA_ARC + " *  pi()) / (180 * 3600);\n";
			DECLARE_W = @"
				declare @w float;
				set @w= 1 / (@sigma * @sigma);
			";
			DECLARE_R = @"
				declare @r float;
				set @r = 10 * "+ SIGMA_ARC +";";
			DECLARE_EPS = @"
				declare @eps float									
				set @eps = " + XMATCH_THRESHOLD + " * " + judge.N + ";";
			if ((judge.IsXMatch || judge.IsRegion) && PRIMARY_ALIAS == null) throw new Exception("Region or XMatch queries must reference the nodes primary table");
				

		}
		
		public ArrayList GetQueries(){
			ArrayList queries = new ArrayList();
			// Works on a copy so that removing nodes leaves rootDoc intact for RegionQuery.
			object c =  ADQLTools.CopyXMLObject(rootQuery);
			XmlDocument rootQryDoc = ADQLTools.LoadXmlDoc(c);
			XmlDocument newDoc = RemoveXMatchAndRegion(rootQryDoc);
			if (!judge.IsRegion && !judge.IsXMatch && ! judge.IsPlanXMatch  ) {
				//does not use xmatch or regn on this node and is not a plan
				//leave query untouched
				queries.Add(rootQuery.ToString());
				return queries;
			} 

			string Q = ADQLTools.Xml2ADQL(newDoc).ToString();
			if (judge.IsRegion){
				queries.Add(RegionQuery); //the query which gets the region on this node
				// Example with primary key objid: 'select o.ra from photo o where o.r<20' becomes
				// 'select o.ra from #region_table r_tab, photo o where r_tab.objid=o.objid and
				// o.r<20'. Every from and where in the text is rewritten, and without a where the
				// condition is not added.
				Q = AddTable(Q, REGION_TABLE, REGION_ALIAS);
				Q = AddCondition(Q, RegionPrimaryJoin);
			}
			if (judge.IsXMatch){
				queries.Add(XMatchQuery); //the query which gets the gets the matches into a table
				Q = AddTable(Q, "#xmatch_table", "xup");
				Q = AddCondition (Q, XMatchIncludeJoin);
				// Replaces references such as xup.xmatch_ax with the real #xmatch_table columns,
				// keeping the xmatch_ names as output aliases.
				Q = SubstituteXMatchParams(Q);
			}
			if (judge.IsBottom ) {
				
				// When judge marks a bottom node with a region or a plan cross-match, Q is wrapped
				// by GetXMatchParamQuery and returned instead of being added as is.
				if (judge.IsPlanXMatch|| judge.IsRegion ){				
					//The new query		
					queries.Add(GetXMatchParamQuery(Q));
					return queries;
				}
			}
					
			if (judge.IsXMatch && judge.XMatchType == JudgeOfQueries.X_DROP){
				queries.Add(GetXMatchDropQuery(ADQLTools.Xml2ADQL(rootQryDoc).ToString()));
				return queries;
			}
			queries.Add(Q);
			return queries; 
		}

		private string SubstituteXMatchParams(string  q){

			// The word boundary keeps this pattern from also matching xmatch_ax, xmatch_ay and
			// xmatch_az, which the next lines handle.
			q = System.Text.RegularExpressions.Regex.Replace(q,"xup\\.xmatch_a\\b","xup.a as xmatch_a",System.Text.RegularExpressions.RegexOptions.IgnoreCase);	
			q = System.Text.RegularExpressions.Regex.Replace(q,"xup\\.xmatch_ax","xup.ax as xmatch_ax",System.Text.RegularExpressions.RegexOptions.IgnoreCase);		
			q = System.Text.RegularExpressions.Regex.Replace(q,"xup\\.xmatch_ay","xup.ay as xmatch_ay",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			q = System.Text.RegularExpressions.Regex.Replace(q,"xup\\.xmatch_az","xup.az as xmatch_az",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			q = System.Text.RegularExpressions.Regex.Replace(q,"xup\\.xmatch_chisq","xup.chisq as chisq",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			return q;
		}

		private string GetXMatchParamQuery(string qry_){
		//conveninece method which takes the original query, adds #tmp component, and adds the query to calc the 
		//parameters for the mod-likliehood routine.
			string qry = qry_.ToLower();
			string tmp = "#tmp";
			string primaryAlias = PRIMARY_ALIAS;
			string noAliasTable = "";
			// With no alias, the primary table is added to the FROM list as pralias so that the
			// cx, cy and cz references resolve.
			if (primaryAlias == null){
				//if no alias need to use the table name
				primaryAlias = "pralias";
				noAliasTable = PRIMARY_TABLE + " " + primaryAlias + ",";
			}

			string insertPart =     @"
						,cast(0 as int) as pk,"  
						+ (judge.IsMyData ? "-1 as id," : primaryAlias + "." + PRIMARY_KEY + " as id,") 
						+ @" 
							@w as xmatch_a,
							@w*" + primaryAlias +  @".cx as xmatch_ax,
							@w*" + primaryAlias +  @".cy as xmatch_ay,
							@w*" + primaryAlias +  @".cz as xmatch_az
							into " + tmp + " from " + noAliasTable;
						
			string declareStuff = DECLARE_SIGMA + DECLARE_W + "\n"; 
			// The variable-assignment update numbers the #tmp rows 1, 2, 3 in the order the update
			// visits them, filling the pk placeholder that was cast to 0.
			string updvalue = @"
							declare @id int;
							set @id=0
							update " + tmp + @"
								set @id=@id+1,
								pk = @id
							select * from " + tmp; 
			qry = qry.Replace("from",insertPart);
			qry = declareStuff + qry + updvalue;
			return qry;
		}

		/// <summary>
		/// Requires a where clause. For 'select x from t where c', the text from offset 6 through
		/// 'where ' is cut. What remains becomes 'select * from &lt;upload&gt; where not exists
		/// (select xup.pk from &lt;primary&gt;, #xmatch_table xup where ... and c)'.
		/// </summary>
		private string GetXMatchDropQuery(string qry){
			qry = qry.ToLower();
			int start = qry.IndexOf("select") + 6;
			int end = qry.IndexOf("where") + 6;

			string regionCondition = judge.IsRegion ? REGION_TABLE + " " + REGION_ALIAS + "," : "";
			string primaryJoin=  judge.IsRegion ?  PRIMARY_ALIAS + "." + PRIMARY_KEY + " = " + REGION_ALIAS + "." + PRIMARY_KEY + " and " : "";
			qry = qry.Remove(start, end - start);
			string  rest = " * from " 
					+ UP_TABLE + " " + UP_ALIAS + " where not exists (select xup.pk from " 
						+ PRIMARY_TABLE + " "  + PRIMARY_ALIAS + ","+ regionCondition						
						+ "#xmatch_table xup"
					+ " where xup.id = " + PRIMARY_ALIAS + "." + PRIMARY_KEY
					+ " and " + primaryJoin 
					+  UP_ALIAS  + ".pk = xup.pk "
					+ " and " 
					+ " ";
			qry = qry.Insert(start,rest);
			qry += ")";
			return qry;
		}

		private string LoadRegionQuery{
			get{
			
 				// Copies the region rows' cx, cy, cz and objid into the upload table's xmatch
 				// vector and id columns.
 				string q = "insert into " + UP_TABLE + " (xmatch_ax,xmatch_ay,xmatch_az,id) "
					+ " select cx,cy,cz,objid "
					+ " from " + REGION_TABLE ;
				return q;
			}
		}

		private bool PadThisColumn(string cname){
				return (cname.ToLower() != "xmatch_ax" 
						&& cname.ToLower() != "xmatch_ay" 
						&& cname.ToLower() != "xmatch_az"
						&& cname.ToLower() != "objid");
		}
		
		private string RegionPrimaryJoin{
			// The region table must expose a column with the same name as the primary key.
			get { return REGION_ALIAS + "." + PRIMARY_KEY + "=" + PRIMARY_ALIAS + "." + PRIMARY_KEY; }
		}

		private string XMatchIncludeJoin{
			get { return UP_ALIAS + ".pk = xup.pk and " + PRIMARY_ALIAS + "."  + PRIMARY_KEY + " = xup.id";  }
		}

		private string AddCondition(string qry, string condition) {
			qry = qry.ToLower();
			return qry.Replace("where", "where " + condition + " and ");
		}

		private string AddTable(string qry, string table, string alias) {
			qry = qry.ToLower();
			qry = qry.Replace("from", "from " + table + " " + alias + ",");
			return qry;
		}

		#region RegionQueries
		public string  RegionQuery{
			get {
				XmlNodeList regions = rootDoc.SelectNodes("//*[@*=\"regionSearchType\"]/*" );
				if (regions.Count > 1) throw new Exception("can only have 1 region per query at the moment");
				XmlNode region = regions.Item(0);
				StringWriter s = new StringWriter();
				region.WriteContentTo(new XmlTextWriter(s));
				string  regionString = s.ToString();
			// The type is matched with its q1 prefix, so a circle type written under another
			// prefix reaches the unsupported-region exception.
			switch  (region.Attributes["xsi:type"].Value.ToLower() ) {

					case "q1:circletype":{
						XmlNode center = null;
						foreach (XmlNode n in region.ChildNodes) if (n.Name.IndexOf("Center")>-1){center = n;break;}
										XmlNode radius = null;
						foreach (XmlNode n in region.ChildNodes) if (n.Name.IndexOf("Radius")>-1){radius = n;break;}
										string r =SqlNumber(radius.ChildNodes[0].Value);
										// The center text is split on single spaces into ra and
										// dec; for example '185.0 -0.5' gives 185 and -0.5 after
										// SqlNumber.
										string[] cel = center.ChildNodes[0].Value.Split(new Char[] {' '});
										string ra = SqlNumber(cel[0]);
										string dec = SqlNumber(cel[1]);
										return ("select * into " + REGION_TABLE + " from dbo.fGetNearbyObjEq(" + ra + "," + dec + "," + r + ")");
										}
				} //end switch stmt
				throw new Exception("Region of type " + region.Attributes["xsi:type"].Value + " is not supported");
			}
		}

		#endregion

		#region XMatchQueries
		private string XMatchQuery{
			get{
				// DECLARE_SIGMA must come before DECLARE_W, which reads @sigma. The procedure's
				// result columns must line up with the column order of #xmatch_table.
				string xmatchInputs= DECLARE_SIGMA + DECLARE_W + DECLARE_EPS + DECLARE_R;			
				return "\nCREATE TABLE #xmatch_table (pk int, id bigint, chisq float, a float, ax float, ay float, az float)\n"
					+ xmatchInputs + "\ninsert into #xmatch_table exec dbo.spgetmatch @r,@w,@eps";
			}

		}


		#endregion

		#region SharedCode
		private static string SqlNumber(string value) {
			// Only text that parses as a finite invariant-culture number passes. The round-trip
			// format writes it back with a dot decimal, so ' 2.50 ' becomes 2.5.
			double d = double.Parse(value.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
			if (double.IsNaN(d) || double.IsInfinity(d)) throw new FormatException("Value " + value + " is not a finite number");
			return d.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
		}

		private XmlDocument RemoveXMatchAndRegion(XmlDocument newDoc) {
			XmlNodeList matches = newDoc.SelectNodes("//*[@*=\"xMatchType\"]" );
			foreach (XmlNode n in matches) ADQLTools.NullNode(newDoc,n);
			XmlNodeList regions = newDoc.SelectNodes("//*[@*=\"regionSearchType\"]");
			foreach (XmlNode n in regions) ADQLTools.NullNode(newDoc,n);
			return newDoc;
		}

		/// <summary>
		/// Matches FROM tables by name case-insensitively and returns null when none matches, which
		/// the constructor rejects for region and cross-match queries.
		/// </summary>
		private string GetPrimaryTableAlias() {
			XmlNodeList tables = rootDoc.SelectNodes("Select/From//Table");
			// The alias is lower-cased because AddTable and AddCondition lower-case the whole
			// query before the alias appears in joins.
			foreach (XmlNode n in tables)
				if (String.Compare(n.Attributes["Name"].Value.Trim(), PRIMARY_TABLE, true) == 0) 
					return n.Attributes["Alias"].Value.ToLower();
			return null;
		}
		#endregion
	}

}
