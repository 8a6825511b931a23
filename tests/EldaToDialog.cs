using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// A database made from schema.sql and example.sql in a temporary folder, and EldaTo opened on
    /// it the way the host calls it
    /// </summary>
    public class EldaToDialog : IDisposable
    {
        private static readonly string DataDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "EldaTo", "data");

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "eldato-test-" + Guid.NewGuid().ToString("N"));
        public string Database => Path.Combine(Folder, "wire.db");
        public string Settings => Path.Combine(Folder, "settings.xml");
        public string Layout = "";
        public string MessagePath = "";
        public string Language = "eng English";
        public int Units;
        public string MachineModel = "Classic";

        // What Activate returned
        public int State = -1;
        public string Scheme = "";
        public string UserTechName = "DEF";
        public string PocketTechName = "";

        public EldaToDialog()
        {
            Directory.CreateDirectory(Folder);
            File.Copy(Path.Combine(DataDir, "settings.xml"), Settings);
            Sql(File.ReadAllText(Path.Combine(DataDir, "schema.sql")) + File.ReadAllText(Path.Combine(DataDir, "example.sql")));
        }

        public void UseSettings(string name)
        {
            File.Copy(Path.Combine(DataDir, name), Settings, true);
        }

        public DataTable Sql(string sql)
        {
            using (var conn = new SQLiteConnection("data source=" + Database))
            using (var cmd = new SQLiteCommand(sql, conn))
            {
                conn.Open();
                var table = new DataTable();
                using (var reader = cmd.ExecuteReader())
                {
                    table.Load(reader);
                }
                return table;
            }
        }

        /// <summary>
        /// Opens the dialog through Activate (or ActivateACVision with a pocket technology); act
        /// works it once it is shown, and what act leaves open is closed; answers are given, in order,
        /// to the message boxes it shows.
        /// </summary>
        public EldaTo.EldaTo Run(int mode, Action<EldaTo.Form1, DataGridView> act, string diameter = "", string height = "",
                                 int colorFilter = unchecked((int)0xff000000), double tolerance = 0, string material = "Steel",
                                 string wire = "Brass", Action<EldaTo.EldaTo> whileOpen = null, DialogResult[] answers = null)
        {
            var elda = new EldaTo.EldaTo();
            elda.SetupLoggerPaths(Folder, "EldaTo");
            elda.InitValues(Database, "tech_scheme_standard", "std_standard", MachineModel, Settings, Layout,
                            MessagePath, "EldaTo", Language, Units);

            ShownForm.Work<EldaTo.Form1>(() =>
            {
                if (PocketTechName == "")
                {
                    elda.Activate(ref State, ref Scheme, mode, ref UserTechName, diameter, height, 0.0, material, wire, 10000, 1000, colorFilter, tolerance);
                }
                else
                {
                    elda.ActivateACVision(ref State, ref Scheme, mode, ref UserTechName, ref PocketTechName, diameter, height, 0.0, material, wire, 10000, 1000, colorFilter, tolerance);
                }
            }, form =>
            {
                whileOpen?.Invoke(elda);
                act(form, Grid(form));
            }, answers ?? new DialogResult[0]);
            return elda;
        }

        public static DataGridView Grid(Form form)
        {
            return form.Controls.Find("panel_dgv", true).Single().Controls.OfType<DataGridView>().Single();
        }

        public static void Click(Form form, string button)
        {
            ((Button)form.Controls.Find(button, true).Single()).PerformClick();
        }

        /// <summary>
        /// Selects a row and clicks an item of its context menu
        /// </summary>
        public static ContextMenuStrip Menu(DataGridView grid, int row, string item)
        {
            Select(grid, row);
            ContextMenuStrip menu = grid.Rows[row].ContextMenuStrip;
            menu.Items[item].PerformClick();
            return menu;
        }

        /// <summary>
        /// Edits a cell as typing does: makes it current, puts the text into its editor and
        /// leaves it for the row's scheme_name cell
        /// </summary>
        public static void Type(DataGridView grid, string column, int row, string text)
        {
            grid.CurrentCell = grid[column, row];
            grid.BeginEdit(false);
            grid.EditingControl.Text = text;
            grid.CurrentCell = grid["scheme_name", row];
        }

        /// <summary>
        /// Selects a row; as a click does, it first leaves the current cell
        /// </summary>
        public static void Select(DataGridView grid, int row)
        {
            grid.CurrentCell = null;
            grid.ClearSelection();
            grid.Rows[row].Selected = true;
        }

        public static string[] Column(DataGridView grid, string name)
        {
            return grid.Rows.Cast<DataGridViewRow>().Skip(1).Select(r => Convert.ToString(r.Cells[name].Value)).ToArray();
        }

        public void Dispose()
        {
            try
            {
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
