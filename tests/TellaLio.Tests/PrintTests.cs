/*
 * Both tests read the printed PDFs back through pdftotext, so that tool must be on the path. The
 * summary test fills the results table directly and prints it to a chosen file. The layout test
 * finds its PDF as the newest plate_layout file in the temporary folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace TellaLio.Tests
{
    public class PrintTests
    {
        /// <summary>
        /// The text of a PDF page, as pdftotext reads it.
        /// </summary>
        static string pdfText(string path, int page)
        {
            ProcessStartInfo start = new ProcessStartInfo("pdftotext", $"-f {page} -l {page} \"{path}\" -") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
                return process.StandardOutput.ReadToEnd();
        }

        [Fact]
        public void SummaryHoldsARowPerSampleOnAsManyPagesAsNeeded()
        {
            // Each row is a name, then per mix seven "-" values, a result and "-": 19 values and a
            // trailing empty one, which the grid's Add drops.
            string rest = string.Concat(Enumerable.Repeat("-;", 7));
            List<string> rows = new List<string>
            {
                "ПКО;" + rest + "Положительный(в гетерозиготе);-;" + rest + "Положительный(в гетерозиготе);-;",
                "ОКО;" + rest + "-;-;" + rest + "-;-;"
            };
            // 45 patients do not fit on one page, so the last of them falls onto page 2.
            for (int i = 1; i <= 45; i++)
                rows.Add("Пациент " + i + ";" + rest + "Положительный(в гомозиготе);-;" + rest + "Отрицательный;-;");
            App.Run(() => App.Form.fillResultsTable("Данные пригодны. Контроли пройдены.", rows));
            string path = App.TempFile(".pdf");
            App.Click("printResultsButton", d => App.ChooseFile(d, path));

            string first = pdfText(path, 1);
            Assert.Contains("Образец", first);
            // The line break keeps "Пациент 10" to "Пациент 19" from matching.
            Assert.Contains("Пациент 1" + Environment.NewLine, first);
            Assert.Contains("Положительный(в гомозиготе)", first);
            Assert.Contains("Отрицательный", first);
            // The controls' rows are left out of the summary.
            Assert.DoesNotContain("ПКО", first);
            Assert.Contains("Пациент 45", pdfText(path, 2));
        }

        [Fact]
        public void LayoutIsWrittenToTheTemporaryFolderAndHandedToTheViewer()
        {
            App.Run(() =>
            {
                App.Form.updateCellsData(Program.setSourceForCells("ПКО", new List<string> { "H12" }));
                App.Form.updateCellsData(Program.setOptionForCells("G460A", new List<string> { "H12" }));
            });
            // Taken a second early, so that a file written within the same second as the click
            // still passes the check below.
            DateTime before = DateTime.Now.AddSeconds(-1);
            // Mono cannot open a document with Process.Start; on Windows the viewer opens it.
            Assert.Throws<Win32Exception>(() => App.Click("printLayoutButton"));
            FileInfo pdf = new DirectoryInfo(Path.GetTempPath()).GetFiles("plate_layout_*.pdf").OrderBy(f => f.LastWriteTime).Last();
            Assert.True(pdf.LastWriteTime >= before);
            string text = pdfText(pdf.FullName, 1);
            Assert.Contains("A01", text);
            Assert.Contains("H12", text);
            Assert.Contains("ПКО", text);
            Assert.Contains("G460A", text);
        }
    }
}
