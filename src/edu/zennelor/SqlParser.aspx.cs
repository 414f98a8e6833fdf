/*
 * Builds a SQL query for rows of a star table that lie near a sky position, shows it in SqlBox,
 * and sends it to query, image-list and chart services by redirect. Page_Load runs on every
 * request: it prefills from a cmd parameter, blanks scale, sets tab order, clears SqlBox depending
 * on its read-only state, and always ends with UpdateInvisibleText. buildSql joins buildSelect,
 * buildFrom, buildWhere and buildOrder from the checkbox and textbox values, and buildFrom
 * converts sexagesimal positions through parseRA and parseDec. enableEdit switches SqlBox between
 * generated read-only text and hand-edited text, and UpdateInvisibleText takes its where clause
 * from whichever applies. The run handlers URL-encode query text into service URLs read from
 * AppSettings and redirect.
 */
using System;
using System.Configuration;
using System.Collections;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;

namespace edu.zennelor
{
  public class SqlBuilder : System.Web.UI.Page 
  {
   protected const string ANY = "anything";
   /// <summary>
   /// Service base URLs are read from AppSettings when the page object is created; a missing key
   /// leaves null, which the string concatenations in the run handlers treat as empty.
   /// </summary>
   private string SkyServer = ConfigurationSettings.AppSettings["SkyServer"];
   private string ImageListFormat = ConfigurationSettings.AppSettings["ImageListFormat"];
   private string ShowImageList = ConfigurationSettings.AppSettings["ShowImageList"];
   private string ShowFindingChart =ConfigurationSettings.AppSettings["ShowFindingChart"];
   protected TextBox SqlBox;
   protected string SkyServerText;
   protected string ImageListText;
   protected string FindingChartQuery;
   protected string EditQueryStatus;
   protected CheckBox Objids;
   protected CheckBox radec;
   protected CheckBox Magnitudes;
   protected CheckBox magerrors;
   protected CheckBox uvbMagnitudes;
   protected CheckBox uvbmagerrors;
   protected CheckBox distance;
   protected TextBox centerRA;
   protected TextBox centerDec;
   protected TextBox radius;
   protected TextBox bv_low;
   protected TextBox bv_high;
   protected TextBox ub_low;
   protected TextBox ub_high;
   protected TextBox faintvLimit;
   protected TextBox scale;
   protected Hashtable ddls;
   protected Hashtable ddlColumnRefs;
   protected Button Button1;
   protected RadioButtonList RadioButtonList1;
   protected RadioButtonList orderby;
   private string prevText = "";
   protected Label g_err_label;
   protected Button Button2;
   protected Button Button3;
   protected Button Button5;
   protected Button Button4;
   protected Button Button7;
   
   /// <summary>
   /// Runs on every request, first load and postback alike, so the tab indexes set here and the
   /// blanking of scale happen each time; scale is only filled again if buildFrom runs on this
   /// request.
   /// </summary>
   private void Page_Load(object sender, System.EventArgs e)
   {  
    // Check to see if we're being called from external query sys.
    string cmd = Request.Params["cmd"];
    // A non-empty cmd parameter prefills SqlBox; on a first load this text survives only if SqlBox
    // is not read-only, because the read-only branch below clears it.
    if (cmd != null && cmd.Length > 0)
    {
      SqlBox.Text = cmd;
      UpdateInvisibleText();
    }
    
    scale.Text = "";
    
    // Init these.
    initddls();

    RadioButtonList1.AutoPostBack = true;
    centerRA.AutoPostBack    = false;
    centerRA.TabIndex        = 1;
    centerDec.AutoPostBack   = false;
    centerDec.TabIndex       = 2;
    radius.AutoPostBack    = false;
    radius.TabIndex        = 6;
    faintvLimit.AutoPostBack = false;
    faintvLimit.TabIndex     = 11;
    Objids.AutoPostBack      = false;
    Objids.TabIndex          = 20;
    radec.AutoPostBack       = false;
    radec.TabIndex           = 21;
    Magnitudes.AutoPostBack  = false;
    Magnitudes.TabIndex      = 24;
    magerrors.AutoPostBack   = false;
    magerrors.TabIndex       = 25;
    uvbMagnitudes.AutoPostBack = false;
    uvbMagnitudes.TabIndex   = 27;
    uvbmagerrors.AutoPostBack  = false;
    uvbmagerrors.TabIndex    = 28;
    distance.AutoPostBack    = false;
    distance.TabIndex        = 33;
    // Makes a client-side click on Button3 post back with SqlBox as the event target, using the
    // script reference ASP.NET generates.
    Button3.Attributes.Add("onclick",this.Page.GetPostBackEventReference(SqlBox));

    
    if (!this.Page.IsPostBack)
    {
      loadDefaults();
      if (SqlBox.ReadOnly)
      {
        SqlBox.Text = "";
        Button2.Enabled=false;
      }
    }
    else 
    {
      // On postback a read-only box keeps its text only once Button4 is enabled, which showQuery
      // does on the first build; before that any posted text is dropped. Button2 stays disabled
      // whenever the box is read-only.
      if (SqlBox.ReadOnly)
      {
        if (!Button4.Enabled) SqlBox.Text = "";
        Button2.Enabled=false;
      }
    }
    UpdateInvisibleText();
   }
  
