/*
 * Calls Gear's Calculate2 and Calculate on parameter XML built from short "name=value" text and
 * checks the results. It covers the diameters, the geometry as a closed chain of arcs and
 * polylines, tooth thickness under profile shift, error codes, and the country-to-culture lookup.
 * The assembly attribute below turns off parallel runs for the whole test assembly, so tests that
 * change the culture or show forms do not overlap.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class GearTests
    {
        /// <summary>
        /// "m=2 z=20" becomes &lt;Parameters&gt; holding a Parameter element for m and one for z.
        /// Empty tokens are dropped, so extra spaces do no harm, but each token needs an '='.
        /// </summary>
        private static string Params(string values)
        {
            return "<Parameters>" + string.Join("", values.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(v => v.Split('='))
                .Select(p => "<Parameter name=\"" + p[0] + "\" value=\"" + p[1] + "\" />")) + "</Parameters>";
        }

        private static bool Calculate(string values, out XElement parameters, out XElement geometry, out string error)
        {
            string xmlParameter = Params(values), xmlGeometry = "";
            error = "";
            bool ok = new Gear.Gear().Calculate2(AppDomain.CurrentDomain.BaseDirectory, "US", ref xmlParameter, ref xmlGeometry, ref error);
            parameters = XElement.Parse(xmlParameter);
            // An empty geometry string means none was produced and gives null.
            geometry = xmlGeometry == "" ? null : XElement.Parse(xmlGeometry);
            return ok;
        }

        private static double Value(XElement parameters, string name)
        {
            return double.Parse(parameters.Elements("Parameter").Single(p => (string)p.Attribute("name") == name).Attribute("value").Value, CultureInfo.InvariantCulture);
        }

        private static double Num(XElement el, string attr)
        {
            return double.Parse(el.Attribute(attr).Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void Calculate_GoodInput_GivesZTeethBetweenRootAndTipCircles()
        {
            // With module 2 and 20 teeth: d = 40, da = d + 2m = 44, df = d − 2.5m = 35, and db =
            // d·cos 20°.
            Assert.True(Calculate("m=2 z=20", out XElement parameters, out XElement geometry, out string error));

            Assert.Equal("", error);
            Assert.Equal(40, Value(parameters, "d"), 6);
            Assert.Equal(44, Value(parameters, "da"), 6);
            Assert.Equal(35, Value(parameters, "df"), 6);
            Assert.Equal(40 * Math.Cos(20 * Math.PI / 180), Value(parameters, "db"), 6);

            foreach (XElement point in geometry.Descendants("Point"))
            {
                double r = Math.Sqrt(Math.Pow(Num(point, "x"), 2) + Math.Pow(Num(point, "y"), 2));
                // Every point must lie between the root radius 17.5 and the tip radius 22, within
                // 1e-5.
                Assert.InRange(r, 17.5 - 1e-5, 22 + 1e-5);
            }
            Assert.Equal(20, geometry.Elements("Arc").Count(a => Math.Abs(Num(a, "r") - 22) < 1e-6));
            Assert.Equal(20, geometry.Elements("Arc").Count(a => Math.Abs(Num(a, "r") - 17.5) < 1e-6));
        }

        [Fact]
        public void Calculate_GeometryIsOneClosedChain()
        {
            Assert.True(Calculate("m=3 z=12 x=0.4", out _, out XElement geometry, out _));

            // Each entity starts where the one before it ends, the last ends at the first
            var ends = geometry.Elements().Select(e =>
            {
                if (e.Name == "Arc")
                {
                    double r = Num(e, "r"), a1 = Num(e, "start") * Math.PI / 180, a2 = Num(e, "end") * Math.PI / 180;
                    return new[] { r * Math.Cos(a1), r * Math.Sin(a1), r * Math.Cos(a2), r * Math.Sin(a2) };
                }
                var pts = e.Elements("Point").ToList();
                return new[] { Num(pts[0], "x"), Num(pts[0], "y"), Num(pts.Last(), "x"), Num(pts.Last(), "y") };
            }).ToList();
            for (int i = 0; i < ends.Count; i++)
            {
                // For i = 0 the previous entity wraps round to the last one, which closes the
                // chain.
                double[] prev = ends[(i + ends.Count - 1) % ends.Count];
                Assert.Equal(prev[2], ends[i][0], 4);
                Assert.Equal(prev[3], ends[i][1], 4);
            }
        }

        [Theory]
        [InlineData(0.0)]
        [InlineData(0.5)]
        public void Calculate_ToothThicknessAndDiametersFollowProfileShift(double x)
        {
            double m = 2, z = 20, alpha = 20 * Math.PI / 180;
            Assert.True(Calculate("m=2 z=20 x=" + x.ToString(CultureInfo.InvariantCulture), out XElement parameters, out XElement geometry, out _));

            // With x = 0.5: da = 40 + 2·2·1.5 = 46 and df = 40 − 2·2·0.75 = 37.
            Assert.Equal(m * z + 2 * m * (1 + x), Value(parameters, "da"), 6);
            Assert.Equal(m * z - 2 * m * (1.25 - x), Value(parameters, "df"), 6);

            // The first tooth's flanks, where they cross the reference circle
            double r = m * z / 2;
            // The first two polylines are taken as the first tooth's flanks.
            var flanks = geometry.Elements("Polyline").Take(2).Select(p => AngleAtRadius(p, r)).ToList();
            // The angle between the flanks times r is the arc thickness at the reference circle.
            // For x = 0 it should be m·π/2 ≈ 3.142.
            double thickness = Math.Abs(flanks[1] - flanks[0]) * r;
            Assert.Equal(m * (Math.PI / 2 + 2 * x * Math.Tan(alpha)), thickness, 2);
        }

        /// <summary>
        /// Walks the polyline and finds the first segment whose ends lie on opposite sides of
        /// radius r, or on it. It then interpolates the angle linearly by radius along that
        /// segment, and throws if no segment reaches r.
        /// </summary>
        private static double AngleAtRadius(XElement polyline, double r)
        {
            var pts = polyline.Elements("Point").Select(p => new { R = Math.Sqrt(Math.Pow(Num(p, "x"), 2) + Math.Pow(Num(p, "y"), 2)), A = Math.Atan2(Num(p, "y"), Num(p, "x")) }).ToList();
            for (int i = 1; i < pts.Count; i++)
            {
                var a = pts[i - 1];
                var b = pts[i];
                if ((a.R - r) * (b.R - r) <= 0)
                    return a.A + (b.A - a.A) * (r - a.R) / (b.R - a.R);
            }
            throw new InvalidOperationException("flank does not reach the reference circle");
        }

        [Fact]
        public void Calculate_GivenTipDiameterIsKept()
        {
            Assert.True(Calculate("m=2 z=20 da=43", out XElement parameters, out XElement geometry, out _));

            // A given tip diameter is not recalculated: da = 43 stays, and the tip arcs have
            // radius 21.5.
            Assert.Equal(43, Value(parameters, "da"), 6);
            Assert.Equal(20, geometry.Elements("Arc").Count(a => Math.Abs(Num(a, "r") - 21.5) < 1e-6));
        }

        [Theory]
        [InlineData("z=20", "1: The module is missing or not positive")]
        [InlineData("m=-1 z=20", "1: The module is missing or not positive")]
        [InlineData("m=2", "2: The number of teeth is missing or not positive")]
        [InlineData("m=2 z=2", "3: Too few teeth to draw a gear")]
        [InlineData("m=2 z=20 da=30", "4: The tip diameter must be larger than the root diameter")]
        [InlineData("m=2 z=20 da=50", "5: The tooth is pointed: no thickness is left at the tip")]
        public void Calculate_BadInput_ReturnsFalseAndError(string values, string expected)
        {
            string xmlParameter = Params(values), xmlGeometry = "", error = "";

            // Calculate takes null for its first argument. On failure it returns false and sets
            // the numbered error, leaving the parameter text unchanged and the geometry empty.
            Assert.False(new Gear.Gear().Calculate(null, ref xmlParameter, ref xmlGeometry, ref error));

            Assert.Equal(expected, error);
            Assert.Equal(Params(values), xmlParameter);
            Assert.Equal("", xmlGeometry);
        }

        [Theory]
        [InlineData("DE", "de-DE")]
        [InlineData("US", "en-US")]
        [InlineData("", "en-US")]
        [InlineData("XX", "en-US")]
        public void GetLanguageFromCountry_GivesCultureOrFallback(string country, string expected)
        {
            // Known countries map to their culture; an empty or unknown country gives the
            // fallback.
            Assert.Equal(expected, Gear.GicLibResourceManager.GetLanguageFromCountry(country, "en-US"));
        }
    }
}
