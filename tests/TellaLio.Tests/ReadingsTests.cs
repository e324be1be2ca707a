/*
 * Checks that plate files fill the layout grid and Program.plateWells. CSV and XML files
 * describing the same wells must give identical grid cells and Ct values through assertPlate,
 * which first opens the file through the UI and then reads both the grid and the static
 * dictionary. ReadingRules calls CSVReader directly to pin down separators, well naming, joined
 * content text and which rows produce a well at all.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TellaLio.Tests
{
    public class ReadingsTests
    {
        /// <summary>
        /// Row 1, column 1 holds A01 and row 3, column 1 holds C01, so rows follow well letters and
        /// columns follow well numbers, both starting at 1.
        /// </summary>
        static string cell(int row, int column)
        {
            return App.Run(() => (string)App.Find<DataGridView>("plateLayoutDataGridView").Rows[row].Cells[column].Value);
        }

        static void assertPlate(string path)
        {
            App.OpenPlate(path);
            string nl = Environment.NewLine;
            Assert.Equal(Path.GetFileName(path), App.Run(() => App.Find<Label>("choosePlatesLabel").Text));
            // Each cell shows the well, its sample and its target on separate lines; C01, absent
            // from both files, keeps an empty sample and target.
            Assert.Equal("A01" + nl + "ПКО" + nl + "A719G", cell(1, 1));
            Assert.Equal("A02" + nl + "ОКО" + nl + "G460A", cell(1, 2));
            Assert.Equal("B01" + nl + "Иванов" + nl + "A719G", cell(2, 1));
            Assert.Equal("C01" + nl + nl, cell(3, 1));
            Assert.Equal(24.1f, Program.plateWells["A01"].fam);
            Assert.Equal(22.35f, Program.plateWells["A01"].rox);
            // A NaN Cq in the CSV and an empty Cq in the XML are both expected to read as 0.
            Assert.Equal(0f, Program.plateWells["A02"].fam);
        }

        [Fact]
        public void CsvFileFillsThePlate()
        {
            // The columns are ordered differently from ProcessingTests and include extra Content
            // and Cq Mean columns, so the reader has to find columns by their header names.
            assertPlate(App.TempFile(".csv",
                ",Well,Fluor,Target,Content,Sample,Cq,Cq Mean\n" +
                ",A01,FAM,A719G,Pos Ctrl,ПКО,24.10,24.10\n" +
                ",A01,ROX,,Pos Ctrl,ПКО,22.35,22.35\n" +
                ",A02,FAM,G460A,Neg Ctrl,ОКО,NaN,0.00\n" +
                ",A02,ROX,,Neg Ctrl,ОКО,,0.00\n" +
                ",B01,FAM,A719G,Unkn,Иванов,22.80,22.80\n" +
                ",B01,ROX,,Unkn,Иванов,22.20,22.20\n"));
        }

        [Fact]
        public void XmlFileFillsThePlate()
        {
            assertPlate(App.TempFile(".xml",
                "<Results>" +
                "<Row><Well>A01</Well><Fluor>FAM</Fluor><Target>A719G</Target><Sample>ПКО</Sample><Cq>24.10</Cq></Row>" +
                "<Row><Well>A01</Well><Fluor>ROX</Fluor><Sample>ПКО</Sample><Cq>22.35</Cq></Row>" +
                "<Row><Well>A02</Well><Fluor>FAM</Fluor><Target>G460A</Target><Sample>ОКО</Sample><Cq></Cq></Row>" +
                "<Row><Well>B01</Well><Fluor>FAM</Fluor><Target>A719G</Target><Sample>Иванов</Sample><Cq>22.80</Cq></Row>" +
                "</Results>"));
        }

        [Fact]
        public void ReadingRules()
        {
            // Semicolon separators with comma decimals, an unpadded well name "A1", and VIC and
            // HEX readings the reader must not take as FAM or ROX.
            var wells = new CSVReader().readFile(App.TempFile(".csv",
                ";Well;Sample;Fluor;Target;Cq\n" +
                ";A1;Петров;FAM;G460A;25,6\n" +
                ";A1;Петров;VIC;G460A;19,0\n" +
                ";A1;Петров;ROX;;23,5\n" +
                ";B12;Сидоров;FAM;;\n" +
                ";C03;Пусто;HEX;;20,0\n"));
            // A1 is expected as A01, and C03, which has only a HEX reading, yields no well.
            Assert.Equal(new[] { "A01", "B12" }, wells.Keys);
            // Sample and target are joined with a comma; B12 has no target, so its content is the
            // sample alone.
            Assert.Equal("Петров,G460A", wells["A01"].content);
            Assert.Equal(25.6f, wells["A01"].fam);
            Assert.Equal(23.5f, wells["A01"].rox);
            Assert.Equal("Сидоров", wells["B12"].content);
            Assert.Equal(0f, wells["B12"].fam);
        }
    }
}
