using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace TellaLio
{
    /// <summary>
    /// Reads the instrument's results into wells keyed A01 … H12. A .csv is Bio-Rad CFX's
    /// "Quantification Cq Results" export; an .xml holds Row elements whose children carry the
    /// same column names. Of each row only Well, Fluor, Target, Sample and Cq are read.
    /// </summary>
    public class CSVReader
    {
        static string[] columns = { "Well", "Fluor", "Target", "Sample", "Cq" };

        public Dictionary<string, Well> readFile(string path)
        {
            Dictionary<string, Well> wells = new Dictionary<string, Well>();
            try
            {
                IEnumerable<string[]> rows;
                if (Path.GetExtension(path).ToLower() == ".xml")
                    rows = XDocument.Load(path).Descendants("Row").Select(row => columns.Select(c => (string)row.Element(c) ?? "").ToArray());
                else
                    rows = readCsvRows(path);
                foreach (string[] row in rows) addReading(wells, row);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Не удалось прочитать файл " + Path.GetFileName(path) + ". " + exc.Message);
            }
            return wells;
        }

        /// <summary>
        /// The first line names the columns; the separator is ';' when that line holds one, else
        /// ','. Each row comes back in the order of columns.
        /// </summary>
        private IEnumerable<string[]> readCsvRows(string path)
        {
            string[] lines = File.ReadAllLines(path);
            char separator = lines[0].Contains(';') ? ';' : ',';
            List<string> header = lines[0].Split(separator).Select(s => s.Trim()).ToList();
            int[] indexes = columns.Select(c => header.IndexOf(c)).ToArray();
            if (indexes.Contains(-1))
                throw new FormatException("В файле нет столбцов " + string.Join(", ", columns));
            foreach (string line in lines.Skip(1).Where(l => l.Trim() != ""))
            {
                string[] fields = line.Split(separator);
                yield return indexes.Select(i => i < fields.Length ? fields[i].Trim() : "").ToArray();
            }
        }

        /// <summary>
        /// row is Well, Fluor, Target, Sample, Cq. A one-digit column is padded ("A1" is A01).
        /// FAM gives fam and, with its Target, the mix; ROX gives rox; other dyes are skipped. A Cq
        /// that is empty, NaN or not a number is 0.
        /// </summary>
        private void addReading(Dictionary<string, Well> wells, string[] row)
        {
            string wellName = row[0].Length == 2 ? row[0].Substring(0, 1) + "0" + row[0].Substring(1) : row[0];
            if (row[1] != "FAM" && row[1] != "ROX") return;
            float cq;
            if (!float.TryParse(row[4].Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out cq) || float.IsNaN(cq))
                cq = 0;
            if (!wells.ContainsKey(wellName)) wells[wellName] = new Well { content = row[3] };
            if (row[1] == "FAM")
            {
                wells[wellName].fam = cq;
                wells[wellName].content = row[2] != "" ? row[3] + "," + row[2] : row[3];
            }
            else
                wells[wellName].rox = cq;
        }
    }
}
