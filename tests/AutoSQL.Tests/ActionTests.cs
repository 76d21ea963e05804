/*
 * Runs Action.Execute against a small SQLite table from TestEnv and reads the written Excel, CSV
 * and HTML files back to check their layout, values and formats. Other tests cover the checks
 * Execute makes before running, macro expansion in ParseMacros, and how GetODBCConnectionString
 * adds credentials. Each test uses its own folder, so one test's output files never meet
 * another's.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Actions;
using OfficeOpenXml;
using Xunit;
using Action = Actions.Action;

namespace AutoSQL.Tests
{
    public class ActionTests
    {
        private readonly string dir = TestEnv.NewDir();

        [Fact]
        public void ExecuteWritesExcelFileWithHeaderAndTypedColumns()
        {
            var action = TestEnv.NewAction(TestEnv.NewDatabase(dir, 3), Path.Combine(dir, "out.xlsx"));
            var log = new List<string>();

            // log.Add collects the messages Execute reports. The return value counts data rows
            // only, so here it is 3 with no header row.
            int rows = action.Execute(TestEnv.NewList(action), log.Add);

            Assert.Equal(3, rows);
            Assert.Contains("Connection opened successfully", log);
            using (var ep = new ExcelPackage(new FileInfo(action.OutputPath)))
            {
                var ws = ep.Workbook.Worksheets.Single();
                // No Name is set on the action, and the sheet is named "Action 1".
                Assert.Equal("Action 1", ws.Name);
                Assert.Equal("id", ws.Cells["A1"].Value);
                // Row 1 holds the column names, so data row 3 lands in worksheet row 4, and B4 is
                // its name.
                Assert.Equal("name 3", ws.Cells["B4"].Value);
                // C3 is row 2's created value. It is read back as a DateTime, not as text, and
                // column 3 carries a date format.
                Assert.Equal(new DateTime(2024, 1, 2, 13, 45, 0), ws.Cells["C3"].Value);
                Assert.Equal("mm-dd-yy", ws.Column(3).Style.Numberformat.Format);
                // D4 is row 3's amount: 3 + 0.5 = 3.5, kept as a number.
                Assert.Equal(3.5, ws.Cells["D4"].Value);
            }
        }

        [Fact]
        public void ExecuteAppendsBelowRowsOnNamedWorksheetOfTemplate()
        {
            string template = Path.Combine(dir, "template.xlsx");
            using (var ep = new ExcelPackage(new FileInfo(template)))
            {
                ep.Workbook.Worksheets.Add("Data").Cells["A1"].Value = "Report";
                ep.Save();
            }
            var action = TestEnv.NewAction(TestEnv.NewDatabase(dir, 2), Path.Combine(dir, "out.xlsx"));
            action.ExcelTemplate = template;
            // The lower-case "data" still finds the template's "Data" sheet.
            action.ExcelWorksheet = "data";
            action.ExcelCell = "B3";

            action.Execute(TestEnv.NewList(action));
            // The first run writes normally. The second run, with OutputAppend set, adds its rows
            // under those already on the sheet.
            action.OutputAppend = true;
            action.Execute(TestEnv.NewList(action));

            using (var ep = new ExcelPackage(new FileInfo(action.OutputPath)))
            {
                var ws = ep.Workbook.Worksheets.Single();
                Assert.Equal("Report", ws.Cells["A1"].Value);
                Assert.Equal("id", ws.Cells["B3"].Value);
                // Column 3 is name, because the header starts at B. Rows 4 and 5 come from the
                // first run and rows 6 and 7 from the second. Row 6 is data rather than a header,
                // so the appended run adds no header line. Row 8 is empty.
                Assert.Equal(new object[] { "name 1", "name 2", "name 1", "name 2", null }, new[] { 4, 5, 6, 7, 8 }.Select(r => ws.Cells[r, 3].Value));
            }
        }

        [Fact]
        public void ExecuteWritesCsvAndHtmlFiles()
        {
            string dsn = TestEnv.NewDatabase(dir, 2);
            var csv = new Action { DSN = dsn, Query = "SELECT id, name FROM t", OutputPath = Path.Combine(dir, "out.csv"), OutputTypeCSV = true, OutputAppend = true };
            var list = TestEnv.NewList(csv);
            // The delimiter is given in its display form, with a label after the character, and
            // the expected output shows a plain comma.
            list.CSVDelimiter = ", (Comma)";

            Assert.Equal(2, csv.Execute(list));
            csv.Execute(list);

            // The header appears once, then rows 1, 2, 1, 2 from both runs. Every field is quoted
            // and every line ends with CRLF.
            Assert.Equal("\"id\",\"name\"\r\n\"1\",\"name 1\"\r\n\"2\",\"name 2\"\r\n\"1\",\"name 1\"\r\n\"2\",\"name 2\"\r\n", File.ReadAllText(csv.OutputPath));

            var html = new Action { DSN = dsn, Query = "SELECT id, name FROM t", OutputPath = Path.Combine(dir, "out.html"), OutputTypeHTML = true };
            Assert.Equal(2, html.Execute(list));
            string text = File.ReadAllText(html.OutputPath);
            Assert.Contains("<table style=\"border-collapse: collapse; font-family: Helvetica, sans-serif; font-size: 12px;\"><tr style=\"\"><td style=\"border: 1px solid black; font-weight: bold; padding: 5px;\">id</td>", text);
            Assert.Contains("<td style=\"border: 1px solid black; padding: 5px;\">name 2</td></tr></table>", text);
        }

        [Fact]
        public void RemoveTimeAndDontCreateEmptyFile()
        {
            var action = TestEnv.NewAction(TestEnv.NewDatabase(dir, 1), Path.Combine(dir, "out.xlsx"));
            action.RemoveTime = true;
            // With RemoveTime set, the created value becomes text in the current culture's short
            // date format, not a DateTime.
            action.Execute(TestEnv.NewList(action));
            using (var ep = new ExcelPackage(new FileInfo(action.OutputPath)))
            {
                Assert.Equal(new DateTime(2024, 1, 1).ToShortDateString(), ep.Workbook.Worksheets.Single().Cells["C2"].Value);
            }

            action.DontCreateEmptyFile = true;
            // No rows match id > 99. With DontCreateEmptyFile set, Execute returns 0, and the file
            // written by the first run is not there afterwards.
            action.Query = "SELECT id FROM t WHERE id > 99";
            Assert.Equal(0, action.Execute(TestEnv.NewList(action)));
            Assert.False(File.Exists(action.OutputPath));
        }

        /// <summary>
        /// Each row leaves out one required setting, or asks for mail while the list has no SMTP
        /// server. Only the start of the thrown Exception's message is compared.
        /// </summary>
        [Theory]
        [InlineData("", "SELECT 1", "out.xlsx", false, "No connection definied.")]
        [InlineData("Driver=SQLite3", "", "out.xlsx", false, "No query definied.")]
        [InlineData("Driver=SQLite3", "SELECT 1", "", false, "No output path definied.")]
        [InlineData("Driver=SQLite3", "SELECT 1", "out.xlsx", true, "You want to send the results by mail, but haven't specified a SMTP server.")]
        public void ExecuteRefusesInconsistentAction(string dsn, string query, string path, bool mail, string message)
        {
            var action = new Action { DSN = dsn, Query = query, OutputPath = path, EmailEnabled = mail };
            var list = new ActionList { Actions = new List<Action> { action } };

            Assert.StartsWith(message, Assert.Throws<Exception>(() => action.Execute(list)).Message);
        }

        [Fact]
        public void ParseMacrosOffsetsDatesLimitsResultAndKeepsUnknownNames()
        {
            var action = new Action { Name = "daily" };
            var dt = new DataTable();
            dt.Columns.Add("c");
            dt.Rows.Add("first");
            dt.Rows.Add("second");

            // The arguments are a row count of 5, the date and time formats, the known macro names
            // and the result table. {rows} and {time} stay as written because they are not in the
            // list. {date-1} and {date+7} shift today by days. {result:1} renders only the table's
            // first row.
            string s = action.ParseMacros("{date-1} {date+7} {action} {rows} {time}|{result:1}", 5, "yyyy-MM-dd", "HH", new List<string> { "date", "action", "result" }, dt);

            Assert.StartsWith(DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd") + " " + DateTime.Today.AddDays(7).ToString("yyyy-MM-dd") + " daily {rows} {time}|<table", s);
            Assert.Contains("first", s);
            Assert.DoesNotContain("second", s);
        }

        [Fact]
        public void GetODBCConnectionStringAddsOnlySetCredentials()
        {
            // Only DSNUser is set, so uid is added and pwd is left out.
            var action = new Action { DSN = "Driver=SQLite3;Database=x.db", DSNUser = "me" };
            string cs = action.GetODBCConnectionString();
            Assert.Contains("uid=me", cs);
            Assert.DoesNotContain("pwd", cs);

            // The key Database has no =value part, so the string cannot be parsed.
            action.DSN = "Driver=SQLite3;Database";
            Assert.Equal("ODBC connection string not formatted correctly.", Assert.Throws<Exception>(() => action.GetODBCConnectionString()).Message);
        }
    }
}
