using System;
using System.Windows.Forms;

namespace PdfMerger
{
    static class Program
    {
        /// <summary>
        /// Lists the PDF files named on the command line in the main window.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm(args));
        }
    }
}
