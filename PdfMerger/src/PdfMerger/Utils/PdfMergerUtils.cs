using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace PdfMerger.Utils
{
    static public class PdfMergerUtils
    {
        /// <summary>
        /// Reports each merged file to the form and closes the form when the merge ends, failed or
        /// not; a failed merge leaves its error on the form.
        /// </summary>
        static public void MergePDF(string[] fileList, string outputName, ThreadForm form)
        {
            Document document = new Document();
            // The writer does not close the stream it is given, so the stream is closed here.
            FileStream output = null;
            try
            {
                // The output file is created or truncated before any input is read, so a failed
                // merge still leaves a partial file.
                output = new FileStream(outputName, FileMode.Create);
                PdfWriter writer = PdfWriter.GetInstance(document, output);

                document.Open();
                PdfContentByte cb = writer.DirectContent;
                Console.WriteLine("File count:" + fileList.Length.ToString());
                for (int fileNumber = 0; fileNumber < fileList.Length; fileNumber++)
                {
                    Console.WriteLine("Progress:" + fileNumber.ToString() + "/" + fileList.Length.ToString());
                    PdfReader newFile = new PdfReader(fileList[fileNumber]);
                    for (int page = 1; page <= newFile.NumberOfPages; page++)
                    {
                        // The page size must be set before NewPage so each output page takes the
                        // size of its source page.
                        document.SetPageSize(newFile.GetPageSizeWithRotation(page));
                        document.NewPage();

                        PdfImportedPage importedPage = writer.GetImportedPage(newFile, page);

                        AddPageTemplate(cb, importedPage, newFile, page);
                        // Flushing after each page keeps the written data from building up in
                        // memory across large merges.
                        writer.Flush();
                    }
                    form.SetProgress(fileNumber + 1, fileList.Length);
                    writer.FreeReader(newFile);
                    newFile.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors stop the merge; the caller reads them from the form.
                Console.WriteLine("Fatal error. Cannot merge files.\n" + ex.Message);
                form.Error = ex.Message;
            }
            finally
            {
                try
                {
                    document.Close();
                }
                catch
                {
                    // ignored
                }
                if (output != null)
                {
                    output.Close();
                }
                form.CloseForm();
            }
        }

        public static string[] SplitFiles(string oldPdfName, string folder)
        {
            List<string> files = new List<string>();
            try
            {
                // A trailing separator is added so the file name can be appended directly.
                if (!folder.EndsWith(new string(Path.DirectorySeparatorChar, 1)))
                {
                    folder += Path.DirectorySeparatorChar;
                }

                PdfReader inputPdf = new PdfReader(oldPdfName);
                for (int page = 1; page <= inputPdf.NumberOfPages; page++)
                {
                    // A new reader is opened for every page; each output file is built from its
                    // own fresh reader, and the one before it is closed.
                    inputPdf.Close();
                    inputPdf = new PdfReader(oldPdfName);

                    // Lowercasing makes the ".pdf" replacement match "X.PDF" too; for example
                    // "Report.pdf", page 3 becomes "report_3.pdf".
                    string outputName = folder + Path.GetFileName(oldPdfName).ToLower().Replace(".pdf", "_" + page.ToString() + ".pdf");

                    // The name is recorded before writing; a page that fails midway throws, so
                    // no list is returned.
                    files.Add(outputName);

                    Document document = new Document();
                    FileStream output = new FileStream(outputName, FileMode.Create);
                    PdfWriter writer = PdfWriter.GetInstance(document, output);
                    document.Open();

                    PdfContentByte cb = writer.DirectContent;
                    document.SetPageSize(inputPdf.GetPageSizeWithRotation(page));
                    document.NewPage();

                    PdfImportedPage imported_page = writer.GetImportedPage(inputPdf, page);

                    AddPageTemplate(cb, imported_page, inputPdf, page);
                    document.Close();
                    writer.Close();
                    output.Close();
                }
                inputPdf.Close();
            }
            catch (Exception)
            {
                throw;
            }
            return files.ToArray();
        }

        /// <summary>
        /// Draws the imported page onto the new page, which keeps the source page's size and
        /// rotation.
        /// </summary>
        private static void AddPageTemplate(PdfContentByte cb, PdfImportedPage importedPage, PdfReader reader, int page)
        {
            int pageOrientation = reader.GetPageRotation(page);
            Rectangle size = reader.GetPageSizeWithRotation(page);
            // The new page keeps the source's rotation, so the content is turned into
            // the rotated page box: a quarter turn offset by the page height for 90,
            // half a turn for 180, three quarters offset by the page width for 270.
            if (pageOrientation == 90)
            {
                // Turn text the right way up.
                cb.AddTemplate(importedPage, 0, -1.0F, 1.0F, 0, 0, size.Height);
            }
            else if (pageOrientation == 180)
            {
                cb.AddTemplate(importedPage, -1.0F, 0, 0, -1.0F, size.Width, size.Height);
            }
            else if (pageOrientation == 270)
            {
                cb.AddTemplate(importedPage, 0, 1.0F, -1.0F, 0, size.Width, 0);
            }
            else
            {
                cb.AddTemplate(importedPage, 1.0F, 0, 0, 1.0F, 0, 0);
            }
        }
    }
}
