/*
 * Describes an area in several coordinate spaces at once for XmlSerializer. It holds repeated
 * time, spectral, redshift and scalar intervals, plus at most one spatial shape and one velocity
 * shape, each chosen from a fixed set of element names.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class astroCoordAreaType {
    
    [System.Xml.Serialization.XmlElementAttribute("TimeInterval")]
    public timeIntervalType[] TimeInterval;
    
    /// <summary>
    /// The runtime type of the object stored here picks which of the four element names is written,
    /// and on reading the element name picks the type to create; an object of any other type cannot
    /// be written.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("RegionFile", typeof(regionFileType))]
    [System.Xml.Serialization.XmlElementAttribute("Sphere", typeof(sphereType))]
    [System.Xml.Serialization.XmlElementAttribute("Region", typeof(regionType1))]
    [System.Xml.Serialization.XmlElementAttribute("PositionInterval", typeof(positionIntervalType))]
    public spatialIntervalType Item;
    
    /// <summary>
    /// Same choice mechanism as Item, limited to the two velocity shapes.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("VelocityInterval", typeof(velocityIntervalType))]
    [System.Xml.Serialization.XmlElementAttribute("VelocitySphere", typeof(velocitySphereType))]
    public spatialIntervalType Item1;
    
    [System.Xml.Serialization.XmlElementAttribute("SpectralInterval")]
    public astroCoordAreaTypeSpectralInterval[] SpectralInterval;
    
    [System.Xml.Serialization.XmlElementAttribute("RedshiftInterval")]
    public astroCoordAreaTypeRedshiftInterval[] RedshiftInterval;
    
    [System.Xml.Serialization.XmlElementAttribute("CoordScalarInterval")]
    public coordScalarIntervalType[] CoordScalarInterval;
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="ID")]
    public string ID;
    
    /// <summary>
    /// Kept as a plain string holding the ID of a coordinate system elsewhere in the document; the
    /// serializer does not resolve it to an object.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="IDREF")]
    public string coord_system_id;
  }
}
