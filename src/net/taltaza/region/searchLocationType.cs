/*
 * Root SearchLocation document: coordinate systems, one search area and one coordinate
 * specification. Single elements are omitted when null, and the members match the resource
 * profile.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  [System.Xml.Serialization.XmlRootAttribute("SearchLocation", Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd", IsNullable=false)]
  public class searchLocationType : stcMetadataType {
    
    [System.Xml.Serialization.XmlElementAttribute("AstroCoordSystem")]
    public AstroCoordSystem[] AstroCoordSystem;
    
    public astroCoordAreaType AstroCoordArea;
    
    public astroCoordsType CoordSpec;
  }
}
