/*
 * Gathers session variable names as constants, so pages share one spelling for each key.
 */
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
namespace net.taltaza.QBuilder
// Singles are accessed through sessions - stored in serialized sessions -
// so session-variables are placed here 
{	
  public abstract class QSESSION
  {
    public const string NODE="node";
    public const string TABLE="table";
    public const string COLUMN="column";
    public const string QRY="query";
  }
}
