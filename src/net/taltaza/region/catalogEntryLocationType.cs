/*
 * Top-level CatalogEntryLocation document holding any number of coordinate systems, coordinate
 * sets and coordinate areas. Each array is written as repeated sibling elements with no wrapper.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  [System.Xml.Serialization.XmlRootAttribute("CatalogEntryLocation", Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd", IsNullable=false)]
  public class catalogEntryLocationType : stcMetadataType {
    
    [System.Xml.Serialization.XmlElementAttribute("AstroCoordSystem")]
    public AstroCoordSystem[] AstroCoordSystem;
    
    [System.Xml.Serialization.XmlElementAttribute("Coords")]
    public astroCoordsType[] Coords;
    
    /// <summary>
    /// A null or empty array writes no elements.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("AstroCoordArea")]
    public astroCoordAreaType[] AstroCoordArea;
  }
}
