/*
 * Splits text into words, word pairs or word N-tuples, and into separator-delimited parts,
 * reporting each through a callback with its character span; helpers compare, count, normalize,
 * hash and rejoin text. The word scanners decide letters with IsValidLetter, lowercase what they
 * collect, and close a word at the first non-letter after it. The optional abort callback is
 * checked after each completed word and stops the scan. Words shorter than minCharsPerWord are
 * dropped at their separator, so they neither emit nor break a pair.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace TellaRix.TextProcessing
{
	public static class TextUtils
	{
		public static char[] SentenceSeparatorChars = new char[] { '.', ';', '?', '!','|',':'};

		/// <summary>
		/// Keeps the previous numberWordPerTuple-1 words in cont, oldest first, emits them joined
		/// with each new word, then shifts the window left; numberWordPerTuple must be at least 2
		/// or cont has no slot 0. With 3, "a b c d" yields "a b c" and "b c d". dicardedChar
		/// receives every non-letter character.
		/// </summary>
		public static void IterateWordTuplesEx(string text, Action<string,int,int> wordTupleFound, Func<bool> abort = null, int minCharsPerWord = 1,
			int numberWordPerTuple = 2, Action<char> dicardedChar = null)
		{
			var cur = new StringBuilder(10);

			var cont = new string[numberWordPerTuple-1];
			var idxContents = new int[numberWordPerTuple-1];
			int idxCur = 0;

			var haveValidWord = false;
			var firstInvalid = false;
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (IsValidLetter(c))
				{
					cur.Append(char.ToLowerInvariant(c));
					firstInvalid = false;
					haveValidWord = false;
					if (cur.Length == 1)
						idxCur = i;
				}
				else
				{
					dicardedChar?.Invoke(c);
					if (cur.Length < minCharsPerWord)
						cur.Clear();
					if (!firstInvalid && cur.Length > 0)
						haveValidWord = true;
					firstInvalid = true;
				}
				if (haveValidWord)
				{
					if (!String.IsNullOrEmpty(cont[0]))
						wordTupleFound(String.Join(" ", cont) + " " + cur.ToString(), idxContents[0], i);
					for (var x = 0; x < numberWordPerTuple-2; x++)
					{
						idxContents[x] = idxContents[x + 1];
						cont[x] = cont[x + 1];
					}
					cont[numberWordPerTuple-2] = cur.ToString();
					idxContents[numberWordPerTuple-2] = idxCur;
					cur.Clear();
					haveValidWord = false;
					if (abort != null && abort())
						break;
				}
			}

			if (cur.Length < minCharsPerWord)
				cur.Clear();
			// The last word has no separator after it, so the end is the first word's start plus
			// the joined string's length rather than a position in text.
			if (!String.IsNullOrEmpty(cont[0]) && cur.Length > 0)
			{
				var concat = String.Join(" ", cont) + " " + cur.ToString();
				wordTupleFound(concat, idxContents[0], idxContents[0]+concat.Length);
			}
		}

		/// <summary>
		/// Emits each pair of consecutive kept words as "w1 w2" with the start of w1 and the index
		/// of the separator after w2. For "ab cd ef", "ab cd" is reported as 0..5 inside the loop
		/// and "cd ef" as 3..8 after it.
		/// </summary>
		public static void IterateWordTuples(string text, Action<string, int, int> wordFound,
			Func<bool> abort = null, int minCharsPerWord = 1)
		{
			var cur = new StringBuilder(10);
			var last = "";
			var idxLast = 0;
			int idxCur = 0;

			var haveValidWord = false;
			var firstInvalid = false;
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (IsValidLetter(c))
				{
					cur.Append(char.ToLowerInvariant(c));
					firstInvalid = false;
					haveValidWord = false;
					if (cur.Length == 1)
						idxCur = i;
				}
				else
				{
					if (cur.Length < minCharsPerWord)
						cur.Clear();
					if (!firstInvalid && cur.Length > 0)
						haveValidWord = true;
					firstInvalid = true;
				}
				if (haveValidWord)
				{
					if (last.Length > 0)
						wordFound(last + " " + cur.ToString(), idxLast, i);
					last = cur.ToString();
					idxLast = idxCur;
					cur.Clear();
					haveValidWord = false;
					if (abort != null && abort())
						break;
				}
			}

			if (cur.Length < minCharsPerWord)
				cur.Clear();
			// A final word completes a pair with last. Otherwise a lone word is emitted on its own
			// only when text is at most one character longer than it, as for "ab" or " ab".
			if (last.Length > 0 && cur.Length > 0)
				wordFound(last + " " + cur.ToString(), idxLast, idxLast + (last + " " + cur).Length);
			else if (cur.Length > 0 && text.Length <= cur.Length+1)
				wordFound(cur.ToString(), idxCur, idxCur + cur.Length);
		}


		/// <summary>
		/// Emits each kept word with its start index and the index just past it; the last word,
		/// lacking a trailing separator, is flushed after the loop.
		/// </summary>
		public static void IterateWords(string text, Action<string,int,int> wordFound, Func<bool> abort = null, int minCharsPerWord = 1)
		{
			var cur = new StringBuilder(10);
			var idxStart = 0;

			var haveValidWord = false;
			var firstInvalid = false;
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (IsValidLetter(c))
				{
					cur.Append(char.ToLowerInvariant(c));
					firstInvalid = false;
					haveValidWord = false;
					if (cur.Length == 1)
						idxStart = i;
				}
				else
				{
					if (cur.Length < minCharsPerWord)
						cur.Clear();

					if (!firstInvalid && cur.Length > 0)
						haveValidWord = true;
					firstInvalid = true;
				}
				if (haveValidWord)
				{
					wordFound(cur.ToString(), idxStart, i);
					cur.Clear();
					haveValidWord = false;
					if (abort != null && abort())
						break;
				}
			}

			if (cur.Length < minCharsPerWord)
				cur.Clear();
			if (cur.Length > 0)
				wordFound(cur.ToString(), idxStart, idxStart + cur.Length);
		}

		/// <summary>
		/// Emits the text between split characters, including empty parts between adjacent
		/// separators, but not a trailing empty part: "a,,b," yields "a", "", "b".
		/// </summary>
		public static void IterateSplitParts(string text, Action<string> itemFound, char split)
		{
			var str = new StringBuilder(10);
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (c == split)
				{
					itemFound(str.ToString());
					str.Clear();
					continue;
				}
				str.Append(c);
			}

			if (str.Length > 0)
				itemFound(str.ToString());
		}

		/// <summary>
		/// Splits on any char in splitChars. Whitespace before a part's first kept char and control
		/// characters anywhere are skipped, and whitespace-only parts are dropped. Each part runs
		/// from its first kept char to the separator index or text length; trailing whitespace
		/// stays in it.
		/// </summary>
		public static void IterateSplitPartsRemovingWithCleanUp(string text, Action<string, int, int> itemFound, char[] splitChars)
		{
			var str = new StringBuilder(10);
			var strStart = 0;
			for (var i = 0; i < text.Length; i++)
			{
				var c = text[i];
				if (splitChars.Contains(c))
				{
					var spl = str.ToString();
					if (!string.IsNullOrWhiteSpace(spl))
						itemFound(spl, strStart, i);
					str.Clear();
					continue;
				}
				if (str.Length == 0 && Char.IsWhiteSpace(c))
					continue;
				if (Char.IsControl(c))
					continue;

				if (str.Length == 0)
					strStart = i;
				str.Append(c);
			}

			if (str.Length > 0)
				itemFound(str.ToString(), strStart, text.Length);
		}

		/// <summary>
		/// Walks both strings with separate indexes, stepping past non-letters on each side
		/// independently and comparing letters case-insensitively, so "Hello, world" matches "hello
		/// world"; '\x0' marks each string's end.
		/// </summary>
		public static bool SameWords(string text1, string text2)
		{
			var idx1 = 0;
			var idx2 = 0;
			while (true)
			{
				var c1 = (idx1 < text1.Length ? text1[idx1] : '\x0');
				var c2 = (idx2 < text2.Length ? text2[idx2] : '\x0');
				if (c1 != '\x0' && !IsValidLetter(c1))
					idx1++;
				else if (c2 != '\x0' && !IsValidLetter(c2))
					idx2++;
				else if (c1 == '\x0' && c2 == '\x0')
					return true;
				else if (c1 != c2 && Char.ToUpperInvariant(c1) != Char.ToUpperInvariant(c2))
					return false;
				else
				{
					idx1++;
					idx2++;
				}
			}
		}

		/// <summary>
		/// Counts runs of valid letters, so "don't stop!" gives 2, since the apostrophe counts as a
		/// letter here.
		/// </summary>
		public static int CountWords(string text)
		{
			var found = false;
			var cnt = 0;
			foreach (var c in text)
			{
				if (IsWordSepChar(c))
				{
					found = false;
					continue;
				}
				if (!found)
				{
					cnt++;
					found = true;
				}
			}
			return cnt;
		}

		/// <summary>
		/// The explicit cases are checked first, so the apostrophe, '/' and '@' join words and the
		/// no-break space splits them; any other char falls back to its Unicode category.
		/// </summary>
		internal static bool IsValidLetter(char c)
		{
			switch (c)
			{
				case '#':
				case '$':
				case '%':
				case '&':
				case '\'':
				case '*':
				case '+':
				case '-':
				case '/':
				case '=':
				case '@':
				case '_':
				case '`':
				case '´':
				case '’':
					return true;
				case ' ':
				case '!':
				case '.':
				case ',':
				case ':':
				case ';':
				case '?':
				case '\n':
				case '\r':
				case '\t':
				case '"':
				case '|':
				case '\u00A0':
					return false;
				default:
					{
						switch (CharUnicodeInfo.GetUnicodeCategory(c))
						{
							case UnicodeCategory.UppercaseLetter:
							case UnicodeCategory.LowercaseLetter:
							case UnicodeCategory.TitlecaseLetter:
							case UnicodeCategory.ModifierLetter:
							case UnicodeCategory.OtherLetter:
							case UnicodeCategory.DecimalDigitNumber:
							case UnicodeCategory.LetterNumber:
							case UnicodeCategory.ConnectorPunctuation: // allows variable_names 
							case UnicodeCategory.DashPunctuation: // allows variable-names 
							case UnicodeCategory.MathSymbol:
							case UnicodeCategory.CurrencySymbol:
								return true;
							default:
								return false;
						}
					}
			}
		}

		public static bool IsWordSepChar(char c)
		{
			return !IsValidLetter(c);
		}

		/// <summary>
		/// Replaces each run of non-letters with one space, then trims and lowercases: "Hi,
		/// there!" becomes "hi there".
		/// </summary>
		public static string NormalizeAndClearText(string text)
		{
			var str = new StringBuilder(text.Length);
			var haveBlank = false;
			foreach (var c in text)
			{
				if (IsValidLetter(c))
				{
					str.Append(c);
					haveBlank = false;
					continue;
				}
				if (!haveBlank) // to keep words separated from each other.
					str.Append(' ');
				haveBlank = true;
			}
			return str.ToString().Trim().ToLower();
		}

		/// <summary>
		/// Hashes even-position chars into hash1 and odd-position chars into hash2 with a
		/// shift-add-xor step, stops at the first NUL (a fixed string pointer ends with one), then
		/// combines the two.
		/// </summary>
		public static unsafe int GetHashCode(string text)
		{
			fixed (char* src = text)
			{
				int hash1 = 5381;
				int hash2 = hash1;

				int c;
				char* s = src;
				while ((c = s[0]) != 0)
				{
					hash1 = ((hash1 << 5) + hash1) ^ c;
					c = s[1];
					if (c == 0)
						break;
					hash2 = ((hash2 << 5) + hash2) ^ c;
					s += 2;
				}

				return hash1 + (hash2 * 1566083941);
			}
		}

		public static long GetHashCodeInt64(string input)
		{
			string input1 = input.Substring(0, input.Length / 2);
			string input2 = input.Substring(input.Length / 2);

			// The second hash is cast to uint so it is not sign-extended, which keeps the upper 32
			// bits holding only the first half's hash.
			return ((long)GetHashCode(input1) << 32) | (uint)GetHashCode(input2);
		}

		public static long GetHashCodeInt642(string input)
		{
			string input1 = input.Substring(0, input.Length / 2);
			string input2 = input.Substring(input.Length / 2);

			return GetHashCode(input1) ^ GetHashCode(input2);
		}

		public static short GetHashCodeInt16(string input)
		{
			var code = input.GetHashCode();
			var shortHigh = (short)(code >> 16);
			var shortLow = (short)(code & 0xFFFF);

			// Folds the 32-bit string hash into 16 bits by xoring its upper and lower halves.
			return (short)(shortHigh ^ shortLow);
		}

		public static byte[] GetBytesCopy(string str)
		{
			// Copies the raw UTF-16 code units, two bytes per char, in the machine's byte order.
			var bytes = new byte[str.Length * 2];
			Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}
		/// <summary>
		/// Keeps only the low byte of each char and stops at the first NUL; any later bytes stay
		/// zero.
		/// </summary>
		public static unsafe byte[] GetBytesDumbUnsafe(string str)
		{
			var bytes = new byte[str.Length];
			fixed (char* pch = str)
			{
				var ptr = pch;
				var i = 0;
				while (*ptr != '\0')
				{
					bytes[i] = (byte)(*ptr);
					ptr++;
					i++;
				}
			}
			return bytes;
		}
		public static byte[] GetBytesDumb(string str)
		{
			var bytes = new byte[str.Length];
			for (int i = 0; i < str.Length; i++)
			{
				bytes[i] = (byte)str[i];
			}
			return bytes;
		}

		/// <summary>
		/// Rejoins lines broken mid-sentence. A non-empty line not ending in '.', '!' or '?' is
		/// merged into a following line that starts with a letter, then marked "\0" and dropped.
		/// The merged line sits in parts[i+1], so breaks across several lines join step by step:
		/// "The cat\nsat down.\nNext" becomes "The cat sat down.\nNext".
		/// </summary>
		public static string FixBrokenText(string text)
		{
			var endSentences = new[]{ '.', '!', '?'};
			text = text.Replace("\r\n", "\n");
			text = text.Replace("\n\n", "\n");
			text = text.Replace("\r", "");
			text = text.Replace("\t", "");
			var parts = text.Split('\n');
			for (int i = 0; i < parts.Length-1; i++)
			{
				var curLine = parts[i];
				var nextLine = parts[i+1];
				if (string.IsNullOrEmpty(curLine) || curLine=="\0")
					continue;
				if (endSentences.Contains(curLine.TrimEnd().LastOrDefault()))
					continue;
				if (string.IsNullOrEmpty(nextLine))
					continue;
				if (!Char.IsLetter(nextLine[0]))
					continue;
				parts[i+1] = curLine.TrimEnd()+" "+nextLine.TrimStart();
				parts[i] = "\0";
			}

			return string.Join("\n", parts.Where(w=>w!="\0")).Trim();
		}

		public static string FixBrokenText2(string text)
		{
			var endSentences = new[] { '.', '!', '?' };
			text = text.Replace("\r\n", "\n");
			text = text.Replace("\n\n", "\n");
			text = text.Replace("\r", "");
			text = text.Replace("\t", "");
			for (int i = 0; i < text.Length; i++)
			{
				
			}

			return "";
		}



	}
}
