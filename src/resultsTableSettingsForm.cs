/*
 * Builds one group box per mix, each holding seven check boxes keyed by their index in the stored
 * string collection. The boxes start from the stored "True"/"False" strings, and OK writes every
 * box back the same way before saving the settings. Index 0 and indexes 4, 9, 13 and 18 have no
 * box, so they keep whatever they held.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TellaLio
{
    /// <summary>
    /// Chooses which columns of each mix's block the short view of the results table shows. Each
    /// box stands for one index of Properties.Settings.Default.resultsTableSettingsTPMT, which
    /// keeps its 19 entries; the comment columns are never shown.
    /// </summary>
    public class resultsTableSettingsForm : Form
    {
        static string[] columnNames = { "CtFAM", "CtROX", "Проверка", "Дельта", "ТО 50", "ТО 100", "Результат" };
        /// <summary>
        /// Offsets within a nine-column block. Offsets 3 and 8 are left out, so A719G's boxes cover
        /// columns 1, 2, 3, 5, 6, 7 and 8.
        /// </summary>
        static int[] columnOffsets = { 0, 1, 2, 4, 5, 6, 7 };
        Dictionary<int, CheckBox> checkBoxes = new Dictionary<int, CheckBox>();

        public resultsTableSettingsForm()
        {
            Text = "Настройка таблицы";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(290, 255);

            System.Collections.Specialized.StringCollection col = Properties.Settings.Default.resultsTableSettingsTPMT;
            string[] genes = { "A719G", "G460A" };
            for (int g = 0; g < genes.Length; g++)
            {
                // The boxes stand side by side, 140 pixels apart.
                GroupBox box = new GroupBox { Text = genes[g], Location = new Point(10 + 140 * g, 10), Size = new Size(130, 200) };
                for (int i = 0; i < columnNames.Length; i++)
                {
                    // A719G's block starts at column 1, G460A's at column 10.
                    int column = 1 + 9 * g + columnOffsets[i];
                    // Convert.ToBoolean reads "True" or "False" in any case and throws on any
                    // other text, so every entry with a box must hold one of these.
                    checkBoxes[column] = new CheckBox { Text = columnNames[i], Checked = Convert.ToBoolean(col[column]), Location = new Point(10, 20 + 25 * i), AutoSize = true };
                    box.Controls.Add(checkBoxes[column]);
                }
                Controls.Add(box);
            }

            Button okButton = new Button { Text = "ОК", Location = new Point(120, 220) };
            okButton.Click += new EventHandler(okButton_Click);
            Button cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(205, 220) };
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            System.Collections.Specialized.StringCollection col = Properties.Settings.Default.resultsTableSettingsTPMT;
            // bool.ToString writes "True" or "False", the form the constructor reads back.
            foreach (int column in checkBoxes.Keys) col[column] = checkBoxes[column].Checked.ToString();
            Properties.Settings.Default.resultsTableSettingsTPMT = col;
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
