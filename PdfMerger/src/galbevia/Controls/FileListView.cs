/*
 * Shows files as rows of a details-view list, each holding its full path in Tag, for the user to
 * pick, reorder and remove. Files arrive one path at a time or as a batch from an assigned picker
 * dialog. Both routes build rows the same way and share one icon per extension in the control's
 * ImageList. Column widths are recomputed after each add.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using galbevia.Dialogs;

namespace galbevia.Controls
{
    public class FileListView:ListView  
    {
        /// <summary>
        /// Icon cache keyed by file extension or "none"; rows refer to its images by index.
        /// </summary>
        ImageList icone = new ImageList();
        /// <summary>
        /// Must be assigned before AddFromFileDialog is called, since it supplies both the dialog
        /// and the chosen Files.
        /// </summary>
        public IFilePickerDialog OpenFileDialog;
        IContainer components;
        public ImageList Icone {
            get { return icone; }
            set { icone = value; }
        }

        List<System.Drawing.Image> images = new List<System.Drawing.Image>();

        public FileListView():base() {
            base.View = View.Details;
            SmallImageList = icone;
            // These widths are placeholders; ResizeColumns right after widens them to the content
            // or to the 60-pixel floor.
            Columns.Add("Name", 40);
            Columns.Add("Size", 40);
            Columns.Add("Added", 40);
            ResizeColumns();
        }

        private void ResizeColumns() {
            AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            for(int x = 0; x < Columns.Count; x++) {
                // Enforces a 60-pixel minimum after auto-sizing: a column sized to 35 ends at 60,
                // and one sized to 120 stays at 120.
                if(Columns [x].Width < 60) {
                    Columns [x].Width = 60;
                }
            }
        }

        /// <summary>
        /// Adds a file to the list. The file must exist and shouldn't be already in the list.
        /// </summary>
        /// <param name="path"></param>
        public void AddSingleFile(string path) {
            // If the file does not exist, no row is added, but the columns are still resized.
            int index = -1;
            FileInfo filex = new FileInfo(path);
            string filename = System.IO.Path.GetFileName(path);
            if(filex.Exists) {
                // Every extension gets the same embedded "application_pdf" image, added once under
                // the extension key and reused by index afterwards.
                if(!this.icone.Images.ContainsKey(System.IO.Path.GetExtension(path))) {
                    // The image must be embedded in this control's own assembly, under its name
                    // plus ".Properties.Resources".
                    ResourceManager rm = new ResourceManager(this.GetType().Assembly.GetName().Name + ".Properties.Resources", this.GetType().Assembly);
                    System.Drawing.Image imagem = (System.Drawing.Image) rm.GetObject("application_pdf");
                    // Files with no extension share the "none" key.
                    if(string.IsNullOrEmpty(System.IO.Path.GetExtension(path))) {
                        icone.Images.Add("none", imagem);
                        index = icone.Images.IndexOfKey("none");
                    } else {
                        icone.Images.Add(System.IO.Path.GetExtension(path), imagem);
                        index = icone.Images.IndexOfKey(System.IO.Path.GetExtension(path));
                    }

                } else {
                    index = icone.Images.IndexOfKey(System.IO.Path.GetExtension(path));
                }
                // Columns hold the file name, the size in bytes and the time of adding, not the
                // file's date.
                FileViewItem itemLV = new FileViewItem(filename, filex.Length, System.DateTime.Now.ToString(), index, System.IO.Path.GetDirectoryName(path));
                // Tag keeps the full path; the visible text holds only the file name.
                itemLV.Tag = path;
                Items.Add(itemLV);
            }
            this.ResizeColumns();
        }

        public void AddFromFileDialog() {
            DialogResult result;
            // A picker that is a Form is shown through Form.ShowDialog; other implementations use
            // their own ShowDialog.
            if(this.OpenFileDialog is Form)
                result = ((Form)this.OpenFileDialog).ShowDialog();
            else 
                result = OpenFileDialog.ShowDialog();
            if(result == DialogResult.OK) {
                int index = -1;
                FileInfo filex;
                string filename;
                foreach(string path in OpenFileDialog.Files) {
                    // Blank entries and missing files are skipped silently; the rest are added the
                    // same way as in AddSingleFile.
                    if(path != null && path != "") {
                        index = -1;
                        filex = new FileInfo(path);
                        filename = System.IO.Path.GetFileName(path);
                        if(filex.Exists) {

                            if(!this.icone.Images.ContainsKey(System.IO.Path.GetExtension(path))) {
                                ResourceManager rm = new ResourceManager(this.GetType().Assembly.GetName().Name + ".Properties.Resources", this.GetType().Assembly);
                                // Unlike AddSingleFile, the icon is resolved for the English
                                // culture.
                                System.Drawing.Image imagem = (System.Drawing.Image) rm.GetObject("application_pdf", new System.Globalization.CultureInfo("en"));
                                if(string.IsNullOrEmpty(System.IO.Path.GetExtension(path))) {
                                    icone.Images.Add("none", imagem);
                                    index = icone.Images.IndexOfKey("none");
                                } else {
                                    icone.Images.Add(System.IO.Path.GetExtension(path), imagem);
                                    index = icone.Images.IndexOfKey(System.IO.Path.GetExtension(path));
                                }

                            } else {
                                index = icone.Images.IndexOfKey(System.IO.Path.GetExtension(path));
                            }
                            FileViewItem itemLV = new FileViewItem(filename, filex.Length, System.DateTime.Now.ToString(), index, System.IO.Path.GetDirectoryName(path));
                            itemLV.Tag = path;
                            Items.Add(itemLV);
                        }
                    }
                }
                // Columns are resized once for the whole batch.
                this.ResizeColumns();
            }
        }
        /// <summary>
        /// Adds an existing row object unless the collection already contains it.
        /// </summary>
        internal void AddSingleFile(FileViewItem file) {
            if(!Items.Contains(file)) {
                Items.Add(file);
            }
        }

        public void DeleteSelectedFile() {
            if(SelectedItems != null && SelectedItems.Count > 0) {
                // Walks the selection backwards because each removal shrinks SelectedItems; a
                // failed removal is ignored.
                for(int x = SelectedItems.Count - 1; x >= 0; x--)
                {
                        try
                    {
                            Items.Remove(SelectedItems[x]);
                    }
                    catch{}
                }
            }
        }
        internal void SelectedFileUp() {
            if(SelectedItems != null && SelectedItems.Count == 1 && SelectedItems[0].Index > 0) {
                MoveListViewItem(true);
            }
        }
        internal void SelectedFileDown() {
            // The row must not already be last, so inserting at index + 1 stays in range.
            if(SelectedItems != null && SelectedItems.Count == 1 && SelectedItems[0].Index < Items.Count - 1) {
                MoveListViewItem(false);
            }
        }

        /// <summary>
        /// Removing the row first shifts later rows up. Moving down from index 2 reinserts it at 3,
        /// after its former neighbour; moving up from 2 puts it at 1.
        /// </summary>
        private void MoveListViewItem(bool moveUp) {
            try
            {
                ListViewItem toBeMoved = SelectedItems[0];
                int selectedIndex = toBeMoved.Index;
                this.SuspendLayout();
                Items.Remove(toBeMoved);
                if(moveUp) {
                    Items.Insert(selectedIndex - 1, toBeMoved);
                } else {
                    Items.Insert(selectedIndex + 1, toBeMoved);
                }
                // Reselecting and focusing keep the moved row active, so repeated Up or Down
                // actions act on it again.
                toBeMoved.Selected = true;
                toBeMoved.Focused = true;
                this.Focus();
                this.ResumeLayout(false);
            } catch(Exception ex) {
                // The original exception is kept as the inner exception.
                throw new Exception("Error Ored",ex);
            }
        }
        public List<System.Drawing.Image> FilesImages {
            get {
                // Returns the live list itself, not a copy.
                return this.images;
            }
        }
        protected override void Dispose(bool disposing) {
            // The components container is disposed only on an explicit Dispose and only if it was
            // created.
            if(disposing)
                if(components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }
        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
