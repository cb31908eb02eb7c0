using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace PdfMerger.Tests
{
    /// <summary>
    /// Writes a small PDF for the tests, one page of text per size given.
    /// </summary>
    static class TestPdf
    {
        public static string Make(string path, params Rectangle[] pages)
        {
            Document document = new Document(pages[0]);
            PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            document.Open();
            foreach (Rectangle page in pages)
            {
                document.SetPageSize(page);
                document.NewPage();
                document.Add(new Paragraph("TOP " + Path.GetFileName(path)));
            }
            document.Close();
            return path;
        }
    }
}
