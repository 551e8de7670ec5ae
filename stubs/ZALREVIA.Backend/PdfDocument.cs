// The stand-in's PDF documents (invoices, receipts, powers of attorney, requests): one A4 page in Helvetica.
using System.Text;
using ZALREVIA.Backend.Endpoints;

namespace ZALREVIA.Backend;

static class PdfDocument
{
    /// <summary>
    /// A PDF 1.4 file of one page whose content stream is <paramref name="content"/> (text drawn with font F1).
    /// </summary>
    public static byte[] OnePage(StringBuilder content)
    {
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {content.Length} >>\nstream\n{content}\nendstream",
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>
    /// The text of a PDF string in Helvetica: letters lose their diacritics, as the standard font's encoding
    /// lacks some Romanian ones; other letters outside ASCII read "?"; \ ( ) are escaped.
    /// </summary>
    public static string Text(string text)
    {
        var plain = new StringBuilder();
        foreach (var c in MPowerEndpoints.Plain(text.Replace('„', '"').Replace('”', '"').Replace('–', '-')))
            plain.Append(c is '\\' or '(' or ')' ? "\\" + c : c < 128 ? c.ToString() : "?");
        return plain.ToString();
    }
}
