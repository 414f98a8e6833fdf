/*
 * Exposes a web service that turns SQL queries into ADQL and runs them on remote sky nodes, and
 * that serves table and column metadata from those nodes. A node shortname is resolved to a
 * service URL: "MyData" in any case maps to the fixed upload node, and any other name is looked up
 * through RegistryTools. The URL is then passed through URL, which rewrites the host when test
 * mode is on, and handed to a NodeProxy. A distributed query runs in two steps. First,
 * CreatePlanWithSigmas uses PlanMaker to build an ExecPlan. Then SubmitPlan sends that plan to the
 * node, with RunID logging around the run.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using net.taltaza.adql;
using net.taltaza.adql.query;
using net.taltaza.SkyNode;
using net.taltaza.VOTable;

namespace net.taltaza.SkyPortal
{
	[WebService(Namespace="SkyPortal.taltaza.net", Name="SkyPortal", Description="")]
	public class Portal : System.Web.Services.WebService
	{
        public const string PortalURL = @"http://vo-portal.example/sky/skyportal/skyportal.asmx";
        /// <summary>
        /// Read once per application domain because the field is static; the fallback applies only
        /// when the "PortalJobsURL" setting is absent.
        /// </summary>
        public static string PortalJobsURL = System.Configuration.ConfigurationSettings.AppSettings["PortalJobsURL"] != null 
            ? System.Configuration.ConfigurationSettings.AppSettings["PortalJobsURL"] : @"http://vo-portal.example/sky/skyportal/PortalJobs.asmx";

        /// <summary>
        /// Test mode is on when the "test" setting is missing or equals "true"; any other value
        /// turns off host rewriting in URL.
        /// </summary>
        private bool test = System.Configuration.ConfigurationSettings.AppSettings["test"] == null || System.Configuration.ConfigurationSettings.AppSettings["test"].CompareTo("true") == 0;
        /// <summary>
        /// urlFind and urlReplace form the substring pair that URL swaps in every node and jobs
        /// address while test mode is on; each has its own default when its setting is absent.
        /// </summary>
        private string urlFind = System.Configuration.ConfigurationSettings.AppSettings["testURLFind"] != null ? System.Configuration.ConfigurationSettings.AppSettings["testURLFind"] : "vo-portal.example";
        private string urlReplace = System.Configuration.ConfigurationSettings.AppSettings["testURLReplace"] != null ? System.Configuration.ConfigurationSettings.AppSettings["testURLReplace"] : "dev.vo-portal.example";
		
        /// <summary>
        /// Filled by the SOAP runtime for methods marked SoapHeader("ridHeader"); SubmitPlan builds
        /// its RunID from it so log entries and node calls share one run id.
        /// </summary>
        public RunIDHeader ridHeader;

        #region WebMethods
        [WebMethod(Description="Executes a plan and returns results.")]
        [SoapHeader("ridHeader")]
        public VOData SubmitPlan(ExecPlan ep) 
        {
            // The log opened here is closed in the finally block, so it ends on both normal
            // returns and exceptions, including the single-node shortcut.
            RunID rid = new RunID(ridHeader, ep.PlanId.ToString());

            rid.BeginLog();
            try
            {
                // A one-element plan skips plan execution: its statement is turned back into text
                // and parsed again by SubmitQuery against that element's target.
                if (ep.PlanElements.Length == 1)
                    return this.SubmitQuery(ep.PlanElements[0].Statement.ToString(), 
                        ep.PlanElements[0].Target, ep.Format);

                try
                {
                    // The whole plan is handed to the first host of the first element. An empty
                    // PlanElements or Hosts array raises IndexOutOfRangeException, which is
                    // rethrown as the syntax hint below.
                    string host = ep.PlanElements[0].Hosts[0];
                    NodeProxy np  = new NodeProxy(host);

                    // Passes the run id on so the node's work is tagged with the same id as this
                    // portal's log.
                    np.RunIDHeaderValue = rid.RID;

                    return np.ExecutePlan(ep);
                }
                catch (IndexOutOfRangeException)
                {
                    throw new Exception("Could not determine plan nodes.  Check node-reference syntax, ex. 'NODE:Table alias'. Or was this query meant for a single node?");
                }
            }
            catch (Exception e)
            {
                // Every failure is written to the run log before it is rethrown to the SOAP
                // caller.
                rid.WriteError(e.ToString()); throw e;
            }
            finally
            {
                rid.EndLog();
            }

        }

        public PlanMaker CreatePlan(long planid, string qry, string outputType) 
        {
            return this.CreatePlanWithSigmas(planid, qry, outputType, null);
        }

        /// <summary>
        /// A null result from Sql2ADQL means the SQL could not be converted, so no plan is
        /// attempted. The RunID here has no header and carries only the plan id. Host URLs are
        /// rewritten after PlanMaker returns, and only Hosts[0] of each element, which is the host
        /// SubmitPlan contacts.
        /// </summary>
        public PlanMaker CreatePlanWithSigmas(long planid, string qry, string outputType, StringDictionary sigmas)
        {
            Console.WriteLine(qry);

            selectType select = ADQLTools.Sql2ADQL(qry);

            if (select == null)
                throw new Exception("Could not create ADQL; Check astro-specific sql clauses.");

            RunID rid = new RunID(null, planid.ToString());
            PlanMaker maker = new PlanMaker(select, outputType, this.URL(PortalJobsURL), true, "#upload", test, sigmas, rid.RID);
            ExecPlan ep = maker.CreatePlan (planid);

            foreach (PlanElement ple in ep.PlanElements)
                ple.Hosts[0] = this.URL(ple.Hosts[0]);

            // Keeps the rewritten plan on the maker, so the maker that callers such as MakePlan
            // receive carries the test-mode hosts.
            maker.tmpPlan = ep;

            return maker;
        }

        [WebMethod(Description="Creates an ExecPlan.  This runs cost queries as well. (req. for correct plan ordering)")]
        public ExecPlan MakePlan(string qry, long planid, string outputType)
        {
            return this.MakePlan(qry, planid, outputType, null);
        }

        public ExecPlan MakePlan(string qry, long planid, string outputType, StringDictionary sigmas)
        {
            PlanMaker maker = this.CreatePlanWithSigmas(planid, qry, outputType, sigmas);
            
            return maker.FormatPlan();
        }



        [WebMethod(Description="Runs a distributed query query by making a plan and then executing it - you may call the two steps seperately if you wish to view the plan or track progress.")]
        [SoapHeader("ridHeader")]
        public VOData SubmitDistributedQuery(string qry, string outputType)
        {
            // The plan id is the current time in 100-nanosecond ticks, so ids grow with time
            // across calls.
            long planid=DateTime.Now.Ticks;
            ExecPlan ep = this.MakePlan(qry, planid, outputType, null);
            return this.SubmitPlan(ep);
        }

        [WebMethod(Description="Allows MyData Sigma"), SoapHeader("ridHeader")]
        public VOData SubmitDistributedQuerySigma(string qry, string outputType, double MyDataSigma)
        {
            long planid=DateTime.Now.Ticks;
            StringDictionary dict = new StringDictionary();
            // The sigma is stored under the key "MyData" as text produced by double.ToString in
            // the current culture.
            dict.Add("MyData", MyDataSigma.ToString());
            ExecPlan ep = this.MakePlan(qry, planid, outputType, dict);
            return this.SubmitPlan(ep);
        }

        public VOData SubmitDistributedQuery(string qry, string outputType, StringDictionary sigmas)
        {
            long planid=DateTime.Now.Ticks;
            ExecPlan ep = this.MakePlan(qry, planid, outputType, sigmas);
            return this.SubmitPlan(ep);
        }
        
        [WebMethod(Description="Runs a single node query.")]
        public VOData SubmitQuery(string qry, string node, string format)
        {
            // The comparison upper-cases both sides, so "mydata" and "MYDATA" both reach the
            // upload node; every other name goes through the registry.
            string url = node.ToUpper().CompareTo("MyData".ToUpper()) == 0
                ? @"http://vo-portal.example/nodes/upnode/upnode.asmx"
                : RegistryTools.GetURLForNode(node);
            url = this.URL(url);


			
			selectType query = ADQLTools.Sql2ADQL(qry);
			if (query == null)
				throw new Exception("Could not create ADQL; Check astro-specific sql clauses.");
			NodeProxy np = new NodeProxy(url);
			return np.PerformQuery(query, format);

        }

        

        /// <summary>
        /// The registry's DataSet is converted into a VOTable, and the return value is serialized
        /// in the VOTable 1.1 namespace.
        /// </summary>
        [WebMethod(Description="Lists names of all available node shortnames in a votable."), RunIDLog]
        [return: System.Xml.Serialization.XmlElement(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
        public net.taltaza.VOTable.VOTABLE GetAllSkyNodesVOTable()
        {
            DataSet ds = RegistryTools.DSListSkyNodes();
            return net.taltaza.VOTable.VOTableUtil.DataSet2VOTable(ds);
        }

        [WebMethod(Description="Lists names of all available node shortnames.")]
        public DataSet GetAllSkyNodes()
        {
            return RegistryTools.DSListSkyNodes();
        }

		[WebMethod]
		public DataSet GetSomeSkyNodes(string param)
		   {	 return RegistryTools.DSListSomeSkyNodes(param);	  }
        
        [WebMethod(Description="Returns tables.")]
        public MetaTable[] GetTables(string node) 
        {
            // Only node is checked here; a null node in the other metadata methods fails at
            // ToUpper instead.
            if (node == null)
                throw new Exception ("node cannot be null");

            string url = node.ToUpper().CompareTo("MyData".ToUpper()) == 0
            ? @"http://vo-portal.example/nodes/upnode/upnode.asmx"
            : RegistryTools.GetURLForNode(node);
            url = this.URL(url);

            NodeProxy np = new NodeProxy(url);

            return np.Tables();
        }
        
        
        [WebMethod(Description="Returns an array of column info.")]
        public MetaColumn[] GetMetaColumns(string node, string table) 
        {
            string url = node.ToUpper().CompareTo("MyData".ToUpper()) == 0
            ? @"http://vo-portal.example/nodes/upnode/upnode.asmx"
            : RegistryTools.GetURLForNode(node);
            url = this.URL(url);

            NodeProxy np = new NodeProxy(url);

			return np.Columns(table);
		}

        [WebMethod(Description="")]
        public bool NodeContainsColumn(string node, string table, string column)
		{
            string url = node.ToUpper().CompareTo("MyData".ToUpper()) == 0
                ? @"http://vo-portal.example/nodes/upnode/upnode.asmx"
                : RegistryTools.GetURLForNode(node);
            url = this.URL(url);

            NodeProxy np = new NodeProxy(url);

            // Any exception from the node counts as "column absent", as does a null MetaColumn, so
            // this method returns false rather than throwing for node or table errors.
            try
            {
                MetaColumn mc = np.Column(table, column);
                return mc != null;
            }
            catch {}

            return false;
		}
				
		
		[WebMethod(Description="Returns literal table name")]
		public string UploadTable(VOData data,int format)
		{	string UpNode=@"http://vo-portal.example/nodes/upnode/upnode.asmx";
            UpNode=this.URL(UpNode);
			NodeProxy np = new NodeProxy(UpNode);

			return np.ImportVOData(data,format);
		}


        [WebMethod]
        public void DropImportTable(string tableName)
        {	string UpNode = @"http://vo-portal.example/nodes/upnode/upnode.asmx";
            UpNode = this.URL(UpNode);
            NodeProxy np = new NodeProxy(UpNode);

            np.DropImportTable(tableName);
        }

        [WebMethod(Description="Returns an array of column names.")]
        public string[] GetColumns(string node, string table)
        {
            // The names keep the order in which the node reported the columns.
            if (node == null || table == null) throw new Exception("params cannot be null");
            string[] returnString;
            
            MetaColumn[] cols = GetMetaColumns (node, table);

			returnString=new string[cols.Length];
            for (int a = 0; a < returnString.Length; a++)
                returnString[a] = cols[a].Name;
  
            return returnString;
        }

        [WebMethod(Description="Returns column info for one column.")]
        public MetaTable GetTableInfo(string node, string table) {
            //metadata
            string url = node.ToUpper().CompareTo("MyData".ToUpper()) == 0
                ? @"http://vo-portal.example/nodes/upnode/upnode.asmx"
                : RegistryTools.GetURLForNode(node);
            url = this.URL(url);

            NodeProxy np = new NodeProxy(url);
            
            MetaTable tableInfo = np.Table(table);
            
            return tableInfo;
		}

        [WebMethod(Description="Returns column info for one column.")]
        public MetaTable[] GetMetaTables(string node)
        {
            //metadata
            string url = node.ToUpper().CompareTo("MyData".ToUpper()) == 0
                ? @"http://vo-portal.example/nodes/upnode/upnode.asmx"
                : RegistryTools.GetURLForNode(node);
            url = this.URL(url);

            NodeProxy np = new NodeProxy(url);
            
            MetaTable[] tableInfo = np.Tables();

            return tableInfo;
        }

		/// <summary>
		/// The match ignores case and surrounding spaces, so " RA " matches a column named "ra".
		/// The first match wins, and no match raises an exception naming node:table.column.
		/// </summary>
		[WebMethod(Description="Returns column info for one column.")]
		public MetaColumn GetColumnInfo(string node, string table, string column)
		{
			//metadata
			MetaColumn[] metacols = GetMetaColumns(node, table);
			
			//find our column
			foreach(MetaColumn metacol in metacols)
				if(metacol.Name.ToUpper().Trim().CompareTo(column.ToUpper().Trim())==0)
					return metacol;
			
			//else
			throw new Exception("Could not get MetaColumn info for "+node+":"+table+"."+column);
		}

		[WebMethod]
		public double[] FakeLocation(string shortName)
		{
			// Single quotes are doubled before the name is placed inside the quoted LIKE pattern,
			// so O'Brien becomes O''Brien.
			string safeShortName = shortName == null ? null : shortName.Replace("'", "''");
			System.Data.DataSet ds = GetSomeSkyNodes(" shortname like '"+safeShortName+"' ");
			
			// With no matching row, the result is the one-element array {-1.0}. Otherwise index 0
			// holds Longitude and index 1 holds Latitude, taken from the first row only.
			if((ds.Tables[0].Rows.Count==0))
                return new double[]{-1.0};
			
			double[] results = new double[2];
			results[1] = double.Parse(ds.Tables[0].Rows[0]["Latitude"].ToString());
			results[0] = double.Parse(ds.Tables[0].Rows[0]["Longitude"].ToString());
			return results;
			
		}



        /// <summary>
        /// When test mode is off the URL comes back unchanged; when it is on, every occurrence of
        /// urlFind is replaced.
        /// </summary>
        private string URL(string url)
        {
            if (!this.test)
                return url;

            url = url.Replace(this.urlFind, this.urlReplace);

            return url;
        }
        #endregion
	}
}
