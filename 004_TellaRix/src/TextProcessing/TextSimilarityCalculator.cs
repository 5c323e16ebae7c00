/*
 * Scores how alike two texts are as a percentage from 0 to 100. The "Old" methods turn each text
 * into a dictionary keyed by the XOR of the hash codes of adjacent lowercased words, count how
 * often each key occurs, and average a per-key score that drops 11 points per unit of count
 * difference. The other methods collect the word tuples that TextUtils.IterateWordTuples yields
 * for the second text and report the share of the first text's tuples or index keys found among
 * them. Each public comparison does its main work under one shared static lock. MovingAverage is
 * created with its default limit, so it acts as a plain average of every value added.
 */
using TellaRix.TextProcessing.Model;
using System;
using System.Collections.Generic;
using System.Text;

namespace TellaRix.TextProcessing
{
    public static class TextSimilarityCalculator
    {
        /// <summary>
        /// Shared by all comparison methods: while it is held, only one comparison builds its
        /// temporary sets or dictionaries at a time.
        /// </summary>
        private static readonly object SyncToPreventMemoryPeak = new object();

        public static double CalculaPercentualSemlehancaEntreStringsOld(string paragrafo1, string paragrafo2)
        {
            lock (SyncToPreventMemoryPeak)
            {
                var listaPalavras1 = BuildWordPairFrequencyOld(paragrafo1);
                var listaPalavras2 = BuildWordPairFrequencyOld(paragrafo2);

                return ComparaListaPalavras(listaPalavras1, listaPalavras2);
            }
        }

        /// <summary>
        /// Accepts a first-text dictionary already built by BuildWordPairFrequencyOld so the caller
        /// can reuse it; a null dictionary scores 0.
        /// </summary>
        public static double CalculaPercentualSemlehancaEntreStringsOld(Dictionary<int, int> listapalavras1, string paragrafo2)
        {
            if(listapalavras1 == null)
            {
                return 0;
            }

            lock (SyncToPreventMemoryPeak)
            {
                var listaPalavras2 = BuildWordPairFrequencyOld(paragrafo2);

                return ComparaListaPalavras(listapalavras1, listaPalavras2);
            }
        }

        public static double CalcPercentageFirstTextThatContainsInTheSecondText(string text1, string text2)
        {
            // A plain substring hit short-circuits to 100, and an empty text1 always counts as
            // contained, so it also returns 100.
            if (text2.Contains(text1)) return 100;

            lock (SyncToPreventMemoryPeak)
            {
                var uniqueTuples = new HashSet<string>();

                var average = new Util.MovingAverage();

                // Inicialização dos tuples unicos
                TextUtils.IterateWordTuples(text2, (tuple, _, _) =>
                {
                    uniqueTuples.Add(tuple);
                }, null, minCharsPerWord: 1);

                // Each text1 tuple adds 100 if it occurs in text2 and 0 otherwise, so the average
                // is the percentage found; for example, 3 of 4 tuples found gives 75. Repeated
                // tuples count each time, and text1 with no tuples gives 0.
                TextUtils.IterateWordTuples(text1, (tuple, _, _) =>
                {
                    if (uniqueTuples.Contains(tuple))
                    {
                        average.Add(100);
                        return;
                    }

                    average.Add(0);

                }, null, minCharsPerWord: 1);

                return average.GetAverage();
            }
        }

        /// <summary>
        /// Works like the string-set version but stores only tuple hash codes, so two different
        /// tuples with equal hashes count as a match.
        /// </summary>
        public static double CalcPercentageFirstTextThatContainsInTheSecondTextHash(string text1, string text2)
        {
            if (text2.Contains(text1)) return 100;

            lock (SyncToPreventMemoryPeak)
            {
                var uniqueTuples = new HashSet<int>();

                var average = new Util.MovingAverage();

                // Inicialização dos tuples unicos
                TextUtils.IterateWordTuples(text2, (tuple, _, _) =>
                {
                    uniqueTuples.Add(tuple.GetHashCode());
                }, null, minCharsPerWord: 1);

                TextUtils.IterateWordTuples(text1, (tuple, _, _) =>
                {
                    if (uniqueTuples.Contains(tuple.GetHashCode()))
                    {
                        average.Add(100);
                        return;
                    }

                    average.Add(0);

                }, null, minCharsPerWord: 1);

                return average.GetAverage();
            }
        }

