/*
 * SkyNode web service over one SQL Server database. It answers metadata requests from catalog
 * tables and runs single ADQL queries. It also executes multi-node plans: each node finds its own
 * plan element, forwards the plan to the next node, uploads that node's result, and then runs its
 * own queries. SQL comes from NodeQueryMaker, and every statement passes through EnforceRowLimit.
 * Progress and failures go to a portal through PortalProxy via Log and SetStatus, while RunID
 * keeps a per-request log.
 */
namespace net.taltaza.SkyNode {
	using System;
	using System.Collections;
	using System.Configuration;
	using System.Data;
	using System.Web.Services;
	using System.Web.Services.Protocols;
	using System.Text.RegularExpressions;
	using System.Data.SqlClient;
	using net.taltaza.region;
	using net.taltaza.adql;
	using net.taltaza.adql.function;
	
	[WebService(Namespace="SkyNode.taltaza.net", Name="SkyNode", Description="Interface for basic and full SkyNodes.")]
	public class NodeB : System.Web.Services.WebService	{
		public string NODE_ID;
		/// <summary>
		/// Kept as a string because EnforceRowLimit both parses it as the cap and splices it
		/// verbatim into SQL, so it must stay a plain integer literal.
		/// </summary>
		public static string MAX_ROWS = "5000";
		public string PRIMARY_TABLE;
		public string PRIMARY_TABLE_KEY;
		public string SIGMA;
		public string DEF_PORTAL_URL = "http://portal.example/sky/skyportal/portaljobs.asmx";
		
		protected string CSTRING;
		protected string REGION_TABLE = "#rup";
		/// <summary>
		/// ExecutePlan applies this value, but PerformQueries sets CommandTimeout to 9999 before
		/// each statement.
		/// </summary>
		protected int COMMAND_TIMEOUT = 3600000;
		protected bool DO_LOG;
		
		/// <summary>
		/// Static, so every instance in the process shares it; each constructor overwrites it, and
		/// PassPlan reads it to choose in-process or SOAP forwarding.
		/// </summary>
		protected static bool TEST_MODE = false;
		protected string LOG_LOC;
		protected PortalProxy pProx;
		/// <summary>
		/// Filled from the SOAP header on methods marked SoapHeader; it is handed to RunID, and
		/// QueryCost refuses calls without it.
		/// </summary>
		public RunIDHeader ridHeader;
		
		/// <summary>
		/// Every setting comes from appSettings; only def_portal_url falls back to the field
		/// initializer when absent, and the portal proxy is built from the resulting URL.
		/// </summary>
		public NodeB()	{
			CSTRING = ConfigurationSettings.AppSettings["cstring"];
			NODE_ID = ConfigurationSettings.AppSettings["node_id"];
			PRIMARY_TABLE = ConfigurationSettings.AppSettings["primary_table"];
			PRIMARY_TABLE_KEY = ConfigurationSettings.AppSettings["primary_table_key"];
			DEF_PORTAL_URL = ConfigurationSettings.AppSettings["def_portal_url"] != null?ConfigurationSettings.AppSettings["def_portal_url"] : DEF_PORTAL_URL;
			LOG_LOC = ConfigurationSettings.AppSettings["log_location"];
			SIGMA = ConfigurationSettings.AppSettings["sigma"];
			TEST_MODE = false;
			DO_LOG = true;
			pProx = new PortalProxy(DEF_PORTAL_URL);
		}
		/// <summary>
		/// PassPlan uses this in test mode to create the next node in-process, with fixed table,
		/// key, sigma and connection settings and a log file named after the node.
		/// </summary>
		public NodeB(string nodeid) {
			TEST_MODE = true;
			DO_LOG = true;
			NODE_ID = nodeid;
			PRIMARY_TABLE = "photoprimary";
			PRIMARY_TABLE_KEY = "objid";
			LOG_LOC = NODE_ID+".log";
			SIGMA = ".1";
			CSTRING = "Initial Catalog=bestdr1; Data Source=dbserver.example; User ID=test; Password=YOUR_PASSWORD;";
			pProx = new PortalProxy(DEF_PORTAL_URL);
		}

