/*
 * Checks the size formatter, the renaming of taken file names and the path-cleaning helpers of
 * FileUtils and PathHelper.
 */
using System.IO;
using galbevia.IO;
using PdfMerger.Utils;
using Xunit;

namespace PdfMerger.Tests
{
    public class HelperTests
    {
        [Fact]
        public void SizesUseBinaryUnits()
        {
            Assert.Equal("1023 B", FileUtils.FileSizeFormatter(1023));
            // 1.5 is turned into a string with the current culture, so the expected decimal
            // separator matches whatever the formatter produces under that culture.
            Assert.Equal(1.5 + " KB", FileUtils.FileSizeFormatter(1536));
            Assert.Equal("1 MB", FileUtils.FileSizeFormatter(1048576));
            // 2147483648 is past the range of int, so the formatter must take a long.
            Assert.Equal("2 GB", FileUtils.FileSizeFormatter(2147483648));
        }

        [Fact]
        public void ValidFilenameChangesOnlyANameTakenInAnyLetterCase()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            File.WriteAllText(Path.Combine(dir, "Report.pdf"), "");

            Assert.Equal("other.pdf", FileUtils.GetValidFilename("other.pdf", dir));
            string renamed = FileUtils.GetValidFilename("REPORT.PDF", dir);
            // "REPORT.PDF" has 10 characters, so a taken name gets exactly three characters put in
            // front of it.
            Assert.Equal(13, renamed.Length);
            Assert.EndsWith("REPORT.PDF", renamed);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PathFixesDropInvalidCharsAndColons()
        {
            Assert.Equal("Cname", PathHelper.InvalidCharsFix("C:\0name"));
            // The trim to 3 keeps "ab:", and the colon is then dropped, giving "ab" and not "abc".
            Assert.Equal("ab", PathHelper.InvalidCharsFixAndTrim("ab:cdef", 3));
            Assert.True(PathHelper.HasInvalidChars("a\0b"));
            // HasInvalidChars does not count a colon, though the fixes above remove one.
            Assert.False(PathHelper.HasInvalidChars("a:b"));
        }
    }
}
