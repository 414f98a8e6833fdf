/*
 * Extends BuilderADQLTools with loading VO data into a table and pruning elements from an ADQL XML
 * document.
 */
namespace net.taltaza.adql {
	using System;
	using System.Data.SqlClient;
	using System.Xml;

	/// <summary>BuilderADQLTools under the name the nodes and the portal use, with what only they need.</summary>
	public class ADQLTools : net.taltaza.BuilderADQLTools {
		public static void UploadVOData(VOData vod, string table, SqlCommand com) {
			DBUtil.Load(WrapperFactory.GetDataWrapper(vod), com, table, false);
		}
		/// <summary>Removes every element holding an attribute of that value. A removed condition takes
		/// its AND/OR with it (the other side stays), its ( ) or NOT, and the WHERE it was alone in.</summary>
		public static XmlDocument RemoveAllElementsWithAttribute(XmlDocument doc, string value) {
			XmlNode n;
			// Each pass takes the first element with any attribute equal to value, so the loop
			// ends once none remain.
			while ((n = doc.SelectSingleNode("//*[@*=\"" + value + "\"]")) != null) {
				XmlNode parent = n.ParentNode;
				// Since && binds tighter than ||, every Where is climbed but only single-child
				// Condition wrappers.
				while (parent.Name == "Where" || parent.Name == "Condition" && parent.ChildNodes.Count == 1) {
					n = parent;
					parent = n.ParentNode;
				}
				if (parent.Name == "Condition" && n.Name == "Condition")
					parent.ParentNode.ReplaceChild(n.NextSibling != null ? n.NextSibling : n.PreviousSibling, parent);
				else
					parent.RemoveChild(n);
			}
			return doc;
		}
	}
}
