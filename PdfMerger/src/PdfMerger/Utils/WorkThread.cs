using System;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfMerger.Classes;
using PdfMerger.Utils;
namespace PdfMerger.Utils
{
    public static class WorkThread
    {
        // Demonstrate a thread data parameter. The thread procedure should
        // cast the parameter to the correct type, as this is lost
        // when passing via the ThreadPool object.
        public static void DoWork(object data)
        {
                        // data must be an object array holding the source paths, the output path
                        // and the progress form, in that order; any other shape throws a cast or
                        // index exception.
                        object [] values = (object[]) data;
                        string[] paths = (string[])values[0];
                        string savepath = (string)values[1];
                        ThreadForm form = (ThreadForm)values[2];
                        PdfMergerUtils.MergePDF(paths,savepath,form);

        }
        // Demonstrate work on a system thread.
        public static void DoWork2(object data)
        {
            Console.WriteLine("Static thread procedure. Data='{0}'", data);
        }
    }
}
