/*
 * A ListView row for one file that keeps name, folder, size and date text in private fields and
 * rebuilds its displayed columns from them. Each property setter and the constructor call
 * FormatItem, so any change appears at once. The columns are the file name as item text, then the
 * size formatted by FileUtils.FileSizeFormatter, then the date text unchanged.
 */
using galbevia.IO;
using System;
using System.IO;
using System.Windows.Forms;

namespace galbevia.Controls
{
    public class FileViewItem : ListViewItem
    {

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                FormatItem();
            }

        }

        public string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                FormatItem();
            }
        }

        public string FileNameFull
        {
            // Built on each read from the two fields; if fileName is rooted, Path.Combine returns
            // fileName alone and ignores filePath.
            get { return Path.Combine(filePath, fileName); }
        }

        public long Size
        {
            get { return size; }
            set
            {
                size = value;
                FormatItem();
            }
        }

        public string DateTime
        {
            get { return dateTime; }
            set
            {
                dateTime = value;
                FormatItem();
            }
        }

        private string fileName;
        private string filePath;
        private long size;
        private string dateTime;

        /// <summary>
        /// _datetime is the date text, shown as the last sub-item.
        /// </summary>
        public FileViewItem(string _filename, long _size, string  _datetime, int image_index, string file_path )
        {
            // The constructor assigns fields directly rather than through the properties, so
            // FormatItem runs once at the end instead of after every value.
            this.ImageIndex = image_index;
            this.dateTime   = _datetime;
            this.size       = _size;
            this.fileName   = _filename;
            this.filePath = file_path;
            this.FormatItem();
        }


        public void FormatItem()
        {
            // Clearing first lets repeated calls rebuild the row instead of appending more size
            // and date sub-items after the old ones.
            SubItems.Clear();
            this.Text = fileName;
            SubItems.Add(new ListViewSubItem(this, FileUtils.FileSizeFormatter(size)));
            SubItems.Add(new ListViewSubItem(this, dateTime));
        }
    }
}
