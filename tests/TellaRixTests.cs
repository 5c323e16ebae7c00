/*
 * Unit tests of the text-processing library, each comparing calls on short literal inputs with
 * exact expected results. They cover normalizing and clearing text, Cyrillic conversion,
 * shared-passage extraction, the share of one text found in another, word and tuple iteration,
 * hashing, byte conversion and the joining of broken lines. Where a method has an alternate
 * variant or overload, both are checked against the same value.
 */
using System.Collections.Generic;
using System.Linq;
using TellaRix.TextProcessing;
using TellaRix.TextProcessing.Model;
using Xunit;

namespace Tests
{
    public class TellaRixTests
    {
        [Fact]
        public void NormalizersTrimLinesDropRepeatsAndLimitBlankLines()
        {
            // Expected result: the spaces around "a" are trimmed, three blank lines are cut to
            // two, the repeated "b" line is dropped, a lone \r breaks the line, " c" is trimmed,
            // and a final newline is added.
            var text = "  a  \r\n\r\n\r\n\r\nb\nb\r c";
            Assert.Equal("a\n\n\nb\nc\n", TextProcessor.TextNormalizer(text));
            Assert.Equal("a\n\n\nb\nc\n", TextProcessor.TextNormalizer2(text));
        }

        [Fact]
        public void ClearingKeepsLatinTextAndConvertsCyrillic()
        {
            // Cyrillic is transliterated and the accented Latin letter stays, while the two CJK
            // characters are removed and the space before them is kept.
            Assert.Equal("Privet café !", TextProcessor.ClearNonLatinInvalidChars("Привет café 漢字!"));
            Assert.Equal("Privet café !", TextProcessor.ClearNonLatinCharsLowMem("Привет café 漢字!", 3));
        }

        [Fact]
        public void CyrillicConverterAppliesTheFrontVowelRule()
        {
            // ц becomes "c" before the front vowel е and "cz" elsewhere, and the soft sign and ы
            // both carry a backtick.
            Assert.Equal("cena czar` Shhuka sy`r", CyrillicToLatinConverter.Convert("цена царь Щука сыр"));
        }

        [Fact]
        public void CorrelationsFindTheSharedPassageInBothTexts()
        {
            var main = "The quick brown fox jumps over the lazy dog.";
            var other = "A quick brown fox jumps high.";

            var found = CorrelationExtractor.BuildCorrelationList(main, other, 3);
            var c = Assert.Single(found);
            // Start offsets are inclusive and end offsets exclusive in both texts, so Substring
            // over the difference gives the four-word passage with no surrounding spaces.
            Assert.Equal("quick brown fox jumps", main.Substring(c.DocTextPosStart, c.DocTextPosEnd - c.DocTextPosStart));
            Assert.Equal("quick brown fox jumps", other.Substring(c.FoundTextPosStart, c.FoundTextPosEnd - c.FoundTextPosStart));
            // A prebuilt index of the main text must give the same list as the string overload,
            // and a null index gives an empty list rather than throwing.
            Assert.Equal(found, CorrelationExtractor.BuildCorrelationList(new WordsAndPositionsArray(main, true), other, 3));
            Assert.Empty(CorrelationExtractor.BuildCorrelationList(main, other, 6));
            Assert.Empty(CorrelationExtractor.BuildCorrelationList((WordsAndPositionsArray)null, other, 3));

            // "a b" occurs twice in the main text; the run found at the first must not shift the second.
            c = Assert.Single(CorrelationExtractor.BuildCorrelationList("a b b z a b y w", "a b b y", 3));
            // In the main text, a is at 0, b at 2 and 4, z at 6, a at 8, b at 10 and y at 12, so
            // "a b b" spans 0 to 5 in both texts. "a b y" from offset 8 is not in the other text.
            Assert.Equal((0, 5, 0, 5), (c.DocTextPosStart, c.DocTextPosEnd, c.FoundTextPosStart, c.FoundTextPosEnd));
        }

