using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace TellaLio
{
    /// <summary>
    /// Asks for the thresholds that Program.processPlates rates against, for each mix: the
    /// highest Ct of the positive control on FAM and on ROX, and ТО 50 and ТО 100 on the delta
    /// FAM − ROX. The fields start from the values last used, kept in the user settings under the
    /// name of the Program dictionary followed by the mix, e.g. TO50A719G.
    /// </summary>
    public class ParametersForm : Form
    {
        static string[] options = { "A719G", "G460A" };
        static string[] parameterNames = { "QCfam", "QCrox", "TO50", "TO100" };
        static string[] parameterLabels = { "ПКО: CtFAM не более", "ПКО: CtROX не более", "ТО 50", "ТО 100" };
        Dictionary<string, TextBox> fields = new Dictionary<string, TextBox>();

        public ParametersForm()
        {
            Text = "Параметры анализа";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Padding = new Padding(10);

            TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 3, AutoSize = true, Location = new Point(10, 10) };
            for (int j = 0; j < options.Length; j++)
                table.Controls.Add(new Label { Text = options[j], AutoSize = true, Anchor = AnchorStyles.Bottom }, j + 1, 0);
            for (int i = 0; i < parameterNames.Length; i++)
            {
                table.Controls.Add(new Label { Text = parameterLabels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i + 1);
                for (int j = 0; j < options.Length; j++)
                {
                    string name = parameterNames[i] + options[j];
                    fields[name] = new TextBox { Text = Properties.Settings.Default[name].ToString(), Width = 70 };
                    table.Controls.Add(fields[name], j + 1, i + 1);
                }
            }
            Controls.Add(table);

            Button okButton = new Button { Text = "ОК", Location = new Point(10, table.Bottom + 10) };
            okButton.Click += new EventHandler(okButton_Click);
            Button cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(okButton.Right + 10, okButton.Top) };
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        /// <summary>
        /// Every field must read as a number, with a decimal comma or point, before anything is
        /// stored; otherwise a message is shown and the dialog stays open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            Dictionary<string, float> values = new Dictionary<string, float>();
            foreach (string name in fields.Keys)
            {
                float value;
                if (!float.TryParse(fields[name].Text.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out value))
                {
                    MessageBox.Show("Неверный формат! Введите число, например 3,0");
                    fields[name].Focus();
                    return;
                }
                values[name] = value;
            }
            Dictionary<string, Dictionary<string, float>> programParameters = new Dictionary<string, Dictionary<string, float>>
            {
                { "QCfam", Program.QCfam }, { "QCrox", Program.QCrox }, { "TO50", Program.TO50 }, { "TO100", Program.TO100 }
            };
            foreach (string parameter in parameterNames)
            {
                foreach (string option in options)
                {
                    programParameters[parameter][option] = values[parameter + option];
                    Properties.Settings.Default[parameter + option] = values[parameter + option];
                }
            }
            Properties.Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
