/*
 * Checks that the measurement archive and the calibration dates reach export files, on the program
 * shared by the "One balance" collection. Each test waits for its menu items to be enabled, then
 * Exported deletes earlier exports, clicks an item and reads back the one file that click wrote.
 * Excel rows are checked as tab-separated and CSV rows as semicolon-separated.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Weight;
using Xunit;

namespace BrameTia.Tests
{
    [Collection("One balance")]
    public class ArchiveTests
    {
        /// <summary>
        /// Shared with the other tests of the collection, so any state a test leaves in the program
        /// carries over to the next.
        /// </summary>
        private readonly App app;

        public ArchiveTests(OneBalance Balance)
        {
            app = Balance.App;
        }

        private Wpoll Wp => app.Field<Wpoll>("Wp");

        private bool Enabled(string Item) => app.Do(() => app.Field<ToolStripMenuItem>(Item).Enabled);

        /// <summary>The export files named Name-….Extension that the program wrote beside its home folder.</summary>
        private string[] Exports(string Name, string Extension)
        {
            string home = app.Field<string>("HomeDirectory");
            // Files are listed in the parent of the home folder, and a match must join the home
            // folder's own name and Name with a backslash inside one file name.
            return Directory.GetFiles(Path.GetDirectoryName(home))
                .Where(f => Path.GetFileName(f).StartsWith(Path.GetFileName(home) + "\\" + Name + "-") && f.EndsWith(Extension)).ToArray();
        }

        private string[] Exported(string Item, string Name, string Extension)
        {
            // Earlier exports are deleted so that Single below sees only the file of this click;
            // it throws if there is none or more than one.
            foreach (string old in Exports(Name, Extension)) File.Delete(old);
            if (Extension == ".csv") app.ClickAndCloseMessage(Item); // the folder opened after a CSV export: Mono cannot, and says so
            else app.Click(Item);
            return File.ReadAllLines(Exports(Name, Extension).Single());
        }

        [Fact]
        public void J11_ArchiveIsExportedToExcel()
        {
            app.Until(() => Enabled("SaveData0") && Enabled("SaveData2"), 120);
            string[] rows = Exported("SaveData0", "MesasureData", ".xls");

            Assert.Contains(rows, r => r.Contains("BAL0001"));
            // The expected weight comes from concatenating a decimal, so its separator follows the
            // current culture. 61.73 ct is 12.345 g times 5 ct per gram, 61.725, rounded to two
            // places.
            Assert.Contains(rows, r => r.StartsWith("1\t" + 12.345m + "\tграмм ( g )\t") && r.EndsWith("\tA000001"));
            Assert.Contains(rows, r => r.StartsWith("3\t" + 61.73m + "\tкарат ( ct )\t") && r.EndsWith("\tB000010"));
        }

        [Fact]
        public void J11_ExportRowsCarryTheDecimalsOfEachRecord()
        {
            app.Until(() => Enabled("SaveData0") && Enabled("SaveData2"), 120);
            var Wp = this.Wp;
            app.Do(() =>
            {
                // Records 1001 to 1007 get the same raw weight -1234567 with 1 to 7 decimals and
                // the current packed date, so the export must show -123456.7 down to -0.1234567.
                for (byte dots = 1; dots <= 7; dots++)
                {
                    Wp.MeasWeight[1000 + dots] = -1234567;
                    Wp.MeasDots[1000 + dots] = dots;
                    Wp.MeasDate[1000 + dots] = BitConverter.ToUInt32(Wpoll.TimerCurrentFill(), 0);
                }
            });
            try
            {
                string[] rows = Exported("SaveData0", "MesasureData", ".xls");
                foreach (decimal shown in new[] { -123456.7m, -12345.67m, -1234.567m, -123.4567m, -12.34567m, -1.234567m, -0.1234567m })
                    Assert.Contains(rows, r => r.Contains("\t" + shown + "\t"));
            }
            finally
            {
                // Puts those dates back to zero even when an assertion fails, since later tests
                // share the program.
                app.Do(() => Array.Clear(Wp.MeasDate, 1001, 7));
            }
        }

        [Fact]
        public void J12_CalibrationsAreAddedSynchronisedAndExported()
        {
            app.Until(() => Enabled("CalibreStrip4") && Enabled("CalibreStrip1"), 120);
            app.Click("CalibreStrip0");
            app.Click("CalibreStrip1");
            DateTime now = DateTime.Now;
            app.Click("CalibreStrip4");
            app.Until(() => Wp.ch_CalibreDate == Wpoll.CmdStatus.Change && Enabled("CalibreStrip3") && Enabled("CalibreStrip2"), 120);

            string[] dates = Wp.DateCalibre.Select(Wpoll.ParseDate_try).Where(d => d.Year >= 2010).Select(d => d.ToString("dd.MM.yyyy")).ToArray();
            Assert.Contains(now.AddDays(-90).ToString("dd.MM.yyyy"), dates);
            // Exactly two dates must be today's. Today and the date one hour back differ only in
            // the first hour after midnight, when the previous day is accepted too.
            Assert.Equal(2, dates.Count(d => d == now.ToString("dd.MM.yyyy") || d == now.AddHours(-1).ToString("dd.MM.yyyy")));

            string[] csv = Exported("CalibreStrip3", "CalibreDate", ".csv");
            string[] excel = Exported("CalibreStrip2", "CalibreDate", ".xls");
            for (int n = 0; n < dates.Length; n++)
            {
                Assert.Contains(csv, r => r.StartsWith(n + 1 + ";" + dates[n] + ";"));
                Assert.Contains(excel, r => r.StartsWith(n + 1 + "\t" + dates[n] + "\t"));
            }
        }
    }
}
