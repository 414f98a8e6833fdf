/*
 * Splits one ADQL select into a chain of per-node subqueries, one for each ExecPlan element.
 * ExtractQueries walks the elements from last to first. Each element's query keeps only its own
 * target's aliases plus those of targets already processed, and those earlier tables are replaced
 * by a single uploaded table (uploadTable, uploadAlias) that carries earlier results. For each
 * element, the WHERE, SELECT and FROM clauses are rewritten in that order on XML copies. State
 * shared across elements connects the steps: visitedTargets and visitedAliases grow after each
 * element, requiredColumns is filled while processing WHERE and xmatch and drained in
 * ExtractSelect, and modifiedAliases maps "ALIAS.COLUMN" keys to renamed output columns for later
 * elements.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Specialized;
using net.taltaza.adql;
using net.taltaza.adql.query.xml;

namespace net.taltaza.SkyPortal
{
	public class QueryMaker
	{
		/// <summary>
		/// Turns on console tracing of each target and its rewritten query.
		/// </summary>
		static private bool trace = false;
		
		private ExecPlan plan;
		/// <summary>
		/// Every method here reads the values as lists of table aliases belonging to the target
		/// key.
		/// </summary>
		private Hashtable targets; //Hashtable{ target:ArrayList({conditions}) }
		private ArrayList visitedTargets;
		private ArrayList visitedAliases;
		/// <summary>
		/// Filled by AddImpliedDependencies, ProcessSelectColumnNode and the xmatch step, then
		/// appended and cleared by ExtractSelect for each element.
		/// </summary>
		private ArrayList requiredColumns; //list of column nodes (to be added to subselects)
		private string uploadTable; //the table name used for the uploaded table
		private string uploadAlias; //the alias used for the uploaded table
		

		/// <summary>
		/// The bottom node is the last plan element, which is processed first; the top node is
		/// element 0, which is processed last.
		/// </summary>
		private bool isBottomNode;
		private bool isTopNode;
		private bool planIsXMatch;
		private string qry; //ADQL (the original query)
		/// <summary>
		/// Keys are upper-cased "ALIAS.COLUMN" references; values are the names those columns were
		/// given in an earlier element's select list.
		/// </summary>
		private StringDictionary modifiedAliases;




		public QueryMaker(ExecPlan plan_, Hashtable targetsAndAliases, string origQuery, string upName, string upAlias)
		{
			this.plan = plan_;
			this.targets = targetsAndAliases;
			this.qry = origQuery;
			this.uploadTable = upName;
			this.uploadAlias = upAlias;
			this.InitVars();
		}

		internal ExecPlan ExtractQueries()
		{
			// The loop runs backwards so each element's output can feed the element above it. For
			// three elements, i=2 is the bottom node, i=1 is a middle node, and i=0 is the top
			// node. After each element, its target and aliases are marked visited, so the next
			// element reads them from the upload table.
			for (int i=plan.PlanElements.Length-1;i>=0;i--)
			{
				this.isBottomNode = (i == plan.PlanElements.Length -1);
				this.isTopNode = (i == 0);

				PlanElement pe = plan.PlanElements[i];
				plan.PlanElements[i].Statement = this.ExtractQuery(pe.Statement,pe.Target);
				visitedTargets.Add(pe.Target);
				visitedAliases.AddRange(this.targets[pe.Target] as ArrayList);
			}

			
			// Only chained plans get the extra cleanup of the top query against the original query
			// text.
			if (plan.PlanElements.Length > 1)
				plan.PlanElements[0].Statement=ConflictManager.CleanLastNodeQuery(plan.PlanElements[0].Statement, qry);

			return plan;
		}
		


		internal void InitVars()
		{
			//these are classwide
			this.visitedTargets = new ArrayList();
			this.visitedAliases = new ArrayList();
			this.requiredColumns = new ArrayList();
			this.modifiedAliases = new StringDictionary();
			// Matches "xmatch" as a whole word followed by optional spaces and "(" in any case:
			// "XMATCH (a, b)" matches, while "myxmatch(" does not.
			this.planIsXMatch = System.Text.RegularExpressions.Regex.IsMatch(this.qry, @"\bxmatch\s*\(", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		
		}

		//**************** EXTRACT QUERY
		private selectType ExtractQuery(selectType select, string target)
		{
			//select is the ADQL structure
			//target is the node containing the table referenced in the select
			
			select = (selectType)ADQLTools.CopyXMLObject(select); //detach select from runner to avoid complications
			
			if (trace) Console.WriteLine("\nTARGET: " +target);

			//targetAliases is a list of the conditions relevant to the current target
			ArrayList targetAliases = (ArrayList)(targets[target] as ArrayList).Clone();
			
			//Clone so unvisited targets dont effect visited targets
			Hashtable v_targs = targets.Clone() as Hashtable; 

			//Extract Visited targets from the master
			foreach(Object key in targets.Keys)
				if (!visitedTargets.Contains(key))
					v_targs.Remove(key);

			//Copy the conditions from each previous target onto the current query.
			foreach(Object key in v_targs.Keys)
			{
				// Adds each visited target's aliases once, so the current query may refer to
				// tables that earlier elements already handled.
				ArrayList conditions = (v_targs[key] as ArrayList);
				foreach(Object o in conditions)
					if (!targetAliases.Contains(o))
						targetAliases.Add(o);
			}

			// WHERE is processed before SELECT because it queues join columns in requiredColumns,
			// which ExtractSelect then appends.
			select = this.ExtractWhere(select, target, targetAliases);
			
			// In an xmatch plan, every node except the bottom one selects xmatch_chisq from "xup".
			// Middle nodes also pass on xmatch_a, ax, ay and az plus the upload table's pk and id;
			// the top node does not.
			if (this.planIsXMatch && !this.isBottomNode)
			{
				requiredColumns.Add(ADQLTools.GetSelectColumnNode("xup", "xmatch_chisq"));
				
				if (!this.isTopNode)
				{
                    requiredColumns.Add(ADQLTools.GetSelectColumnNode("xup", "xmatch_a"));
                    requiredColumns.Add(ADQLTools.GetSelectColumnNode("xup", "xmatch_ax"));
                    requiredColumns.Add(ADQLTools.GetSelectColumnNode("xup", "xmatch_ay"));
                    requiredColumns.Add(ADQLTools.GetSelectColumnNode("xup", "xmatch_az"));
                    requiredColumns.Add(ADQLTools.GetSelectColumnNode(uploadAlias, "pk"));
                    requiredColumns.Add(ADQLTools.GetSelectColumnNode(uploadAlias, "id"));
				}
			}

			select = this.ExtractSelect(select, target, targetAliases);
			
			select = ConflictManager.EnsureUniqueColumnNames(select, this.plan, target, this.modifiedAliases);
			
			// FROM is handled last, after the select list has been settled, because it drops every
			// table whose alias is not in the list.
			select = this.ExtractFrom(select, target,targetAliases);



			if (trace) Console.WriteLine("RST: "+select);
			
			return select;
						

		}

	
		/// <summary>
		/// Removes a selection column whose alias is neither the upload alias, nor
		/// "no_column_specified", nor in aliases. When there are several items, the whole enclosing
		/// Item is removed. When only one item remains, the list is replaced by a spacer, so it is
		/// never left empty.
		/// </summary>
		private void ProcessSelectColumnNode(XmlDocument doc, XmlNode node, ArrayList aliases)
		{
			string alias = ADQLTools.GetAlias(node);
			XmlNode selectListNode = doc.SelectSingleNode("Select/SelectionList");
			
			//dont delete the upload alias, or anything in the given aliases
			if(alias.CompareTo("no_column_specified") != 0
				&& alias.CompareTo(this.uploadAlias) != 0
				&& !aliases.Contains(alias))
			{
				if(selectListNode.ChildNodes.Count > 1)
				{
					//Node is a ColumnRefItem or tableColumnType.
					//Ascend until we hit the item
					while(node.Name.CompareTo("Item") != 0)
						node = node.ParentNode;
					
					//null node if parent node == null
					if(node.ParentNode == null)
						return;

					//This may be part of a spatial function (like dist()), which we still want to keep
					if(ADQLTools.IsAliasRef(node))
					{
						// Before an alias item is removed, its columns from the current target's
						// not-yet-visited aliases are queued, so their values are still selected
						// as plain columns.
						XmlNodeList columnRefs = ADQLTools.GetColumnReferences(".//", node);
						foreach(XmlNode ncol in columnRefs)
							if(!visitedAliases.Contains(ADQLTools.GetAlias (ncol))
								&& aliases.Contains(ADQLTools.GetAlias (ncol)))
								requiredColumns.Add(ADQLTools.GetSelectColumnNode(ADQLTools.GetAlias(ncol), ADQLTools.GetColumn(ncol)));
					}
					
					node.ParentNode.RemoveChild(node);
					
				}
				else
				{
					//need to replace everything in the selectList with a spacer - this column refers to a different table
					XmlNode spacerNode = doc.ImportNode(ADQLTools.GetSpacerSelectNode(), true);
					
					//Remove all children
					foreach (XmlNode selItem in selectListNode.ChildNodes)
						selectListNode.RemoveChild(selItem);
					
					//Insert spacer
					selectListNode.AppendChild(spacerNode);
				}
			}
		}
		
		/// <summary>
		/// Processes every column inside an aliased selection item. If none of those columns
		/// belongs to a visited or current alias, the item is turned into a plain column of the
		/// upload alias named by its As attribute, because the value already arrives in the upload
		/// table.
		/// </summary>
		private void ProcessAliasedSelectRef(XmlDocument doc, XmlNode node, ArrayList aliases)
		{
			//run ProcessSelectColumnNode on it's referred column
			
			XmlNodeList columnRefs = ADQLTools.GetColumnReferences(".//", node);
			
			bool anyAreInAliases = false;
			foreach(XmlNode colRefNode in columnRefs)
			{
				string al = ADQLTools.GetAlias(colRefNode);
				if (visitedAliases.Contains(al)
					|| aliases.Contains(al))
					anyAreInAliases = true;

				ProcessSelectColumnNode(doc, colRefNode, aliases);
			}
			//null node if parent node == null
			if(node.ParentNode == null)
				return;
			
			//only convert nodes that have no visited aliases in InitialRef
			if(!anyAreInAliases)
			{
				string asAlias = node.Attributes["As"].Value;
				if(asAlias.CompareTo("no_column_specified") == 0)
					return;
				
				ADQLTools.ConvertSelectAliasToColumn(doc, node, this.uploadAlias, asAlias);
			}
			
		}

		private selectType ExtractSelect(selectType select, string target, ArrayList aliases)
		{

			//Select Tree: SelectionList & ItemBase & ItemBaseElements, ColumnReferences, & IntermediateRefItems.
			XmlDocument doc = ADQLTools.LoadXmlDoc(select);

			//get selectionItemType nodes (ColumnRefItems & tableColumnType) - these hold aliases
			XmlNodeList selectColumnNodes = ADQLTools.GetSelectColumnNodes(doc);
			foreach(XmlNode n in selectColumnNodes)
				ProcessSelectColumnNode(doc, n, aliases);

			selectColumnNodes = ADQLTools.GetAliasedSelectRefs(doc);
			foreach(XmlNode n in selectColumnNodes)
				ProcessAliasedSelectRef(doc, n, aliases);
			
			
			// Each queued column is appended unless the select list already holds the same alias
			// and column, compared without regard to case.
			XmlNode slist = doc.SelectSingleNode("Select/SelectionList");
			foreach(Object o in requiredColumns)
			{
				XmlNode col = o as XmlNode;
				
				//dont duplicate columns
				XmlNodeList others = doc.SelectNodes("Select/SelectionList//*[@*=\"columnReferenceType\"]");

				bool already = false;
				string aliasU = ADQLTools.GetAlias(col).ToUpper();
				string colU = ADQLTools.GetColumn(col).ToUpper();
				for(int i = 0; i < others.Count; i++)
				{
					XmlNode n = others[i];
					string nAlias = ADQLTools.GetAlias(n).ToUpper();
					string nCol = ADQLTools.GetColumn(n).ToUpper();
					
					if(nAlias.CompareTo(aliasU) == 0 && nCol.CompareTo(colU) == 0)
					{
						already = true;
						break;
					}
					
				}
					
				if(!already)
				{
					// The queued nodes were built outside this document, so they must be imported
					// before they can be appended.
					col = doc.ImportNode(col, true);
					slist.AppendChild(col);
				}
			}
			// Clearing here keeps one element's queued columns out of the next element's query.
			requiredColumns.Clear();

			XmlNodeList ns = doc.SelectNodes("Select/SelectionList//Item[@*=\"aliasSelectionItemType\"]");
			for(int i = 0; i < ns.Count; i++)
				registerAlias(ns[i]);
			
			select = ADQLTools.Xml2ADQL(doc) as selectType;
			return select;
		}

		/// <summary>
		/// Records only items that wrap a single column reference. The key for t.ra is "T.RA", and
		/// the first registration is kept, so later elements rewrite that reference consistently.
		/// </summary>
		private void registerAlias(XmlNode aliasNode)
		{
			if(aliasNode.ChildNodes.Count > 1)
				return;
			XmlNode colRef = aliasNode.ChildNodes[0];
			if(!ADQLTools.IsColumnRef(colRef))
				return;

			string key = (ADQLTools.GetAlias(colRef) + "." + ADQLTools.GetColumn(colRef)).ToUpper();
			
			if(this.modifiedAliases.ContainsKey(key))
				return;
			
			this.modifiedAliases[key] = ADQLTools.GetColumn(aliasNode);
		}

		private selectType ExtractWhere(selectType select, string target, ArrayList aliases)
		{
			XmlDocument doc = ADQLTools.LoadXmlDoc(select);

			// Join columns are captured before any condition is removed or rewritten, so
			// conditions dropped below still leave their columns selected for the next element.
			this.AddImpliedDependencies(doc.SelectNodes("Select/Where//*[@*=\"columnReferenceType\"]" ), target);

			this.ProcessColumns(doc, target);

			this.RemoveNonVisitedAliases(doc, target);


			//XCHI xmatch region search stuff - needs to be no, for lower nodes
			if (this.planIsXMatch && !this.isBottomNode) 
				doc = ADQLTools.RemoveAllElementsWithAttribute(doc, "regionSearchType");


			select = ADQLTools.Xml2ADQL(doc) as selectType;

			return select;
		}


		/// <summary>
		/// Drops FROM tables whose alias is not in aliases, and strips Archive from the rest so
		/// each becomes a plain tableType. The first visited alias is turned into the upload table
		/// under the upload alias, and any further visited tables are removed. For example, with
		/// current alias a and visited aliases b and c, the FROM clause becomes a plus the upload
		/// table.
		/// </summary>
		private selectType ExtractFrom(selectType select, string target, ArrayList aliases)
		{
			XmlDocument doc = ADQLTools.LoadXmlDoc(select);
			XmlNodeList fromlist = ADQLTools.GetFromTables(doc);
			bool hasMyData=false;
			
			for(int i=0;i<fromlist.Count;i++)
			{
				string alias = fromlist[i].Attributes["Alias"].Value;
				if(!aliases.Contains(alias))
					fromlist[i].ParentNode.RemoveChild(fromlist[i]);
				else
				{
					fromlist[i].Attributes.Remove(fromlist[i].Attributes["Archive"]);
					fromlist[i].Attributes["xsi:type"].Value = "tableType";
					if ((visitedAliases.Contains(alias)) && !hasMyData)
					{
						ADQLTools.SetTable(fromlist[i], this.uploadTable);
						fromlist[i].Attributes["Alias"].Value = this.uploadAlias;
						hasMyData=true;
					}
					else if ((visitedAliases.Contains(alias)))
					{
						if (hasMyData)
						{
							fromlist[i].ParentNode.RemoveChild(fromlist[i]);
						}
					}
				}
			}
			
			return ADQLTools.Xml2ADQL(doc) as selectType;
		}


		//Adds names of columns to be included in the select.  
		//Adds join params. when dependencies are present in the where cluase, but are not included in the select
		private void AddImpliedDependencies(XmlNodeList whereList, string target)
		{
			ArrayList targAliases = targets[target] as ArrayList;
			foreach(XmlNode node in whereList)
			{
				if(targAliases.Contains(ADQLTools.GetAlias(node)))
					requiredColumns.Add(ADQLTools.GetSelectColumnNode(ADQLTools.GetAlias(node), ADQLTools.GetColumn(node)));
			}
		}
		
		/// <summary>
		/// Every column reference to a visited alias or the upload alias is re-pointed at the
		/// upload alias, and renamed through modifiedAliases when an earlier element registered it.
		/// For example, b.ra with "B.RA" mapped to b_ra becomes a reference to b_ra under the
		/// upload alias.
		/// </summary>
		private void ProcessColumns(XmlDocument doc, string target)
		{
			XmlNodeList columns = ADQLTools.GetColumnReferences("//", doc);
			
			//for all the columns in this query
			foreach(XmlNode col in columns)
			{
				string alias = ADQLTools.GetAlias(col);
				//if the column is being used as a join dependency, or it belongs to the uploaded table
				if (this.visitedAliases.Contains (alias)
					|| (alias.CompareTo(this.uploadAlias) == 0))
				{
					//alias = columnName
					string key = (ADQLTools.GetAlias(col)+"."+ADQLTools.GetColumn(col)).ToUpper();
					
					//if we included this "implied dependency" column in the select, update the column name reference accordingly
					if (modifiedAliases.ContainsKey(key))
						ADQLTools.SetColumn(col, modifiedAliases[key]);
					
					ADQLTools.SetAlias(col, this.uploadAlias);
					
				}
			}
		}
		
		/// <summary>
		/// A WHERE column whose alias is neither visited, nor the current target's, nor the upload
		/// alias has its nearest enclosing Condition nulled; failures from NullNode are ignored.
		/// </summary>
		private void RemoveNonVisitedAliases(XmlDocument doc, string target)
		{
			//any column from a table not already visisted (and not visited by this plan element), remove
			//	the left-most (shallowest) node that contains this column, as a left child,
			//	or as a comparison child

			//select all the column references in the where clause
			XmlNodeList cndCols = doc.SelectNodes("Select/Where//*[@*=\"columnReferenceType\"]" );
			
			//include visited aliases and aliases in the current target
			ArrayList validTargetAliases = new ArrayList();
			validTargetAliases.AddRange(visitedAliases);
			validTargetAliases.AddRange(targets[target] as ArrayList);
			validTargetAliases.Add(this.uploadAlias);

			for (int i = 0; i < cndCols.Count; i++)
			{
				XmlNode node = cndCols[i];
				if(!validTargetAliases.Contains(ADQLTools.GetAlias(node)))
				{
					//topLevelCondNode is the most left node of a segment we can remove
					XmlNode topLevelCondNode = node;
					while(topLevelCondNode.Name.CompareTo("Condition")!=0)
						topLevelCondNode = topLevelCondNode.ParentNode;
					
					try
					{
						ADQLTools.NullNode(doc, topLevelCondNode);
					}
					catch{ }
				}
			}

			//remove xmatch 'REGION' and tableType where cnds
			XmlNodeList l = doc.SelectNodes("Select/Where//*[@*=\"includeTableType\"]|Select/Where//*[@*=\"dropTableType\"]");
			// Include and drop table conditions that name an alias outside the valid set are
			// nulled individually.
			foreach (XmlNode ln in l)
			{
				if(!validTargetAliases.Contains(ADQLTools.GetAlias(ln)))
				{
					ADQLTools.NullNode(doc, ln);
				}
			}

			//we want to keep where REGION = x for the last node in a chain, is there are no other nodes in the cnd.
			l = doc.SelectNodes("Select/Where//*[@*=\"includeTableType\"]|Select/Where//*[@*=\"dropTableType\"]");
			// isExtraNode stays true when no remaining include or drop condition names one of the
			// current target's aliases.
			bool isExtraNode = true;
			ArrayList targAliases = targets[target] as ArrayList;
			foreach (XmlNode ln in l)
				if(targAliases.Contains(ADQLTools.GetAlias(ln)))
					isExtraNode = false;

			
			
			//clear the node containing includeTableType or dropTableType
			if(l.Count == 1 || isExtraNode)
			{
				XmlNode n = l[0];
				try
				{
					while(n.Name.CompareTo("Condition") != 0)
						n = n.ParentNode;
					
					ADQLTools.NullNode(doc, n);
				}
				catch
				{
				}
			}
			else
			{
				//replace include/drop w/upload table
				//null all other entries into this.

				bool fndVisited = false;
				// Otherwise the first include or drop condition that names another target is
				// re-pointed at the upload alias, and the rest are nulled, so the upload table is
				// named only once.
				foreach(XmlNode ln in l)
					if(!targAliases.Contains(ADQLTools.GetAlias(ln)))
						if(!fndVisited)
						{
							ln.Attributes["Name"].Value = this.uploadAlias;
							fndVisited = true;
						}
						else
							ADQLTools.NullNode(doc, ln);
			}

		}

	}

}
