using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;

namespace TellaLio
{
    /// <summary>
    /// Compares two results rows by one column: as numbers when both cells read as numbers
    /// ("25,3" or "25.3"), otherwise as text. order 0 is ascending, 1 descending.
    /// </summary>
    public class MyComparer : IComparer
    {
        private int column;
        private int order;

        public MyComparer(int column, int order)
        {
            this.column = column;
            this.order = order;
        }

        public int Compare(object x, object y)
        {
            string first = Convert.ToString(((DataGridViewRow)x).Cells[column].Value);
            string second = Convert.ToString(((DataGridViewRow)y).Cells[column].Value);
            float firstNumber, secondNumber;
            int result;
            if (float.TryParse(first.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out firstNumber)
                && float.TryParse(second.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out secondNumber))
                result = firstNumber.CompareTo(secondNumber);
            else
                result = String.Compare(first, second, StringComparison.CurrentCulture);
            return order == 0 ? result : -result;
        }
    }
}
