using System;
using System.Collections.Generic;
using System.Data;

namespace Backend.Tests {
	/// <summary>What the tests work out from the seeded catalogs themselves.</summary>
	static class Sky {
		public static double Arcsec(DataRow a, double ra, double dec) {
			double r = Math.PI / 180, d1 = (double)a["dec"] * r, d2 = dec * r;
			return Math.Acos(Math.Min(1, Math.Sin(d1) * Math.Sin(d2) + Math.Cos(d1) * Math.Cos(d2) * Math.Cos(((double)a["ra"] - ra) * r))) / r * 3600;
		}
		// the seeded counterparts: SDSS objid -> TWOMASS objid of the objects closer than 1 arcsec
		public static Dictionary<long, long> SeededPairs(DataTable sdss, DataTable tm) {
			Dictionary<long, long> p = new Dictionary<long, long>();
			foreach (DataRow a in sdss.Rows) foreach (DataRow b in tm.Rows)
				if (Arcsec(a, (double)b["ra"], (double)b["dec"]) < 1) p[Convert.ToInt64(a["objid"])] = Convert.ToInt64(b["objid"]);
			return p;
		}
	}
}
