using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace EldaTo
{
    [ComVisible(false)]
    public static class ColorHelper
    {
        /// <summary>
        /// Reads the "R,G,B " text that Form1.DataGridView_SetColorCell writes; false for anything
        /// else
        /// </summary>
        public static Tuple<bool, Color> ParseRGBString(string text)
        {
            string[] parts = (text ?? "").Split(',');
            int[] rgb = new int[3];
            if (parts.Length != 3)
            {
                return new Tuple<bool, Color>(false, Color.Empty);
            }

            for (int i = 0; i < 3; i++)
            {
                if (!Int32.TryParse(parts[i].Trim(), out rgb[i]) || rgb[i] < 0 || rgb[i] > 255)
                {
                    return new Tuple<bool, Color>(false, Color.Empty);
                }
            }

            return new Tuple<bool, Color>(true, Color.FromArgb(rgb[0], rgb[1], rgb[2]));
        }

        /// <summary>
        /// Black or white, whichever reads better on the back colour
        /// </summary>
        public static Color GetTextColor(Color backColor)
        {
            double luminance = 0.299 * backColor.R + 0.587 * backColor.G + 0.114 * backColor.B;
            return luminance > 128 ? Color.Black : Color.White;
        }
    }
}
