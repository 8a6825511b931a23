/*
 * Loads and saves a data grid's column layout and a form's position and size in an XML settings
 * file. The constructor reads TECHTEMPLATECOL entries into a per-column state map and a static
 * ordered name list, and reads an optional LOCATION block. ControlColumn applies the stored state
 * to grid columns, SetColumnParams records their current widths back, and ArrangeSelectFrom orders
 * a name list by the file's column order. WriteSettings reloads the file, replaces the column and
 * location sections with the in-memory state, and saves only if both replacements succeed.
 * CheckFormGeometry resets a form to the default geometry when its top-left corner is off every
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Linq;

namespace EldaTo
{
    [ComVisible(false)]
    public class SettingsManager
    {
        private string file_path;
        /// <summary>
        /// Keyed by column name; a later TECHTEMPLATECOL with the same name overwrites an earlier
        /// one. The entries are changed in place by SetColumnParams, so ColumnInfo is a reference
        /// type.
        /// </summary>
        private Dictionary<string, ColumnInfo> dict_column_state = new Dictionary<string, ColumnInfo>();
        private Size form_size = new Size(init_form_width, init_form_height);
        private Point form_location = new Point(init_form_x, init_form_y);
        /// <summary>
        /// Static, so it is shared by every instance and is replaced only when a loaded file has at
        /// least one TECHTEMPLATECOL; otherwise the previous list stays.
        /// </summary>
        private static List<string> selectfrom;

        private const int init_form_x = 50;
        private const int init_form_y = 50;
        private const int init_form_width = 1000;
        private const int init_form_height = 600;

        private FileLogger m_logger;

        public Size Form_size { get { return form_size; } set { form_size = value; } }
        public Point Form_location { get { return form_location; } set { form_location = value; } }

        /// <summary>
        /// With an empty or missing path nothing is read, the defaults (50,50 at 1000x600) stay,
        /// and file_path is left unset.
        /// </summary>
        public SettingsManager(string path, FileLogger logger)
        {
            m_logger = logger;
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, path = {0}", path);
            if (path != "" && File.Exists(path))
            {
                file_path = path;

                XmlDocument document = new XmlDocument();
                document.Load(path);

                XmlNodeList collist = document.GetElementsByTagName("TECHTEMPLATECOL");
                if (collist.Count > 0)
                {
                    selectfrom = new List<string>();
                }

                foreach (XmlNode col in collist)
                {
                    // Defaults for attributes the entry omits: visible, editable, and a width of
                    // -1, meaning no saved width.
                    string colname = "";
                    bool colvisible = true;
                    bool colreadonly = false;
                    int colwidth = -1;

                    XmlAttributeCollection attrib_col = col.Attributes;
                    if (attrib_col.Count > 0)
                    {
                        colname = attrib_col["name"].Value;
                        // Entries with an empty name are skipped entirely. A duplicate name is
                        // added to selectfrom again but keeps only its last state in the
                        // dictionary.
                        if (colname != "")
                        {
                            selectfrom.Add(colname);

                            // Only a case-insensitive "FALSE" hides a column; any other value or a
                            // missing attribute leaves it visible. Likewise only "TRUE" makes it
                            // read-only.
                            if (attrib_col["show"] != null && attrib_col["show"].Value.ToUpper() == "FALSE")
                            {
                                colvisible = false;
                            }

                            if (attrib_col["readonly"] != null && attrib_col["readonly"].Value.ToUpper() == "TRUE")
                            {
                                colreadonly = true;
                            }

                            int saved_width = -1, temp_value;
                            // A missing or non-numeric width stays -1, so the grid's own width is
                            // kept later.
                            if (attrib_col["width"] != null && Int32.TryParse(attrib_col["width"].Value, out temp_value))
                            {
                                saved_width = temp_value;
                            }

                            ColumnInfo temp_col = new ColumnInfo(colname, colvisible, colreadonly, saved_width);
                            dict_column_state[colname] = temp_col;
                        }
                    }
                }

                XmlNodeList loclist = document.GetElementsByTagName("LOCATION");
                // The geometry is used only when exactly one LOCATION element exists; none or
                // several leave the defaults.
                if (loclist.Count == 1)
                {
                    // Each child overrides a single coordinate, so a missing or unparseable POS_X,
                    // for example, keeps the default 50 while the other values still load.
                    Size temp_size = form_size;
                    Point temp_point = form_location;
                    foreach (XmlNode el in loclist[0].ChildNodes)
                    {
                        string eltag = el.Name;
                        XmlAttributeCollection attr_coll = el.Attributes;

                        if (eltag == "POS_X")
                        {
                            int pos_x;
                            if (attr_coll["value"] != null && Int32.TryParse(attr_coll["value"].Value, out pos_x))
                            {
                                temp_point.X = pos_x;
                            }
                        }
                        if (eltag == "POS_Y")
                        {
                            int pos_y;
                            if (attr_coll["value"] != null && Int32.TryParse(attr_coll["value"].Value, out pos_y))
                            {
                                temp_point.Y = pos_y;
                            }
                        }
                        if (eltag == "SIZE_WIDTH")
                        {
                            int sz_width;
                            if (attr_coll["value"] != null && Int32.TryParse(attr_coll["value"].Value, out sz_width))
                            {
                                temp_size.Width = sz_width;
                            }
                        }
                        if (eltag == "SIZE_HEIGHT")
                        {
                            int sz_height;
                            if (attr_coll["value"] != null && Int32.TryParse(attr_coll["value"].Value, out sz_height))
                            {
                                temp_size.Height = sz_height;
                            }
                        }
                    }

                    form_location = temp_point;
                    form_size = temp_size;
                }
            }
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Applies the stored state to a grid column; columns not in the file are left untouched.
        /// </summary>
        public void ControlColumn(DataGridViewColumn col)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, col.Name = {0}", col.Name);

            if (dict_column_state.ContainsKey(col.Name))
            {
                col.Visible = dict_column_state[col.Name].visible;
                col.ReadOnly = dict_column_state[col.Name].read_only;

                // Read-only columns are shaded light gray, including when selected, so the
                // highlight does not hide that they cannot be edited.
                if (col.ReadOnly)
                {
                    col.DefaultCellStyle.BackColor = Color.LightGray;
                    col.DefaultCellStyle.SelectionBackColor = Color.LightGray;
                }

                // -1 marks "no saved width", so the grid's current width is kept.
                if (dict_column_state[col.Name].width != -1)
                {
                    col.Width = dict_column_state[col.Name].width;
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Copies the column's current width into the stored state so the next WriteSettings saves
        /// it; columns unknown to the file are ignored.
        /// </summary>
        public void SetColumnParams(DataGridViewColumn col)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, col.Name = {0}", col.Name);

            if (dict_column_state.ContainsKey(col.Name))
            {
                dict_column_state[col.Name].width = col.Width;
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Builds a new list with every name from the file's column order first, even names absent
        /// from uselist, followed by the remaining uselist names in their original order. Example:
        /// file order [A,B], uselist [C,B] gives [A,B,C].
        /// </summary>
        public void ArrangeSelectFrom(ref List<string> uselist)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, uselist = {0}", uselist);

            if (uselist == null) return;

            List<string> ordered_col_list = new List<string>();
            if (selectfrom != null)
            {
                foreach (var col in selectfrom)
                {
                    ordered_col_list.Add(col);
                    if (uselist.Contains(col))
                    {
                        // Remove drops only the first occurrence, so a duplicate in uselist is
                        // kept among the trailing names.
                        uselist.Remove(col);
                    }
                }
            }

            foreach (var rest in uselist)
            {
                ordered_col_list.Add(rest);
            }

            // The caller's original list object is emptied and the ref parameter then points it at
            // the new list.
            uselist.Clear();
            uselist = ordered_col_list;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        public bool WriteSettings(DataGridViewColumnCollection cols)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, cols = {0}", cols);

            bool result = false;

            try
            {
                // The file is reloaded so elements other than the two rewritten sections are kept
                // as they are on disk.
                if (file_path != "" && File.Exists(file_path))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(file_path);

                    XmlElement collection = doc.CreateElement("TECHTEMPLATECOLS");
                    if (collection != null)
                    {
                        // Walks columns in display order, not collection order, so the rewritten
                        // file keeps the order the user arranged the columns in. (Sorted here,
                        // since Mono's GetFirstColumn(None) finds no column.)
                        foreach (DataGridViewColumn col in cols.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex))
                        {
                            // Columns missing from the loaded state are not written, so only
                            // columns that came from the file stay in it.
                            if (dict_column_state.ContainsKey(col.Name))
                            {
                                XmlElement el_col = doc.CreateElement("TECHTEMPLATECOL");
                                el_col.SetAttribute("name", col.Name);
                                el_col.SetAttribute("show", dict_column_state[col.Name].visible ? "TRUE" : "FALSE");
                                el_col.SetAttribute("readonly", dict_column_state[col.Name].read_only ? "TRUE" : "FALSE");

                                int width = dict_column_state[col.Name].width;
                                if (width != -1)
                                {
                                    el_col.SetAttribute("width", width.ToString());
                                }

                                collection.AppendChild(el_col);
                            }
                        }

                        XmlNodeList nodes = doc.GetElementsByTagName("TECHTEMPLATECOLS");
                        // Only the first existing TECHTEMPLATECOLS is replaced, and it must be a
                        // direct child of the root; if the file has none, result stays false and
                        // nothing is saved.
                        if (nodes.Count > 0 && doc.DocumentElement.ReplaceChild(collection, nodes[0]) != null)
                        {
                            result = true;
                        }
                    }

                    XmlElement location = doc.CreateElement("LOCATION");
                    // The location section is written only after the column section succeeded;
                    // result is cleared so a failed append also blocks saving.
                    if (result && location != null)
                    {
                        result = false;

                        XmlElement el_loc = doc.CreateElement("POS_X");
                        el_loc.SetAttribute("value", form_location.X.ToString());
                        location.AppendChild(el_loc);

                        el_loc = doc.CreateElement("POS_Y");
                        el_loc.SetAttribute("value", form_location.Y.ToString());
                        location.AppendChild(el_loc);

                        el_loc = doc.CreateElement("SIZE_WIDTH");
                        el_loc.SetAttribute("value", Form_size.Width.ToString());
                        location.AppendChild(el_loc);

                        el_loc = doc.CreateElement("SIZE_HEIGHT");
                        el_loc.SetAttribute("value", Form_size.Height.ToString());
                        location.AppendChild(el_loc);

                        // Removes at most three existing LOCATION elements: max_tries reaches 1, 2
                        // and 3, and the loop stops after the third removal. Each must be a direct
                        // child of the root, otherwise RemoveChild throws and the catch block
                        // handles it.
                        int max_tries = 0;
                        do
                        {
                            XmlNodeList nodes = doc.GetElementsByTagName("LOCATION");
                            if (nodes.Count < 1) break;
                            max_tries++;
                            doc.DocumentElement.RemoveChild(nodes[0]);
                        } while (max_tries <= 2);


                        // The new LOCATION is appended at the end of the root element, not in the
                        // old element's place.
                        if (doc.DocumentElement.AppendChild(location) != null)
                        {
                            result = true;
                        }
                    }

                    // The file is written only if both sections were replaced, so a partial
                    // failure leaves it unchanged.
                    if (result)
                    {
                        doc.Save(file_path);
                    }
                }
            }
            catch (Exception ex)
            {
                m_logger.LogWarning(MethodBase.GetCurrentMethod(), ex.Message);

                result = false;

                MessageBox.Show(ex.Message + "\n\nFunc: " + MethodBase.GetCurrentMethod().Name, "Tech template Runtime exception");
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return '{0}'", result);

            return result;
        }

        /// <summary>
        /// Checks only the form's top-left corner against each screen's working area.
        /// Rectangle.Contains includes the left and top edges but not the right and bottom, so with
        /// a working area 0,0,1920x1040 a form at (1920,10) counts as off-screen.
        /// </summary>
        public void CheckFormGeometry(Form form)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");
            bool geomonmonitor = false;
            Screen[] screens = Screen.AllScreens;
            for (int i = 0; i < screens.Length; i++)
            {
                Screen scr = screens[i];
                Rectangle monitor = scr.WorkingArea;
                if (monitor.Contains(form.Left, form.Top))
                {
                    geomonmonitor = true;
                }
            }

            // When no screen contains the corner, the form is reset to 50,50 and 1000x600, the
            // same defaults the constructor starts with.
            if (!geomonmonitor)
            {
                form.Location = new Point(init_form_x, init_form_y);
                form.Size = new Size(init_form_width, init_form_height);
            }
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }
    }
}
