using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EldaTo
{
    /// <summary>
    /// State of a template table column from the machine settings file, and the columns the
    /// template query selects
    /// </summary>
    [ComVisible(false)]
    public class ColumnInfo
    {
        /// <summary>
        /// Columns of the template query, in query order; SettingsManager.ArrangeSelectFrom puts
        /// the columns of the settings file first
        /// </summary>
        public static List<string> selectfrom = new List<string>(Form1.COLUMN_NAMES);

        public string name;
        public bool visible;
        public bool read_only;
        /// <summary>
        /// Saved width in pixels, -1 for none
        /// </summary>
        public int width;

        public ColumnInfo(string name, bool visible, bool read_only, int width)
        {
            this.name = name;
            this.visible = visible;
            this.read_only = read_only;
            this.width = width;
        }

        /// <summary>
        /// "SELECT a, b, ... FROM " over selectfrom; the caller appends the table name
        /// </summary>
        public static string GetSelectFrom()
        {
            return "SELECT " + string.Join(", ", selectfrom) + " FROM ";
        }
    }
}