		// META METHODS
		[WebMethod(Description="[BASIC] Returns MetaColumn[] info for a given table.")]
		public MetaColumn Column(string table, string column) {
			// Matches the column by substring, first in dbcolumns for tables whose name starts
			// with the given text, then in INFORMATION_SCHEMA by exact table name; several rows
			// can match, and only the first is returned.
			DataSet ds = new DataSet();
			string Q1 = "select name,unit,description,ucd from dbcolumns where tablename like @table+'%' and name like '%'+@column+'%'";
			string Q2 = @"
					SELECT C.COLUMN_NAME AS [name],C.DATA_TYPE AS [unit]
					FROM INFORMATION_SCHEMA.Tables T JOIN INFORMATION_SCHEMA.Columns C
					ON T.TABLE_NAME = C.TABLE_NAME
					WHERE T.TABLE_NAME NOT LIKE 'sys%'
					AND C.COLUMN_NAME like '%'+@column+'%'
					AND T.TABLE_NAME <> 'dtproperties'
					AND T.TABLE_SCHEMA <> 'INFORMATION_SCHEMA'
					AND T.TABLE_NAME = @table
					ORDER BY T.TABLE_NAME, C.ORDINAL_POSITION
				";
			SqlCommand cmd = new SqlCommand("",new System.Data.SqlClient.SqlConnection(CSTRING));
			cmd.Parameters.AddWithValue("@table",table ?? "");
			cmd.Parameters.AddWithValue("@column",column ?? "");
			cmd.Connection.Open();
			
			SqlDataAdapter da = new SqlDataAdapter(cmd);
			
			// The counter advances on success and on exception alike, and the loop stops once the
			// first table has rows; case 2 sets no text, so a third pass repeats the previous
			// command. Each Fill adds rows into the same DataSet table.
			for(int i = 0;i < 3;) {
				try {
					switch(i) {
						case 0:cmd.CommandText = Q1;break;
						case 1:cmd.CommandText = Q2;break;
					}
					da.Fill(ds);
					i++;
					if(ds!=null && ds.Tables[0].Rows.Count > 0) break;
				}catch {i++;}
			}
			cmd.Connection.Close();
			if(ds == null || ds.Tables[0].Rows.Count < 1) throw new Exception(column+" not found");
			
			MetaColumn[] mc = new MetaColumn[ds.Tables[0].Rows.Count];
			
			for(int i=0;i<ds.Tables[0].Rows.Count;i++) {
				MetaColumn dtd = new MetaColumn();
				dtd.Name =ds.Tables[0].Rows[i]["name"].ToString();
				dtd.Unit =ds.Tables[0].Rows[i]["unit"].ToString();
				// The INFORMATION_SCHEMA query returns only name and unit, so for its rows these
				// lookups throw and Description and UCD stay unset.
				try {
					dtd.Description = ds.Tables[0].Rows[i]["description"].ToString();
					dtd.UCD = ds.Tables[0].Rows[i]["ucd"].ToString();
				} catch {
					//do nothing
				}
				mc[i] = dtd;
			}
			return mc[0];
		}

