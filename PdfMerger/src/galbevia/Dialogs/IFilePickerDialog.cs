using System.Windows.Forms;

namespace galbevia.Dialogs
{
    /// <summary>
    /// A dialog that lets the user choose files to add to a FileListView.
    /// </summary>
    public interface IFilePickerDialog
    {
        DialogResult ShowDialog();

        /// <summary>
        /// The full paths chosen in the last ShowDialog.
        /// </summary>
        string[] Files { get; }
    }
}
