/*
 * Exercises the results grid on App.Form directly, without processing a plate. fill writes rows
 * through fillResultsTable, and the facts then check numeric header sorting and its reversal,
 * formatting raised with a header row index of -1, the column settings dialog persisting to
 * Properties.Settings, and the save, load and add round trip through an .rsa file. The facts share
 * the one form and its settings, so state left by one fact, such as a toggled column, carries over
 * into the others.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TellaLio.Tests
{
    public class ResultsTableTests
    {
        static DataGridView grid()
        {
            return App.Form.resultsDataGridView;
        }

        /// <summary>
        /// Fills the table as processPlates does: one ';'-separated line a row, ending in ';'.
        /// </summary>
        static void fill(params string[] samplesAndCtFam)
        {
            List<string> rows = new List<string>();
            // Steps over name/Ct pairs; each row is name;Ct; followed by 17 "-;" fields and a
            // final ";", so A with 10,5 becomes "A;10,5;-;…;-;;".
            for (int i = 0; i < samplesAndCtFam.Length; i += 2)
                rows.Add(samplesAndCtFam[i] + ";" + samplesAndCtFam[i + 1] + ";" + string.Concat(Enumerable.Repeat("-;", 17)) + ";");
            App.Run(() => App.Form.fillResultsTable("Данные пригодны. Контроли пройдены.", rows));
        }

        static string[] column(int index)
        {
            return App.Run(() => grid().Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[index].Value).ToArray());
        }

        [Fact]
        public void HeaderSortIsNumericAndASecondOneReverses()
        {
            // As strings "10,5" sorts before "9,3", so the expected 9,3 first shows the comparison
            // is numeric.
            fill("A", "10,5", "B", "9,3", "C", "25,3");
            App.Run(() => grid().Sort(grid().Columns[1], ListSortDirection.Ascending));
            Assert.Equal(new[] { "9,3", "10,5", "25,3" }, column(1));
            // The same Ascending call a second time is expected to give descending order.
            App.Run(() => grid().Sort(grid().Columns[1], ListSortDirection.Ascending));
            Assert.Equal(new[] { "25,3", "10,5", "9,3" }, column(1));
        }

        /// <summary>
        /// Windows raises CellFormatting for the column headers with row index -1 when it paints
        /// them; the rows' check and result cells still take their tooltips from the comments.
        /// </summary>
        [Fact]
        public void HeaderCellsFormatAndRowsGetCommentTooltips()
        {
            fill("A", "10,5");
            App.Run(() =>
            {
                // OnCellFormatting is protected, so it is reached by reflection to raise the event
                // with row -1, as header painting does; the call must not throw.
                MethodInfo raise = typeof(DataGridView).GetMethod("OnCellFormatting", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(DataGridViewCellFormattingEventArgs) }, null);
                raise.Invoke(grid(), new object[] { new DataGridViewCellFormattingEventArgs(3, -1, "Проверка", typeof(string), grid().ColumnHeadersDefaultCellStyle) });
                // Column 4 holds the comment for the check in column 3, and it is set after the
                // header event so the tooltip is read from the current value.
                grid().Rows[0].Cells[4].Value = "Комментарий к проверке";
                // Reading FormattedValue raises CellFormatting for that cell, which is where the
                // tooltip is expected to be copied from column 4.
                Assert.NotNull(grid().Rows[0].Cells[3].FormattedValue);
                Assert.Equal("Комментарий к проверке", grid().Rows[0].Cells[3].ToolTipText);
            });
        }

        [Fact]
        public void SettingsDialogOkChangesTheShortView()
        {
            // Reads the current visibility and toggles it, so the fact holds whatever state an
            // earlier run left in the settings.
            bool shown = App.Run(() => grid().Columns[1].Visible);
            App.Click("tableSettingsButtonSq", d =>
            {
                // The CtFAM box in the A719G group corresponds to column 1.
                d.Controls.OfType<GroupBox>().First(g => g.Text == "A719G").Controls.OfType<CheckBox>().First(c => c.Text == "CtFAM").Checked = !shown;
                App.Accept(d);
            });
            Assert.Equal(!shown, App.Run(() => grid().Columns[1].Visible));
            Assert.Equal(!shown, Convert.ToBoolean(Properties.Settings.Default.resultsTableSettingsTPMT[1]));
            // One stored flag per grid column, 19 in all.
            Assert.Equal(19, Properties.Settings.Default.resultsTableSettingsTPMT.Count);
        }

        [Fact]
        public void SavedResultsLoadAndAdd()
        {
            fill("A", "10,5", "B", "9,3");
            string path = App.TempFile(".rsa");
            App.Click("saveResultsButton", d => App.ChooseFile(d, path));
            // Replaces both the rows and the label, so the load step proves that both are restored
            // from the file.
            App.Run(() => App.Form.fillResultsTable("Другая метка", new List<string>()));
            App.Click("loadResultsButton", d =>
            {
                // The file dialog is expected to offer the .rsa type in one of its combo boxes.
                Assert.Contains(d.Controls.OfType<ComboBox>(), c => c.Text.Contains(".rsa"));
                App.ChooseFile(d, path);
            });
            Assert.Equal(new[] { "A", "B" }, column(0));
            Assert.Equal("Данные пригодны. Контроли пройдены.", App.Run(() => App.Find<Label>("resultsValidityLabel").Text));
            // Add is expected to append the saved rows after the existing ones instead of
            // replacing them.
            App.Click("addResultsButton", d => App.ChooseFile(d, path));
            Assert.Equal(new[] { "A", "B", "A", "B" }, column(0));
            Assert.Equal(new[] { "10,5", "9,3", "10,5", "9,3" }, column(1));
        }
    }
}
