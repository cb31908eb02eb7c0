/*
 * Drives MainForm as a user would: it builds the form with paths, clicks toolbar buttons by their
 * Name through PerformClick, and reads the FileListView rows back. Files are zero-filled so only
 * their size matters. The Picker stub stands in for the file dialog and always answers OK with
 * whatever paths the test gives it.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using galbevia.Controls;
using galbevia.Dialogs;
using galbevia.IO;
using Xunit;

namespace PdfMerger.Tests
{
    public class MainFormTests : IDisposable
    {
        private string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes size zero bytes, so a test controls the file size that the list shows.
        /// </summary>
        private string File(string name, int size)
        {
            string path = Path.Combine(dir, name);
            System.IO.File.WriteAllBytes(path, new byte[size]);
            return path;
        }

        private static FileListView List(Form form)
        {
            return form.Controls.OfType<FileListView>().Single();
        }

        private static void Click(Form form, string button)
        {
            // Items[button] finds the button by the Name that MainForm.AddButton sets to its key.
            form.Controls.OfType<ToolStrip>().Single().Items[button].PerformClick();
        }

        private static string[] Names(Form form)
        {
            return List(form).Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();
        }

        private class Picker : IFilePickerDialog
        {
            public string[] Files { get; set; }

            public DialogResult ShowDialog()
            {
                return DialogResult.OK;
            }
        }

        [Fact]
        public void StartListsEachPathOnceInAnyLetterCase()
        {
            string a = File("a.pdf", 1536);
            string b = File("b.pdf", 10);
            File("A.PDF", 1);

            // The third path differs from the first only in letter case, so MainForm.AddFile skips
            // it.
            MainForm form = new MainForm(new[] { a, b, Path.Combine(dir, "A.PDF") });

            Assert.Equal(new[] { "a.pdf", "b.pdf" }, Names(form));
            // The second column holds the size formatted by FileUtils.FileSizeFormatter.
            Assert.Equal(new[] { FileUtils.FileSizeFormatter(1536), "10 B" }, List(form).Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text));
        }

        [Fact]
        public void AddTakesThePickedFilesWithTheIcon()
        {
            MainForm form = new MainForm(new string[0]);
            // The empty path and the path to a missing file are expected to be left out of the
            // list.
            List(form).OpenFileDialog = new Picker { Files = new[] { File("a.pdf", 1), "", Path.Combine(dir, "gone.pdf"), File("b.pdf", 1) } };

            Click(form, "add");

            Assert.Equal(new[] { "a.pdf", "b.pdf" }, Names(form));
            // A single icon in the image list serves every row, so the second row uses index 0
            // too.
            Assert.Single(List(form).SmallImageList.Images);
            Assert.Equal(0, List(form).Items[1].ImageIndex);
        }

        [Fact]
        public void RemoveUpAndDownChangeTheRows()
        {
            MainForm form = new MainForm(new[] { File("a.pdf", 1), File("b.pdf", 1), File("c.pdf", 1), File("d.pdf", 1) });
            form.Show();
            FileListView list = List(form);

            list.Items[2].Selected = true;
            Click(form, "up");
            Click(form, "up");
            // c moves from row 2 to row 1, then to row 0; the third up finds it at the top and
            // changes nothing.
            Click(form, "up");
            Assert.Equal(new[] { "c.pdf", "a.pdf", "b.pdf", "d.pdf" }, Names(form));

            Click(form, "down");
            Assert.Equal(new[] { "a.pdf", "c.pdf", "b.pdf", "d.pdf" }, Names(form));

            list.Items[3].Selected = true;
            // With d at the bottom also selected, down leaves the order unchanged.
            Click(form, "down");
            Assert.Equal(new[] { "a.pdf", "c.pdf", "b.pdf", "d.pdf" }, Names(form));

            // Both selected rows, c and d, are removed together.
            Click(form, "remove");
            Assert.Equal(new[] { "a.pdf", "b.pdf" }, Names(form));
            form.Close();
        }

        [Fact]
        public void DialogsOpenCentredOnTheirParent()
        {
            MainForm owner = new MainForm(new string[0]);
            owner.Show();
            ThreadForm dialog = new ThreadForm();
            System.Drawing.Rectangle shown = System.Drawing.Rectangle.Empty;
            // The dialog records its bounds and closes itself once shown, so ShowDialog returns.
            dialog.Shown += delegate { shown = dialog.Bounds; dialog.Close(); };

            dialog.ShowDialog(owner);

            // A tolerance of 1.0 allows for the rounding of the integer halving of each width and
            // height.
            Assert.Equal(owner.Left + owner.Width / 2, shown.Left + shown.Width / 2, 1.0);
            Assert.Equal(owner.Top + owner.Height / 2, shown.Top + shown.Height / 2, 1.0);
            owner.Close();
        }
    }
}
