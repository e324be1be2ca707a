/*
 * Checks the state Main leaves the main window in: the plate grid's header row and column, one
 * layout entry per well, the first two sources, the two mixes and the width of the results table.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TellaLio.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainOpensThePlateGridListsAndResultsTable()
        {
            App.Run(() =>
            {
                DataGridView plate = App.Find<DataGridView>("plateLayoutDataGridView");
                Assert.Equal(9, plate.RowCount);
                Assert.Equal(13, plate.ColumnCount);
                Assert.Equal("01", plate.Rows[0].Cells[1].Value);
                Assert.Equal("12", plate.Rows[0].Cells[12].Value);
                Assert.Equal("A", plate.Rows[1].Cells[0].Value);
                Assert.Equal("H", plate.Rows[8].Cells[0].Value);
                Assert.Equal(96, Program.plateLayout.Count);
                Assert.Equal(new[] { "ПКО", "ОКО" }, App.Find<ListBox>("sourcesListBox").Items.Cast<string>().Take(2));
                Assert.Equal(new[] { "A719G", "G460A" }, App.Find<ListBox>("optionsListBox").Items.Cast<string>());
                // These are the 19 columns that resultsTableSettingsForm indexes: one leading
                // column, then a nine-column block for each mix.
                Assert.Equal(19, App.Form.resultsDataGridView.ColumnCount);
            });
        }
    }
}
