// Stand-in for the MP.FilterReader library, which reads documents through Windows IFilter COM
// filters that these machines do not have. It reads the text of a .docx (one line a paragraph)
// and any other file as plain text.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

namespace MP.FilterReader
{
    public class FilterReader : TextReader
    {
        private readonly string text;
        private int position;

        /// <summary>
        /// Plain text takes its encoding from the byte-order mark, else UTF-8. A missing file
        /// throws as File.ReadAllText does.
        /// </summary>
        public FilterReader(string path)
        {
            text = Path.GetExtension(path).Equals(".docx", StringComparison.OrdinalIgnoreCase)
                ? ReadDocx(path)
                : File.ReadAllText(path);
        }

        private static string ReadDocx(string path)
        {
            using (var zip = ZipFile.OpenRead(path))
            using (var stream = zip.GetEntry("word/document.xml").Open())
            {
                var xml = new XmlDocument();
                xml.Load(stream);
                var ns = new XmlNamespaceManager(xml.NameTable);
                ns.AddNamespace("w", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
                var result = new StringBuilder();
                foreach (XmlNode paragraph in xml.SelectNodes("//w:p", ns))
                {
                    foreach (XmlNode run in paragraph.SelectNodes(".//w:t", ns))
                        result.Append(run.InnerText);
                    result.Append('\n');
                }
                return result.ToString();
            }
        }

        public override int Peek()
        {
            return position < text.Length ? text[position] : -1;
        }

        public override int Read()
        {
            return position < text.Length ? text[position++] : -1;
        }
    }
}