		[WebMethod(Description="[BASIC] Returns MetaColumn[] info for a given table.")]
		public MetaColumn[] Columns(string table) {
			// Keeps the first of three sources that yields rows: dbcolumns by table-name prefix,
			// then dbviewcols mapping a view to its parent table's columns, then
			// INFORMATION_SCHEMA by exact name. Prefix matching lets 'photo' pick up columns of
			// both 'photoobj' and 'photoprimary'.
			DataSet ds = new DataSet();
			string Q1 = "select name,unit,description,ucd from dbcolumns where tablename like @table+'%'";
			string Q2 = "select d.name,d.unit,d.description,d.ucd from dbviewcols v,dbcolumns d where v.viewname like @table+'%' and v.parent = d.tablename ";
			string Q3 = @"
					SELECT C.COLUMN_NAME AS [name],C.DATA_TYPE AS [unit]
					FROM INFORMATION_SCHEMA.Tables T JOIN INFORMATION_SCHEMA.Columns C
					ON T.TABLE_NAME = C.TABLE_NAME
					WHERE T.TABLE_NAME NOT LIKE 'sys%'
					AND T.TABLE_NAME <> 'dtproperties'
					AND T.TABLE_SCHEMA <> 'INFORMATION_SCHEMA'
					AND T.TABLE_NAME = @table
					ORDER BY T.TABLE_NAME, C.ORDINAL_POSITION
				";
			SqlCommand cmd = new SqlCommand("",new System.Data.SqlClient.SqlConnection(CSTRING));
			cmd.Parameters.AddWithValue("@table",table ?? "");
			cmd.Connection.Open();
			
			SqlDataAdapter da = new SqlDataAdapter(cmd);
			
			for(int i = 0;i < 3;) {
				try {
					switch(i) {
						case 0:cmd.CommandText = Q1;break;
						case 1:cmd.CommandText = Q2;break;
						case 2:cmd.CommandText = Q3;break;
					}
					da.Fill(ds);
					i++;
					if(ds!=null && ds.Tables[0].Rows.Count > 0) break;
				}catch {i++;}
			}
			cmd.Connection.Close();
			
			MetaColumn[] mc = new MetaColumn[ds.Tables[0].Rows.Count];
			
			for(int i=0;i<ds.Tables[0].Rows.Count;i++) {
				MetaColumn dtd = new MetaColumn();
				dtd.Name =ds.Tables[0].Rows[i]["name"].ToString();
				dtd.Unit =ds.Tables[0].Rows[i]["unit"].ToString();
				try {
					dtd.Description = ds.Tables[0].Rows[i]["description"].ToString();
					dtd.UCD = ds.Tables[0].Rows[i]["ucd"].ToString();
				} catch {
					//do nothing
				}
				mc[i] = dtd;
			}
			return mc;
		}

		// FULL NODE METHODS
		[WebMethod(Description="[FULL] Run an ExecPlan, get back a VOData")]
		[SoapHeader("ridHeader")]
		public virtual VOData ExecutePlan(ExecPlan plan) {
			if(plan == null) throw new Exception("plan cannot be null");
			// The run log is opened here and closed in the finally block, and any exception is
			// written to it before being rethrown.
			RunID run_id = new RunID(ridHeader, plan.PlanId.ToString());
			run_id.BeginLog();
			try {
				// Replaces the constructor's proxy so all status and log calls for this plan go to
				// the portal named in the plan.
				pProx = new PortalProxy(plan.PortalURL);
				int Qndx = IndexOfNode(plan);
				
				if(Qndx < 0)
					throw new Exception("No PlanElements matching '"+NODE_ID+"' found.");
					
				if(DO_LOG)
					this.Log(plan.PlanId,"RECEIVED","RECEIVED PLAN STATEMENT:\n"+plan.PlanElements[Qndx].Statement.ToString()+"\nNODE "+(Qndx+1)+" of "+plan.PlanElements.Length);
				
				SetStatus(plan.PlanId,"RECEIVED",0);
				
				SqlCommand com = new System.Data.SqlClient.SqlCommand();
				com.CommandTimeout = COMMAND_TIMEOUT;
				com.Connection = new System.Data.SqlClient.SqlConnection(CSTRING);
				com.Connection.Open();
				// One transaction spans the upload and all local queries; PerformQueries commits
				// it in its finally block.
				com.Transaction = com.Connection.BeginTransaction();

				// A positive per-element sigma overrides the configured SIGMA string.
				string sigmaString = (plan.PlanElements[Qndx].Sigma > 0)?plan.PlanElements[Qndx].Sigma.ToString():SIGMA;
				NodeQueryMaker qm = new NodeQueryMaker(plan.PlanElements[Qndx].Statement,plan,PRIMARY_TABLE,PRIMARY_TABLE_KEY,sigmaString);
				
				// Data flows from the last element back to the first. With three elements, node 0
				// passes to node 1 and node 1 passes to node 2. Node 2 runs its queries and
				// returns, node 1 uploads that result and runs its own, and node 0 does the same
				// with node 1's result.
				if(Qndx == plan.PlanElements.Length-1) {
					// I am the bottom of the pile, just do it
					return this.PerformQueries(plan.PlanId,plan.PlanElements[Qndx].Statement,plan.Format,qm,com,run_id);
				} else {
					// pass it on, get a DataSet, and join with it
					VOData vod = this.PassPlan(plan,Qndx,run_id.RID);
					// A downstream ErrorData is returned unchanged without running local queries,
					// so the connection is closed here instead of in PerformQueries.
					if(vod is ErrorData) {
						SetStatus(plan.PlanId,"FAILED",0);
						com.Connection.Close();
						return vod;
					}
					string upmsg = "LOAD UPLOAD INTO: "+plan.UploadTableName+"\n";
					upmsg = DataUtils.AppendTableInfo(vod,upmsg);
					if (DO_LOG)			
						this.Log(plan.PlanId,"LOADING",upmsg);
					
					try {
						// The upload uses the same command, connection and transaction as the
						// following queries, so they can read the uploaded rows before commit.
						ADQLTools.UploadVOData(vod,plan.UploadTableName,com);
					}
					catch(Exception e2)
					{
						SetStatus(plan.PlanId,"FAILED",0);
						Log(plan.PlanId,"FAILED",e2.ToString());
						com.Connection.Close();
						throw e2;
					}
					return this.PerformQueries(plan.PlanId, plan.PlanElements[Qndx].Statement,plan.Format,qm,com,run_id);
				}
			}
			catch(Exception e) {
				run_id.WriteError(e.ToString());
				throw e;
			} finally {
				run_id.EndLog();				
			};
			
		}
		
