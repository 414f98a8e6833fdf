/*
 * Builds a search location with a coordinate system, a sphere area, a time interval and a spectral
 * interval, writes it with XmlSerializer, and reads it back. The checks pin down what is written:
 * an optional value stays out unless its Specified flag is set, and attributes left at their
 * defaults are omitted. On reading, the omitted values come back as those defaults.
 */
using System.IO;
using System.Xml.Serialization;
using net.taltaza.region;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests {
	public class StcTests {
		[Fact]
		public void SearchLocationWritesAndReadsAsTheCommentsSay() {
			searchLocationType loc = new searchLocationType();
			// Declared as the base type and cast back when it is stored in the array.
			coordSysType sys = new AstroCoordSystem();
			sys.ID = "ICRS";
			loc.AstroCoordSystem = new AstroCoordSystem[] { (AstroCoordSystem)sys };
			astroCoordAreaType area = new astroCoordAreaType();
			area.ID = "area1";
			area.coord_system_id = "ICRS";
			timeIntervalType time = new timeIntervalType();
			// Set explicitly to false so that it is written, while start_include stays at its
			// default.
			time.stop_include = false;
			area.TimeInterval = new timeIntervalType[] { time };
			sphereType sphere = new sphereType();
			sphere.Center = "181.3 -0.76";
			sphere.Radius = 0.05;
			area.Item = sphere;
			astroCoordAreaTypeSpectralInterval spec = new astroCoordAreaTypeSpectralInterval();
			spec.LoLimit = 300;
			// LoLimit is written only because its Specified flag is set; HiLimit gets a value but
			// no flag.
			spec.LoLimitSpecified = true;
			spec.HiLimit = 900;
			spec.unit = spectralUnitType.nm;
			area.SpectralInterval = new astroCoordAreaTypeSpectralInterval[] { spec };
			loc.AstroCoordArea = area;

			XmlSerializer ser = new XmlSerializer(typeof(searchLocationType));
			StringWriter w = new StringWriter();
			ser.Serialize(w, loc);
			string xml = w.ToString();

			Assert.Contains("<SearchLocation", xml);
			Assert.Contains("<Sphere>", xml);
			Assert.Contains("<LoLimit>300</LoLimit>", xml);
			Assert.DoesNotContain("HiLimit", xml);          // HiLimitSpecified left false
			Assert.DoesNotContain("fill_factor", xml);      // the default 1 is left out
			Assert.DoesNotContain("start_include", xml);    // the true default is left out
			Assert.Contains("stop_include=\"false\"", xml);
			Assert.Contains("unit=\"nm\"", xml);
			Assert.Contains("coord_system_id=\"ICRS\"", xml);

			searchLocationType back = (searchLocationType)ser.Deserialize(new StringReader(xml));
			Assert.Equal("ICRS", back.AstroCoordArea.coord_system_id);
			Assert.Equal("ICRS", back.AstroCoordSystem[0].ID);
			Assert.IsType<sphereType>(back.AstroCoordArea.Item);
			Assert.Equal(0.05, ((sphereType)back.AstroCoordArea.Item).Radius);
			astroCoordAreaTypeSpectralInterval spec2 = back.AstroCoordArea.SpectralInterval[0];
			Assert.True(spec2.LoLimitSpecified);
			Assert.False(spec2.HiLimitSpecified);
			// start_include was never set and reads back as true; fill_factor reads back as 1.
			Assert.True(back.AstroCoordArea.TimeInterval[0].start_include);
			Assert.False(back.AstroCoordArea.TimeInterval[0].stop_include);
			Assert.Equal(1f, spec2.fill_factor);
		}
	}
}
