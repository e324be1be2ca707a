/*
 * Main form logic for a 96-well plate workflow that tests two variants, A719G and G460A. The user
 * picks or drops a plate file, then marks wells on a 13×9 layout grid with a source and an option.
 * Each change goes to Program, which returns a dictionary of well name to [source, option], and
 * updateCellsData paints it back onto the grid. Results arrive through fillResultsTable or
 * loadResults into a 19-column grid: column 0 is the sample and two nine-column groups sit in
 * columns 1–9 and 10–18. Static fields hold state shared by the handlers: the loaded fonts, the
 * sort state, and the collapse and group-visibility flags. The constructor must load the fonts
 * before anything builds a Font from Families[0].
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TellaLio
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// resultsDataGridView_Sorted sets this to 1 when a new column is sorted and then toggles
        /// it between 1 and 0. Each sort passes it as the second argument to MyComparer.
        /// </summary>
        static int dataGridViewSorted = 0; // 0 - не отсорировано, 1 - по возрастанию, 2 - по убыванию
        /// <summary>
        /// Index of the column last sorted through MyComparer. Because it starts at 10, the first
        /// sort of column 10 counts as a repeat and uses the current dataGridViewSorted of 0. A
        /// first sort of any other column takes the new-column branch.
        /// </summary>
        static int columnLastSorted = 10;
        /// <summary>
        /// The three collections are filled from TTF files in the constructor. Every later use
        /// reads Families[0], so each collection must hold one loaded family before any control
        /// font is set.
        /// </summary>
        static PrivateFontCollection normalFont = new PrivateFontCollection();  // Создаем новую коллекцию шрифтов
        static PrivateFontCollection semiboldFont = new PrivateFontCollection();  // Создаем новую коллекцию шрифтов
        static PrivateFontCollection boldFont = new PrivateFontCollection();  // Создаем новую коллекцию шрифтов
        static List<Panel> selectedCells = new List<Panel>();
        /// <summary>
        /// Index 0 is empty so that grid row i maps to rowsNames[i]: row 1 is "A" and row 8 is "H".
        /// Array.IndexOf on this array turns a well-name letter back into a row index.
        /// </summary>
        static string[] rowsNames = { "", "A", "B", "C", "D", "E", "F", "G", "H" }; // названия рядов плашки
        /// <summary>
        /// True while the results table shows only the columns ticked in the
        /// resultsTableSettingsTPMT setting. False while it shows every column except the four
        /// comment columns. collapseResultsTable flips it.
        /// </summary>
        static Boolean tableShort = false;
        /// <summary>
        /// Whether columns 1–9 are shown. It is ANDed into every visibility decision in
        /// collapseResultsTable, so the collapse toggle cannot reveal a group hidden with
        /// resultsGbutton.
        /// </summary>
        static Boolean resultsVisibleG = true;
        /// <summary>
        /// The same for columns 10–18 and resultsQbutton.
        /// </summary>
        static Boolean resultsVisibleQ = true;

        #region Форма и работа с ней

        public Form1()
        {
            InitializeComponent();
            // With KeyPreview on, form1_KeyUp receives Delete and Backspace even when the layout
            // grid or a list box has focus.
            KeyPreview = true;

            // подгружаем шрифты
            normalFont.AddFontFile($"{AppDomain.CurrentDomain.BaseDirectory}\\Resources\\SourceSansPro-Regular.ttf");
            semiboldFont.AddFontFile($"{AppDomain.CurrentDomain.BaseDirectory}\\Resources\\SourceSansPro-SemiBold.ttf");
            boldFont.AddFontFile($"{AppDomain.CurrentDomain.BaseDirectory}\\Resources\\SourceSansPro-Bold.ttf");
            // Families[0] exists only if the matching AddFontFile call above found and loaded its
            // file.
            progNameLabel.Font = new Font(semiboldFont.Families[0], 19);
            choosePlatesLabel.Font = new Font(normalFont.Families[0], 15);

            // устанавливаем шрифты, размер, выравнивание текста элементам формы
            dropHereLabel.Font = new Font(normalFont.Families[0], 15);
            // Centres the label inside dropPanel, using the label's size after the new font is
            // applied. For a 895×452 panel and a 229×23 label, integer division gives (447−114,
            // 226−11) = (333, 215).
            dropHereLabel.Location = new Point(dropPanel.Width / 2 - dropHereLabel.Width / 2, dropPanel.Height / 2 - dropHereLabel.Height / 2);
            resultsValidityLabel.Font = new Font(normalFont.Families[0], 15);

            // Создаем списки разведений, шаблонов и источников
            sourcesListBox.DrawMode = DrawMode.OwnerDrawFixed;
            sourcesListBox.Font = new Font(normalFont.Families[0], 12);
            sourcesListBox.ItemHeight = 20;
            // Insets the list 7 px on each side and 2 px top and bottom inside its background
            // picture so the picture's frame stays visible. A 186×165 background at (6, 96) gives
            // a 172×161 list at (13, 98).
            sourcesListBox.Size = new Size(sourcesLBBackground.Size.Width - 14, sourcesLBBackground.Size.Height - 4);
            sourcesListBox.Location = new Point(sourcesLBBackground.Location.X + 7, sourcesLBBackground.Location.Y + 2);

            optionsListBox.DrawMode = DrawMode.OwnerDrawFixed;
            optionsListBox.Font = new Font(normalFont.Families[0], 12);
            optionsListBox.ItemHeight = 20;
            // Same inset as the sources list: a 186×46 background at (6, 267) gives a 172×42 list
            // at (13, 269).
            optionsListBox.Size = new Size(platesLBBackground.Size.Width - 14, platesLBBackground.Size.Height - 4);
            optionsListBox.Location = new Point(platesLBBackground.Location.X + 7, platesLBBackground.Location.Y + 2);

            label1.Font = new Font(semiboldFont.Families[0], 12);
            layoutsComboBox.Font = new Font(normalFont.Families[0], 12);
            // Puts the combo 2 px below label1, then places its background picture 7 px left of
            // and 1 px above the combo so it frames it.
            layoutsComboBox.Location = new Point(13, label1.Location.Y + label1.Size.Height + 2);
            layoutCBBackground.Location = new Point(layoutsComboBox.Location.X - 7, layoutsComboBox.Location.Y - 1);

            labelResults.Font = new Font(semiboldFont.Families[0], 12);
            // Aligns the two captions with the left and right button columns of
            // alleleResultsButtonsPanel, at x 0 and 113, on one line at y 30.
            labelResults.Location = new Point(saveResultsButtonA.Location.X, 30);
            labelTable.Font = new Font(semiboldFont.Families[0], 12);
            labelTable.Location = new Point(printSummaryButton.Location.X, 30);

            // создаем таблицу с результатами тестирования
            createPlatesLayoutDataGridView();

            // добавляем в список источников ПКО и ОКО
            sourcesListBox.Items.Add("ПКО");
            // These two fixed entries are protected: removeSourceButton_Click and
            // renameSourceButton_Click refuse to touch them. fillResultsTable and loadResults also
            // colour rows with these sample names by a separate rule.
            sourcesListBox.Items.Add("ОКО");

            //////////////
            //TPMT
            setOptionsLBtoAllelePCR(); //Заполняет pcrOptionsListBox значениями A719G и G460A
            Program.pcrType = 1; // аллельная ПЦР: результаты сохраняются и загружаются как .rsa

            // Directory.GetFiles throws DirectoryNotFoundException when the folder is absent, so
            // the SavedPlateLayoutsAllele folder under the application directory must exist when
            // the form is built.
            updateLayoutsComboBox(); // Обновляет список выбора шаблонов файлов с результатами Allele
            createResultsTable(); // Создает таблицу результатов TPMT
            // Must follow createResultsTable, which attaches the CellFormatting and Scroll
            // handlers and sets base styles. This call then rebuilds the columns and ends by
            // collapsing the table, leaving tableShort true.
            formatResultsTableForAllele(); // Переделывает таблицу результатов под TPMT
        }
        #endregion

        #region выбор листа результатов и шаблона раскладки
        /// <summary>
        /// Shared owner-draw handler for both list boxes; the constructor switched them to
        /// OwnerDrawFixed. A selected item is drawn in bold on the list's own light-blue colour
        /// rather than the system highlight. Other items are drawn in the regular face.
        /// </summary>
        private void ListBox_DrawItem(object sender, DrawItemEventArgs e)
        {

            // Index is −1 when the list has no items but still gets a paint request, and there is
            // no text to draw then.
            if (e.Index == -1) return;
            ListBox lb = (ListBox)sender;

            if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
            {
                // Rebuilds the event args with the Selected bit cleared by XOR and a custom back
                // colour. DrawBackground then fills with that colour instead of the system
                // selection colour, and only the bold font marks the selection.
                e = new DrawItemEventArgs(e.Graphics,
                                          Control.DefaultFont,
                                          e.Bounds,
                                          e.Index,
                                          e.State ^ DrawItemState.Selected,
                                          e.ForeColor,
                                          Color.FromArgb(184, 222, 255));//Choose the color
                e.DrawBackground();
                using (System.Drawing.Font font = new System.Drawing.Font(boldFont.Families[0], 12, FontStyle.Bold))
                    e.Graphics.DrawString(lb.Items[e.Index].ToString(), font, Brushes.Black, e.Bounds);
            }

            else
            {
                e.DrawBackground();
                using (System.Drawing.Font font = new System.Drawing.Font(normalFont.Families[0], 12))
                    e.Graphics.DrawString(lb.Items[e.Index].ToString(), font, Brushes.Black, e.Bounds);
            }

            e.DrawFocusRectangle();//Focus Rectangle
        }
        public void outputError(string errorText)
        {
            MessageBox.Show(errorText);
        }

        /// <summary>
        /// Refills the layout combo with file names stripped of extension.
        /// layoutsComboBox_SelectedIndexChanged later rebuilds the full path by appending ".pll" to
        /// the chosen name.
        /// </summary>
        private void updateLayoutsComboBox()
        {
            // Clearing the items can leave SelectedItem null. layoutsComboBox_SelectedIndexChanged
            // returns early in that case, so no layout is loaded during a refresh.
            layoutsComboBox.Items.Clear();
            string subfolder = "Allele";
            // BaseDirectory + "\\SavedPlateLayouts" + "Allele" names the SavedPlateLayoutsAllele
            // folder. The save and load dialogs build the same folder name from the same pieces.
            string[] fileEntries = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + $"\\SavedPlateLayouts" + subfolder);
            foreach (string path in fileEntries)
            {
                layoutsComboBox.Items.Add(Path.GetFileNameWithoutExtension(path));
            }
        }

        /// <summary>
        /// In this allele mode the option list is fixed to the two variant names. The add and
        /// remove buttons are hidden so the saved-solutions list in settings is not offered.
        /// </summary>
        private void setOptionsLBtoAllelePCR()
        {
            optionsListBox.Items.Clear();
            optionsListBox.Items.Add("A719G");
            optionsListBox.Items.Add("G460A");
            addOptionButton.Hide();
            removeOptionButton.Hide();
        }

        /// <summary>
        /// Replaces the option list with the SavedSolutions strings from user settings, in their
        /// stored order. addAnotherSolution and removeOptionButton_Click call it after every
        /// change.
        /// </summary>
        private void updateSolutionsListBoxItems()
        {
            // Добавляем список в форму, из панели управления
            optionsListBox.Items.Clear();

            // Возвращаем массив с данными, для последующей сортировки
            System.Collections.Specialized.StringCollection col = TellaLio.Properties.Settings.Default.SavedSolutions;
            // StringCollection does not feed AddRange directly, so its items are copied to a
            // string array of the same length first.
            string[] myArr = new string[col.Count];
            col.CopyTo(myArr, 0);

            // Добавляем массив строк в список 
            optionsListBox.Items.AddRange(myArr);

        }

        /// <summary>
        /// Processing needs a plate file: Program.platePath is set through setPlatePath by the open
        /// dialog or a drop. The ParametersForm dialog must return OK before Program.processPlates
        /// runs; cancelling it does nothing.
        /// </summary>
        private void processPlatesButton_Click(object sender, EventArgs e)
        {
            if (Program.platePath == "")
            {
                MessageBox.Show("Ошибка! Не выбран файл с результатами ПЦР");
            }
            else
            {
                ParametersForm par = new ParametersForm();
                if (par.ShowDialog() == DialogResult.OK)
                {
                    Program.processPlates();
                }
            }
        }

        /// <summary>
        /// Opens the bundled tutorial PDF with whatever program the system associates with .pdf
        /// files.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start($"{AppDomain.CurrentDomain.BaseDirectory}\\Resources\\tutorial_TPMT.pdf");
        }

        private void parametersButton_Click(object sender, EventArgs e)
        {
            ParametersForm par = new ParametersForm();
            par.ShowDialog();
        }

        #endregion

        #region Сохранение и открытие шаблонов расположения плашек

        private void printLayoutButton_Click(object sender, EventArgs e)
        {
            Program.printPlatesLayout();
        }

        /// <summary>
        /// The dialog can add several sources in one session. Each press of its moreButton adds the
        /// typed name through addSourceFormButton_Click and clears the box, and OK adds whatever
        /// text remains.
        /// </summary>
        private void addSourceButton_Click(object sender, EventArgs e)
        {
            AddSourceForm asf = new AddSourceForm("Добавление нового образца");
            asf.moreButton.Click += new EventHandler(addSourceFormButton_Click);
            if (asf.ShowDialog() == DialogResult.OK)
            {
                addAnotherSource(asf.sourceNameTB.Text);
            }
        }

        /// <summary>
        /// Handles moreButton inside the AddSourceForm. The sender's parent is taken as the dialog,
        /// so the button must sit directly on the form and not inside a panel.
        /// </summary>
        private void addSourceFormButton_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            AddSourceForm asf = button.Parent as AddSourceForm;
            addAnotherSource(asf.sourceNameTB.Text);
            asf.sourceNameTB.Text = "";
            asf.sourceNameTB.Focus();
        }

        /// <summary>
        /// Empty names and exact duplicates of an existing item are ignored, so pressing more and
        /// then OK with the same text adds it once.
        /// </summary>
        private void addAnotherSource(string source)
        {
            if (source != "" && !sourcesListBox.Items.Contains(source)) sourcesListBox.Items.Add(source);
        }

        /// <summary>
        /// Clearing comes first: Program.renameSource with an empty new name blanks the source in
        /// every well that used it. The affected wells are repainted, and then the list entry is
        /// removed.
        /// </summary>
        private void removeSourceButton_Click(object sender, EventArgs e)
        {
            if (sourcesListBox.SelectedIndex >= 0)
            {
                // The two fixed control entries cannot be removed.
                if (sourcesListBox.SelectedItem.ToString() != "ПКО" && sourcesListBox.SelectedItem.ToString() != "ОКО")
                {
                    // The returned wells carry an empty source, and updateCellsData skips empty
                    // names, so the removed source is not re-added to the list.
                    updateCellsData(Program.renameSource(sourcesListBox.SelectedItem.ToString(), ""));
                    sourcesListBox.Items.RemoveAt(sourcesListBox.SelectedIndex);
                }
            }
        }

        /// <summary>
        /// Choosing a source assigns it to every selected well at once. Because this fires only on
        /// a change of selection, applying the same source to more wells requires selecting a
        /// different item and then this one again.
        /// </summary>
        private void sourcesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (plateLayoutDataGridView.SelectedCells.Count != 0 && sourcesListBox.SelectedIndex != -1)
            {
                List<string> cellsNames = new List<string>();
                foreach (DataGridViewCell c in plateLayoutDataGridView.SelectedCells)
                {
                    // Row 0 and column 0 hold the grid's labels, not wells, so they are skipped
                    // even when a whole row or column is selected.
                    if (c.ColumnIndex != 0 && c.RowIndex != 0)
                    {
                        // Builds the zero-padded well name that Program and updateCellsData use.
                        // Row 2, column 7 becomes "B07"; row 2, column 11 becomes "B11".
                        if (c.ColumnIndex < 10) cellsNames.Add(rowsNames[c.RowIndex] + "0" + c.ColumnIndex.ToString());
                        else cellsNames.Add(rowsNames[c.RowIndex] + c.ColumnIndex.ToString());
                    }
                }
                // Program returns the wells it changed, and only those cells are repainted.
                updateCellsData(Program.setSourceForCells(sourcesListBox.SelectedItem.ToString(), cellsNames));

            }
        }

        /// <summary>
        /// Renames a source both in the list and, through Program.renameSource, in every well that
        /// used it. The fixed control entries are excluded.
        /// </summary>
        private void renameSourceButton_Click(object sender, EventArgs e)
        {
            if (sourcesListBox.SelectedIndex >= 0)
            {
                if (sourcesListBox.SelectedItem.ToString() != "ПКО" && sourcesListBox.SelectedItem.ToString() != "ОКО")
                {
                    string oldName = sourcesListBox.SelectedItem.ToString();
                    AddSourceForm asf = new AddSourceForm("Переименование образца");
                    asf.sourceNameTB.Text = sourcesListBox.Items[sourcesListBox.SelectedIndex].ToString();
                    asf.moreButton.Hide();
                    // As when adding, an empty name or one already in the list is ignored.
                    if (asf.ShowDialog() == DialogResult.OK && asf.sourceNameTB.Text != "" && !sourcesListBox.Items.Contains(asf.sourceNameTB.Text))
                    {
                        string newName = asf.sourceNameTB.Text;
                        // Assigning by index replaces the entry in place, keeping its position and
                        // selection index.
                        sourcesListBox.Items[sourcesListBox.SelectedIndex] = newName;
                        // Program is asked to rename after the list already holds the new name, so
                        // updateCellsData finds it there and adds no duplicate.
                        updateCellsData(Program.renameSource(oldName, newName));
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors sourcesListBox_SelectedIndexChanged but assigns the chosen option to the
        /// selected wells through Program.setOptionForCells.
        /// </summary>
        private void optionsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (optionsListBox.SelectedIndex != -1)
            {
                if (plateLayoutDataGridView.SelectedCells.Count != 0)
                {
                    List<string> cellsNames = new List<string>();
                    foreach (DataGridViewCell c in plateLayoutDataGridView.SelectedCells)
                    {
                        if (c.ColumnIndex != 0 && c.RowIndex != 0)
                        {
                            if (c.ColumnIndex < 10) cellsNames.Add(rowsNames[c.RowIndex] + "0" + c.ColumnIndex.ToString());
                            else cellsNames.Add(rowsNames[c.RowIndex] + c.ColumnIndex.ToString());
                        }
                    }
                    updateCellsData(Program.setOptionForCells(optionsListBox.SelectedItem.ToString(), cellsNames));
                }
            }
        }

        /// <summary>
        /// Same flow as addSourceButton_Click, but each entry is validated and persisted by
        /// addAnotherSolution. The button is hidden in this allele mode.
        /// </summary>
        private void addOptionButton_Click(object sender, EventArgs e)
        {
            AddSourceForm asf = new AddSourceForm("Добавление нового разведения");
            asf.moreButton.Click += new EventHandler(addSolutionFormButton_Click);
            if (asf.ShowDialog() == DialogResult.OK)
            {
                addAnotherSolution(asf.sourceNameTB.Text, asf);
            }
        }

        private void addSolutionFormButton_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            AddSourceForm asf = button.Parent as AddSourceForm;
            addAnotherSolution(asf.sourceNameTB.Text, asf);
            asf.sourceNameTB.Text = "";
            asf.sourceNameTB.Focus();
        }

        /// <summary>
        /// Accepts a dilution as "a/b" or "a:b" with integer parts and a nonzero b, or as a decimal
        /// written with either a comma or a dot. The computed value only validates the input; the
        /// original text is what gets stored. For example "1/5" and "1:5" pass, "1/0" and "1/2/3"
        /// fail, and "0,2" passes.
        /// </summary>
        private void addAnotherSolution(string solution, AddSourceForm addSolutionForm)
        {
            System.Collections.Specialized.StringCollection col = TellaLio.Properties.Settings.Default.SavedSolutions;


            // Проверяем что в строке содержатся только цифры
            int ix = 0;
            int jx = 0;
            float result;


            Boolean correctInput = false;


            // A slash takes precedence: "1/2:3" is split on '/' into "1" and "2:3", and the second
            // part fails int.TryParse.
            if (solution.Contains('/'))
            {
                string[] newValues = solution.Split('/');
                if (newValues.Count() == 2)
                {
                    if (int.TryParse(newValues[0], out ix) && int.TryParse(newValues[1], out jx))
                    {
                        if (jx != 0)
                        {
                            correctInput = true;
                            // The quotient is computed but never read after this; only
                            // correctInput matters.
                            result = (float)ix / jx;
                        }
                    }
                }
            }
            else if (solution.Contains(':'))
            {
                string[] newValues = solution.Split(':');
                if (newValues.Count() == 2)
                {
                    if (int.TryParse(newValues[0], out ix) && int.TryParse(newValues[1], out jx))
                    {
                        if (jx != 0)
                        {
                            correctInput = true;
                            result = (float)ix / jx;
                        }
                    }
                }
            }
            else
            {
                // The comma is swapped for a dot before parsing with the invariant culture, so
                // "0,2" and "0.2" both give 0.2 and a comma never acts as a thousands separator.
                if (float.TryParse(solution.Replace(',', '.'), NumberStyles.Number, CultureInfo.InvariantCulture.NumberFormat, out result))
                    correctInput = true;
            }


            // Duplicates are checked against the stored strings exactly, so "1/5" and "1:5" are
            // kept as two entries.
            if (correctInput)
            {
                if (solution != "" && !col.Contains(solution))
                {
                    // Добавляем новый пункт в список 
                    col.Add(solution);
                    // Writes the collection back and saves it to user settings, so the list
                    // survives restarts.
                    TellaLio.Properties.Settings.Default.SavedSolutions = col;
                    TellaLio.Properties.Settings.Default.Save();

                    updateSolutionsListBoxItems();
                }
            }
            else
            {
                addSolutionForm.setMsgBoxShowing();
                outputError("Неверный формат! Введите разведение в формате 1/5, 1:5 или десятичную дробь 0,2");
            }
        }

        /// <summary>
        /// Removes the selected option from the saved settings and reloads the list. It is reached
        /// only through removeOptionButton, which setOptionsLBtoAllelePCR hides.
        /// </summary>
        private void removeOptionButton_Click(object sender, EventArgs e)
        {
            if (optionsListBox.SelectedIndex >= 0)
            {

                System.Collections.Specialized.StringCollection col = TellaLio.Properties.Settings.Default.SavedSolutions;
                // Удаляем разбавление из списка 
                if (col.Contains(optionsListBox.SelectedItem.ToString()))
                {
                    col.Remove(optionsListBox.SelectedItem.ToString());
                }
                // Сохраняем изменения в настройках
                TellaLio.Properties.Settings.Default.SavedSolutions = col;
                TellaLio.Properties.Settings.Default.Save();

                // Обновляем список 
                updateSolutionsListBoxItems();
            }
        }

        /// <summary>
        /// Delete or Backspace blanks every selected well through Program.setBlankCells and
        /// repaints the returned cells.
        /// </summary>
        private void form1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back)
            {
                if (plateLayoutDataGridView.SelectedCells.Count != 0)
                {
                    List<string> cellsNames = new List<string>();
                    foreach (DataGridViewCell c in plateLayoutDataGridView.SelectedCells)
                    {
                        if (c.ColumnIndex != 0 && c.RowIndex != 0)
                        {
                            if (c.ColumnIndex < 10) cellsNames.Add(rowsNames[c.RowIndex] + "0" + c.ColumnIndex.ToString());
                            else cellsNames.Add(rowsNames[c.RowIndex] + c.ColumnIndex.ToString());
                        }
                    }
                    // Header cells were filtered out above, so a fully selected row or column
                    // clears only its wells.
                    updateCellsData(Program.setBlankCells(cellsNames));
                }
            }
        }

        /// <summary>
        /// Saves the current layout as a .pll file through Program. It then refreshes the combo so
        /// the new file appears, and shows its name as the combo text.
        /// </summary>
        private void saveLayoutButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            string subfolder = "Allele";
            // The dialog opens in the SavedPlateLayoutsAllele folder; it is also the folder
            // updateLayoutsComboBox lists. A file saved elsewhere will not appear in the combo.
            saveFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + $"SavedPlateLayouts" + subfolder + "\\";
            saveFileDialog.Filter = $"Раскладки плашек, .pll |*.pll";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Program owns the layout data and its file format; this form only supplies the
                // path.
                Program.savePlateLayoutToPath(saveFileDialog.FileName);
                updateLayoutsComboBox();
                layoutsComboBox.Text = Path.GetFileNameWithoutExtension(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Loads a layout from any chosen .pll file. Program.loadPlatesLayout fills
        /// Program.plateLayout, and the whole dictionary is then painted onto the grid.
        /// </summary>
        private void loadLayoutButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            string subfolder = "Allele";
            openFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory + $"SavedPlateLayouts" + subfolder + "\\";
            openFileDialog.Filter = $"Раскладки плашек, .pll|*.pll";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Multiselect is off, so FileNames holds just the chosen file.
                Program.loadPlatesLayout(openFileDialog.FileNames.FirstOrDefault());
                updateCellsData(Program.plateLayout);
            }

        }

        /// <summary>
        /// Picking a name in the combo loads the layout file of that name from the
        /// SavedPlateLayoutsAllele folder and repaints the grid.
        /// </summary>
        private void layoutsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (layoutsComboBox.SelectedItem == null) return;
            string subfolder = "Allele";
            // Rebuilds the path from the folder, the displayed name and ".pll", the reverse of how
            // updateLayoutsComboBox stripped the extension.
            Program.loadPlatesLayout(AppDomain.CurrentDomain.BaseDirectory + $"SavedPlateLayouts" + subfolder + "\\" + layoutsComboBox.SelectedItem.ToString() + ".pll");
            updateCellsData(Program.plateLayout);
        }
        #endregion

        #region Добавление файлов с результатами ПЦР
        /// <summary>
        /// Lets the user pick one plate export, .csv or .xml. It records the file through
        /// setPlatePath and remembers its folder for the next dialog.
        /// </summary>
        private void addPlateButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The remembered folder is used only if it still exists; otherwise the dialog opens in
            // its default location.
            if (Directory.Exists(TellaLio.Properties.Settings.Default.CSVLastPath)) openFileDialog.InitialDirectory = TellaLio.Properties.Settings.Default.CSVLastPath;
            openFileDialog.Filter = $"CSV and XML Files|*.csv; *.xml";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // dropPanel covers the layout grid at almost the same bounds. Hiding it uncovers
                // the grid, and it is never shown again in this form.
                dropPanel.Hide();

                // With Multiselect off this loop runs once; it matches the loop the drop handlers
                // use.
                foreach (string filePath in openFileDialog.FileNames)
                {
                    setPlatePath(filePath);
                }
                // The remembered folder is saved to user settings right away so the next dialog
                // starts there.
                TellaLio.Properties.Settings.Default.CSVLastPath = Path.GetDirectoryName(openFileDialog.FileNames.FirstOrDefault());
                TellaLio.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The label shows only the file name, while Program keeps the full path that
        /// processPlatesButton_Click checks.
        /// </summary>
        private void setPlatePath(string filePath)
        {
            string truncatedFileName = Path.GetFileName(filePath);
            choosePlatesLabel.Text = truncatedFileName;
            Program.setPlatePath(filePath);
        }
        #endregion

        #region Таблица с раскладкой плашек и описанием образцов
        /// <summary>
        /// Builds the plate map as 13 columns by 9 rows. Row 0 carries the column numbers
        /// "01"–"12", and column 0 carries the row letters. Every well cell starts out holding its
        /// own name, such as "C05", until updateCellsData replaces it with three lines.
        /// </summary>
        private void createPlatesLayoutDataGridView()
        {
            plateLayoutDataGridView.ColumnCount = 13;
            plateLayoutDataGridView.ColumnHeadersVisible = false;
            plateLayoutDataGridView.RowHeadersVisible = false;
            plateLayoutDataGridView.AllowUserToAddRows = false;
            plateLayoutDataGridView.AllowUserToDeleteRows = false;
            plateLayoutDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            plateLayoutDataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.None;
            plateLayoutDataGridView.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
            plateLayoutDataGridView.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The size handler re-fits the font and the equal row and column sizes whenever the
            // grid is resized with the form.
            plateLayoutDataGridView.SizeChanged += new EventHandler(dgv_sizeChanged);

            ///////////////////////////////// Создаем стили для ячеек
            var dgvsDefault = plateLayoutDataGridView.DefaultCellStyle;
            dgvsDefault.BackColor = Color.FromArgb(219, 238, 255);
            dgvsDefault.ForeColor = Color.FromArgb(33, 35, 38);
            dgvsDefault.SelectionForeColor = Color.FromArgb(33, 35, 38);
            dgvsDefault.SelectionBackColor = Color.FromArgb(255, 244, 191);

            //////////////////////////////// Создаем красиво разлинеенную шахматку 96 плашек
            string[] firstRow = { "", "01", "02", "03", "04", "05", "06", "07", "08", "09", "10", "11", "12" };
            // The first cell of the header row is empty and stays as the grid's corner, which
            // plateLayoutDataGridView_CellClick always deselects.
            plateLayoutDataGridView.Rows.Add(firstRow);
            for (int i = 1; i < rowsNames.Count(); i++)
            {
                List<string> a = new List<string>();
                // firstRow[0] is empty, so the first cell of row i is just the letter, such as
                // "A", and becomes the row label. The rest become "A01" to "A12".
                foreach (string b in firstRow) { a.Add(rowsNames[i] + b); }
                plateLayoutDataGridView.Rows.Add(a.ToArray());
            }
            var dgvsFirstRow = new DataGridViewCellStyle(dgvsDefault);
            dgvsFirstRow.BackColor = Color.FromArgb(208, 225, 242);
            plateLayoutDataGridView.Rows[0].DefaultCellStyle = dgvsFirstRow;
            plateLayoutDataGridView.Columns[0].DefaultCellStyle = dgvsFirstRow;
            // Each of the 9 rows gets an equal share of the grid height, so the grid fills its
            // panel without a scrollbar.
            foreach (DataGridViewRow dr in plateLayoutDataGridView.Rows) dr.Height = plateLayoutDataGridView.Height / 9;

            ///////////////////////////////// Задаем правильный шрифт для ячеек
            setPlateDataGridViewFont();

        }

        /// <summary>
        /// Finds the largest font, in 0.5-point steps from 2.5, at which the sample text fits a
        /// cell's width and three lines of it fit a cell's height. Three lines match the name,
        /// source and option that updateCellsData writes into each well.
        /// </summary>
        private void setPlateDataGridViewFont()
        {
            ////////////////////////////// Задаем текст, который не должен не помещаться в ячейку
            string minSizeString = "DRB1*1303";
            // Размеры ячейки (без рамки, 2 пкс)
            int cellWidth = plateLayoutDataGridView.Size.Width / 13;
            // For the designer's 895×452 grid a cell is 68×50 px. So the sample must measure under
            // 68 px wide and three times its height under 50 px.
            int cellHeight = plateLayoutDataGridView.Size.Height / 9;

            // Ищем максимальный шрифт, который можно использовать и помещающийся в ячейку по ширине и высоте
            float fntSize = 2.5f;
            // Each test measures the next candidate size. When the loop stops, fntSize is the last
            // size that fit, or 2.5 if even 3.0 did not.
            Size fontSize = TextRenderer.MeasureText(minSizeString, new Font(semiboldFont.Families[0], fntSize + 0.5f));
            while (fontSize.Width < cellWidth && fontSize.Height * 3 < cellHeight)
            {
                fntSize += 0.5f;
                fontSize = TextRenderer.MeasureText(minSizeString, new Font(semiboldFont.Families[0], fntSize + 0.5f));
            }

            // Применяем найденый максимальный шрифт
            plateLayoutDataGridView.DefaultCellStyle.Font = new Font(semiboldFont.Families[0], fntSize);
            // The row and column labels are drawn at twice the well font size.
            plateLayoutDataGridView.Columns[0].DefaultCellStyle.Font = new Font(semiboldFont.Families[0], fntSize * 2);
            plateLayoutDataGridView.Rows[0].DefaultCellStyle.Font = new Font(semiboldFont.Families[0], fntSize * 2);
        }

        private void dgv_sizeChanged(object sender, EventArgs e)
        {
            setPlateDataGridViewFont();

            // Column widths are reset to an equal thirteenth of the width along with the row
            // heights.
            foreach (DataGridViewColumn dc in plateLayoutDataGridView.Columns) dc.Width = plateLayoutDataGridView.Width / 13;
            foreach (DataGridViewRow dr in plateLayoutDataGridView.Rows) dr.Height = plateLayoutDataGridView.Height / 9;
        }

        /// <summary>
        /// Clicking a row or column label extends the label's selected state to its whole row or
        /// column. Clicking the corner only deselects it.
        /// </summary>
        private void plateLayoutDataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell cell = plateLayoutDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // The corner cell at (0, 0) is neither a row nor a column label.
            if (e.ColumnIndex == 0 && e.RowIndex == 0)
            {
                cell.Selected = false;
            }
            else
            {
                if (e.ColumnIndex == 0)
                { // Если щелкнули по нулевому столбцу, то выделим всю строку с данными ячейками
                    // The click has already toggled the label cell. If it is now selected the
                    // whole row is selected; otherwise the whole row is deselected.
                    if (plateLayoutDataGridView.SelectedCells.Contains(cell))
                    {
                        foreach (DataGridViewCell c in plateLayoutDataGridView.Rows[e.RowIndex].Cells) c.Selected = true;
                    }
                    else
                    {
                        foreach (DataGridViewCell c in plateLayoutDataGridView.Rows[e.RowIndex].Cells) c.Selected = false;
                    }
                }

                // Column labels work the same way down their column. Row 0's label cells are
                // selected with it, but they are skipped when well names are built.
                if (e.RowIndex == 0)
                { // Если щелкнули по нулевой строке, то выделим весь столбец с данными ячейками
                    if (plateLayoutDataGridView.SelectedCells.Contains(cell))
                    {
                        foreach (DataGridViewRow r in plateLayoutDataGridView.Rows) r.Cells[e.ColumnIndex].Selected = true;
                    }
                    else
                    {
                        foreach (DataGridViewRow r in plateLayoutDataGridView.Rows) r.Cells[e.ColumnIndex].Selected = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each key is a well name such as "B07", and each value is a list whose first two items
        /// are the source and option. A list shorter than two items throws here. The cell text
        /// becomes three lines: name, source, option.
        /// </summary>
        public void updateCellsData(Dictionary<string, List<string>> cellsDict)
        {
            foreach (string s in cellsDict.Keys)
            {
                string newline = Environment.NewLine;
                // The first character picks the row and the rest the column. "H12" gives row 8 and
                // column 12; "B07" gives row 2 and column 7.
                int rowIndex = Array.IndexOf(rowsNames, s.Substring(0, 1));
                int cellNums = int.Parse(s.Substring(1));
                DataGridViewCell cell = plateLayoutDataGridView.Rows[rowIndex].Cells[cellNums];
                string value = s + newline + cellsDict[s][0] + newline + cellsDict[s][1];
                cell.Value = value;
                // Sources found in a loaded or changed layout that the list does not yet hold are
                // added, so any layout's sources become selectable. Empty sources are skipped.
                if (!sourcesListBox.Items.Contains(cellsDict[s][0]) && cellsDict[s][0] != "") sourcesListBox.Items.Add(cellsDict[s][0]);
            }
        }
        #endregion

        #region Таблица с результатами тестирования

        /// <summary>
        /// Lets code outside the form read the validity text currently shown above the results.
        /// </summary>
        public string returnResultsValidityLabelText()
        {
            return resultsValidityLabel.Text;
        }

        /// <summary>
        /// Base setup only: row headers off, fixed column widths, colours and fonts. The
        /// CellFormatting and Scroll handlers are attached here rather than in the designer.
        /// formatResultsTableForAllele then replaces the columns.
        /// </summary>
        private void createResultsTable()
        { // Только общая базовая настройка
            resultsDataGridView.ColumnCount = 9;
            resultsDataGridView.RowHeadersVisible = false;
            resultsDataGridView.AllowUserToAddRows = false;
            resultsDataGridView.AllowUserToDeleteRows = false;
            resultsDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            // Without this the system header style would override the custom header back colour
            // set below.
            resultsDataGridView.EnableHeadersVisualStyles = false;

            // Supplies the tooltips that show the hidden comment columns.
            this.resultsDataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.resultsDGV_CellFormatting);

            // Scrolling moves the header cells, so the whole grid is invalidated to repaint the
            // group bands drawn in resultsDVG_Paint.
            this.resultsDataGridView.Scroll += new System.Windows.Forms.ScrollEventHandler(this.resultsDataGridView_Scroll);

            //Доступ к общим параметрам
            var dgvsDefault = resultsDataGridView.DefaultCellStyle;
            dgvsDefault.BackColor = Color.FromArgb(219, 238, 255);
            dgvsDefault.ForeColor = Color.FromArgb(33, 35, 38);
            dgvsDefault.SelectionForeColor = Color.FromArgb(33, 35, 38);
            dgvsDefault.SelectionBackColor = Color.FromArgb(255, 244, 191);
            dgvsDefault.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvsDefault.Font = new Font(normalFont.Families[0], 10);

            //Доступ к общим параметрам названий столбцов
            var dgvsHeader = resultsDataGridView.ColumnHeadersDefaultCellStyle;
            dgvsHeader.BackColor = Color.FromArgb(208, 225, 242);
            dgvsHeader.ForeColor = Color.FromArgb(33, 35, 38);
            dgvsHeader.Font = new Font(semiboldFont.Families[0], 10);
            dgvsHeader.Alignment = DataGridViewContentAlignment.BottomCenter;
        }

        /// <summary>
        /// Lays out the 19 result columns: sample name in 0, then two identical nine-column groups
        /// in 1–9 and 10–18. Each group has two Ct values, a check, its comment, a delta, two
        /// thresholds, a result and its comment. resultsDVG_Paint labels the two groups A719G and
        /// G460A.
        /// </summary>
        private void formatResultsTableForAllele()
        { // Таблица для Allele
            resultsDataGridView.Columns.Clear();
            // ColumnCount creates unnamed text columns; the names set below are what
            // resultsDGV_CellFormatting matches on to find check and result columns.
            resultsDataGridView.ColumnCount = 19;

            resultsDataGridView.Columns[0].Name = "Образец";

            resultsDataGridView.Columns[1].Name = "CtFAM";
            resultsDataGridView.Columns[2].Name = "CtROX";
            resultsDataGridView.Columns[3].Name = "Проверка";
            resultsDataGridView.Columns[4].Name = "Комментарий";
            resultsDataGridView.Columns[5].Name = "Дельта";
            resultsDataGridView.Columns[6].Name = "ТО 50";
            resultsDataGridView.Columns[7].Name = "ТО 100";
            resultsDataGridView.Columns[8].Name = "Результат";
            resultsDataGridView.Columns[9].Name = "Комментарий";

            resultsDataGridView.Columns[10].Name = "CtFAM";
            resultsDataGridView.Columns[11].Name = "CtROX";
            resultsDataGridView.Columns[12].Name = "Проверка";
            resultsDataGridView.Columns[13].Name = "Комментарий";
            resultsDataGridView.Columns[14].Name = "Дельта";
            resultsDataGridView.Columns[15].Name = "ТО 50";
            resultsDataGridView.Columns[16].Name = "ТО 100";
            resultsDataGridView.Columns[17].Name = "Результат";
            resultsDataGridView.Columns[18].Name = "Комментарий";

            //Блокируем юзеру изменения там, где не нужно
            foreach (DataGridViewColumn column in resultsDataGridView.Columns) column.ReadOnly = true;
            // Columns 4, 9, 13 and 18 hold comments; they stay hidden and are read through
            // tooltips. collapseResultsTable and the group buttons skip them when showing the full
            // table.
            resultsDataGridView.Columns[4].Visible = false;
            resultsDataGridView.Columns[9].Visible = false;
            resultsDataGridView.Columns[13].Visible = false;
            resultsDataGridView.Columns[18].Visible = false;

            //Меняем высоту хедера
            resultsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.EnableResizing;
            // The header height can only be set by hand outside the designer's AutoSize mode.
            // After fixing it at 46 px, resizing is turned off so the group bands painted in the
            // top 23 px keep their place.
            resultsDataGridView.ColumnHeadersHeight = 46;
            resultsDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;

            //Подбираем оптимальную ширину каждого столбца
            string[] names = { "ДНКДНК", "88,88", "88,88", "Концентрация ДНК недостаточна", "Комментарий",
                    "88,88","88,88","88,88","Положительный(в гомозиготе)","Комментарий",
                    "88,88;", "88,88;", "Концентрация ДНК недостаточна", "Комментарий",
                    "88,88","88,88","88,88","Положительный(в гомозиготе)","Комментарий"};
            // Each column width is the header-font width of a representative sample plus 25 px.
            // The names array must have one entry for each of the 19 columns.
            for (int i = 0; i < resultsDataGridView.Columns.Count; i++)
            {
                int width = TextRenderer.MeasureText(names[i], new Font(semiboldFont.Families[0], 10)).Width + 25;
                resultsDataGridView.Columns[i].Width = width;
                resultsDataGridView.Columns[i].HeaderCell.Style.Alignment = DataGridViewContentAlignment.BottomCenter;
            }

            // Forcing tableShort false before collapsing makes collapseResultsTable take its short
            // branch, so the table starts collapsed to the columns ticked in settings.
            tableShort = false;
            collapseResultsTable();
        }

        /// <summary>
        /// Replaces the results table with the given lines; each line is one row of
        /// semicolon-separated fields with at least 18 of them. Cell colours come from the field
        /// text: green for a positive or adequate value and purple for a negative or insufficient
        /// one. An empty list still updates the validity text but leaves the old rows in place.
        /// </summary>
        public void fillResultsTable(string resultsValidity, List<string> results)
        {
            // Writes each raw result line to the console before it is parsed.
            foreach (string a in results) Console.WriteLine(a);

            // Добавляем в Label информацию о валидации результатов тестирования
            resultsValidityLabel.Text = resultsValidity;

            // Заполняем таблицу с результатами
            if (results.Count() > 0)
            {
                // Rows are cleared only when there is something to show, so an empty result keeps
                // the previous table.
                resultsDataGridView.Rows.Clear();

                //////// Заполняем таблицу значениями и задаем цвет шрифта для лучшего отображения
                int ind = 0;
                foreach (string s in results)
                {
                    // Fields map to columns by position: field 0 to the sample column, 3 and 12 to
                    // the checks, 8 and 17 to the results.
                    string[] cell = s.Split(';');
                    resultsDataGridView.Rows.Add(cell);
                    // The control rows colour their checks by any negation, "не " or "Не ", while
                    // sample rows below look for specific phrases.
                    if (cell[0] == "ПКО" || cell[0] == "ОКО")
                    {
                        // For example a check text containing "не " turns purple; any other text,
                        // including empty, turns green.
                        if (cell[3].Contains("не ") || cell[3].Contains("Не ")) resultsDataGridView.Rows[ind].Cells[3].Style.ForeColor = Color.FromArgb(148, 50, 135);
                        else resultsDataGridView.Rows[ind].Cells[3].Style.ForeColor = Color.FromArgb(67, 153, 37);

                        if (cell[12].Contains("не ") || cell[12].Contains("Не ")) resultsDataGridView.Rows[ind].Cells[12].Style.ForeColor = Color.FromArgb(148, 50, 135);
                        else resultsDataGridView.Rows[ind].Cells[12].Style.ForeColor = Color.FromArgb(67, 153, 37);

                        if (cell[8].Contains("Положительный")) resultsDataGridView.Rows[ind].Cells[8].Style.ForeColor = Color.FromArgb(67, 153, 37);
                        else if (cell[8].Contains("Отрицательный")) resultsDataGridView.Rows[ind].Cells[8].Style.ForeColor = Color.FromArgb(148, 50, 135);

                        if (cell[17].Contains("Положительный")) resultsDataGridView.Rows[ind].Cells[17].Style.ForeColor = Color.FromArgb(67, 153, 37);
                        else if (cell[17].Contains("Отрицательный")) resultsDataGridView.Rows[ind].Cells[17].Style.ForeColor = Color.FromArgb(148, 50, 135);
                    }
                    else
                    {
                        // For sample rows a check matching neither phrase keeps the default
                        // colour.
                        if (cell[3].Contains("не достаточна")) resultsDataGridView.Rows[ind].Cells[3].Style.ForeColor = Color.FromArgb(148, 50, 135);
                        else if (cell[3].Contains("ДНК оптимальна")) resultsDataGridView.Rows[ind].Cells[3].Style.ForeColor = Color.FromArgb(67, 153, 37);

                        if (cell[12].Contains("не достаточна")) resultsDataGridView.Rows[ind].Cells[12].Style.ForeColor = Color.FromArgb(148, 50, 135);
                        else if (cell[12].Contains("ДНК оптимальна")) resultsDataGridView.Rows[ind].Cells[12].Style.ForeColor = Color.FromArgb(67, 153, 37);

                        if (cell[8].Contains("Положительный")) resultsDataGridView.Rows[ind].Cells[8].Style.ForeColor = Color.FromArgb(67, 153, 37);
                        else if (cell[8].Contains("Отрицательный")) resultsDataGridView.Rows[ind].Cells[8].Style.ForeColor = Color.FromArgb(148, 50, 135);

                        if (cell[17].Contains("Положительный")) resultsDataGridView.Rows[ind].Cells[17].Style.ForeColor = Color.FromArgb(67, 153, 37);
                        else if (cell[17].Contains("Отрицательный")) resultsDataGridView.Rows[ind].Cells[17].Style.ForeColor = Color.FromArgb(148, 50, 135);

                        // Sample rows are shaded only when the validity text does not contain
                        // "Данные не пригодны".
                        if (!resultsValidity.Contains("Данные не пригодны"))
                        {
                            // When the validity text names A719G, columns 10–18 are shaded; when
                            // it names G460A, columns 1–9 are. When it names neither, all of 1–18
                            // are shaded. The A719G test runs first, so a text naming both shades
                            // columns 10–18.
                            if (resultsValidity.Contains("A719G"))
                            {
                                for (int i = 10; i < 19; i++) resultsDataGridView.Rows[ind].Cells[i].Style.BackColor = Color.FromArgb(255, 244, 191);
                            }
                            else if (resultsValidity.Contains("G460A"))
                            {
                                for (int i = 1; i < 10; i++) resultsDataGridView.Rows[ind].Cells[i].Style.BackColor = Color.FromArgb(255, 244, 191);
                            }
                            else
                            {
                                for (int i = 1; i < 19; i++) resultsDataGridView.Rows[ind].Cells[i].Style.BackColor = Color.FromArgb(255, 244, 191);
                            }

                        }
                    }
                    ind++;
                }
            }
        }

        /// <summary>
        /// The tooltip of each check or result cell is the text of the comment column just to its
        /// right. Those pairs must stay adjacent, and the comment cell must hold a non-null value.
        /// Header cells come with row index -1 and are left alone.
        /// </summary>
        private void resultsDGV_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // The non-short-circuit | evaluates both name checks, which are independent. A match
            // requires the column to the right to exist and hold a non-null value.
            if (e.RowIndex >= 0 && (resultsDataGridView.Columns[e.ColumnIndex].Name.Contains("Результат") | resultsDataGridView.Columns[e.ColumnIndex].Name.Contains("Проверка")))
            {
                DataGridViewCell c = this.resultsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
                c.ToolTipText = this.resultsDataGridView.Rows[e.RowIndex].Cells[e.ColumnIndex + 1].Value.ToString();
            }
        }

        /// <summary>
        /// Without a full repaint the bands painted over the column headers would stay at their old
        /// positions after a horizontal scroll.
        /// </summary>
        private void resultsDataGridView_Scroll(object sender, ScrollEventArgs e)
        {
            resultsDataGridView.Invalidate();
        }

        /// <summary>
        /// After the grid's own header-click sort, the rows are sorted again with MyComparer. The
        /// column index and the toggling flag are passed so that clicking the same header
        /// repeatedly alternates the two modes.
        /// </summary>
        private void resultsDataGridView_Sorted(object sender, EventArgs e)
        {
            // IndexOf returns −1 when no column is sorted; nothing is re-sorted then.
            if (resultsDataGridView.Columns.IndexOf(resultsDataGridView.SortedColumn) >= 0)
            {
                if (resultsDataGridView.Columns.IndexOf(resultsDataGridView.SortedColumn) != columnLastSorted)
                {
                    columnLastSorted = resultsDataGridView.Columns.IndexOf(resultsDataGridView.SortedColumn);
                    // A new column always starts with mode 0, and the next click on it uses mode
                    // 1.
                    resultsDataGridView.Sort(new MyComparer(columnLastSorted, 0));
                    dataGridViewSorted = 1;
                }
                else
                {
                    resultsDataGridView.Sort(new MyComparer(columnLastSorted, dataGridViewSorted));
                    // Alternates between 1 and 0 for each further click on the same column.
                    dataGridViewSorted = (dataGridViewSorted + 1) % 2;
                }
            }
        }

        /// <summary>
        /// Paints a coloured band with the group name across the top 23 px of the header over each
        /// result group: "A719G" over columns 1–9 and "G460A" over 10–18. The band spans only the
        /// group's visible columns, and its edges are recomputed on every paint so they follow
        /// hiding, resizing and scrolling.
        /// </summary>
        private void resultsDVG_Paint(object sender, PaintEventArgs e)
        {
            // Locate centered within the header cell
            StringFormat strFmt = new StringFormat();
            strFmt.Alignment = StringAlignment.Center;
            strFmt.LineAlignment = StringAlignment.Center;

            Int32 xMin = 0;
            Int32 xMax = 0;

            // GetCellDisplayRectangle returns an empty rectangle for a hidden or scrolled-out
            // column. So the first nonzero X marks the group's left edge, and the largest right
            // edge marks its end.
            for (int x = 1; x < 10; x++)
            {
                Rectangle cellRectMin = this.resultsDataGridView.GetCellDisplayRectangle(x, -1, true);
                // Once xMin is set it is kept, so later columns of the group can only widen the
                // band to the right.
                if (xMin == 0)
                {
                    if (cellRectMin.X != 0) xMin = cellRectMin.X;
                }
                // For example, visible columns at X 300 (width 60) and X 360 (width 70) give xMin
                // 300 and xMax 430, so the band is 129 px wide.
                if (cellRectMin.X + cellRectMin.Width > xMax) xMax = cellRectMin.X + cellRectMin.Width;
            }
            Int32 wid = xMax - xMin - 1;
            Int32 widNeed;
            using (Font bandFont = new Font(semiboldFont.Families[0], 10)) widNeed = TextRenderer.MeasureText("A719G", bandFont).Width;
            // If only a narrow part of the group is visible, the band is widened leftward to the
            // width of the text, keeping its right edge. With xMax 560, a 30 px band and 45 px of
            // text, the band starts at 514.
            if (wid < widNeed)
            {
                wid = widNeed;
                xMin = xMax - widNeed - 1;
            }

            // The band occupies the top 23 px of the 46 px header; the column names are aligned to
            // the bottom, so the two do not overlap.
            Rectangle headerRectMaxG = new Rectangle(xMin, 1, wid, 23);
            using (SolidBrush bandBrush = new SolidBrush(Color.FromArgb(242, 232, 184)))
                e.Graphics.FillRectangle(bandBrush, headerRectMaxG);

            using (SolidBrush textBrush = new SolidBrush(this.resultsDataGridView.ColumnHeadersDefaultCellStyle.ForeColor))
                e.Graphics.DrawString("A719G"
                                    , this.resultsDataGridView.ColumnHeadersDefaultCellStyle.Font
                                    , textBrush
                                    , headerRectMaxG, strFmt);

            ////////////////////
            xMin = 0;
            xMax = 0;

            // Same edge search for the second group; its band is not widened to fit its text.
            for (int x = 10; x < 19; x++)
            {
                Rectangle cellRectMin = this.resultsDataGridView.GetCellDisplayRectangle(x, -1, true);
                if (xMin == 0)
                {
                    if (cellRectMin.X != 0) xMin = cellRectMin.X;
                }
                if (cellRectMin.X + cellRectMin.Width > xMax) xMax = cellRectMin.X + cellRectMin.Width;
            }
            // The band is 1 px narrower than the span so the grid line at its right edge stays
            // visible.
            Rectangle headerRectMaxQ = new Rectangle(xMin, 1, xMax - xMin - 1, 23);
            using (SolidBrush bandBrush = new SolidBrush(Color.FromArgb(242, 205, 184)))
                e.Graphics.FillRectangle(bandBrush, headerRectMaxQ);
            using (SolidBrush textBrush = new SolidBrush(this.resultsDataGridView.ColumnHeadersDefaultCellStyle.ForeColor))
                e.Graphics.DrawString("G460A"
                                    , this.resultsDataGridView.ColumnHeadersDefaultCellStyle.Font
                                    , textBrush
                                    , headerRectMaxQ, strFmt);
            strFmt.Dispose();
        }

        /// <summary>
        /// Both collapse buttons, the wide one and the square one, share this handler and swap
        /// their images together.
        /// </summary>
        private void collapseTableButton_Click(object sender, EventArgs e)
        {
            collapseResultsTable();
        }

        /// <summary>
        /// Toggles between two views. The full view shows every column except the comment columns
        /// 4, 9, 13 and 18. The short view shows the columns whose flags in
        /// resultsTableSettingsTPMT are true. Both views keep a group hidden if its G or Q button
        /// has switched it off.
        /// </summary>
        private void collapseResultsTable()
        { // Работаем в зависимости от того, что вывели в результатах
            // The full view is restored here, so the button images switch back to the collapse
            // icons.
            if (tableShort)
            {
                // TPMT
                for (int i = 1; i < 10; i++)
                {
                    // Comment columns are left as they are so they stay hidden.
                    if (i != 4 & i != 9)
                    {
                        resultsDataGridView.Columns[i].Visible = resultsVisibleG;
                    }
                }
                for (int i = 10; i < 19; i++)
                {
                    if (i != 13 & i != 18)
                    {
                        resultsDataGridView.Columns[i].Visible = resultsVisibleQ;
                    }
                }

                tableShort = false;
                collapseTableButton.BackgroundImage = TellaLio.Properties.Resources.button_min_table;
                collapseTableButtonSq.BackgroundImage = TellaLio.Properties.Resources.button_min_table_square;
            }
            else
            { // Работаем в зависимости от того, что вывели в результатах
                // The setting must hold at least 19 entries, one per column index, each text that
                // Convert.ToBoolean accepts, such as "True" or "False". Entry 0 is not read here.
                System.Collections.Specialized.StringCollection col = TellaLio.Properties.Settings.Default.resultsTableSettingsTPMT;

                for (int i = 1; i < 10; i++)
                {
                    // Column visibility comes from the stored flag ANDed with the group's
                    // visibility flag.
                    resultsDataGridView.Columns[i].Visible = Convert.ToBoolean(col[i]) && resultsVisibleG;
                }
                for (int i = 10; i < 19; i++)
                {
                    resultsDataGridView.Columns[i].Visible = Convert.ToBoolean(col[i]) && resultsVisibleQ;
                    
                }
                // The short view is now shown, so the images switch to the expand icons.
                tableShort = true;
                collapseTableButton.BackgroundImage = TellaLio.Properties.Resources.button_max_table;
                collapseTableButtonSq.BackgroundImage = TellaLio.Properties.Resources.button_max_table_square;
            }
        }

        /// <summary>
        /// After the settings dialog is confirmed, a table already in the short view is rebuilt
        /// with the new flags. Setting tableShort false first makes collapseResultsTable apply the
        /// short branch again rather than expanding.
        /// </summary>
        private void tableSettingsButton_Click(object sender, EventArgs e)
        {
            resultsTableSettingsForm tsf = new resultsTableSettingsForm();
            if (tsf.ShowDialog() == DialogResult.OK)
            {
                if (tableShort)
                {
                    tableShort = false;
                    // In the full view nothing changes; the new flags apply at the next collapse.
                    collapseResultsTable();
                }
            }
        }

        /// <summary>
        /// Hides or restores the first result group, columns 1–9. On restore it follows the current
        /// view: in the short view it uses the stored flags, and in the full view it shows every
        /// column except the comments.
        /// </summary>
        private void resultsGbutton_Click(object sender, EventArgs e)
        {
            if (resultsVisibleG)
            {
                for (int i = 1; i < 10; i++)
                {
                    resultsDataGridView.Columns[i].Visible = false;
                }
                resultsVisibleG = false;
                resultsGbutton.BackgroundImage = TellaLio.Properties.Resources.button_1_no;
            }
            else
            {
                // In the short view the stored flags decide each column, so a comment column
                // flagged true is shown too.
                if (tableShort)
                {
                    System.Collections.Specialized.StringCollection col = TellaLio.Properties.Settings.Default.resultsTableSettingsTPMT;
                    for (int i = 1; i < 10; i++)
                    {
                        // The flag alone is used here because the group is being switched back on.
                        resultsDataGridView.Columns[i].Visible = Convert.ToBoolean(col[i]);
                    }
                }
                else
                {
                    for (int i = 1; i < 10; i++)
                    {
                        if (i != 4 & i != 9)
                        {
                            resultsDataGridView.Columns[i].Visible = true;
                        }
                    }
                }

                resultsVisibleG = true;
                resultsGbutton.BackgroundImage = TellaLio.Properties.Resources.button_1_yes;
            }
        }

        /// <summary>
        /// Same as resultsGbutton_Click for the second group, columns 10–18, with comment columns
        /// 13 and 18.
        /// </summary>
        private void resultsQbutton_Click(object sender, EventArgs e)
        {
            if (resultsVisibleQ)
            {
                for (int i = 10; i < 19; i++)
                {
                    resultsDataGridView.Columns[i].Visible = false;
                }
                resultsVisibleQ = false;
                resultsQbutton.BackgroundImage = TellaLio.Properties.Resources.button_2_no;
            }
            else
            {
                if (tableShort)
                {
                    System.Collections.Specialized.StringCollection col = TellaLio.Properties.Settings.Default.resultsTableSettingsTPMT;
                    for (int i = 10; i < 19; i++)
                    {
                        resultsDataGridView.Columns[i].Visible = Convert.ToBoolean(col[i]);
                    }
                }
                else
                {
                    for (int i = 10; i < 19; i++)
                    {
                        if (i != 13 & i != 18)
                        {
                            resultsDataGridView.Columns[i].Visible = true;
                        }
                    }
                }

                resultsVisibleQ = true;
                resultsQbutton.BackgroundImage = TellaLio.Properties.Resources.button_2_yes;
            }
        }

        /// <summary>
        /// Writes a .rsa file: the validity text on the first line, then one line per row with
        /// every cell value followed by a semicolon. loadResults reads the same layout back. Every
        /// cell must hold a non-null value.
        /// </summary>
        private void saveResultsButton_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.InitialDirectory = $"{AppDomain.CurrentDomain.BaseDirectory}SavedResultsAllele\\";
            saveFileDialog.Filter = $"Результаты исследования, .rsa |*.rsa";

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string path = saveFileDialog.FileName;
                using (StreamWriter sw = new StreamWriter(path))
                {
                    // The first line is the validity text, which loadResults reads back into the
                    // label before the rows.
                    sw.WriteLine(resultsValidityLabel.Text);
                    foreach (DataGridViewRow row in resultsDataGridView.Rows)
                    {
                        string line = "";
                        // Each field gets a trailing ';', so a row of 19 cells gives 19 separators
                        // and Split yields an empty last field.
                        for (int i = 0; i < row.Cells.Count; i++) line += row.Cells[i].Value.ToString() + ";";
                        sw.WriteLine(line);
                    }
                }
            }
        }

        private void loadResultsButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The constructor sets Program.pcrType to 1 for this allele program, which selects the
            // allele folder and .rsa that saveResultsButton_Click writes. 0 would select the
            // control results folder and .rsc.
            if (Program.pcrType == 0)
            {
                openFileDialog.InitialDirectory = $"{AppDomain.CurrentDomain.BaseDirectory}SavedResultsControl\\";
                openFileDialog.Filter = $"Результаты исследования, .rsc |*.rsc";
            }
            else
            {
                openFileDialog.InitialDirectory = $"{AppDomain.CurrentDomain.BaseDirectory}SavedResultsAllele\\";
                openFileDialog.Filter = $"Результаты исследования, .rsa |*.rsa";
            }
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Loading replaces the table, whereas addResultsButton_Click appends to it; both
                // then use loadResults.
                resultsDataGridView.Rows.Clear();
                loadResults(openFileDialog.FileNames.FirstOrDefault());
            }
        }

        /// <summary>
        /// Appends rows from another .rsa file below the current ones without clearing the table.
        /// The validity label is overwritten by the file's first line.
        /// </summary>
        private void addResultsButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = $"{AppDomain.CurrentDomain.BaseDirectory}SavedResultsAllele\\";
            openFileDialog.Filter = $"Результаты исследования, .rsa |*.rsa";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                loadResults(openFileDialog.FileNames.FirstOrDefault());
            }
        }

        /// <summary>
        /// Reads a results file written by saveResultsButton_Click. The first line goes to the
        /// validity label and each later line becomes a row, coloured by the same text rules as
        /// fillResultsTable. Whole sample rows are shaded only under the condition checked below.
        /// </summary>
        public void loadResults(string filePath)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                // Starts at the current row count so styling addresses the newly added rows when
                // appending to an existing table.
                int i = resultsDataGridView.Rows.Count;
                // The two styles are created once and assigned to many cells, green for positive
                // or adequate values and purple for negative or insufficient ones.
                DataGridViewCellStyle style1 = new DataGridViewCellStyle();
                style1.ForeColor = Color.FromArgb(67, 153, 37);
                DataGridViewCellStyle style2 = new DataGridViewCellStyle();
                style2.ForeColor = Color.FromArgb(148, 50, 135);

                resultsValidityLabel.Text = sr.ReadLine();
                while (!sr.EndOfStream)
                {
                    string s = sr.ReadLine();
                    string[] cell = s.Split(';');
                    resultsDataGridView.Rows.Add(cell);

                    // A whole sample row is shaded only when the loaded validity text contains
                    // "Данные пригодны." and the first check reads exactly "Концентрация ДНК
                    // достаточна". Control rows are never shaded.
                    if (resultsValidityLabel.Text.Contains("Данные пригодны.") && cell[3] == "Концентрация ДНК достаточна" && (cell[0] != "ПКО" && cell[0] != "ОКО"))
                    {
                        resultsDataGridView.Rows[i].DefaultCellStyle.BackColor = Color.FromArgb(255, 244, 191);
                    }

                    // Control rows colour their checks by any negation, as in fillResultsTable.
                    if (cell[0] == "ПКО" || cell[0] == "ОКО")
                    {
                        if (cell[3].Contains("не ") || cell[3].Contains("Не ")) resultsDataGridView.Rows[i].Cells[3].Style = style2;
                        else resultsDataGridView.Rows[i].Cells[3].Style = style1;
                        if (cell[12].Contains("не ") || cell[12].Contains("Не ")) resultsDataGridView.Rows[i].Cells[12].Style = style2;
                        else resultsDataGridView.Rows[i].Cells[12].Style = style1;
                    }
                    else
                    {
                        if (cell[3].Contains("не достаточна")) resultsDataGridView.Rows[i].Cells[3].Style = style2;
                        else if (cell[3].Contains("ДНК оптимальна")) resultsDataGridView.Rows[i].Cells[3].Style = style1;
                    }
                    // These checks on fields 12, 8 and 17 sit outside the branch and run for every
                    // row. For a control row they can reassign the field 12 style set just above.
                    if (cell[12].Contains("не достаточна")) resultsDataGridView.Rows[i].Cells[12].Style = style2;
                    else if (cell[12].Contains("ДНК оптимальна")) resultsDataGridView.Rows[i].Cells[12].Style = style1;
                    if (cell[8].Contains("Положительный")) resultsDataGridView.Rows[i].Cells[8].Style = style1;
                    else if (cell[8].Contains("Отрицательный")) resultsDataGridView.Rows[i].Cells[8].Style = style2;
                    if (cell[17].Contains("Положительный")) resultsDataGridView.Rows[i].Cells[17].Style = style1;
                    else if (cell[17].Contains("Отрицательный")) resultsDataGridView.Rows[i].Cells[17].Style = style2;
                    i++;
                }
            }
        }

        /// <summary>
        /// Switches the results panel between its docked height of 202 px at the bottom and an
        /// expanded height covering everything below the title area. Height 202 is the marker for
        /// the docked state.
        /// </summary>
        private void minimizeButton_Click(object sender, EventArgs e)
        {
            // Any height other than exactly 202 is treated as expanded, so the panel's height must
            // not change by other means.
            if (panel3.Size.Height == 202)
            {
                minimizeButton.BackgroundImage = TellaLio.Properties.Resources.button_down;
                panel3.Location = new Point(0, 75);
                // The form's outer Size includes its borders, hence the 40 px allowance. With a
                // form height of 779 the expanded panel is 664 px tall at y 75.
                panel3.Size = new Size(panel3.Size.Width, Size.Height - 75 - 40);
                panel3.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            }
            else
            {
                minimizeButton.BackgroundImage = TellaLio.Properties.Resources.button_up;
                // With a form height of 779 this puts the panel back at y 537, where the designer
                // placed it.
                panel3.Location = new Point(0, Size.Height - 202 - 40);
                panel3.Size = new Size(panel3.Size.Width, 202);
                panel3.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            }
        }

        /// <summary>
        /// Builds a summary PDF at the chosen path. For each sample row, control rows excluded, it
        /// takes the sample name and the result texts from columns 8 and 17, then hands the list to
        /// SummaryPrinter.
        /// </summary>
        private void printSummary_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = $"Документы PDF |*.pdf";
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                SummaryPrinter suPrinter = new SummaryPrinter();
                List<List<string>> results = new List<List<string>>();
                // Копируем результаты осмотренных образцов
                foreach (DataGridViewRow row in resultsDataGridView.Rows)
                {
                    // Every row's first cell must hold a non-null value for the control-row check.
                    if (row.Cells[0].Value.ToString() != "ПКО" && row.Cells[0].Value.ToString() != "ОКО")
                    {
                        List<string> res = new List<string>()
                        {
                            row.Cells[0].Value.ToString(),
                            row.Cells[8].Value.ToString(),
                            row.Cells[17].Value.ToString()
                        };
                        results.Add(res);
                    }
                }
                // Rows are taken in their current display order, so a sorted table gives a sorted
                // summary.
                suPrinter.printSummary(results, saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Accepts files dropped on the layout grid once dropPanel is hidden. If any file does not
        /// end exactly in ".csv" or ".xml", the whole drop is rejected with one error. The
        /// comparison is case-sensitive, so ".CSV" is refused.
        /// </summary>
        private void plateLayoutDataGridView_DragDrop(object sender, DragEventArgs e)
        {

            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string f in files)
            {
                // The check runs over all files before any is used, so a mixed drop changes
                // nothing.
                if (Path.GetExtension(f) != ".csv" && Path.GetExtension(f) != ".xml")
                {
                    outputError($"Файлы должны быть в формате .csv (для BioRad) или .xml (lля ДНК-Технологии)");
                    return;
                }
            }
            // Each file passes through setPlatePath in turn, so the label ends up showing the last
            // one.
            foreach (string newPlatePath in files)
            {
                setPlatePath(newPlatePath);
            }
        }

        /// <summary>
        /// Only a file drop is given the Copy effect; any other data keeps the default effect and
        /// cannot be dropped.
        /// </summary>
        private void plateLayoutDataGridView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void plateLayoutDataGridView_DragLeave(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Restores the panel's idle text and colour first, so they are reset whether the drop is
        /// accepted or rejected.
        /// </summary>
        private void dropPanel_DragDrop(object sender, DragEventArgs e)
        {
            // This idle text differs from the designer's initial label text.
            dropHereLabel.Text = "Перетащите файлы сюда";
            dropPanel.BackColor = Color.White;
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string f in files)
            {
                if (Path.GetExtension(f) != ".csv" && Path.GetExtension(f) != ".xml")
                {
                    outputError($"Файлы должны быть в формате .csv (для BioRad) или .xml (lля ДНК-Технологии)");
                    return;
                }
            }
            // The panel is hidden only after every file passed the extension check, so a rejected
            // drop leaves it in place for another try.
            dropPanel.Hide();
            foreach (string newPlatePath in files)
            {
                setPlatePath(newPlatePath);
            }
        }

        /// <summary>
        /// Turns the panel grey and changes the label while files are dragged over it;
        /// dropPanel_DragLeave and dropPanel_DragDrop undo this.
        /// </summary>
        private void dropPanel_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
                dropHereLabel.Text = "Отпустите кнопку мыши";
                dropPanel.BackColor = Color.Gray;
            }
        }

        /// <summary>
        /// Dragging away without dropping restores the same idle text and colour as a completed
        /// drop.
        /// </summary>
        private void dropPanel_DragLeave(object sender, EventArgs e)
        {
            dropHereLabel.Text = "Перетащите файлы сюда";
            dropPanel.BackColor = Color.White;
        }
        #endregion
    }


}
