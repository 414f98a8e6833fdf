// Stand-in for the client of the CasJobs batch-query service (an outside server): not the real service.
// It runs a short job at once on the database named by its context, on the SQL Server named by the
// environment setting "CasJobsServer", and hands back the rows.
namespace edu.zennelor.Cas.Jobs {
	using System;
	using System.Data;
	using System.Data.SqlClient;

	public class CasJobs {
		public DataSet SubmitShortJob(long wsid, string qry, string context, string taskname, int estimate) {
			SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder();
			cs.DataSource = Environment.GetEnvironmentVariable("CasJobsServer");
			cs.InitialCatalog = context;
			cs.UserID = "casjobs" + wsid;
			cs.Password = "casjobs";
			DataSet ds = new DataSet();
			using (SqlConnection con = new SqlConnection(cs.ConnectionString))
				new SqlDataAdapter(qry, con).Fill(ds);
			return ds;
		}
	}
}
