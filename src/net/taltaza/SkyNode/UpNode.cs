/*
 * Web service node that imports uploaded VOData into a newly created SQL Server table and can
 * later drop such tables. ImportVOData inserts a row into tables and reads that insert's identity
 * to name the new table. It then optionally converts the data and hands it, with the still-open
 * command, to DBUtil for loading. DropImportTable only accepts names of that TMP_-plus-digits
 * form. Private helpers rewrite a query into a weighted x, y, z form and run SQL into a DataSet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Data.Common;
using System.Web.Services;
using net.taltaza.VOTable;

namespace net.taltaza.SkyNode
{
    /// <summary>
    /// upNode
    /// </summary>
    [WebService(Namespace="SkyNode.taltaza.net", Name="UpNode", Description="Special node that can import a table.")]
    public class UpNode : NodeB
    {
        //Name of the table to import
        protected String votTarget = "MyData";

        /// <summary>
        /// Parameterless constructor, which the ASP.NET web service runtime needs to create the
        /// class.
        /// </summary>
        public UpNode(){}

        public UpNode(String cat)
            : base(cat)
        {
        }

        [WebMethod(Description = "[UPNODE] Import VOData")]
        public String ImportVOData(VOData data, int format)
        {
            String importTable = null;

            //open connection
            SqlConnection conn = new SqlConnection(CSTRING);
            // The connection is opened before the try, so if Open fails there is nothing to close.
            conn.Open();


            try
            {
                // The number is the one this connection's own insert got, so two imports running at
                // once never share it.
                SqlCommand cmd = new SqlCommand("insert into tables values ('new table')", conn);
                // cmd is reused for the identity select and then passed to DBUtil, so all three
                // statements run on this one open connection.
                cmd.ExecuteNonQuery();
                cmd.CommandText = "select scope_identity()";
                Object obj= cmd.ExecuteScalar();
                // The name is built from that number, for example TMP_42.
                importTable = "TMP_" + obj.ToString();

                DataWrapper w = WrapperFactory.GetDataWrapper(data);
                // Formats 3 and 2 pass the wrapper through a DataUtils conversion before loading.
                // Formats -1, 0, 1 and any other value load it unchanged.
                switch (format)
                {
                    case(-1):
                        break;
                    case (1):
                        break;
                    case (0):
                        break;
                    case (3):
                        DataUtils.hmsMulti2Degrees(w);
                        break;
                    case (2):
                        DataUtils.hmsSingle2Degrees(w);
                        break;
                }
                // The connection closes only after this load returns or throws.
                DBUtil.LoadDataWrapperAsXYZ(w, cmd, importTable);
            }
            finally
            {
                conn.Close();
            }
            // The generated name is the handle a caller later passes to DropImportTable.
            return importTable;
        }

        [WebMethod(Description = "[UPNODE] Drops imported table")]
        public void DropImportTable(String tableName)
        {
            // The check runs before any connection opens, so a rejected name costs no database
            // work.
            if (!IsImportTableName(tableName))
                throw new ArgumentException("Not an imported table: " + tableName, "tableName");
            SqlConnection conn = new SqlConnection(CSTRING);
            conn.Open();
            // QuoteIdentifier wraps the name in square brackets, giving for example drop table
            // [TMP_42].
            SqlCommand cmd = new SqlCommand("drop table " + new SqlCommandBuilder().QuoteIdentifier(tableName), conn);
            try { cmd.ExecuteNonQuery(); }
            finally { conn.Close(); }
        }

        private static bool IsImportTableName(String name)
        {
            const String prefix = "TMP_";
            // Rejects null, a bare "TMP_" and any other prefix. The ordinal comparison makes
            // "tmp_42" fail.
            if (name == null || name.Length <= prefix.Length || !name.StartsWith(prefix, StringComparison.Ordinal))
                return false;
            // Every character after the prefix must be an ASCII digit: TMP_42 passes, while TMP_4a
            // and TMP_-1 fail.
            for (int i = prefix.Length; i < name.Length; i++)
            {
                if (name[i] < '0' || name[i] > '9')
                    return false;
            }
            return true;
        }

        private String GetQryFromXYZ(string qry, string tab, string alias)
        {
            String insertPart = "\r\n\t\t\t\t\t\t,cast(0 as int) as pk,cast(0 as int) as id,\r\n" +
                            "\t\t\t\t\t\t\t@w as xmatch_a,\r\n" +
                            "\t\t\t\t\t\t\t@w*" + alias + ".x as xmatch_ax,\r\n" +
                            "\t\t\t\t\t\t\t@w*" + alias + ".y as xmatch_ay,\r\n" +
                            "\t\t\t\t\t\t\t@w*" + alias + ".z as xmatch_az\r\n" +
                            "\t\t\t\t\t\t\tinto #tmp from ";
            // SIGMA is inserted as text, so @w is 1 divided by SIGMA squared, computed by SQL
            // Server.
            String declareW = "\r\n\t\t\t\t\t\t\tdeclare @w float;\r\n" +
                                "\t\t\t\t\t\t\tset @w= 1/(" + SIGMA + "*" + SIGMA + ");";
            // The update sets @id=@id+1 and then pk=@id on each row, numbering pk 1, 2, 3 in the
            // order the update visits rows.
            String numberRows = "\r\n\t\t\t\t\t\t\tdeclare @id int;\r\n" +
                                "\t\t\t\t\t\t\tset @id=0\r\n" +
                                "\t\t\t\t\t\t\tupdate #tmp\r\n" +
                                "\t\t\t\t\t\t\t\tset @id=@id+1,\r\n\t\t\t\t\t\t\t\tpk = @id\r\n" +
                                "\t\t\t\t\t\t\tselect * from #tmp";
            // Lowercasing makes FROM in any case match, but it also lowercases the rest of the
            // query text.
            qry = qry.ToLower();
            // Every occurrence of "from" is replaced. For example, "select a.ra from t a" becomes
            // a select of a.ra plus pk, id and the weighted x, y, z of the alias, written into
            // #tmp from t a.
            qry = qry.Replace("from", insertPart);
            // @w is declared before the query and the numbering runs after it, all in one batch,
            // so both @w and #tmp stay visible throughout.
            qry = declareW + " " + qry + " " + numberRows;
            
            return qry;
        }

        private DataSet RunSql(string sql)
        {
            // Logs the full SQL text before running it, only when DO_LOG is set.
            if (DO_LOG) Log(0L, "EXECUTING", "Run:\n" + sql);
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = new SqlConnection(CSTRING);
            cmd.Connection.Open();
            cmd.CommandText = sql;
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            DataSet ds = new DataSet();
            // Fill adds one DataTable per result set the SQL returns.
            adapter.Fill(ds);
            cmd.Connection.Close();
            return ds;
        }

    }

    /// <summary>
    /// Plain holder of public fields with no behavior of its own.
    /// </summary>
    public class Availability
    {
        public DateTime timeOnServer, upTime, validTo;
        public string Servername, message, location;
    }

    
}
