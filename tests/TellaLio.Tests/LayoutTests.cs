/*
 * Sets a source in G07, saves the layout, blanks G07 and loads the file again. It then checks that
 * the source is back both in Program.plateLayout and in the grid.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TellaLio.Tests
{
    public class LayoutTests
    {
        [Fact]
        public void SavedLayoutLoadsBackIntoTheGrid()
        {
            string path = App.TempFile(".pll");
            App.Run(() => App.Form.updateCellsData(Program.setSourceForCells("Образец 7", new List<string> { "G07" })));
            App.Click("saveLayoutButton", d => App.ChooseFile(d, path));
            // The saved file has one line per well.
            Assert.Equal(96, File.ReadAllLines(path).Length);

            App.Run(() => App.Form.updateCellsData(Program.setBlankCells(new List<string> { "G07" })));
            App.Click("loadLayoutButton", d => App.ChooseFile(d, path));
            Assert.Equal("Образец 7", Program.plateLayout["G07"][0]);
            // Row 7 and column 7 are G07, since row 0 and column 0 hold the headers.
            Assert.Contains("Образец 7", App.Run(() => (string)App.Find<DataGridView>("plateLayoutDataGridView").Rows[7].Cells[7].Value));
        }
    }
}