   private void loadDefaults() 
   {
    Objids.Checked = true;     
    radec.Checked = true; 
    bv_low.Text="0.3";
    bv_high.Text="1";
   }
  
   private void initddls()
   {
     ddls = new Hashtable();
     ddlColumnRefs = new Hashtable(); 
   }
    
   protected double hms2deg(string s, char c)
   {
     string[] parts = s.Split(c);
     return 15.0 * Convert.ToDouble(parts[0]) + Convert.ToDouble(parts[1])/4.0 + Convert.ToDouble(parts[2])/240.0;
   }
   protected double dms2deg(string s, char c)
   {
     string[] parts = s.Split(c);
     // take care of a negative dec --when sexidecimal doesn't show sign.
     // must use degree of precision to get this right.
     if ( s.IndexOf("-") == 0 )
       return -(-1.0 * Convert.ToDouble(parts[0]) + Convert.ToDouble(parts[1])/60.0 + Convert.ToDouble(parts[2])/3600.0);
     else
       return   1.0 * Convert.ToDouble(parts[0]) + Convert.ToDouble(parts[1])/60.0 + Convert.ToDouble(parts[2])/3600.0;
   }
   protected string parseRA(string sRA)
   {
    string ra;
    Regex blankSexigesimal=new Regex(@"[0-9] [0-9]");
    if (sRA.LastIndexOf(":") > -1) {
      ra = Convert.ToString(hms2deg(sRA,':'));
    }
    else if (blankSexigesimal.IsMatch(sRA)) {
      ra = Convert.ToString(hms2deg(sRA,' '));
    }
    else
      ra = sRA;
    return ra;
   }
   protected string parseDec(string sDec)
   {
    string dec;
    Regex blankSexigesimal=new Regex(@"[0-9] [0-9]");

    // Same dispatch as parseRA, but through dms2deg so the leading minus is honoured.
    if (sDec.LastIndexOf(":") > -1) {
      dec = Convert.ToString(dms2deg(sDec,':'));
    }
    else if (blankSexigesimal.IsMatch(sDec)) {
      dec = Convert.ToString(dms2deg(sDec,' '));
    }
    else
      dec  = sDec;
    return dec;
   }


   private string buildSelect()
   {
    // Adds one clause per ticked checkbox in a fixed order, separated by comma and newline; with
    // no box ticked the result is just "select ". The johnson_v and colour columns are computed
    // from the u, g, r and i columns of the row bound to s.
    ArrayList l = new ArrayList();
    if (Objids.Checked) l.Add("dbo.fIAUfromEq(s.ra,s.dec) as IAUname");
    if (radec.Checked) l.Add("s.ra, s.dec");
    if (uvbMagnitudes.Checked) l.Add("(s.g - 0.59*(s.g-s.r) - 0.01) as johnson_v, (0.98*(s.g-s.r) + 0.22) as 'b-v', (0.78*(s.u-s.g) - 0.88 ) as 'u-b', (1.09*(s.r-s.i) + 0.22) as 'v-r<sub>c</sub>', (1.00*(s.r-s.i) + 0.21) as 'r<sub>c</sub>-i<sub>c</sub>'");
    if (uvbmagerrors.Checked) l.Add("sqrt(s.err_g*s.err_g+s.err_r*s.err_r+0.01*0.01) as err_johnson_v");
    if (Magnitudes.Checked) l.Add(  "s.u, s.g, s.r, s.i, s.z"      );
    if (magerrors.Checked) l.Add(   "s.err_u, s.err_g, s.err_r, s.err_i, s.err_z");
    if (distance.Checked) l.Add(    "n.distance as distance");
    string ret = "select ";
    for(int i = 0 ; i < l.Count; i++) {
      if (i!=0 && i < l.Count) ret += ", \n";
      ret += l[i];
    }
    return ret;
  }

