using System;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using MP.FilterReader;
using TellaRix.TextProcessing;
using TellaRix.TextProcessing.Model;

namespace Plagius.PlagiarismAnalyzer
{
    /// <summary>
    /// Checks a document against each source, a file or a web page, and reports through the log
    /// the share of the document found in it and the passages that the source repeats.
    /// </summary>
    public class CLIAnalyser
    {
        public const string PlagiusCLIExample = "PlagiusDesktopCLI document.docx source.txt http://example.com/page.html";

        /// <summary>
        /// The fewest words a repeated passage needs to be reported.
        /// </summary>
        private const int MinWordsPerPassage = 5;

        private static readonly HttpClient Http = new HttpClient();

        public void Execute(string[] args)
        {
            if (args.Length < 2) throw new ArgumentException("Invalid arguments");

            var documentText = ReadText(args[0]);
            var index = new WordsAndPositionsArray(documentText, true);

            for (int i = 1; i < args.Length; i++)
            {
                ProgramInitialization.Log("Source: " + args[i]);
                try
                {
                    var sourceText = ReadText(args[i]);
                    ProgramInitialization.Log("Found in source: " + TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText(index, sourceText) + "%");
                    foreach (var correlation in CorrelationExtractor.BuildCorrelationList(index, sourceText, MinWordsPerPassage))
                        ProgramInitialization.Log("Passage: " + documentText.Substring(correlation.DocTextPosStart, correlation.DocTextPosEnd - correlation.DocTextPosStart));
                }
                catch (Exception ex)
                {
                    // A source that cannot be read or downloaded does not stop the others.
                    ProgramInitialization.Log("Error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads a file through FilterReader, or downloads an http/https page without its HTML
        /// tags, then normalizes the text and clears it to Latin characters.
        /// </summary>
        private static string ReadText(string source)
        {
            string text;
            if (source.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || source.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                var request = new HttpRequestMessage(HttpMethod.Get, source);
                request.Headers.UserAgent.ParseAdd(ProgramInitialization.AppName);
                using (var response = Http.Send(request))
                {
                    response.EnsureSuccessStatusCode();
                    var html = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    text = WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]*>", " "));
                }
            }
            else
            {
                using (var reader = new FilterReader(source))
                    text = reader.ReadToEnd();
            }

            return TextProcessor.ClearNonLatinInvalidChars(TextProcessor.TextNormalizer(text));
        }
    }
}
