/*
 * Runs plates through the application's own UI and reads the answers back. process writes a CSV
 * plate, opens it, clicks the process button, fills every text box of the parameters dialog and
 * returns the results grid as strings. The two facts then check the validity label and chosen
 * cells, using plate numbers that make each rating rule visible. The dialog is filled purely by
 * the position of its text boxes in the order all<T> walks them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TellaLio.Tests
{
    public class ProcessingTests
    {
        /// <summary>
        /// Opens the plate, presses the process button and fills the parameters dialog with the
        /// same thresholds for both mixes, then returns the results table's rows by sample name.
        /// </summary>
        static string[][] process(string plateCsv, string qcFam, string qcRox, string to50, string to100)
        {
            // The header is prepended here, so every plateCsv line starts with an empty first
            // field and follows the Well,Fluor,Target,Sample,Cq order.
            App.OpenPlate(App.TempFile(".csv", ",Well,Fluor,Target,Sample,Cq\n" + plateCsv));
            App.Click("processPlatesButton", dialog =>
            {
                // Values are matched to fields by position only, so the walk order of all<T>
                // decides which threshold lands in which box.
                TextBox[] fields = all<TextBox>(dialog).ToArray();
                // Each threshold is repeated so that both mixes get the same value: QC FAM, QC
                // ROX, then to50 and to100.
                string[] values = { qcFam, qcFam, qcRox, qcRox, to50, to50, to100, to100 };
                for (int i = 0; i < fields.Length; i++) fields[i].Text = values[i];
                App.Accept(dialog);
            });
            // Every cell value goes through Convert.ToString, so a null cell comes back as an
            // empty string rather than null.
            return App.Run(() => App.Form.resultsDataGridView.Rows.Cast<DataGridViewRow>()
                .Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray()).ToArray());
        }

        /// <summary>
        /// Pre-order walk: each child is yielded if it is a T before its own children are searched,
        /// so nested text boxes follow their container's earlier siblings.
        /// </summary>
        static System.Collections.Generic.IEnumerable<T> all<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T) yield return (T)c;
                foreach (T inner in all<T>(c)) yield return inner;
            }
        }

        /// <summary>
        /// Formats with one decimal under the current culture, so ct(0.6f) gives "0.6" or "0,6" to
        /// match the grid's separator.
        /// </summary>
        static string ct(float value)
        {
            return String.Format("{0:0.0}", value);
        }

        [Fact]
        public void OkRatesControlsAndSamples()
        {
            // ОКО wells carry NaN or empty Cq, and the thresholds are QC FAM 30, QC ROX 3, to50 3
            // and to100 1.
            string[][] rows = process(
                ",A01,FAM,A719G,ПКО,24.1\n,A01,ROX,,ПКО,22.35\n,A02,FAM,A719G,ОКО,NaN\n,A02,ROX,,ОКО,NaN\n" +
                ",A03,FAM,G460A,ПКО,25.02\n,A03,ROX,,ПКО,23.4\n,A04,FAM,G460A,ОКО,\n,A04,ROX,,ОКО,\n" +
                ",B01,FAM,A719G,Иванов,22.8\n,B01,ROX,,Иванов,22.2\n,B02,FAM,G460A,Иванов,31.5\n,B02,ROX,,Иванов,23.1\n",
                "30", "30", "3", "1");
            Assert.Equal("Данные пригодны. Контроли пройдены.", App.Run(() => App.Find<Label>("resultsValidityLabel").Text));
            Assert.Equal(new[] { "ПКО", "ОКО", "Иванов" }, rows.Select(r => r[0]));
            Assert.Equal("Положительный(в гетерозиготе)", rows[0][8]);
            Assert.Equal(new[] { ct(22.8f), ct(22.2f), "Концентрация ДНК оптимальна" }, rows[2].Skip(1).Take(3));
            // For Иванов, FAM 22.8 minus ROX 22.2 gives the 0.6 expected in column 5.
            Assert.Equal(ct(0.6f), rows[2][5]);
            // ПКО differs by 24.1 − 22.35 = 1.75 and rates heterozygous, while Иванов's 0.6 rates
            // homozygous.
            Assert.Equal("Положительный(в гомозиготе)", rows[2][8]);
            // Column 17 holds the G460A result: B02 has FAM 31.5 against ROX 23.1 and is expected
            // to be negative.
            Assert.Equal("Отрицательный", rows[2][17]);
        }

        [Fact]
        public void RatingRules()
        {
            // The thresholds are typed with both a comma and a dot, and the dialog is expected to
            // accept either form.
            string[][] rows = process(
                ",A01,FAM,A719G,ПКО,35\n,A01,ROX,,ПКО,22\n,A02,FAM,A719G,ОКО,\n,A02,ROX,,ОКО,\n" +
                ",A03,FAM,G460A,ПКО,25\n,A03,ROX,,ПКО,23\n,A04,FAM,G460A,ОКО,29\n,A04,ROX,,ОКО,\n" +
                ",B01,FAM,A719G,S1,22.5\n,B01,ROX,,S1,22\n,B02,FAM,A719G,S2,24\n,B02,ROX,,S2,22\n" +
                ",B03,FAM,A719G,S3,26\n,B03,ROX,,S3,22\n,B04,FAM,G460A,S4,25\n,B04,ROX,,S4,28\n",
                "30,0", "30.0", "3,0", "1");
            Assert.Equal("Данные не пригодны! Контроли не пройдены.", App.Run(() => App.Find<Label>("resultsValidityLabel").Text));
            // A positive control over QC FAM fails; a negative control within 6 cycles of the
            // positive one is contaminated.
            Assert.StartsWith("Не прошел по FAM", rows[0][3]);
            // ОКО's G460A FAM of 29 lies 4 cycles after ПКО's 25, which is inside the 6-cycle
            // window.
            Assert.StartsWith("Не прошел по FAM", rows[1][12]);
            Assert.Equal("Возможна контаминация", rows[1][13]);
            // Returns an array rather than a single value, so each assertion also checks that the
            // sample has exactly one row.
            string[] result(string sample, int column) => rows.Where(r => r[0] == sample).Select(r => r[column]).ToArray();
            // Against ROX 22, S1 differs by 0.5, S2 by 2 and S3 by 4; with to100 = 1 and to50 = 3
            // these fall into the three ratings below.
            Assert.Equal(new[] { "Положительный(в гомозиготе)" }, result("S1", 8));
            Assert.Equal(new[] { "Положительный(в гетерозиготе)" }, result("S2", 8));
            Assert.Equal(new[] { "Отрицательный" }, result("S3", 8));
            // S4's ROX of 28 is expected to flag its DNA concentration and leave no G460A result
            // in column 17.
            Assert.Equal(new[] { "Концентрация ДНК не достаточна" }, result("S4", 12));
            Assert.Equal(new[] { "Нет результата" }, result("S4", 17));
        }
    }
}