   private string buildSelectForImageList()
   {
     // Fixed column list for the image-list query: objid renamed to name, then ra and dec, all on
     // one line.
     ArrayList l = new ArrayList();
     l.Add("s.objid as name");
     l.Add("s.ra, s.dec");
     string ret = "select ";
     for(int i = 0 ; i < l.Count; i++) {
       if (i!=0 && i < l.Count) ret += ", ";
       ret += l[i];
     }
     return ret;
   }



   private string buildFrom()
   {
     string radiusText;
     // An empty radius falls back to 20. When it parses, scale is set to 0.234375 times the
     // radius, so 20 gives 4.6875; an unparsable radius leaves scale blank but still goes into the
     // query as typed.
     if (radius.Text == "") radiusText="20"; else radiusText = radius.Text;
     double radiusArcmin;
     if (Double.TryParse(radiusText, out radiusArcmin)) {
       double arcminPerPixelMag = 0.234375*radiusArcmin;
       scale.Text=arcminPerPixelMag.ToString();
     }
     // a position typed as h:m:s / d:m:s (or with blanks) goes into the query in degrees, a malformed one as typed
     string ra = centerRA.Text, dec = centerDec.Text;
     // Both conversions share one try, so if parseDec throws after parseRA succeeded, ra stays
     // converted and dec stays as typed.
     try { ra = parseRA(ra); dec = parseDec(dec); } catch (Exception) { }

     ArrayList l = new ArrayList();
     l.Add("star s");
     // s is bound to the star table and n to the rows returned by dbo.fgetNearByObjEq for the
     // centre and radius; buildWhere joins the two on objid.
     l.Add("dbo.fgetNearByObjEq("+ra+","+dec+","+radiusText+") n");
     string ret = "from ";
     for(int i = 0 ; i < l.Count; i++) {
       if (i!=0 && i < l.Count) ret += ", ";
       ret += l[i];
     }
     return ret;
   }
  
   /// <summary>
   /// Both bounds give an inclusive BETWEEN, a single bound gives a strict &gt; or &lt;, and two
   /// empty boxes give an empty string that the caller skips. With the defaults 0.3 and 1 the b-v
   /// term becomes "(expr BETWEEN 0.3 AND 1)" followed by a newline.
   /// </summary>
   private string buildMag(string mag, TextBox t_low, TextBox t_high)
   {
    string ret;
    string lowLim = t_low.Text.Trim();
    string highLim = t_high.Text.Trim();
    if (lowLim.Length > 0 && highLim.Length > 0)
    {
      ret = "(" + mag + " BETWEEN " + lowLim + " AND " + highLim + ")\n";
    }
    else if (lowLim.Length > 0)
    {
      ret = mag + " > " + lowLim + "\n";
    }
    else if (highLim.Length > 0)
    {
      ret = mag + " < " + highLim + "\n";
    }
    else ret = ""; // Nothing
    return ret;
   }

   private string buildWhere()
   {
    string faintvLim;
    // An empty faint limit defaults to 18, so the query keeps only rows whose derived V magnitude
    // is below 18.
    if (faintvLimit.Text=="") faintvLim = "18"; else faintvLim = faintvLimit.Text;

    ArrayList l = new ArrayList();
    l.Add("s.objid=n.objid");
    l.Add("(s.g - 0.59*(s.g-s.r) - 0.01) < " + faintvLim);
    TextBox[] l_tb =  {bv_low,ub_low};
    TextBox[] h_tb =  {bv_high,ub_high};
    string[] mags = {"(0.98*(s.g-s.r) + 0.22)", "(0.78*(s.u-s.g) - 0.88)",};
    string ret;
    // Index i pairs the low box, high box and expression at the same position, so the three arrays
    // must stay the same length and order.
    for(int i = 0 ; i < 2; i++) {
      string mag = mags[i];
      ret = buildMag(mag, l_tb[i],h_tb[i]);
      if (ret.Length > 0) l.Add(ret);
    }

    // Bring it all together into a string.
    string where = "";
    // The objid join and the faint-limit term are always added, so the result always starts with
    // "where " and its terms are joined with " and ".
    if (l.Count > 0)
    {
      where += "where ";
    }
    for(int i = 0 ; i < l.Count; i++) {
      if (i!=0 && i < l.Count) where += " and ";
      where += l[i];
    }
    return where;
   }

