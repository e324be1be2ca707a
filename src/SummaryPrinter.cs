/*
 * Rows go down the page from y, and a new page is started whenever the next row would cross the
 * bottom margin. Every page begins with the header row, and only the first carries the dated
 * title. drawRow reads exactly three cells from each row it is given and ignores any more.
 */
using System;
using System.Collections.Generic;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace TellaLio
{
    /// <summary>
    /// Writes the samples' results to a PDF: a heading, then a table of the sample name and its
    /// A719G and G460A results, continued on as many pages as the rows need.
    /// </summary>
    public class SummaryPrinter
    {
        const double margin = 40;
        const double rowHeight = 20;
        static double[] columnWidths = { 195, 160, 160 };
        static string[] header = { "Образец", "A719G", "G460A" };

        public void printSummary(List<List<string>> results, string fileName)
        {
            SourceSansFontResolver.register();
            XFont font = new XFont("Source Sans Pro", 10);
            XFont boldFont = new XFont("Source Sans Pro", 10, XFontStyleEx.Bold);
            PdfDocument document = new PdfDocument();
            XGraphics gfx = null;
            double y = 0;
            // The pass with i = −1 adds no data row: gfx is still null, so it creates the first
            // page with its title and header and then continues. With an empty results list the
            // document still has that one page.
            for (int i = -1; i < results.Count; i++)
            {
                // For a page 842 points high, the first page's rows start at 40 + 35 + 20 = 95 and
                // must end by 802, so it takes (802 − 95) / 20 = 35 data rows.
                if (gfx == null || y + rowHeight > gfx.PageSize.Height - margin)
                {
                    gfx = XGraphics.FromPdfPage(document.AddPage());
                    y = margin;
                    if (document.PageCount == 1)
                    {
                        gfx.DrawString("Выявление мутаций A719G и G460A в гене TPMT: результаты от " + DateTime.Now.ToString("dd.MM.yyyy"),
                            new XFont("Source Sans Pro", 14, XFontStyleEx.Bold), XBrushes.Black, new XPoint(margin, y + 14));
                        y += 35;
                    }
                    drawRow(gfx, header, y, boldFont);
                    y += rowHeight;
                    if (i == -1) continue;
                }
                drawRow(gfx, results[i], y, font);
                y += rowHeight;
            }
            document.Save(fileName);
        }

        private void drawRow(XGraphics gfx, IList<string> cells, double y, XFont font)
        {
            double x = margin;
            for (int j = 0; j < columnWidths.Length; j++)
            {
                XRect cell = new XRect(x, y, columnWidths[j], rowHeight);
                gfx.DrawRectangle(XPens.Black, cell);
                // The text is inset 4 points on each side of the cell and is not wrapped.
                gfx.DrawString(cells[j], font, XBrushes.Black, new XRect(x + 4, y, columnWidths[j] - 8, rowHeight), XStringFormats.CenterLeft);
                x += columnWidths[j];
            }
        }
    }
}
