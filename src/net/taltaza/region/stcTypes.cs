/*
 * Declares the XmlSerializer shapes for STC coordinate and region elements. Each type carries an
 * XmlType namespace, so it serialises under that schema's names, and the abstract bases let one
 * field hold any of their subclasses. The parser fills a regionType field with a circleType when
 * it reads Region('CIRCLE ...'). The XmlInclude on regionType lets the serializer write that
 * subclass, marked with its type name, where the field is declared as regionType.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public abstract class spatialIntervalType {
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class regionFileType : spatialIntervalType {
    /// <summary>
    /// XmlText makes the string the element's text content rather than a child element.
    /// </summary>
    [XmlText]
    public string Value;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class sphereType : spatialIntervalType {
    /// <summary>
    /// Unlike circleType, the radius here is a double, so it is written in XML number form rather
    /// than as it was typed.
    /// </summary>
    public string Center;
    public double Radius;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class regionType1 : spatialIntervalType {
    /// <summary>
    /// Wraps a regionType so that a region can stand where a spatialIntervalType is expected.
    /// </summary>
    public regionType Region;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class positionIntervalType : spatialIntervalType {
    public string LoLimit;
    public string HiLimit;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class velocityIntervalType : positionIntervalType {
  }

  /// <summary>A region; the ADQL Region search holds one of its subclasses.</summary>
  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  [XmlInclude(typeof(circleType))]
  public abstract class regionType {
  }

  /// <summary>Center is "ra dec" and Radius the radius, both as written in the query.</summary>
  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class circleType : regionType {
    public string Center;
    /// <summary>
    /// Kept as text so the query's number is written back unchanged, with no culture-dependent
    /// reformatting.
    /// </summary>
    public string Radius;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class coordSysType {
    /// <summary>
    /// DataType ID makes this an xs:ID attribute, the value that astroCoordsType.coord_system_id
    /// points to as an IDREF.
    /// </summary>
    [XmlAttribute(DataType="ID")]
    public string ID;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class AstroCoordSystem : coordSysType {
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class astroCoordsType {
    public string Position;
    [XmlAttribute(DataType="IDREF")]
    public string coord_system_id;
  }

  /// <summary>
  /// This class uses the STCcoords namespace rather than the one shared by the other types.
  /// </summary>
  [XmlType(Namespace="http://www.taltaza.net/xml/STC/STCcoords/v1.10")]
  public class astroCoordsTypeCoordinatePixelCoordinate {
    public string Name;
    public double Value;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class coordScalarIntervalType {
    public double LoLimit;
    public double HiLimit;
  }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class astronTimeType {
    /// <summary>
    /// XmlSerializer writes this as an xs:dateTime value.
    /// </summary>
    public System.DateTime ISOTime;
  }

  /// <summary>
  /// XmlSerializer writes enum values by member name, so these names are the unit strings that
  /// appear in the XML.
  /// </summary>
  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public enum posUnitType { deg, rad, h, arcmin, arcsec, m, km, AU, pc, kpc, Mpc }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public enum velTimeUnitType { s, h, d, a, yr, cy }

  [XmlType(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public enum spectralUnitType { Hz, kHz, MHz, GHz, eV, keV, MeV, GeV, TeV, Angstrom, nm, um, m, mm, cm, km }
}
