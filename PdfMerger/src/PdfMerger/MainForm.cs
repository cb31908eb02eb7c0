/*
 * Builds the main window: a tool strip of buttons over a FileListView whose rows keep each file's
 * full path in Tag. The buttons act on those paths. Merge hands a snapshot of every listed path,
 * in row order, to WorkThread.DoWork on a pool thread while a modal ThreadForm waits for it. Split
 * adds the page files of the first selected row. The two upload buttons build a fresh FtpHost from
 * settings.xini on each click. Paths from the command line and from a split go through AddFile,
 * which skips a path already listed in any letter case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Galbevia.Dialogs.CustumForm;
using Galbevia.Dialogs.Utilities;
using Galbevia.Xini;
using galbevia.Controls;
using galbevia.Dialogs;
using galbevia.IO;
using PdfMerger.Classes;
using PdfMerger.Utils;

namespace PdfMerger
{
    /// <summary>
    /// The file list under a toolbar that adds, removes, moves, merges, splits and uploads files.
    /// </summary>
    public class MainForm : CustumForm
    {
        /// <summary>
        /// Row order is the order Merge passes the files to the worker, so the up and down buttons
        /// set the page order of the merged PDF.
        /// </summary>
        private FileListView fileList = new FileListView();
        private ToolStrip toolStrip = new ToolStrip();

        /// <summary>
        /// files may be empty; a path given twice, even in another letter case, is listed once
        /// because each one goes through AddFile.
        /// </summary>
        public MainForm(string[] files)
        {
            ClientSize = new System.Drawing.Size(600, 400);
            InternationaUtils.Interantionalize(this, "title");
            fileList.Dock = DockStyle.Fill;
            // The add button opens whatever IFilePickerDialog is set here, so the picker can be
            // replaced without touching the list.
            fileList.OpenFileDialog = new FilePickerDialog();
            // Each key is both the button's Name, which lets toolStrip.Items["add"] find it, and
            // the label key handed to Interantionalize, so keys must be unique.
            AddButton("add", delegate { fileList.AddFromFileDialog(); });
            AddButton("remove", delegate { fileList.DeleteSelectedFile(); });
            AddButton("up", delegate { fileList.SelectedFileUp(); });
            AddButton("down", delegate { fileList.SelectedFileDown(); });
            AddButton("merge", Merge);
            AddButton("split", Split);
            AddButton("upload", Upload);
            AddButton("uploadFolder", UploadFolder);
            // The Fill list is added before the tool strip so that the strip, docked at the top by
            // default, takes its band first and the list fills only what is left.
            Controls.Add(fileList);
            Controls.Add(toolStrip);
            foreach (string file in files)
            {
                AddFile(file);
            }
        }

        private void AddButton(string key, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton();
            button.Name = key;
            InternationaUtils.Interantionalize(button, key);
            button.Click += click;
            toolStrip.Items.Add(button);
        }

        private static string Label(string key)
        {
            // Reads the key from the section of InternationaUtils.Culture, falling back to "en"; a
            // key in neither section gives null.
            return InternationaUtils.labels.GetLabelFromCulture(key, InternationaUtils.Culture);
        }

        /// <summary>
        /// Adds the file unless its path is already listed, in any letter case.
        /// </summary>
        private void AddFile(string path)
        {
            // The predicate compares against this shared static value, so it has to be set right
            // before Exists runs; for example, with "/d/a.pdf" listed, adding "/d/A.PDF" finds a
            // match and is skipped.
            InsensitiveSearch.SearchValue = path;
            if (!ListedPaths().Exists(InsensitiveSearch.InsensitivePredicate))
            {
                fileList.AddSingleFile(path);
            }
        }

        private List<string> ListedPaths()
        {
            List<string> paths = new List<string>();
            // Tag holds the full path set when the row was added; the result keeps row order, so
            // index i is the i-th row.
            foreach (ListViewItem item in fileList.Items)
            {
                paths.Add((string)item.Tag);
            }
            return paths;
        }

        private void Merge(object sender, EventArgs e)
        {
            // An empty list is refused before the save dialog opens, so the worker never gets an
            // empty path array.
            if (fileList.Items.Count == 0)
            {
                MessageHelper.BoxError(Label("noFiles"));
                return;
            }
            SaveFileDialog save = new SaveFileDialog();
            save.Filter = "PDF (*.pdf)|*.pdf";
            if (save.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            ThreadForm form = new ThreadForm();
            InternationaUtils.Interantionalize(form, "merging");
            // DoWork unpacks this state in this order: the paths, the output file, then the form
            // it reports to and closes; the paths are copied here on the UI thread so the worker
            // never reads the ListView.
            object data = new object[] { ListedPaths().ToArray(), save.FileName, form };
            // Queuing the work only once the dialog is shown means the window already has a handle
            // when the worker calls back into it, and ShowDialog below blocks until the worker
            // closes it.
            form.Shown += delegate { ThreadPool.QueueUserWorkItem(WorkThread.DoWork, data); };
            form.ShowDialog(this);
            // Error is read only after ShowDialog returns, when the worker has finished and set it
            // or left it null.
            if (form.Error != null)
            {
                MessageHelper.BoxError(form.Error);
            }
        }

        private void Split(object sender, EventArgs e)
        {
            if (fileList.SelectedItems.Count == 0)
            {
                MessageHelper.BoxError(Label("noSelection"));
                return;
            }
            // CreateDirectory does nothing when the folder already exists; SplitFiles writes its
            // page files there.
            Directory.CreateDirectory(FileUtils.GetApplicationFolder);
            try
            {
                // Only the first selected row is split; the page paths are used only after
                // SplitFiles returns, so a failing split adds no rows, and pages already listed
                // from an earlier split are skipped by AddFile.
                foreach (string page in PdfMergerUtils.SplitFiles((string)fileList.SelectedItems[0].Tag, FileUtils.GetApplicationFolder))
                {
                    AddFile(page);
                }
            }
            catch (Exception ex)
            {
                MessageHelper.BoxError(ex.Message);
            }
        }

        /// <summary>
        /// An FtpHost set from the "ftp" section of settings.xini beside the program; a missing key
        /// keeps FtpHost's default.
        /// </summary>
        private static FtpHost CreateFtpHost()
        {
            XiniDocument settings = new XiniDocument(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xini"));
            FtpHost host = new FtpHost();
            // Each key that is missing keeps the value FtpHost already had.
            host.server = settings.ReadKey("ftp", "server") ?? host.server;
            // A missing port is kept by round-tripping the default through its string form; a
            // value that is present but not a number makes int.Parse throw a FormatException.
            host.port = int.Parse(settings.ReadKey("ftp", "port") ?? host.port.ToString());
            host.username = settings.ReadKey("ftp", "username") ?? host.username;
            host.password = settings.ReadKey("ftp", "password") ?? host.password;
            host.remotePath = settings.ReadKey("ftp", "remotePath") ?? host.remotePath;
            return host;
        }

        private void Upload(object sender, EventArgs e)
        {
            if (fileList.SelectedItems.Count == 0)
            {
                MessageHelper.BoxError(Label("noSelection"));
                return;
            }
            // The settings file is read again on every click, so edits to settings.xini apply
            // without a restart.
            FtpHost host = CreateFtpHost();
            // The connection and the remote folder are checked first so that each failure gets its
            // own message before any file is sent.
            if (!host.TestConnection())
            {
                MessageHelper.BoxError(Label("ftpConnection"));
                return;
            }
            if (!host.CheckRemotePath(host.remotePath))
            {
                MessageHelper.BoxError(Label("ftpRemotePath"));
                return;
            }
            try
            {
                // Files go one at a time in selection order; the first exception stops the loop,
                // files already sent stay on the server, and the success box appears only when
                // every file went through.
                foreach (ListViewItem item in fileList.SelectedItems)
                {
                    host.UploadFile((string)item.Tag);
                }
            }
            catch (Exception ex)
            {
                MessageHelper.BoxError(ex.Message);
                return;
            }
            MessageHelper.BoxInfo(Label("uploaded"));
        }

        private void UploadFolder(object sender, EventArgs e)
        {
            FolderBrowserDialog browser = new FolderBrowserDialog();
            if (browser.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            // Unlike Upload, this path reports through the bool UploadFolder returns and does no
            // connection or folder check of its own.
            if (CreateFtpHost().UploadFolder(browser.SelectedPath))
            {
                MessageHelper.BoxInfo(Label("uploaded"));
            }
            else
            {
                MessageHelper.BoxError(Label("uploadFailed"));
            }
        }
    }
}
