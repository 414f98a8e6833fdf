/*
 * Talks to SQL Server: it checks query syntax without running the query and reads table and column
 * metadata from the information schema. Each public query method gets a command with a newly
 * opened connection from startcommand, runs it or fills a DataSet, then passes it to endcommand in
 * a finally block, so the connection closes even when the query fails. The connection string is a
 * static field shared by all instances, and a subclass can replace it. The node and table-map
 * methods return null.
 */
using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Text.RegularExpressions;
// sql server specific stuff
using System.Data.SqlClient;

namespace net.taltaza.QBuilder
{
  public class SqlServerInterface : DBInterface
  {
    /// <summary>
    /// Read once from appSettings when the class is first used; the BELNORIOInterface constructor
    /// overwrites it.
    /// </summary>
    protected static string CSTRING=System.Configuration.ConfigurationSettings.AppSettings["sqlserverinterface.cstring"];

    public void CheckSyntax(string qry)
    {
      SqlCommand command=startcommand();
      // SET PARSEONLY ON makes the server only parse the batch, so syntax errors arrive as
      // exceptions without anything running.
      command.CommandText="SET PARSEONLY ON "+qry;
      try
      {
        command.ExecuteNonQuery();
      }
      catch(Exception e)
      {
        //remove the 'line N' junk
        throw new Exception(Regex.Replace(e.Message,@"Line[^\:]+\:",""));
      }
      finally
      {
        endcommand(command);
      }
    }

    public DataSet GetAllNodes()
    {
      return null;
    }

    public virtual MetaColumn[] GetMetaColumns(string notused,string table)
    {
      //schema
      string cmdStr="select column_name,data_type"+
        " from information_schema.columns"+
        " where table_name = @table";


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
        col.Name=ds.Tables[0].Rows[i]["column_name"].ToString();
        // Unit receives the SQL data type name, for example nvarchar.
        col.Unit=ds.Tables[0].Rows[i]["data_type"].ToString();
        cols[i]=col;
      }
      return cols;
    }

    public DataSet GetSomeNodes(string notused)
    {
      return null;
    }

    public virtual MetaTable[] GetTables(string notused)
    {
      // Rows of sysindexes with indid below 2 (heap or clustered index) give one row count per
      // table; empty tables are left out.
      string cmdStr=@"select d.table_name,si.rows,si.*
from information_schema.tables d, sysindexes si 
where si.id=object_id(d.table_name) and 
si.indid < 2 and si.rows > 0";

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
        mt.Name=ds.Tables[0].Rows[i]["table_name"].ToString();
        // Description is left unset here.
        mt.Rows=int.Parse(ds.Tables[0].Rows[i]["rows"].ToString());
        mts[i]=mt;
      }
      return mts;
    }

    public Hashtable GetTableMap()
    {
      return null;
    }

    public bool TableContainsColumn(string notused,string table,string column)
    {
      //schema
      string cmdStr="select column_name"+
        " from information_schema.columns"+
        " where table_name = @table"+
        " and column_name = @column";

      //do query
      SqlCommand command=startcommand();
      command.CommandText=cmdStr;
      command.Parameters.Add("@table",SqlDbType.NVarChar,128).Value=(object)table??DBNull.Value;
      command.Parameters.Add("@column",SqlDbType.NVarChar,128).Value=(object)column??DBNull.Value;
      DataSet ds;
      try { ds=filldataset(command,new DataSet()); }
      finally { endcommand(command); }

      // True only when exactly one row matches; no match gives false.
      return (ds.Tables[0].Rows.Count==1);
    }

    #region protected

    /// <summary>
    /// The caller owns the open connection and must hand the command to endcommand.
    /// </summary>
    protected SqlCommand startcommand()
    {
      SqlCommand command=new SqlCommand();
      command.Connection=new SqlConnection(CSTRING);
      command.Connection.Open();
      return command;
    }
    protected void endcommand(SqlCommand com)
    {
      com.Connection.Close();
    }
    protected DataSet filldataset(SqlCommand com,DataSet ds)
    {
      // The adapter uses the connection that is already open and leaves it open, so closing stays
      // with endcommand.
      SqlDataAdapter sda=new SqlDataAdapter(com);
      sda.Fill(ds);
      return ds;
    }
    #endregion
  }
}
