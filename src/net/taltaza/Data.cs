namespace net.taltaza {
	using System;
	using System.Data;
	using System.Xml.Serialization;
	using System.Web.Services.Protocols;

	/// <summary>What a node answers: a DataSet, a VOTable or an error.</summary>
	[XmlInclude(typeof(DataSetData))]
	[XmlInclude(typeof(ErrorData))]
	[XmlInclude(typeof(VOTableData))]
	public class VOData {
	}

	public class DataSetData : VOData {
		public DataSet DataSet;
	}

	public class ErrorData : VOData {
		public string Error;
	}

	public class VOTableData : VOData {
		public net.taltaza.VOTable.VOTABLE VOTABLE;
	}

	/// <summary>The plan a portal sends down its nodes; the last element runs first.</summary>
	public class ExecPlan {
		public long PlanId;
		public PlanElement[] PlanElements;
		public string Format;
		public string PortalURL;
		public string UploadTableName;
		public string UploadTableAlias;
	}

	public class PlanElement {
		public string Target;
		public string[] Hosts;
		public net.taltaza.adql.selectType Statement;
		/// <summary>0 means the node's own sigma.</summary>
		public double Sigma;
	}

	public class RunIDHeader : SoapHeader {
		public string ID;
	}

	public class MetaTable {
		public string Name;
		public string Description;
		public int Rows;
	}

	public class MetaColumn {
		public string Name;
		public string Unit;
		public string UCD;
		public string Description;
	}

	public class MetaFunction {
		public string Name;
		public string Description;
	}

	public abstract class Region {
	}

	public class CircleRegion : Region {
		public double ra;
		public double dec;
		public double radius;
	}

	public abstract class CONST {
		public const string IDENT_QRY = "SELECT a.* FROM tab a WHERE 1 = 1";
		/// <summary>The CasJobs workspace and context a plan element's hop runs in.</summary>
		public const long hopID = 1;
		public const string hopTarget = "bestdr1";
	}
}
