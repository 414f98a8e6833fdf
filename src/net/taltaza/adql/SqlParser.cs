/*
 * Turns query text into a selectType tree in two passes. SqlLexer reads the whole reader at once
 * into a list of SqlToken that always ends with one end token, and SqlParser walks that list with
 * a single cursor p, using one method per grammar level from sql() down to Primary(). Conditions
 * nest Or over And over Not over Predicate, so NOT binds tighter than AND and AND tighter than OR.
 * Expressions nest Expr over Term over Unary over Primary in the same way. Each method leaves p on
 * the first token it did not use, errors surface as exceptions, and only a fully consumed query is
 * stored in adqlb.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;

namespace net.taltaza.adql {
	/// <summary>One token: K is 'i' identifier/keyword, 'n' number, 's' string (S without quotes), 'o' operator, 'e' end; P its character position.</summary>
	public class SqlToken {
		/// <summary>
		/// For the end token S stays null, which is why ToString prints "end of query" in that case
		/// instead of S.
		/// </summary>
		public char K;
		public string S;
		/// <summary>
		/// One-based: a token at the very start of the text has P 1.
		/// </summary>
		public int P;
		public override string ToString() { return (K == 'e' ? "end of query" : "'" + S + "'") + " (character " + P + ")"; }
	}

	/// <summary>Cuts the SQL text into tokens.</summary>
	public class SqlLexer {
		/// <summary>
		/// Always ends with exactly one 'e' token, so the parser's cursor has a token to stop on.
		/// </summary>
		public ArrayList Tokens = new ArrayList();
		public SqlLexer(TextReader reader) {
			string s = reader.ReadToEnd();
			int i = 0;
			while (true) {
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				// The token is added before its kind is known so that the end token also gets a
				// position, one past the last character.
				SqlToken t = new SqlToken();
				t.P = i + 1;
				Tokens.Add(t);
				if (i == s.Length) { t.K = 'e'; return; }
				int j = i;
				char c = s[i];
				// '$' may appear after the first character of an identifier but cannot start one.
				if (char.IsLetter(c) || c == '_' || c == '#' || c == '@') {
					while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '#' || s[j] == '@' || s[j] == '$')) j++;
					t.K = 'i';
				} else if (char.IsDigit(c) || c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])) {
					while (j < s.Length && char.IsDigit(s[j])) j++;
					// The fraction digits may be empty, so "5." is a single number token.
					if (j < s.Length && s[j] == '.') for (j++; j < s.Length && char.IsDigit(s[j]); ) j++;
					// An exponent is taken only when a digit, or a sign and a digit, follows the
					// 'e': "1.5e-3" is one token, while in "2e" the 'e' is left to become an
					// identifier.
					if (j + 1 < s.Length && (s[j] == 'e' || s[j] == 'E') && (char.IsDigit(s[j + 1]) || j + 2 < s.Length && (s[j + 1] == '-' || s[j + 1] == '+') && char.IsDigit(s[j + 2])))
						for (j += 2; j < s.Length && char.IsDigit(s[j]); ) j++;
					t.K = 'n';
				} else if (c == '\'') {
					StringBuilder b = new StringBuilder();
					// A doubled quote stands for one quote in the value: 'it''s' gives S it's,
					// because ++j steps past the first quote and the second one is appended.
					for (j++; ; j++) {
						if (j == s.Length) throw new Exception("Syntax error: string starting at character " + t.P + " is not closed");
						if (s[j] == '\'' && (++j == s.Length || s[j] != '\'')) break;
						b.Append(s[j]);
					}
					t.K = 's';
					t.S = b.ToString();
					// j already sits past the closing quote; continue skips the Substring below,
					// which would put the quotes back into S.
					i = j;
					continue;
				} else {
					// Two-character operators are tried first so that "<=" is not split into "<"
					// and "="; the check below needs only the first character, since every pair
					// starts with an allowed one.
					j = i + (i + 1 < s.Length && Array.IndexOf(new string[] { "<=", ">=", "<>", "!=" }, s.Substring(i, 2)) >= 0 ? 2 : 1);
					if ("=<>(),.:;*+-/%!".IndexOf(c) < 0) throw new Exception("Syntax error: unexpected character '" + c + "' at character " + t.P);
					t.K = 'o';
				}
				t.S = s.Substring(i, j - i);
				i = j;
			}
		}
	}

	/// <summary>Holds what SqlParser.sql() read.</summary>
	public class ADQLBuilder {
		/// <summary>
		/// Set only by SqlParser.sql() after a complete parse, and null until then.
		/// </summary>
		internal selectType select;
		public selectType GetSelectType() { return select; }
	}

	/// <summary>A hand-written recursive descent parser of the query SQL (Region and XMATCH included); throws on a syntax error naming the token.</summary>
	public class SqlParser {
		public ADQLBuilder adqlb = new ADQLBuilder();
		ArrayList t;
		int p;
		/// <summary>
		/// Padded with spaces so that IndexOf matches whole words only, and a name such as ORD is
		/// not taken for ORDER; Name() refuses every word listed here.
		/// </summary>
		const string KEYWORDS = " SELECT FROM WHERE AND OR NOT BETWEEN LIKE AS TOP DISTINCT ALL GROUP BY ORDER HAVING ASC DESC ";
		static readonly string[] CMP = { "=", "<>", "!=", "<", ">", "<=", ">=" };
		static readonly string[] AGGREGATES = { "COUNT", "SUM", "AVG", "MIN", "MAX" };

		public SqlParser(SqlLexer lexer) { t = lexer.Tokens; }

		/// <summary>
		/// Clauses must come in the order SELECT, FROM, WHERE, GROUP BY, HAVING, ORDER BY. One
		/// trailing semicolon is allowed and anything after it fails, so adqlb.select is replaced
		/// only when the end token is reached.
		/// </summary>
		public void sql() {
			selectType s = new selectType();
			Expect("SELECT");
			if (Accept("DISTINCT")) {
				s.Allow = new selectionOptionType();
				s.Allow.Option = "DISTINCT";
			} else Accept("ALL");
			if (Accept("TOP")) {
				s.Restrict = new selectionLimitType();
				// TOP keeps the number exactly as written, so "TOP 10" stores "10"; any other kind
				// of token after TOP fails.
				s.Restrict.Top = Next('n').S;
			}
			ArrayList l = new ArrayList();
			do l.Add(Item()); while (Accept(","));
			s.SelectionList = new selectionListType();
			s.SelectionList.Item = (selectionItemType[])l.ToArray(typeof(selectionItemType));
			Expect("FROM");
			// The list is reused for each clause; ToArray copies its contents, so clearing it does
			// not touch the arrays already stored.
			l.Clear();
			do l.Add(Table()); while (Accept(","));
			s.From = new fromType();
			s.From.Table = (fromTableType[])l.ToArray(typeof(fromTableType));
			if (Accept("WHERE")) s.Where = Where();
			if (Accept("GROUP")) {
				Expect("BY");
				l.Clear();
				do l.Add(Expr()); while (Accept(","));
				s.GroupBy = (scalarExpressionType[])l.ToArray(typeof(scalarExpressionType));
			}
			if (Accept("HAVING")) s.Having = Where();
			if (Accept("ORDER")) {
				Expect("BY");
				l.Clear();
				do {
					orderType o = new orderType();
					o.Expression = Expr();
					if (Accept("ASC")) o.Order = "ASC";
					else if (Accept("DESC")) o.Order = "DESC";
					l.Add(o);
				} while (Accept(","));
				s.OrderBy = (orderType[])l.ToArray(typeof(orderType));
			}
			Accept(";");
			if (Cur.K != 'e') Fail();
			adqlb.select = s;
		}

		SqlToken Cur { get { return (SqlToken)t[p]; } }
		/// <summary>
		/// Clamped to the last token, so looking ahead from the end reads the end token rather than
		/// indexing past the list.
		/// </summary>
		SqlToken Peek { get { return (SqlToken)t[Math.Min(p + 1, t.Count - 1)]; } }
		/// <summary>
		/// Case-insensitive and limited to identifiers and operators, so a quoted string such as
		/// 'FROM' never matches a keyword.
		/// </summary>
		bool Is(string s) { return (Cur.K == 'i' || Cur.K == 'o') && string.Compare(Cur.S, s, true, CultureInfo.InvariantCulture) == 0; }
		bool IsKeyword { get { return Cur.K == 'i' && KEYWORDS.IndexOf(" " + Cur.S.ToUpper() + " ") >= 0; } }
		bool IsName { get { return Cur.K == 'i' && !IsKeyword; } }
		bool Accept(string s) {
			if (!Is(s)) return false;
			p++;
			return true;
		}
		void Expect(string s) { if (!Accept(s)) Fail(); }
		/// <summary>
		/// Fails when the kind differs, or when an identifier is a keyword, so Name() cannot take
		/// FROM or WHERE; otherwise it returns the token and advances.
		/// </summary>
		SqlToken Next(char k) {
			if (Cur.K != k || k == 'i' && IsKeyword) Fail();
			return (SqlToken)t[p++];
		}
		void Fail() { throw new Exception("Syntax error at " + Cur); }
		string Name() { return Next('i').S; }

		/// <summary>
		/// A following AS, or any non-keyword identifier, starts an alias: "ra r" and "ra AS r"
		/// both alias ra as r, while in "ra FROM" the parse stops at FROM.
		/// </summary>
		selectionItemType Item() {
			if (Accept("*")) {
				columnReferenceType star = new columnReferenceType();
				star.Name = "*";
				return star;
			}
			scalarExpressionType e = Expr();
			if (!Accept("AS") && !IsName) return e;
			aliasSelectionItemType a = new aliasSelectionItemType();
			a.Expression = e;
			a.As = Name();
			return a;
		}

		/// <summary>
		/// Text before ':' is the archive and turns the result into an archiveTableType: "A:x.y p"
		/// gives Archive A, Name x.y and Alias p. Without ':' a plain tableType holds the dotted
		/// name.
		/// </summary>
		fromTableType Table() {
			string n = Name();
			while (Accept(".")) n += "." + Name();
			tableType tt = new tableType();
			if (Accept(":")) {
				tt = new archiveTableType();
				((archiveTableType)tt).Archive = n;
				n = Name();
				while (Accept(".")) n += "." + Name();
			}
			tt.Name = n;
			if (Accept("AS") || IsName) tt.Alias = Name();
			return tt;
		}

		whereType Where() {
			whereType w = new whereType();
			w.Condition = Or();
			return w;
		}

		searchType Or() {
			// Left-associative: a OR b OR c becomes a union of (a OR b) and c, each node holding
			// exactly two conditions.
			searchType c = And();
			while (Accept("OR")) c = Pair(new unionSearchType(), c, And());
			return c;
		}

		searchType And() {
			searchType c = Not();
			while (Accept("AND")) c = Pair(new intersectionSearchType(), c, Not());
			return c;
		}

		static searchType Pair(intersectionSearchType s, searchType a, searchType b) {
			s.Condition = new searchType[] { a, b };
			return s;
		}

		/// <summary>
		/// Recursive, so NOT NOT x nests twice; NOT covers one predicate and stops before a
		/// following AND.
		/// </summary>
		searchType Not() {
			if (!Accept("NOT")) return Predicate();
			inverseSearchType n = new inverseSearchType();
			n.Condition = Not();
			return n;
		}

		searchType Predicate() {
			if (Is("(")) {
				// either a parenthesised condition or an expression that starts with "(": try the first
				int at = p++;
				// at marks the "(" token. If reading a condition fails, p returns there and the
				// same text is read as an expression, as in "(a+b) > 3", where Or() reads a+b and
				// then meets ")" where a comparison operator is needed.
				try {
					closedSearchType c = new closedSearchType();
					c.Condition = Or();
					Expect(")");
					return c;
				} catch (Exception) {
					p = at;
				}
			}
			// REGION and XMATCH are special only when "(" comes right after them; otherwise they
			// are read as ordinary names.
			if (Is("REGION") && Peek.S == "(") return Region();
			if (Is("XMATCH") && Peek.S == "(") return XMatch();
			scalarExpressionType e = Expr();
			// A NOT here must be followed by BETWEEN or LIKE; on its own it reaches the Fail
			// below.
			bool not = Accept("NOT");
			if (Accept("BETWEEN")) {
				betweenPredType b = not ? new notBetweenPredType() : new betweenPredType();
				scalarExpressionType low = Expr();
				// This AND is consumed as the separator of BETWEEN; Expr never reads AND, so the
				// low bound ends there. Arg then holds value, low and high in that order.
				Expect("AND");
				b.Arg = new scalarExpressionType[] { e, low, Expr() };
				return b;
			}
			if (Accept("LIKE")) {
				likePredType l = not ? new notLikePredType() : new likePredType();
				l.Arg = e;
				l.Pattern = Expr();
				return l;
			}
			// Anything else must be one of CMP. The operator is kept as written, so != and <> stay
			// distinct.
			if (not || Cur.K != 'o' || Array.IndexOf(CMP, Cur.S) < 0) Fail();
			comparisonPredType cp = new comparisonPredType();
			cp.Comparison = Next('o').S;
			cp.Arg = new scalarExpressionType[] { e, Expr() };
			return cp;
		}

		searchType Region() {
			// Skips the name and the "(" that Predicate already checked.
			p += 2;
			SqlToken s = Next('s');
			Expect(")");
			// Splits on any run of whitespace: 'CIRCLE f 10 20 0.5' gives five parts.
			string[] parts = s.S.Trim().Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
			double d;
			if (parts.Length != 5 || parts[0].ToUpper() != "CIRCLE" || !Array.TrueForAll(new string[] { parts[2], parts[3], parts[4] },
					x => double.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out d)))
				throw new Exception("Syntax error at " + s + ": a region is 'CIRCLE <frame> <ra> <dec> <radius>'");
			net.taltaza.region.circleType c = new net.taltaza.region.circleType();
			// The frame in parts[1] only has to be present. Center and radius keep their written
			// text, here giving Center "10 20" and Radius "0.5".
			c.Center = parts[2] + " " + parts[3];
			c.Radius = parts[4];
			regionSearchType r = new regionSearchType();
			r.Region = c;
			return r;
		}

		// XMATCH(a, b, !c) < 3.5, or the builder's XMATCH(a, b, 3.5): a last number is the sigma
		searchType XMatch() {
			p += 2;
			xMatchType x = new xMatchType();
			ArrayList l = new ArrayList();
			do {
				if (Cur.K == 'n') {
					x.Sigma = new sigmaType();
					x.Sigma.Value = Next('n').S;
					x.Nature = "<";
					break;
				}
				xMatchTableAliasType a = Accept("!") ? (xMatchTableAliasType)new dropTableType() : new includeTableType();
				a.Name = Name();
				l.Add(a);
			} while (Accept(","));
			Expect(")");
			x.Table = (xMatchTableAliasType[])l.ToArray(typeof(xMatchTableAliasType));
			// A comparison after ")" replaces Nature and Sigma, including any set from a number
			// inside the call, and it must be followed by a number token.
			if (Cur.K == 'o' && Array.IndexOf(CMP, Cur.S) >= 0) {
				x.Nature = Next('o').S;
				x.Sigma = new sigmaType();
				x.Sigma.Value = Next('n').S;
			}
			return x;
		}

		/// <summary>
		/// Left-associative: a - b - c is read as (a - b) - c.
		/// </summary>
		scalarExpressionType Expr() {
			scalarExpressionType e = Term();
			while (Is("+") || Is("-")) e = Binary(e, false);
			return e;
		}

		scalarExpressionType Term() {
			scalarExpressionType e = Unary();
			while (Is("*") || Is("/") || Is("%")) e = Binary(e, true);
			return e;
		}

		/// <summary>
		/// Called with Cur on the operator. term picks the level of the right operand, so 1 + 2 * 3
		/// gives + over 1 and (2 * 3).
		/// </summary>
		scalarExpressionType Binary(scalarExpressionType left, bool term) {
			binaryExprType b = new binaryExprType();
			b.Oper = Next('o').S;
			b.Arg = new scalarExpressionType[] { left, term ? Unary() : Term() };
			return b;
		}

		scalarExpressionType Unary() {
			if (!Accept("-")) return Primary();
			// A minus directly before a number is folded into the literal, so -5 becomes the
			// integer atom "-5". In a - 5 the minus never reaches here, because Expr takes it as a
			// binary operator first.
			if (Cur.K == 'n') return Atom("-" + Next('n').S);
			unaryExprType u = new unaryExprType();
			u.Oper = "-";
			u.Arg = Unary();
			return u;
		}

		static atomType Atom(string number) {
			// A '.', 'e' or 'E' anywhere in the text makes a real: "1e3" and "2.0" are reals,
			// while "42" and "-7" are integers.
			literalType lit = number.IndexOfAny(new char[] { '.', 'e', 'E' }) >= 0 ? (literalType)new realType() : new integerType();
			lit.Value = number;
			atomType a = new atomType();
			a.Literal = lit;
			return a;
		}

		scalarExpressionType Primary() {
			if (Cur.K == 'n') return Atom(Next('n').S);
			if (Cur.K == 's') {
				atomType a = new atomType();
				a.Literal = new stringType();
				a.Literal.Value = Next('s').S;
				return a;
			}
			if (Accept("(")) {
				closedExprType c = new closedExprType();
				c.Arg = Expr();
				Expect(")");
				return c;
			}
			string n = Name();
			columnReferenceType col = new columnReferenceType();
			// t.c sets Table t and Name c, t.* gives a star reference, and t.f( makes the function
			// name "t.f".
			if (Accept(".")) {
				col.Table = n;
				if (Accept("*")) {
					col.Name = "*";
					return col;
				}
				n = Name();
				if (Is("(")) n = col.Table + "." + n;
			}
			col.Name = n;
			if (!Accept("(")) return col;
			// Aggregate names match regardless of case and are stored upper-case; other function
			// names keep their case.
			functionType f = Array.IndexOf(AGGREGATES, n.ToUpper()) >= 0 ? new aggregateFunctionType() : new functionType();
			f.Name = f is aggregateFunctionType ? n.ToUpper() : n;
			ArrayList args = new ArrayList();
			// Only aggregates accept * as their argument; with any other name the * reaches Expr
			// and fails in Name().
			if (!(f is aggregateFunctionType && Accept("*")) && !Is(")"))
				do args.Add(Expr()); while (Accept(","));
			Expect(")");
			// With no arguments, as in COUNT(*) or f(), Arg stays unset rather than becoming an
			// empty array.
			if (args.Count > 0) f.Arg = (scalarExpressionType[])args.ToArray(typeof(scalarExpressionType));
			return f;
		}
	}
}
