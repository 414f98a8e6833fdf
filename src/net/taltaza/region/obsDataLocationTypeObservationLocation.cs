/*
 * Observation location inside ObsDataLocation: repeated coordinate systems, one coordinate set, an
 * optional area and an ID attribute; unlike the observatory location, it carries an area.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class obsDataLocationTypeObservationLocation {
    
    [System.Xml.Serialization.XmlElementAttribute("AstroCoordSystem")]
    public AstroCoordSystem[] AstroCoordSystem;
    
    public astroCoordsType Coords;
    
    public astroCoordAreaType AstroCoordArea;
    
    [System.Xml.Serialization.XmlAttributeAttribute(DataType="ID")]
    public string ID;
  }
}
