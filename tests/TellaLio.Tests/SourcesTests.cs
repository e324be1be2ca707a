/*
 * Tests the sources list and its link to the plate layout. New names come through the add dialog's
 * more button and its OK. With layout cells selected, picking a source writes it into those wells,
 * and renaming or removing that source is then expected to reach Program.plateLayout, where entry
 * 0 is the sample and entry 1 the target, and the grid text. A control source is expected to
 * survive removal.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TellaLio.Tests
{
    public class SourcesTests
    {
        static ListBox sources()
        {
            return App.Find<ListBox>("sourcesListBox");
        }

        static string[] names()
        {
            return sources().Items.Cast<string>().ToArray();
        }

        [Fact]
        public void MoreAddsEachNameAndKeepsTheDialogOpen()
        {
            App.Click("addSourceButton", d =>
            {
                AddSourceForm dialog = (AddSourceForm)d;
                // The empty name between the other two must still clear the box without adding an
                // empty item, as checked at the end.
                foreach (string name in new[] { "Образец 1", "", "Образец 2" })
                {
                    dialog.sourceNameTB.Text = name;
                    dialog.moreButton.PerformClick();
                    Assert.Equal("", dialog.sourceNameTB.Text);
                }
                // The last name is added by OK instead of more.
                dialog.sourceNameTB.Text = "Образец 3";
                App.Accept(dialog);
            });
            App.Run(() =>
            {
                Assert.Contains("Образец 1", names());
                Assert.Contains("Образец 2", names());
                Assert.Contains("Образец 3", names());
                Assert.DoesNotContain("", names());
            });
        }

        [Fact]
        public void RenameAndRemoveReachTheWells()
        {
            string nl = Environment.NewLine;
            DataGridView plate = App.Run(() => App.Find<DataGridView>("plateLayoutDataGridView"));
            App.Run(() =>
            {
                sources().Items.Add("Старое имя");
                plate.ClearSelection();
                // By the row-letter and column-number layout, these two cells are wells C05 and
                // D06.
                plate.Rows[3].Cells[5].Selected = true;
                plate.Rows[4].Cells[6].Selected = true;
                // Selecting the source while both cells are selected is expected to write it into
                // both wells.
                sources().SelectedItem = "Старое имя";
                Assert.Equal("C05" + nl + "Старое имя" + nl + Program.plateLayout["C05"][1], plate.Rows[3].Cells[5].Value);
            });
            App.Click("renameSourceButton", d =>
            {
                ((AddSourceForm)d).sourceNameTB.Text = "Новое имя";
                App.Accept(d);
            });
            App.Run(() =>
            {
                Assert.Contains("Новое имя", names());
                Assert.DoesNotContain("Старое имя", names());
                // D06 takes the new name even though only the list entry was renamed.
                Assert.Equal("Новое имя", Program.plateLayout["D06"][0]);
                Assert.Contains("Новое имя", (string)plate.Rows[4].Cells[6].Value);
                sources().SelectedItem = "Новое имя";
            });
            App.Click("removeSourceButton");
            App.Run(() =>
            {
                Assert.DoesNotContain("Новое имя", names());
                Assert.Equal("", Program.plateLayout["C05"][0]);
                Assert.DoesNotContain("Новое имя", (string)plate.Rows[3].Cells[5].Value);
                // The selection is cleared first so that choosing ПКО does not assign it to any
                // wells.
                plate.ClearSelection();
                sources().SelectedItem = "ПКО";
            });
            // ПКО is expected to stay in the list after removal is tried.
            App.Click("removeSourceButton");
            App.Run(() => Assert.Contains("ПКО", names()));
        }
    }
}
