using System;
using System.IO;

namespace PdfMerger.Utils
{
    public static class PathHelper
    {
        /// <summary>
        /// Makes the string valid to be a path.
        /// </summary>
        /// <param name="Text">String to be witch have the invalid chars replaced.</param>
        public static string InvalidCharsFix(string Text)
        {
            foreach (char c in Path.InvalidPathChars)
            {
                // Each invalid character is removed outright rather than replaced, so "a|b"
                // becomes "ab" and the result can be shorter than the input.
                Text = Text.Replace(c.ToString(), "");
            }
            // The colon is stripped separately, so a drive prefix such as "C:" is lost as well.
            Text = Text.Replace(":", "");

            return Text;
        }

        /// <summary>
        /// Makes the text valid to be a path and can be trimed.
        /// </summary>
        /// <param name="Text">Text to be the path</param>
        /// <param name="Lenght">Max lenght</param>
        public static string InvalidCharsFixAndTrim(string Text, int Lenght)
        {
            foreach (char c in Path.InvalidPathChars)
            {
                Text = Text.Replace(c.ToString(), "");
            }
            // Trimming happens before the colon is removed, so a trimmed result holding colons
            // ends up shorter than Lenght.
            if (Text.Length > Lenght)
            {
                Text = Text.Substring(0, Lenght);
            }
            Text = Text.Replace(":", "");

            return Text;
        }

        /// <summary>
        /// Checks if the text has any inalid chars to be a path
        /// </summary>
        /// <param name="Text">Text to check if has the chars</param>
        public static bool HasInvalidChars(string Text)
        {
            foreach (char c in Path.InvalidPathChars)
            {
                // Only the invalid path characters are checked; a colon is not reported here even
                // though both fix methods strip it.
                if (Text.Contains(c.ToString()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the size of a directory
        /// </summary>
        /// <param name="inputFolder">Directory to get the size for</param>
        /// <returns>The size in bytes</returns>
        public static long GetDirectorySize(string inputFolder)
        {
            // All subfolders are included, so the total matches what UploadFolder sends
            // recursively.
            string[] files = Directory.GetFiles(inputFolder, "*.*", SearchOption.AllDirectories);
            long DirSize = 0;
            foreach (string file in files)
            {
                // Sizes are summed as long, so folders above 2 GB still add up correctly.
                DirSize += new FileInfo(file).Length;   
            }
            return DirSize;
        }
    }
}
