/*
 * Checks WorkThread.DoWork and PdfMergerUtils.SplitFiles on small PDFs made by TestPdf. Results
 * are read back with iTextSharp's PdfReader and also by scanning raw bytes. DoWork runs directly
 * on the test thread, so ThreadForm's InvokeRequired is false and its calls act at once. Each
 * test's PDFs live in a temp folder that is deleted afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfMerger.Utils;
using Xunit;

namespace PdfMerger.Tests
{
    public class MergeSplitTests : IDisposable
    {
        private string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public MergeSplitTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private static int Count(string file, string text)
        {
            // Counts raw occurrences of text in the bytes read as ASCII, enough to count markers
            // such as "startxref" or "%PDF-" that PDF files write as plain ASCII.
            return Regex.Matches(Encoding.ASCII.GetString(File.ReadAllBytes(file)), Regex.Escape(text)).Count;
        }

        /// <summary>
        /// The page's own rotation matrix, if any, times the matrix that places the imported page:
        /// the identity when the source page is drawn as it was.
        /// </summary>
        private static float[] PlacedMatrix(PdfReader reader, int page)
        {
            // Starts from the identity [a b c d e f] = [1 0 0 1 0 0] and multiplies in each "cm"
            // operator of the page content, in the order they appear.
            float[] m = { 1, 0, 0, 1, 0, 0 };
            // The pattern only matches plain decimal numbers, which is the form the test files are
            // expected to use.
            foreach (Match cm in Regex.Matches(Encoding.ASCII.GetString(reader.GetPageContent(page)), @"(-?[\d.]+) (-?[\d.]+) (-?[\d.]+) (-?[\d.]+) (-?[\d.]+) (-?[\d.]+) cm"))
            {
                float[] n = Enumerable.Range(1, 6).Select(i => float.Parse(cm.Groups[i].Value)).ToArray();
                // Computes n × m for the 3×3 affine matrices in PDF row-vector form; for example,
                // m = identity and n = 2 0 0 2 10 5 gives 2 0 0 2 10 5, and a later 1 0 0 1 0 0
                // leaves it unchanged.
                m = new[] { n[0] * m[0] + n[1] * m[2], n[0] * m[1] + n[1] * m[3], n[2] * m[0] + n[3] * m[2], n[2] * m[1] + n[3] * m[3],
                            n[4] * m[0] + n[5] * m[2] + m[4], n[4] * m[1] + n[5] * m[3] + m[5] };
            }
            return m;
        }

        [Fact]
        public void MergeThroughWorkThreadKeepsOrderAndRotationAndClosesTheForm()
        {
            string first = TestPdf.Make(Path.Combine(dir, "first.pdf"), new Rectangle(200, 400), new Rectangle(210, 420));
            // The second file adds pages rotated 90, 180 and 270 degrees, one Rotate() per quarter
            // turn.
            string second = TestPdf.Make(Path.Combine(dir, "second.pdf"), new Rectangle(220, 440).Rotate(), new Rectangle(230, 460).Rotate().Rotate(), new Rectangle(240, 480).Rotate().Rotate().Rotate());
            string output = Path.Combine(dir, "merged.pdf");
            // An earlier merge into the same file has let go of it.
            WorkThread.DoWork(new object[] { new[] { first }, output, new ThreadForm() });
            ThreadForm form = new ThreadForm();

            WorkThread.DoWork(new object[] { new[] { first, second }, output, form });

            // DoWork has to close the form even though it was never shown; Close on a form that
            // was never shown disposes it.
            Assert.True(form.IsDisposed);
            Assert.Null(form.Error);
            // A single "startxref" means the output was written as one new file, not as an update
            // appended to the earlier merge.
            Assert.Equal(1, Count(output, "startxref"));
            PdfReader merged = new PdfReader(output);
            Assert.Equal(5, merged.NumberOfPages);
            int[] rotations = { 0, 0, 90, 180, 270 };
            for (int page = 1; page <= 5; page++)
            {
                // Page k has width 200 + 10(k−1), so widths 200 to 240 prove the pages kept their
                // order across both inputs; for page 3 that is 220.
                Assert.Equal(200 + 10 * (page - 1), merged.GetPageSize(page).Width);
                Assert.Equal(rotations[page - 1], merged.GetPageRotation(page));
                // An identity result means each page is placed as drawn, with no extra rotation or
                // shift added to undo its /Rotate.
                Assert.Equal(new float[] { 1, 0, 0, 1, 0, 0 }, PlacedMatrix(merged, page));
            }
        }

        [Fact]
        public void MergeFailuresAreLeftOnTheClosedForm()
        {
            string first = TestPdf.Make(Path.Combine(dir, "first.pdf"), new Rectangle(200, 400));
            ThreadForm missingInput = new ThreadForm();
            ThreadForm missingFolder = new ThreadForm();

            // A missing input file and an output folder that does not exist each have to end with
            // Error set and the form closed, so a waiting ShowDialog still returns.
            WorkThread.DoWork(new object[] { new[] { first, Path.Combine(dir, "missing.pdf") }, Path.Combine(dir, "merged.pdf"), missingInput });
            WorkThread.DoWork(new object[] { new[] { first }, Path.Combine(dir, "missing", "merged.pdf"), missingFolder });

            Assert.NotNull(missingInput.Error);
            Assert.True(missingInput.IsDisposed);
            Assert.NotNull(missingFolder.Error);
            Assert.True(missingFolder.IsDisposed);
        }

        [Fact]
        public void SplitWritesOneCleanFilePerPage()
        {
            // The mixed-case name "Report.PDF" is expected to give lower-case page files
            // "report_1.pdf", "report_2.pdf", counted from 1.
            string source = TestPdf.Make(Path.Combine(dir, "Report.PDF"), new Rectangle(200, 400), new Rectangle(300, 600).Rotate().Rotate().Rotate());
            string pages = Directory.CreateDirectory(Path.Combine(dir, "pages")).FullName;
            // An earlier split of the same file has let go of its pages.
            PdfMergerUtils.SplitFiles(source, pages);

            string[] files = PdfMergerUtils.SplitFiles(source, pages);

            // The second split returns the same paths as the first, so pages already there are
            // replaced and not given new names.
            Assert.Equal(new[] { Path.Combine(pages, "report_1.pdf"), Path.Combine(pages, "report_2.pdf") }, files);
            for (int page = 1; page <= 2; page++)
            {
                // A single "%PDF-" header shows each page file was written fresh and not appended
                // to the earlier split's file.
                Assert.Equal(1, Count(files[page - 1], "%PDF-"));
                PdfReader reader = new PdfReader(files[page - 1]);
                Assert.Equal(1, reader.NumberOfPages);
                // Page 1 is 200 wide and page 2 is 300 wide, which is page * 100 + 100.
                Assert.Equal(page * 100 + 100, reader.GetPageSize(1).Width);
                Assert.Equal(new float[] { 1, 0, 0, 1, 0, 0 }, PlacedMatrix(reader, 1));
            }
            Assert.ThrowsAny<Exception>(() => PdfMergerUtils.SplitFiles(Path.Combine(dir, "missing.pdf"), pages));
        }
    }
}
