using System;
using System.Collections.Generic;
using System.Linq;

namespace TellaRix.TextProcessing
{
    /// <summary>
    /// Only part of this class feeds a result: Compute's counters stay local and are never
    /// returned, and AuthorshipDetector prints the index from GetAuthorIndex.
    /// </summary>
    internal class CalculateAuthorship
    {
        // List to store the unique vocabulary of all texts in the corpus
        private List<string> vocabulary;

        // List to store the vector representation (normalized word frequencies) of each author's text
        private List<double[]> authorVectors;

        /// <summary>
        /// Método para calcular a autoria de um texto. Não otimizado para textos grandes. <br/>
        /// Para textos grandes, use outro sistema para dividir o texto em partes menores e calcular a autoria de cada parte.
        /// </summary>
        /// <param name="text">Texto a ser analisado</param>
        public void Compute(string text)
        {
            int stopWords = 0;
            int wordsCount = 0;
            int sentencesCount = 0;
            int paragraphsCount = 0;
            int charsCount = 0;

            // Paragraphs are split on blank lines in either line ending; an empty paragraph still
            // counts as one.
            string[] paragraphs = text.Split(new string[] { "\r\n\r\n", "\n\n" }, StringSplitOptions.None);
            foreach (string paragraph in paragraphs)
            {
                paragraphsCount++;

                // Sentences end at '.', '?' or '!', so abbreviations and decimals split a
                // sentence.
                string[] sentences = paragraph.Split(new char[] { '.', '?', '!' }, StringSplitOptions.RemoveEmptyEntries);
                sentencesCount += sentences.Length;
                foreach (string sentence in sentences)
                {
                    string[] words = sentence.Split(new char[] { ' ', ',', ':', ';', '(', ')', '[', ']', '{', '}', '<', '>', '/', '\\', '|', '-', '_', '"', '\'', '*', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                    wordsCount += words.Length;

                    foreach (string word in words)
                    {
                        charsCount += word.Length;

                        // ToLower uses the current culture, so the stop-word match depends on the
                        // thread culture.
                        string lowerWord = word.ToLower();

                        if (lowerWord == "eu" || lowerWord == "tu" || lowerWord == "ele" || lowerWord == "ela" || lowerWord == "nós" || lowerWord == "vós" ||
                            lowerWord == "eles" || lowerWord == "elas" || lowerWord == "me" || lowerWord == "mim" || lowerWord == "te" || lowerWord == "ti" ||
                            lowerWord == "se" || lowerWord == "si" || lowerWord == "o" || lowerWord == "a" || lowerWord == "os" || lowerWord == "as" ||
                            lowerWord == "um" || lowerWord == "uns" || lowerWord == "uma" || lowerWord == "umas" || lowerWord == "isto" || lowerWord == "isso" ||
                            lowerWord == "aquilo" || lowerWord == "mesmo" || lowerWord == "outro" || lowerWord == "outros" || lowerWord == "próprio" ||
                            lowerWord == "todos" || lowerWord == "algum" || lowerWord == "nenhum" || lowerWord == "qualquer" || lowerWord == "certo" ||
                            lowerWord == "vários" || lowerWord == "pouco" || lowerWord == "muito" || lowerWord == "tanto" || lowerWord == "quanto")
                        {
                            stopWords++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Método para detectar o autor de um texto com base em um corpus de textos de referência. <br/>
        /// Para textos grandes, use outro sistema para dividir o texto em partes menores e calcular a autoria de cada parte.
        /// </summary>
        /// <param name="corpus">Lista de textos de referência</param>
        /// <param name="candidateTexts">Lista de textos candidatos a serem comparados com o corpus</param>
        public void AuthorshipDetector(List<string[]> corpus, List<string[]> candidateTexts)
        {
            // Step 1: Preprocess the corpus to create the vocabulary
            // Combine all texts in the corpus and extract unique words to form the vocabulary
            vocabulary = corpus
                         .SelectMany(x => x)
                         .Distinct()
                         .OrderBy(x => x)
                         .ToList();

            // Step 2: Convert each text in the corpus into a vector based on word frequencies
            // Create a vector for each author's text
            authorVectors = new List<double[]>();

            // IndexOf makes each word lookup a linear scan of the vocabulary. The index is always
            // found here, because the vocabulary was built from these same texts.
            foreach (var authorText in corpus)
            {
                // Initialize an array of zeros with the same length as the vocabulary
                double[] authorVector = new double[vocabulary.Count];

                // For each word in the author's text
                foreach (var word in authorText)
                {
                    // Find its index in the vocabulary
                    int index = vocabulary.IndexOf(word);

                    // Check if the word exists in the vocabulary
                    if(index >= 0)
                    {
                        // Increment the corresponding vector element by 1
                        authorVector[index]++;
                    }
                }

                // Normalize the vector (optional step)
                // We normalize to account for differences in text length: normalizing makes the vector independent of the length of the original text
                authorVector = NormalizeVector(authorVector);

                // Add the normalized vector to the authorVectors list
                authorVectors.Add(authorVector);
            }

            // Remember that words either appear in a text or not when constructing the corpus vocabulary, regardless of the frequency.

            // Step 3: Convert candidateText into a vector based on word frequencies
            // Create a vector for the candidate text
            foreach (var candidateText in candidateTexts)
            {
                // Candidate words absent from the corpus vocabulary are dropped, so a candidate
                // made only of such words yields an all-zero vector.
                double[] candidateVector = new double[vocabulary.Count];

                foreach (var word in candidateText)
                {
                    int index = vocabulary.IndexOf(word);
                    if (index >= 0)
                    {
                        candidateVector[index]++;
                    }
                }

                // Normalize the candidate vector (optional step)
                candidateVector = NormalizeVector(candidateVector);

                // Step 4: Get the author index for the candidate vector
                int authorIndex = GetAuthorIndex(candidateVector);

                // Output the results
                Console.WriteLine("Author: " + authorIndex);
            }
        }

        /// <summary>
        /// Normalize a vector by dividing each component by the sum of all components.
        /// </summary>
        private double[] NormalizeVector(double[] vector)
        {
            // Dividing by the sum makes the components add to 1. Counts {2,1,1} become
            // {0.5,0.25,0.25}.
            double sum = vector.Sum();

            // Check if the vector is not all zeros
            if(sum > 0)
            {
                return vector.Select(x => x / sum).ToArray();
            }

            return vector;
        }

        /// <summary>
        /// Calculate cosine similarity between two vectors.
        /// </summary>
        private double CosineSimilarity(double[] vector1, double[] vector2)
        {
            // Zip stops at the shorter vector, while each norm covers its whole vector, so the
            // vectors must have equal length for a true cosine.
            double dotProduct = vector1.Zip(vector2, (x, y) => x * y).Sum(); // Dot product
            double vector1Norm = Math.Sqrt(vector1.Sum(x => x * x)); // Euclidean norm of vector1
            double vector2Norm = Math.Sqrt(vector2.Sum(x => x * x)); // Euclidean norm of vector2

            if (vector1Norm > 0 && vector2Norm > 0)
            {
                return dotProduct / (vector1Norm * vector2Norm);
            }
            else
            {
                return 0; // Handle division by zero
            }
        }

        /// <summary>
        /// Returns the index of the author for the given vector. Always returns -1.
        /// </summary>
        private int GetAuthorIndex(double[] vector)
        {
            return -1;
        }
    }
}
