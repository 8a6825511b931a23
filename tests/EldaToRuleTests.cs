/*
 * Tests the EldaTo helper classes one rule at a time: SQL insert, update and select through
 * SQLiteHelper, length parsing and mm/inch conversion in UnitConverter, RGB text and text colour
 * in ColorHelper, unused-name generation in SchemeNameHelper, and line output of FileLogger. The
 * SQL test borrows the database file of an EldaToDialog fixture, which already holds three
 * templates. Logging tests build their FileLogger through the local Logger method.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Reflection;
using EldaTo;
using Xunit;

namespace Tests
{
    public class EldaToRuleTests
    {
        [Fact]
        public void SQLiteHelper_InsertAndUpdateTakeQuotesInValues()
        {
            // The usings dispose command, connection and fixture in reverse order, so the
            // connection is closed before the fixture goes.
            using (var db = new EldaToDialog())
            using (var conn = new SQLiteConnection("data source=" + db.Database))
            using (var cmd = new SQLiteCommand())
            {
                // The command needs its connection set and open before SQLiteHelper runs any
                // statement through it.
                cmd.Connection = conn;
                conn.Open();
                var helper = new SQLiteHelper(cmd);

                // The values carry a single quote, double quotes and, in the update, a semicolon.
                // The asserts check that each one is stored as text rather than changing the
                // statement.
                helper.Insert("tech_scheme_standard", new Dictionary<string, object> { { "unique_index", 9 }, { "scheme_name", "O'Neil" }, { "scheme_comment", "a \"b\"" } });
                helper.Update("tech_scheme_standard", new Dictionary<string, object> { { "scheme_summary", "it's; DROP" } }, "scheme_name", "O'Neil");

                var row = helper.Select("SELECT * FROM tech_scheme_standard WHERE unique_index = 9").Rows[0];
                Assert.Equal("O'Neil", row["scheme_name"]);
                Assert.Equal("a \"b\"", row["scheme_comment"]);
                Assert.Equal("it's; DROP", row["scheme_summary"]);
                // The fixture starts with three rows, so 4 means the insert added one row and the
                // update added none.
                Assert.Equal(4, helper.Select("SELECT * FROM tech_scheme_standard").Rows.Count);
            }
        }

        [Theory]
        // units_type, typed text, valid, value, unit (mm/in), value in the display unit
        [InlineData(0, "12.5", true, 12.5, "mm", 12.5)]
        [InlineData(0, "1 in", true, 1.0, "in", 25.4)]
        [InlineData(0, " 2.5mm ", true, 2.5, "mm", 2.5)]
        [InlineData(1, "0.5", true, 0.5, "in", 0.5)]
        [InlineData(1, "25.4 mm", true, 25.4, "mm", 1.0)]
        [InlineData(0, "12,5", false, 0.0, "mm", 0.0)]
        [InlineData(1, "abc in", false, 0.0, "in", 0.0)]
        public void UnitConverter_ParsesAndConvertsToTheDisplayUnit(int units, string text, bool valid, double value, string unit, double display)
        {
            var converter = new UnitConverter(units);

            // False means infinity is not accepted here; the infinity test below shows what true
            // changes.
            UserInput input = converter.ParseUserInput(text, false);

            Assert.Equal(valid, input.IsValid);
            Assert.Equal(value, input.Value, 6);
            // Invalid input still reports a unit: "abc in" gives in, and "12,5" under units 0
            // falls back to mm, because the comma is not read as a decimal separator.
            Assert.Equal(unit, UserInput.LengthUnitToString(input.Unit));
            if (valid)
            {
                // A value already in the converter's unit is shown as typed; otherwise
                // ConvertToCustomUnit brings it over. "1 in" under units 0 gives 25.4, and "25.4
                // mm" under units 1 gives 1.0.
                double shown = input.Unit == converter.GetCurrentUnit() ? input.Value : converter.ConvertToCustomUnit(input.Value);
                Assert.Equal(display, shown, 6);
            }
        }

        [Fact]
        public void UnitConverter_InfinityIsZeroOnlyWhereZeroMeansInfinity()
        {
            var converter = new UnitConverter(0);

            // With the flag set, "inf" and "∞" are both valid and stored as 0. Without it, "inf"
            // is rejected.
            Assert.True(converter.ParseUserInput("inf", true).IsValid);
            Assert.Equal(0, converter.ParseUserInput("∞", true).Value);
            Assert.False(converter.ParseUserInput("inf", false).IsValid);
        }

        [Theory]
        [InlineData(1, "1", "25.400")]
        [InlineData(1, "0.394", "10.008")]
        [InlineData(0, "12.5", "12.500")]
        public void UnitConverter_StandardUnitIsMillimetreText(int units, string text, string expected)
        {
            // The result is always millimetres with three decimals: 0.394 in × 25.4 = 10.0076,
            // written "10.008".
            Assert.Equal(expected, new UnitConverter(units).ConvertToStandardUnit(text));
        }

        [Fact]
        public void UnitConverter_ShowsDatabaseMillimetresInInch()
        {
            Assert.Equal(1.0, new UnitConverter(1).ConvertToCustomUnit(25.4), 6);
        }

        [Theory]
        [InlineData("125,125,125 ", true, 125, 125, 125)]
        [InlineData("255, 0,16", true, 255, 0, 16)]
        [InlineData("1,2", false, 0, 0, 0)]
        [InlineData("256,0,0", false, 0, 0, 0)]
        [InlineData("a,b,c", false, 0, 0, 0)]
        [InlineData("", false, 0, 0, 0)]
        public void ColorHelper_ParsesTheRgbText(string text, bool valid, int r, int g, int b)
        {
            // Whitespace around the numbers is allowed. Fewer than three parts, a part above 255,
            // non-numbers and empty text all give false.
            Tuple<bool, Color> result = ColorHelper.ParseRGBString(text);

            Assert.Equal(valid, result.Item1);
            if (valid)
            {
                // ToArgb compares only the channel values, because Color equality also compares
                // how the colour was made.
                Assert.Equal(Color.FromArgb(r, g, b).ToArgb(), result.Item2.ToArgb());
            }
        }

        [Fact]
        public void ColorHelper_TextColorReadsOnTheBackColor()
        {
            // A light background gets black text and a dark one white.
            Assert.Equal(Color.Black, ColorHelper.GetTextColor(Color.LightGray));
            Assert.Equal(Color.White, ColorHelper.GetTextColor(Color.Navy));
        }

        private static FileLogger Logger(string folder)
        {
            // FilePath is taken relative to FolderPath, as the log test reads it back from
            // Path.Combine(folder, "test.log").
            var options = new FileLoggerOptions { FolderPath = folder, FilePath = "test.log" };
            options.EnableDefaultLogLevels();
            // The cast assumes the provider's CreateLogger returns a FileLogger.
            return (FileLogger)new FileLoggerProvider(options).CreateLogger();
        }

        [Theory]
        [InlineData("Plan", new string[0], "Plan_0")]
        [InlineData("Plan", new[] { "Plan", "Plan_0", "Plan_1" }, "Plan_2")]
        [InlineData("Plan_x", new[] { "Plan_x", "Plan_x_0" }, "Plan_x_1")]
        public void SchemeNameHelper_GivesAnUnusedName(string name, string[] existing, string expected)
        {
            var helper = new SchemeNameHelper(Logger(Path.GetTempPath()));

            // A suffix _N is appended with the lowest unused N from 0. Even with no names taken,
            // "Plan" becomes "Plan_0", and "Plan_x" keeps its own "_x" before the counter.
            Assert.Equal(expected, helper.GetNewSchemeName(name, new List<string>(existing)));
        }

        [Fact]
        public void FileLogger_WritesOneLineACallAndTakesUnformattedMessages()
        {
            // A fresh folder per run means the file holds only this test's two lines.
            string folder = Path.Combine(Path.GetTempPath(), "eldato-log-" + Guid.NewGuid().ToString("N"));
            FileLogger logger = Logger(folder);

            logger.LogWarning(MethodBase.GetCurrentMethod(), "Template '{0}' exists");
            logger.LogSQL(MethodBase.GetCurrentMethod(), "SQL Query: {0}", "SELECT 1");

            string[] lines = File.ReadAllLines(Path.Combine(folder, "test.log"));
            // The folder is removed before the asserts, so a failing assert does not leave it
            // behind.
            Directory.Delete(folder, true);
            Assert.Equal(2, lines.Length);
            // EndsWith skips whatever prefix the logger puts before the level tag, method and
            // message.
            Assert.EndsWith("[Warning] EldaToRuleTests.FileLogger_WritesOneLineACallAndTakesUnformattedMessages: Template '{0}' exists", lines[0]);
            Assert.EndsWith("[SQL] EldaToRuleTests.FileLogger_WritesOneLineACallAndTakesUnformattedMessages: SQL Query: SELECT 1", lines[1]);
        }
    }
}
