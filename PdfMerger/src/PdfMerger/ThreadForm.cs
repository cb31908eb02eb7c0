using System;
using System.Drawing;
using System.Windows.Forms;
using Galbevia.Dialogs.CustumForm;

namespace PdfMerger
{
    /// <summary>
    /// Progress window of a merge; its members may be called from the worker thread.
    /// </summary>
    public class ThreadForm : CustumForm
    {
        private ProgressBar progressBar = new ProgressBar();

        /// <summary>
        /// The message of the error that stopped the merge, or null if the merge ended well.
        /// </summary>
        public string Error { get; set; }

        public ThreadForm()
        {
            ClientSize = new Size(300, 40);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // The merge closes the window; the user cannot close it halfway.
            ControlBox = false;
            progressBar.Dock = DockStyle.Fill;
            Controls.Add(progressBar);
        }

        /// <summary>
        /// Shows that done of total files are merged.
        /// </summary>
        public void SetProgress(int done, int total)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int>(SetProgress), done, total);
                return;
            }
            progressBar.Maximum = total;
            progressBar.Value = done;
        }

        public void CloseForm()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Close));
                return;
            }
            Close();
        }
    }
}
