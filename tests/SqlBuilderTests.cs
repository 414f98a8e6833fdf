/*
 * Drives the SQL builder page the way a browser would. Get loads a page and follows redirects by
 * hand, Fields collects what a browser would submit from its inputs and textarea, and Post sends
 * that back with one button pressed and some fields changed. Send turns off automatic redirects,
 * so each test can read the Location a button leads to and then fetch it. The tests check the SQL
 * the form writes for a cone around a fixed position, the CSV rows a run returns, the edit and
 * syntax-check cycle, reset, and the image list redirect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Backend.Tests {
	// The SQL form over HTTP, posted as a browser posts it (its fields and view state).
	public class SqlBuilderTests {
		const string Url = "http://127.0.0.1:10098/sqlbuilder/SqlParser.aspx";
		/// <summary>
		/// The exact text the form must produce, line breaks included, for a 3 arcmin cone at
		/// 181.3, -0.76 with uvbMagnitudes checked.
		/// </summary>
		const string Sql = "select dbo.fIAUfromEq(s.ra,s.dec) as IAUname, \ns.ra, s.dec, \n(s.g - 0.59*(s.g-s.r) - 0.01) as johnson_v, (0.98*(s.g-s.r) + 0.22) as 'b-v', (0.78*(s.u-s.g) - 0.88 ) as 'u-b', (1.09*(s.r-s.i) + 0.22) as 'v-r<sub>c</sub>', (1.00*(s.r-s.i) + 0.21) as 'r<sub>c</sub>-i<sub>c</sub>'"
			+ "\nfrom star s, dbo.fgetNearByObjEq(181.3,-0.76,3) n\nwhere s.objid=n.objid and (s.g - 0.59*(s.g-s.r) - 0.01) < 18 and ((0.98*(s.g-s.r) + 0.22) BETWEEN 0.3 AND 1)\n\norder by n.distance";

		static string Send(string url, string body, out string location) {
			HttpWebRequest q = (HttpWebRequest)WebRequest.Create(url);
			// Redirects are not followed, so the caller sees the Location header; a relative
			// Location is resolved against the request URL.
			q.AllowAutoRedirect = false;
			if (body != null) {
				q.Method = "POST";
				q.ContentType = "application/x-www-form-urlencoded";
				using (StreamWriter w = new StreamWriter(q.GetRequestStream())) w.Write(body);
			}
			using (HttpWebResponse r = (HttpWebResponse)q.GetResponse()) {
				location = r.Headers["Location"] == null ? null : new Uri(new Uri(url), r.Headers["Location"]).AbsoluteUri;
				return new StreamReader(r.GetResponseStream()).ReadToEnd();
			}
		}

		static string Get(string url) {
			string loc, page = Send(url, null, out loc);
			// Follows each redirect in turn until it reaches a response with no Location.
			return loc == null ? page : Get(loc);
		}

		static string Attr(string tag, string a) {
			// Matches only double-quoted attributes that follow a space; an absent attribute gives
			// null.
			Match m = Regex.Match(tag, " " + a + "=\"([^\"]*)\"");
			return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
		}

		// What a browser sends: enabled inputs, checked boxes and radios, the textarea.
		static Dictionary<string, string> Fields(string html) {
			Dictionary<string, string> f = new Dictionary<string, string>();
			foreach (Match m in Regex.Matches(html, "<input[^>]*>")) {
				string tag = m.Value, name = Attr(tag, "name"), type = Attr(tag, "type");
				// Skips unnamed, disabled and submit inputs, and checkboxes and radios that are
				// not checked.
				if (name == null || tag.Contains("disabled") || type == "submit" || (type == "checkbox" || type == "radio") && !tag.Contains("checked")) continue;
				// A checked box with no value sends "on", and any other input without a value
				// sends an empty string.
				f[name] = Attr(tag, "value") ?? (type == "checkbox" ? "on" : "");
			}
			// Only the first textarea is read; its leading line break is trimmed, as a browser
			// drops the newline right after the opening tag.
			f["SqlBox"] = WebUtility.HtmlDecode(Regex.Match(html, "<textarea[^>]*>(.*?)</textarea>", RegexOptions.Singleline).Groups[1].Value).TrimStart('\r', '\n');
			return f;
		}

		// Posts the page with its button pressed and the given name/value pairs changed (null: unchecked).
		static string Post(string page, string button, out string location, params string[] set) {
			Dictionary<string, string> f = Fields(page);
			for (int i = 0; i < set.Length; i += 2)
				if (set[i + 1] == null) f.Remove(set[i]); else f[set[i]] = set[i + 1];
			// The pressed button is sent with its own name as its value.
			f[button] = button;
			return Send(Url, string.Join("&", f.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value))), out location);
		}

		static string Show(string form, string radius, out string page) {
			string loc;
			page = Post(form, "Button1", out loc, "centerRA", "181.3", "centerDec", "-0.76", "radius", radius, "uvbMagnitudes", "on");
			// Returns the SQL the form wrote into its textarea, while page keeps the whole
			// response for later posts.
			return Fields(page)["SqlBox"];
		}

		[Fact]
		public void ShowQueryWritesTheSqlAndRunReturnsTheStarsWithinTheRadius() {
			string form = Get(Url), page, loc;
			// With no radius given, the written SQL uses 20.
			Assert.Contains("fgetNearByObjEq(181.3,-0.76,20) n", Show(form, "", out page));
			Assert.Equal(Sql, Show(form, "3", out page));
			Post(page, "Button3", out loc, "RadioButtonList1", "csv");
			// Running with csv chosen must redirect to the CSV query page.
			Assert.StartsWith("http://127.0.0.1:10098/skyserver/x_sql.aspx?format=csv&cmd=", loc);
			string[] lines = Get(loc).Trim().Split('\n');
			Assert.StartsWith("iauname,ra,dec,johnson_v,b-v,", lines[0].ToLower());
			Assert.True(lines.Length > 1, "no stars found");
			foreach (string line in lines.Skip(1)) {
				// Skip(1) drops the IAU name, so v[0] is ra, v[1] is dec, v[2] is johnson_v and
				// v[3] is b-v.
				double[] v = line.Split(',').Skip(1).Select(double.Parse).ToArray();
				// Great-circle distance from the centre, turned from radians into arcminutes by *
				// 180 / PI * 60.
				double d = Math.Acos(Math.Sin(v[1] * Math.PI / 180) * Math.Sin(-0.76 * Math.PI / 180)
					+ Math.Cos(v[1] * Math.PI / 180) * Math.Cos(-0.76 * Math.PI / 180) * Math.Cos((v[0] - 181.3) * Math.PI / 180)) * 180 / Math.PI * 60;
				// The margin over 3 allows for rounding, and b-v must lie in the query's 0.3 to 1
				// range.
				Assert.True(d <= 3.0001 && v[3] >= 0.3 && v[3] <= 1, line);
			}
			// a position in h:m:s and d:m:s goes into the SQL in degrees; a radius that is no number leaves the form working
			page = Post(form, "Button1", out loc, "centerRA", "12:05:12", "centerDec", "-00:45:36", "radius", "3");
			// 12:05:12 is 12.0867 h, and times 15 that gives 181.3 degrees; -00:45:36 gives -0.76.
			Assert.Contains("fgetNearByObjEq(181.3,-0.76,3) n", Fields(page)["SqlBox"]);
			page = Post(form, "Button1", out loc, "centerRA", "181.3", "centerDec", "-0.76", "radius", "three");
			// The radius text goes into the SQL unchanged.
			Assert.Contains("fgetNearByObjEq(181.3,-0.76,three) n", Fields(page)["SqlBox"]);
		}

		[Fact]
		public void EditQueryTogglesAndTheSyntaxCheckReportsErrors() {
			string page, loc;
			Show(Get(Url), "3", out page);
			// Button4 switches to editing, and the page then offers Done Edit.
			string edit = Post(page, "Button4", out loc);
			Assert.Contains("Done Edit", edit);
			Assert.Contains("NotEdited", edit);
			Post(edit, "Button7", out loc, "SqlBox", "select s.ra fromm star s");
			// The syntax check redirects with its verdict in the query string, and the fetched
			// page starts with SQL error.
			Assert.Contains("syntax=Syntax", loc);
			Assert.StartsWith("SQL error", Get(loc).Trim());
			// Posting the edit page unchanged checks a valid query.
			Post(edit, "Button7", out loc);
			Assert.Equal("Syntax OK", Get(loc).Trim());
			string done = Post(edit, "Button4", out loc);
			// Pressing Button4 again turns the label back to Edit Query.
			Assert.Contains("value=\"Edit Query\"", done);
			Assert.Contains("DoneEdit", done);
		}

		[Fact]
		public void ResetGivesTheEmptyFormAndImageListRedirectsWithTheQuery() {
			string page, loc;
			Show(Get(Url), "3", out page);
			// Reset redirects to a page whose query box and centre field are empty.
			Post(page, "Button6", out loc);
			Dictionary<string, string> f = Fields(Get(loc));
			Assert.Equal("", f["SqlBox"]);
			Assert.Equal("", f["centerRA"]);
			Post(page, "Button5", out loc);
			Match q = Regex.Match(loc, "/sqlbuilder/imagelist.aspx\\?query=(.*)$");
			Assert.True(q.Success, loc);
			Assert.Equal("http://127.0.0.1:10098/skyserver/imagelist.aspx?target=main&format=html&cmd=select s.objid as name, s.ra, s.dec from star s, dbo.fgetNearByObjEq(181.3,-0.76,3) n where s.objid=n.objid and (s.g - 0.59*(s.g-s.r) - 0.01) < 18 and ((0.98*(s.g-s.r) + 0.22) BETWEEN 0.3 AND 1) &url=true",
				WebUtility.UrlDecode(WebUtility.UrlDecode(q.Groups[1].Value)));
		}
	}
}