   private string buildOrder()
   {
     // Only the "distance" and "vmagsort" choices add a sort column; any other value leaves the
     // bare "order by " text.
     string ret = "order by ";
     if (orderby.SelectedItem.Value.CompareTo("distance")==0) ret += "n.distance"; 
     if (orderby.SelectedItem.Value.CompareTo("vmagsort")==0) ret += "s.g";
     return ret;
   }


   protected void buildSql(Object sender, EventArgs e)
   {
    // Joins the four sections with newlines and then refreshes the derived link so it matches the
    // new query.
    SqlBox.Text = buildSelect() +
      "\n" + buildFrom() +
      "\n" + buildWhere()+
      "\n" + buildOrder();
    UpdateInvisibleText();
   }
  
   protected void showQuery(Object sender, EventArgs e)
   {
    Button1.Text = "Update Query";
    // Enabling Button4 is what lets a read-only SqlBox keep its text across later postbacks in
    // Page_Load.
    Button4.Enabled = true;
    buildSql(sender, e);
   }

   protected void enableControls(bool val)
   {
    // Switches the builder inputs on or off together and reassigns their tab order.
    Button1.Enabled = val;      
    centerRA.Enabled = val;
    centerRA.TabIndex    = 3;    
    centerDec.Enabled = val;
    centerDec.TabIndex   = 4;
    radius.Enabled    = val;
    radius.TabIndex      = 5;
    bv_low.Enabled        = val;
    bv_high.Enabled       = val;
    Objids.Enabled        = val;
    Objids.TabIndex       = 20;
    distance.Enabled      = val;
    distance.TabIndex     = 22;
    radec.Enabled         = val;
    radec.TabIndex        = 24;
    faintvLimit.Enabled   = val;
    faintvLimit.TabIndex = 44;
    uvbMagnitudes.Enabled   = val;
    uvbMagnitudes.TabIndex    = 55;
    Magnitudes.Enabled    = val;
    Magnitudes.TabIndex   = 25;
    magerrors.Enabled     = val;
    magerrors.TabIndex    = 26;
    uvbmagerrors.Enabled  = val;
    uvbmagerrors.TabIndex = 27;
   }
  
   protected void enableEdit(Object sender, EventArgs e)
   {
    // The label decides the direction: "Edit Query" makes SqlBox writable and disables the builder
    // controls, while any other label makes it read-only again. UpdateInvisibleText reads the
    // where clause from the box only while it is writable.
    if (Button4.Text=="Edit Query")
    {
      Button4.Text = "Done Edit";
      SqlBox.ReadOnly = false;
      enableControls(false);
      EditQueryStatus = "NotEdited";
    }
    else
    {
      Button4.Text = "Edit Query";
      SqlBox.ReadOnly = true;
      EditQueryStatus = "DoneEdit";
    }
    Button7.Enabled=true;
   }

  
   protected void resetForm(Object sender, EventArgs e)
   {
    Page_Load(sender, e);
    // Clearing ViewState and redirecting to default.aspx makes the browser issue a fresh request,
    // so no posted value carries over.
    ViewState.Clear();
    Response.Redirect("default.aspx");
   }
  
   //
   // Implement Imagelist buttons here.
   //
   
   protected string UpdateInvisibleText()
   {
    // Records the selected output format in SkyServerText and recomputes ImageListText; because it
    // calls buildFrom, it also refreshes scale.
    SkyServerText = RadioButtonList1.SelectedItem.Value;
    ImageListText = buildSelectForImageList() + "\n" + buildFrom() + "\n";
    string where;
    if (!SqlBox.ReadOnly)
    {
      // Get the actual text box "where" string.
      int where_offset;
      // The search is case-sensitive and takes everything from the first "where" to the end,
      // including any order by clause; a box with no lowercase "where" contributes no condition.
      where_offset = SqlBox.Text.IndexOf("where",0);
      if (where_offset >= 0)
        where = SqlBox.Text.Substring(where_offset,SqlBox.Text.Length-where_offset);
      else
        where = ""; // didn't find a where

    }
    else
    {
      // Use the generated "where" string.
      where = buildWhere();
    }
    ImageListText += where;
    string imagelistText;
    imagelistText = ImageListFormat + "?target=main&format=";
    imagelistText += RadioButtonList1.SelectedItem.Value;
    imagelistText += "&cmd=";
    string t;
    t = ImageListText.Replace('\n',' ');
    t = t.Replace('\r',' ');
    imagelistText += t;
    imagelistText += "&url=";
    imagelistText += ShowImageList;
    // ImageListText ends up as a relative chart link carrying the typed RA and Dec text,
    // URL-encoded, with fixed opt and scale parameters; this is the value kept in the field and
    // returned.
    ImageListText = "../chart/chart.asp?ra="+Server.UrlEncode(centerRA.Text)+"&dec="+Server.UrlEncode(centerDec.Text);
    ImageListText += "&opt=GI";
    ImageListText += "&scale=1";
    return ImageListText;
   }
  
