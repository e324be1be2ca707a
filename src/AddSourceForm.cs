using System;
using System.Drawing;
using System.Windows.Forms;

namespace TellaLio
{
    /// <summary>
    /// A small pop-up that asks for a name; its caption is the title. OK (Enter) and Cancel
    /// (Escape) close it, and so does a loss of focus, as Cancel. moreButton sits directly on the
    /// form and has no handler of its own: the caller adds one.
    /// </summary>
    public class AddSourceForm : Form
    {
        public TextBox sourceNameTB;
        public Button moreButton;
        /// <summary>
        /// Set just before a message box is shown over the dialog, so that the loss of focus to it
        /// does not close the dialog.
        /// </summary>
        private bool msgBoxShowing = false;

        public AddSourceForm(string title)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 80);

            Label nameLabel = new Label { Text = "Название:", AutoSize = true, Location = new Point(10, 14) };
            sourceNameTB = new TextBox { Location = new Point(85, 10), Width = 235 };
            Button okButton = new Button { Text = "ОК", DialogResult = DialogResult.OK, Location = new Point(85, 45) };
            moreButton = new Button { Text = "Ещё", Location = new Point(165, 45) };
            Button cancelButton = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(245, 45) };
            Controls.AddRange(new Control[] { nameLabel, sourceNameTB, okButton, moreButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Deactivate += new EventHandler(AddSourceForm_Deactivate);
        }

        public void setMsgBoxShowing()
        {
            msgBoxShowing = true;
        }

        private void AddSourceForm_Deactivate(object sender, EventArgs e)
        {
            if (msgBoxShowing)
                msgBoxShowing = false;
            else if (DialogResult == DialogResult.None)
                DialogResult = DialogResult.Cancel;
        }
    }
}
