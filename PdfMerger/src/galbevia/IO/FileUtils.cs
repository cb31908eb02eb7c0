/*
 * Helpers for the merger's files: a fixed working folder under the system temp path, a search for
 * a file name not yet used in a folder, and a byte count turned into readable B, KB, MB or GB
 * text.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace galbevia.IO
{
    public static class FileUtils
    {


        private static string tempFolder = Path.GetTempPath();

        public static string GetApplicationFolder
        {
            // Only builds the path; nothing here creates the folder, and Directory.GetFiles in
            // GetValidFilename throws if it does not exist.
            get { return Path.Combine(tempFolder, "GalbeviaPDFMerger_tmp"); }
        }

        public static string GetValidTempFilename(string FileName  )
        {
            return GetValidFilename(FileName, GetApplicationFolder);
        }

        /// <summary>
        /// Compares only the file-name part, ignoring case, with every file in Folder. It returns
        /// the name as given, not a full path.
        /// </summary>
        public static string GetValidFilename(string FileName, string Folder)
        {
            string[] allfiles = Directory.GetFiles(Folder);

            bool ok = true;

            foreach( string file in allfiles)
            {
                if (Path.GetFileName(file).ToLower() == Path.GetFileName(FileName).ToLower())
                {
                    ok = false;
                            }
            }
            if (!ok)
            {
                // On a clash three characters of a random name go in front and the check repeats,
                // so "report.pdf" may become something like "k3xreport.pdf", and each further
                // clash adds three more.
                FileName = Path.GetRandomFileName().Substring(0, 3) + FileName;
                return  GetValidFilename(FileName, Folder);
            }
            return FileName;
        }

        public static string FileSizeFormatter(long fileSize)
        { 
         double value;
          string extension = "";

          // Units step by 1024 with one decimal: 1536 gives "1.5 KB", 1048576 gives "1 MB".
          // Negative sizes also fall into this branch and print as bytes.
          if (fileSize < 1024)
          {
               value =fileSize;
               extension = value.ToString() + " B";
          }
          else if (fileSize >= 1024 && fileSize < 1048576)
          {
               value = Math.Round((double)fileSize / 1024, 1);
               extension = value.ToString() + " KB";
          }
          else if (fileSize >= 1048576 && fileSize < 1073741824)
          {
               value = Math.Round((double)fileSize / 1048576, 1);
               extension = value.ToString() + " MB";
          }
          else
          {
               // Everything from 1073741824 up stays in GB, so 2199023255552 bytes prints as "2048
               // GB". ToString uses the current culture's decimal separator.
               value = Math.Round((double)fileSize / 1073741824, 1);
               extension = value.ToString() + " GB";
          }
           return extension;

        }

    }
}
