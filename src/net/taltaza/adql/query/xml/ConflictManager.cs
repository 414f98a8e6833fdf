/*
 * Keeps result column names distinct across the per-node statements of one plan, and removes
 * spacer items from a statement. Both methods work on the statement as an XML document and convert
 * it back into a selectType only when something changed.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using net.taltaza.adql;

namespace net.taltaza.adql.query.xml
{
	public class ConflictManager
	{
		/// <summary>Aliases a selected column (b.objid AS b_objid) whose name another element's statement
		/// also puts out, and records it in modifiedAliases (B.OBJID -> b_objid).</summary>
		public static selectType EnsureUniqueColumnNames(selectType select, ExecPlan plan, string target, StringDictionary modifiedAliases)
		{
			XmlDocument doc = ADQLTools.LoadXmlDoc(select);
			bool changed = false;
			// Star items and columns of the upload alias or of xup stay as they are. Any other
			// column is aliased only when IsRepeated finds its name in another element.
			foreach (XmlNode col in ADQLTools.GetSelectColumnNodes(doc))
			{
				string al = ADQLTools.GetAlias(col), name = ADQLTools.GetColumn(col);
				if (name == "*" || al == plan.UploadTableAlias || al == "xup" || !IsRepeated(plan, target, al, name))
					continue;
				// For example p.ra becomes p_ra, and the record is keyed upper-case as P.RA.
				string asName = al + "_" + name;
				col.ParentNode.ReplaceChild(doc.ImportNode(ADQLTools.GetAliasColumn(al, name, asName), true), col);
				modifiedAliases[(al + "." + name).ToUpper()] = asName;
				changed = true;
			}
			// The same object comes back untouched when no column was renamed.
			return changed ? (selectType)ADQLTools.Xml2ADQL(doc) : select;
		}

		/// <summary>
		/// Scans the selection items of every other element. A column reference with the same table
		/// alias is the same column and is skipped, while another alias or an AS item with that
		/// column name, compared regardless of case, counts as a repeat.
		/// </summary>
		private static bool IsRepeated(ExecPlan plan, string target, string alias, string name)
		{
			foreach (PlanElement pe in plan.PlanElements)
			{
				if (pe.Target == target) continue;
				foreach (XmlNode item in ADQLTools.LoadXmlDoc(pe.Statement).SelectNodes(ADQLTools.SELECT + "/*"))
				{
					bool isCol = ADQLTools.IsColumnRef(item);
					if (!isCol && !ADQLTools.IsAliasRef(item) || isCol && ADQLTools.GetAlias(item) == alias) continue;
					if (string.Compare(ADQLTools.GetColumn(item), name, true) == 0) return true;
				}
			}
			return false;
		}

		/// <summary>Drops the spacer item no_column_specified when other items remain.</summary>
		public static selectType CleanLastNodeQuery(selectType select, string qry)
		{
			XmlDocument doc = ADQLTools.LoadXmlDoc(select);
			XmlNode list = doc.SelectSingleNode(ADQLTools.SELECT);
			XmlNodeList spacers = list.SelectNodes("*[@As=\"no_column_specified\"]");
			// Without spacers there is nothing to do. If every item is a spacer, the spacers stay
			// so that the selection list is not left empty.
			if (spacers.Count == 0 || spacers.Count == list.ChildNodes.Count) return select;
			foreach (XmlNode s in spacers) list.RemoveChild(s);
			return (selectType)ADQLTools.Xml2ADQL(doc);
		}
	}
}