		[WebMethod(Description="[FULL] **NOT IMPLEMENTED** Returns a region which is the intersection of the survey and the given region.")]
		public regionType Footprint(regionType region) {
			return null;
		}
		
		// COMMON METHODS
		[WebMethod(Description="[BASIC] Returns a string[] of available query result formats.")]
		public string[] Formats() {
			string[] s = new string[2];
			s[0] = "DataSet";
			s[1] = "VOTABLE";
			return s;
		}

		[WebMethod(Description="[BASIC] Returns MetaFunction[] with info for each function supported by the service. These are functions other than the standard ones defined in ADQL.")]
		public MetaFunction[] Functions() {
			return null;
		}
		
		[WebMethod(Description="[BASIC] Returns uptime infomration about the is service")]
		public Availability GetAvailability() {
			return null;
		}
		
		[WebMethod(Description="[BASIC] Returns a MetaTable")]
		public MetaTable Table(string table) {
			SqlCommand cmd = new SqlCommand("",new System.Data.SqlClient.SqlConnection(CSTRING));
			cmd.Parameters.AddWithValue("@table",table ?? "");
			cmd.Connection.Open();
			
			SqlDataAdapter da = new SqlDataAdapter(cmd);
			DataSet ds = new DataSet();
			
			MetaTable toReturn = new MetaTable();
			toReturn.Name = table;
			
			// User tables take their row count from the sysindexes row with indid below 2, the
			// heap or clustered index, while views report -1.
			string Q = @"
				(select d.name,d.description,si.rows
from dbobjects d, sysindexes si 
where si.id=object_id(d.name) and 
(d.type = 'U') and d.name = @table and
si.id=object_id(d.name) and si.indid < 2
)union(
select d.name,d.description,-1 as rows
from dbobjects d, sysobjects si 
where si.id=object_id(d.name) and 
(d.type= 'V') and d.name = @table )
";
			cmd.CommandText = Q;
			// Any failure, including a missing row when the name matches nothing, is rethrown as a
			// 'not found' exception carrying the original message; the connection closes either
			// way.
			try {
				da.Fill(ds);
				toReturn.Description = ds.Tables[0].Rows[0]["description"].ToString();
				toReturn.Rows = int.Parse(ds.Tables[0].Rows[0]["rows"].ToString());
			} catch(Exception e) {
				throw new Exception(table+" not found: "+e.Message);
			} finally {cmd.Connection.Close();}
			
			return toReturn;
		}
		
