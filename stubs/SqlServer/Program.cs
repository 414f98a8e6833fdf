// Stand-in for SQL Server (none can be had here): a TDS 7.4 listener on 127.0.0.1:1433 for System.Data.SqlClient
// that runs each statement on PostgreSQL 15 through Npgsql, one PostgreSQL session per client connection,
// database = the LOGIN7 database (Initial Catalog), user and password taken as given. It rewrites only the
// T-SQL the project sends (batches, declare/set @v, #temp tables, top n, [ident], exec, row numbering, ...).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Npgsql;

class StandIn {
	static readonly string PG = Environment.GetEnvironmentVariable("STANDIN_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres";
	static readonly CultureInfo IC = CultureInfo.InvariantCulture;
	static readonly byte[] Coll = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

	static void Main(string[] args) {
		var l = new TcpListener(IPAddress.Loopback, args.Length > 0 ? int.Parse(args[0]) : 1433);
		l.Start();
		for (;;) {
			var c = l.AcceptTcpClient(); c.NoDelay = true;
			new Thread(() => {
				try { new StandIn(c.GetStream()).Run(); } catch (Exception e) { Console.Error.WriteLine(e.Message); }
				finally { c.Close(); }
			}) { IsBackground = true }.Start();
		}
	}

	Stream s; NpgsqlConnection pg; int pkt = 4096, pos; bool inTx; long txId; byte[] b;
	readonly Dictionary<string, string> vars = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
	readonly MemoryStream o = new MemoryStream(); readonly BinaryWriter w;
	StandIn(Stream st) { s = st; w = new BinaryWriter(o); }

	// TDS packets
	byte[] Read(out int type, out int status) {
		var m = new MemoryStream(); var h = new byte[8]; type = -1; status = 0;
		for (;;) {
			if (!Fill(h)) return null;
			if (type < 0) { type = h[0]; status = h[1]; }
			var d = new byte[(h[2] << 8 | h[3]) - 8];
			if (!Fill(d)) return null;
			m.Write(d, 0, d.Length);
			if ((h[1] & 1) != 0) return m.ToArray();
		}
	}
	bool Fill(byte[] d) { for (int n = 0, k; n < d.Length; n += k) if ((k = s.Read(d, n, d.Length - n)) <= 0) return false; return true; }
	void Send() {
		var d = o.ToArray(); o.SetLength(0); int n = 0;
		do {
			int k = Math.Min(pkt - 8, d.Length - n);
			var f = new byte[k + 8];
			new byte[] { 4, (byte)(n + k >= d.Length ? 1 : 0), (byte)((k + 8) >> 8), (byte)(k + 8), 0, 0, 1, 0 }.CopyTo(f, 0);
			Array.Copy(d, n, f, 8, k); s.Write(f, 0, f.Length); n += k;
		} while (n < d.Length);
	}

	void Run() {
		try {
			for (;;) {
				var p = Read(out int t, out int st);
				if (p == null) return;
				try {
					if (t == 0x12) w.Write(new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 12, 0, 15, 0xA0, 0, 0, 2, 0, 0 });
					else if (t == 0x10) { if (!Login(p)) { Send(); return; } }
					else {
						if ((st & 0x18) != 0) Reset();
						b = p; pos = p.Length >= 4 ? BitConverter.ToInt32(p, 0) : 0;
						if (t == 1) Batch(Encoding.Unicode.GetString(p, pos, p.Length - pos));
						else if (t == 3) Rpc();
						else if (t == 14) Tran();
						else Done(t == 6 ? 0x20 : 0, 0);
					}
				} catch (Exception e) { Error((e as PostgresException)?.MessageText ?? e.Message, 50000); Done(2, 0); }
				Send();
			}
		} finally { pg?.Dispose(); }
	}

