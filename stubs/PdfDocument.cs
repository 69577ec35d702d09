// Stands in for the PDF datasheet library: PdfCreator writes a one-page PDF (plain text in
// Helvetica) of the manufacturer and article data.
using System.Text;
using Dial.Infrastructure.Logging;

namespace PdfDocument.Model
{
    public class PdfManufacturerInfo
    {
        public string ManufacturerName { get; set; }
        public string ManufacturerAddress { get; set; }
        public string ManufacturerMail { get; set; }
        public string ManufacturerPhone { get; set; }
        public string ManufacturerUrl { get; set; }
        public string PdfLogo { get; set; }
    }
}

namespace PdfDocument.StructureArticle
{
    using PdfDocument.Model;

    public class PdfCreator
    {
        private readonly PdfManufacturerInfo _manufacturerInfo;
        private readonly ILogger _logger;

        public PdfCreator(Structure.DBA dba, PdfManufacturerInfo manufacturerInfo, ILogger logger)
        {
            _manufacturerInfo = manufacturerInfo;
            _logger = logger;
        }

        public void CreatePdf(Structure.Article article, int languageId, string fileName, bool hasGroup1Name, bool hasGroup2Name)
        {
            var lines = new List<string>
            {
                _manufacturerInfo.ManufacturerName, _manufacturerInfo.ManufacturerAddress, _manufacturerInfo.ManufacturerMail,
                _manufacturerInfo.ManufacturerPhone, _manufacturerInfo.ManufacturerUrl, "",
                article.Name, "Article number: " + article.Number
            };
            if (hasGroup1Name)
            {
                lines.Add(article.Group1);
            }

            if (hasGroup2Name)
            {
                lines.Add(article.Group2);
            }

            lines.AddRange(article.Lamps.Select(l => "Lamp: " + l.Name));
            var text = new StringBuilder("BT /F1 12 Tf 50 800 Td 16 TL");
            foreach (var line in lines)
            {
                var escaped = (line ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
                text.Append($" ({escaped}) Tj T*");
            }

            text.Append(" ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                $"<< /Length {Encoding.Latin1.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }

            var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllBytes(fileName, Encoding.Latin1.GetBytes(pdf.ToString()));
            _logger.Info($"Datasheet written to {fileName}");
        }
    }
}