		[WebMethod(Description="[BASIC] Returns an array of MetaTable")]
		public MetaTable[] Tables() {
			DataSet ds = new DataSet();
			string Q1 = @"
(select d.name,d.description,si.rows
from dbobjects d, sysindexes si 
where si.id=object_id(d.name) and 
d.type = 'U' and
si.id=object_id(d.name) and si.indid < 2
)union(
select d.name,d.description,-1 as rows
from dbobjects d, sysobjects si 
where si.id=object_id(d.name) and 
d.type= 'V')
			";
			string Q2 = "SELECT distinct T.NAME AS [Table] FROM DBOBJECTS T WHERE type LIKE '%U%' or type LIKE '%V%' ORDER BY T.NAME ";
			SqlCommand cmd = new SqlCommand("",new System.Data.SqlClient.SqlConnection(CSTRING));
			cmd.Connection.Open();
			
			SqlDataAdapter da = new SqlDataAdapter(cmd);
			
			for(int i = 0;i < 3;) {
				try {
					switch(i) {
						case 0:	cmd.CommandText = Q1;break;
						case 1: cmd.CommandText = Q2;break;
					}
					da.Fill(ds);
					i++;
					if(ds!=null && ds.Tables[0].Rows.Count > 0) break;
				}catch {i++;}
			}
			cmd.Connection.Close();

			MetaTable[] mt = new MetaTable[ds.Tables[0].Rows.Count];
			
			for(int i=0;i<ds.Tables[0].Rows.Count;i++) {
				MetaTable t = new MetaTable();
				t.Name = ds.Tables[0].Rows[i]["name"].ToString();
				// Description and row count are parsed in separate try blocks, so a missing or
				// non-numeric value leaves only that field at its default.
				try {
					t.Description = ds.Tables[0].Rows[i]["description"].ToString();
				}
				catch{}
				try {
					t.Rows = Int32.Parse(ds.Tables[0].Rows[i]["rows"].ToString());
				}
				catch{}
				mt[i] = t;
			}
			return mt;
		}
				
		//PERFORM QUERY
		[WebMethod(Description="[BASIC] Run a query, get back VOData")]
		public virtual VOData PerformQuery([System.Xml.Serialization.XmlElement("Select", Namespace="http://www.taltaza.net/xml/ADQL/v0.9")] selectType qry, string format) {
			// Runs outside any plan: NodeQueryMaker gets no ExecPlan, the configured SIGMA is
			// used, and PerformQueries gets plan id 0.
			RunID run_id = new RunID(ridHeader,null);
			NodeQueryMaker qm = new NodeQueryMaker(qry,null,PRIMARY_TABLE,PRIMARY_TABLE_KEY,this.SIGMA);
			SqlCommand com = new System.Data.SqlClient.SqlCommand();
			com.Connection = new System.Data.SqlClient.SqlConnection(CSTRING);
			com.Connection.Open();
			com.Transaction = com.Connection.BeginTransaction();
			return this.PerformQueries(0,qry,format,qm,com,run_id);
		}
		
