using System.Linq;
using System.Windows.Forms;

namespace TellaLio
{
    /// <summary>
    /// The results grid. Double-buffered, since Form1 paints the gene bands over its header on
    /// every paint and scroll.
    /// </summary>
    public class CustomDataGrivView : DataGridView
    {
        public CustomDataGrivView()
        {
            DoubleBuffered = true;
        }

        protected override DataGridViewRowCollection CreateRowsInstance()
        {
            return new RowCollection(this);
        }

        /// <summary>
        /// Rows are added from ';'-separated lines that end in ';', so they carry one value more
        /// than there are columns. Windows Forms ignores values past the last column, while Mono's
        /// throws on them; leaving them out here gives the same rows on both.
        /// </summary>
        class RowCollection : DataGridViewRowCollection
        {
            public RowCollection(DataGridView dataGridView) : base(dataGridView)
            {
            }

            public override int Add(params object[] values)
            {
                return base.Add(values.Take(DataGridView.ColumnCount).ToArray());
            }
        }
    }
}