        /// <summary>
        /// Unlike the string overloads, this one has no substring shortcut, and its result is
        /// rounded to two decimals.
        /// </summary>
        public static double CalcPercentageFirstTextThatContainsInTheSecondText(WordsAndPositionsArray mainText, string text2)
        {
            var average = new Util.MovingAverage();

            lock (SyncToPreventMemoryPeak)
            {
                var uniqueTuples = new HashSet<int>();

                // Inicialização dos tuples unicos
                TextUtils.IterateWordTuples(text2, (tuple, _, _) =>
                {
                    uniqueTuples.Add(tuple.GetHashCode());
                }, null, minCharsPerWord: 1);

                // Without a wordPos index, every non-null tuple up to the first null is counted,
                // repeats included; with the index, each distinct key is counted once, so repeated
                // words carry less weight.
                if (mainText.wordPos == null)
                {
                    foreach (var wordTuple in mainText.wordTuples)
                    {
                        // Chegou ao final dos dados
                        if (wordTuple == null) break;

                        if (uniqueTuples.Contains(wordTuple.TextHash))
                        {
                            average.Add(100);
                        }
                        else
                        {
                            average.Add(0);
                        }
                    }
                }
                else
                {
                    foreach (var wordPosEntry in mainText.wordPos)
                    {
                        if (uniqueTuples.Contains(wordPosEntry.Key))
                        {
                            average.Add(100);
                        }
                        else
                        {
                            average.Add(0);
                        }
                    }
                }
            }

            return Math.Round(average.GetAverage(), 2);
        }
        
        public static double CalculaPercentualSemlehancaStringContemEmOutraOld(string paragrafo1, string paragrafo2)
        {
            lock (SyncToPreventMemoryPeak)
            {
                // Here the substring check runs inside the lock.
                if (paragrafo2.Contains(paragrafo1)) return 100;

                var listaPalavras1 = BuildWordPairFrequencyOld(paragrafo1);
                var listaPalavras2 = BuildWordPairFrequencyOld(paragrafo2);

                return ComparaListaPalavrasContemEmOutraOld(listaPalavras1, listaPalavras2);
            }
        }

        /// <summary>
        /// Converte o texto em um dicionário onde a chave é a palavra e o valor é a quantidade de vezes que ela aparece no texto.<br/>
        /// Cada entrada refere-se a uma sequencia de 2 palavras únicas. Para facilitar a memória e performance o HashCode de cada palavra é combinado com xor.<br/>
        /// Este método foi criado para capturar frases parecidas no texto principal.
        /// </summary>
        /// <param name="frase">Texto puro em que as palavras serão analisadas</param>
        /// <returns>Dicionario de chave → palavra e valor → quantidade</returns>
        public static Dictionary<int, int> BuildWordPairFrequencyOld(string frase)
        {
            var result = new Dictionary<int, int>();
            if (frase == null) return result;

            var sb = new StringBuilder();
            // The empty-string hash stands for "no word": it is the starting previous word, and
            // also the value for empty tokens between adjacent separators.
            int zeroHashCode = "".GetHashCode();
            int lastWordHash = zeroHashCode;
            int currWordHash = zeroHashCode;

            for (int i = 0; i < frase.Length; i++)
            {
                var currChar = frase[i];
                // Char 160 is the non-breaking space.
                if (currChar == '\n' || currChar == '\r' || currChar == ' ' || currChar == ',' || currChar == '.' || currChar == '?' || currChar == '!' || currChar == ':' ||
                    currChar == ';' || currChar == '"' || currChar == '_' || currChar == Convert.ToChar(160))
                {
                    currWordHash = sb.ToString().GetHashCode();

                    // A pair is skipped only when both sides are empty. The key is previous hash
                    // XOR current hash, so the first word pairs with the empty-string hash, and "a
                    // b" and "b a" share one key.
                    if(lastWordHash != zeroHashCode || currWordHash != zeroHashCode)
                    {
                        int hashCode = lastWordHash ^ currWordHash;
                        TentaAdicionarPalavra(result, hashCode);
                    }

                    lastWordHash = currWordHash;
                    sb.Clear();
                    continue;
                }

                sb.Append(Char.ToLowerInvariant(frase[i]));
            }

            // Adds the last word when the text does not end with a separator.
            if (!String.IsNullOrEmpty(sb.ToString()))
            {
                int hashCode = lastWordHash ^ sb.ToString().GetHashCode();
                TentaAdicionarPalavra(result, hashCode);
            }            

            return result;            
        }