		/// <summary>
		/// With the cap at 5000, 'select top 10000 a from t' becomes 'select top 5000  a from t',
		/// and 'select top 10' is left alone. If no TOP appears, every select gets one, subqueries
		/// included: 'select distinct a from t' becomes 'select distinct top 5000  a from t'.
		/// </summary>
		private string EnforceRowLimit(string qry) {
			Regex theRegex1 = new Regex("select(?<2>[\\s\\n\\t]+distinct)?[\\s\\n\\t]+top[\\s\\n\\t]+(?<1>[0-9]+)",RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
			// When any TOP is present, only oversized TOP values are lowered, and selects without
			// TOP in the same text stay unchanged.
			if(theRegex1.IsMatch(qry)) {
				Match theMatch1 = theRegex1.Match(qry);
				int maxRows = int.Parse(MAX_ROWS);
				while(theMatch1.Success)
				{
					int N = int.Parse(theMatch1.Result("$1"));
					// String.Replace swaps every identical occurrence of the matched text, not
					// only this one.
					if(N>maxRows) qry = qry.Replace(theMatch1.Value,"select"+theMatch1.Result("$2")+" top "+MAX_ROWS+" ");
					theMatch1 = theMatch1.NextMatch();
				}
				return qry;
			}
			else return Regex.Replace(qry,"\\bselect([\\s\\n\\t]+distinct)?\\b","select$1 top "+MAX_ROWS+" ",RegexOptions.IgnoreCase);
		}
		
		protected virtual VOData PerformQueries(long planid, selectType qry, string format, NodeQueryMaker qm, SqlCommand com, RunID rid) {	
			// Every query but the last runs through ExecuteNonQuery for its side effects; the last
			// is filled into a DataSet and becomes the result.
			ArrayList queries = qm.GetQueries();
			for(int i = 0;i < queries.Count-1;i++) {
				com.CommandTimeout = 9999;
				com.CommandText = EnforceRowLimit(queries[i].ToString());
				if(planid > 0)
					Log(planid,"EXECUTING","RUN: "+com.CommandText);
				else
					Log(-1,"EXECUTING","RUN: "+com.CommandText);
				rid.WriteQuery(com.CommandText);
				// A failing preparatory statement sets FAILED, closes the connection and rethrows.
				try {
					com.ExecuteNonQuery();
				}catch(Exception e) {
					SetStatus(planid,"FAILED",0);
					Log(planid,"FAILED",e.ToString());
					com.Connection.Close();
					throw e;
				}
			}
			com.CommandTimeout = 9999;
			com.CommandText = EnforceRowLimit(queries[queries.Count-1].ToString());
			SqlDataAdapter da = new SqlDataAdapter(com);
			DataSet ds = new DataSet();
			this.Log(planid,"EXECUTING","RUN: "+com.CommandText);
			this.SetStatus(planid,"EXECUTING",0);
			VOData vod = null;
			// Errors from filling or converting are returned as ErrorData rather than thrown. The
			// finally block still commits the transaction and swallows errors from commit and
			// close.
			try {
				da.Fill(ds);
				this.Log(planid,"Complete","Rows: "+ds.Tables[0].Rows.Count);
				this.SetStatus(planid,"COMPLETE",ds.Tables[0].Rows.Count);
				vod = DataSet2VOData(ds,format);
				this.Log(planid,"COMPLETE",DataUtils.AppendTableInfo(vod,""));
			} catch(Exception e) {
				ErrorData ed = new ErrorData();
				ed.Error = e.ToString();
				vod = ed;
				this.SetStatus(planid,"FAILED",0);
				this.Log(planid,"FAILED",e.ToString());
			} finally {try {com.Transaction.Commit();}catch{}try{com.Connection.Close();}catch{}}
			
			return vod;
		}

		[WebMethod(Description="[FULL] Returns object count for a given criteria.")]
		[SoapHeader("ridHeader")]
		public Single QueryCost(long planid, [System.Xml.Serialization.XmlElement("Select", Namespace="http://www.taltaza.net/xml/ADQL/v0.9")] selectType qry) {
			if(ridHeader == null) throw new Exception("This method requires a RunIDHeader in the soap header");
			if(qry == null) throw new Exception("Query cannot be null");
			RunID rid = new RunID(ridHeader,ridHeader.ID);
			rid.BeginLog();
			try {
				this.Log(planid,"COST_RECV","RECEIVED COST QUERY:\n"+qry.ToString());
				this.SetStatus(planid,"COST_RUNNING",0);
				NodeQueryMaker qm = new NodeQueryMaker(qry,null,PRIMARY_TABLE,PRIMARY_TABLE_KEY,this.SIGMA);
				DataSet ds=null;
				Single cost = -1;
                
				// QuickCost prices non-region queries as the total row count of photoobjall,
				// whatever their conditions; a region query, or a -1 from QuickCost, falls back to
				// running the query.
				if(!qm.judge.IsRegion)
                    cost = QuickCost();
				if(cost == -1) {
					Log(planid,"COST_RUNNING",qry.ToString());
					try {
						// The first cell of the result is parsed as the cost, so it must hold a
						// number. An ErrorData result makes the cast yield null, so the
						// dereference throws and is logged and rethrown.
						ds = (PerformQuery(qry,"DataSet") as DataSetData).DataSet;
					} catch(Exception e) {
						SetStatus(planid,"COST_FAILED",0);
						Log(planid,"FAILED",e.ToString());
						throw e;
					}
					cost = Single.Parse( ds.Tables[0].Rows[0][0].ToString());
				}
				Log(planid,"COST_COMPLETE",cost+" rows");
				this.SetStatus(planid,"COST_COMPLETE",(int)cost);
				return cost;
			} catch(Exception e) {
				rid.WriteError(e.ToString());
				throw e;
			} finally {
				rid.EndLog();
			}
		}

		/// <summary>
		/// Returns the stored row count from sysindexes, or -1 on any error, which is the sentinel
		/// QueryCost checks.
		/// </summary>
		private Single QuickCost() {
			SqlCommand com = null;
			try {
				string Q = "SELECT rows FROM sysindexes WHERE id = OBJECT_ID('photoobjall') AND indid < 2";
				com = new System.Data.SqlClient.SqlCommand(Q,new System.Data.SqlClient.SqlConnection(CSTRING));
				com.Connection.Open();
				Single cost = Single.Parse(com.ExecuteScalar().ToString());
				com.Connection.Close();
				return cost;
			} catch {
				return -1;
			} finally {if(com != null) com.Connection.Close();}
		}
		#region PROTECTED METHODS

		protected VOData DataSet2VOData(DataSet ds,string format) {
			// Matching ignores case; an unknown format yields ErrorData rather than an exception.
			switch(format.ToUpper()) {
				case "DATASET":
					DataSetData ddata = new DataSetData();
					ddata.DataSet = ds;
					return ddata;
				case "VOTABLE":
					VOTableData vodata = new VOTableData();
					vodata.VOTABLE = net.taltaza.VOTable.VOTableUtil.DataSet2VOTable(ds);
					return vodata;
				default:
					ErrorData edata = new ErrorData();
					edata.Error = "Node "+NODE_ID+" does not support format "+format;
					return edata;
			}
		}
		
		public struct STATUS {
			private const string PERF_START = "PERF_START";
			private const string PERF_COMPLETE = "PERF_COMPLETE";
			private const string PERF_FAIL = "PERF_FAIL";
		}
		
		protected int IndexOfNode(ExecPlan ep) {
			// Returns the first element whose Target equals NODE_ID, ignoring case and surrounding
			// spaces; -1 means this node is not in the plan.
			for(int i=0;i<ep.PlanElements.Length;i++)
				if(ep.PlanElements[i].Target.Trim().ToUpper().CompareTo(NODE_ID.Trim().ToUpper())==0)
					return i;
			return -1;
		}
		
		/// <summary>
		/// Sends the whole plan to the element after currentIndex, which callers do only when this
		/// node is not last. Test mode builds that target's NodeB in-process; otherwise a SOAP
		/// proxy aimed at the element's first host carries the run id header.
		/// </summary>
		protected VOData PassPlan(ExecPlan ep,int currentIndex, RunIDHeader rid) {
			
			if(TEST_MODE) {
				string target = ep.PlanElements[currentIndex+1].Target;
				NodeB node	= new NodeB(target);
				if(DO_LOG)
					this.Log(ep.PlanId,"PASSING","PASSING TO: "+target);
				return node.ExecutePlan(ep);
			}
			else {
				string url = ep.PlanElements[currentIndex+1].Hosts[0];
				if(DO_LOG)
					this.Log(ep.PlanId,"PASSING","PASSING TO: "+url);
				this.SetStatus(ep.PlanId,"PASSED",0);
				NodeProxy nodeProx = new NodeProxy(url);
				nodeProx.RunIDHeaderValue = rid;
				return nodeProx.ExecutePlan(ep);
			}		
		}
		
		/// <summary>
		/// DO_LOG is not checked here; only some callers test it before logging.
		/// </summary>
		public void Log(long planid, string status, string log) {		
			pProx.NodeLog(planid,NODE_ID,status,log);		
		}
		
		protected void SetStatus(long planid, string status, int rows) {
			this.SetStatus(planid,status," ",rows);
		}
		
		protected void SetStatus(long planid, string status, string message, int rows) {
			pProx.UpdateStatusWithMessage(planid,NODE_ID,status,message,rows);
		}
		#endregion
	}
	
	
}
