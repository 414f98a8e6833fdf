/*
 * Abstract base of the four root location documents. The XmlInclude list lets a serializer or
 * field typed as this base read and write those subclasses, marking each with xsi:type.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(catalogEntryLocationType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(searchLocationType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(stcResourceProfileType))]
  [System.Xml.Serialization.XmlIncludeAttribute(typeof(obsDataLocationType))]
  public abstract class stcMetadataType {
  }
}
