/*
 * Computes one spur gear. Numbers are kept in a store keyed by name, loaded from and saved to
 * parameter XML. The tooth outline is built from them and written out as geometry XML. Calls rely
 * on this order: GearReset seeds every key, XmlParameterLoad overrides the inputs, ParaCal fills
 * the diameters, GearGeoCal builds polar pieces tooth by tooth into gears_obj, and
 * GearDrawEntities turns them into arcs, lines and polylines before the two save methods write
 * XML. A failure stores a code in errval and a text in errdes, and GearGeoCal then returns false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace Gear
{
    // Spur gear calculation: a store of named values and the geometry built from them

    internal class clsGear
    {
        /// <summary>
        /// The parameters read from and written to the parameter XML: module, teeth, pressure
        /// angle (degrees), profile shift, addendum and dedendum coefficient, tip and root
        /// diameter (0 = computed).
        /// </summary>
        public static readonly string[] ParameterNames = { "m", "z", "alpha", "x", "ha", "hf", "da", "df" };

        // Derived values written back with the parameters: reference and base diameter
        private static readonly string[] DerivedNames = { "d", "db" };

        // Points on each involute flank when the caller gives none
        private const int DefaultFlankPoints = 20;

        /// <summary>
        /// Holds parameters as doubles plus errval (int) and errdes (string). Val throws for a
        /// missing key, so GearReset must seed every key before ParaCal or GearGeoCal runs.
        /// </summary>
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public void GearReset(int gearNr)
        {
            // This library computes a single gear, gearNr 0
            m_Values.Clear();
            // A value of 0 for m or z means it is not given yet, and GearGeoCal rejects it. A
            // value of 0 for da or df tells ParaCal to compute it.
            m_Values["m"] = 0.0;
            m_Values["z"] = 0.0;
            m_Values["alpha"] = 20.0;
            m_Values["x"] = 0.0;
            m_Values["ha"] = 1.0;
            m_Values["hf"] = 1.25;
            m_Values["da"] = 0.0;
            m_Values["df"] = 0.0;
            m_Values["d"] = 0.0;
            m_Values["db"] = 0.0;
            m_Values["errval"] = 0;
            m_Values["errdes"] = "";
        }

        public void XmlParameterLoad(ref string xmlParameter)
        {
            // An empty string leaves the reset values in place.
            if (xmlParameter == "")
                return;

            var doc = new XmlDocument();
            doc.LoadXml(xmlParameter);
            foreach (XmlElement el in doc.GetElementsByTagName("Parameter"))
            {
                string name = el.GetAttribute("name");
                // Names outside ParameterNames are ignored, including the derived d and db. A
                // value that is not an invariant number keeps the old value, because ValSetStdStr
                // returns false.
                if (Array.IndexOf(ParameterNames, name) >= 0)
                    ValSetStdStr(name, el.GetAttribute("value"));
            }
        }

        public void ParaCal(string changedName)
        {
            // All derived values are computed anew, whichever value changed
            double m = Val("m"), z = Val("z"), x = Val("x");
            // Example: m = 2, z = 20, alpha = 20, x = 0, ha = 1 and hf = 1.25 give d = 40, db =
            // 40·cos 20° ≈ 37.588, da = 40 + 2·2·1 = 44 and df = 40 − 2·2·1.25 = 35.
            double d = m * z;
            m_Values["d"] = d;
            m_Values["db"] = d * Math.Cos(Val("alpha") * Math.PI / 180.0);
            // da and df are computed only while they are 0. Once set, by the XML or by an earlier
            // call, they keep their value when m, z or x change later.
            if (Val("da") == 0)
                m_Values["da"] = d + 2 * m * (Val("ha") + x);
            if (Val("df") == 0)
                m_Values["df"] = d - 2 * m * (Val("hf") - x);
        }

        public bool GearGeoCal(ref gears_obj gear, int flankPoints)
        {
            double m = Val("m"), z = Val("z"), x = Val("x");
            double alpha = Val("alpha") * Math.PI / 180.0;
            double r = Val("d") / 2, rb = Val("db") / 2, ra = Val("da") / 2, rf = Val("df") / 2;

            // Written as !(m > 0), the test also rejects NaN, which m <= 0 would let through.
            if (!(m > 0))
                return SetError(1);
            if (!(z > 0))
                return SetError(2);
            // z is a double here, so 2.5 fails, while 3.7 passes and becomes 3 teeth through the
            // int cast below.
            if (z < 3)
                return SetError(3);
            if (ra <= rf)
                return SetError(4);

            // Half the angle of the tooth at radius rr: from the thickness on the reference
            // circle, s = m(pi/2 + 2x tan alpha), along the involute
            double s = m * (Math.PI / 2 + 2 * x * Math.Tan(alpha));
            // psi(rr) is half the tooth's angular width at radius rr. It is half the reference
            // thickness as an angle, plus inv(alpha), minus the involute of the pressure angle at
            // rr, acos(rb/rr). At rr = r that angle is alpha, so psi(r) = s/(2r).
            Func<double, double> psi = rr => s / (2 * r) + Involute(alpha) - Involute(Math.Acos(rb / rr));

            // psi(ra) <= 0 means the two flanks meet at or below the tip circle, which gives error
            // 5.
            if (psi(ra) <= 0)
                return SetError(5);

            // Fewer than 2 points would make flankPoints − 1 zero or negative in the spacing
            // below, so such counts fall back to the default.
            if (flankPoints < 2)
                flankPoints = DefaultFlankPoints;
            // The involute exists only from the base circle outward, so each flank starts at the
            // larger of the base and root radii.
            double rs = Math.Max(rb, rf);
            int teeth = (int)z;
            double pitch = 2 * Math.PI / teeth;

            gear.Pieces.Clear();
            // Tooth k is centred at c = k·pitch. It adds, in outline order: an optional radial
            // line, the right flank from rs up to ra, the tip land, the left flank back down, an
            // optional radial line, and the root land across to the next tooth's flank at c +
            // pitch.
            for (int k = 0; k < teeth; k++)
            {
                double c = k * pitch;

                // When the root circle lies inside the base circle, a radial line joins the root
                // to the flank start at rb, at the flank's angle there.
                if (rf < rb)
                {
                    var line = new gears_piece(gears_piece_kind.Radial);
                    line.Add(rf, c - psi(rb));
                    line.Add(rb, c - psi(rb));
                    gear.Pieces.Add(line);
                }

                var right = new gears_piece(gears_piece_kind.Flank);
                for (int i = 0; i < flankPoints; i++)
                {
                    // Points are spaced evenly in radius, from rs at i = 0 to ra at i =
                    // flankPoints − 1. For example, rs = 18.8, ra = 22 and 5 points give 18.8,
                    // 19.6, 20.4, 21.2 and 22.
                    double rr = rs + (ra - rs) * i / (flankPoints - 1);
                    right.Add(rr, c - psi(rr));
                }
                gear.Pieces.Add(right);

                var tip = new gears_piece(gears_piece_kind.TipLand);
                tip.Add(ra, c - psi(ra));
                tip.Add(ra, c + psi(ra));
                gear.Pieces.Add(tip);

                var left = new gears_piece(gears_piece_kind.Flank);
                // The left flank runs from the tip inward, so the outline continues without a jump
                // from the tip land down to the root.
                for (int i = flankPoints - 1; i >= 0; i--)
                {
                    double rr = rs + (ra - rs) * i / (flankPoints - 1);
                    left.Add(rr, c + psi(rr));
                }
                gear.Pieces.Add(left);

                if (rf < rb)
                {
                    var line = new gears_piece(gears_piece_kind.Radial);
                    line.Add(rb, c + psi(rb));
                    line.Add(rf, c + psi(rb));
                    gear.Pieces.Add(line);
                }

                var root = new gears_piece(gears_piece_kind.RootLand);
                // The root land lies on radius rf and spans pitch − 2·psi(rs) in angle, reaching
                // the angle where the next tooth's right flank starts.
                root.Add(rf, c + psi(rs));
                root.Add(rf, c + pitch - psi(rs));
                gear.Pieces.Add(root);
            }

            // Success clears any error left by an earlier call.
            m_Values["errval"] = 0;
            m_Values["errdes"] = "";
            return true;
        }

        public bool GearDrawEntities(ref gears_obj gear)
        {
            gear.Entities.Clear();
            foreach (gears_piece piece in gear.Pieces)
            {
                var ent = new gears_entity();
                // Tip and root lands become arcs centred on the origin, with start and end angles
                // converted to degrees; the radius is taken from R[0], which both points share.
                if (piece.Kind == gears_piece_kind.TipLand || piece.Kind == gears_piece_kind.RootLand)
                {
                    ent.Type = gears_entity_type.Arc;
                    ent.X.Add(0);
                    ent.Y.Add(0);
                    ent.R = piece.R[0];
                    ent.A1 = piece.Phi[0] * 180.0 / Math.PI;
                    ent.A2 = piece.Phi[1] * 180.0 / Math.PI;
                }
                else
                {
                    // Other pieces become Cartesian points. Two points make a Line and more make a
                    // Polyline, so a radial piece, or a flank built with exactly 2 points, is a
                    // Line.
                    ent.Type = piece.R.Count == 2 ? gears_entity_type.Line : gears_entity_type.Polyline;
                    for (int i = 0; i < piece.R.Count; i++)
                    {
                        ent.X.Add(piece.R[i] * Math.Cos(piece.Phi[i]));
                        ent.Y.Add(piece.R[i] * Math.Sin(piece.Phi[i]));
                    }
                }
                gear.Entities.Add(ent);
            }
            // Returns false only when Pieces was empty.
            return gear.Entities.Count > 0;
        }

        public void XmlParameterSave(ref string xmlParameter)
        {
            var sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                w.WriteStartElement("Parameters");
                // The derived d and db are written after the inputs, and XmlParameterLoad skips
                // them when reading the text back.
                foreach (string name in ParameterNames)
                    WriteParameter(w, name);
                foreach (string name in DerivedNames)
                    WriteParameter(w, name);
                w.WriteEndElement();
            }
            xmlParameter = sb.ToString();
        }

        public void XmlGeometrySave(ref gears_obj gear, ref string xmlGeometry)
        {
            var sb = new StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                w.WriteStartElement("Geometry");
                foreach (gears_entity ent in gear.Entities)
                {
                    // The element is named after the entity type's enum member, e.g. Arc, Line or
                    // Polyline.
                    w.WriteStartElement(ent.Type.ToString());
                    if (ent.Type == gears_entity_type.Arc)
                    {
                        w.WriteAttributeString("cx", Num(ent.X[0]));
                        w.WriteAttributeString("cy", Num(ent.Y[0]));
                        w.WriteAttributeString("r", Num(ent.R));
                        w.WriteAttributeString("start", Num(ent.A1));
                        w.WriteAttributeString("end", Num(ent.A2));
                    }
                    else
                    {
                        for (int i = 0; i < ent.X.Count; i++)
                        {
                            w.WriteStartElement("Point");
                            w.WriteAttributeString("x", Num(ent.X[i]));
                            w.WriteAttributeString("y", Num(ent.Y[i]));
                            w.WriteEndElement();
                        }
                    }
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }
            xmlGeometry = sb.ToString();
        }

        /// <summary>
        /// A named value as text, numbers in invariant format.
        /// </summary>
        public string ValGetStdStr(string name)
        {
            object value;
            if (!m_Values.TryGetValue(name, out value))
                return "";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Sets a named number from invariant text; false, and the value kept, when it is no
        /// number.
        /// </summary>
        public bool ValSetStdStr(string name, string text)
        {
            double value;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return false;
            m_Values[name] = value;
            return true;
        }

        private double Val(string name)
        {
            // Throws KeyNotFoundException for a name that is not in the store.
            return Convert.ToDouble(m_Values[name], CultureInfo.InvariantCulture);
        }

        private bool SetError(int errval)
        {
            m_Values["errval"] = errval;
            // The description is looked up under "Err" plus the code, e.g. Err4.
            m_Values["errdes"] = clsGlobal.Rm.GetString("Err" + errval);
            return false;
        }

        private void WriteParameter(XmlWriter w, string name)
        {
            w.WriteStartElement("Parameter");
            w.WriteAttributeString("name", name);
            w.WriteAttributeString("value", ValGetStdStr(name));
            w.WriteEndElement();
        }

        private static double Involute(double angle)
        {
            // inv(a) = tan a − a with a in radians; for example inv(20°) ≈ 0.0149.
            return Math.Tan(angle) - angle;
        }

        private static string Num(double value)
        {
            // Writes up to six decimals with '.' as separator and drops trailing zeros, so
            // 37.58770483 becomes 37.587705.
            return value.ToString("0.######", CultureInfo.InvariantCulture);
        }
    }
}
