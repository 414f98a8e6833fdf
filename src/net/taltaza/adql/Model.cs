/*
 * Abstract bases list their subclasses with XmlInclude, so each element is written with an
 * xsi:type such as columnReferenceType or regionSearchType, and those are the values the XPath
 * tests and switches in BuilderADQLTools match. Subclasses that differ only by a keyword, such as
 * NOT BETWEEN, OR or NOT, add no fields. The base class's ToString tells them apart with a type
 * test.
 */
using System;
using System.Xml.Serialization;
using net.taltaza.region;

// The ADQL object model. Serialized, its XML is what the XPaths of BuilderADQLTools, the builder and
// the query writers read; ToString() of each part writes it back as SQL that SqlParser reads again.
namespace net.taltaza.adql {
	/// <summary>
	/// The root element is Select in NS; LoadXmlDoc strips this namespace and Xml2ADQL restores it.
	/// </summary>
	[XmlRoot("Select", Namespace=selectType.NS), XmlType(Namespace=selectType.NS)]
	public class selectType {
		public const string NS = "http://www.taltaza.net/xml/ADQL/v0.9";
		public selectionOptionType Allow;
		public selectionLimitType Restrict;
		public selectionListType SelectionList;
		public fromType From;
		public whereType Where;
		[XmlArrayItem("Column")] public scalarExpressionType[] GroupBy;
		public whereType Having;
		[XmlArrayItem("Item")] public orderType[] OrderBy;
		/// <summary>
		/// Writes the clauses in SQL order and leaves out each null part: with Restrict.Top "10",
		/// one item a.ra and one table t a, it gives "SELECT TOP 10 a.ra FROM t a". SelectionList
		/// and From are always written, so both must be set.
		/// </summary>
		public override string ToString() {
			return "SELECT " + (Allow == null ? "" : Allow + " ") + (Restrict == null ? "" : Restrict + " ") + SelectionList
				+ " FROM " + From + (Where == null ? "" : " WHERE " + Where)
				+ (GroupBy == null ? "" : " GROUP BY " + Join(GroupBy)) + (Having == null ? "" : " HAVING " + Having)
				+ (OrderBy == null ? "" : " ORDER BY " + Join(OrderBy));
		}
		/// <summary>
		/// Joins the ToString of each element with ", "; a null array gives an empty string.
		/// </summary>
		internal static string Join(object[] a) {
			return a == null ? "" : string.Join(", ", Array.ConvertAll(a, o => o.ToString()));
		}
	}

