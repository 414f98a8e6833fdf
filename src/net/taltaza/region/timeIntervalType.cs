/*
 * Time range between two astronomical times, each omitted when null, with inclusion flags and a
 * fill factor held as XML attributes.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;
  using System.ComponentModel;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class timeIntervalType {
    
    public astronTimeType StartTime;
    
    public astronTimeType StopTime;
    
    /// <summary>
    /// Written only when false, because XmlSerializer skips values equal to DefaultValue; the
    /// initializer supplies true when the attribute is absent on read.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool start_include = true;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool stop_include = true;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(typeof(float), "1")]
    public float fill_factor = 1f;
  }
}
