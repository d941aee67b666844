// Plain stand-in for SelectPdf's HTML-to-PDF renderer, which no registry here serves. It lays out
// no HTML: it writes the visible text, tags stripped, a line per block, in Courier, on as many
// A4 pages as it takes.
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace SelectPdf
{
    public class HtmlToPdf
    {
        public PdfDocument ConvertHtmlString(string html)
        {
            string text = Regex.Replace(html, @"<(head|script|style)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<(br|/?(p|div|tr|table|ul|ol|li|h[1-6]|section|header|footer))\b[^>]*>", "\n", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " "));
            var lines = new List<string>();
            foreach (string block in text.Split('\n'))
            {
                string line = Regex.Replace(block, " +", " ").Trim();
                // Lines are cut every 90 characters, even in the middle of a word, whereas
                // SelectPdf lays the HTML out as a browser would and wraps lines at word breaks.
                for (; line.Length > PdfDocument.LineWidth; line = line.Substring(PdfDocument.LineWidth))
                {
                    lines.Add(line.Substring(0, PdfDocument.LineWidth));
                }
                if (line.Length > 0)
                {
                    lines.Add(line);
                }
            }
            return new PdfDocument(lines);
        }
    }

    public class PdfDocument
    {
        internal const int LineWidth = 90;
        private const int LinesPerPage = 60;
        private readonly List<string> _lines;

        internal PdfDocument(List<string> lines)
        {
            _lines = lines;
        }

        public byte[] Save()
        {
            var pages = _lines.Chunk(LinesPerPage).ToList();
            if (pages.Count == 0)
            {
                pages.Add(Array.Empty<string>());
            }
            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Count {pages.Count} /Kids [{string.Join(" ", pages.Select((_, i) => $"{4 + 2 * i} 0 R"))}] >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier /Encoding /WinAnsiEncoding >>"
            };
            foreach (var (page, i) in pages.Select((page, i) => (page, i)))
            {
                var content = new StringBuilder("BT /F1 9 Tf 12 TL 40 802 Td\n");
                foreach (string line in page)
                {
                    content.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }
                content.Append("ET");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {5 + 2 * i} 0 R >>");
                objects.Add($"<< /Length {Latin1(content.ToString()).Length} >>\nstream\n{content}\nendstream");
            }
            var pdf = new List<byte>(Latin1("%PDF-1.4\n"));
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Count);
                pdf.AddRange(Latin1($"{i + 1} 0 obj\n{objects[i]}\nendobj\n"));
            }
            var trailer = new StringBuilder($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(offset => trailer.Append($"{offset:D10} 00000 n \n"));
            trailer.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{pdf.Count}\n%%EOF\n");
            pdf.AddRange(Latin1(trailer.ToString()));
            return pdf.ToArray();
        }

        /// <summary>
        /// Does nothing in this stub, while SelectPdf's Close closes the document and frees what it
        /// holds.
        /// </summary>
        public void Close()
        {
        }

        private static byte[] Latin1(string text) => Encoding.Latin1.GetBytes(text);
    }
}
