/*
 * Holds one shared layout of a 96-well PCR plate and turns the measured FAM and ROX Ct values into
 * a control check and a genotype report for two assays, A719G and G460A. Main fills an empty
 * layout keyed A01 to H12 and then starts the form. The form edits that layout through the set and
 * rename methods, saves or loads it as comma-separated text, or replaces it from a plate file with
 * setPlatePath. processPlates then reads plateLayout, plateWells and the four threshold
 * dictionaries, judges the controls and samples of each assay, and hands the result rows back to
 * the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TellaLio
{
    static class Program
    {
        
        /// <summary>
        /// Used only by setPlatePath; its readFile result replaces plateWells.
        /// </summary>
        private static CSVReader myCSVReader = new CSVReader();
        private static SortedDictionary<string, List<string>> patients = new SortedDictionary<string, List<string>>();
        /// <summary>
        /// Maps a well id such as "A01" to a two-element list: index 0 is the sample or control
        /// name and index 1 is the assay name, with "" for an empty well. The edit methods change
        /// these lists in place, so the lists they return are the same objects that are stored
        /// here.
        /// </summary>
        public static Dictionary<string, List<string>> plateLayout = new Dictionary<string, List<string>>();
        public static string platePath = "";
        private static List<string> results = new List<string>();
        private static List<string> conclusionSave = new List<string>();
        public static int pcrType = 0;
        /// <summary>
        /// Measured wells from the last plate file, keyed by the same well ids as plateLayout.
        /// processPlates looks up every named well here.
        /// </summary>
        public static Dictionary<string, Well> plateWells = new Dictionary<string, Well>();
        /// <summary>
        /// Per-assay limits for the positive control, keyed "A719G" and "G460A". A positive control
        /// passes a channel only when its nonzero Ct is not above the limit, so both keys must be
        /// filled before processPlates runs.
        /// </summary>
        public static Dictionary<string, float> QCrox = new Dictionary<string, float>();
        public static Dictionary<string, float> QCfam = new Dictionary<string, float>();
        /// <summary>
        /// Delta (FAM minus ROX) cut-offs per assay. A delta above TO50 counts as negative, a delta
        /// at or below TO100 as homozygous positive, and anything between as heterozygous positive.
        /// </summary>
        public static Dictionary<string, float> TO50 = new Dictionary<string, float>();
        public static Dictionary<string, float> TO100 = new Dictionary<string, float>();
        private static Form1 mainForm;

        /// <summary>
        /// Главная точка входа для приложения.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Sets up an empty saved-solutions collection on first run, so later code never gets
            // null from this setting.
            if (Properties.Settings.Default.SavedSolutions == null)
            {
                Properties.Settings.Default.SavedSolutions = new System.Collections.Specialized.StringCollection();
                Properties.Settings.Default.Save();
            }

            if (Properties.Settings.Default.resultsTableSettingsTPMT == null)
            {
                // Default column flags for the results table, stored as nineteen "true"/"false"
                // strings and written only when no value is saved yet.
                System.Collections.Specialized.StringCollection resultsTableSettingsDefault = new System.Collections.Specialized.StringCollection { "true", "false", "false", "true", "false", "true", "false", "false", "true", "false", "false", "false", "true", "false", "true", "false", "false","true", "false" };
                Properties.Settings.Default.resultsTableSettingsTPMT = resultsTableSettingsDefault;
                Properties.Settings.Default.Save();
            }
            mainForm = new Form1();
            // Builds the 96 well keys with the column number zero-padded to two digits, so row A
            // gives "A01" through "A09" and then "A10" through "A12". Each well starts with an
            // empty name and an empty assay.
            string[] rows = { "A", "B", "C", "D", "E", "F", "G", "H" };
            Dictionary<string, List<string>> newPlateLayout = new Dictionary<string, List<string>>();
            foreach (String row in rows)
            {
                for (int i = 1; i < 13; i++)
                {
                    if (i < 10)
                        newPlateLayout[row + "0" + i.ToString()] = new List<string> { "", "" };
                    else
                        newPlateLayout[row + i.ToString()] = new List<string> { "", "" };
                }
            }
            plateLayout = newPlateLayout;
            Application.Run(mainForm);
        }

        /// <summary>
        /// Replaces the layout with lines of the form "well,name,assay". The layout is cleared
        /// first, so if a line is short or repeats a well id, the message shows and the layout
        /// keeps only the lines read before that point.
        /// </summary>
        public static void loadPlatesLayout(string filePath)
        {
            plateLayout.Clear();
            try
            {
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(filePath))
                {
                    while (!streamReader.EndOfStream)
                    {
                        string[] line = streamReader.ReadLine().Split(',');
                        plateLayout.Add(line[0], new List<string> { line[1], line[2] });
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show("Не удалось загрузить шаблон " + System.IO.Path.GetFileNameWithoutExtension(filePath) + ". " + exc.Message);
            }
        }

        /// <summary>
        /// Writes one "well,name,assay" line per layout entry, which is the format loadPlatesLayout
        /// reads back.
        /// </summary>
        public static void savePlateLayoutToPath(string filePath)
        {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath))
            {
                foreach (string well in plateLayout.Keys)
                {
                    sw.WriteLine(well + "," + plateLayout[well][0] + "," + plateLayout[well][1]);
                }
            }
        }

        /// <summary>
        /// Sets the assay of each listed well and returns those wells keyed by id. Only "A719G" and
        /// "G460A" are written; any other name leaves the assay as it was, but the well is still
        /// returned. An id that is unknown or listed twice throws.
        /// </summary>
        public static Dictionary<string, List<string>> setOptionForCells(string optionName, List<string> cellIds)
        {
            Dictionary<string, List<string>> updatedCells = new Dictionary<string, List<string>>();
            foreach (string id in cellIds)
            {
                if (optionName == "A719G")
                    plateLayout[id][1] = "A719G";
                if (optionName == "G460A")
                    plateLayout[id][1] = "G460A";
                updatedCells.Add(id, plateLayout[id]);
            }
            return updatedCells;
        }

        /// <summary>
        /// Writes the same name into index 0 of each listed well and returns those wells for the
        /// form to redraw.
        /// </summary>
        public static Dictionary<string, List<string>> setSourceForCells(string sourceName, List<string> cellIds)
        {
            Dictionary<string, List<string>> updatedCells = new Dictionary<string, List<string>>();
            foreach (string id in cellIds)
            {
                plateLayout[id][0] = sourceName;
                updatedCells.Add(id, plateLayout[id]);
            }
            return updatedCells;
        }

        /// <summary>
        /// Changes every well whose name equals oldName and returns only the wells it changed. Only
        /// the list contents are altered, not the dictionary, so changing them inside the foreach
        /// over Keys is allowed.
        /// </summary>
        public static Dictionary<string, List<string>> renameSource(string oldName, string newName)
        {
            Dictionary<string, List<string>> updatedCells = new Dictionary<string, List<string>>();
            foreach (string id in plateLayout.Keys)
            {
                if (plateLayout[id][0] == oldName)
                {
                    plateLayout[id][0] = newName;
                    updatedCells.Add(id, plateLayout[id]);
                }     
            }
            return updatedCells;
        }

        /// <summary>
        /// Clears both the name and the assay of each listed well, which marks it empty for
        /// processPlates.
        /// </summary>
        public static Dictionary<string, List<string>> setBlankCells(List<string> cellIds)
        {
            Dictionary<string, List<string>> updatedCells = new Dictionary<string, List<string>>();
            foreach (string id in cellIds)
            {
                plateLayout[id][0] = "";
                plateLayout[id][1] = "";
                updatedCells.Add(id, plateLayout[id]);
            }
            return updatedCells;
        }



        /// <summary>
        /// Loads measured wells from filePath and rebuilds the layout from each well's content
        /// text. For example, content "Ivanov,A719G" gives name "Ivanov" and assay "A719G". If the
        /// content has no comma, only the name changes and the old assay stays. Layout wells
        /// missing from the file are cleared. Afterwards the form is told to redraw.
        /// </summary>
        public static void setPlatePath(string filePath)
        {
            platePath = filePath;
            plateWells = myCSVReader.readFile(platePath);
            foreach (string well in plateLayout.Keys)
            {
                if (plateWells.ContainsKey(well))
                {
                    Well currentWell = plateWells[well];
                    string[] strings = currentWell.content.Split(',');
                    plateLayout[well][0] = strings[0];
                    if (strings.Length > 1)
                        plateLayout[well][1] = strings[1];
                }
                else
                {
                    plateLayout[well][0] = "";
                    plateLayout[well][1] = "";
                }
                    
            }
            mainForm.updateCellsData(plateLayout);
        }

        

        /// <summary>
        /// Builds the full report. Step one collects named wells under keys "ПКО;assay" or
        /// "ОКО;assay" for controls and "well/name;assay" for samples. Step two checks the positive
        /// and negative control of each assay. Step three grades each sample's DNA amount and
        /// genotype. Step four joins one row per sample per pairing. Results hold the
        /// positive-control row, then the negative-control row, then the sample rows, all joined
        /// with ';'.
        /// </summary>
        public static void processPlates()
        {
            results.Clear();
            patients.Clear();
            string conclusion = "";
            Dictionary<string, Sample> optionPatients = new Dictionary<string, Sample>();
            List<string> resultString = new List<string>();
            // Keeps the positive control's FAM and ROX Ct per assay. These become the baselines
            // for the negative-control and DNA-amount checks below.
            Dictionary<string, Sample> QCs = new Dictionary<string, Sample>
            {
                    { "A719G", new Sample() },
                    { "G460A", new Sample() }
            };
            Dictionary<string, bool> checkOptions = new Dictionary<string, bool>
            {
                    { "A719G", false },
                    { "G460A", false }
            };
            string[] options = new string[] { "A719G", "G460A" };
            foreach (string well in plateLayout.Keys)
            {
                string patientOption;
                // Controls are keyed without their well, so a second well holding the same control
                // and assay replaces the first in optionPatients. Sample keys include the well id,
                // so they stay distinct.
                if (plateLayout[well][0] == "ПКО" | plateLayout[well][0] == "ОКО")
                    patientOption = plateLayout[well][0];
                else
                    patientOption = well + "/" + plateLayout[well][0];
                string polymorphism = plateLayout[well][1];
                // A well with an empty name gives exactly well + "/" and is skipped. Any named
                // well must exist in plateWells, or the lookup throws.
                if (patientOption != well + "/")
                {
                    Well currentWell = plateWells[well];
                    if (polymorphism != "")
                    {
                        patientOption = patientOption + ";" + polymorphism;
                    }
                    else
                    {
                        // A named well with no assay shows this message and ends the scan. Wells
                        // collected before it are still processed.
                        MessageBox.Show("Найдены ячейки, в которых не указан тип ПЦР. Заполните недостающую информацию.");
                        break;
                    }
                    Sample newPatient = new Sample(); 
                    newPatient.fam = currentWell.fam;
                    newPatient.rox = currentWell.rox;
                    optionPatients[patientOption] = newPatient;
                }
                
                
            }
            string positiveControl = "ПКО";
            string negativeControl = "ОКО";
            float? delta = null;
            string comment;
            bool positivePassed;
            bool negativePassed;
            // Runs once per assay. positiveControl and negativeControl are not reset between runs,
            // so each grows into a single row that holds the A719G fields followed by the G460A
            // fields.
            for (byte k = 0; k < 2; k++)
            {
                comment = "";
                positivePassed = false;
                negativePassed = false;
                if (optionPatients.ContainsKey("ПКО;" + options[k]))
                {
                    positiveControl = positiveControl + ";" + String.Format("{0:0.0}", optionPatients["ПКО;" + options[k]].fam) + ";" + String.Format("{0:0.0}", optionPatients["ПКО;" + options[k]].rox) + ";";
                    QCs[options[k]].fam = optionPatients["ПКО;" + options[k]].fam;
                    QCs[options[k]].rox = optionPatients["ПКО;" + options[k]].rox;
                    string passedCtFAMROX = "";
                    // A Ct of 0 means the channel was not determined, so the control fails on it.
                    if (optionPatients["ПКО;" + options[k]].fam == 0)
                    {
                        comment += "Не прошел по FAM";
                        passedCtFAMROX =";CtFAM ПКО не определено";
                    }
                    else
                    {
                        if (optionPatients["ПКО;" + options[k]].fam != 0 && optionPatients["ПКО;" + options[k]].fam > QCfam[options[k]])
                        {
                            comment += "Не прошел по FAM";
                            passedCtFAMROX = ";Возможны ошибки постановки ПЦР, наличие ингибиторов, деградация ПЦР смеси и/ или деградация ПКО";
                        }
                        else
                        {
                            positivePassed = true;
                            comment += "Прошел по FAM";
                            passedCtFAMROX = ";";
                        }
                    }
                    

                    // ROX is checked whether FAM passed or not. A ROX failure clears
                    // positivePassed, so the control passes only when both channels pass.
                    if (optionPatients["ПКО;" + options[k]].rox == 0)
                    {
                        comment += " и не прошел по ROX";
                        passedCtFAMROX += " и CtROX ПКО не определено";
                        positivePassed = false;
                    }
                    else
                    {
                        if (optionPatients["ПКО;" + options[k]].rox != 0 && optionPatients["ПКО;" + options[k]].rox > QCrox[options[k]])
                        {
                            comment += " и не прошел по ROX";
                            if (passedCtFAMROX == ";")
                                passedCtFAMROX += "Возможны ошибки постановки ПЦР, наличие ингибиторов, деградация ПЦР смеси и/или деградация ПКО";
                            else
                                if (passedCtFAMROX == ";CtFAM ПКО не определено")
                                passedCtFAMROX += ". Возможны ошибки постановки ПЦР, наличие ингибиторов, деградация ПЦР смеси и/или деградация ПКО";

                            positivePassed = false;
                        }
                        else
                        {
                            comment += " и прошел по ROX";
                        }
                    }
                    comment += passedCtFAMROX;
                    // The control's delta is only judged when both channels passed. For example,
                    // with FAM 25.0 and ROX 24.0 the delta is 1.0; against TO100 0.5 and TO50 3.0
                    // it is above TO100 but not above TO50, so the control reads heterozygous
                    // positive. A delta above TO50 fails the control.
                    if (comment.Contains("Прошел по FAM и прошел по ROX"))
                    {
                        delta = optionPatients["ПКО;" + options[k]].fam - optionPatients["ПКО;" + options[k]].rox;
                        comment += ";" + String.Format("{0:0.0}", delta) + ";" + TO50[options[k]] + ";" + TO100[options[k]] + ";";
                        if (delta > TO50[options[k]])
                        {
                            comment += "Отрицательный;";
                            comment = comment.Replace("Прошел по FAM и прошел по ROX", "Не прошел");
                            positivePassed = false;
                        }
                        else
                        {
                            if (delta <= TO100[options[k]])
                                comment += "Положительный(в гомозиготе);";
                            else
                                comment += "Положительный(в гетерозиготе);";
                        }
                    }
                    else
                    {
                        comment += ";-;-;-;Нет результата;";
                    }
                    positiveControl += comment;
                    // Removes the control so that later loops over optionPatients see only sample
                    // wells.
                    optionPatients.Remove("ПКО;" + options[k]);
                }
                else
                {
                    positiveControl += ";-;-;Не найден;Проверьте верно ли указаны название образца и ПЦР-смесь;-;" + TO50[options[k]] + ";" + TO100[options[k]] + ";Нет результата;Не найден ПКО в данной ПЦР-смеси";
                    positivePassed = false;
                }
                comment = "";
                if (optionPatients.ContainsKey("ОКО;" + options[k]))
                {
                    negativeControl = negativeControl + ";" + String.Format("{0:0.0}", optionPatients["ОКО;" + options[k]].fam) + ";" + String.Format("{0:0.0}", optionPatients["ОКО;" + options[k]].rox) + ";";
                    string passedCtFAMROX ="";
                    // The negative control is judged against the positive control's Ct plus 6 in
                    // each channel. For example, with a positive FAM of 24.0, a negative FAM of
                    // 29.0 (at or below 30.0) fails as possible contamination, while 0 or 31.0
                    // passes. When the positive control's Ct is 0, that channel is marked as not
                    // checked.
                    if (QCs[options[k]].fam != 0)
                    {
                        if (optionPatients["ОКО;" + options[k]].fam != 0 && optionPatients["ОКО;" + options[k]].fam <= QCs[options[k]].fam + 6)
                        {
                            negativeControl += "Не прошел по FAM";
                            passedCtFAMROX = ";Возможна контаминация";
                        }
                        else
                        {
                            negativePassed = true;
                            negativeControl += "Прошел по FAM";
                            passedCtFAMROX = ";";
                        }
                    }
                    else
                    {
                        negativeControl += "Не проверен по FAM";
                        passedCtFAMROX =";CtFAM ПКО не определено";
                    }                        
                    // negativePassed becomes true only through the FAM pass above, and a ROX
                    // failure here clears it. A channel left unchecked does not set
                    // negativePassed.
                    if (QCs[options[k]].rox != 0)
                    {
                        if (optionPatients["ОКО;" + options[k]].rox != 0 && optionPatients["ОКО;" + options[k]].rox <= QCs[options[k]].rox + 6)
                        { 
                            negativeControl += " и не прошел по ROX";
                            if (passedCtFAMROX == ";")
                                passedCtFAMROX += "Возможна контаминация";
                            else
                                if (passedCtFAMROX == ";CtFAM ПКО не определено")
                                passedCtFAMROX += ". Возможна контаминация";
                            negativePassed = false;
                        }
                        else
                        {
                            negativeControl += " и прошел по ROX";
                        }
                    }
                    else
                    {
                        negativeControl += " и не проверен по ROX";
                        passedCtFAMROX += " и CtROX ПКО не определено";
                    }                        
                    negativeControl +=  passedCtFAMROX;
                    optionPatients.Remove("ОКО;" + options[k]);
                }
                else
                {
                    negativeControl += ";-;-;Не найден;Проверьте верно ли указаны название образца и ПЦР-смесь";
                    negativePassed = false;
                }
                    
                // Pads the negative-control row with placeholder fields so its column count
                // matches the positive-control row.
                negativeControl += ";-;-;-;-;";
                // An assay counts as usable only when both of its controls passed. Its data then
                // feeds the conclusion chosen below from the two flags.
                checkOptions[options[k]] = positivePassed & negativePassed;

            }
            results.Add(positiveControl);
            results.Add(negativeControl);
            if (checkOptions["A719G"] && checkOptions["G460A"])
                conclusion += "Данные пригодны. Контроли пройдены.";
            else
                if (checkOptions["A719G"] && !checkOptions["G460A"])
                conclusion += "Данные в ПЦР на мутацию G460A не пригодны! Контроли не пройдены.";
            else
                if (!checkOptions["A719G"] && checkOptions["G460A"])
                conclusion += "Данные в ПЦР на мутацию A719G не пригодны! Контроли не пройдены.";
            else
                conclusion += "Данные не пригодны! Контроли не пройдены.";
            Console.WriteLine(conclusion);
            Dictionary<string, string> resultLines = new Dictionary<string, string>();
            Dictionary<string, bool> enough = new Dictionary<string, bool>();
            foreach (string wellDNA in optionPatients.Keys)
            {
                resultString.Clear();
                enough.Add(wellDNA, false);
                string polymorphismOption = wellDNA.Substring(wellDNA.IndexOf(";") + 1);
                resultString.Add(String.Format("{0:0.0}", optionPatients[wellDNA].fam));
                resultString.Add(String.Format("{0:0.0}", optionPatients[wellDNA].rox));
                // The DNA amount counts as enough when the sample's ROX Ct is nonzero and at most
                // the positive control's ROX plus 4. For example, with a positive ROX of 22.0, a
                // sample ROX of 25.0 is enough and 27.0 is not. When the positive ROX is 0, the
                // sample gets no verdict.
                if (QCs[polymorphismOption].rox != 0)
                {
                    if (optionPatients[wellDNA].rox != 0 && optionPatients[wellDNA].rox <= QCs[polymorphismOption].rox + 4)
                    {
                        resultString.Add("Концентрация ДНК оптимальна;");
                        enough[wellDNA] = true;
                    }
                    else
                    {
                        resultString.Add("Концентрация ДНК не достаточна;Необходимо повторить выделение ДНК");
                    }
                }
                else
                {
                    resultString.Add("Нет результата;Ct ПКО не определено");
                }
                resultLines.Add(wellDNA, string.Join(";", resultString));
            }
            List<string> patientsIds = new List<string>();
            Dictionary<string, List<string>> idResults = new Dictionary<string, List<string>>();
            foreach (string wellDNA in resultLines.Keys)
            {
                delta = null;
                resultString.Clear();
                string polymorphismOption = wellDNA.Substring(wellDNA.IndexOf(";") + 1);
                // Takes the text after '/' up to and including ';'. For example,
                // "A01/Ivanov;A719G" gives "Ivanov;", so id + options[k] below matches
                // idPlusPolymorphism "Ivanov;A719G", and the row starts with the id and its
                // separator.
                string patientId = wellDNA.Substring(wellDNA.IndexOf("/") + 1, wellDNA.IndexOf(";") - wellDNA.IndexOf("/"));
                if (!patientsIds.Contains(patientId))
                    patientsIds.Add(patientId);
                string idPlusPolymorphism = wellDNA.Substring(wellDNA.IndexOf("/") + 1);
                if (!idResults.ContainsKey(idPlusPolymorphism))
                    idResults.Add(idPlusPolymorphism, new List<string>());
                resultString.Add(resultLines[wellDNA]);
                // A genotype is given only for samples with enough DNA. A FAM Ct of 0 means no
                // signal, and the sample is reported negative with no delta. Otherwise the same
                // delta bands used for the positive control apply.
                if (enough[wellDNA])
                {
                    if (optionPatients[wellDNA].fam != 0)
                    {
                        delta = optionPatients[wellDNA].fam - optionPatients[wellDNA].rox;
                        if (delta <= TO100[polymorphismOption])
                        {
                            resultString.Add(String.Format("{0:0.0}", delta));
                            resultString.Add(TO50[polymorphismOption].ToString());
                            resultString.Add(TO100[polymorphismOption].ToString());
                            resultString.Add("Положительный(в гомозиготе);");
                        }
                        else
                        {
                            if (delta > TO50[polymorphismOption])
                            {
                                resultString.Add(String.Format("{0:0.0}", delta));
                                resultString.Add(TO50[polymorphismOption].ToString());
                                resultString.Add(TO100[polymorphismOption].ToString());
                                resultString.Add("Отрицательный;");
                            }
                            else
                            {
                                resultString.Add(String.Format("{0:0.0}", delta));
                                resultString.Add(TO50[polymorphismOption].ToString());
                                resultString.Add(TO100[polymorphismOption].ToString());
                                resultString.Add("Положительный(в гетерозиготе);");
                            }
                        }
                    }
                    else
                    {
                        resultString.Add("-");
                        resultString.Add(TO50[polymorphismOption].ToString());
                        resultString.Add(TO100[polymorphismOption].ToString());
                        resultString.Add("Отрицательный;");
                    }
                }
                else
                {
                    resultString.Add("-;" + TO50[polymorphismOption].ToString() + ";" + TO100[polymorphismOption].ToString() + ";Нет результата;Концентрация ДНК не достаточна для проведения анализа");
                }
                optionPatients.Remove(wellDNA);
                idResults[idPlusPolymorphism].Add(string.Join(";", resultString) + ";");
            }
            // Pairs one A719G entry with one G460A entry for each sample, taking them in the order
            // they were gathered and removing each one it uses. The do-while repeats until both
            // lists for that sample are used up, so a sample found in two A719G wells yields two
            // rows. Each row gets a not-found filler where one assay has run out.
            foreach (string id in patientsIds)
            {
                do
                {
                    resultString.Clear();
                    resultString.Add(id);
                    for (byte k = 0; k < 2; k++)
                    {
                        if (idResults.ContainsKey(id + options[k]))
                        {
                            resultString.Add(idResults[id + options[k]][0]);
                            idResults[id + options[k]].RemoveAt(0);
                        }
                        else
                            resultString.Add("-;-;Не найден;Проверьте верно ли указаны название образца и ПЦР-смесь;-;-;-;Нет результата;Не найден образец в данной ПЦР-смеси;");
                        if (idResults.ContainsKey(id + options[k]) && idResults[id + options[k]].Count() == 0)
                            idResults.Remove(id + options[k]);
                    }
                    results.Add(string.Join("", resultString));
                }
                while (idResults.ContainsKey(id + options[0]) | idResults.ContainsKey(id + options[1]));
            }
            // Hands the conclusion and every row to the form for display.
            mainForm.fillResultsTable(conclusion, results);
        }

        /// <summary>
        /// Passes the current layout to LayoutPrinter for printing.
        /// </summary>
        public static void printPlatesLayout()
        {
            LayoutPrinter layoutPrinter = new LayoutPrinter();
            layoutPrinter.printLayout(plateLayout);
        }
    }
}
