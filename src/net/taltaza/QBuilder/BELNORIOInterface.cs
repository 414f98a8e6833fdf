/*
 * Points the SQL Server metadata lookups at another database and takes table and column
 * descriptions from documentation objects instead of the information schema. The constructor
 * overwrites the static connection string shared with the base class, so every SqlServerInterface
 * created afterwards in the application connects with it too. Both overrides open a command, fill
 * a DataSet, close the connection in a finally block and copy each row into a result array,
 * highest rank first.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace net.taltaza.QBuilder
{
	public class BELNORIOInterface : SqlServerInterface
	{
		public BELNORIOInterface()
		{
      // get db info from conf file
      SqlServerInterface.CSTRING=System.Configuration.ConfigurationSettings.AppSettings["sdssinterface.cstring"];
    }

    override
    public MetaColumn[] GetMetaColumns(string notused,string table)
    {
      //schema
      string cmdStr=@"select * from dbo.fDocColumnsWithRank(@table)
order by rank desc";

      //do query
      SqlCommand command=startcommand();
      command.CommandText=cmdStr;
      // A null table name is sent as DBNull so the parameter is still bound.
      command.Parameters.Add("@table",SqlDbType.NVarChar,128).Value=(object)table??DBNull.Value;
      DataSet ds;
      try { ds=filldataset(command,new DataSet()); }
      finally { endcommand(command); }

      // transfer names from the dataset to an array which is returned
      MetaColumn[] cols=new MetaColumn[ds.Tables[0].Rows.Count];
      for(int i=0;i<cols.Length;i++)
      {
        MetaColumn col=new MetaColumn();
        col.Name=ds.Tables[0].Rows[i]["name"].ToString();
        // Unit receives the description text here, where the base class stores the data type.
        col.Unit=ds.Tables[0].Rows[i]["description"].ToString();
        cols[i]=col;
      }
      return cols;
    }

    override
    public MetaTable[] GetTables(string notused)
    {
      string cmdStr=
        @"
select name,description,text
from dbobjects
order by rank desc
";

      //do query
      SqlCommand command=startcommand();
      command.CommandText=cmdStr;
      DataSet ds;
      try { ds=filldataset(command,new DataSet()); }
      finally { endcommand(command); }

      // transfer names from the dataset to an array which is returned
      MetaTable[] mts=new MetaTable[ds.Tables[0].Rows.Count];
      for(int i=0;i<mts.Length;i++)
      {
        MetaTable mt=new MetaTable();
        mt.Name=ds.Tables[0].Rows[i]["name"].ToString();
        // Description and text are joined with a newline; Rows is left unset.
        mt.Description=ds.Tables[0].Rows[i]["description"].ToString()+"\n"+ds.Tables[0].Rows[i]["text"].ToString();
        mts[i]=mt;
      }
      return mts;

    }
  }
}