	bool Login(byte[] p) {
		int ps = BitConverter.ToInt32(p, 8);
		pkt = ps < 512 ? 4096 : Math.Min(ps, 32767);
		// Only the database name is read from the login, and the user name and password in it are
		// never checked. The session always runs as the user in the PG connection string, whereas
		// SQL Server rejects a login it does not know.
		string db = Encoding.Unicode.GetString(p, BitConverter.ToUInt16(p, 68), BitConverter.ToUInt16(p, 70) * 2).ToLowerInvariant();
		try { pg = new NpgsqlConnection(PG + ";Database=" + db + ";Pooling=false;Command Timeout=0"); pg.Open(); }
		catch (Exception e) { Error("Cannot open database \"" + db + "\" requested by the login. " + e.Message, 4060); Done(2, 0); return false; }
		Env(1, db, "master");
		w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(Coll); w.Write((byte)0);
		Env(4, pkt.ToString(IC), "4096");
		string prog = "Microsoft SQL Server";
		w.Write((byte)0xAD); w.Write((ushort)(10 + prog.Length * 2)); w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 });
		BVar(prog); w.Write(new byte[] { 12, 0, 0x0F, 0xA0 });
		Done(0, 0);
		return true;
	}

	void Reset() {
		if (inTx) { Exec("ROLLBACK"); inTx = false; }
		Exec("DISCARD TEMP"); vars.Clear();
	}

	// transaction manager request: 5 begin, 7 commit, 8 rollback
	void Tran() {
		int t = BitConverter.ToUInt16(b, pos);
		if (t == 5) Begin();
		else if (t == 7 || t == 8) {
			Exec(t == 7 ? "COMMIT" : "ROLLBACK"); inTx = false;
			w.Write((byte)0xE3); w.Write((ushort)11); w.Write((byte)(t == 7 ? 9 : 10)); w.Write((byte)0); w.Write((byte)8); w.Write(txId);
			int f = pos + 3 + 2 * b[pos + 2];
			if (f < b.Length && (b[f] & 1) != 0) Begin();
		}
		Done(0, 0);
	}
	void Begin() {
		Exec("BEGIN"); inTx = true; txId++;
		w.Write((byte)0xE3); w.Write((ushort)11); w.Write((byte)8); w.Write((byte)8); w.Write(txId); w.Write((byte)0);
	}

	// RPC: sp_executesql @stmt, @params, @p...
	void Rpc() {
		int n = U16();
		string proc = n == 0xFFFF ? (U16() == 10 ? "sp_executesql" : "?") : Txt(n * 2);
		pos += 2;
		var ps = new List<KeyValuePair<string, object>>();
		while (pos < b.Length) { string name = Txt(b[pos++] * 2); pos++; ps.Add(new KeyValuePair<string, object>(name, Val())); }
		// Only sp_executesql is run, whereas SQL Server runs any stored procedure called by RPC.
		if (!proc.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase)) throw new Exception("The stand-in runs only sp_executesql, not " + proc);
		// The @params declaration in ps[1] is not read. Each value becomes literal SQL text
		// through Lit and is pasted in wherever its name appears, where SQL Server binds the
		// values as typed parameters.
		for (int k = 2; k < ps.Count; k++) vars[ps[k].Key] = Lit(ps[k].Value);
		Batch((string)ps[0].Value);
	}
	int U16() { pos += 2; return BitConverter.ToUInt16(b, pos - 2); }
	string Txt(int n) { pos += n; return Encoding.Unicode.GetString(b, pos - n, n); }
	byte[] Bytes(int n) { pos += n; return b.Skip(pos - n).Take(n).ToArray(); }
	object Val() {
		int t = b[pos++];
		switch (t) {
			case 0x26: case 0x6D: case 0x68: case 0x6F: case 0x24: {
				pos++; int len = b[pos++];
				if (len == 0) return null;
				var d = Bytes(len);
				if (t == 0x26) return len == 1 ? d[0] : len == 2 ? BitConverter.ToInt16(d, 0) : len == 4 ? BitConverter.ToInt32(d, 0) : (object)BitConverter.ToInt64(d, 0);
				if (t == 0x6D) return len == 4 ? BitConverter.ToSingle(d, 0) : (object)BitConverter.ToDouble(d, 0);
				if (t == 0x68) return d[0] != 0;
				if (t == 0x24) return new Guid(d).ToString();
				var d0 = new DateTime(1900, 1, 1);
				return len == 4 ? d0.AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2))
					: d0.AddDays(BitConverter.ToInt32(d, 0)).AddTicks(BitConverter.ToUInt32(d, 4) * TimeSpan.TicksPerSecond / 300);
			}
			case 0x6A: case 0x6C: {
				pos += 2; int scale = b[pos++], len = b[pos++];
				if (len == 0) return null;
				var d = Bytes(len);
				string v = new System.Numerics.BigInteger(d.AsSpan(1), true).ToString().PadLeft(scale + 1, '0');
				return new Raw((d[0] == 0 ? "-" : "") + v.Insert(v.Length - scale, "."));
			}
			case 0x2A: {
				int scale = b[pos++], len = b[pos++];
				if (len == 0) return null;
				var d = Bytes(len); long tm = 0;
				for (int i = len - 4; i >= 0; i--) tm = tm * 256 + d[i];
				int days = d[len - 3] | d[len - 2] << 8 | d[len - 1] << 16;
				return new DateTime(1, 1, 1).AddDays(days).AddTicks(tm * (long)Math.Pow(10, 7 - scale));
			}
			case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: {
				int max = U16();
				if (t != 0xA5 && t != 0xAD) pos += 5;
				byte[] d;
				if (max != 0xFFFF) { int len = U16(); d = len == 0xFFFF ? null : Bytes(len); }
				else if (BitConverter.ToUInt64(b, pos) == ulong.MaxValue) { pos += 8; d = null; }
				else { pos += 8; var m = new List<byte>(); for (int k; (k = (int)BitConverter.ToUInt32(b, pos)) > 0;) { pos += 4; m.AddRange(Bytes(k)); } pos += 4; d = m.ToArray(); }
				if (d == null) return null;
				return t == 0xA5 || t == 0xAD ? d : t >= 0xE7 ? Encoding.Unicode.GetString(d) : (object)Encoding.UTF8.GetString(d);
			}
		}
		throw new Exception("The stand-in does not read parameters of TDS type 0x" + t.ToString("X2"));
	}
	class Raw { public string S; public Raw(string s) { S = s; } }

	static string Lit(object v) {
		switch (v) {
			case null: return "NULL";
			case string x: return "'" + x.Replace("'", "''") + "'";
			case bool x: return x ? "true" : "false";
			case double x: return "('" + x.ToString("R", IC) + "'::float8)";
			case float x: return "('" + x.ToString("R", IC) + "'::float4)";
			case decimal x: return "(" + x.ToString(IC) + ")";
			case DateTime x: return "'" + x.ToString("yyyy-MM-dd HH:mm:ss.fffffff", IC) + "'";
			case byte[] x: return "'\\x" + Convert.ToHexString(x) + "'::bytea";
			case Raw x: return "(" + x.S + ")";
			case DBNull _: return "NULL";
		}
		return "(" + Convert.ToString(v, IC) + ")";
	}

	// batches
	static readonly Regex Tok = new Regex(@"\s+|--[^\n]*|/\*[\s\S]*?\*/|N?'(?:[^']|'')*'|\[[^\]]*\]|""[^""]*""|[@#]*[A-Za-z_][\w$#@]*|(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?|<>|!=|<=|>=|\|\||.");
	static List<string> Tokens(string q) => Tok.Matches(q).Select(m => m.Value).Where(v => !char.IsWhiteSpace(v[0]) && !v.StartsWith("--") && !v.StartsWith("/*")).ToList();
	static bool Is(string x, string k) => string.Equals(x, k, StringComparison.OrdinalIgnoreCase);
	static readonly string[] Starts = { "declare", "set", "select", "insert", "update", "create", "drop", "exec", "execute", "delete", "alter", "truncate" };

	static List<List<string>> Split(List<string> t) {
		var r = new List<List<string>>(); var c = new List<string>(); int d = 0;
		foreach (var x in t) {
			if (d == 0 && c.Count > 0 && (x == ";" || Starts.Any(k => Is(x, k)) && !Cont(c, x.ToLowerInvariant()))) { r.Add(c); c = new List<string>(); }
			if (x == ";" && d == 0) continue;
			if (x == "(") d++; else if (x == ")") d--;
			c.Add(x);
		}
		if (c.Count > 0) r.Add(c);
		return r;
	}
	static bool Cont(List<string> c, string x) {
		string f = c[0].ToLowerInvariant(), p = c[c.Count - 1].ToLowerInvariant();
		if (x == "select") return p == "union" || p == "all" || p == "except" || p == "intersect"
			|| f == "insert" && !c.Any(y => Is(y, "select") || Is(y, "values") || Is(y, "exec")) || f == "create" && c.Any(y => Is(y, "as"));
		if (x == "exec" || x == "execute") return f == "insert";
		return x == "set" && f == "update" && !c.Any(y => Is(y, "set"));
	}

	void Batch(string sql) {
		var po = Regex.Match(sql, @"^\s*set\s+parseonly\s+on\b", RegexOptions.IgnoreCase);
		foreach (var t in Split(Tokens(po.Success ? sql.Substring(po.Length) : sql))) {
			if (!po.Success) Stmt(t);
			else if (!Is(t[0], "declare") && !Is(t[0], "set")) Exec("DO $pq$BEGIN IF false THEN " + Rewrite(t) + "; END IF; END$pq$");
		}
		Done(0, 0);
	}

	void Stmt(List<string> t) {
		string f = t[0].ToLowerInvariant();
		if (f == "declare") { int e = t.IndexOf("="); vars[t[1]] = e < 0 ? "NULL" : Eval(t.Skip(e + 1).ToList()); }
		else if (f == "set") { if (t[1][0] == '@') vars[t[1]] = Eval(t.Skip(3).ToList()); }
		else if (f == "update" && t.Count > 5 && Is(t[2], "set") && t[3][0] == '@') {
			// update #t set @id=@id+1, pk=@id: numbers the rows from @id+1 on
			string tb = Rewrite(t.GetRange(1, 1)), col = t[t.IndexOf(",") + 1];
			vars.TryGetValue(t[3], out var s0);
			Q("update " + tb + " set " + col + " = q.n from (select ctid c, coalesce(" + (s0 ?? "NULL") + ",0) + row_number() over () n from " + tb + ") q where " + tb + ".ctid = q.c");
		}
		else if (f == "exec" || f == "execute") Q("select * from " + Call(t.Skip(1).ToList()));
		else if (f == "insert" && t.FindIndex(x => Is(x, "exec") || Is(x, "execute")) is int k && k > 0) Q(Rewrite(t.GetRange(0, k)) + " select * from " + Call(t.Skip(k + 1).ToList()));
		else Q(Rewrite(t));
	}
	string Call(List<string> t) {
		int n = t.Count > 1 && t[1] == "." ? 3 : 1;
		return string.Join(".", t.Take(n).Where(x => x != ".")) + "(" + (t.Count > n ? Rewrite(t.Skip(n).ToList()) : "") + ")";
	}
	string Eval(List<string> t) {
		using (var c = new NpgsqlCommand("select " + Rewrite(t), pg)) return Lit(c.ExecuteScalar());
	}

	static readonly Dictionary<string, string> Types = new Dictionary<string, string> {
		{ "nvarchar", "varchar" }, { "nchar", "char" }, { "ntext", "text" }, { "datetime", "timestamp" }, { "datetime2", "timestamp" },
		{ "smalldatetime", "timestamp" }, { "tinyint", "smallint" }, { "bit", "boolean" }, { "float", "float8" } };
	static string Quote(string n) => "\"" + (Regex.IsMatch(n, @"^\w+$") ? n.ToLowerInvariant() : n) + "\"";

	string Rewrite(List<string> t0) {
		var t = new List<string>(t0); bool create = Is(t[0], "create"), ins = Is(t[0], "insert");
		for (int i = 1; i < t.Count; i++) {
			if (i < t.Count - 1 && Is(t[i], "top") && (Is(t[i - 1], "select") || Is(t[i - 1], "distinct") || Is(t[i - 1], "all"))) {
				// select top n ... -> select ... limit n, at the end of that select
				string n = t[i + 1]; t.RemoveRange(i, 2); int d = 0, j = i;
				for (; j < t.Count; j++) {
					if (t[j] == "(") d++;
					else if (t[j] == ")" && --d < 0) break;
					else if (d == 0 && (Is(t[j], "union") || Is(t[j], "except") || Is(t[j], "intersect"))) break;
				}
				t.Insert(j, "limit " + n);
			}
			if (create && Is(t[i], "max") && t[i - 1] == "(" && i + 1 < t.Count && t[i + 1] == ")") { t[i - 2] = "text"; t.RemoveRange(i - 1, 3); i -= 2; }
		}
		var sb = new StringBuilder();
		for (int i = 0; i < t.Count; i++) {
			string x = t[i], l = x.ToLowerInvariant(), p = i > 0 ? t[i - 1].ToLowerInvariant() : "";
			if (x[0] == '@' && vars.TryGetValue(x, out var v)) x = v;
			else if (x[0] == '#') x = (p == "into" && !ins ? "temp " : "") + Quote(x);
			else if (x[0] == '[' || x[0] == '"') x = Quote(x.Substring(1, x.Length - 2));
			else if (x[0] == '\'' && p == "as") x = "\"" + x.Substring(1, x.Length - 2).Replace("''", "'") + "\"";
			else if (x.StartsWith("N'")) x = x.Substring(1);
			else if (l == "like") x = "ilike";
			else if (l == "information_schema" && i + 2 < t.Count && t[i + 1] == ".") { x = "dbo"; t[i + 2] = "is_" + t[i + 2].ToLowerInvariant(); }
			else if (create && l == "table" && i + 1 < t.Count && t[i + 1][0] == '#') x = "temp table";
			else if (create && Types.TryGetValue(l, out var ty)) x = ty;
			if (sb.Length > 0 && x != "." && p != ".") sb.Append(' ');
			sb.Append(x);
		}
		return sb.ToString();
	}

	void Exec(string sql) { using (var c = new NpgsqlCommand(sql, pg)) c.ExecuteNonQuery(); }

	// runs one statement and writes its rows: COLMETADATA, ROW..., DONE
	void Q(string sql) {
		if (inTx) Exec("SAVEPOINT s");
		long n = 0, mark = o.Length;
		try {
			using (var c = new NpgsqlCommand(sql, pg))
			using (var r = c.ExecuteReader()) {
				int k = r.FieldCount;
				if (k > 0) {
					var ty = new char[k];
					w.Write((byte)0x81); w.Write((ushort)k);
					for (int i = 0; i < k; i++) {
						Type ft = r.GetFieldType(i);
						// decimal columns are sent as float, and any type not listed here, byte
						// arrays included, is sent as nvarchar(max) text. SQL Server sends each
						// column in its own type.
						char y = ty[i] = ft == typeof(int) ? '4' : ft == typeof(long) ? '8' : ft == typeof(short) ? '2' : ft == typeof(double) || ft == typeof(decimal) ? 'd'
							: ft == typeof(float) ? 'f' : ft == typeof(bool) ? 'b' : ft == typeof(DateTime) ? 't' : 's';
						w.Write(0u); w.Write((ushort)1);
						if (y == 's') { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Coll); }
						else { w.Write((byte)(y == 'd' || y == 'f' ? 0x6D : y == 'b' ? 0x68 : y == 't' ? 0x6F : 0x26)); w.Write((byte)(y == 'f' ? 4 : y == 'b' ? 1 : y == '2' ? 2 : y == '4' ? 4 : 8)); }
						string name = r.GetName(i);
						BVar(name == "?column?" ? "" : name);
					}
					while (r.Read()) {
						n++; w.Write((byte)0xD1);
						for (int i = 0; i < k; i++) Cell(r, i, ty[i]);
					}
				} else n = Math.Max(0, r.RecordsAffected);
			}
			if (inTx) Exec("RELEASE SAVEPOINT s");
		} catch { o.SetLength(mark); if (inTx) Exec("ROLLBACK TO SAVEPOINT s"); throw; }
		Done(0x11, n);
	}
	void Cell(NpgsqlDataReader r, int i, char y) {
		if (r.IsDBNull(i)) { if (y == 's') w.Write(ulong.MaxValue); else w.Write((byte)0); return; }
		switch (y) {
			case '2': w.Write((byte)2); w.Write(r.GetInt16(i)); break;
			case '4': w.Write((byte)4); w.Write(r.GetInt32(i)); break;
			case '8': w.Write((byte)8); w.Write(r.GetInt64(i)); break;
			case 'd': w.Write((byte)8); w.Write(r.GetDouble(i)); break;
			case 'f': w.Write((byte)4); w.Write(r.GetFloat(i)); break;
			case 'b': w.Write((byte)1); w.Write((byte)(r.GetBoolean(i) ? 1 : 0)); break;
			case 't':
				var dt = r.GetDateTime(i); w.Write((byte)8);
				w.Write((dt.Date - new DateTime(1900, 1, 1)).Days); w.Write((uint)(dt.TimeOfDay.Ticks * 300 / TimeSpan.TicksPerSecond)); break;
			default:
				var d = Encoding.Unicode.GetBytes(Convert.ToString(r.GetValue(i), IC));
				w.Write((ulong)d.Length);
				if (d.Length > 0) { w.Write(d.Length); w.Write(d); }
				w.Write(0); break;
		}
	}

	// tokens
	void BVar(string x) { w.Write((byte)x.Length); w.Write(Encoding.Unicode.GetBytes(x)); }
	void Env(int type, string nv, string ov) {
		w.Write((byte)0xE3); w.Write((ushort)(3 + 2 * (nv.Length + ov.Length))); w.Write((byte)type); BVar(nv); BVar(ov);
	}
	void Done(int status, long count) { w.Write((byte)0xFD); w.Write((ushort)status); w.Write((ushort)0); w.Write(count); }
	void Error(string msg, int num) {
		if (msg.Length > 4000) msg = msg.Substring(0, 4000);
		string srv = "standin";
		w.Write((byte)0xAA); w.Write((ushort)(4 + 1 + 1 + 2 + 2 * msg.Length + 1 + 2 * srv.Length + 1 + 4));
		w.Write(num); w.Write((byte)1); w.Write((byte)16);
		w.Write((ushort)msg.Length); w.Write(Encoding.Unicode.GetBytes(msg)); BVar(srv); BVar(""); w.Write(1);
	}
}
