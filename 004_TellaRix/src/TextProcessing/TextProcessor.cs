using System;
using System.Linq;
using System.Text;

namespace TellaRix.TextProcessing
{
    public static class TextProcessor
    {
        /// <summary>
        /// Exclui linhas em branco e espaços no início e fim da linha.<br/>
        /// Exclui caso seja repetição da linha anterior. Principalmente pra usar em script de captura.
        /// </summary>
        /// <param name="text">Texto bruto</param>
        /// <returns>Texto normalizado</returns>
        public static string TextNormalizer(string text, int maxEmptyLinesAllowed = 2, bool forceGC = false)
        {
            // "\r\n" must be replaced before the bare "\r", or each Windows line ending would
            // become two newlines.
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "\n");

            if (forceGC)
            {
                System.GC.Collect();
                System.GC.WaitForFullGCComplete(5000);
            }

            var result = new StringBuilder();
            // Starting the counter at the maximum suppresses blank lines at the very start of the
            // text.
            int cntEmptyLines = maxEmptyLinesAllowed;
            string previousSentence = "";

            string[] lines = text.Split('\n');

            foreach(var s in lines)
            {
                // linhas encadeadas
                if (String.IsNullOrWhiteSpace(s))
                {
                    cntEmptyLines++;
                    
                    // Up to maxEmptyLinesAllowed consecutive blank lines are kept, and any further
                    // ones are dropped.
                    if (cntEmptyLines <= maxEmptyLinesAllowed)
                    {
                        result.Append("\n");
                    }

                    continue;
                }

                string trimedSentence = s.Trim();
                // A line equal to the previous non-blank line is dropped even across blank lines,
                // and the blank-line counter is then not reset.
                if (!trimedSentence.Equals(previousSentence))
                {
                    result.Append(trimedSentence + "\n");
                    previousSentence = trimedSentence;
                    cntEmptyLines = 0;
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// This applies the same rules as TextNormalizer, but through TextUtils.IterateSplitParts
        /// instead of building an array of lines.
        /// </summary>
        public static string TextNormalizer2(string text, int maxEmptyLinesAllowed = 2)
        {
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "\n");

            var sbOut = new StringBuilder(text.Length);
            int cntEmptyLines = maxEmptyLinesAllowed;
            string previousSentence = "";

            TextUtils.IterateSplitParts(text, (s) =>
            {
                // linhas encadeadas
                if (String.IsNullOrWhiteSpace(s))
                {
                    cntEmptyLines++;

                    if (cntEmptyLines <= maxEmptyLinesAllowed)
                    {
                        sbOut.Append("\n");
                    }

                    return;
                }

                string trimedSentence = s.Trim();
                if (!trimedSentence.Equals(previousSentence))
                {
                    sbOut.Append(trimedSentence + "\n");
                    previousSentence = trimedSentence;
                    cntEmptyLines = 0;
                }
            }, '\n');

            return sbOut.ToString();
        }

        /// <summary>
        /// Limpa o arquivo de caracteres inválidos processando em blocos <br/>
        /// Essa função usa mais forçar de CPU, no total leva mais tempo do que passar o texto inteiro
        /// </summary>
        /// <param name="text">Texto bruto que será limpo</param>
        /// <param name="chunkSize">Tamanho de blocos a serem processados. Necessário usar tamanho adequado para evitar crash de memoria</param>
        /// <returns>Texto limpo</returns>
        public static string ClearNonLatinCharsLowMem(string text, int chunkSize = 1024 * 4, StringBuilder pool = null)
        {
            var sbOut = new StringBuilder();

            // Chunks split at character offsets, so a surrogate pair across a boundary is split
            // and its halves are removed by the empty-string fallback.
            for (int i = 0; i < text.Length; i += chunkSize)
            {
                // Garante que não exceda o tamanho da string
                int length = Math.Min(chunkSize, text.Length - i); 
                sbOut.Append(ClearNonLatinInvalidChars(text.Substring(i, length), pool));
            }

            return sbOut.ToString();
        }

        /// <summary>
        /// The Cyrillic pass must come first, because the ISO-8859-1 step would delete every
        /// Cyrillic letter outright.
        /// </summary>
        public static string ClearNonLatinInvalidChars(string str, StringBuilder sbPool = null)
        {
            // removendo essa linha causa falha na remoção total de caracteres diferentes do latin
            str = CyrillicToLatinConverter.Convert(str, sbPool);

            //Transform every unicode char in a entry of two bytes
            byte[] ByteArray = Encoding.GetEncoding("utf-16").GetBytes(str);

            // The empty-string fallbacks make characters that cannot be represented disappear
            // rather than becoming '?'.
            var fallback = new EncoderReplacementFallback(string.Empty);
            var fallbackBack = new DecoderReplacementFallback(string.Empty);

            //Convert any two bytes to one representation
            byte[] latinBytes = Encoding.Convert(Encoding.GetEncoding("utf-16", fallback, fallbackBack),
                                         Encoding.GetEncoding("ISO-8859-1", fallback, fallbackBack),
                                         ByteArray);

            //Transform every byte in a unicode representation to be possible find invalid chars
            ByteArray = null;
            // Every ISO-8859-1 byte maps to one Unicode character, so this step loses nothing; it
            // only re-encodes as UTF-8 for the final GetString.
            ByteArray = Encoding.Convert(Encoding.GetEncoding("ISO-8859-1", fallback, fallbackBack),
                                         Encoding.GetEncoding("utf-8", fallback, fallbackBack),
                                         latinBytes);

            //Convert the bytes back to a string
            return Encoding.UTF8.GetString(ByteArray);
        }
    }
}
