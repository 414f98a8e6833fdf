/*
 * Root STCResourceProfile document with the same members as SearchLocation: coordinate systems,
 * one area and one coordinate specification. It is registered on the base type through XmlInclude.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  [System.Xml.Serialization.XmlRootAttribute("STCResourceProfile", Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd", IsNullable=false)]
  public class stcResourceProfileType : stcMetadataType {
    
    [System.Xml.Serialization.XmlElementAttribute("AstroCoordSystem")]
    public AstroCoordSystem[] AstroCoordSystem;
    
    public astroCoordAreaType AstroCoordArea;
    
    public astroCoordsType CoordSpec;
  }
}
