/*
 * Runs the text-extraction program as a separate process and checks that it prints the exact text
 * of a UTF-8 plain file and of a minimal .docx. It also checks that it exits with 1 when the
 * argument is missing or the file does not exist.
 */
using System.IO;
using System.IO.Compression;
using Xunit;

namespace Tests
{
    public class TextExtractorTests
    {
        [Fact]
        public void PrintsTheTextOfPlainAndDocxFiles()
        {
            var txt = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".txt");
            // The accented characters check that the text goes through the reader and the
            // redirected output without being changed.
            File.WriteAllText(txt, "Olá, ação çà\nsecond line");
            Assert.Equal((0, "Olá, ação çà\nsecond line"), ProgramRunner.Run("TextExtractor", txt));
            File.Delete(txt);

            var docx = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".docx");
            // A zip holding only word/document.xml is enough for the reader. It writes each w:p as
            // one line ending in a newline, and it joins the two runs of the first paragraph with
            // no added space.
            using (var zip = ZipFile.Open(docx, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("word/document.xml").Open()))
                writer.Write("<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" +
                    "<w:p><w:r><w:t>First </w:t></w:r><w:r><w:t>paragraph</w:t></w:r></w:p><w:p><w:r><w:t>Second</w:t></w:r></w:p>" +
                    "</w:body></w:document>");
            Assert.Equal((0, "First paragraph\nSecond\n"), ProgramRunner.Run("TextExtractor", docx));
            File.Delete(docx);
        }

        [Fact]
        public void WrongArgumentsOrMissingFileExitWithOne()
        {
            Assert.Equal((1, "Invalid parameters\n"), ProgramRunner.Run("TextExtractor"));
            Assert.Equal(1, ProgramRunner.Run("TextExtractor", "/no/such/file.txt").exitCode);
        }
    }
}