        [Fact]
        public void ShareOfFirstTextFoundInSecond()
        {
            // The first text has four pairs (a b, b c, c d, d e), and three of them appear in the
            // second, so the share is 3 of 4, that is 75.
            Assert.Equal(75, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText("a b c d e", "x a b c d"));
            Assert.Equal(75, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondTextHash("a b c d e", "x a b c d"));
            // The single pair "b c" is found, giving 100.
            Assert.Equal(100, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText("b c", "a b c d"));
            // With the index each distinct pair counts once; without it every pair counts.
            Assert.Equal(33.33, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText(new WordsAndPositionsArray("a b a b a c", true), "x a b"));
            // "a b a b a c" has the pairs a b, b a, a b, b a, a c. Without the index all five
            // count and two match, 2 of 5 is 40. With it only three distinct pairs remain and one
            // matches, 33.33.
            Assert.Equal(40, TextSimilarityCalculator.CalcPercentageFirstTextThatContainsInTheSecondText(new WordsAndPositionsArray("a b a b a c", false), "x a b"));
        }

        [Fact]
        public void WordPairFrequencySimilarity()
        {
            Assert.Equal(100, TextSimilarityCalculator.CalculaPercentualSemlehancaEntreStringsOld("um dois tres", "um dois tres"));
            var expected = TextSimilarityCalculator.CalculaPercentualSemlehancaEntreStringsOld("um dois tres", "um dois quatro");
            Assert.Equal(66.67, expected, 2);
            // A prebuilt pair-frequency table must score the same as the string overload, and a
            // null table scores 0.
            Assert.Equal(expected, TextSimilarityCalculator.CalculaPercentualSemlehancaEntreStringsOld(TextSimilarityCalculator.BuildWordPairFrequencyOld("um dois tres"), "um dois quatro"));
            Assert.Equal(0, TextSimilarityCalculator.CalculaPercentualSemlehancaEntreStringsOld((Dictionary<int, int>)null, "um"));
            // Three "a b" pairs against one cost 22 points.
            Assert.Equal(39, TextSimilarityCalculator.CalculaPercentualSemlehancaStringContemEmOutraOld("a b a b", "x a b"));
            Assert.Equal(new[] { 1, 3 }, TextSimilarityCalculator.BuildWordPairFrequencyOld("a b a b").Values.ToArray());
        }

        [Fact]
        public void IteratorsReportWordsTuplesAndPartsAndStopOnAbort()
        {
            var words = new List<string>();
            // Words come back lower-cased with end-exclusive offsets into the original text, and
            // the comma and the double space act only as separators.
            TextUtils.IterateWords("One, two  three", (w, s, e) => words.Add($"{w}:{s}-{e}"));
            Assert.Equal(new[] { "one:0-3", "two:5-8", "three:10-15" }, words);

            var tuples = new List<string>();
            TextUtils.IterateWordTuples("One, two  three", (w, s, e) => tuples.Add($"{w}:{s}-{e}"));
            // Pairs overlap: every word after the first begins the next pair.
            Assert.Equal(new[] { "one two:0-8", "two three:5-14" }, tuples);

            var triples = new List<string>();
            // With three words per tuple, four words give two tuples, and the final period is a
            // separator.
            TextUtils.IterateWordTuplesEx("a b c d.", (w, s, e) => triples.Add(w), numberWordPerTuple: 3);
            Assert.Equal(new[] { "a b c", "b c d" }, triples);

            var parts = new List<string>();
            // Adjacent separators yield an empty part, which is still reported.
            TextUtils.IterateSplitParts("x;;y", parts.Add, ';');
            Assert.Equal(new[] { "x", "", "y" }, parts);

            var cleaned = new List<string>();
            // Parts are trimmed and control characters dropped, and a part left empty, here the
            // tab between the periods, is skipped. Offsets still index the original string, so
            // "Yo" is at 9 to 11.
            TextUtils.IterateSplitPartsRemovingWithCleanUp("  Hi. \t.\u0001Yo!", (p, s, e) => cleaned.Add($"{p}:{s}-{e}"), TextUtils.SentenceSeparatorChars);
            Assert.Equal(new[] { "Hi:2-4", "Yo:9-11" }, cleaned);

            // A short last word is dropped like any other.
            words.Clear();
            TextUtils.IterateWords("ab c", (w, s, e) => words.Add(w), minCharsPerWord: 2);
            Assert.Equal(new[] { "ab" }, words);
            tuples.Clear();
            // With a two-character minimum only "ab cd" qualifies, because any pair that includes
            // "e" is skipped.
            TextUtils.IterateWordTuples("ab cd e", (w, s, e) => tuples.Add(w), minCharsPerWord: 2);
            Assert.Equal(new[] { "ab cd" }, tuples);

            // '|' splits words while the apostrophe stays inside a word.
            Assert.True(TextUtils.IsWordSepChar('|'));
            Assert.False(TextUtils.IsWordSepChar('\''));

            var text = "a b c d e f";
            var reported = new List<string>();
            // The abort callback stops the walk once it returns true, so each iterator reports
            // exactly one item here.
            TextUtils.IterateWords(text, (w, s, e) => reported.Add(w), () => reported.Count >= 1);
            Assert.Single(reported);
            reported.Clear();
            TextUtils.IterateWordTuples(text, (w, s, e) => reported.Add(w), () => reported.Count >= 1);
            Assert.Single(reported);
            reported.Clear();
            TextUtils.IterateWordTuplesEx(text, (w, s, e) => reported.Add(w), () => reported.Count >= 1);
            Assert.Single(reported);
        }

