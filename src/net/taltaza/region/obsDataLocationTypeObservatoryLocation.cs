/*
 * Observatory location inside ObsDataLocation: repeated coordinate systems, one coordinate set and
 * an ID attribute, with no area element.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class obsDataLocationTypeObservatoryLocation {
    
    [System.Xml.Serialization.XmlElementAttribute("AstroCoordSystem")]
    public AstroCoordSystem[] AstroCoordSystem;
    
    public astroCoordsType Coords;
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="ID")]
    public string ID;
  }
}
