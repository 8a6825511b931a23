/*
 * Keeps the dialog's size, location, column widths and column display order in a small XML file
 * between sessions. The constructor reads any existing file into nullable size and location fields
 * and two dictionaries keyed by column name. The form then calls RestoreLayout to apply them. It
 * calls the Update methods as the user moves, resizes or rearranges, and StoreLayout to write the
 * whole state back. Column changes go to Form1 by column name. A name the grid rejects is logged
 * as a warning and skipped, so the restore goes on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

namespace EldaTo
{
    /// <summary>
    /// Keeps the user's layout of the dialog (size, location, column widths and order) in an XML
    /// file; with an empty path nothing is read or written
    /// </summary>
    [ComVisible(false)]
    public class FormLayoutManager
    {
        private readonly Form1 m_form;
        private readonly string m_path;
        private readonly FileLogger m_logger;

        /// <summary>
        /// Null until the file or UpdateSize/UpdateLocation gives a value. While null,
        /// RestoreLayout leaves the form's own size or location alone and StoreLayout writes no
        /// attribute for it.
        /// </summary>
        private Size? m_size;
        private Point? m_location;
        /// <summary>
        /// Both dictionaries are keyed by column name, and a column can be in one without being in
        /// the other.
        /// </summary>
        private Dictionary<string, int> m_columnWidths = new Dictionary<string, int>();
        private Dictionary<string, int> m_columnIndexes = new Dictionary<string, int>();

        public FormLayoutManager(Form1 form, string path, FileLogger logger)
        {
            m_form = form;
            m_path = path;
            m_logger = logger;
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, path = {0}", path);

            // A missing file leaves every field empty, so RestoreLayout then changes nothing.
            if (!string.IsNullOrEmpty(m_path) && File.Exists(m_path))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(m_path);
                XmlElement form_el = (XmlElement)doc.SelectSingleNode("/LAYOUT/FORM");
                if (form_el != null)
                {
                    int x, y, width, height;
                    // x and y are kept only as a pair: if either is absent or not an integer, no
                    // location is stored. Width and height below work the same way.
                    if (Int32.TryParse(form_el.GetAttribute("x"), out x) && Int32.TryParse(form_el.GetAttribute("y"), out y))
                    {
                        m_location = new Point(x, y);
                    }
                    if (Int32.TryParse(form_el.GetAttribute("width"), out width) && Int32.TryParse(form_el.GetAttribute("height"), out height))
                    {
                        m_size = new Size(width, height);
                    }
                }

                // Each COLUMN element sets its width and display index on their own. A later
                // element with the same name overwrites the earlier values.
                foreach (XmlElement col in doc.SelectNodes("/LAYOUT/COLUMN"))
                {
                    int value;
                    string name = col.GetAttribute("name");
                    if (Int32.TryParse(col.GetAttribute("width"), out value))
                    {
                        m_columnWidths[name] = value;
                    }
                    if (Int32.TryParse(col.GetAttribute("displayindex"), out value))
                    {
                        m_columnIndexes[name] = value;
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Applies the stored layout to the form
        /// </summary>
        public void RestoreLayout()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            if (m_size.HasValue)
            {
                m_form.Size = m_size.Value;
            }
            if (m_location.HasValue)
            {
                m_form.Location = m_location.Value;
            }

            // Column moves made here are not recorded again
            m_form.SetEventHandlerLock(true);
            // The finally block always releases the event lock, so user changes made after the
            // restore are recorded again even if something here throws.
            try
            {
                // Iterates over a copy, so a change to m_columnWidths during the loop cannot break
                // the enumeration.
                foreach (KeyValuePair<string, int> col in m_columnWidths.ToList())
                {
                    ApplyColumn(col.Key, () => m_form.SetDataGridColumWidth(col.Key, col.Value));
                }
                // In ascending order, so that each column lands where it was
                foreach (KeyValuePair<string, int> col in m_columnIndexes.OrderBy(pair => pair.Value).ToList())
                {
                    // Example: stored indexes A = 2, B = 0 and C = 1 are applied as B, then C,
                    // then A, so each move starts from the columns already placed to its left.
                    ApplyColumn(col.Key, () => m_form.SetDataGridColumDisplayIndex(col.Key, col.Value));
                }
            }
            finally
            {
                m_form.SetEventHandlerLock(false);
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// These four methods only update memory; nothing reaches the file until StoreLayout runs.
        /// </summary>
        public void UpdateColumnIndex(string name, int displayIndex)
        {
            m_columnIndexes[name] = displayIndex;
        }

        public void UpdateColumnWidth(string name, int width)
        {
            m_columnWidths[name] = width;
        }

        public void UpdateLocation(Point location)
        {
            m_location = location;
        }

        public void UpdateSize(Size size)
        {
            m_size = size;
        }

        /// <summary>
        /// Writes the layout to the file
        /// </summary>
        public void StoreLayout()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, m_path = {0}", m_path);

            // With an empty path the layout is never written, just as the constructor then reads
            // nothing.
            if (!string.IsNullOrEmpty(m_path))
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("LAYOUT");
                doc.AppendChild(root);

                // FORM is written even when neither location nor size is known, as an element
                // without attributes; the constructor then reads nothing from it.
                XmlElement form_el = doc.CreateElement("FORM");
                if (m_location.HasValue)
                {
                    form_el.SetAttribute("x", m_location.Value.X.ToString());
                    form_el.SetAttribute("y", m_location.Value.Y.ToString());
                }
                if (m_size.HasValue)
                {
                    form_el.SetAttribute("width", m_size.Value.Width.ToString());
                    form_el.SetAttribute("height", m_size.Value.Height.ToString());
                }
                root.AppendChild(form_el);

                // Union lists each column name once and includes columns known only by width or
                // only by display index.
                foreach (string name in m_columnWidths.Keys.Union(m_columnIndexes.Keys))
                {
                    XmlElement col = doc.CreateElement("COLUMN");
                    col.SetAttribute("name", name);
                    if (m_columnWidths.ContainsKey(name))
                    {
                        col.SetAttribute("width", m_columnWidths[name].ToString());
                    }
                    if (m_columnIndexes.ContainsKey(name))
                    {
                        col.SetAttribute("displayindex", m_columnIndexes[name].ToString());
                    }
                    root.AppendChild(col);
                }

                // Save replaces the whole file with the elements built above.
                doc.Save(m_path);
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Runs one column change and turns any exception into a logged warning, so a single bad
        /// name does not stop the remaining columns.
        /// </summary>
        private void ApplyColumn(string name, Action apply)
        {
            // A column the grid no longer has is left out
            try
            {
                apply();
            }
            catch (Exception ex)
            {
                m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Column '{0}' not applied: {1}", name, ex.Message);
            }
        }
    }
}
