/*
 * Runs the query kept in session through a planning web service and writes the result back as XML.
 * The proxy carries the session ID as its run ID header. It is asked for an execution plan for the
 * query, using the current time in ticks and the VOTABLE output type. The plan is then submitted,
 * and the returned data is serialized into the response.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Xml.Serialization;
using System.Xml.Schema;
using net.taltaza.QBuilder;

namespace net.taltaza.SkyPortal
{
	public partial class QueryDistributed : System.Web.UI.Page
	{
    protected override void OnInit(System.EventArgs e)
		{
			InitializeComponent();
			base.OnInit(e);
		}
    
    protected void Page_Load(object sender, System.EventArgs e)
		{
      // The cast gives null if no query has been stored in session.
      string qry=(string)Session["QRY"];
      string outputType="VOTABLE";

      net.taltaza.PProx prox=new net.taltaza.PProx("http://localhost:10098/spservices/plan");

      RunIDHeader header=new RunIDHeader();
      header.ID=Session.SessionID;
      prox.RunIDHeaderValue=header;

      ExecPlan ep=prox.MakePlan(qry,DateTime.Now.Ticks,outputType);

      VOData data=prox.SubmitPlan(ep);

      // The content type is set before the body is written, so the result is served as XML.
      Response.ContentType="text/xml";

      Response.Write(BuilderADQLTools.Object2XmlString(data));
    }

		#region Web Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
      this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
  }
}
