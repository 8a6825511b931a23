using System.Collections.Generic;

namespace Gear
{
    // What one gear calculation produces: the outline (clsGear.GearGeoCal) and the drawing
    // entities made from it (clsGear.GearDrawEntities)

    public class gears_obj
    {
        /// <summary>
        /// Outline pieces in drawing order, one closed chain counterclockwise around the centre.
        /// </summary>
        public List<gears_piece> Pieces = new List<gears_piece>();

        public List<gears_entity> Entities = new List<gears_entity>();
    }

    public enum gears_piece_kind { Flank, Radial, TipLand, RootLand }

    /// <summary>
    /// One piece of the outline in polar coordinates about the gear centre (radius, angle in
    /// radians); a land holds its start and end point on one circle.
    /// </summary>
    public class gears_piece
    {
        public gears_piece_kind Kind;
        public List<double> R = new List<double>();
        public List<double> Phi = new List<double>();

        public gears_piece(gears_piece_kind kind)
        {
            Kind = kind;
        }

        public void Add(double r, double phi)
        {
            R.Add(r);
            Phi.Add(phi);
        }
    }

    public enum gears_entity_type { Line, Polyline, Arc }

    /// <summary>
    /// A drawing entity: a line or polyline through X/Y, or an arc about X[0]/Y[0] with radius R
    /// from angle A1 to A2 (degrees, counterclockwise).
    /// </summary>
    public class gears_entity
    {
        public gears_entity_type Type;
        public List<double> X = new List<double>();
        public List<double> Y = new List<double>();
        public double R;
        public double A1;
        public double A2;
    }
}
