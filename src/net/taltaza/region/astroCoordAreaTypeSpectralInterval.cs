/*
 * Spectral range with the same limit flags and inclusion defaults as the redshift interval, but
 * with a single unit.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;
  using System.ComponentModel;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class astroCoordAreaTypeSpectralInterval {
    
    public double LoLimit;

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool LoLimitSpecified;
    
    public double HiLimit;

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool HiLimitSpecified;
    
    /// <summary>
    /// Has no Specified companion, so the unit attribute is always written, even when left at the
    /// enum's default value.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public spectralUnitType unit;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool lo_include = true;
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(true)]
    public bool hi_include = true;
    
    /// <summary>
    /// A fill_factor of 1 is omitted from output; any other value is written.
    /// </summary>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    [System.ComponentModel.DefaultValueAttribute(typeof(float), "1")]
    public float fill_factor = 1f;
  }
}
