/*
 * Wraps an OpenFileDialog restricted to PDF files with multiple selection on, behind
 * IFilePickerDialog, so a FileListView can ask for files without depending on the dialog itself.
 */
using System.Windows.Forms;

namespace galbevia.Dialogs
{
    /// <summary>
    /// Chooses one or more PDF files through an OpenFileDialog.
    /// </summary>
    public class FilePickerDialog : IFilePickerDialog
    {
        private OpenFileDialog dialog = new OpenFileDialog();

        public FilePickerDialog()
        {
            dialog.Filter = "PDF (*.pdf)|*.pdf";
            // With Multiselect on, Files can return several paths from a single ShowDialog.
            dialog.Multiselect = true;
        }

        public DialogResult ShowDialog()
        {
            return dialog.ShowDialog();
        }

        public string[] Files
        {
            get { return dialog.FileNames; }
        }
    }
}
