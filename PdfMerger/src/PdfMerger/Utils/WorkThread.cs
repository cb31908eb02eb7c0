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
                        object [] data2 = (object[]) data;
                        string[] paths = (string[])data2[0];
                        string savepath = (string)data2[1];
                        ThreadForm form1 = (ThreadForm)data2[2];
                        PdfMergerUtils.MergePDF(paths,savepath,form1);

        }
        // Demonstrate work on a system thread.
        public static void DoWork2(object data)
        {
            Console.WriteLine("Static thread procedure. Data='{0}'", data);
        }
    }
}
