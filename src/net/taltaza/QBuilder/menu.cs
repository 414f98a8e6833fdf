/*
 * Defines the context menus shown for each kind of element a user clicks in the query being built.
 * Every menu constructor first runs the base constructor, which locates the clicked element in the
 * query document by its id path. It then sets a display label (KeyWord), a category (Type), an
 * HTML help text and an ordered list of items, each linking to the .aspx pane that carries out the
 * action. Menus for columns, conditions, nodes and tables read their label from that element, so
 * they need both a document and a path, while keyword menus use fixed labels.
 */
using System;
using System.Xml;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using System.Collections;

using net.taltaza.adql;

namespace net.taltaza.QBuilder
{
	#region Menu Classes
	public abstract class Menu
	{
		public String Description;
		public String KeyWord;
		public String Type;

		public ArrayList MenuItems;
		public String NodePath;
		public XmlDocument doc;
		public XmlNode node;
		protected DBInterface dbi;
		/// <summary>
		/// The description set here is a default that every subclass replaces. The node stays null
		/// when either argument is null.
		/// </summary>
		public Menu(XmlDocument _doc, String xpath)
		{
			Description = "No description available for '"+KeyWord+"'.";
			dbi = Head.GetDBI();
			doc = _doc;
			NodePath = xpath;
			if(doc != null && xpath !=null)
				node = BuilderADQLTools.getNodeByID(doc, NodePath);
			// MenuItems holds MenuItem objects, appended by AddMenuItem in call order.
			MenuItems = new ArrayList();
		}
		
		public void AddMenuItem(String title, String desc, String link)
		{
			MenuItems.Add(new MenuItem(title, desc, link));
		}

	}

	public class Column_Menu : Menu
	{
		public Column_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{
			// The label has the form alias.column, e.g. "p.ra".
			KeyWord = BuilderADQLTools.GetAlias(node)+"."+BuilderADQLTools.GetColumn(node);
			Type = "Column";

			Description = @"
				<p>You have chosen to return a column in the SELECT block. Every table has a number of 
				columns, where each specifies a specific kind of data. If a column appears in the SELECT block, 
				your query will return data from that column.</p>
				<p>To deselect this column from your query, click <b>Remove</b>.</p>
			";
			AddMenuItem("Remove", "Use this to remove this column.", "remove_element.aspx");
		}
	}

	public class Condition_Menu : Menu
	{
		public Condition_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{

			string ret = "";
			// The first attribute of a condition element names its predicate type, which decides
			// how the label is built.
			switch(node.Attributes[0].Value)
			{
				case "comparisonPredType":
					XmlNode arg0 = node.ChildNodes[0];
					XmlNode arg1 = node.ChildNodes[1];

					ret += BuilderADQLTools.GetAlias(arg0)+".";
					ret += BuilderADQLTools.GetColumn(arg0)+" ";
					ret += node.Attributes["Comparison"].Value+" ";
					// The right-hand side is first read as a column reference, and if that throws
					// it is read as a literal value, giving e.g. "p.ra > 180" or "p.ra = s.ra".
					try
					{
						ret += BuilderADQLTools.GetAlias(arg1)+".";
						ret += BuilderADQLTools.GetColumn(arg1);
					}
					catch
					{
						ret += BuilderADQLTools.GetValue(arg1);
					}
					break;
				case "betweenPredType":
					XmlNode arg = node.ChildNodes[0];
					ret += BuilderADQLTools.GetAlias(arg)+".";
					ret += BuilderADQLTools.GetColumn(arg)+" BETWEEN ";
					// Children 1 and 2 wrap the lower and upper bounds, each holding its number in
					// the Value attribute of its first child, giving e.g. "p.dec BETWEEN -5 AND
					// 5".
					ret += node.ChildNodes[1].ChildNodes[0].Attributes["Value"].Value+" AND ";
					ret += node.ChildNodes[2].ChildNodes[0].Attributes["Value"].Value;
					break;
				default:
					// No label can be built for any other predicate type, so constructing the menu
					// fails.
					throw new Exception("Unknown condition type: "+node.Attributes[0].Value);
			}
			KeyWord = ret;
			Type = "Condition";
			Description = @"
				<p>You have chosen to add a condition in the WHERE block. A condition is a restriction on 
				which rows of a table you want returned. You can have as many conditions in a query as you want, 
				and they are usually separated by AND or OR.</p>
				<p>To deselect this condition, click <b>Remove</b>.</p>
			";
			AddMenuItem("Remove", "Use this to remove this column.", "remove_element.aspx");
		}
	}

	public class From_Menu : Menu
	{
		public From_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{
			// Keyword menus set fixed labels and never read node, so they still work when the
			// element lookup found nothing.
			KeyWord = "FROM";
			Type="Keyword";

			Description = @"
				<p>The <b>FROM</b> keyword is the start of the 'FROM' block, which specifies the tables from which you want to extract data.</p>
			    <p>Click on <b>Add Tables</b> to get data from a new table. To add a table to your query's FROM block, click on its name in the 
				menu and click Go.</p>
			    <p>Once you have added at least one table, click on its name to add to the SELECT or WHERE block of your query.</p>
			";
			// The node item is offered only when node support is enabled, and it is then listed
			// first.
			if(ENABLE.NODES)
				AddMenuItem("Add Node(s)", "Use this to create a condition involving this table.", "add_nodes_pane.aspx");
			AddMenuItem("Add Table(s)", "Use this to add more tables to your query.", "./add_tables_pane.aspx");
			AddMenuItem("Add Selection", "Use this to select more columns.", "add_columns_pane.aspx");
			AddMenuItem("Add Condition", "Use this to create a condition involving this table.", "add_condition_pane.aspx");
		}
	}

