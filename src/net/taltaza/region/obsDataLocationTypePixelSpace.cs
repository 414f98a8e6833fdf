/*
 * Pixel-based part of ObsDataLocation: a pixel coordinate system, pixel coordinates and a pixel
 * area.
 */
namespace net.taltaza.region {
  using System.Xml.Serialization;
  using System.Xml.Schema;


  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.taltaza.net/xml/STC/stc-v1.10.xsd")]
  public class obsDataLocationTypePixelSpace {
    
    public obsDataLocationTypePixelSpacePixelSys PixelSys;
    
    /// <summary>
    /// These elements are written in the STCcoords namespace, not the one the class itself uses.
    /// </summary>
    [System.Xml.Serialization.XmlElementAttribute("PixelCoordinate", Namespace="http://www.taltaza.net/xml/STC/STCcoords/v1.10")]
    public astroCoordsTypeCoordinatePixelCoordinate[] PixelCoordinate;
    
    /// <summary>
    /// Written as a PixelArea wrapper element with one CoordScalarInterval child per entry.
    /// </summary>
    [System.Xml.Serialization.XmlArrayItemAttribute("CoordScalarInterval", IsNullable=false)]
    public coordScalarIntervalType[] PixelArea;
  }
}
