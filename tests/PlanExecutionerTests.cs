/*
 * Runs a one-element plan aimed at SDSS, with no hosts and a null second argument, through
 * PlanExecutioner in DataSet format. A good query must come back as a DataSet with the requested
 * rows and columns, and a missing table as ErrorData whose text names that table.
 */
using System.Data;
using net.taltaza;
using net.taltaza.adql;
using edu.zennelor.SkyNode;
using Xunit;

namespace Backend.Tests {
	public class PlanExecutionerTests {
		static VOData Run(string sql) {
			PlanElement pe = new PlanElement();
			pe.Target = "SDSS";
			pe.Statement = ADQLTools.Sql2ADQL(sql);
			return new PlanExecutioner(pe, null, "DataSet").Execute();
		}

		[Fact]
		public void ExecuteRunsTheElementThroughCasJobs() {
			VOData vod = Run("select top 3 a.objid, a.ra from photoprimary a");
			DataSet ds = Assert.IsType<DataSetData>(vod).DataSet;
			Assert.Equal(3, ds.Tables[0].Rows.Count);
			Assert.Equal("objid", ds.Tables[0].Columns[0].ColumnName);
		}

		[Fact]
		public void AMissingTableGivesTheDatabaseErrorAsErrorData() {
			VOData vod = Run("select a.objid from nosuchtable a");
			Assert.Contains("nosuchtable", Assert.IsType<ErrorData>(vod).Error);
		}
	}
}