	public class Node_Menu : Menu
	{
		public Node_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{
			// The label is the node name of the clicked element.
			KeyWord = BuilderADQLTools.GetNode(node);
			Type = "Node";
			Description = @"
				A node represents a separate catalog of data in Open SkyQuery.
				Each node has its own, distinct collection of tables, which may or 
				may not arrange their data in a similar fashion to other nodes.
				The best way to perform queries across nodes is to use an
				XMatch clause, which is provided by default in this query builder.
			";
			// Passes maction_pane as the loadTo request parameter that the panes read on load.
			AddMenuItem("Add Table", "Use this to add more tables from this node.", "show_tables_pane.aspx?loadTo=maction_pane");
			AddMenuItem("Remove", "Use this to remove this node and all references to it.", "remove_element.aspx");
		}
	}

	public class Region_Menu : Menu
	{
		public Region_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{
			KeyWord = "Region";
			Type = "Astro";
			Description = @"
				Region is an astronomy-specific clause that you can add in Open SkyQuery queries.
				It can be set to a user-specified boundary and position, and query results from 
				all nodes will be restricted to results within that region.
			";
			// Modify opens the region pane, and removal, like every Remove item here, goes through
			// remove_element.aspx.
			AddMenuItem("Modify Region", "Use this to remove this column.", "region_pane.aspx");
			AddMenuItem("Remove", "Use this to remove this column.", "remove_element.aspx");
		}
	}
	
	public class Select_Menu : Menu
	{
		public Select_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{
			KeyWord = "SELECT";
			Type = "Keyword";

			Description = @"
				<p>The <b>SELECT</b> keyword is the start of the 'SELECT' block, which specifies 
			    which columns from which tables you want to retrieve.</p>

				<p>To choose what data you want your query to return, click <b>Add Selection</b>. 
				If you have more than one table in the FROM clause, you can 
				choose which table to select the data from. After you have selected which tables to 
				include in your select block, you can select columns from any of the tables.</p>
				<p>If you want to add conditions to your query, so that the query will return only 
				data that meets certain criteria, click on the name of the table, then click <b>Add Condition</b>.</p>
			";
			AddMenuItem("Add Selection", "Use this to select more columns.", "add_columns_pane.aspx");
		}
	}

	public class Table_Menu : Menu
	{
		public Table_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{
			try
			{
				KeyWord = BuilderADQLTools.GetTable(node);
			}
			catch
			{
				// A failed label lookup is rethrown with the element path and the serialized query
				// document joined by "##", so the message shows which element could not be read.
				throw new Exception(NodePath+"##"+ADQLTools.Object2XmlString(doc));
			}
			Type = "Table";

			Description = @"
				<p>Data in a database are stored in <b>Tables</b>. The tables in the FROM block of your query determine what data you will search.</p>
				<p>Tables are arranged in rows and columns, like in a spreadsheet program. 
				Rows are single data points, and columns are different types of data.</p>
				<p>To select what data you want your query to return, click <b>Add Selection</b>, or the <b>SELECT</b> link in the query. To add or change the 
				conditions that determine what results your query will return, click <b>Add Condition</b>.</p>
			";
			// The columns pane is given both the target frame and colID=colddl as request
			// parameters.
			AddMenuItem("Add Selection", "Use this to select more columns from this table.", "./show_columns_pane.aspx?loadTo=maction_pane&colID=colddl");
			AddMenuItem("Add Condition", "Use this to create a condition involving this table.", "add_condition_pane.aspx");
			AddMenuItem("Remove", "Use this to remove this table and all references to it.", "remove_element.aspx");
		}
	}

	public class Where_Menu : Menu
	{
		public Where_Menu(XmlDocument doc, String xpath) : base(doc, xpath)
		{
			KeyWord = "WHERE";
			Type = "Keyword";

			Description = @"
				<p>The <b>WHERE</b> keyword is the start of the 'WHERE' block, which 
				specifies conditions restricting your query. The query will return 
				only rows that meet the conditions set out in the WHERE block.</p>
                <p>To add or change the conditions that determine what results your query will return, 
				click <b>Add Condition</b>.
				You have three options: to compare a column in the selected table to a constant, to a column in 
				the same or another table, or to a range of values.</p>

			";
			AddMenuItem("Add Condition", "Use this to create a condition involving this table.", "add_condition_pane.aspx");
		}
	}
	#endregion

	/// <summary>
	/// One menu entry: a title, a short help text and the relative link of the pane that performs
	/// it.
	/// </summary>
	public class MenuItem
	{
		public String Title;
		public String Description;
		public String Link;
		public MenuItem(String kw, String desc, String lnk)
		{
			Title = kw; 
			Description = desc;
			Link = lnk;
		}
	}
}
