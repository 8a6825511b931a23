using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace EldaTo
{
    /// <summary>
    /// This class represents the main form for the Wire Cutting scheme selection and management
    /// It handles the display, editing, loading, and saving of wire cutting schemes
    /// and interacts with the underlying SQLite database and machine settings.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Form1 : Form
    {
        /// <summary>
        /// Flag to indicate if a table is currently being created or reset
        /// </summary>
        private bool m_tableCreating;

        /// <summary>
        /// The current row index that has been modified in the DataGridView
        /// </summary>
        public int m_modifiedRow { get; set; } = -1;

        /// <summary>
        /// Unique index of the row that has been modified in the DataGridView
        /// </summary>
        private long m_modifiedRowIndex = -1;

        /// <summary>
        /// Index of the color column in the DataGridView
        /// </summary>
        private int m_colorColumn = -1;

        /// <summary>
        /// Message displayed in the UI related to the database connection
        /// </summary>
        private string m_DbMessage;

        /// <summary>
        /// The color used for filtering the scheme table
        /// </summary>
        private Color m_filterColor = Color.Empty;

        /// <summary>
        /// Manager for application settings
        /// </summary>
        private SettingsManager m_settingsManager;

        /// <summary>
        /// Converter for unit transformations (mm/inch)
        /// </summary>
        private UnitConverter m_unitConverter;

        /// <summary>
        /// The main DataGridView control used for displaying and editing wire cutting schemes
        /// </summary>
        private DataGridView m_dataView = new DataGridView();

        /// <summary>
        /// Dictionary mapping column names from SQL query to their indices in the DataGridView
        /// </summary>
        private Dictionary<string, int> m_dictColumnsSql = new Dictionary<string, int>();

        /// <summary>
        /// Dictionary of column filter values used for filtering the schemehistory table
        /// </summary>
        private Dictionary<string, string> m_dictColumnsFilter = new Dictionary<string, string>();

        /// <summary>
        /// Provides culture-specific formatting information for number display 
        /// </summary>
        private NumberFormatInfo m_formatProvider = new NumberFormatInfo();

        /// <summary>
        /// Names of the template table columns
        /// </summary>
        public static readonly string[] COLUMN_NAMES = new string[]
        {
            "unique_index", "scheme_name", "scheme_is_user_tech_name", "scheme_number_of_cuts", "scheme_wire_type",
            "scheme_wire_dia", "scheme_feedrate", "scheme_mat_type", "scheme_height", "scheme_base_value_01",
            "scheme_extra_clearance", "scheme_colour", "scheme_colour_transparency", "scheme_final_surface",
            "scheme_summary", "scheme_comment", "scheme_machine_model", "scheme_nozzle_position",
            "scheme_mat_key", "scheme_wire_key"
        };

        /// <summary>
        /// Manager for form layout and persistence of UI state
        /// </summary>
        private FormLayoutManager m_layoutManager;

        /// <summary>
        /// Flag to lock event handlers
        /// </summary>
        private bool m_isEventHandlerLocked;

        /// <summary>
        /// Manager for message handling (error messages, notifications, etc.)
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public MessageManager m_messageManager;

        /// <summary>
        /// Manager for help functionality in the application
        /// </summary>
        private HelpManager MyHelp;

        /// <summary>
        /// ID of help topic for technology template dialog
        /// </summary>
        private const Int32 IDD_TECH_TEMPLATE = 3032;

        /// <summary>
        /// The logging instance
        /// </summary>
        private FileLogger m_logger;

        /// <summary>
        /// Reference to the calling class that holds the configuration data
        /// </summary>
        private EldaTo my_EldaTo;

        /// <summary>
        /// Enumeration of available menu items in the context menu strip
        /// </summary>
        [Flags]
        private enum ToolMenuStripItem
        {
            /// <summary>
            /// Each value is a separate bit so items can be combined with |, as
            /// SetToolMenuStripItems expects. NONE hides all five items.
            /// </summary>
            NONE = 0,
            DELETE = 1,
            MODIFY = 2, 
            COPY = 4, 
            SAVE = 8, 
            CANCEL = 16
        }

        /// <summary>
        /// The constructor for Form1 that initializes components and sets default values
        /// </summary>
        /// <param name="eldaTo">Reference to the main EldaTo class that contains configuration data</param>
        /// <param name="logger">Reference to the file logger for recording application events</param>
        public Form1(EldaTo eldaTo, FileLogger logger)
        {
            my_EldaTo = eldaTo;
            m_logger = logger;
            InitializeComponent();
            // The unit is fixed for the lifetime of the dialog. Every scalable column is shown,
            // validated and converted in it.
            m_unitConverter = new UnitConverter(my_EldaTo.units_type);
        }

        /// <summary>
        /// Form load event handler that initializes the DataGridView and populates it with data
        /// Sets up the form layout, event handlers, and loads wire cutting schemes from database
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Order matters in this method. The grid must exist before anything loads into it. The
            // message manager must exist before TranslateControls and before any lookup that shows
            // a message. The layout manager comes only after a successful load.
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            m_isEventHandlerLocked = false;

            bool formLoadSuccessful = true;

            // Adds m_dataView to panel_dgv. The load methods below only fill in its columns and
            // rows.
            SetupDataGridView();

            // Every scaled length is formatted and parsed with '.' as decimal separator, whatever
            // the machine culture, e.g. 12.5 is shown as "12.500".
            m_formatProvider.NumberDecimalSeparator = ".";

            // Create a message to show the current database
            m_DbMessage = "DB: " + my_EldaTo.source;
            // This text appears in every database error box and in button_info_Click.
            m_DbMessage += "\nTemplate table: " + my_EldaTo.table_name;
            m_DbMessage += "\nMachine table: " + my_EldaTo.machine_table_name;

            m_messageManager = new MessageManager(my_EldaTo.message_path,
                                                  my_EldaTo.message_file,
                                                  my_EldaTo.language);

            MyHelp = new HelpManager(my_EldaTo.message_path, my_EldaTo.language);

            TranslateControls();

            // In save mode row 0 becomes the new template, and the height filter controls have no
            // use.
            if (my_EldaTo.IsActivationModeSave())
            {
                // Hide controls in case of save
                checkButton_height.Visible = false;
                textBox_height_tolerance.Visible = false;
                label_height_tolerance.Visible = false;

                // Marks row 0 as the row under edit, so that CellValidating checks input in it and
                // DataGridView_SetColorCell recolours it.
                m_modifiedRow = 0;
                bool saveSchemeSuccessful = DataGridView_SaveScheme();
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "ActivationModeSave, DataGridView_SaveScheme(), saveSchemeSuccessful = {0}", saveSchemeSuccessful);
                if (saveSchemeSuccessful)
                {
                    // In save mode row 0 also passes the colour on to my_EldaTo.color.
                    DataGridView_SetColorCell(Color.LightGray, m_modifiedRow, true);
                }
                else
                {
                    formLoadSuccessful = false;
                    // Closing from Load leaves formLoadSuccessful false, so the layout manager is
                    // never created and the failed dialog stores no layout.
                    Close();
                }
            }
            else
            {
                if (my_EldaTo.IsActivationModeSearch())
                {
                    bool hasHeightTolerance = false;
                    // A nonzero tolerance switches to range matching in CheckHeights. The exact
                    // text filter on scheme_height is then left out, because together with the
                    // range it would let only the exact value through.
                    if (my_EldaTo.height_tolerance != 0)
                    {
                        // Setting Checked raises CheckButton_height_CheckedChanged, which reloads
                        // only if form_init is already true. The load further down runs in either
                        // case. The text is written as textBox_height_tolerance_Validated writes
                        // it, so that CheckHeightsTolerance reads it back whatever the culture
                        // and unit.
                        textBox_height_tolerance.Text = string.Format(m_formatProvider, "{0} {1}", my_EldaTo.height_tolerance,
                                                                      UserInput.LengthUnitToString(m_unitConverter.GetCurrentUnit()));
                        checkButton_height.Checked = true;
                        hasHeightTolerance = true;
                    }

                    // An empty height means no filter for this column, and the same holds for the
                    // diameter below.
                    if (!hasHeightTolerance && my_EldaTo.height != "")
                    {
                        m_dictColumnsFilter["scheme_height"] = my_EldaTo.height;
                    }

                    if (my_EldaTo.diameter != "")
                    {
                        m_dictColumnsFilter["scheme_base_value_01"] = my_EldaTo.diameter;
                    }

                    // Color.Empty stands for no colour filter. A set colour is matched on R, G and
                    // B only.
                    if (my_EldaTo.color != Color.Empty)
                    {
                        m_filterColor = my_EldaTo.color;
                    }

                    // Shows the reset button when the dialog opens with a filter already applied.
                    if (m_dictColumnsFilter.Count > 0 || m_filterColor != Color.Empty)
                    {
                        button_resetfilter.Visible = true;
                    }
                }

                bool loadSchemeSuccessful = DataGridView_LoadSchemes();
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "ActivationModeSearch, DataGridView_LoadSchemes(), loadSchemeSuccessful = {0}", loadSchemeSuccessful);
    
                if (!loadSchemeSuccessful)
                {
                    formLoadSuccessful = false;
                    Close();
                }
            }

            if (formLoadSuccessful)
            {
                // Set only after a successful load, since the failure paths have already closed
                // the form.
                TopMost = true;

                // After all settings are done, setup the layout manager
                m_layoutManager = new FormLayoutManager(this, my_EldaTo.opticam_settings_path, m_logger);
                // Until here m_layoutManager is null, so the size, location and column handlers
                // ignore all changes made while the grid was built. RestoreLayout then applies the
                // stored layout on top.
                m_layoutManager.RestoreLayout();
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Sets formatting on the DataGridView
        /// </summary>
        private void Format_Filter_Cells()
        {
            // Set whole row of headers cell color
            m_dataView.Rows[0].ReadOnly = false;
            // Row 0 is the filter row in search mode and the template being saved in save mode.
            // Freezing keeps it in view while the scheme rows scroll.
            m_dataView.Rows[0].Frozen = true;
            foreach (DataGridViewCell cell in m_dataView.Rows[0].Cells)
            {
                cell.Style.BackColor = Color.LightGray;
                cell.Style.ForeColor = Color.Black;
                cell.Style.SelectionBackColor = Color.LightBlue;
                cell.Style.SelectionForeColor = Color.Black;
                cell.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
            }
        }

        /// <summary>
        /// Creates a ComboBox cell for the DataGridView in the specified column
        /// Populates the ComboBox with unique values from the column and adds an empty option
        /// </summary>
        /// <param name="col">Column index where the ComboBox will be placed</param>
        private void Format_Filter_Combobox(int col)
        {
            DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
            // Replaces this column's filter text cell with a drop-down of the values found in the
            // scheme rows.
            m_dataView.Rows[0].Cells[col] = comboBoxCell;
            // Mono inserts the assigned cell instead of replacing it; the old one, now one column
            // to the right, is removed.
            if (m_dataView.Rows[0].Cells.Count > m_dataView.ColumnCount) m_dataView.Rows[0].Cells.RemoveAt(col + 1);
            comboBoxCell.ValueType = typeof(string);
            comboBoxCell.Style.BackColor = Color.LightBlue;
            comboBoxCell.Style.SelectionBackColor = Color.LightBlue;
            comboBoxCell.Style.ForeColor = Color.Black;
            comboBoxCell.Style.SelectionForeColor = Color.Black;

            int count = m_dataView.RowCount;
            List<string> lm = new List<string>();

            // Starts at 1 to skip the filter row itself. Cells without a value are left out, and
            // duplicates are counted once by their text.
            for (int i = 1; i < count; i++)
            {
                DataGridViewCell cell = m_dataView[col, i];
                if (cell.Value != null)
                {
                    string str = cell.Value.ToString();
                    if (!lm.Contains(str))
                    {
                        lm.Add(str);
                    }
                }
            }

            lm.Sort();
            // Sorted first so that the empty entry stays at index 0. Choosing it clears the filter
            // for this column.
            lm.Insert(0, ""); // Empty choice

            foreach (string str in lm)
            {
                comboBoxCell.Items.Add(str);
            }

            // Set default first entry based on row contend
            if (comboBoxCell.Items.Count == 2) // Empty value and one content
            {
                // Manually set the combo box value without entering edit mode
                Int32 itemNr = 0;
                // With exactly one distinct value the drop-down is preset: to that value if this
                // column is already filtered in search mode, otherwise to the empty entry.
                // Example: if all rows hold "0.250", the items are "" and "0.250", and a filtered
                // column shows "0.250". Assigning Value raises CellValueChanged, which returns at
                // once because DataGridView_LoadSchemes still has m_tableCreating set.
                if (my_EldaTo.IsActivationModeSearch() &&
                    m_dictColumnsFilter.ContainsKey(m_dataView.Columns[col].Name))
                {
                    itemNr = 1;
                }

                if (comboBoxCell.ValueType == typeof(string))
                {
                    comboBoxCell.Value = comboBoxCell.Items[itemNr];
                }
                else if (comboBoxCell.Value != null && comboBoxCell.ValueType == typeof(Int32))
                {
                    // Handle non-string value
                    comboBoxCell.Value = Convert.ToInt32(comboBoxCell.Items[itemNr]);
                }
            }

            // Both the row cell and the new combo box cell are made editable, so the user can pick
            // a value.
            m_dataView.Rows[0].Cells[col].ReadOnly = comboBoxCell.ReadOnly = false;
        }

        /// <summary>
        /// Doubles single quotes so that a value can be used inside an SQL string literal
        /// </summary>
        /// <param name="value">The value to be escaped</param>
        /// <returns>The escaped value (null stays null)</returns>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubling a quote is how SQL puts a quote inside a '...' literal, e.g. 5' wire
            // becomes 5'' wire. A null value stays null and concatenates as nothing, giving ''.
            // The characters % and _ are left as they are and keep their wildcard meaning under
            // LIKE.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Generates a WHERE clause based on the filters in m_dictColumnsFilter
        /// Constructs a SQL WHERE clause based on active column filters
        /// To filter the technology templates based on the selected column values
        /// </summary>
        /// <returns>WHERE clause as a string</returns>
        private string GetWhereFilters()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Builds e.g. "WHERE scheme_height LIKE '20.000' AND scheme_base_value_01 LIKE
            // '10.000'" from two filter entries, and an empty dictionary returns "". Keys go into
            // the SQL unquoted as column names, so they must be the grid column names taken from
            // the query. Without % or _ a LIKE compares the whole value, and SQLite's LIKE ignores
            // case for ASCII letters.
            string whereClause = "";
            int idx = 0;
            foreach (string key in m_dictColumnsFilter.Keys)
            {
                idx++;
                // The first filter opens the clause with WHERE and every further one is joined
                // with AND. Their order follows the dictionary's enumeration.
                if (idx == 1)
                {
                    whereClause = "WHERE ";
                    whereClause += key;
                    whereClause += " LIKE ";
                    whereClause += "'";
                    whereClause += EscapeSqlLiteral(m_dictColumnsFilter[key]);
                    whereClause += "'";
                }
                else
                {
                    whereClause += " AND ";
                    whereClause += key;
                    whereClause += " LIKE ";
                    whereClause += "'";
                    whereClause += EscapeSqlLiteral(m_dictColumnsFilter[key]);
                    whereClause += "'";
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", whereClause);
            return whereClause;
        }

        /// <summary>
        /// Populates filter cells with values from the filter dictionary
        /// </summary>
        private void Set_Filter_Contents()
        {
            // Writes the active filters back into row 0 after a reload, matched by column name.
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "m_dictColumnsFilter: {0}", m_logger.FormatDictionary(m_dictColumnsFilter));
            foreach (DataGridViewColumn col in m_dataView.Columns)
            {
                if (m_dictColumnsFilter.ContainsKey(col.Name))
                {
                    string valString = m_dictColumnsFilter[col.Name];
                    // Only string and int columns get their filter text back. A filtered column of
                    // another type shows nothing.
                    if (col.ValueType == typeof(string))
                    {
                        m_dataView[col.Index, 0].Value = valString;
                    }
                    else if (col.ValueType == typeof(int))
                    {
                        // DataGridView_CellValueChanged stores int filters as plain digits, so
                        // this conversion reads them back. Any other text would throw into the
                        // catch of DataGridView_LoadSchemes.
                        m_dataView[col.Index, 0].Value = Convert.ToInt32(valString);
                    }
                }
            }
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Initializes and configures the DataGridView control used in the form
        /// Creates and configures the DataGridView control for displaying wire cutting schemes
        /// Sets up appearance, behavior, and events for the grid
        /// </summary>
        private void SetupDataGridView()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Starting size only. The settings and the layout manager may replace it later.
            this.Size = new Size(1100, 600);
            this.SuspendLayout();

            panel_dgv.Controls.Add(m_dataView);
            // Temporary. The load methods set ColumnCount from the query result.
            m_dataView.ColumnCount = 3;
            m_dataView.ColumnHeadersDefaultCellStyle.BackColor = Color.Navy;
            m_dataView.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            m_dataView.ColumnHeadersDefaultCellStyle.Font = new Font(m_dataView.Font, FontStyle.Bold);
            m_dataView.Name = "";
            m_dataView.Location = new Point(0, 0);
            m_dataView.Size = new Size(1000, 500);
            m_dataView.Dock = DockStyle.Fill;
            // Only rows on screen are measured for height, so the cost doesn't grow with the
            // number of templates.
            m_dataView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCellsExceptHeaders;
            m_dataView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            m_dataView.CellBorderStyle = DataGridViewCellBorderStyle.Single;
            m_dataView.GridColor = Color.Black;
            m_dataView.RowHeadersVisible = false;
            // Many handlers read SelectedRows[0] and expect it to be the single selected scheme,
            // which full-row single selection keeps true.
            m_dataView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            m_dataView.MultiSelect = false;
            // Reordering raises ColumnDisplayIndexChanged, which records the new order through the
            // layout manager.
            m_dataView.AllowUserToOrderColumns = true;
            // Templates are removed only through the context menu, which also deletes them from
            // the database.
            m_dataView.AllowUserToDeleteRows = false;
            m_dataView.AllowUserToResizeColumns = true;
            m_dataView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;

            // Enable editing
            m_dataView.CausesValidation = true;
            // With EditOnEnter a cell is in edit mode as soon as it is entered, and
            // DataGridView_CurrentCellDirtyStateChanged commits changes at once.
            // SetCommonDataGridViewEvents attaches the event handlers later, on every load.
            m_dataView.EditMode = DataGridViewEditMode.EditOnEnter;

            this.ResumeLayout(false);

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for when a cell value changes in the DataGridView
        /// Handles changes to filter values or scheme data edits
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments containing row and column indices</param>
        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, e.RowIndex = {0}, e.ColumnIndex = {1}", e.RowIndex, e.ColumnIndex);

            // Values written while the grid is built must not be taken as user filters or edits.
            if (m_tableCreating)
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit (Early), m_tableCreating = {0}", m_tableCreating);
                return;
            }

            // Scheme rows other than the one under edit are ignored. Row 0 always passes, and a
            // header change (row -1) reaches neither branch below.
            if (e.RowIndex > 0 && m_modifiedRow != e.RowIndex)
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit (Early), m_modifiedRow = {0}", m_modifiedRow);
                return;
            }

            if (e.RowIndex == 0) // Filter row
            {
                // The colour column is filtered through DataGridView_SetColorCell, and in save
                // mode row 0 is the template rather than a filter, so neither case is handled
                // here.
                if (e.ColumnIndex != m_colorColumn && !my_EldaTo.IsActivationModeSave())
                {
                    m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Mode SAVE, cell type {0}", m_dataView.Columns[e.ColumnIndex].ValueType);
                    if (m_dataView.Columns[e.ColumnIndex].ValueType == typeof(string))
                    {
                        // An empty entry removes the filter for the column. Any other text is
                        // stored as it is and used with LIKE.
                        if (m_dataView[e.ColumnIndex, 0].Value == null || (string)m_dataView[e.ColumnIndex, 0].Value == "")
                        {
                            if (m_dictColumnsFilter.ContainsKey(m_dataView.Columns[e.ColumnIndex].Name))
                            {
                                m_dictColumnsFilter.Remove(m_dataView.Columns[e.ColumnIndex].Name);
                            }
                        }
                        else
                        {
                            string filter = (string)m_dataView[e.ColumnIndex, 0].Value;
                            m_dictColumnsFilter[m_dataView.Columns[e.ColumnIndex].Name] = filter;
                        }
                    }
                    else if (m_dataView.Columns[e.ColumnIndex].ValueType == typeof(int))
                    {
                        if (m_dataView[e.ColumnIndex, 0].FormattedValue != null)
                        {
                            int val;
                            // Int columns store the number in plain form, e.g. "007" becomes "7".
                            // A non-numeric entry leaves the previous filter for this column in
                            // place; only an empty entry removes it.
                            if (Int32.TryParse((string)m_dataView[e.ColumnIndex, 0].FormattedValue, out val))
                            {
                                m_dictColumnsFilter[m_dataView.Columns[e.ColumnIndex].Name] = val.ToString();
                            }
                            else if (m_dataView[e.ColumnIndex, 0].FormattedValue == null ||
                                     (string)m_dataView[e.ColumnIndex, 0].FormattedValue == "")
                            {
                                if (m_dictColumnsFilter.ContainsKey(m_dataView.Columns[e.ColumnIndex].Name))
                                {
                                    m_dictColumnsFilter.Remove(m_dataView.Columns[e.ColumnIndex].Name);
                                }
                            }
                        }
                    }
    
                    // The reload rebuilds the whole grid, row 0 included, so the edited filter
                    // cell is replaced. m_tableCreating keeps this reload from triggering itself.
                    DataGridView_LoadSchemes();

                    // The reset button is shown here but hidden only by Button_resetfilter_Click,
                    // even after the last filter has been removed.
                    if (m_dictColumnsFilter.Count > 0)
                    {
                        button_resetfilter.Visible = true;
                    }
                }
            }
            else // Scheme row
            {
                if (e.RowIndex > 0 && !my_EldaTo.IsActivationModeSave())
                {
                    // An edited cell is shown red, bold and italic until SetCellsStyle resets the
                    // row after saving.
                    m_dataView[e.ColumnIndex, e.RowIndex].Style.ForeColor = Color.Red;
                    m_dataView[e.ColumnIndex, e.RowIndex].Style.Font = new Font(m_dataView.Font, FontStyle.Bold|FontStyle.Italic);
                    m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Mode EDIT");
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler to commit changes when current cell value is dirty
        /// Ensures that changes in cell values are committed immediately
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void DataGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (m_tableCreating)
            {
                return;
            }

            // With combo-box: commit changes immediately
            if (m_dataView.IsCurrentCellDirty)
            {
                // Committing every dirty state at once makes CellValueChanged run as soon as a
                // drop-down value is picked, not only when the cell is left.
                m_dataView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Validation for cell values
        /// Validates values entered by the user, particularly for color and numeric cells
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments for cell validation</param>
        private void DataGridView_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, e.RowIndex = {0}, e.ColumnIndex = {1}, e.FormattedValue = {2}",
                             e.RowIndex, e.ColumnIndex, e.FormattedValue);

            if (m_tableCreating)
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit (early), m_tableCreating = {0}", m_tableCreating);
                return;
            }

            // Only the row under edit is validated: row 0 in save mode, or the modified row in
            // search mode. Filter entries in row 0 are not checked here while no row is under
            // edit.
            if (m_modifiedRow != e.RowIndex)
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit (early), m_modifiedRow = {0}", m_modifiedRow);
                return;
            }

            bool cancelEvent = false;

            // Empty content is allowed (will be corrected automatically). Mono passes an int
            // cell's parsed value (an Int32) here, .NET its text, hence Convert.ToString.
            if (e.FormattedValue == null || Convert.ToString(e.FormattedValue) == "")
            {
                cancelEvent = false;
            }
            else if (e.ColumnIndex == m_colorColumn) // RGB
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Cell type 'RGB'");
                
                cancelEvent = false;

                // DataGridView_SetColorCell writes the text as "R,G,B ", e.g. "125,125,125 ", and
                // that is the form entered here.
                Tuple<bool, Color> result = ColorHelper.ParseRGBString((string)e.FormattedValue);
                if (result.Item1)
                {
                    // Paints the cell. For row 0 this also updates the filter colour or the colour
                    // to be saved.
                    DataGridView_SetColorCell(result.Item2, e.RowIndex, true);
                    saveToolStripMenuItem.Visible = true;
                }
                else
                {
                    m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Input (RGB) parsing error, input not allowed");
                    MessageBox.Show(m_messageManager.GetTranslation("ID_warning_input_not_allowed", "Input not allowed") + ": '" +
                                    (string)e.FormattedValue + "'",
                                    m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                    // Cancelling keeps the focus in the cell until the entry is valid or empty.
                    // Hiding Save meanwhile keeps a rejected value from being saved through the
                    // menu.
                    cancelEvent = true;
                    saveToolStripMenuItem.Visible = false;
                }
            }
            else if (m_dataView.Columns[e.ColumnIndex].ValueType == typeof(int))
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Cell type 'Int32'");
                
                int val;
                if ((e.FormattedValue != null && Convert.ToString(e.FormattedValue) != "" && !Int32.TryParse(Convert.ToString(e.FormattedValue), out val)))
                {
                    m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Input (Int32) parsing error, input not allowed");
                    MessageBox.Show(m_messageManager.GetTranslation("ID_warning_input_not_allowed", "Input not allowed") + ": '" +
                                    (string)e.FormattedValue + "'",
                                    m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                    cancelEvent = true;
                    saveToolStripMenuItem.Visible = false;
                }
                else
                {
                    saveToolStripMenuItem.Visible = true;
                }
            }
            else if (IsCellInputScalable(m_dataView.Columns[e.ColumnIndex]))
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Cell type 'double'");

                // Only scheme_extra_clearance is parsed with zeroMeansInfinity. ScaleValues uses
                // the same rule when it shows stored values, and the two must agree.
                bool zeroMeansInfinity = m_dataView.Columns[e.ColumnIndex].Name == "scheme_extra_clearance";
                var userInput = m_unitConverter.ParseUserInput((string)e.FormattedValue, zeroMeansInfinity);
                if (userInput.IsValid)
                {
                    double valParsed = 0;
                    // Input already in the display unit is kept as it is. Input in another unit is
                    // converted to the display unit.
                    if (m_unitConverter.GetCurrentUnit() == userInput.Unit)
                    {
                        valParsed = userInput.Value;
                    }
                    else
                    {
                        valParsed = m_unitConverter.ConvertToCustomUnit(userInput.Value);
                    }

                    // The cell receives text with three decimals and '.', e.g. "12.34567" becomes
                    // "12.346".
                    valParsed = Math.Round(valParsed, 3);
                    m_dataView[e.ColumnIndex, e.RowIndex].Value = string.Format(m_formatProvider, "{0:0.000}", valParsed);
                    // Mono assigns the typed text to the cell after this handler, so
                    // DataGridView_CellEndEdit sets the converted text again.
                    m_dataView[e.ColumnIndex, e.RowIndex].Tag = m_dataView[e.ColumnIndex, e.RowIndex].Value;
                    saveToolStripMenuItem.Visible = true;
                    m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Parse result: {0}", m_dataView[e.ColumnIndex, e.RowIndex].Value);
                }
                else
                {
                    m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Input (double) parsing error, input not allowed");
                    MessageBox.Show(m_messageManager.GetTranslation("ID_warning_input_not_allowed", "Input not allowed") + ": '" +
                                    (string)e.FormattedValue + "'",
                                    m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                    cancelEvent = true;
                    saveToolStripMenuItem.Visible = false;
                }
            }

            e.Cancel = cancelEvent;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Sets the text converted by DataGridView_CellValidating again once the edit has ended
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void DataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, e.RowIndex = {0}, e.ColumnIndex = {1}", e.RowIndex, e.ColumnIndex);

            DataGridViewCell cell = m_dataView[e.ColumnIndex, e.RowIndex];
            if (cell.Tag != null)
            {
                cell.Value = cell.Tag;
                cell.Tag = null;
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Handles any errors that occur in the DataGridView cells
        /// Shows a warning message to the user when invalid input is detected
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments containing error details</param>
        private void dataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Handling this event keeps the grid from showing its own error dialog. Only a failed
            // commit that carries an exception is reported and the cell emptied, and
            // DataGridView_CellValidating accepts empty text.
            m_logger.LogInfo(MethodBase.GetCurrentMethod(),
                "Enter method, e.RowIndex = {0}, e.ColumnIndex = {1}, e.Exception = {2}",
                e.RowIndex, e.ColumnIndex, e.Exception);

            if (e.Exception != null && e.Context == DataGridViewDataErrorContexts.Commit)
            {
                m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Input not allowed");
                MessageBox.Show(m_messageManager.GetTranslation("ID_warning_input_not_allowed", "Input not allowed"),
                                m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                m_dataView[e.ColumnIndex, e.RowIndex].Value = "";
            }
            e.Cancel = true;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for when a column's display index changes
        /// Used to save user layout preferences for columns
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments containing the column</param>
        private void dataGridView_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, e.Column.Index = {0}, e.Column.Name = {1}", e.Column.Index, e.Column.Name);
            DataGridViewColumn col = e.Column;
            // Column moves made while SetEventHandlerLock(true) is in force, or before the layout
            // manager exists, are not recorded.
            if (!m_isEventHandlerLocked && m_layoutManager != null)
            {
                m_layoutManager.UpdateColumnIndex(col.Name, col.DisplayIndex);
            }
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for resizing of a column, to save the new layout
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void dataGridView_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, e.Column = {0}", e.Column);

            // Widths set while the grid is first built come before the layout manager exists, so
            // they are not recorded.
            if (m_settingsManager != null && m_layoutManager != null)
            {
                DataGridViewColumn col = e.Column;
                m_settingsManager.SetColumnParams(col);
                m_layoutManager.UpdateColumnWidth(col.Name, col.Width);
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler when the location of the form is changed (to save the position)
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Form1_FormLocationChanged(object sender, EventArgs e)
        {
            if (m_layoutManager != null)
            {
                m_layoutManager.UpdateLocation(this.Location);
            }
        }

        /// <summary>
        /// Event handler for form resize with new size save
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Form1_FormSizeChanged(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Attached to ResizeEnd, so this runs when the user finishes resizing or moving the
            // window, not when code sets Size.
            if (m_layoutManager != null)
            {
                m_layoutManager.UpdateSize(this.Size);
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for row selection changes in the DataGridView
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // The context menu is attached only to a single selected scheme row, never to row 0. A
            // row keeps the menu until a reload recreates the rows.
            if (m_dataView.SelectedRows.Count == 1 && m_dataView.SelectedRows[0].Index > 0)
            {
                m_dataView.SelectedRows[0].ContextMenuStrip = this.contextMenuStrip1;
            }
            // Mono shows no row menus, so the grid carries the selected row's menu too.
            m_dataView.ContextMenuStrip = m_dataView.SelectedRows.Count == 1 ? m_dataView.SelectedRows[0].ContextMenuStrip : null;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Set the color of a cell (handles different cases where color is set or updated)
        /// </summary>
        /// <param name="color">Color value to be set (foreground and background color are set)</param>
        /// <param name="row_index">Row index of scheme to be colored</param>
        /// <param name="forced">Force row coloring</param>
        /// <param name="refocus">Set focus to cell after coloring</param>
        public void DataGridView_SetColorCell(Color color, int row_index, bool forced = false, bool refocus = false)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), 
                "Enter method, color = {0}, m_filterColor = {1}, row_index = {2}, forced = {3}, refocus = {4}, m_modifiedRow = {5}, forced = {6}, my_EldaTo.mode = {7}",
                color, m_filterColor, row_index, forced, refocus, m_modifiedRow, forced, my_EldaTo.mode);

            // Without forced, painting happens only while a row is under edit. The load methods
            // always pass forced.
            if ((m_modifiedRow >= 0) | forced)
            {
                DataGridViewCell cell = m_dataView["scheme_colour", row_index];
                // The colour cell may have been typed int (see AssignTechnologyDataToScheme), so
                // it is switched to text before the string goes in. Example: colour 125,125,125 is
                // written as "125,125,125 " with a trailing space. Alpha never appears in the
                // text, only in BackColor.
                cell.ValueType = typeof(string);
                string value = string.Format("{0},{1},{2} ", color.R, color.G, color.B);
                cell.Value = value;
                DataGridViewCellStyle helper_Style = m_dataView["scheme_colour", row_index].Style;
                helper_Style.BackColor = helper_Style.SelectionBackColor = color;
                helper_Style.ForeColor = helper_Style.SelectionForeColor = ColorHelper.GetTextColor(color);
                cell.Style.ApplyStyle(helper_Style);
 
                if (refocus)
                {
                    RefocusCell();
                }
            }
            // This part runs even when nothing was painted above. In save mode row 0 hands the
            // colour to the caller. In search mode a new colour becomes the filter and the grid is
            // reloaded.
            if (row_index == 0) // Search or save actual templates
            {
                if (my_EldaTo.IsActivationModeSave())
                {
                    my_EldaTo.color = color;
                }
                else
                {
                    // DataGridView_LoadSchemes calls this method for row 0 with m_filterColor
                    // itself. The values are then equal, so no nested reload starts.
                    if (m_filterColor != color)
                    {
                        m_filterColor = color;
                        button_resetfilter.Visible = true;
                        DataGridView_LoadSchemes();
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for sorting the DataGridView 
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void dataGridView_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // Keeps row 0 on top whichever way a column is sorted. The grid inverts results for
            // descending order, hence the opposite signs. All other pairs fall back to the grid's
            // own comparison.
            if (e.RowIndex1 == 0)
            {
                if (m_dataView.SortOrder == SortOrder.Ascending)
                {
                    e.SortResult = -1;
                }
                else
                {
                    e.SortResult = 1;
                }
                e.Handled = true;
                return;
            }

            if (e.RowIndex2 == 0)
            {
                if (m_dataView.SortOrder == SortOrder.Ascending)
                {
                    e.SortResult = 1;
                }
                else
                {
                    e.SortResult = -1;
                }
                e.Handled = true;
                return;
            }

            e.Handled = false;
        }

        /// <summary>
        /// Set common control events
        /// </summary>
        private void SetCommonDataGridViewEvents()
        {
            // The load methods call this on every rebuild. Removing each handler before adding it
            // keeps exactly one subscription, and removing a handler that isn't attached does
            // nothing.
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Remove existing event handlers
            m_dataView.CellValueChanged -= new DataGridViewCellEventHandler(DataGridView_CellValueChanged);
            m_dataView.CurrentCellDirtyStateChanged -= new EventHandler(DataGridView_CurrentCellDirtyStateChanged);
            m_dataView.CellMouseDoubleClick -= new DataGridViewCellMouseEventHandler(DataGridView_CellMouseDoubleClick);
            m_dataView.CellValidating -= new DataGridViewCellValidatingEventHandler(DataGridView_CellValidating);
            m_dataView.CellEndEdit -= new DataGridViewCellEventHandler(DataGridView_CellEndEdit);
            m_dataView.DataError -= new DataGridViewDataErrorEventHandler(dataGridView_DataError);
            m_dataView.SortCompare -= new DataGridViewSortCompareEventHandler(dataGridView_SortCompare);
            m_dataView.ColumnDisplayIndexChanged -= new DataGridViewColumnEventHandler(dataGridView_ColumnDisplayIndexChanged);
            m_dataView.ColumnWidthChanged -= new DataGridViewColumnEventHandler(dataGridView_ColumnWidthChanged);
            m_dataView.SelectionChanged -= new EventHandler(dataGridView_SelectionChanged);

            // Add new event handlers
            m_dataView.CellValueChanged += new DataGridViewCellEventHandler(DataGridView_CellValueChanged);
            m_dataView.CurrentCellDirtyStateChanged += new EventHandler(DataGridView_CurrentCellDirtyStateChanged);
            m_dataView.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(DataGridView_CellMouseDoubleClick);
            m_dataView.CellValidating += new DataGridViewCellValidatingEventHandler(DataGridView_CellValidating);
            m_dataView.CellEndEdit += new DataGridViewCellEventHandler(DataGridView_CellEndEdit);
            m_dataView.SortCompare += new DataGridViewSortCompareEventHandler(dataGridView_SortCompare);
            m_dataView.DataError += new DataGridViewDataErrorEventHandler(dataGridView_DataError);
            m_dataView.ColumnDisplayIndexChanged += new DataGridViewColumnEventHandler(dataGridView_ColumnDisplayIndexChanged);
            m_dataView.ColumnWidthChanged += new DataGridViewColumnEventHandler(dataGridView_ColumnWidthChanged);
            m_dataView.SelectionChanged += new EventHandler(dataGridView_SelectionChanged);

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Saves filter selection values or the current selection to the database
        /// Persists the current wire cutting scheme to the database for future use
        /// </summary>
        /// <returns>Returns whether saving was successful</returns>
        private bool DataGridView_SaveScheme()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            bool saveSchemeSuccessful = false;

            // Keeps CellValueChanged, CurrentCellDirtyStateChanged and CellValidating from
            // reacting to the values written while the grid is rebuilt. The two early returns
            // below clear it themselves. Every other path, including the catch, clears it at the
            // end of the method.
            m_tableCreating = true;
            m_dataView.Rows.Clear();

            // General settings
            if (m_settingsManager == null)
            {
                // Created once per dialog. form_init belongs to the caller and outlives this form:
                // the first dialog takes size and location from the settings, and later ones call
                // SetFormDimension instead.
                m_settingsManager = new SettingsManager(my_EldaTo.machine_settings_path, m_logger);
                if (!my_EldaTo.form_init)
                {
                    this.Size = m_settingsManager.Form_size;
                    this.Location = m_settingsManager.Form_location;
                    m_settingsManager.CheckFormGeometry(this);
                    my_EldaTo.form_init = true;
                }
                else
                {
                    my_EldaTo.SetFormDimension();
                }
            }

            using (SQLiteConnection connection = new SQLiteConnection("data source=" + my_EldaTo.source))
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Open SQLiteConnection to {0}", my_EldaTo.source);
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    try
                    {
                        command.Connection = connection;
                        connection.Open();

                        // Exactly one matching technology row is required. If none is found and
                        // is_acvision is set, the pocket technology name is tried instead, and
                        // that result is checked only for being non-empty.
                        DataTable dtTech = LookupTechnology(command, my_EldaTo.user_tech_name, false);
                        if (dtTech == null || dtTech.Rows.Count == 0)
                        {
                            bool foundPocket = false;
                            if (my_EldaTo.is_acvision)
                            {
                                dtTech = LookupTechnology(command, my_EldaTo.pocket_tech_name, true);
                                foundPocket = !(dtTech == null || dtTech.Rows.Count == 0);
                            }
                            else
                            {
                                foundPocket = false;
                            }

                            if (!foundPocket)
                            {
                                string message = string.Format(m_messageManager.GetTranslation("ID_error_user_tech_not_found", "User technology '{0}' not found in database!"), my_EldaTo.user_tech_name);
                                MessageBox.Show(message, m_messageManager.GetTranslation("ID_title_error", "Error"));
                                m_tableCreating = false;
                                m_logger.LogError(MethodBase.GetCurrentMethod(), "{0}", message);
                                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                                return false;
                            }
                        }
                        else if (dtTech.Rows.Count > 1)
                        {
                            string message = string.Format(m_messageManager.GetTranslation("ID_error_more_then_1_user_tech", "More then 1 user technology '{0}' found in database!"), my_EldaTo.user_tech_name);
                            MessageBox.Show(string.Format(message, my_EldaTo.user_tech_name), m_messageManager.GetTranslation("ID_title_error", "Error"));
                            m_tableCreating = false;
                            m_logger.LogError(MethodBase.GetCurrentMethod(), "{0}", message);
                            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                            return false;
                        }

                        SQLiteHelper sh = new SQLiteHelper(command);
                        // ArrangeSelectFrom reorders the shared static ColumnInfo.selectfrom
                        // according to the settings, and the grid's column order follows that
                        // list.
                        m_settingsManager.ArrangeSelectFrom(ref ColumnInfo.selectfrom);
                        // This form inserts rows only with MAX(unique_index) + 1, which starts at
                        // 1 on an empty table, so this query normally returns no rows. Its purpose
                        // is the column list, and rowCount 0 then leads to building a new template
                        // in row 0.
                        string sqlQuery = ColumnInfo.GetSelectFrom() + my_EldaTo.table_name + " WHERE unique_index = 0";
                        DataTable dtSchemeTable = sh.Select(sqlQuery);
                        m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL query: {0}", sqlQuery);
                        m_logger.LogInfo(MethodBase.GetCurrentMethod(), "dtSchemeTable: {0}", dtSchemeTable);
                        int rowCount = dtSchemeTable.Rows.Count;

                        m_dataView.ColumnCount = dtSchemeTable.Columns.Count;
                        // Row 0, the template row.
                        m_dataView.Rows.Add();

                        SetCommonDataGridViewEvents();

                        Format_Filter_Cells();

                        int i = 0;
                        foreach (DataColumn col in dtSchemeTable.Columns)
                        {
                            m_dataView.Columns[i].Name = col.Caption;
                            m_dataView.Columns[i].HeaderText = GetHeaderText(col.Caption, my_EldaTo.is_acvision);
                            // Maps each column name to its grid index. RetrieveValueFromTable
                            // writes only columns found in this map.
                            m_dictColumnsSql[col.Caption] = i;
                            m_dataView.Columns[i].ValueType = col.DataType;
                            m_dataView.Columns[i].SortMode = DataGridViewColumnSortMode.Automatic; // Sortable, but not with header (keep current row)
                            i++;
                        }

                        // Any rows with index 0 are listed read-only below row 0.
                        foreach (DataRow row in dtSchemeTable.Rows)
                        {
                            int idx = m_dataView.Rows.Add(row.ItemArray);
                            m_dataView.Rows[idx].ReadOnly = true;
                        }

                        HideUnneededColumns();

                        // Looked up anew on every rebuild, because the column order comes from the
                        // settings.
                        m_colorColumn = m_dataView.Columns["scheme_colour"].Index;

                        foreach (DataGridViewColumn col in m_dataView.Columns)
                        {
                            m_settingsManager.ControlColumn(col);
                        }

                        // We want fixed width
                        m_dataView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

                        // Otherwise the grid would append an empty new-row placeholder after the
                        // templates.
                        m_dataView.AllowUserToAddRows = false;

                        if (rowCount == 0)
                        {
                            // No stored template exists, so row 0 is filled from the technology
                            // and the caller's values. The other templates are listed below in
                            // grey for reference.
                            AssignTechnologyDataToScheme(dtTech, my_EldaTo.machine_modell);

                            // Copy other matching schemes
                            string newScheme = (string)m_dataView["scheme_name", 0].Value;
                            // m_dictColumnsFilter stays empty in save mode, so all templates are
                            // listed.
                            DataTable dtLoadTemplates = LoadTechTemplates(sh);
                            foreach (DataRow row in dtLoadTemplates.Rows)
                            {
                                // Found by name, since the settings file orders the selected
                                // columns. A template with the generated name lends its colour to
                                // row 0 instead of being listed.
                                if ((string)row["scheme_name"] == newScheme)
                                {
                                    Color color = GetColor(row);
                                    DataGridView_SetColorCell(color, 0, true);
                                }
                                else
                                {
                                    int j = m_dataView.Rows.Add(row.ItemArray);
                                    m_dataView.Rows[j].ReadOnly = true;
                                    m_dataView.Rows[j].DefaultCellStyle.ForeColor = Color.Gray;
                                    Color color = GetColor(row);
                                    DataGridView_SetColorCell(color, j, true);
                                }
                            }

                            // In save mode row 0 is aligned like data, unlike the bottom-centred
                            // filter row of search mode.
                            foreach (DataGridViewCell cell in m_dataView.Rows[0].Cells)
                            {
                                cell.Style.Alignment = DataGridViewContentAlignment.MiddleLeft;
                            }
                            // Mono began editing cell (0,0) when row 0 was added; its editor still
                            // holds the empty text, which leaving the cell would commit.
                            m_dataView.RefreshEdit();
                        }

                        connection.Close();
                        saveSchemeSuccessful = true;
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", ex.Message);
                        m_logger.LogException(ex.StackTrace);
                        connection.Close();
                        MessageBox.Show(ex.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_SaveScheme", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
                    }
                }
            }

            m_tableCreating = false;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return '{0}'", saveSchemeSuccessful);
            return saveSchemeSuccessful;
        }

        /// <summary>
        /// Populates the DataGridView with data from the tech_templates table
        /// Loads all available wire cutting schemes from the database and displays them
        /// in the grid, applying any active filters
        /// </summary>
        /// <returns>Returns whether loading was successful</returns>
        private bool DataGridView_LoadSchemes()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            bool loadSchemeSuccessful = false;

            // Same guard as in DataGridView_SaveScheme. It is cleared only after the try/catch, so
            // the handlers are active again even when loading fails. Format_Filter_Combobox relies
            // on the flag being set, because assigning a combo box value raises CellValueChanged.
            m_tableCreating = true;
            m_dataView.Rows.Clear();

            if (m_settingsManager == null)
            {
                // Same one-time setup as in DataGridView_SaveScheme.
                m_settingsManager = new SettingsManager(my_EldaTo.machine_settings_path, m_logger);
                if (!my_EldaTo.form_init)
                {
                    this.Size = m_settingsManager.Form_size;
                    this.Location = m_settingsManager.Form_location;
                    m_settingsManager.CheckFormGeometry(this);
                    my_EldaTo.form_init = true;
                }
                else
                {
                    my_EldaTo.SetFormDimension();
                }
            }

            using (SQLiteConnection connection = new SQLiteConnection("data source=" + my_EldaTo.source))
            {
                 m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Open SQLiteConnection to {0}", my_EldaTo.source);
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    // Paired with the ResumeLayout after the catch, so layout resumes even when
                    // loading fails.
                    this.SuspendLayout();
                    try
                    {
                        command.Connection = connection;
                        connection.Open();

                        SQLiteHelper sh = new SQLiteHelper(command);
                        DataTable table = LoadTechTemplates(sh);

                        m_dataView.ColumnCount = table.Columns.Count;
                        // Row 0, the filter row.
                        m_dataView.Rows.Add();

                        SetCommonDataGridViewEvents();

                        Format_Filter_Cells();

                        int i = 0;
                        foreach (DataColumn col in table.Columns)
                        {
                            m_dataView.Columns[i].Name = col.Caption;
                            m_dataView.Columns[i].HeaderText = GetHeaderText(col.Caption, my_EldaTo.is_acvision);
                            m_dictColumnsSql[col.Caption] = i;
                            m_dataView.Columns[i].ValueType = col.DataType;
                            // Every filter cell takes text, whatever its column type, so typing
                            // into the filter of an int column can't fail conversion.
                            // DataGridView_CellValueChanged parses the text instead.
                            m_dataView[i, 0].ValueType = typeof(string); // All filter contents are strings
                            m_dataView.Columns[i].SortMode = DataGridViewColumnSortMode.Automatic;
                            i++;
                        }

                        // Runs after the columns are named, because filters are matched by column
                        // name.
                        Set_Filter_Contents();

                        // Filtered view: With color filter?
                        if (m_filterColor != Color.Empty)
                        {
                            // Paints the filter colour into row 0. This doesn't reload, because
                            // the colour passed is m_filterColor itself.
                            DataGridView_SetColorCell(m_filterColor, 0, true);
                        }

                        double lower_height = 0;
                        double upper_height = 0;
                        // The range is active only when checkButton_height is checked and the
                        // height parses.
                        bool checkHeights_active = CheckHeightsTolerance(ref lower_height, ref upper_height);

                        foreach (DataRow row in table.Rows)
                        {
                            // Rows outside the height range are dropped before the colour test.
                            if (!checkHeights_active || CheckHeights(row, lower_height, upper_height)) // check heights
                            {
                                // scheme_colour must come back as an int. The stored value has no
                                // alpha byte, e.g. 16711680 reads as R 255, G 0, B 0 with alpha 0,
                                // and the comparison below ignores alpha.
                                Color color = Color.FromArgb((int)row["scheme_colour"]); // Backup

                                if (m_filterColor != Color.Empty)
                                {
                                    // Transparency plays no part in the colour filter.
                                    if (m_filterColor.R == color.R && m_filterColor.G == color.G && m_filterColor.B == color.B)
                                    {
                                        int idx = m_dataView.Rows.Add(row.ItemArray);
                                        m_dataView.Rows[idx].ReadOnly = true;

                                        // For AcVision each row costs two queries for the
                                        // read-only state and two for the wire type options.
                                        // Otherwise both calls return without a query.
                                        bool readOnly = GetWireTypeCellReadOnly(sh,
                                                                                (string)row["scheme_is_user_tech_name"], 
                                                                                (string)row["scheme_machine_model"]);

                                        List<string> selectOptions = GetSelectionOptionsForWireTypeCell(sh, 
                                                                                                        (string)row["scheme_machine_model"]);

                                        DataGridView_SetWireTypeCell(idx, selectOptions, readOnly);

                                        color = GetColor(row);
                                        DataGridView_SetColorCell(color, idx, true);
                                        // Converts the five length columns of the new row to
                                        // display text. It must follow the cell setup above.
                                        ScaleValues(idx);
                                    }
                                }
                                else
                                {
                                    int idx = m_dataView.Rows.Add(row.ItemArray);
                                    m_dataView.Rows[idx].ReadOnly = true;

                                    bool readOnly = GetWireTypeCellReadOnly(sh,
                                                                           (string)row["scheme_is_user_tech_name"], 
                                                                           (string)row["scheme_machine_model"]);

                                    List<string> selectOptions = GetSelectionOptionsForWireTypeCell(sh, 
                                                                                                   (string)row["scheme_machine_model"]);

                                    DataGridView_SetWireTypeCell(idx, selectOptions, readOnly);

                                    color = GetColor(row);
                                    DataGridView_SetColorCell(color, idx, true);
                                    ScaleValues(idx);
                                }
                            }
                        }

                        HideUnneededColumns();

                        m_colorColumn = m_dataView.Columns["scheme_colour"].Index;

                        foreach (DataGridViewColumn col in m_dataView.Columns)
                        {
                            m_settingsManager.ControlColumn(col);
                        }

                        // ComboBox filler
                        if (m_dataView.Rows.Count > 2)
                        {
                            // Drop-downs are built only when Rows.Count exceeds 2, i.e. the filter
                            // row plus at least two more rows. On the very first load these can
                            // include the empty new-row placeholder, since AllowUserToAddRows is
                            // switched off only below.
                            for (int col = 0; col < m_dataView.ColumnCount; col++)
                            {
                                if (m_dataView.Columns[col].Visible)
                                {
                                    // The colour column keeps its text cell, because its filter is
                                    // set through the colour.
                                    if (m_dataView.Columns[col].Name != "scheme_colour")
                                    {
                                        Format_Filter_Combobox(col);
                                    }
                                }
                            }
                        }

                        // We want fixed width
                        m_dataView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
                        m_dataView.AllowUserToAddRows = false;

                        connection.Close();
                        loadSchemeSuccessful = true;
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", ex.Message);
                        m_logger.LogException(ex.StackTrace);
                        connection.Close();
                        MessageBox.Show(ex.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_LoadScheme", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
                    }
                    this.ResumeLayout();
                }
            }

            m_tableCreating = false;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return '{0}'", loadSchemeSuccessful);
            return loadSchemeSuccessful;
        }

        /// <summary>
        /// Checks if height tolerance bounds can be calculated from unit converted values
        /// </summary>
        /// <param name="lower_height">Lower height bound</param>
        /// <param name="upper_height">Upper height bound</param>
        /// <returns>true if u_height and l_height have been set, depending on the button "checkButton_height
        /// and the representation of the string 'checkButton_height' can be converted to double</returns>
        private bool CheckHeightsTolerance(ref double lower_height, ref double upper_height)
        {
            // Example: height "20.000" and tolerance "0.5 mm" with units_type 0 give a range of
            // 19.5 to 20.5. If the tolerance text doesn't parse, the range stays at the single
            // height but still counts as active.
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, lower_height = {0}, upper_height = {1}", lower_height, upper_height);

            bool retval = false;
            // The height may contain only digits, a decimal point and trailing blanks, with no
            // sign, leading blanks or thousands separators. If parsing fails, the out parameter is
            // set to 0 and false is returned.
            if (checkButton_height.Checked &&
                Double.TryParse(my_EldaTo.height ,
                                NumberStyles.AllowDecimalPoint | NumberStyles.AllowTrailingWhite,
                                m_formatProvider, out lower_height))
            {
                upper_height = lower_height;
                retval = true;

                string toleranceStr = textBox_height_tolerance.Text;
                toleranceStr = toleranceStr.Trim();

                // The unit suffix is removed only when it matches units_type ("mm" for 0, "in" for
                // 1). Any other suffix makes the parse below fail.
                if (my_EldaTo.units_type == 0 &&
                    toleranceStr.EndsWith("mm"))
                {
                    toleranceStr = toleranceStr.Remove(toleranceStr.Length - 2, 2);
                }
                else if (my_EldaTo.units_type == 1 &&
                         toleranceStr.EndsWith("in"))
                {
                    toleranceStr = toleranceStr.Remove(toleranceStr.Length - 2, 2);
                }

                double tol = 0;
                if (Double.TryParse(toleranceStr,
                                    NumberStyles.AllowDecimalPoint | NumberStyles.AllowTrailingWhite,
                                    m_formatProvider, out tol))
                {
                    // A negative tolerance widens the range like a positive one.
                    tol = Math.Abs(tol);
                    lower_height = lower_height - tol;
                    upper_height = upper_height + tol;

                    m_logger.LogInfo(MethodBase.GetCurrentMethod(), "results: tol = {0}, lower_height = {1}, upper_height = {2}", tol, lower_height, upper_height);
                }
            }
            
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", retval);
            return retval;
        }

        /// <summary>
        /// Checks heights against lower and upper height bounds
        /// </summary>
        /// <param name="row">Row to be checked</param>
        /// <param name="lower_height">Lower height bound</param>
        /// <param name="upper_height">Upper height bound</param>
        /// <returns>true if check is valid</returns>
        private bool CheckHeights(DataRow row, double lower_height, double upper_height)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, row = {0}, lower_height = {1}, upper_height = {2}", row, lower_height, upper_height);

            // The bounds are inclusive. Rows whose height text can't be parsed are kept, and so is
            // a null row. scheme_height must be a text column, since it is cast to string.
            bool retval = true;
            if (row != null)
            {
                double checkHeight = 0;
                if (Double.TryParse((string)row["scheme_height"], NumberStyles.AllowDecimalPoint | NumberStyles.AllowTrailingWhite,
                                    m_formatProvider, out checkHeight))
                {
                    if (checkHeight < lower_height || checkHeight > upper_height)
                    {
                        retval = false;
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", retval);
            return retval;
        }

        /// <summary>
        /// Retrieves a value from the DataGridView row based on the key name provided
        /// Extracts cell values from the DataGridView and stores them in a dictionary
        /// for database operations, applying any necessary unit conversions
        /// </summary>
        /// <param name="key">Key to be retrieved</param>
        /// <param name="row">Row providing key values</param>
        /// <param name="dict">Dictionary to put in the keys and values</param>
        /// <returns>true if the key was found in the DataGridView</returns>
        private bool RetrieveValueFromTable(string key, DataGridViewRow row, Dictionary<string, object> dict)
        {
            bool found = false;

            object val = null;
            // Columns the current query didn't return are skipped and reported as not found. A
            // null cell still counts as found but adds no entry, so an update leaves that column
            // as it is in the database.
            if (m_dictColumnsSql.ContainsKey(key))
            {
                val = row.Cells[key].Value;
                if (val != null)
                {
                    // Scalable cells hold text. In a non-millimetre display ConvertToStandardUnit
                    // converts them before storing; in millimetre display the text is stored as
                    // shown.
                    if (IsCellInputScalable(key) && m_unitConverter.GetCurrentUnit() != UnitConverter.LengthUnit.Millimeter)
                    {
                        dict[key] = m_unitConverter.ConvertToStandardUnit((string)val);
                    }
                    else
                    {
                        dict[key] = val;
                    }
                }

                found = true;
            }

            return found;
        }

        /// <summary>
        /// Checks if a scheme already exists in the database
        /// </summary>
        /// <param name="cmd">An SQLite command to search fpr the scheme</param>
        /// <param name="scheme_name">Name of scheme to check</param>
        /// <param name="unique_index">Exclude scheme with the specific unique index</param>
        /// <returns>true if scheme already exists in DB, otherwise false</returns>
        private bool DataGridView_CheckSchemeExists(SQLiteCommand cmd, string scheme_name, long unique_index = -1)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, scheme_name = {0}, unique_index = {1}", scheme_name, unique_index);

            // A clash means at least one row with that name. When unique_index is given and there
            // is exactly one, that row doesn't count if it is the scheme itself. Example: editing
            // index 7 named "A" finds index 7, so there is no clash; finding index 9, or both, is
            // a clash. On a query error the message is shown and false is returned.
            bool bExists = false;
            try
            {
                SQLiteHelper sh = new SQLiteHelper(cmd);
                string sqlQuery = "SELECT * FROM " + my_EldaTo.table_name + " WHERE scheme_name = '" + EscapeSqlLiteral(scheme_name) + "';";
                m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                DataTable table = sh.Select(sqlQuery);
                int rowCount = table.Rows.Count;
                if (rowCount == 1 && unique_index != -1)
                {
                    long existingIdx;
                    if (Int64.TryParse(table.Rows[0]["unique_index"].ToString(), out existingIdx))
                    {
                        if (existingIdx != unique_index)
                        {
                            bExists = true;
                        }
                    }
                    else
                    {
                        // An index that can't be read is treated as a clash.
                        bExists = true;
                    }
                }
                else if (rowCount >= 1)
                {
                    bExists = true;
                }
            }
            catch (Exception e)
            {
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                m_logger.LogException(e.StackTrace);
                MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_CheckSchemeExists", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", bExists);
            return bExists;
        }

        /// <summary>
        /// Looks up a user technology in the database based on name
        /// </summary>
        /// <param name="cmd">An SQLite command to search fpr the scheme</param>
        /// <param name="user_tech_name">Name of the user technology in the DB</param>
        /// <param name="is_pocket_tech">Pocket (last), otherwise main (first) tech within the module</param>
        /// <returns>A DB table (or null if not found)</returns>
        private DataTable LookupUserTechnology(SQLiteCommand cmd, string user_tech_name, bool is_pocket_tech = false)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, user_tech_name = {0}, is_pocket_tech = {1}", user_tech_name, is_pocket_tech);

            DataTable table = null;
            // An empty name returns null without a query, and callers treat null like an empty
            // result.
            if (user_tech_name == "")
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                return null;
            }
            try
            {
                SQLiteHelper dbHelper = new SQLiteHelper(cmd);
                string sqlQuery = "";
                // Both sides are trimmed, so blanks around the name don't matter. For AcVision,
                // is_pocket_tech selects which steppedTypeId value must match.
                if (my_EldaTo.is_acvision)
                {
                    if (is_pocket_tech)
                    {
                        sqlQuery = "SELECT * FROM " + my_EldaTo.machine_table_name + 
                                   " WHERE is_user_tech = 1 AND TRIM(is_user_tech_name) = '" + EscapeSqlLiteral(user_tech_name.Trim()) + "' AND steppedTypeId = 4";
                    }
                    else
                    {
                        sqlQuery = "SELECT * FROM " + my_EldaTo.machine_table_name +
                                   " WHERE is_user_tech = 1 AND TRIM(is_user_tech_name) = '" + EscapeSqlLiteral(user_tech_name.Trim()) + "' AND steppedTypeId = 1";
                    }
                }
                else
                {
                    sqlQuery = "SELECT * FROM " + my_EldaTo.machine_table_name + " WHERE is_user_tech = 1 AND TRIM(is_user_tech_name) = '" + EscapeSqlLiteral(user_tech_name.Trim()) + "'";
                }
                m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                if (sqlQuery != null)
                {
                    table = dbHelper.Select(sqlQuery);
                }
            }
            catch (Exception e)
            {
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                m_logger.LogException(e.StackTrace);
                MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: LookupUserTechnology", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
                table = null;
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", table);
            return table;
        }

        /// <summary>
        /// Looks up an OEM technology in the database based on name
        /// </summary>
        /// <param name="cmd">An SQLite command to search fpr the scheme</param>
        /// <param name="oem_tech_name">Name of the user technology in the DB</param>
        /// <param name="is_pocket_tech">Pocket (last), otherwise main (first) tech within the module</param>
        /// <returns>A DB table (or null if not found)</returns>
        private DataTable LookupOEMTechnology(SQLiteCommand cmd, string oem_tech_name, bool is_pocket_tech = false)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, oem_tech_name = {0}, is_pocket_tech = {1}", oem_tech_name, is_pocket_tech);

            DataTable table = null;
            if (oem_tech_name == "")
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                return table;
            }
            try
            {
                SQLiteHelper dbHelper = new SQLiteHelper(cmd);
                string sqlQuery = "";
                // Only LookupTechnology calls this, and only when is_acvision is set. OEM rows are
                // recognised by is_user_tech = 0 together with the literal 'NOT_SET' as user
                // technology name.
                if (my_EldaTo.is_acvision)
                {
                    if (is_pocket_tech)
                    {
                        sqlQuery = "SELECT * FROM " + my_EldaTo.machine_table_name +
                                   " WHERE is_user_tech = 0 AND is_user_tech_name = 'NOT_SET' AND TRIM(is_oem_strategy_name) = '" + EscapeSqlLiteral(oem_tech_name.Trim()) + "' AND steppedTypeId = 2";
                    }
                    else
                    {
                        sqlQuery = "SELECT * FROM " + my_EldaTo.machine_table_name +
                                   " WHERE is_user_tech = 0 AND is_user_tech_name = 'NOT_SET' AND TRIM(is_oem_strategy_name) = '" + EscapeSqlLiteral(oem_tech_name.Trim()) + "' AND steppedTypeId = 0";
                    }
                }
                m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                if (sqlQuery != null)
                {
                    table = dbHelper.Select(sqlQuery);
                }
            }
            catch (Exception e)
            {
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                m_logger.LogException(e.StackTrace);
                MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: LookupOEMTechnology", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
                table = null;
            }
            return table;
        }

        /// <summary>
        /// Determines if technology is user tech or OEM tech using different search strategies on a machine AcVision
        /// </summary>
        /// <param name="cmd">An SQLite command to search fpr the scheme</param>
        /// <param name="tech_name">Name of the technology</param>
        /// <param name="is_pocket_tech">Pocket (last), otherwise main (first) tech within the module</param>
        /// <returns>A DB table (or null if not found)</returns>
        private DataTable LookupTechnology(SQLiteCommand cmd, string tech_name, bool is_pocket_tech = false)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, tech_name = {0}, is_pocket_tech = {1}", tech_name, is_pocket_tech);

            DataTable table = null;
            if (tech_name == "")
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                return table;
            }

            // A user technology takes precedence over an OEM one. The OEM lookup runs only for
            // AcVision, and only when no user row matched.
            if (my_EldaTo.is_acvision)
            {
                // First check if it is user technology
                table = LookupUserTechnology(cmd, tech_name, is_pocket_tech);
                if (table == null || table.Rows.Count == 0)
                {
                    table = LookupOEMTechnology(cmd, tech_name, is_pocket_tech);
                }
            }
            else
            {
                // First check if it is user technology
                table = LookupUserTechnology(cmd, tech_name, is_pocket_tech);
            }

            return table;
        }

        /// <summary>
        /// Updates the database with current scheme values
        /// </summary>
        /// <param name="cmd">An SQLite command to search fpr the scheme</param>
        /// <param name="scheme_name">Name of scheme to be updated</param>
        /// <param name="row">Row from the DataGridView</param>
        /// <param name="unique_index">Identifying unique index</param>
        /// <returns>true if successful, otherwise false</returns>
        private bool DataGridView_UpdateScheme(SQLiteCommand cmd, string scheme_name, DataGridViewRow row, long unique_index = -1)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, scheme_name = {0}, row = {1}, unique_index = {2}", scheme_name, row, unique_index);

            if (row == null)
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit (early) method");
                return false;
            }

            bool success = false;
            try
            {
                SQLiteHelper sh = new SQLiteHelper(cmd);
                Dictionary<string, object> dicData = new Dictionary<string, object>();

                // The colour is taken from the cell's BackColor, not from its "R,G,B" text, so
                // only what DataGridView_SetColorCell painted gets stored. Example: ARGB
                // 0x80FF0000 is written as scheme_colour 0xFF0000 (16711680) and
                // scheme_colour_transparency 255 - 128 = 127. GetColor turns this back into alpha
                // 128.
                Color color = row.Cells["scheme_colour"].Style.BackColor;
                int rgb = color.ToArgb();
                dicData["scheme_colour"] = rgb & 0xffffff; // RGB only
                dicData["scheme_colour_transparency"] = 255 - color.A; // 255 - A : 0 = fully transparent, 255 = fully opaque in acvision
                dicData["scheme_colour_shininess"] = 127;

                // Only columns the grid query returned are written; see RetrieveValueFromTable.
                RetrieveValueFromTable("scheme_summary", row, dicData);
                RetrieveValueFromTable("scheme_nozzle_position", row, dicData);
                dicData["scheme_base_type"] = 0; // Not supported by win_generic
                RetrieveValueFromTable("scheme_base_value_01", row, dicData);
                RetrieveValueFromTable("scheme_number_of_cuts", row, dicData);
                RetrieveValueFromTable("scheme_final_surface", row, dicData);
                dicData["scheme_initial_units_converted_is_mm"] = 0; // Not supported by win_generic
                RetrieveValueFromTable("scheme_is_user_tech", row, dicData);
                RetrieveValueFromTable("scheme_is_user_tech_name", row, dicData);
                RetrieveValueFromTable("scheme_extra_str_01", row, dicData);
                RetrieveValueFromTable("scheme_height", row, dicData);
                RetrieveValueFromTable("scheme_feedrate", row, dicData); // Not supported by win_generic
                RetrieveValueFromTable("scheme_wire_dia", row, dicData);
                RetrieveValueFromTable("scheme_wire_type", row, dicData);
                RetrieveValueFromTable("scheme_mat_type", row, dicData);
                RetrieveValueFromTable("scheme_extra_clearance", row, dicData);
                RetrieveValueFromTable("scheme_comment", row, dicData);
                RetrieveValueFromTable("scheme_machine_model", row, dicData); // Not supported by win_generic
                RetrieveValueFromTable("scheme_wire_key", row, dicData);
                RetrieveValueFromTable("scheme_mat_key", row, dicData);

                // With a unique_index the row is found by key and scheme_name is written too,
                // which allows renaming. Without one the row is found by name, and the name itself
                // isn't written.
                if (unique_index != -1)
                {
                    RetrieveValueFromTable("scheme_name", row, dicData);
                    sh.Update(my_EldaTo.table_name, dicData, "unique_index", unique_index);
                }
                else
                {
                    sh.Update(my_EldaTo.table_name, dicData, "scheme_name", scheme_name);
                }

                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "dicData: {0}", m_logger.FormatDictionary(dicData));
                success = true;
            }
            catch (Exception e)
            {
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                m_logger.LogException(e.StackTrace);
                MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_UpdateScheme", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", success);
            return success;
        }

        /// <summary>
        /// Deletes a technology template in the database
        /// </summary>
        /// <param name="scheme_name">Name of the technology to be deleted on</param>
        /// <returns>Returns whether scheme has been deleted or not</returns>
        private bool DataGridView_DeleteScheme(string scheme_name)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, scheme_name = {0}", scheme_name);

            bool bRetval = false;
            using (SQLiteConnection connection = new SQLiteConnection("data source=" + my_EldaTo.source))
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Open SQLiteConnection to {0}", my_EldaTo.source);
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    try
                    {
                        command.Connection = connection;
                        connection.Open();
                        SQLiteHelper sh = new SQLiteHelper(command);
                        // Deletes by name, so every row with this name is removed.
                        string sqlQuery = "DELETE FROM " + my_EldaTo.table_name + " WHERE scheme_name = '" + EscapeSqlLiteral(scheme_name) + "';";
                        m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                        sh.Execute(sqlQuery);
                        bRetval = true;
                    }
                    catch (Exception e)
                    {
                        m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                        m_logger.LogException(e.StackTrace);
                        MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_DeleteScheme", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
                    }
                }
            }
            
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", bRetval);
            return bRetval;
        }

        /// <summary>
        /// Inserts a technology template in the database
        /// </summary>
        /// <param name="cmd">An SQLite command to search fpr the scheme</param>
        /// <param name="scheme_name">Name of the technology to be inserted</param>
        /// <returns>Returns whether scheme has been inserted or not</returns>
        private bool DataGridView_InsertScheme(SQLiteCommand cmd, string scheme_name)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, scheme_name = {0}", scheme_name);

            bool bRetval = false;
            try
            {
                SQLiteHelper sh = new SQLiteHelper(cmd);
                string sqlQuery = "SELECT MAX(unique_index) AS MAX_INDEX FROM " + my_EldaTo.table_name;
                m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                DataTable table = sh.Select(sqlQuery);
                int rowCount = table.Rows.Count;
                int nextIndex = -1;
                if (rowCount == 1)
                {
                    string strIndex = table.Rows[0]["MAX_INDEX"].ToString();
                    // An empty table gives a NULL maximum, which ToString() turns into "". The
                    // first template then gets index 1.
                    if (strIndex == "")
                    {
                        nextIndex = 0;
                    }
                    else if (!Int32.TryParse(strIndex, out nextIndex))
                    {
                        m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Cannot get MAX value of unique_index!");
                        MessageBox.Show(m_messageManager.GetTranslation("ID_error_cannot_get_max_value", "Cannot get MAX value of unique_index!"),
                                        m_messageManager.GetTranslation("ID_title_error", "Error"));
                    }

                    if (nextIndex >= 0)
                    {
                        Dictionary<string, object> dicData = new Dictionary<string, object>();
                        // The values always come from row 0, the template row built by
                        // DataGridView_SaveScheme, whatever row is selected.
                        DataGridViewRow row = m_dataView.Rows[0];
                        // Example: a largest existing index of 41 gives the new row 42.
                        dicData["unique_index"] = nextIndex + 1;

                        dicData["scheme_name"] = scheme_name;
                        Color color = row.Cells["scheme_colour"].Style.BackColor;
                        int rgb = color.ToArgb();
                        dicData["scheme_colour"] = rgb & 0xffffff; // RGB only
                        dicData["scheme_colour_transparency"] = 255 - color.A; // 255 - A : 0 = fully transparent, 255 = fully opaque in acvision
                        dicData["scheme_colour_shininess"] = 127;

                        RetrieveValueFromTable("scheme_summary", row, dicData);
                        RetrieveValueFromTable("scheme_nozzle_position", row, dicData);
                        dicData["scheme_base_type"] = 0; // Not supported by win_generic
                        RetrieveValueFromTable("scheme_base_value_01", row, dicData);
                        RetrieveValueFromTable("scheme_number_of_cuts", row, dicData);
                        RetrieveValueFromTable("scheme_final_surface", row, dicData);
                        dicData["scheme_initial_units_converted_is_mm"] = 0; // Not supported by win_generic
                        RetrieveValueFromTable("scheme_is_user_tech", row, dicData);
                        RetrieveValueFromTable("scheme_is_user_tech_name", row, dicData);
                        RetrieveValueFromTable("scheme_extra_str_01", row, dicData);
                        RetrieveValueFromTable("scheme_height", row, dicData);
                        RetrieveValueFromTable("scheme_feedrate", row, dicData);
                        RetrieveValueFromTable("scheme_wire_dia", row, dicData);
                        RetrieveValueFromTable("scheme_wire_type", row, dicData);
                        RetrieveValueFromTable("scheme_mat_type", row, dicData);
                        RetrieveValueFromTable("scheme_extra_clearance", row, dicData);
                        RetrieveValueFromTable("scheme_comment", row, dicData);
                        RetrieveValueFromTable("scheme_machine_model", row, dicData);
                        RetrieveValueFromTable("scheme_wire_key", row, dicData);
                        RetrieveValueFromTable("scheme_mat_key", row, dicData);

                        m_logger.LogInfo(MethodBase.GetCurrentMethod(), "dicData: {0}", m_logger.FormatDictionary(dicData));
                        sh.Insert(my_EldaTo.table_name, dicData);
                        bRetval = true;
                    }
                }
                else
                {
                    m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Cannot get MAX value of unique_index!");
                    MessageBox.Show(m_messageManager.GetTranslation("ID_error_cannot_get_max_value", "Cannot get MAX value of unique_index!"),
                                    m_messageManager.GetTranslation("ID_title_error", "Error"));
                }
            }
            catch (Exception e)
            {
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                m_logger.LogException(e.StackTrace);
                MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_InsertScheme", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return '{0}'", bRetval);
            return bRetval;
        }

        /// <summary>
        /// Inserts a technology template in the database copying another one
        /// </summary>
        /// <param name="cmd">An SQLite command to search fpr the scheme</param>
        /// <param name="fromRowIdx">Selected row index</param>
        /// <param name="newSchemeName">New template name</param>
        /// <returns>Returns whether scheme has been copied or not</returns>
        private bool DataGridView_CopyScheme(SQLiteCommand cmd, int fromRowIdx, string newSchemeName)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, fromRowIdx = {0}, newSchemeName = {1}", fromRowIdx, newSchemeName);

            bool bRetval = false;
            try
            {
                SQLiteHelper sh = new SQLiteHelper(cmd);
                string sqlQuery = "SELECT MAX(unique_index) AS MAX_INDEX FROM " + my_EldaTo.table_name;
                m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                DataTable table = sh.Select(sqlQuery);
                int rowCount = table.Rows.Count;
                int nextIndex = -1;
                if (rowCount == 1)
                {
                    string strIndex = table.Rows[0]["MAX_INDEX"].ToString();
                    if (strIndex == "")
                    {
                        nextIndex = 0;
                    }
                    else if (!Int32.TryParse(strIndex, out nextIndex))
                    {
                        m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Cannot get MAX value of unique_index!");
                        MessageBox.Show(m_messageManager.GetTranslation("ID_error_cannot_get_max_value", "Cannot get MAX value of unique_index!"),
                                        m_messageManager.GetTranslation("ID_title_error", "Error"));
                    }

                    if (nextIndex >= 0)
                    {
                        Dictionary<string, object> dicData = new Dictionary<string, object>();
                        // Unlike DataGridView_InsertScheme, the values come from the given grid
                        // row. Only the key and the name are new.
                        DataGridViewRow row = m_dataView.Rows[fromRowIdx];
                        // Same key rule as in DataGridView_InsertScheme: MAX(unique_index) + 1.
                        dicData["unique_index"] = nextIndex + 1;

                        dicData["scheme_name"] = newSchemeName;
                        Color color = row.Cells["scheme_colour"].Style.BackColor;
                        int rgb = color.ToArgb();
                        dicData["scheme_colour"] = rgb & 0xffffff; // RGB only
                        dicData["scheme_colour_transparency"] = 255 - color.A; // 255 - A : 0 = fully transparent, 255 = fully opaque in acvision
                        dicData["scheme_colour_shininess"] = 127;

                        RetrieveValueFromTable("scheme_summary", row, dicData);
                        RetrieveValueFromTable("scheme_nozzle_position", row, dicData);
                        dicData["scheme_base_type"] = 0; // Not supported by win_generic
                        RetrieveValueFromTable("scheme_base_value_01", row, dicData);
                        RetrieveValueFromTable("scheme_number_of_cuts", row, dicData);
                        RetrieveValueFromTable("scheme_final_surface", row, dicData);
                        dicData["scheme_initial_units_converted_is_mm"] = 0; // Not supported by win_generic
                        RetrieveValueFromTable("scheme_is_user_tech", row, dicData);
                        RetrieveValueFromTable("scheme_is_user_tech_name", row, dicData);
                        RetrieveValueFromTable("scheme_extra_str_01", row, dicData);
                        RetrieveValueFromTable("scheme_height", row, dicData);
                        RetrieveValueFromTable("scheme_feedrate", row, dicData);
                        RetrieveValueFromTable("scheme_wire_dia", row, dicData);
                        RetrieveValueFromTable("scheme_wire_type", row, dicData);
                        RetrieveValueFromTable("scheme_mat_type", row, dicData);
                        RetrieveValueFromTable("scheme_extra_clearance", row, dicData);
                        RetrieveValueFromTable("scheme_comment", row, dicData);
                        RetrieveValueFromTable("scheme_machine_model", row, dicData);
                        RetrieveValueFromTable("scheme_wire_key", row, dicData);
                        RetrieveValueFromTable("scheme_mat_key", row, dicData);

                        m_logger.LogInfo(MethodBase.GetCurrentMethod(), "dicData: {0}", m_logger.FormatDictionary(dicData));
                        sh.Insert(my_EldaTo.table_name, dicData);
                        bRetval = true;
                    }
                }
                else
                {
                    m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Cannot get MAX value of unique_index!");
                    MessageBox.Show(m_messageManager.GetTranslation("ID_error_cannot_get_max_value", "Cannot get MAX value of unique_index!"),
                                    m_messageManager.GetTranslation("ID_title_error", "Error"));
                }
            }
            catch (Exception e)
            {
                m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                m_logger.LogException(e.StackTrace);
                MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_InsertScheme", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime exception"));
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return '{0}'", bRetval);
            return bRetval;
        }

        /// <summary>
        /// Saves the data in the form to the database
        /// </summary>
        /// <param name="row">Row providing the values</param>
        /// <returns>true if operation has been successful</returns>
        private bool DataGridView_Save(DataGridViewRow row)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            if (row == null)
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                return false;
            }

            bool success = false;

            string newScheme = (string)row.Cells["scheme_name"].Value;
            long unique_index = -1;
            if (row.Cells["unique_index"].Value != null)
            {
                // SQLite returns INTEGER values as Int64, hence the cast to long. The new template
                // in save mode has no index, so -1 is kept.
                unique_index = (long)row.Cells["unique_index"].Value;
            }

            if (newScheme != null)
            {
                newScheme = newScheme.Trim();
            }

            // The trimmed name must not be empty, and it is also the name that gets checked and
            // inserted.
            if (newScheme == null || newScheme.Length == 0)
            {
                MessageBox.Show(m_messageManager.GetTranslation("ID_warning_template_name_needed", "A template name must be specified!"),
                                m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                m_logger.LogWarning(MethodBase.GetCurrentMethod(), "A template name must be specified!");
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                return false;
            }

            string user_tech_name = (string)row.Cells["scheme_is_user_tech_name"].Value;
            // A user technology name is required, except on AcVision when scheme_extra_str_01
            // holds a pocket technology name.
            if (user_tech_name == null || user_tech_name.Length == 0)
            {
                string pocket_tech_name = "";
                if (my_EldaTo.is_acvision)
                {
                    pocket_tech_name = (string)row.Cells["scheme_extra_str_01"].Value;
                    if (pocket_tech_name != null)
                    {
                        pocket_tech_name = pocket_tech_name.Trim();
                    }
                }

                if (pocket_tech_name == null || pocket_tech_name.Length == 0)
                {
                    MessageBox.Show(m_messageManager.GetTranslation("ID_warning_user_tech_name_needed", "A user technology name must be specified!"),
                                    m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                    m_logger.LogWarning(MethodBase.GetCurrentMethod(), "A user technology name must be specified!");
                    m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                    return false;
                }
            }

            int number_of_cuts = 0;
            // An empty or non-numeric count becomes 0 and is rejected, since at least one cut is
            // needed.
            if ((string)(row.Cells["scheme_number_of_cuts"].FormattedValue) != "")
            {
                Int32.TryParse((string)row.Cells["scheme_number_of_cuts"].FormattedValue, out number_of_cuts);
            }
            
            if (number_of_cuts < 1)
            {
                MessageBox.Show(m_messageManager.GetTranslation("ID_warning_more_than_0_cuts_needed", "Number of cuts must be greater than 0!"),
                                m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Number of cuts must be greater than 0!");
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                return false;
            }

            using (SQLiteConnection connection = new SQLiteConnection("data source=" + my_EldaTo.source))
            {
                 m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Open SQLiteConnection to {0}", my_EldaTo.source);
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    try
                    {
                        command.Connection = connection;
                        connection.Open();

                        // Search mode edits an existing row: it is updated by key unless another
                        // row already has the name.
                        if (!my_EldaTo.IsActivationModeSave())
                        {
                            if (DataGridView_CheckSchemeExists(command, newScheme, unique_index))
                            {
                                string message = m_messageManager.GetTranslation("ID_warning_template_already_exists_no_change", "Template name already exists!\nCannot change to template name '{0}'!");
                                MessageBox.Show(string.Format(message, newScheme), 
                                                m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                                m_logger.LogWarning(MethodBase.GetCurrentMethod(), message);
                                success = false;
                            }
                            else if (DataGridView_UpdateScheme(command, newScheme, row, unique_index))
                            {
                                success = true;
                            }
                        }
                        else
                        {
                            // Save mode: the technology, or on AcVision the pocket technology,
                            // must exist before the template is written.
                            bool goodTech = false;
                            DataTable dtTech = LookupTechnology(command, user_tech_name, false);
                            if (dtTech == null || dtTech.Rows.Count == 0)
                            {
                                if (!my_EldaTo.is_acvision || user_tech_name.Length > 0) // no result expecteded if empty
                                {
                                    string message = m_messageManager.GetTranslation("ID_error_user_tech_not_found", "User technology '{0}' not found in database!");
                                    MessageBox.Show(string.Format(message, user_tech_name),
                                                    m_messageManager.GetTranslation("ID_title_error", "Error"));
                                    m_logger.LogError(MethodBase.GetCurrentMethod(), message);
                                }

                                if (my_EldaTo.is_acvision)
                                {
                                    string pocket_tech_name = (string)m_dataView.SelectedRows[0].Cells["scheme_extra_str_01"].Value;
                                    pocket_tech_name = pocket_tech_name.Trim();
                                    dtTech = LookupTechnology(command, pocket_tech_name, true);
                                    if (dtTech == null || dtTech.Rows.Count == 0)
                                    {
                                        string message = m_messageManager.GetTranslation("ID_error_user_tech_not_found", "User technology '{0}' not found in database!");
                                        MessageBox.Show(string.Format(message, pocket_tech_name),
                                                        m_messageManager.GetTranslation("ID_title_error", "Error"));
                                        m_logger.LogError(MethodBase.GetCurrentMethod(), message);
                                    }
                                    else
                                    {
                                        goodTech = true;
                                    }
                                }
                            }
                            else 
                            {
                                goodTech = true;
                            }

                            if (goodTech)
                            {
                                // If the name is taken, Yes overwrites the row with that name. No
                                // inserts under a name from SchemeNameHelper based on the names in
                                // the grid. Cancel writes nothing.
                                if (DataGridView_CheckSchemeExists(command, newScheme))
                                {
                                    string message = m_messageManager.GetTranslation("ID_warning_overwrite_template", "Do you want to overwrite template '{0}'?");
                                    DialogResult cresult = MessageBox.Show(string.Format(message, newScheme), m_messageManager.GetTranslation("ID_title_warning", "Warning"), MessageBoxButtons.YesNoCancel);
                                    m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Showed message box '{0}', closed with '{1}'", message, cresult.ToString());
                                    switch (cresult)
                                    {
                                        case DialogResult.Cancel:
                                            break;
                                        case DialogResult.Yes:
                                            if (!DataGridView_UpdateScheme(command, newScheme, row, unique_index))
                                            {
                                                break;
                                            }
                                            success = true;
                                            break;
                                        case DialogResult.No:
                                            // Only the names of rows currently in the grid are
                                            // passed, row 0 included.
                                            List<string> availableSchemeNames = GetSchemeNames();
                                            SchemeNameHelper helper = new SchemeNameHelper(m_logger);
                                            string proposedScheme = helper.GetNewSchemeName(newScheme, availableSchemeNames); 
                                            if (!DataGridView_InsertScheme(command, proposedScheme))
                                            {
                                                break;
                                            }
                                            DataGridView_LoadSchemes();
                                            success = true;
                                            break;
                                    }
                                }
                                else
                                {
                                    if (DataGridView_InsertScheme(command, newScheme))
                                    {
                                        success = true;
                                    }
                                }
                            }
                        }

                        connection.Close();
                    }
                    catch (Exception e)
                    {
                        m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", e.Message);
                        m_logger.LogException(e.StackTrace);
                        connection.Close();
                        MessageBox.Show(e.Message + "\n\n" + m_DbMessage + "\nFunc: DataGridView_Save", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime Exception"));
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
            return success;
        }

        /// <summary>
        /// Handles double-click events on cells to open color dialog or confirm selection
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments with cell position</param>
        private void DataGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), 
                             "Enter method, e.RowIndex = {0}, e.ColumnIndex = {1}, m_modifiedRow = {2}, my_EldaTo.mode = {3}", 
                             e.RowIndex, e.ColumnIndex, m_modifiedRow, my_EldaTo.mode);

            bool result = false;
            // While a row is under edit, a double click on a cell of the colour column (not its
            // header, row -1) opens the colour dialog.
            if (m_modifiedRow >= 0 && e.RowIndex >= 0 && e.ColumnIndex == m_colorColumn) // select new color
            {
                result = true;
            }
            else if (!my_EldaTo.IsActivationModeSave() && e.RowIndex > 0) // 'Search' activation mode
            {
                // In search mode a double click on a locked scheme row acts like OK and applies
                // the template.
                if (m_dataView.SelectedRows[0].ReadOnly)
                {
                    Button_ok_Click(sender, e);
                }
                else if (e.ColumnIndex == m_colorColumn)
                {
                    result = true;
                }
            }

            if (result)
             {
                ColorDialog MyDialog = new ColorDialog();
                MyDialog.Color = m_dataView["scheme_colour", e.RowIndex].Style.BackColor;
                if (MyDialog.ShowDialog() == DialogResult.OK)
                {
                    // The colour goes to the selected row, which with full-row selection is
                    // normally the one clicked. Without forced it takes effect only while a row is
                    // under edit.
                    DataGridView_SetColorCell(MyDialog.Color, m_dataView.SelectedRows[0].Index);
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Assigns the matching data of technology and machine model to scheme (adding new data to scheme for a new template)
        /// </summary>
        /// <param name="dtMachineTable">The datatable of the machine parameters</param>
        /// <param name="machineModel">The current machine model</param>
        private void AssignTechnologyDataToScheme(DataTable dtMachineTable, string machineModel)
        {
            // dtMachineTable must hold at least one row, which the caller checks. Lengths are
            // written as text with three decimals, like the other scalable cells.
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, machineModel = {0}", machineModel);

            // The raw ARGB value needs an int cell. DataGridView_SetColorCell switches the cell to
            // text when it paints it.
            m_dataView["scheme_colour", 0].ValueType = typeof(int);
            m_dataView["scheme_colour", 0].Value = unchecked((int)0xff7d7d7d); // Gray
            m_dataView["scheme_nozzle_position", 0].Value = "0.000"; // Nozzle position
            m_dataView["scheme_base_value_01", 0].Value = "10.000"; // Base height
            m_dataView["scheme_height", 0].Value = my_EldaTo.height; // Total height
            m_dataView["scheme_extra_clearance", 0].Value = "0.000"; // Extra clearance
            m_dataView["scheme_is_user_tech_name", 0].Value = my_EldaTo.user_tech_name;
            if (my_EldaTo.is_acvision)
            {
                m_dataView["scheme_extra_str_01", 0].Value = my_EldaTo.pocket_tech_name;
            }
            if (dtMachineTable.Rows[0]["number_of_cuts"] != null)
            {
                m_dataView["scheme_number_of_cuts", 0].Value = dtMachineTable.Rows[0]["number_of_cuts"];
            }
            if (dtMachineTable.Rows[0]["findRA"] != null)
            {
                m_dataView["scheme_final_surface", 0].Value = dtMachineTable.Rows[0]["findRA"];
            }
            if (dtMachineTable.Rows[0]["average_feed_mm"] != null)
            {
                m_dataView["scheme_feedrate", 0].Value = dtMachineTable.Rows[0]["average_feed_mm"];
            }
            m_dataView["scheme_wire_dia", 0].Value = my_EldaTo.diameter;
            m_dataView["scheme_wire_type", 0].Value = my_EldaTo.wire_type;
            m_dataView["scheme_mat_type", 0].Value = my_EldaTo.material_type;
            // Built only after wire type, cuts, diameter, material and height are set, because the
            // name is made from them.
            m_dataView["scheme_name", 0].Value = Create_scheme_name(m_dataView.Rows[0]);
            m_dataView["scheme_machine_model", 0].Value = machineModel;
            m_dataView["scheme_wire_key", 0].Value = my_EldaTo.wire_key;
            m_dataView["scheme_mat_key", 0].Value = my_EldaTo.material_key;

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Generate a new template name based on technology data
        /// </summary>
        /// <param name="row">Date row to generate name from</param>
        /// <returns>Returns newly generated name</returns>
        private string Create_scheme_name(DataGridViewRow row)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, row = {0}", row);

            // Example: wire "W1", 3 cuts, diameter "0.250", material "Steel" and height "20.000"
            // give "W1_3_0.250_Steel_20.000". A missing value leaves its part empty, as in
            // "W1__0.250_Steel_20.000". A null row gives "".
            string newName = "";
            if (row != null)
            {
                newName += row.Cells["scheme_wire_type"].Value?.ToString();
                newName += "_";
                newName += row.Cells["scheme_number_of_cuts"].Value?.ToString();
                newName += "_";
                newName += row.Cells["scheme_wire_dia"].Value?.ToString();
                newName += "_";
                newName += row.Cells["scheme_mat_type"].Value?.ToString();
                newName += "_";
                newName += row.Cells["scheme_height"].Value?.ToString();
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", newName);
            return newName;
        }

        /// <summary>
        /// Event handler for the height filter checkbox state changes
        /// Toggles the height filter, updates the UI color indicator accordingly and reloads the schemes
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void CheckButton_height_CheckedChanged(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, checkButton_height.Checked = {0}, my_EldaTo.form_init = {1}",
                                                          checkButton_height.Checked, my_EldaTo.form_init);

            if (checkButton_height.Checked == true)
            {
                checkButton_height.BackColor = Color.LightCoral;
            }
            else
            {
                checkButton_height.BackColor = Color.LightGray;
            }

            // Before the first load sets form_init, a state change such as the one in Form1_Load
            // only recolours the button. The load that follows picks up the state.
            if (my_EldaTo.form_init)
            {
                DataGridView_LoadSchemes();
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for the OK button clicks
        /// Handles saving of a scheme and/or confirming selection
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Button_ok_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            bool ok_state = false;

            // Save schemes is automatically done in mode SAVE
            if (my_EldaTo.IsActivationModeSave())
            {
                // Save mode: OK stores row 0, and a successful save closes the dialog.
                ok_state = DataGridView_Save(m_dataView.Rows[0]);
            }
            else
            {
                // Save changed schemes
                if (m_modifiedRowIndex != -1)
                {
                    // Search mode: a pending edit is offered for saving first. The answer doesn't
                    // stop the selection below.
                    RequestSaving();
                }
            }

            // Applying needs exactly one selected scheme row; the filter row can't be applied.
            if (!my_EldaTo.IsActivationModeSave() && m_dataView.SelectedRows.Count == 1 && m_dataView.SelectedRows[0].Index > 0)
            {
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + my_EldaTo.source))
                {
                    m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Open SQLiteConnection to {0}", my_EldaTo.source);
                    using (SQLiteCommand command = new SQLiteCommand())
                    {
                        try
                        {
                            command.Connection = connection;
                            connection.Open();
                            string user_tech_name = (string)m_dataView.SelectedRows[0].Cells["scheme_is_user_tech_name"].Value;

                            DataTable dtTech = LookupTechnology(command, user_tech_name, false);
                            if (dtTech == null || dtTech.Rows.Count == 0)
                            {
                                // On AcVision an empty main name passes without a message, since
                                // the pocket technology may carry the template alone.
                                if (!my_EldaTo.is_acvision || user_tech_name.Length > 0) // no result expecteded if empty
                                {
                                    string message = m_messageManager.GetTranslation("ID_error_user_tech_not_found", "User technology '{0}' not found in database!");
                                    MessageBox.Show(string.Format(message, user_tech_name),
                                                    m_messageManager.GetTranslation("ID_title_error", "Error"));
                                    m_logger.LogError(MethodBase.GetCurrentMethod(), "No user tech found: {0}", string.Format(message, user_tech_name));
                                }

                                if (my_EldaTo.is_acvision)
                                {
                                    string pocket_tech_name = (string)m_dataView.SelectedRows[0].Cells["scheme_extra_str_01"].Value;

                                    pocket_tech_name = pocket_tech_name.Trim();
                                    dtTech = LookupTechnology(command, pocket_tech_name, true);
                                    if (dtTech == null || dtTech.Rows.Count == 0)
                                    {
                                        if (pocket_tech_name.Length > 0 || user_tech_name.Length == 0) // no result expecteded if empty
                                        {
                                            string message = m_messageManager.GetTranslation("ID_error_user_tech_not_found", "User technology '{0}' not found in database!");
                                            MessageBox.Show(string.Format(message, pocket_tech_name),
                                                            m_messageManager.GetTranslation("ID_title_error", "Error"));
                                            m_logger.LogError(MethodBase.GetCurrentMethod(), "No pocket tech found: {0}", string.Format(message, pocket_tech_name));
                                        }
                                    }
                                }
                            }
                            else if (dtTech.Rows.Count > 1)
                            {
                                string message = m_messageManager.GetTranslation("ID_error_more_then_1_user_tech", "More then 1 user technology '{0}' found in database!");
                                MessageBox.Show(string.Format(message, user_tech_name),
                                                m_messageManager.GetTranslation("ID_title_error", "Error"));
                                m_logger.LogError(MethodBase.GetCurrentMethod(), "Multiple user techs found: {0}", string.Format(message, user_tech_name));
                            }
                            else 
                            {
                                ok_state = true;
                                my_EldaTo.scheme = (string)m_dataView.SelectedRows[0].Cells["scheme_name"].Value;
                                my_EldaTo.user_tech_name = user_tech_name;
                                // The key cells must hold boxed Int32 values. Any other numeric
                                // type fails the cast and ends in the catch.
                                my_EldaTo.material_key = (Int32)m_dataView.SelectedRows[0].Cells["scheme_mat_key"].Value;
                                my_EldaTo.wire_key = (Int32)m_dataView.SelectedRows[0].Cells["scheme_wire_key"].Value;
                            }

                            // For AcVision the pocket check decides ok_state by itself. A single
                            // pocket technology makes it true, a missing one keeps it true only
                            // when a main name is set, and several make it false.
                            if (my_EldaTo.is_acvision)
                            {
                                // Overwrite pocket tech now
                                string pocket_tech_name = (string)m_dataView.SelectedRows[0].Cells["scheme_extra_str_01"].Value;
                                pocket_tech_name = pocket_tech_name.Trim();
                                dtTech = LookupTechnology(command, pocket_tech_name, true);
                                if (dtTech == null || dtTech.Rows.Count == 0)
                                {
                                    if (pocket_tech_name.Length > 0)
                                    {
                                        string message = m_messageManager.GetTranslation("ID_error_user_tech_not_found", "User technology '{0}' not found in database!");
                                        MessageBox.Show(string.Format(message, pocket_tech_name),
                                                        m_messageManager.GetTranslation("ID_title_error", "Error"));
                                        m_logger.LogError(MethodBase.GetCurrentMethod(), "Pocket user tech not found: {0}", string.Format(message, pocket_tech_name));
                                    }

                                    ok_state = (user_tech_name != "");
                                }
                                else if (dtTech.Rows.Count > 1)
                                {
                                    string message = m_messageManager.GetTranslation("ID_error_more_then_1_user_tech", "More then 1 user technology '{0}' found in database!");
                                    MessageBox.Show(string.Format(message, pocket_tech_name),
                                                    m_messageManager.GetTranslation("ID_title_error", "Error"));
                                    ok_state = false;
                                    m_logger.LogError(MethodBase.GetCurrentMethod(), "Multiple pocket user techs found: {0}", string.Format(message, pocket_tech_name));
                                }
                                else
                                {
                                    ok_state = true;
                                    my_EldaTo.scheme = (string)m_dataView.SelectedRows[0].Cells["scheme_name"].Value;
                                    my_EldaTo.pocket_tech_name = pocket_tech_name;
                                }
                            }

                            connection.Close();
                        }
                        catch (Exception ex)
                        {
                            m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", ex.Message);
                            m_logger.LogException(ex.StackTrace);

                            if (connection.State == ConnectionState.Open)
                            {
                                connection.Close();
                            }

                            MessageBox.Show(ex.Message + "\n\n" + m_DbMessage + "\nFunc: Button_ok_Click", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime Exception"));
                        }
                    }
                }
            }

            // Only a resolved technology or a successful save sets the result and closes the
            // dialog.
            if (ok_state)
            {
                DialogResult = DialogResult.OK;
                Close();
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, ok_state = {0}", ok_state);
        }

        /// <summary>
        /// Event handler for the Cancel button click
        /// Closes the form without applying changes
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Button_cancel_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, m_modifiedRowIndex = {0}", m_modifiedRowIndex);
            
            // Save changed schemes
            if (m_modifiedRowIndex != -1)
            {
                // The answer from RequestSaving doesn't stop Close(); while the edit is still
                // pending, Form1_FormClosing asks again and Cancel there keeps the dialog open.
                RequestSaving();
            }

            Close();

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for deleting a scheme
        /// Removes the selected scheme from the database after user confirmation
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Delete_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, m_dataView.SelectedRows.Count = {0}, m_dataView.SelectedRows[0].Index = {1}",
                             m_dataView.SelectedRows.Count, m_dataView.SelectedRows[0].Index);

            if (m_dataView.SelectedRows.Count == 1 && m_dataView.SelectedRows[0].Index > 0)
            {
                string scheme = (string)m_dataView.SelectedRows[0].Cells["scheme_name"].Value;
                DialogResult result = MessageBox.Show(string.Format(m_messageManager.GetTranslation("ID_warning_row_template_will_be_deleted", "Row with template '{0}' will be deleted!"), scheme),
                                                      m_messageManager.GetTranslation("ID_title_warning", "Warning"), MessageBoxButtons.YesNoCancel);
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Confirm delete scheme_name = {0}, Message box closed with '{1}'", scheme, result.ToString());
                // Only Yes deletes, and the grid is reloaded only when the database delete
                // succeeded.
                if (result == DialogResult.Yes)
                {
                    if (DataGridView_DeleteScheme(scheme))
                    {
                        DataGridView_LoadSchemes();
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for modifying a scheme
        /// Enables editing mode for the selected scheme in the grid
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Modify_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, m_dataView.SelectedRows.Count = {0}, m_dataView.SelectedRows[0].Index = {1}",
                             m_dataView.SelectedRows.Count, m_dataView.SelectedRows[0].Index);

            if (m_dataView.SelectedRows.Count == 1 && m_dataView.SelectedRows[0].Index > 0)
            {
                // Unlocks only the selected row. SetCellsStyle then italicises it as the row under
                // edit.
                m_dataView.SelectedRows[0].ReadOnly = false;
                // m_modifiedRow is the grid position of the row being edited, and CellValueChanged
                // and CellValidating ignore every other scheme row. Positions change on sorting
                // and reloading, so saving finds the row again through m_modifiedRowIndex.
                m_modifiedRow = m_dataView.SelectedRows[0].Index;
                SetCellsStyle(m_dataView.SelectedRows[0].Cells, FontStyle.Italic);
                // The unique_index of the edited row, where -1 means no pending edit.
                // Button_ok_Click, Button_cancel_Click, button_refresh_Click and Form1_FormClosing
                // all offer saving whenever it isn't -1.
                m_modifiedRowIndex = GetRowUniqueIndex(m_dataView.SelectedRows[0]);
                // While a row is being edited, the menu offers only Save and Cancel.
                SetToolMenuStripItems(ToolMenuStripItem.SAVE | ToolMenuStripItem.CANCEL);
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for saving changes to a scheme
        /// Persists the modified scheme to the database
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Save_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, m_modifiedRowIndex = {0}, m_dataView.IsCurrentCellDirty = {1}",
                             m_modifiedRowIndex, m_dataView.IsCurrentCellDirty);

            // Save changed schemes and unlock
            if (m_modifiedRowIndex != -1)
            {
                // A pending cell edit is committed first, so it goes through the same conversion
                // as a finished edit. If the commit fails, nothing is saved.
                if (m_dataView.IsCurrentCellDirty && !m_dataView.CommitEdit(DataGridViewDataErrorContexts.Commit))
                {
                    m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
                    return;
                }

                // Found by key, because sorting may have moved the row.
                DataGridViewRow row = FindRowByUniqueIndex(m_modifiedRowIndex);
                if (row != null && DataGridView_Save(row))
                {
                    row.ReadOnly = true;
                    SetCellsStyle(row.Cells, FontStyle.Regular);
                    m_modifiedRowIndex = -1;
                }
            }

            // The menus and m_modifiedRow are reset only when no edit is pending any more.
            if (m_modifiedRowIndex == -1)
            {
                SetToolMenuStripItems(ToolMenuStripItem.DELETE | ToolMenuStripItem.MODIFY | ToolMenuStripItem.COPY);
                m_modifiedRow = -1;
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for canceling editing of a scheme
        /// Discards changes and returns the row to read-only mode
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Cancel_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Changed scheme will be freezed
            SetToolMenuStripItems(ToolMenuStripItem.DELETE | ToolMenuStripItem.MODIFY | ToolMenuStripItem.COPY);
            // Unsaved cell values are dropped by rebuilding the grid from the database.
            m_modifiedRowIndex = -1;

            if (my_EldaTo.IsActivationModeSave())
            {
                DataGridView_SaveScheme();
            }
            else
            {
                // No row is under edit any more; save mode keeps row 0.
                m_modifiedRow = -1;
                DataGridView_LoadSchemes();
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for copying a scheme
        /// Creates a copy of the selected scheme with a new name
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Copy_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            using (SQLiteConnection connection = new SQLiteConnection("data source=" + my_EldaTo.source))
            {
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Open SQLiteConnection to {0}", my_EldaTo.source);
                using (SQLiteCommand command = new SQLiteCommand())
                {
                    try
                    {
                        command.Connection = connection;
                        connection.Open();

                        // The copy gets a name from SchemeNameHelper based on the original name
                        // and the names in the grid.
                        if (m_dataView.SelectedRows.Count == 1)
                        {
                            DataGridViewRow row = m_dataView.SelectedRows[0];
                            List<string> availableSchemeNames = GetSchemeNames();
                            SchemeNameHelper helper = new SchemeNameHelper(m_logger);
                            string actSchemeName =  (string)row.Cells["scheme_name"].Value;
                            string copiedSchemeName = helper.GetNewSchemeName(actSchemeName, availableSchemeNames);
                            if (DataGridView_CopyScheme(command, row.Index, copiedSchemeName))
                            {
                                DataGridView_LoadSchemes();
                                // After the reload the new copy is taken to be the last grid row.
                                // It is opened for editing at once, so it can be renamed and
                                // saved.
                                int newRowIndex = m_dataView.Rows.Count - 1;
                                if (newRowIndex > 0)
                                {
                                    // Mono keeps the old selection beside the new one, so it is cleared first.
                                    m_dataView.ClearSelection();
                                    m_dataView.Rows[newRowIndex].Selected = true;
                                    m_dataView.SelectedRows[0].ReadOnly = false;
                                    m_modifiedRow = m_dataView.SelectedRows[0].Index;
                                    m_modifiedRowIndex = GetRowUniqueIndex(m_dataView.SelectedRows[0]);
                                    SetCellsStyle(m_dataView.SelectedRows[0].Cells, FontStyle.Italic);
                                    SetToolMenuStripItems(ToolMenuStripItem.SAVE | ToolMenuStripItem.CANCEL);
                                }
                            }
                        }
                        connection.Close();
                    }
                    catch (Exception ex)
                    {
                        m_logger.LogException(MethodBase.GetCurrentMethod(), "Runtime exception: {0}", ex.Message);
                        m_logger.LogException(ex.StackTrace);
                        connection.Close();
                        MessageBox.Show(ex.Message + "\n\n" + m_DbMessage + "\nFunc: Copy_ToolStripMenuItem_Click", "Tech template " + m_messageManager.GetTranslation("ID_title_runtime_exception", "Runtime Exception"));
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for the reset filter button clicks
        /// Clears all filters and height tolerance and reloads all schemes
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void Button_resetfilter_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");
            
            // Clear the filter dictionary
            m_dictColumnsFilter.Clear();
            // Unchecking checkButton_height below raises its CheckedChanged handler, which may
            // already reload. The explicit reload at the end runs in any case with all filters
            // gone.
            m_filterColor = Color.Empty;
            button_resetfilter.Visible = false;

            // Reset height tolerance filter state
            checkButton_height.Checked = false;

            // Reload schemes without any filters
            DataGridView_LoadSchemes();

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Handles saving of modified schemes when there are unsaved changes
        /// </summary>
        /// <returns>False if operation should be aborted, otherwise true</returns>
        private bool RequestSaving()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            bool result = false;

            // Save changed schemes and unlock
            if (m_modifiedRowIndex != -1)
            {
                DataGridViewRow row = null;
                DialogResult openNewDlgYesNo = MessageBox.Show(m_messageManager.GetTranslation("ID_warning_changed_data_save", "There is changed data! Save?"),
                                                               m_messageManager.GetTranslation("ID_title_warning", "Warning"),
                                                               MessageBoxButtons.YesNoCancel);
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Message box closed with '{0}'", openNewDlgYesNo.ToString());
                // Only Yes saves. No returns true without saving and leaves m_modifiedRowIndex
                // set, so a later close asks again. Cancel returns false, as a failed save does.
                if (openNewDlgYesNo == DialogResult.Yes)
                {
                    row = FindRowByUniqueIndex(m_modifiedRowIndex);
                    if (row != null && DataGridView_Save(row))
                    {
                        result = true;
                    }
                }
                else if (openNewDlgYesNo == DialogResult.No)
                {
                    result = true;
                }

                if (result)
                {
                    // A successful save locks the row again and clears both edit markers.
                    if (row != null)
                    {
                        row.ReadOnly = true;
                        SetCellsStyle(row.Cells, FontStyle.Regular);
                        m_modifiedRowIndex = -1;
                        m_modifiedRow = -1;
                    }
                    else
                    {
                        row = FindRowByUniqueIndex(m_modifiedRowIndex);
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", result);
            return result;
        }

        /// <summary>
        /// Handles the form closing event, offering to save unsaved changes
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments for the closing event</param>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, m_modifiedRowIndex = {0}", m_modifiedRowIndex);

            // If there are unsaved changes, offer to save them before closing
            if (m_modifiedRowIndex != -1)
            {
                // Runs for every way of closing, so a pending edit is offered for saving here too.
                // Cancel, or a failed save, keeps the dialog open without a result. The layout is
                // stored only if the load succeeded, since the manager exists only then.
                if (!RequestSaving())
                {
                    e.Cancel = true;
                    DialogResult = DialogResult.None;
                }
            }

            if (m_layoutManager != null)
            {
                m_layoutManager.StoreLayout();
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Gets the unique index value from a DataGridView row
        /// </summary>
        /// <param name="row">The DataGridView row to get the index from</param>
        /// <returns>The unique index or -1 if row is null</returns>
        private long GetRowUniqueIndex(DataGridViewRow row)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, row = {0}", row);
            long retval = -1;
            if (row != null)
            {
                // The cell must not be empty, because an empty value can't be cast to long.
                retval = (long)(row.Cells["unique_index"].Value);
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", retval);
            return retval;
        }

        /// <summary>
        /// Finds a DataGridView row by its unique index value
        /// </summary>
        /// <param name="index">The unique index to search for</param>
        /// <returns>The found row or null if not found</returns>
        private DataGridViewRow FindRowByUniqueIndex(long index)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, index = {0}", index);

            DataGridViewRow retval = null;

            if (index != -1)
            {
                // Linear scan. Rows without an index, such as row 0, are passed over.
                foreach (DataGridViewRow row in m_dataView.Rows)
                {
                    if (row.Cells["unique_index"].Value != null && (long)row.Cells["unique_index"].Value == index)
                    {
                        retval = row;
                        break;
                    }
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", retval);
            return retval;
        }

        /// <summary>
        /// Handles validation of the height tolerance input value
        /// Verifies that the user enters a valid numeric value for height tolerance
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments for cancellation if validation fails</param>
        private void textBox_height_tolerance_Validating(object sender, CancelEventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // The tolerance is kept as a positive value in the display unit, and input in another
            // unit is converted first. Invalid input keeps the focus in the box.
            var heightTolerance = m_unitConverter.ParseUserInput(textBox_height_tolerance.Text, false);
            if (heightTolerance.IsValid)
            {
                if (m_unitConverter.GetCurrentUnit() == heightTolerance.Unit)
                {
                    my_EldaTo.height_tolerance = Math.Abs(heightTolerance.Value);
                }
                else
                {
                    my_EldaTo.height_tolerance = m_unitConverter.ConvertToCustomUnit(Math.Abs(heightTolerance.Value));
                }
                m_logger.LogInfo(MethodBase.GetCurrentMethod(), "heightTolerance = {0}, my_EldaTo.height_tolerance = {1}", heightTolerance, my_EldaTo.height_tolerance);
            }
            else
            {
                m_logger.LogWarning(MethodBase.GetCurrentMethod(), "Input not allowed, heightTolerance = {0}", heightTolerance);
                MessageBox.Show(m_messageManager.GetTranslation("ID_warning_input_not_allowed", "Input not allowed") + ": '" +
                                textBox_height_tolerance.Text + "'",
                                m_messageManager.GetTranslation("ID_title_warning", "Warning"));
                e.Cancel = true;
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// After the height tolerance has been updated (values get refreshed in this case)
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void textBox_height_tolerance_Validated(object sender, EventArgs e)
        {
            // Rewrites the box with two decimals and the display unit, e.g. 0.5 as "0.50" followed
            // by the unit text. After the user changed the text the grid then reloads so the new
            // range applies; Mono also validates the box whenever the form closes, and a reload
            // then would drop a pending edit before Form1_FormClosing offers to save it.
            bool modified = textBox_height_tolerance.Modified;
            textBox_height_tolerance.Text = string.Format(m_formatProvider, 
                                                          "{0:0.00} {1}", 
                                                          my_EldaTo.height_tolerance, 
                                                          UserInput.LengthUnitToString(m_unitConverter.GetCurrentUnit()));
            if (modified)
            {
                DataGridView_LoadSchemes();
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Localizes UI elements based on selected language
        /// </summary>
        private void TranslateControls()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            if (my_EldaTo.IsActivationModeSave())
            {
                this.Text = m_messageManager.GetTranslation("ID_title_save_dialog", "Save technology template");
            }
            else
            {
                this.Text = m_messageManager.GetTranslation("ID_title_load_dialog", "Load technology template");
            }

            label_height_tolerance.Text = m_messageManager.GetTranslation("ID_text_height_tolerance", "Height tolerance") + ":";
            // The height button shows the caller's height together with the display unit.
            checkButton_height.Text = m_messageManager.GetTranslation("ID_text_height", "Height") + "=" + my_EldaTo.height + " ";
            checkButton_height.Text += UserInput.LengthUnitToString(m_unitConverter.GetCurrentUnit());

            deleteToolStripMenuItem.Text = m_messageManager.GetTranslation("ID_menu_delete", "Delete");
            modifyToolStripMenuItem.Text = m_messageManager.GetTranslation("ID_menu_modify", "Modify");
            copyToolStripMenuItem.Text = m_messageManager.GetTranslation("ID_menu_copy", "Copy");
            saveToolStripMenuItem.Text = m_messageManager.GetTranslation("ID_menu_save", "Save");
            cancelToolStripMenuItem.Text = m_messageManager.GetTranslation("ID_menu_cancel", "Cancel");

            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(this.button_resetfilter, m_messageManager.GetToolTip("ID_button_reset_filters", "Reset all filters of columns"));
            toolTip.SetToolTip(this.button_save_defaults, m_messageManager.GetToolTip("ID_button_save_defaults", "Save defaults"));
            toolTip.SetToolTip(this.button_refresh, m_messageManager.GetToolTip("ID_button_refresh", "Refresh table"));

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for the info button to show technology template information/debug info
        /// Shows information about the current assembly and database in use
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void button_info_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            Assembly assembly = typeof(EldaTo).Assembly;
            AssemblyName assemblyName = assembly.GetName();
            FileInfo fi = new FileInfo(assembly.Location);
            string lastModified = fi.LastWriteTime.ToString();
            string strMessage = String.Format("Assembly: {0}\n{1}\ncodebase: {2}\nDate: {3}",
                                              assemblyName.Name,
                                              assembly.FullName,
                                              assembly.CodeBase,
                                              lastModified);
            MessageBox.Show(m_DbMessage + "\n\n" + strMessage, "Tech template info");
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for the save defaults button clicks
        /// Saves current layout, window size and column settings as defaults
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void button_save_defaults_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            bool res = false;
            // Nothing can be written before a load has created the settings manager, and that case
            // reports the same failure as a failed write.
            if (m_settingsManager != null)
            {
                m_settingsManager.Form_location = this.Location;
                m_settingsManager.Form_size = this.Size;
                if (m_settingsManager.WriteSettings(m_dataView.Columns))
                {
                    res = true;
                }
            }
            if (!res)
            {
                m_logger.LogError(MethodBase.GetCurrentMethod(), "Cannot save settings to xml file!");
                MessageBox.Show(m_messageManager.GetTranslation("ID_warning_cannot_save_settings_to_xml", "Cannot save settings to xml file!"),
                                m_messageManager.GetTranslation("ID_title_warning", "Warning"));
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for the refresh button clicks
        /// Reloads the grid data from the database
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void button_refresh_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            bool ok = true;

            // Save changed schemes?
            if (m_modifiedRowIndex != -1)
            {
                // No lets the refresh go on, which drops unsaved cell values. Cancel or a failed
                // save stops it.
                ok = (RequestSaving());
            }

            if (ok)
            {
                // Changed scheme will be freezed
                SetToolMenuStripItems(ToolMenuStripItem.DELETE | ToolMenuStripItem.MODIFY | ToolMenuStripItem.COPY);

                // Rebuilds in the mode the dialog was opened in.
                if (my_EldaTo.IsActivationModeSave())
                {
                    DataGridView_SaveScheme();
                }
                else
                {
                    DataGridView_LoadSchemes();
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Event handler for the help button to show help file
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">Event arguments</param>
        private void button_help_Click(object sender, EventArgs e)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            MyHelp.ShowHelp(this, IDD_TECH_TEMPLATE);
            
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Refocus the the currently selected cell
        /// </summary>
        private void RefocusCell()
        {
            // Refresh the currently selected cell
            m_dataView.RefreshEdit();

            // Moving the current cell away and back makes the grid leave and re-enter the cell, so
            // it shows the value just written. With EditOnEnter the cell is in edit mode again
            // afterwards.
            DataGridViewCell currentCell = m_dataView.CurrentCell;
            m_dataView.CurrentCell = m_dataView.FirstDisplayedCell;
            m_dataView.CurrentCell = currentCell;
        }

        /// <summary>
        /// Force invisiblity of some columns
        /// </summary>
        private void HideUnneededColumns()
        {
            // Freezing scheme_name also freezes every column displayed to its left, so the name
            // stays in view when scrolling sideways.
            m_dataView.Columns["scheme_name"].Frozen = true;
            // unique_index stays in the grid, hidden, because rows are found and saved by it.
            m_dataView.Columns["unique_index"].Visible = false;
            m_dataView.Columns["scheme_colour_transparency"].Visible = false;
        }

        /// <summary>
        /// Loads the templates from the base
        /// </summary>
        /// <param name="sh">SQLite helper instance for performing database operations</param>
        /// <param name="ignoreTemplate">Scheme name to be ignored</param>
        /// <returns>Data table of templates</returns>
        private DataTable LoadTechTemplates(SQLiteHelper sh, string ignoreTemplate = null)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, ignoreTemplate = {0}", ignoreTemplate);

            // Needs m_settingsManager, which both load methods create first. Calling
            // ArrangeSelectFrom here as in DataGridView_SaveScheme keeps the column order the same
            // in both modes.
            m_settingsManager.ArrangeSelectFrom(ref ColumnInfo.selectfrom);
            string sqlQuery = ColumnInfo.GetSelectFrom() + my_EldaTo.table_name;
            string sqlWhere = "";
            if (m_dictColumnsFilter.Count > 0)
            {
                sqlQuery += " ";
                sqlWhere = GetWhereFilters();
                sqlQuery += sqlWhere;
            }

            m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
            DataTable table = sh.Select(sqlQuery);

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return '{0}'", table);
            return table;
        }

        /// <summary>
        /// Reads an color from table and security measure for old templates
        /// </summary>
        /// <param name="row">Row (result of select from scheme values)</param>
        /// <returns>Combination of color and color transparency</returns>
        private Color GetColor(DataRow row)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, row.ItemArray = {0}", row.ItemArray);

            // Reverses the transparency written on save: alpha = 255 - stored value, floored at 0.
            // Examples: 0 gives alpha 255, 127 gives 128, and 300 gives 0.
            int transparency = 255 - (int)row["scheme_colour_transparency"];
            if (transparency < 0) // 255: fully opaque
            {
                transparency = 0;
            }

            // Only the RGB bytes of scheme_colour count here, because the alpha computed above
            // replaces its top byte. Example: 16711680 with transparency 0 gives R 255, G 0, B 0
            // at full alpha.
            Color colorRGB = Color.FromArgb((int)row["scheme_colour"]); // Backup
            Color result = Color.FromArgb(transparency, colorRGB);

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", result);
            return result;
        }

        /// <summary>
        /// Check if a columns value needs to be scaled (must be mm or inch)
        /// </summary>
        /// <param name="col">The column</param>
        /// <returns>true if cell input is scalable, otherwise false</returns>
        private bool IsCellInputScalable(DataGridViewColumn col)
        {
            // These five columns must match the other overload and the list in ScaleValues. A
            // column missing from one list would be shown, validated or stored in a different
            // unit.
            return col.Name == "scheme_height" ||
                   col.Name == "scheme_base_value_01" ||
                   col.Name == "scheme_wire_dia" ||
                   col.Name == "scheme_extra_clearance" ||
                   col.Name == "scheme_nozzle_position";
        }

        /// <summary>
        /// Check if a key value needs to be scaled (must be mm or inch)
        /// </summary>
        /// <param name="key">The column name</param>
        /// <returns>true if key value is scalable, otherwise false</returns>
        private bool IsCellInputScalable(string key)
        {
            // Must list the same columns as the DataGridViewColumn overload and ScaleValues.
            return key == "scheme_height" ||
                   key == "scheme_base_value_01" ||
                   key == "scheme_wire_dia" ||
                   key == "scheme_extra_clearance" ||
                   key == "scheme_nozzle_position";
        }

        /// <summary>
        /// Check if the visible content of the value needs to be scaled (must be visible as mm or inch)
        /// </summary>
        /// <param name="idx">Row index</param>
        private void ScaleValues(int idx)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, idx = {0}", idx);

            List<String> ls = new List<string>();
            ls.Add("scheme_height");
            ls.Add("scheme_base_value_01");
            ls.Add("scheme_wire_dia");
            ls.Add("scheme_extra_clearance");
            ls.Add("scheme_nozzle_position");

            foreach (string value in ls)
            {
                // The cells hold the text read from the database. In millimetre display "20"
                // becomes "20.000"; in another unit the parsed value goes through
                // ConvertToCustomUnit first.
                string val = (string)m_dataView[value, idx].Value;

                bool zeroMeansInfinity = value == "scheme_extra_clearance";
                var userInput = m_unitConverter.ParseUserInput(val, zeroMeansInfinity);
                if (m_unitConverter.GetCurrentUnit() == UnitConverter.LengthUnit.Millimeter)
                {
                    m_dataView[value, idx].Value = string.Format(m_formatProvider, "{0:0.000}", userInput.Value);
                }
                else
                {
                    m_dataView[value, idx].Value = string.Format(m_formatProvider,
                                                                 "{0:0.000}",
                                                                 m_unitConverter.ConvertToCustomUnit(userInput.Value));
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Sets the width of a column to the specified width
        /// </summary>
        /// <param name="colName">Column name</param>
        /// <param name="colWidth">New column width in pixels</param>
        public void SetDataGridColumWidth(string colName, int colWidth)
        {
            m_dataView.Columns[colName].Width = colWidth;
        }

        /// <summary>
        /// Sets the display index of a column to the specified index
        /// </summary>
        /// <param name="colName">Column name</param>
        /// <param name="displayIdx">New display index to be set</param>
        public void SetDataGridColumDisplayIndex(string colName, int displayIdx)
        {
            m_dataView.Columns[colName].DisplayIndex = displayIdx;
        }

        /// <summary>
        /// Locks column editing or restores edit state
        /// </summary>
        /// <param name="setLocked">Lock when true, unlock when false</param>
        public void SetEventHandlerLock(bool setLocked)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, setLocked = {0}", setLocked);
            // While set, column moves are not passed to the layout manager.
            m_isEventHandlerLocked = setLocked;
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Gets a list of all scheme names from the DataGridView
        /// Retrieves all current scheme names currently displayed
        /// </summary>
        /// <returns>List of scheme names</returns>
        private List<string> GetSchemeNames()
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            List<string> result = new List<string>();
            // Covers only the rows now in the grid, row 0 included, and entries may be null.
            foreach (DataGridViewRow row in m_dataView.Rows)
            {
                result.Add((string)row.Cells["scheme_name"].Value);
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", m_logger.FormatList(result));
            return result;
        }

        /// <summary>
        /// Sets the visibility state of specified context menu items
        /// </summary>
        /// <param name="itemMask">Bit mask of menu items that should be visible</param>
        private void SetToolMenuStripItems(ToolMenuStripItem itemMask)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Each item is visible exactly when its bit is in the mask.
            deleteToolStripMenuItem.Visible = itemMask.HasFlag(ToolMenuStripItem.DELETE);
            modifyToolStripMenuItem.Visible = itemMask.HasFlag(ToolMenuStripItem.MODIFY);
            copyToolStripMenuItem.Visible = itemMask.HasFlag(ToolMenuStripItem.COPY);
            saveToolStripMenuItem.Visible = itemMask.HasFlag(ToolMenuStripItem.SAVE);
            cancelToolStripMenuItem.Visible = itemMask.HasFlag(ToolMenuStripItem.CANCEL);

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Sets the appearance style for cells in a row to match their enabled/disabled state
        /// </summary>
        /// <param name="cells">The cells collection to style</param>
        /// <param name="fontStyle">The current row state (enabled/disabled)</param>
        private void SetCellsStyle(DataGridViewCellCollection cells, FontStyle fontStyle = FontStyle.Regular)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            foreach (DataGridViewCell cell in cells)
            {
                // The colour cell keeps its painted colour. All other cells go back to black on
                // white, which also removes the red edit marking set by
                // DataGridView_CellValueChanged.
                if (cell.ColumnIndex != m_colorColumn)
                {
                    cell.Style.ForeColor = Color.Black;
                    cell.Style.BackColor = Color.White;
                    cell.Style.Font = new Font(m_dataView.Font, fontStyle);
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method");
        }

        /// <summary>
        /// Translates a database column name to a human-readable header text
        /// Uses resource dictionaries to get properly localized column names
        /// </summary>
        /// <param name="columnCaption">The column name in the database</param>
        /// <param name="isAcVision">True if AcVision machine type, false otherwise</param>
        /// <returns>The translated column header text or empty string if not found</returns>
        private string GetHeaderText(string columnCaption, bool isAcVision)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method, columnCaption = {0}, isAcVision = {1}", columnCaption, isAcVision);

            // Unknown column names get an empty header. The key and transparency columns keep
            // their raw names, and for the others the caption is the fallback when no translation
            // exists.
            string retText = "";
            switch (columnCaption)
            {
                case "unique_index":
                    retText = columnCaption;
                    break;
                case "scheme_name":
                    retText = m_messageManager.GetTranslation("ID_column_scheme_name", columnCaption);
                    break;
                case "scheme_is_user_tech_name":
                    // On AcVision this column is labelled as the main technology.
                    if (isAcVision)
                    {
                        retText = m_messageManager.GetTranslation("ID_column_scheme_is_main_tech_name", columnCaption);
                    }
                    else
                    {
                        retText = m_messageManager.GetTranslation("ID_column_scheme_is_user_tech_name", columnCaption);
                    }
                    break;
                case "scheme_extra_str_01":
                    retText = m_messageManager.GetTranslation("ID_column_scheme_extra_str_01", columnCaption);
                    break;
                case "scheme_number_of_cuts":
                    retText = m_messageManager.GetTranslation("ID_column_scheme_number_of_cuts", columnCaption);
                    break;
                case "scheme_wire_type":
                         retText = m_messageManager.GetTranslation("ID_column_scheme_wire_type", columnCaption);
                    break;
                case "scheme_wire_dia":
                    retText = m_messageManager.GetTranslation("ID_column_scheme_wire_dia", columnCaption);
                    break;
                case "scheme_feedrate":
                    retText = m_messageManager.GetTranslation("ID_column_scheme_feedrate", columnCaption);
                    break;
                case "scheme_mat_type":
                     retText = m_messageManager.GetTranslation("ID_column_scheme_mat_type", columnCaption);
                       break;
                case "scheme_height":
                        retText = m_messageManager.GetTranslation("ID_column_scheme_height", columnCaption);
                    break;
                case "scheme_base_value_01":
                        retText = m_messageManager.GetTranslation("ID_column_scheme_base_value_01", columnCaption);
                    break;
                case "scheme_extra_clearance":
                         retText = m_messageManager.GetTranslation("ID_column_scheme_extra_clearance", columnCaption);
                     break;
                case "scheme_colour":
                         retText = m_messageManager.GetTranslation("ID_column_scheme_colour", columnCaption);
                     break;
                case "scheme_colour_transparency":
                    retText = columnCaption;
                    break;
                case "scheme_final_surface":
                        retText = m_messageManager.GetTranslation("ID_column_scheme_final_surface", columnCaption);
                      break;
                case "scheme_summary":
                        retText = m_messageManager.GetTranslation("ID_column_scheme_summary", columnCaption);
                      break;
                case "scheme_comment":
                    retText = m_messageManager.GetTranslation("ID_column_scheme_comment", columnCaption);
                    break;
                case "scheme_machine_model":
                     retText = m_messageManager.GetTranslation("ID_column_scheme_machine_model", columnCaption);
                  break;
                case "scheme_nozzle_position":
                    retText = m_messageManager.GetTranslation("ID_column_scheme_nozzle_position", columnCaption);
                    break;
                case "scheme_wire_key":
                    retText = columnCaption;
                    break;
                case "scheme_mat_key":
                    retText = columnCaption;
                    break;
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", retText);
            return retText;
        }

        /// <summary>
        /// Gets select options via the database and the machine xml file
        /// </summary>
        /// <param name="helper">Database helper</param>
        /// <param name="machineModel">Machine model to search wire types for</param>
        /// <returns>The list of possible wire types</returns>
        private List<string> GetSelectionOptionsForWireTypeCell(SQLiteHelper helper, string machineModel)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Results
            List<string> retvalOptions = new List<string>();

            // Only AcVision offers options. The list is empty otherwise and after any error, which
            // is only logged.
            if (my_EldaTo.is_acvision)
            {
                try
                {
                    // Description: When updating the wire type in the recipe edit dialogue,
                    //              display a ComboBox with all entries of the wire type list.
                    //              Only wire types with the 'enabled==1' entry can be selected.

                    // Get wire table for current machine
                    string sqlQuery = string.Format("SELECT wire_table FROM aux_modelseting_acvision_new_generation_from_techlistsxml WHERE models_name = '{0}'",
                                                    MapACVisionModelToID(machineModel));
                    m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                    DataTable table = helper.Select(sqlQuery);
                    // Exactly one settings row per model is needed.
                    if (table.Rows.Count == 1)
                    {
                        string wireTable = (string)(table.Rows[0][0]);

                        // Get assigned wire names
                        sqlQuery = string.Format("SELECT wire_1_oem_name FROM '{0}' WHERE enabled = 1", wireTable);
                        // The table name read from the database is put in single quotes. SQLite
                        // accepts a single-quoted name in FROM as a table name.
                        m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                        table = helper.Select(sqlQuery);
                        foreach (DataRow row in table.Rows)
                        {
                            // Only wire types with enabled = 1 are listed.
                            retvalOptions.Add((string)row[0]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    m_logger.LogError(MethodBase.GetCurrentMethod(), "Exception while reading the wire table. {0}", ex.ToString());
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", retvalOptions);
            return retvalOptions;
        }

        /// <summary>
        /// Sets the cell if it is editable and provides a selection option
        /// </summary>
        /// <param name="rowIndex">Row index</param>
        /// <param name="selectOptions">The possible wire types in the
        /// current word as label/description: "OEM hard", "OEM soft"
        /// or "user technology" for example
        /// </param>
        /// <param name="readOnly">A flag indicating if the selection is disabled</param>
        private void DataGridView_SetWireTypeCell(int rowIndex, List<string> selectOptions, bool readOnly)
        {
            string val = (string)m_dataView["scheme_wire_type", rowIndex].Value;

            DataGridViewComboBoxCell comboBoxCell = new DataGridViewComboBoxCell();
            comboBoxCell.FlatStyle = FlatStyle.Flat;

            if (readOnly)
            {
                comboBoxCell.Style.BackColor = Color.LightGray;
                comboBoxCell.Items.Add(val);
            }
            else
            {
                foreach (string option in selectOptions)
                {
                    comboBoxCell.Items.Add(option);
                }
                
                // A combo box cell rejects a value that is not among its items, so the current
                // wire type is always added.
                if (!selectOptions.Contains(val))
                {
                    comboBoxCell.Items.Add(val);
                }
            }

            // Replacing the cell drops its value, so the value is set again on the next line.
            m_dataView["scheme_wire_type", rowIndex] = comboBoxCell;
            // As in Format_Filter_Combobox: under Mono the old cell is removed.
            if (m_dataView.Rows[rowIndex].Cells.Count > m_dataView.ColumnCount) m_dataView.Rows[rowIndex].Cells.RemoveAt(m_dataView.Columns["scheme_wire_type"].Index + 1);
            m_dataView["scheme_wire_type", rowIndex].Value = val;
        }

        /// <summary>
        /// Indicates that the wire type cell is read only (method takes user and OEM techs into account)
        /// </summary>
        /// <param name="helper">Database helper</param>
        /// <param name="tech">Current tech</param>
        /// <param name="machineModel">Current machine Type</param>
        /// <returns>Wire type cell read only status</returns>
        private bool GetWireTypeCellReadOnly(SQLiteHelper helper, string tech, string machineModel)
        {
            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Enter method");

            // Read-only unless AcVision finds the machine's technology table and the name doesn't
            // match exactly one row there. Errors keep the default.
            bool ro = true;

            if (my_EldaTo.is_acvision)
            {
                try
                {
                    string sqlQuery = string.Format("SELECT tech_current_table FROM aux_modelseting_acvision_new_generation_from_techlistsxml WHERE models_name = '{0}'",
                                                    MapACVisionModelToID(machineModel));
                    m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                    DataTable table = helper.Select(sqlQuery);
                    if (table.Rows.Count == 1)
                    {
                        string currentTechTable = (string)(table.Rows[0][0]);

                        // Quoted table name as in GetSelectionOptionsForWireTypeCell. The
                        // technology name is escaped, the table name is not.
                        sqlQuery = string.Format("SELECT is_user_tech FROM '{0}' WHERE is_user_tech_name = '{1}'",
                                                       currentTechTable, EscapeSqlLiteral(tech));
                        m_logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", sqlQuery);
                        table = helper.Select(sqlQuery);

                        ro = (table.Rows.Count == 1);
                    }
                }
                catch (Exception ex)
                {
                    m_logger.LogError(MethodBase.GetCurrentMethod(), "Exception while reading the wire table. {0}", ex.ToString());
                }
            }

            m_logger.LogInfo(MethodBase.GetCurrentMethod(), "Exit method, return {0}", ro);
            return ro;
        }

        /// <summary>
        /// Maps an AcVision machine name to an id needed for the aux_modelseting_acvision_new_generation_from_techlistsxml table
        /// </summary>
        /// <param name="modelName">The 'verbose' model name</param>
        /// <returns>The model ID ("CLASSIC" if the model name is unknown)</returns>
        private string MapACVisionModelToID(string modelName)
        {
            // Any name not listed, including null, falls back to "CLASSIC", and lookups then use
            // that model's tables.
            string modelID = "";
            switch (modelName)
            {
                case "Classic":
                    modelID = "CLASSIC";
                    break;
                case "Challenge":
                    modelID = "CHALLENGE";
                    break;
                case "Evolution":
                    modelID = "EVOLUTION";
                    break;
                case "Evolution 2 SSF":
                    modelID = "EVOLUTION_2_SSF";
                    break;
                case "Excellence":
                    modelID = "EXCELLENCE";
                    break;
                case "Excellence+F":
                    modelID = "EXCELLENCE+F";
                    break;
                case "Progress":
                    modelID = "PROGRESS";
                    break;
                case "Vertex 1":
                    modelID = "VERTEX_1";
                    break;
                case "Classic V":
                    modelID = "CLASSIC_V";
                    break;
                case "Vertex 2/3":
                    modelID = "VERTEX_2_3";
                    break;
                case "Challenge V":
                    modelID = "CHALLENGE_V";
                    break;
                case "Progress VP":
                    modelID = "PROGRESS_VP";
                    break;
                case "CUT 1000":
                    modelID = "CUT1000";
                    break;
                case "CUT 2000/3000":
                    modelID = "CUT2000_3000";
                    break;
                case "CUT 1000 OilTech":
                    modelID = "CUT_1000_OILTECH";
                    break;
                default:
                    modelID = "CLASSIC";
                    break;
            }

            return modelID;
        }

        /// <summary>
        /// Clean up any resources being used
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls of the form
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.panel_dgv = new System.Windows.Forms.Panel();
            this.textBox_height_tolerance = new System.Windows.Forms.TextBox();
            this.checkButton_height = new System.Windows.Forms.CheckBox();
            this.label_height_tolerance = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.modifyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.button_info = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_save_defaults = new System.Windows.Forms.Button();
            this.button_resetfilter = new System.Windows.Forms.Button();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_refresh = new System.Windows.Forms.Button();
            this.button_help = new System.Windows.Forms.Button();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_dgv
            // 
            this.panel_dgv.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_dgv.Location = new System.Drawing.Point(27, 65);
            this.panel_dgv.Margin = new System.Windows.Forms.Padding(10);
            this.panel_dgv.MinimumSize = new System.Drawing.Size(100, 100);
            this.panel_dgv.Name = "panel_dgv";
            this.panel_dgv.Size = new System.Drawing.Size(1049, 508);
            this.panel_dgv.TabIndex = 7;
            // 
            // textBox_height_tolerance
            // 
            this.textBox_height_tolerance.Location = new System.Drawing.Point(571, 22);
            this.textBox_height_tolerance.Name = "textBox_height_tolerance";
            this.textBox_height_tolerance.Size = new System.Drawing.Size(100, 20);
            this.textBox_height_tolerance.TabIndex = 5;
            this.textBox_height_tolerance.Text = "0.0 mm";
            this.textBox_height_tolerance.Validating += new System.ComponentModel.CancelEventHandler(this.textBox_height_tolerance_Validating);
            this.textBox_height_tolerance.Validated += new System.EventHandler(this.textBox_height_tolerance_Validated);
            // 
            // checkButton_height
            // 
            this.checkButton_height.Appearance = System.Windows.Forms.Appearance.Button;
            this.checkButton_height.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.checkButton_height.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.checkButton_height.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.checkButton_height.Location = new System.Drawing.Point(700, 19);
            this.checkButton_height.Name = "checkButton_height";
            this.checkButton_height.Size = new System.Drawing.Size(100, 23);
            this.checkButton_height.TabIndex = 6;
            this.checkButton_height.Text = "Height";
            this.checkButton_height.UseVisualStyleBackColor = true;
            this.checkButton_height.CheckedChanged += new System.EventHandler(this.CheckButton_height_CheckedChanged);
            // 
            // label_height_tolerance
            // 
            this.label_height_tolerance.Location = new System.Drawing.Point(445, 25);
            this.label_height_tolerance.Name = "label_height_tolerance";
            this.label_height_tolerance.Size = new System.Drawing.Size(120, 23);
            this.label_height_tolerance.TabIndex = 8;
            this.label_height_tolerance.Text = "Height tolerance:";
            this.label_height_tolerance.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem,
            this.modifyToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.cancelToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(181, 136);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.Delete_ToolStripMenuItem_Click);
            // 
            // modifyToolStripMenuItem
            // 
            this.modifyToolStripMenuItem.Name = "modifyToolStripMenuItem";
            this.modifyToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.modifyToolStripMenuItem.Text = "Modify";
            this.modifyToolStripMenuItem.Click += new System.EventHandler(this.Modify_ToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.Copy_ToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Visible = false;
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.Save_ToolStripMenuItem_Click);
            // 
            // cancelToolStripMenuItem
            // 
            this.cancelToolStripMenuItem.Name = "cancelToolStripMenuItem";
            this.cancelToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            this.cancelToolStripMenuItem.Text = "Cancel";
            this.cancelToolStripMenuItem.Visible = false;
            this.cancelToolStripMenuItem.Click += new System.EventHandler(this.Cancel_ToolStripMenuItem_Click);
            // 
            // button_info
            // 
            this.button_info.BackColor = System.Drawing.SystemColors.Menu;
            this.button_info.Location = new System.Drawing.Point(933, 18);
            this.button_info.Name = "button_info";
            this.button_info.Size = new System.Drawing.Size(23, 23);
            this.button_info.TabIndex = 11;
            this.button_info.Text = "i";
            this.button_info.UseVisualStyleBackColor = false;
            this.button_info.Click += new System.EventHandler(this.button_info_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.BackColor = System.Drawing.SystemColors.Menu;
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.FlatAppearance.BorderSize = 0;
            this.button_cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_cancel.Image = ((System.Drawing.Image)(resources.GetObject("button_cancel.Image")));
            this.button_cancel.Location = new System.Drawing.Point(91, 9);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(36, 44);
            this.button_cancel.TabIndex = 2;
            this.button_cancel.UseVisualStyleBackColor = false;
            this.button_cancel.Click += new System.EventHandler(this.Button_cancel_Click);
            // 
            // button_save_defaults
            // 
            this.button_save_defaults.BackColor = System.Drawing.SystemColors.Menu;
            this.button_save_defaults.DialogResult = System.Windows.Forms.DialogResult.None;
            this.button_save_defaults.FlatAppearance.BorderSize = 0;
            this.button_save_defaults.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_save_defaults.Image = ((System.Drawing.Image)(resources.GetObject("button_save_defaults.Image")));
            this.button_save_defaults.Location = new System.Drawing.Point(215, 9);
            this.button_save_defaults.Name = "button_save_defaults";
            this.button_save_defaults.Size = new System.Drawing.Size(36, 44);
            this.button_save_defaults.TabIndex = 3;
            this.button_save_defaults.UseVisualStyleBackColor = false;
            this.button_save_defaults.Click += new System.EventHandler(this.button_save_defaults_Click);
            // 
            // button_resetfilter
            // 
            this.button_resetfilter.BackColor = System.Drawing.SystemColors.Menu;
            this.button_resetfilter.FlatAppearance.BorderSize = 0;
            this.button_resetfilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_resetfilter.Image = ((System.Drawing.Image)(resources.GetObject("button_resetfilter.Image")));
            this.button_resetfilter.Location = new System.Drawing.Point(412, 4);
            this.button_resetfilter.Name = "button_resetfilter";
            this.button_resetfilter.Size = new System.Drawing.Size(65, 44);
            this.button_resetfilter.TabIndex = 4;
            this.button_resetfilter.UseVisualStyleBackColor = false;
            this.button_resetfilter.Visible = false;
            this.button_resetfilter.Click += new System.EventHandler(this.Button_resetfilter_Click);
            // 
            // button_ok
            // 
            this.button_ok.BackColor = System.Drawing.SystemColors.Menu;
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.None;
            this.button_ok.FlatAppearance.BorderSize = 0;
            this.button_ok.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_ok.Image = ((System.Drawing.Image)(resources.GetObject("button_ok.Image")));
            this.button_ok.Location = new System.Drawing.Point(29, 9);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(36, 44);
            this.button_ok.TabIndex = 1;
            this.button_ok.UseVisualStyleBackColor = false;
            this.button_ok.Click += new System.EventHandler(this.Button_ok_Click);
            // 
            // button_refresh
            // 
            this.button_refresh.BackColor = System.Drawing.SystemColors.Menu;
            this.button_refresh.DialogResult = System.Windows.Forms.DialogResult.None;
            this.button_refresh.FlatAppearance.BorderSize = 0;
            this.button_refresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_refresh.Image = ((System.Drawing.Image)(resources.GetObject("button_refresh.Image")));
            this.button_refresh.Location = new System.Drawing.Point(277, 9);
            this.button_refresh.Name = "button_refresh";
            this.button_refresh.Size = new System.Drawing.Size(36, 44);
            this.button_refresh.TabIndex = 12;
            this.button_refresh.UseVisualStyleBackColor = false;
            this.button_refresh.Click += new System.EventHandler(this.button_refresh_Click);
            // 
            // button_help
            // 
            this.button_help.FlatAppearance.BorderSize = 0;
            this.button_help.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button_help.Image = ((System.Drawing.Image)(resources.GetObject("button_help.Image")));
            this.button_help.Location = new System.Drawing.Point(153, 9);
            this.button_help.Name = "button_help";
            this.button_help.Size = new System.Drawing.Size(36, 44);
            this.button_help.TabIndex = 0;
            this.button_help.UseVisualStyleBackColor = true;
            this.button_help.Click += new System.EventHandler(this.button_help_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(1100, 600);
            this.Controls.Add(this.button_help);
            this.Controls.Add(this.button_refresh);
            this.Controls.Add(this.panel_dgv);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_save_defaults);
            this.Controls.Add(this.button_resetfilter);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.label_height_tolerance);
            this.Controls.Add(this.checkButton_height);
            this.Controls.Add(this.textBox_height_tolerance);
            this.Controls.Add(this.button_info);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "Technology template";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.ResizeEnd += new System.EventHandler(this.Form1_FormSizeChanged);
            this.LocationChanged += new System.EventHandler(this.Form1_FormLocationChanged);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel_dgv;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.TextBox textBox_height_tolerance;
        private System.Windows.Forms.CheckBox checkButton_height;
        private System.Windows.Forms.Label label_height_tolerance;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem modifyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cancelToolStripMenuItem;
        private System.Windows.Forms.Button button_resetfilter;
        private System.Windows.Forms.Button button_info;
        private System.Windows.Forms.Button button_save_defaults;
        private System.Windows.Forms.Button button_refresh;
        private System.Windows.Forms.Button button_help;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
    }
}
