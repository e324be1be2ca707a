/*
 * Lays out a page grid of 13 columns by 9 rows: column numbers 01–12 run along the first row,
 * letters A–H down the first column, and each of the 96 well cells shows its name above the
 * strings plateLayout holds for it. The font resolver is registered before any XFont is made,
 * since the fonts come from it. The file name carries the current time to the second, and the
 * saved file is handed straight to the viewer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace TellaLio
{
    /// <summary>
    /// Writes the plate layout as the grid shows it to a one-page PDF in the temporary folder and
    /// opens it with the system's PDF viewer, from which the user prints it.
    /// </summary>
    public class LayoutPrinter
    {
        static string[] rowsNames = { "A", "B", "C", "D", "E", "F", "G", "H" };

        public void printLayout(Dictionary<string, List<string>> plateLayout)
        {
            SourceSansFontResolver.register();
            PdfDocument document = new PdfDocument();
            PdfPage page = document.AddPage();
            page.Orientation = PageOrientation.Landscape;
            XGraphics gfx = XGraphics.FromPdfPage(page);
            XFont font = new XFont("Source Sans Pro", 8);
            XFont headerFont = new XFont("Source Sans Pro", 12, XFontStyleEx.Bold);
            double margin = 30;
            // One header row and column, then the 12 × 8 wells.
            double cellWidth = (page.Width.Point - 2 * margin) / 13;
            // The 30 points under the top margin hold the heading. For a landscape page of 842 ×
            // 595 points, cellWidth = (842 − 60) / 13 ≈ 60.2 and cellHeight = (595 − 60 − 30) / 9
            // ≈ 56.1.
            double cellHeight = (page.Height.Point - 2 * margin - 30) / 9;
            double top = margin + 30;
            gfx.DrawString("Раскладка плашки", headerFont, XBrushes.Black, new XPoint(margin, margin + 12));
            for (int column = 1; column < 13; column++)
                gfx.DrawString(column.ToString("00"), headerFont, XBrushes.Black, new XRect(margin + column * cellWidth, top, cellWidth, cellHeight), XStringFormats.Center);
            for (int row = 1; row < 9; row++)
            {
                double y = top + row * cellHeight;
                gfx.DrawString(rowsNames[row - 1], headerFont, XBrushes.Black, new XRect(margin, y, cellWidth, cellHeight), XStringFormats.Center);
                for (int column = 1; column < 13; column++)
                {
                    // Pairs the row letter with a two-digit column, e.g. "G07", the same form as
                    // the keys of plateLayout.
                    string well = rowsNames[row - 1] + column.ToString("00");
                    XRect cell = new XRect(margin + column * cellWidth, y, cellWidth, cellHeight);
                    gfx.DrawRectangle(XPens.Black, cell);
                    List<string> lines = new List<string> { well };
                    // A well with no entry in plateLayout shows only its own name.
                    if (plateLayout.ContainsKey(well)) lines.AddRange(plateLayout[well]);
                    // Line i is centred (i − 1) × 11 points from the cell's middle, so the first
                    // layout string sits on the middle, the well name 11 points above it and any
                    // further strings below.
                    for (int i = 0; i < lines.Count; i++)
                        gfx.DrawString(lines[i], font, XBrushes.Black, new XRect(cell.X, cell.Y + cellHeight / 2 + (i - 1) * 11 - 5.5, cellWidth, 11), XStringFormats.Center);
                }
            }
            string fileName = Path.Combine(Path.GetTempPath(), "plate_layout_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".pdf");
            document.Save(fileName);
            // Nothing here catches what Process.Start throws, so on a system that cannot open the
            // document the exception reaches the caller after the file is already saved.
            System.Diagnostics.Process.Start(fileName);
        }
    }
}
