/*
 * Submits a plan element's SQL statement as a short job through CasJobs and wraps the reply as
 * VOData. Only the DataSet format yields rows. Failures come back as ErrorData carrying the
 * exception text and stack trace instead of being thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using net.taltaza;
using net.taltaza.adql;
using edu.zennelor.Cas.Jobs;

namespace edu.zennelor.SkyNode
{
	public class PlanExecutioner
	{
		PlanElement pe;
		string upTable;
		string  format;
		
		public PlanExecutioner(PlanElement pe_,string uploadTableName,string format_){
			pe = pe_;
			upTable = uploadTableName;
			format = format_;
		}


		public PlanExecutioner(){
		}
		public VOData Execute() {
			
			if (upTable == null || upTable == "") return ExecuteSQL(pe.Statement.ToString(),format);

			return null;
		}

		public VOData ExecuteSQL(string qry,string format){			
				try {
						DataSet ds = new CasJobs().SubmitShortJob(CONST.hopID,qry,CONST.hopTarget,"HopNode ExecuteADQL",0);
						switch (format){
							case "DataSet": {
												DataSetData response = new DataSetData();
												response.DataSet = ds;
												return response;
											}
							case "VOTABLE": return null;
						}
				}catch(Exception e){
					ErrorData error  = new ErrorData();
					error.Error = e.ToString() + " " + e.StackTrace;
					return error;
				}
				// Reached when the format is neither DataSet nor VOTABLE, including a null format.
				ErrorData err  = new ErrorData();
				err.Error = "This query could now be executed.";
				return err;
		}
	}
}
