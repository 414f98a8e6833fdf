/*
 * Adds no members to coordSysType; it only gives the pixel system its own XML type in this
 * namespace.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class obsDataLocationTypePixelSpacePixelSys : coordSysType {
  }
}
