/*
 * XmlSerializer classes for a VOTable 1.1 document in that namespace. Arrays marked XmlElement are
 * written as repeated RESOURCE, TABLE, FIELD, TR and TD elements with no wrapper element. FIELD
 * metadata goes into attributes, and each TD carries its value as element text.
 */
namespace net.taltaza.VOTable {
	using System.Xml.Serialization;

	/// <summary>A VOTable 1.1 document: resources of tables, each with its FIELDs and TABLEDATA rows.</summary>
	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	[XmlRoot("VOTABLE", Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class VOTABLE {
		[XmlElement("RESOURCE")]
		public RESOURCE[] RESOURCE;
		/// <summary>
		/// Defaults to "1.1", so serializing a new VOTABLE writes that version.
		/// </summary>
		[XmlAttribute]
		public string version = "1.1";
	}

	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class RESOURCE {
		[XmlElement("TABLE")]
		public TABLE[] TABLE;
		[XmlAttribute]
		public string name;
	}

	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class TABLE {
		[XmlElement("FIELD")]
		public FIELD[] FIELD;
		public DATA DATA;
		[XmlAttribute]
		public string name;
	}

	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class FIELD {
		[XmlAttribute]
		public string name;
		[XmlAttribute]
		public string datatype;
		[XmlAttribute]
		public string ucd;
		[XmlAttribute]
		public string unit;
		/// <summary>
		/// VOTableUtil sets this to "*" for char columns and leaves it null for the rest.
		/// </summary>
		[XmlAttribute]
		public string arraysize;
	}

	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class DATA {
		public TABLEDATA TABLEDATA;
	}

	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class TABLEDATA {
		[XmlElement("TR")]
		public TR[] TR;
	}

	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class TR {
		[XmlElement("TD")]
		public TD[] TD;
	}

	[XmlType(Namespace="http://vizier.u-strasbg.fr/xml/VOTable-1.1.xsd")]
	public class TD {
		[XmlText]
		public string Value;
	}
}