        [Fact]
        public void ComparesCountsAndNormalizesWords()
        {
            // Case and punctuation are ignored when words are compared.
            Assert.True(TextUtils.SameWords("Hello, world", "hello world"));
            Assert.False(TextUtils.SameWords("Hello world", "hello word"));
            Assert.Equal(3, TextUtils.CountWords(" one, two  three"));
            Assert.Equal("hello world", TextUtils.NormalizeAndClearText("  Hello,  World! "));
        }

        [Fact]
        public void HashesAreStableAndKeepBothHalves()
        {
            // Fixed expected values pin the hash functions, so any change to them fails here.
            Assert.Equal(-1664220650, TextUtils.GetHashCode("abcd"));
            // "efgh" hashes negative; the high word must still hold the hash of "abcd".
            Assert.Equal(unchecked((long)0x9CCE0216DB4CAA3E), TextUtils.GetHashCodeInt64("abcdefgh"));
            // The second 64-bit variant must equal the XOR of the 32-bit hashes of the two halves.
            Assert.Equal(TextUtils.GetHashCode("ab") ^ TextUtils.GetHashCode("cd"), TextUtils.GetHashCodeInt642("abcd"));
            Assert.Equal(TextUtils.GetHashCodeInt16("same"), TextUtils.GetHashCodeInt16("same"));
        }

        [Fact]
        public void BytesOfAString()
        {
            // GetBytesCopy gives two little-endian bytes per char, while both Dumb variants keep
            // only the low byte of each char.
            Assert.Equal(new byte[] { 0x41, 0, 0xE9, 0 }, TextUtils.GetBytesCopy("Aé"));
            Assert.Equal(new byte[] { 0x41, 0xE9 }, TextUtils.GetBytesDumb("Aé"));
            Assert.Equal(new byte[] { 0x41, 0xE9 }, TextUtils.GetBytesDumbUnsafe("Aé"));
        }

        [Fact]
        public void FixBrokenTextJoinsLinesThatDoNotEndASentence()
        {
            // A line without sentence-ending punctuation joins the next with a space, the blank
            // line is dropped, and the line starting with a dash stays on its own.
            Assert.Equal("This line is broken.\nNext one.\n- item", TextUtils.FixBrokenText("This line\nis broken.\n\nNext one.\n- item"));
            Assert.Equal("One sentence over three lines.", TextUtils.FixBrokenText("One sentence\nover three\nlines."));
        }
    }
}
