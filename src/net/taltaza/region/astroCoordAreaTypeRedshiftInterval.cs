/*
 * Redshift range with optional limits and optional units, serialized as child elements and
 * attributes inside the area description.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;
  using System.ComponentModel;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class astroCoordAreaTypeRedshiftInterval {
    
    public double LoLimit;

    /// <summary>
    /// XmlSerializer writes LoLimit only while this flag is true, and sets the flag when the
    /// element is read; HiLimit, unit and vel_time_unit follow the same pattern.
    /// </summary>
    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool LoLimitSpecified;
    
    public double HiLimit;

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool HiLimitSpecified;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public posUnitType unit;

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool unitSpecified;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public velTimeUnitType vel_time_unit;

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool vel_time_unitSpecified;
    
    /// <summary>
    /// A value equal to DefaultValue is left out of the output, and the initializer keeps it true
    /// when the attribute is absent on read; hi_include and fill_factor work the same way.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool lo_include = true;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool hi_include = true;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(typeof(float), "1")]
    public float fill_factor = 1f;
  }
}
