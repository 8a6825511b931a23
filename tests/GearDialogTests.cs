/*
 * Opens the Gear dialog on an example parameter file through Gear.UserInterface2 and checks the
 * strings it returns for OK, Cancel and invalid input. ShownForm.Work runs the call and hands the
 * shown dialog to the test's action, which edits grid cells and clicks buttons. The parameter,
 * layout, geometry and error strings pass in and out by reference and are copied back to the
 * caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    public class GearDialogTests
    {
        /// <summary>
        /// The example file is reached by climbing four folders up from the test binaries' base
        /// directory.
        /// </summary>
        private static readonly string ExampleParameters = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "Gear", "example", "gear.xml"));

        /// <summary>
        /// Runs UserInterface on the example's parameters; act works the dialog once it is shown.
        /// </summary>
        private static bool UserInterface(Action<Gear.dlgGear> act, out string xmlParameter, out string xmlLayout, out string xmlGeometry, out string error)
        {
            xmlParameter = ExampleParameters;
            xmlLayout = "<Layout x=\"40\" y=\"30\" width=\"700\" height=\"420\" />";
            xmlGeometry = "";
            error = "";
            // Out parameters cannot be used inside a lambda, so the call works on locals that are
            // copied out afterwards.
            string p = xmlParameter, l = xmlLayout, g = xmlGeometry, err = error;
            bool ok = false;
            ShownForm.Work(() => ok = new Gear.Gear().UserInterface2(AppDomain.CurrentDomain.BaseDirectory, "US", ref p, ref l, ref g, ref err), act);
            xmlParameter = p;
            xmlLayout = l;
            xmlGeometry = g;
            error = err;
            return ok;
        }

        private static T Find<T>(Form dlg, string name) where T : Control
        {
            return (T)dlg.Controls.Find(name, true).Single();
        }

        private static void Edit(Form dlg, string name, string value)
        {
            var grid = Find<DataGridView>(dlg, "m_Grid");
            // Parameter rows are found by the name in their Tag; cell 1 holds the value.
            grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Tag == name).Cells[1].Value = value;
        }

        [Fact]
        public void UserInterface_EditAndOk_PassesEditedParametersAndGeometryBack()
        {
            bool ok = UserInterface(dlg =>
            {
                Edit(dlg, "z", "30");
                Find<Button>(dlg, "m_btnOk").PerformClick();
            }, out string xmlParameter, out string xmlLayout, out string xmlGeometry, out string error);

            Assert.True(ok);
            Assert.Equal("", error);
            Assert.Contains("name=\"z\" value=\"30\"", xmlParameter);
            // d is recomputed as 60 for the 30 teeth, which fits a module of 2, while z keeps the
            // edited 30.
            Assert.Contains("name=\"d\" value=\"60\"", xmlParameter);
            // Each tooth has a tip arc and a root arc, so 30 teeth give 60 "<Arc" tags. Split
            // gives 61 pieces, and 61 / 2 is 30 in integer division.
            Assert.Equal(30, xmlGeometry.Split(new[] { "<Arc" }, StringSplitOptions.None).Length / 2);
            // The layout comes back with the width and height it was given.
            Assert.Contains("width=\"700\" height=\"420\"", xmlLayout);
        }

        [Fact]
        public void UserInterface_Cancel_LeavesStringsAsTheyCame()
        {
            bool ok = UserInterface(dlg =>
            {
                Edit(dlg, "z", "30");
                Find<Button>(dlg, "m_btnCancel").PerformClick();
            }, out string xmlParameter, out string xmlLayout, out string xmlGeometry, out string error);

            Assert.False(ok);
            Assert.Equal(ExampleParameters, xmlParameter);
            Assert.Equal("<Layout x=\"40\" y=\"30\" width=\"700\" height=\"420\" />", xmlLayout);
            Assert.Equal("", xmlGeometry);
            Assert.Equal("", error);
        }

        [Fact]
        public void UserInterface_InvalidEdit_ShowsErrorAndNoGeometry()
        {
            string shown = null;
            bool ok = UserInterface(dlg =>
            {
                Edit(dlg, "z", "2");
                shown = Find<Label>(dlg, "m_lblError").Text;
                Find<Button>(dlg, "m_btnOk").PerformClick();
            }, out string xmlParameter, out _, out string xmlGeometry, out string error);

            // The error label updates as soon as the cell is edited, before OK is clicked.
            Assert.Equal("3: Too few teeth to draw a gear", shown);
            // OK still returns true with invalid input. The error string carries the label's
            // message, and the geometry stays empty.
            Assert.True(ok);
            Assert.Equal(shown, error);
            Assert.Contains("name=\"z\" value=\"2\"", xmlParameter);
            Assert.Equal("", xmlGeometry);
        }
    }
}
