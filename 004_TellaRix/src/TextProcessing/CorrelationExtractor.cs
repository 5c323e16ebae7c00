/*
 * Finds runs of consecutive equal words that two texts share, and returns each run that is long
 * enough as a Correlation with its start and end character positions in both texts. The two public
 * overloads turn raw strings into WordsAndPositionsArray objects and pass them to the internal
 * overload. The main text is built with true and the compared text with false. The internal
 * overload walks the compared text word by word and looks each word up in the main text's wordPos
 * index. From every position listed there, it extends the match forward until the words differ or
 * either text ends.
 */
using TellaRix.TextProcessing.Model;
using System;
using System.Collections.Generic;

namespace TellaRix.TextProcessing
{
    public static class CorrelationExtractor
    {
        /// <summary>
        /// Takes a main-text array that is already built, so one array can be reused against many
        /// compared texts; a null cache yields an empty list.
        /// </summary>
        public static List<Correlation> BuildCorrelationList(WordsAndPositionsArray wordsAndPositionsCache, string textToCompare, int wordsEqualToIncludeAsSuspect)
        {
            // Garante que haja cache para o texto base
            if (wordsAndPositionsCache == null) return new List<Correlation>();

            var wordsAndPositionsWithoutIndexesFound = new WordsAndPositionsArray(textToCompare, false);

            return BuildCorrelationList(wordsAndPositionsCache, wordsAndPositionsWithoutIndexesFound, wordsEqualToIncludeAsSuspect);
        }

        public static List<Correlation> BuildCorrelationList(string textMain, string textToCompare, int NMinWordsSeq)
        {
            var wordsAndPositionsWithIndexesMain = new WordsAndPositionsArray(textMain, true);
            var wordsAndPositionsWithoutIndexesFound = new WordsAndPositionsArray(textToCompare, false);

            return BuildCorrelationList(wordsAndPositionsWithIndexesMain, wordsAndPositionsWithoutIndexesFound, NMinWordsSeq);
        }

        internal static List<Correlation> BuildCorrelationList(WordsAndPositionsArray wordsAndPositionsWithIndexesMain, WordsAndPositionsArray wordsAndPositionsWithoutIndexesFound, int NMinWordsSeq)
        {
            var fullList = new List<Correlation>(8);

            // wordTuples can hold null entries after the real data, and the loop stops at the
            // first one.
            for (int startIdxFound = 0; startIdxFound < wordsAndPositionsWithoutIndexesFound.wordTuples.Length; startIdxFound++)
            {
                var currentWordFound = wordsAndPositionsWithoutIndexesFound.wordTuples[startIdxFound];
                if (currentWordFound == null)
                {
                    // Chegou ao final dos dados, pode parar
                    break;
                }

                // Tenta encontrar o a palavra no dicionário do texto original (que deve estar indexado)
                if (wordsAndPositionsWithIndexesMain.wordPos.TryGetValue(currentWordFound.TextHash, out var wordPos))
                {
                    // Tracks the furthest compared-text index matched from any of the main-text
                    // positions, so the outer loop can skip words already covered by a run.
                    int lastIdxFound = startIdxFound;
                    // Inspeciona todas as posições para fazer comparação inicial
                    for (int l = 0; l < wordPos.count; l++)
                    {
                        int startIdxMain = wordPos.idxToWordTuples[l];

                        // Agora sim procura sequências de palavras até encontrar diferenças
                        int curIdxMain = startIdxMain;
                        int curIdxFound = startIdxFound;
                        // The counter starts at 2 and grows by one for each further matching word,
                        // so a run where only the first word matches reports 2; with NMinWordsSeq
                        // 4, two more consecutive matches are needed.
                        int TotalFound = 2; // Contagem inicial de palavras da sequência
                        // These hold the last matching tuple in each text, and their IdxEnd values
                        // become the correlation's end positions.
                        WordTuple currentWordFoundForEndPos = currentWordFound;
                        WordTuple currentWordMainForEndPos = wordsAndPositionsWithIndexesMain.wordTuples[startIdxMain];
                        bool lastWhileLoopIteration;

                        // Steps both indexes together and compares with WordTuple.Equals; a
                        // mismatch, a null tuple or the end of either array ends the run.
                        do
                        {
                            curIdxMain++;
                            curIdxFound++;
                            lastWhileLoopIteration = false;

                            // Verifica se ainda há palavras para comparar em ambos os textos
                            if (curIdxFound < wordsAndPositionsWithoutIndexesFound.wordTuples.Length && curIdxMain < wordsAndPositionsWithIndexesMain.wordTuples.Length)
                            {
                                var wordToCompare = wordsAndPositionsWithoutIndexesFound.wordTuples[curIdxFound];

                                if (wordToCompare != null && wordToCompare.Equals(wordsAndPositionsWithIndexesMain.wordTuples[curIdxMain]))
                                {
                                    currentWordFoundForEndPos = wordToCompare;
                                    currentWordMainForEndPos = wordsAndPositionsWithIndexesMain.wordTuples[curIdxMain];
                                    TotalFound++;

                                    // Atualiza para não ficar verificando a palavra novamente;
                                    lastIdxFound = Math.Max(lastIdxFound, curIdxFound);
                                }
                                else
                                {
                                    // Se as palavras são diferentes, marque como último loop
                                    lastWhileLoopIteration = true;
                                }
                            }
                            else
                            {
                                lastWhileLoopIteration = true;
                            }

                        } while (!lastWhileLoopIteration);

                        // A correlation is recorded for each main-text occurrence, so a compared
                        // word that appears at several main positions can produce several
                        // overlapping correlations.
                        if (TotalFound >= NMinWordsSeq)
                        {
                            // ids are 1-based in insertion order; start positions come from each
                            // run's first tuple Idx.
                            var corr = new Correlation
                            {
                                id = fullList.Count + 1,
                                DocTextPosStart = wordsAndPositionsWithIndexesMain.wordTuples[startIdxMain].Idx,
                                DocTextPosEnd = currentWordMainForEndPos.IdxEnd,
                                FoundTextPosStart = currentWordFound.Idx,
                                FoundTextPosEnd = currentWordFoundForEndPos.IdxEnd,
                                Level = Correlation.CorrelationLevel.Hard_DirectComparison
                            };
                            fullList.Add(corr);
                        }
                    }
                    // Jumps past the longest run, even one below the threshold. For example, a run
                    // that matches compared indexes 5 to 8 sets 8 here, and the loop increment
                    // resumes at 9. If no further word matched, the value equals startIdxFound and
                    // the scan moves on by one.
                    startIdxFound = lastIdxFound;
                }
            }

            return fullList;
        }
    }
}