	[XmlType(Namespace=selectType.NS)]
	public class selectionOptionType {
		[XmlAttribute] public string Option;
		public override string ToString() { return Option; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class selectionLimitType {
		[XmlAttribute] public string Top;
		public override string ToString() { return "TOP " + Top; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class selectionListType {
		/// <summary>
		/// Each item is an Item element directly under SelectionList, which is the path the
		/// template methods in BuilderADQLTools read.
		/// </summary>
		[XmlElement("Item")] public selectionItemType[] Item;
		public override string ToString() { return selectType.Join(Item); }
	}

	[XmlType(Namespace=selectType.NS)]
	public class fromType {
		/// <summary>
		/// Each table is a Table element directly under From, which is the path AddTable appends to
		/// and GetTableFromAlias searches.
		/// </summary>
		[XmlElement("Table")] public fromTableType[] Table;
		public override string ToString() { return selectType.Join(Table); }
	}

	[XmlType(Namespace=selectType.NS)]
	public class whereType {
		public searchType Condition;
		/// <summary>
		/// Condition must be set.
		/// </summary>
		public override string ToString() { return Condition.ToString(); }
	}

	[XmlType(Namespace=selectType.NS)]
	public class orderType {
		public scalarExpressionType Expression;
		[XmlAttribute] public string Order;
		public override string ToString() { return Expression + (Order == null ? "" : " " + Order); }
	}

	[XmlType(Namespace=selectType.NS), XmlInclude(typeof(tableType)), XmlInclude(typeof(archiveTableType))]
	public abstract class fromTableType {
	}

	/// <summary>`Name Alias`; archiveTableType adds the node: `Archive:Name Alias`.</summary>
	[XmlType(Namespace=selectType.NS)]
	public class tableType : fromTableType {
		[XmlAttribute] public string Name;
		[XmlAttribute] public string Alias;
		/// <summary>
		/// Name "stars" with Alias "a" gives "stars a"; as an archiveTableType with Archive "n1",
		/// it gives "n1:stars a".
		/// </summary>
		public override string ToString() { return Name + (Alias == null ? "" : " " + Alias); }
	}

	[XmlType(Namespace=selectType.NS)]
	public class archiveTableType : tableType {
		[XmlAttribute] public string Archive;
		public override string ToString() { return Archive + ":" + base.ToString(); }
	}

	/// <summary>
	/// scalarExpressionType derives from this, so a bare expression is itself a select item without
	/// an AS.
	/// </summary>
	[XmlType(Namespace=selectType.NS), XmlInclude(typeof(aliasSelectionItemType)), XmlInclude(typeof(scalarExpressionType))]
	public abstract class selectionItemType {
	}

	[XmlType(Namespace=selectType.NS)]
	public class aliasSelectionItemType : selectionItemType {
		public scalarExpressionType Expression;
		[XmlAttribute] public string As;
		public override string ToString() { return Expression + " AS " + As; }
	}

	[XmlType(Namespace=selectType.NS), XmlInclude(typeof(columnReferenceType)), XmlInclude(typeof(atomType)),
		XmlInclude(typeof(binaryExprType)), XmlInclude(typeof(unaryExprType)), XmlInclude(typeof(closedExprType)),
		XmlInclude(typeof(functionType)), XmlInclude(typeof(aggregateFunctionType))]
	public abstract class scalarExpressionType : selectionItemType {
	}

	/// <summary>`Table.Name`; Name is "*" for `a.*`; without Table just Name (also `*`).</summary>
	[XmlType(Namespace=selectType.NS)]
	public class columnReferenceType : scalarExpressionType {
		[XmlAttribute] public string Table;
		[XmlAttribute] public string Name;
		/// <summary>
		/// Table "a" with Name "ra" gives "a.ra".
		/// </summary>
		public override string ToString() { return (Table == null ? "" : Table + ".") + Name; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class atomType : scalarExpressionType {
		public literalType Literal;
		public override string ToString() { return Literal.ToString(); }
	}

	/// <summary>A constant; Value is the number as written, or the string without quotes.</summary>
	[XmlType(Namespace=selectType.NS), XmlInclude(typeof(realType)), XmlInclude(typeof(integerType)), XmlInclude(typeof(stringType))]
	public abstract class literalType {
		[XmlAttribute] public string Value;
		public override string ToString() { return Value; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class realType : literalType {
	}

	[XmlType(Namespace=selectType.NS)]
	public class integerType : literalType {
	}

	[XmlType(Namespace=selectType.NS)]
	public class stringType : literalType {
		/// <summary>
		/// Quotes inside the value are doubled: O'Neil becomes 'O''Neil'.
		/// </summary>
		public override string ToString() { return "'" + Value.Replace("'", "''") + "'"; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class binaryExprType : scalarExpressionType {
		[XmlElement("Arg")] public scalarExpressionType[] Arg;
		[XmlAttribute] public string Oper;
		/// <summary>
		/// Takes exactly two Args and adds no parentheses, so grouping comes only from
		/// closedExprType nodes. Args a.x and 1 with Oper "+" give "a.x + 1".
		/// </summary>
		public override string ToString() { return Arg[0] + " " + Oper + " " + Arg[1]; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class unaryExprType : scalarExpressionType {
		public scalarExpressionType Arg;
		[XmlAttribute] public string Oper;
		/// <summary>
		/// No space follows the operator: "-" with a.dec gives "-a.dec".
		/// </summary>
		public override string ToString() { return Oper + Arg; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class closedExprType : scalarExpressionType {
		public scalarExpressionType Arg;
		public override string ToString() { return "(" + Arg + ")"; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class functionType : scalarExpressionType {
		[XmlAttribute] public string Name;
		[XmlElement("Arg")] public scalarExpressionType[] Arg;
		public override string ToString() {
			// With no Args, an aggregate gives "COUNT(*)" but a plain function gives "f()";
			// otherwise the Args are joined with commas.
			return Name + "(" + (Arg == null || Arg.Length == 0 ? (this is aggregateFunctionType ? "*" : "") : selectType.Join(Arg)) + ")";
		}
	}

	/// <summary>COUNT, SUM, AVG, MIN, MAX; no Arg is `(*)`.</summary>
	[XmlType(Namespace=selectType.NS)]
	public class aggregateFunctionType : functionType {
	}

	[XmlType(Namespace=selectType.NS), XmlInclude(typeof(comparisonPredType)), XmlInclude(typeof(betweenPredType)),
		XmlInclude(typeof(notBetweenPredType)), XmlInclude(typeof(likePredType)), XmlInclude(typeof(notLikePredType)),
		XmlInclude(typeof(intersectionSearchType)), XmlInclude(typeof(unionSearchType)), XmlInclude(typeof(closedSearchType)),
		XmlInclude(typeof(inverseSearchType)), XmlInclude(typeof(regionSearchType)), XmlInclude(typeof(xMatchType))]
	public abstract class searchType {
	}

	[XmlType(Namespace=selectType.NS)]
	public class comparisonPredType : searchType {
		[XmlElement("Arg")] public scalarExpressionType[] Arg;
		[XmlAttribute] public string Comparison;
		public override string ToString() { return Arg[0] + " " + Comparison + " " + Arg[1]; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class betweenPredType : searchType {
		[XmlElement("Arg")] public scalarExpressionType[] Arg;
		public override string ToString() {
			// Args x, 1 and 5 give "x BETWEEN 1 AND 5", or "x NOT BETWEEN 1 AND 5" for the NOT
			// subclass.
			return Arg[0] + (this is notBetweenPredType ? " NOT" : "") + " BETWEEN " + Arg[1] + " AND " + Arg[2];
		}
	}

	[XmlType(Namespace=selectType.NS)]
	public class notBetweenPredType : betweenPredType {
	}

	[XmlType(Namespace=selectType.NS)]
	public class likePredType : searchType {
		public scalarExpressionType Arg;
		public scalarExpressionType Pattern;
		/// <summary>
		/// Pattern is an expression, so a string pattern prints with the quotes that stringType
		/// adds.
		/// </summary>
		public override string ToString() { return Arg + (this is notLikePredType ? " NOT" : "") + " LIKE " + Pattern; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class notLikePredType : likePredType {
	}

	/// <summary>`c1 AND c2`; unionSearchType is `c1 OR c2`.</summary>
	[XmlType(Namespace=selectType.NS)]
	public class intersectionSearchType : searchType {
		[XmlElement("Condition")] public searchType[] Condition;
		/// <summary>
		/// Takes exactly two Conditions, so longer chains nest. No parentheses are added, so
		/// precedence depends on closedSearchType nodes.
		/// </summary>
		public override string ToString() { return Condition[0] + (this is unionSearchType ? " OR " : " AND ") + Condition[1]; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class unionSearchType : intersectionSearchType {
	}

	/// <summary>`(c)`; inverseSearchType is `NOT c`.</summary>
	[XmlType(Namespace=selectType.NS)]
	public class closedSearchType : searchType {
		public searchType Condition;
		public override string ToString() { return this is inverseSearchType ? "NOT " + Condition : "(" + Condition + ")"; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class inverseSearchType : closedSearchType {
	}

	[XmlType(Namespace=selectType.NS)]
	public class regionSearchType : searchType {
		public regionType Region;
		public override string ToString() {
			// Only circles are written; any other regionType fails the cast. The frame word is
			// always J2000, which is the word GetRegionObj skips.
			circleType c = (circleType)Region;
			return "Region('CIRCLE J2000 " + c.Center + " " + c.Radius + "')";
		}
	}

	/// <summary>`XMATCH(a, b, !c) &lt; 3.5`: Tables, Nature (the comparison) and Sigma.</summary>
	[XmlType(Namespace=selectType.NS)]
	public class xMatchType : searchType {
		/// <summary>
		/// Each entry's xsi:type is includeTableType or dropTableType, the two cases for which
		/// GetAlias reads Name.
		/// </summary>
		[XmlElement("Table")] public xMatchTableAliasType[] Table;
		public string Nature;
		public sigmaType Sigma;
		public override string ToString() {
			// Nature and Sigma are written only when Sigma is set; without it the text is just the
			// XMATCH call.
			return "XMATCH(" + selectType.Join(Table) + ")" + (Sigma == null ? "" : " " + Nature + " " + Sigma.Value);
		}
	}

	[XmlType(Namespace=selectType.NS)]
	public class sigmaType {
		[XmlAttribute] public string Value;
	}

	[XmlType(Namespace=selectType.NS), XmlInclude(typeof(includeTableType)), XmlInclude(typeof(dropTableType))]
	public abstract class xMatchTableAliasType {
		[XmlAttribute] public string Name;
		public override string ToString() { return (this is dropTableType ? "!" : "") + Name; }
	}

	[XmlType(Namespace=selectType.NS)]
	public class includeTableType : xMatchTableAliasType {
	}

	[XmlType(Namespace=selectType.NS)]
	public class dropTableType : xMatchTableAliasType {
	}
}
