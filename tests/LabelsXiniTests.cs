/*
 * Checks FormLabelHelper's language fallback against the labels.xini shipped beside the test
 * binaries, and XiniDocument's reading, writing and removal by reloading the file after each
 * change. Each reload proves a change was written to disk and not just kept in memory.
 */
using System.Globalization;
using System.IO;
using Galbevia.Dialogs.Utilities;
using Galbevia.Xini;
using Xunit;

namespace PdfMerger.Tests
{
    public class LabelsXiniTests
    {
        [Fact]
        public void LabelsComeFromTheCultureSectionElseFromEnglish()
        {
            FormLabelHelper labels = new FormLabelHelper();

            // Needs labels.xini to have a "pt" section with the "add" key.
            Assert.Equal("Adicionar", labels.GetLabelFromCulture("add", new CultureInfo("pt-PT")));
            // "de-DE" has no matching key, so the label comes from the "en" section.
            Assert.Equal("Add", labels.GetLabelFromCulture("add", new CultureInfo("de-DE")));
        }

        [Fact]
        public void KeysAndSectionsSurviveAReloadAndAreRemoved()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The file does not exist yet; constructing a document on it must not fail, and the
            // first write creates it.
            XiniDocument xini = new XiniDocument(file);
            xini.WriteKey("ftp", "server", "localhost");
            xini.WriteKey("ftp", "port", "21");
            // A second write to the same key replaces its value; the key is not added again, as
            // the key list below shows.
            xini.WriteKey("ftp", "port", "2121");
            xini.AddSection("empty");

            xini = new XiniDocument(file);
            // Sections and keys come back in the order they were first written, and a section with
            // no keys survives the reload.
            Assert.Equal(new[] { "ftp", "empty" }, xini.Sections);
            Assert.Equal(new[] { "server", "port" }, xini.KeysInSection("ftp"));
            Assert.Equal("2121", xini.ReadKey("ftp", "port"));

            xini.RemoveKey("ftp", "server");
            xini.RemoveSection("empty");
            xini = new XiniDocument(file);
            Assert.Null(xini.ReadKey("ftp", "server"));
            Assert.Equal("2121", xini.ReadKey("ftp", "port"));
            Assert.False(xini.SectionExist("empty"));
            File.Delete(file);
        }

        [Fact]
        public void ADeclaredFileListsItsSectionsAndEveryWriteLandsOrThrows()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A file with an XML declaration and an item with no value must load, and its sections
            // must be listed.
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<xini><section name=\"ftp\"><item name=\"server\" /></section></xini>");
            XiniDocument xini = new XiniDocument(file);

            Assert.Equal(new[] { "ftp" }, xini.Sections);
            xini.WriteKey("ftp", "server", "localhost");
            // Writing to a section that does not exist adds it after the existing ones.
            xini.WriteKey("other", "port", "21");

            xini = new XiniDocument(file);
            Assert.Equal(new[] { "ftp", "other" }, xini.Sections);
            Assert.Equal("localhost", xini.ReadKey("ftp", "server"));
            Assert.Equal("21", xini.ReadKey("other", "port"));
            File.WriteAllText(file, "<settings />");
            // A file whose root element is not the expected one must make the write throw instead
            // of being ignored.
            Assert.ThrowsAny<System.Exception>(() => new XiniDocument(file).WriteKey("ftp", "server", "localhost"));
            File.Delete(file);
        }
    }
}
