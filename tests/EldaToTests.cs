/*
 * Drives the EldaTo template dialog through the EldaToDialog fixture, which owns a temporary
 * database of three templates, a settings file and optional layout and message files. Each test
 * configures the fixture, then calls Run with a mode and a callback. The callback works the shown
 * form and its grid through the fixture's Column, Click, Type and Menu helpers and copies what it
 * sees into locals. After Run returns, the test checks those locals, the database through Sql, and
 * the fixture's State and Scheme, or the XML files the dialog rewrote. The tests name mode 0 load,
 * 1 save and 2 search, and named arguments such as height, tolerance, diameter, material and
 * answers feed the dialog's inputs and prompt replies.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace Tests
{
    public class EldaToTests
    {
        /// <summary>
        /// Under inch units the 0.25 mm diameter shows as 0.25 / 25.4 = 0.0098, written "0.010",
        /// and the 20 mm height as 0.787. The names keep their millimetre text in both cases.
        /// </summary>
        [Theory]
        [InlineData(0, "0.250", "20.000")]
        [InlineData(1, "0.010", "0.787")]
        public void Load_ListsTemplatesUnderTheirHeadersBelowTheFilterRow(int units, string diameter, string height)
        {
            using (var db = new EldaToDialog { Units = units })
            {
                string[] names = null, diameters = null, heights = null, wires = null;
                bool filterRow = false, cellsInPlace = false, infoShown = false;
                db.Run(0, (form, grid) =>
                {
                    // Checks that the info button lies inside the form's client area, so it is not
                    // laid out off the visible form.
                    infoShown = form.ClientRectangle.Contains(form.Controls.Find("button_info", true).Single().Bounds);
                    names = EldaToDialog.Column(grid, "scheme_name");
                    diameters = EldaToDialog.Column(grid, "scheme_wire_dia");
                    heights = EldaToDialog.Column(grid, "scheme_height");
                    wires = EldaToDialog.Column(grid, "scheme_wire_type");
                    // Grid row 0 is the filter row, whose combo box cell filters by material.
                    // Column returns only the three templates below it.
                    filterRow = grid.Rows[0].Cells["scheme_mat_type"] is DataGridViewComboBoxCell;
                    // Every row must have one cell per column, in column-index order.
                    cellsInPlace = grid.Rows.Cast<DataGridViewRow>().All(r => r.Cells.Count == grid.ColumnCount &&
                                                                              r.Cells.Cast<DataGridViewCell>().Select(c => c.ColumnIndex).SequenceEqual(Enumerable.Range(0, grid.ColumnCount)));
                });

                Assert.Equal(new[] { "Brass_3_0.250_Steel_20.000", "Brass_5_0.250_Steel_40.000", "Coated_3_0.300_Alu_20.500" }, names);
                Assert.Equal(diameter, diameters[0]);
                Assert.Equal(height, heights[0]);
                Assert.Equal(new[] { "Brass", "Brass", "Coated" }, wires);
                Assert.True(filterRow);
                Assert.True(cellsInPlace);
                Assert.True(infoShown);
                // Load closed without OK leaves State 1; the save test's OK gives 0.
                Assert.Equal(1, db.State);
            }
        }

        [Fact]
        public void Filter_NarrowsTheListAndResetRestoresIt()
        {
            using (var db = new EldaToDialog())
            {
                string[] filtered = null, reset = null;
                db.Run(0, (form, grid) =>
                {
                    // Setting the filter cell's value alone narrows the list to the one Alu
                    // template.
                    grid.Rows[0].Cells["scheme_mat_type"].Value = "Alu";
                    filtered = EldaToDialog.Column(grid, "scheme_name");
                    EldaToDialog.Click(form, "button_resetfilter");
                    reset = EldaToDialog.Column(grid, "scheme_name");
                });

                Assert.Equal(new[] { "Coated_3_0.300_Alu_20.500" }, filtered);
                Assert.Equal(3, reset.Length);
            }
        }

        /// <summary>
        /// Height 20.2 with tolerance 0.5 keeps 20.000 (off by 0.2) and 20.500 (off by 0.3) but not
        /// 40.000; with 0.1 none is left.
        /// </summary>
        [Theory]
        [InlineData(0.5, "", new[] { "Brass_3_0.250_Steel_20.000", "Coated_3_0.300_Alu_20.500" })]
        [InlineData(0.1, "", new string[0])]
        // The host's culture writes a decimal comma
        [InlineData(0.5, "de-DE", new[] { "Brass_3_0.250_Steel_20.000", "Coated_3_0.300_Alu_20.500" })]
        public void Search_HeightToleranceKeepsTheRange(double tolerance, string culture, string[] expected)
        {
            CultureInfo before = Thread.CurrentThread.CurrentCulture;
            // An empty culture name gives the invariant culture. "de-DE" checks that the stored
            // "20.000" texts still compare by value when the host writes a decimal comma.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            try
            {
                using (var db = new EldaToDialog())
                {
                    string[] names = null;
                    db.Run(2, (form, grid) => names = EldaToDialog.Column(grid, "scheme_name"), height: "20.2", tolerance: tolerance);

                    Assert.Equal(expected, names);
                }
            }
            finally
            {
                // Restored in finally so later tests, which run one after another, get the culture
                // back even when an assert fails.
                Thread.CurrentThread.CurrentCulture = before;
            }
        }

        [Fact]
        public void Save_BuildsRowZeroFromTheTechnologyAndOkInsertsIt()
        {
            using (var db = new EldaToDialog { UserTechName = "FINE" })
            {
                string name = null, feed = null;
                db.Run(1, (form, grid) =>
                {
                    // In save mode row 0 holds the new template built from the technology and the
                    // diameter, height and material given to Run. Its generated name here is
                    // Brass_5_0.300_Copper_30.000.
                    name = (string)grid["scheme_name", 0].Value;
                    // Read with the invariant culture so the feed rate compares as "2" on any
                    // host.
                    feed = Convert.ToString(grid["scheme_feedrate", 0].Value, System.Globalization.CultureInfo.InvariantCulture);
                    // Leaving the name cell, which was in edit mode before row 0 was filled, keeps the name
                    EldaToDialog.Type(grid, "scheme_comment", 0, "Typed");
                    // OK inserts row 0 as a new database row. The asserts below find it with
                    // unique_index 4, after the three fixture rows.
                    EldaToDialog.Click(form, "button_ok");
                }, diameter: "0.300", height: "30.000", material: "Copper");

                Assert.Equal("Brass_5_0.300_Copper_30.000", name);
                Assert.Equal("2", feed);
                Assert.Equal(0, db.State);
                Assert.Equal("", db.Scheme);
                var row = db.Sql("SELECT * FROM tech_scheme_standard WHERE scheme_name = 'Brass_5_0.300_Copper_30.000'").Rows.Cast<System.Data.DataRow>().Single();
                Assert.Equal(4L, row["unique_index"]);
                Assert.Equal("FINE", row["scheme_is_user_tech_name"]);
                Assert.Equal(5, row["scheme_number_of_cuts"]);
                Assert.Equal("30.000", row["scheme_height"]);
                Assert.Equal("Typed", row["scheme_comment"]);
                // The colour is stored as a 24-bit RGB integer, so the alpha byte of LightGray is
                // masked off before comparing.
                Assert.Equal(Color.LightGray.ToArgb() & 0xffffff, row["scheme_colour"]);
            }
        }

        [Fact]
        public void Save_TemplateWithTheGeneratedNameIsNotListed()
        {
            using (var db = new EldaToDialog { UserTechName = "FINE" })
            {
                // Gives the second fixture template the name that save mode is about to generate.
                // The list then leaves it out and keeps the other two.
                db.Sql("UPDATE tech_scheme_standard SET scheme_name = 'Brass_5_0.300_Copper_30.000' WHERE unique_index = 2");
                string[] names = null;
                db.Run(1, (form, grid) => names = EldaToDialog.Column(grid, "scheme_name"), diameter: "0.300", height: "30.000", material: "Copper");

                Assert.Equal(new[] { "Brass_3_0.250_Steel_20.000", "Coated_3_0.300_Alu_20.500" }, names);
            }
        }

        [Fact]
        public void ModifyAndSave_UpdatesTheRow()
        {
            using (var db = new EldaToDialog())
            {
                string shown = null;
                db.Run(0, (form, grid) =>
                {
                    // Menu opens the context menu on grid row 2 (unique_index 2, below the filter
                    // row and the first template) and clicks modify. It returns the menu so save
                    // can be clicked from it later.
                    ContextMenuStrip menu = EldaToDialog.Menu(grid, 2, "modifyToolStripMenuItem");
                    grid["scheme_comment", 2].Value = "Kept's";
                    grid["scheme_name", 2].Value = "Renamed";
                    // "0.9 in" typed under millimetre units becomes 0.9 × 25.4 = 22.860 in the
                    // cell and in the database.
                    EldaToDialog.Type(grid, "scheme_height", 2, "0.9 in");
                    shown = (string)grid["scheme_height", 2].Value;
                    // Save from the menu writes the edited row back with an update. The apostrophe
                    // in "Kept's" must survive that update.
                    menu.Items["saveToolStripMenuItem"].PerformClick();
                });

                Assert.Equal("22.860", shown);

                var row = db.Sql("SELECT * FROM tech_scheme_standard WHERE unique_index = 2").Rows[0];
                Assert.Equal("Renamed", row["scheme_name"]);
                Assert.Equal("Kept's", row["scheme_comment"]);
                Assert.Equal("22.860", row["scheme_height"]);
                // The colour and transparency come through the update as 65280 and 0.
                Assert.Equal(65280, row["scheme_colour"]);
                Assert.Equal(0, row["scheme_colour_transparency"]);
            }
        }

        [Fact]
        public void Modify_CancelAtTheSavePromptKeepsTheDialogAndTheEdit()
        {
            using (var db = new EldaToDialog())
            {
                bool openAfterClose = false;
                string afterRefresh = null;
                db.Run(0, (form, grid) =>
                {
                    EldaToDialog.Menu(grid, 2, "modifyToolStripMenuItem");
                    grid["scheme_comment", 2].Value = "Pending";
                    // Closed as by the window's close box, then refreshed: Cancel to both prompts
                    form.Close();
                    openAfterClose = form.Visible;
                    EldaToDialog.Click(form, "button_refresh");
                    afterRefresh = (string)grid["scheme_comment", 2].Value;
                    // No drops the edit
                    form.Close();
                }, answers: new[] { DialogResult.Cancel, DialogResult.Cancel, DialogResult.No });

                Assert.True(openAfterClose);
                Assert.Equal("Pending", afterRefresh);
                Assert.Equal(1, db.State);
                Assert.Equal("", db.Sql("SELECT scheme_comment FROM tech_scheme_standard WHERE unique_index = 2").Rows[0][0]);
            }
        }

        [Fact]
        public void Copy_InsertsTheTemplateUnderANewName()
        {
            using (var db = new EldaToDialog())
            {
                string[] names = null;
                bool[] readOnly = null;
                db.Run(0, (form, grid) =>
                {
                    // Copy on row 1 appends a copy named with the next unused suffix, _0, and
                    // inserts it into the database at once.
                    ContextMenuStrip menu = EldaToDialog.Menu(grid, 1, "copyToolStripMenuItem");
                    names = EldaToDialog.Column(grid, "scheme_name");
                    // Skip(1) leaves out the filter row, so the four flags are the three fixture
                    // templates and the copy.
                    readOnly = grid.Rows.Cast<DataGridViewRow>().Skip(1).Select(r => r.ReadOnly).ToArray();
                    // Cancel after copying does not remove the inserted row, which the query below
                    // still finds with index 4.
                    menu.Items["cancelToolStripMenuItem"].PerformClick();
                });

                Assert.Equal("Brass_3_0.250_Steel_20.000_0", names.Last());
                // The copy, and only the copy, is opened for editing
                Assert.Equal(new[] { true, true, true, false }, readOnly);
                var row = db.Sql("SELECT * FROM tech_scheme_standard WHERE scheme_name = 'Brass_3_0.250_Steel_20.000_0'").Rows[0];
                Assert.Equal(4L, row["unique_index"]);
                Assert.Equal("DEF", row["scheme_is_user_tech_name"]);
                Assert.Equal(16711680, row["scheme_colour"]);
            }
        }

        [Fact]
        public void SaveDefaults_SettingsFileIsReadAndRewritten()
        {
            using (var db = new EldaToDialog())
            {
                // Before the dialog opens, the settings file is edited to hide the comment column
                // and to make the summary column read-only at width 123. The first three asserts
                // check that the dialog applied these.
                File.WriteAllText(db.Settings, File.ReadAllText(db.Settings)
                    .Replace("name=\"scheme_comment\" show=\"TRUE\"", "name=\"scheme_comment\" show=\"FALSE\"")
                    .Replace("name=\"scheme_summary\" show=\"TRUE\" readonly=\"FALSE\"", "name=\"scheme_summary\" show=\"TRUE\" readonly=\"TRUE\" width=\"123\""));
                bool commentVisible = true, summaryReadOnly = false;
                int summaryWidth = 0;
                string[] order = null, fileOrder = XDocument.Load(db.Settings).Descendants("TECHTEMPLATECOL").Select(c => (string)c.Attribute("name")).ToArray();
                db.Run(0, (form, grid) =>
                {
                    commentVisible = grid.Columns["scheme_comment"].Visible;
                    summaryReadOnly = grid.Columns["scheme_summary"].ReadOnly;
                    summaryWidth = grid.Columns["scheme_summary"].Width;
                    grid.Columns["scheme_height"].DisplayIndex = 0;
                    // Only columns listed in the settings file are kept, in the grid's display
                    // order after scheme_height was moved to the front.
                    order = grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name).Where(fileOrder.Contains).ToArray();
                    form.Location = new Point(70, 80);
                    // Saving defaults rewrites the settings file with the columns in the new
                    // display order, their show flags and the form position.
                    EldaToDialog.Click(form, "button_save_defaults");
                });

                Assert.False(commentVisible);
                Assert.True(summaryReadOnly);
                Assert.Equal(123, summaryWidth);
                var doc = XDocument.Load(db.Settings);
                var cols = doc.Descendants("TECHTEMPLATECOL").ToList();
                // Makes sure the move really changed the order, so the next assert proves a
                // rewrite rather than an unchanged file.
                Assert.NotEqual(fileOrder, order);
                Assert.Equal(order, cols.Select(c => (string)c.Attribute("name")));
                Assert.Equal("FALSE", (string)cols.Single(c => (string)c.Attribute("name") == "scheme_comment").Attribute("show"));
                Assert.Equal("70", (string)doc.Descendants("POS_X").Single().Attribute("value"));
                Assert.Equal("80", (string)doc.Descendants("POS_Y").Single().Attribute("value"));
            }
        }

        [Fact]
        public void Layout_IsStoredOnCloseAndRestoredOnOpen()
        {
            using (var db = new EldaToDialog())
            {
                // Setting Layout makes the first Run store column widths, display order and form
                // position when it closes, with no save button. The second Run reads them back.
                db.Layout = Path.Combine(db.Folder, "layout.xml");
                int moved = -1;
                db.Run(0, (form, grid) =>
                {
                    grid.Columns["scheme_comment"].Width = 150;
                    grid.Columns["scheme_height"].DisplayIndex = 1;
                    moved = grid.Columns["scheme_height"].DisplayIndex;
                    form.Location = new Point(60, 40);
                });
                int width = 0;
                Point location = Point.Empty;
                db.Run(0, (form, grid) =>
                {
                    width = grid.Columns["scheme_comment"].Width;
                    location = form.Location;
                });

                // Mono's DisplayIndex setter lands one place off, so the order is checked as stored
                var column = XDocument.Load(db.Layout).Descendants("COLUMN").Single(c => (string)c.Attribute("name") == "scheme_height");
                Assert.Equal(moved.ToString(), (string)column.Attribute("displayindex"));
                Assert.Equal(150, width);
                Assert.Equal(new Point(60, 40), location);
            }
        }

        [Fact]
        public void Messages_MissingLanguageFallsBackToEnglish()
        {
            using (var db = new EldaToDialog())
            {
                // Messages are looked up in Folder for the language "deu Deutsch". Only the
                // English file is written, so title and name header come from it.
                db.MessagePath = db.Folder;
                db.Language = "deu Deutsch";
                File.WriteAllText(Path.Combine(db.Folder, "EldaTo(eng English).xml"),
                    "<MESSAGES><MESSAGE IDN=\"ID_title_load_dialog\" TEXT=\"Pick a template\" />" +
                    "<MESSAGE IDN=\"ID_column_scheme_name\" TEXT=\"Name\" /></MESSAGES>");
                string title = null, header = null, other = null;
                db.Run(0, (form, grid) =>
                {
                    title = form.Text;
                    header = grid.Columns["scheme_name"].HeaderText;
                    other = grid.Columns["scheme_height"].HeaderText;
                });

                Assert.Equal("Pick a template", title);
                Assert.Equal("Name", header);
                // A column with no message in either file shows its column name as header.
                Assert.Equal("scheme_height", other);
            }
        }
    }
}