   protected void runSql(Object sender, EventArgs e)
   {
    prevText = SqlBox.Text;
    string url;
    // Sends the box text, URL-encoded, as cmd with the chosen format to the SkyServer URL;
    // Response.Redirect ends the request, so nothing after it runs.
    url = SkyServer + "?format=";
    url += RadioButtonList1.SelectedItem.Value;
    url += "&cmd=";
    string r = Server.UrlEncode(SqlBox.Text);
    r = r.Replace('\r',' ');
    url += r;
    Response.Redirect(url);
   }

   protected void runSqlSyntaxCheck(Object sender, EventArgs e)
   {
    prevText = SqlBox.Text;

    string url;
    // Builds the same request as runSql except for the added syntax=Syntax parameter.
    url = SkyServer + "?syntax=Syntax&format=";
    Response.Write("<h1><font color='white'>"+Server.HtmlEncode(RadioButtonList1.SelectedItem.Value)+"</font></h1>");
    url += RadioButtonList1.SelectedItem.Value;
    url += "&cmd=";

    string r = Server.UrlEncode(SqlBox.Text);
    url += r;
    
    Response.Redirect(url);
   }


   //
   // Implement Query/ImageList: default is Imagelist.
   //
   
   protected void runImageList(Object sender, EventArgs e)
   {
    // Update SqlBox text to construct new place to send it.
    SqlBox.Text = buildSelectForImageList() + "\n" + buildFrom() + "\n" + buildWhere();
        
    string tmp;
    // SqlBox was just replaced with the generated image-list query, which discards any hand edits.
    // The query goes into the target URL raw, with line breaks turned to blanks.
    tmp=ImageListFormat + "?target=main&format=";
    tmp += RadioButtonList1.SelectedItem.Value;
    tmp += "&cmd=";
    string u = SqlBox.Text.Replace('\n',' ');
    u = u.Replace('\r',' ');
    tmp += u;
    tmp += "&url=";
    tmp += ShowImageList;
    
    // The whole target URL is encoded twice, once here and once more when it becomes the query
    // parameter of imagelist.aspx.
    tmp = Server.UrlEncode(tmp);
    
    Response.Redirect("imagelist.aspx"+"?query="+Server.UrlEncode(tmp));
   }
   
   //
   // Implement Finding Chart: open link in a popup window.
   //
   protected void runFindingChart(Object sender, EventArgs e)
   {
     // Redirect to GalaxyZoo splash page- the finding chart is broken.
     Response.Redirect("http://www.galaxyzoo.org");
     
    // Update SqlBox text to construct new place to send it.
    SqlBox.Text = buildSelectForImageList() + "\n" + buildFrom() + "\n" + buildWhere();
        
    string tmp;
    tmp=ImageListFormat + "?target=main&format=";
    tmp += RadioButtonList1.SelectedItem.Value;
    tmp += "&cmd=";
    string u = SqlBox.Text.Replace('\n',' ');
    u = u.Replace('\r',' ');
    tmp += u;
    tmp += "&url=";
    tmp += ShowFindingChart;
    Response.Write("<h1><font color='green'>"+Server.HtmlEncode(tmp)+"</Font></h1>");
    
    tmp = Server.UrlDecode(tmp);
    
    Response.Write("<h1><font color='white'>"+Server.HtmlEncode(tmp)+"</Font></h1>");
    
    Response.Redirect("../chart/chart.asp"+"?query="+Server.UrlEncode(tmp));
   }
  
   #region Web Form Designer generated code
   override protected void OnInit(EventArgs e)
   {
    //
    // CODEGEN: This call is required by the ASP.NET Web Form Designer.
    //
    InitializeComponent();
    base.OnInit(e);
   }
	
   /// <summary>
   /// Required method for Designer support - do not modify
   /// the contents of this method with the code editor.
   /// </summary>
   private void InitializeComponent()
   {    
     this.Load += new System.EventHandler(this.Page_Load);
   }
   #endregion

   private void RadioButtonList1_SelectedIndexChanged(object sender, System.EventArgs e)
   {
	
   }

   private void Button2_Click(object sender, System.EventArgs e)
   {
   }

private void Button3_Click(object sender, System.EventArgs e)
{
		
}
  }
}