        private static void TentaAdicionarPalavra(Dictionary<int, int> dic, int wordHash)
        {
            // The XOR of two equal hashes is 0, so a word followed by the same word adds nothing.
            if(wordHash == 0) return;

            if (dic.ContainsKey(wordHash))
            {
                dic[wordHash] = dic[wordHash] + 1;
            }
            else
                dic.Add(wordHash, 1);
        }

        /// <summary>
        /// Averages only over the first dictionary's keys, so extra pairs in the searched text do
        /// not lower the score.
        /// </summary>
        private static double ComparaListaPalavrasContemEmOutraOld(Dictionary<int, int> listaPalavras, Dictionary<int, int> listaPesquisar)
        {
            var val = new Util.MovingAverage();

            // Compara as palavras existentes na string base existente na string pesquisada
            foreach (int chave in listaPalavras.Keys)
            {
                double auxValue = 0;
                if (listaPesquisar.ContainsKey(chave))
                {
                    auxValue = 100 - (Math.Abs(listaPalavras[chave] - listaPesquisar[chave]) * 11);
                    if (auxValue < 0) auxValue = 0;
                }

                val.Add(auxValue);
            }

            return val.GetAverage();
        }

        /// <summary>
        /// Averages over the keys of both dictionaries: a key present on only one side adds 0, and
        /// a shared key is scored twice. For example, {A:1,B:2} against {A:1} gives (100+0+100)/3 ≈
        /// 66.67.
        /// </summary>
        private static double ComparaListaPalavras(Dictionary<int, int> dic1, Dictionary<int, int> dic2)
        {
            var val = new Util.MovingAverage();

            // Compara as palavras existentes na string base existente na string pesquisada
            foreach (int chave in dic1.Keys)
            {
                double auxValue = 0;
                if (dic2.ContainsKey(chave))
                {
                    auxValue = CalcWordsFrequencyDifferenceScore(dic1[chave], dic2[chave]);
                }

                val.Add(auxValue);
            }

            foreach (int chave in dic2.Keys)
            {
                double auxValue = 0;
                if (dic1.ContainsKey(chave))
                {
                    auxValue = CalcWordsFrequencyDifferenceScore(dic1[chave], dic2[chave]);
                }

                val.Add(auxValue);
            }

            return val.GetAverage();
        }

        /// <summary>
        /// Loses 11 points per unit of count difference and floors at 0: counts 3 and 1 give 78,
        /// and a difference of 10 or more gives 0.
        /// </summary>
        private static double CalcWordsFrequencyDifferenceScore(int vl1, int vl2)
        {
            double auxValue = 100 - (Math.Abs(vl1 - vl2) * 11);
            if (auxValue < 0) auxValue = 0;

            return auxValue;
        }
    }
}
