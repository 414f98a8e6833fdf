/*
 * Root ObsDataLocation document holding an observatory location, an observation location and a
 * pixel space. Each is written as a child element named after its field and omitted when null.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  [System.Xml.Serialization.XmlRootAttribute("ObsDataLocation", Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd", IsNullable=false)]
  public class obsDataLocationType : stcMetadataType {
    
    public obsDataLocationTypeObservatoryLocation ObservatoryLocation;
    
    public obsDataLocationTypeObservationLocation ObservationLocation;
    
    public obsDataLocationTypePixelSpace PixelSpace;
  }
}
