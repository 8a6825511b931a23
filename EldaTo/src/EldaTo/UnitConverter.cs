using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace EldaTo
{
    /// <summary>
    /// Converts lengths between the display unit (units_type 0: mm, 1: inch) and the millimetres
    /// the database keeps
    /// </summary>
    [ComVisible(false)]
    public class UnitConverter
    {
        public enum LengthUnit { Millimeter, Inch };

        private const double MillimetersPerInch = 25.4;

        private readonly LengthUnit m_unit;

        public UnitConverter(int units_type)
        {
            m_unit = units_type == 1 ? LengthUnit.Inch : LengthUnit.Millimeter;
        }

        public LengthUnit GetCurrentUnit()
        {
            return m_unit;
        }

        /// <summary>
        /// Reads a number with '.' and an optional unit suffix ("mm", "in"); without one the
        /// number is in the display unit. With zeroMeansInfinity the value 0 stands for
        /// infinity, so "inf" or "∞" is read as 0.
        /// </summary>
        public UserInput ParseUserInput(string text, bool zeroMeansInfinity)
        {
            UserInput result = new UserInput();
            result.Unit = m_unit;

            string str = (text ?? "").Trim();
            foreach (LengthUnit unit in new[] { LengthUnit.Millimeter, LengthUnit.Inch })
            {
                string suffix = UserInput.LengthUnitToString(unit);
                if (str.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    result.Unit = unit;
                    str = str.Substring(0, str.Length - suffix.Length).Trim();
                    break;
                }
            }

            double value;
            if (zeroMeansInfinity && (str.Equals("inf", StringComparison.OrdinalIgnoreCase) || str == "∞"))
            {
                result.Value = 0;
                result.IsValid = true;
            }
            else if (Double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                result.Value = value;
                result.IsValid = true;
            }

            return result;
        }

        /// <summary>
        /// A value in the other unit, converted to the display unit
        /// </summary>
        public double ConvertToCustomUnit(double value)
        {
            return m_unit == LengthUnit.Inch ? value / MillimetersPerInch : value * MillimetersPerInch;
        }

        /// <summary>
        /// Display-unit text as the millimetre text the database keeps; text that is no number
        /// stays as it is
        /// </summary>
        public string ConvertToStandardUnit(string text)
        {
            UserInput input = ParseUserInput(text, false);
            if (!input.IsValid)
            {
                return text;
            }

            double mm = input.Unit == LengthUnit.Inch ? input.Value * MillimetersPerInch : input.Value;
            return mm.ToString("0.000", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// A length the user typed: whether it is a number, its value and the unit it is in
    /// </summary>
    [ComVisible(false)]
    public class UserInput
    {
        public bool IsValid { get; set; }

        public double Value { get; set; }

        public UnitConverter.LengthUnit Unit { get; set; }

        public static string LengthUnitToString(UnitConverter.LengthUnit unit)
        {
            return unit == UnitConverter.LengthUnit.Inch ? "in" : "mm";
        }

        public override string ToString()
        {
            return IsValid ? Value.ToString(CultureInfo.InvariantCulture) + " " + LengthUnitToString(Unit) : "invalid";
        }
    }
}
