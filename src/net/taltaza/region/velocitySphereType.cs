/*
 * Sphere variant that adds a velocity-time unit attribute. astroCoordAreaType maps it to the
 * VelocitySphere element name, and it can also be a root element.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  [System.Xml.Serialization.XmlRootAttribute("VelocitySphere", Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd", IsNullable=false)]
  public class velocitySphereType : sphereType {
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public velTimeUnitType vel_time_unit;
  }
}
