/*
 * Tests how the host drives EldaTo, one fresh database and dialog per test. Run picks Activate, or
 * ActivateACVision when PocketTechName is non-empty, and hands the shown form and its grid to a
 * callback. The callback reads cells and clicks buttons. Afterwards the test checks the State,
 * Scheme and technology names returned by reference, and the rows written to tech_scheme_standard.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The host's calls: Activate and ActivateACVision with their values, set_color_info, and what
    /// comes back
    /// </summary>
    public class EldaToHostTests
    {
        [Fact]
        public void Search_OpensWithTheCallersHeightDiameterAndColourFilters()
        {
            using (var db = new EldaToDialog())
            {
                string[] names = null;
                bool resetVisible = false;
                // Column skips the grid's first row, so names holds only the rows after it.
                db.Run(2, (form, grid) =>
                {
                    names = EldaToDialog.Column(grid, "scheme_name");
                    resetVisible = form.Controls.Find("button_resetfilter", true).Single().Visible;
                }, diameter: "10.000", height: "20.000", colorFilter: 0x000000FF);

                // Red in the host's 0x00BBGGRR; the green template has the same height
                Assert.Equal(new[] { "Brass_3_0.250_Steel_20.000" }, names);
                Assert.True(resetVisible);
            }
        }

        [Fact]
        public void Load_OkReturnsTheSelectedSchemeAndTechnology()
        {
            using (var db = new EldaToDialog())
            {
                db.Run(0, (form, grid) =>
                {
                    // The expected scheme and technology below are those of grid row 2 in the
                    // example data.
                    EldaToDialog.Select(grid, 2);
                    EldaToDialog.Click(form, "button_ok");
                });

                Assert.Equal(0, db.State);
                Assert.Equal("Brass_5_0.250_Steel_40.000", db.Scheme);
                Assert.Equal("FINE", db.UserTechName);
            }
        }

        [Fact]
        public void Load_OkWithoutASelectedTemplateKeepsTheDialogAndReturnsNothing()
        {
            using (var db = new EldaToDialog())
            {
                bool open = false;
                db.Run(0, (form, grid) =>
                {
                    // With no current cell and no selection, OK has no template to return.
                    grid.CurrentCell = null;
                    grid.ClearSelection();
                    EldaToDialog.Click(form, "button_ok");
                    open = form.Visible;
                    // then closed, as by the window's close box
                });

                // The form is still visible right after OK; Run then closes it, and State comes
                // back as 1 with Scheme left empty.
                Assert.True(open);
                Assert.Equal(1, db.State);
                Assert.Equal("", db.Scheme);
            }
        }

        [Fact]
        public void AcVisionSave_ResolvesOemAndPocketTechnologyAndInserts()
        {
            // A non-empty PocketTechName makes Run call ActivateACVision, and the preset user
            // technology is passed in by reference.
            using (var db = new EldaToDialog { UserTechName = "OEM_HARD", PocketTechName = "POCKET" })
            {
                db.UseSettings("settings_acvision.xml");
                object cuts = null;
                db.Run(1, (form, grid) =>
                {
                    // The cut count is read before typing, so cuts holds the row's starting value,
                    // 2, while the stored row must show the typed 5.
                    cuts = grid["scheme_number_of_cuts", 0].Value;
                    EldaToDialog.Type(grid, "scheme_number_of_cuts", 0, "5");
                    EldaToDialog.Click(form, "button_ok");
                }, diameter: "0.300", height: "25.000", material: "Alu", wire: "Coated");

                Assert.Equal(2, cuts);
                Assert.Equal(0, db.State);
                Assert.Equal("", db.Scheme);
                Assert.Equal("OEM_HARD", db.UserTechName);
                // The row saved on OK is looked up by unique_index 4; its name still carries the
                // starting cut count of 2.
                DataRow row = db.Sql("SELECT * FROM tech_scheme_standard WHERE unique_index = 4").Rows[0];
                Assert.Equal("Coated_2_0.300_Alu_25.000", row["scheme_name"]);
                Assert.Equal("OEM_HARD", row["scheme_is_user_tech_name"]);
                Assert.Equal("POCKET", row["scheme_extra_str_01"]);
                Assert.Equal(5, row["scheme_number_of_cuts"]);
            }
        }

        [Fact]
        public void AcVisionSelect_ReturnsPocketTechnologyAndOffersEnabledWires()
        {
            // PocketTechName starts as "NONE", and the test expects the dialog to return "POCKET"
            // in its place.
            using (var db = new EldaToDialog { PocketTechName = "NONE" })
            {
                db.UseSettings("settings_acvision.xml");
                string[] wires = null;
                bool defReadOnly = false, infoShown = false;
                db.Run(0, (form, grid) =>
                {
                    // The info button must lie inside the form's client area, not merely exist.
                    infoShown = form.ClientRectangle.Contains(form.Controls.Find("button_info", true).Single().Bounds);
                    // FINE is no technology of the machine's table: its wire can be chosen
                    wires = ((DataGridViewComboBoxCell)grid["scheme_wire_type", 2]).Items.Cast<string>().ToArray();
                    // A wire cell offering a single item is counted as not selectable.
                    defReadOnly = ((DataGridViewComboBoxCell)grid["scheme_wire_type", 3]).Items.Count == 1;
                    EldaToDialog.Select(grid, 3);
                    EldaToDialog.Click(form, "button_ok");
                });

                Assert.Equal(new[] { "Brass", "Coated" }, wires);
                Assert.True(defReadOnly);
                Assert.True(infoShown);
                Assert.Equal(0, db.State);
                Assert.Equal("Coated_3_0.300_Alu_20.500", db.Scheme);
                Assert.Equal("DEF", db.UserTechName);
                Assert.Equal("POCKET", db.PocketTechName);
            }
        }

        [Fact]
        public void SetColorInfo_RecoloursTheRowUnderEditWithItsAlpha()
        {
            using (var db = new EldaToDialog())
            {
                Color back = Color.Empty;
                string text = null;
                // whileOpen runs before act, so the colour is already applied to row 0 when act
                // reads it.
                db.Run(1, (form, grid) =>
                {
                    back = grid["scheme_colour", 0].Style.BackColor;
                    text = (string)grid["scheme_colour", 0].Value;
                    EldaToDialog.Click(form, "button_ok");
                }, diameter: "0.300", height: "25.000", whileOpen: elda => elda.set_color_info(55, 10, 200, 30, 5));

                // The alpha of 200 sits in front of the components 10, 200 and 30 from the call.
                Assert.Equal(Color.FromArgb(200, 10, 200, 30), back);
                Assert.Equal("10,200,30 ", text);
                DataRow row = db.Sql("SELECT * FROM tech_scheme_standard WHERE unique_index = 4").Rows[0];
                // The three components are packed as the bytes 0x0A, 0xC8 and 0x1E, that is 10,
                // 200 and 30, and the first argument, 55, is stored as the transparency.
                Assert.Equal(0x0AC81E, row["scheme_colour"]);
                Assert.Equal(55, row["scheme_colour_transparency"]);
            }
        }
    }
}
