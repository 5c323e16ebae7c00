/*
 * Holds the data produced when texts are split into word pairs and matched. WordsAndPositionsArray
 * runs TextUtils.IterateWordTuples over a text and stores one WordTuple per consecutive word pair,
 * with the pair's string hash and character span. It can also index each hash to the list slots
 * where that hash occurs. Correlation links a span in one text to a span in another at a given
 * match level.
 */
using System;
using System.Collections.Generic;

namespace TellaRix.TextProcessing.Model
{
	public class Correlation
	{
		public enum CorrelationLevel
		{
			Weak_NeedsConfirmation,
			Minimal_TrustworthyResult,
			Hard_DirectComparison,
			WontCompare
		}

		public int id;
		public int DocTextPosStart;
		public int DocTextPosEnd;
		public int FoundTextPosStart;
		public int FoundTextPosEnd;
		public bool Persisted;
		public CorrelationLevel Level;
		/// <summary>
		/// Raised in the constructor and lowered in the finalizer, so it counts instances created
		/// but not yet finalized. Interlocked is used because finalizers run on their own thread.
		/// </summary>
		public static long CountInstances;


		public Correlation()
		{
			System.Threading.Interlocked.Increment(ref CountInstances);
		}
		/// <summary>
		/// Two correlations are equal when their four span bounds and Level match; id and Persisted
		/// are ignored, and GetHashCode combines the same five fields.
		/// </summary>
		public override bool Equals(object obj)
		{
			var second = obj as Correlation;
			return second != null && this.DocTextPosStart == second.DocTextPosStart &&
				this.DocTextPosEnd == second.DocTextPosEnd &&
				this.FoundTextPosStart == second.FoundTextPosStart &&
				this.FoundTextPosEnd == second.FoundTextPosEnd &&
				this.Level == second.Level;
		}
		public override int GetHashCode()
		{
			unchecked
			{
				var hashCode = -17661033;
				hashCode = hashCode * -1521134295 + DocTextPosStart.GetHashCode();
				hashCode = hashCode * -1521134295 + DocTextPosEnd.GetHashCode();
				hashCode = hashCode * -1521134295 + FoundTextPosStart.GetHashCode();
				hashCode = hashCode * -1521134295 + FoundTextPosEnd.GetHashCode();
				hashCode = hashCode * -1521134295 + Level.GetHashCode();
				return hashCode;
			}
		}

		~Correlation()
		{
			System.Threading.Interlocked.Decrement(ref CountInstances);
		}
	}

	public class WordsAndPositionsArray
	{
		public WordTuple[] wordTuples;
		/// <summary>
		/// Maps a pair hash to how many slots of idxToWordTuples are filled and to those wordTuples
		/// indexes. Different pairs whose hashes collide share one entry.
		/// </summary>
		public Dictionary<int, (int count, int[] idxToWordTuples)> wordPos;

		public WordsAndPositionsArray(string text, bool withIndexDict)
		{
			var listIndex = 0;
			if (withIndexDict)
				wordPos = new Dictionary<int, (int, int[])>();
			// Sized for roughly one pair per four characters, minimum 2, and grown by half when
			// full, so only the first listIndex entries are set.
			wordTuples = new WordTuple[(text.Length > 10 ? text.Length / 4 : 2)];
			TextUtils.IterateWordTuples(text,
				(tp, idxStart, idxEnd) =>
				{
					var hashCode = tp.GetHashCode();
					if (withIndexDict)
					{
						if (wordPos.TryGetValue(hashCode, out var t))
						{
							if (t.count >= t.idxToWordTuples.Length)
								Array.Resize(ref t.idxToWordTuples, t.idxToWordTuples.Length * 2);
							t.idxToWordTuples[t.count] = listIndex;
							t.count++;
							// t is a copy of the stored tuple, so it must be written back or the
							// new count and any resized array are lost.
							wordPos[hashCode] = t;
						}
						else
						{
							wordPos.Add(hashCode, (1, new int[] {listIndex}));
						}
					}
					if (listIndex >= wordTuples.Length)
						Array.Resize(ref wordTuples, (int)(wordTuples.Length * 1.5));
					wordTuples[listIndex] = new WordTuple(idxStart, idxEnd, hashCode);
					listIndex++;
				});
		}
	}

	public class WordTuple
	{
		public int TextHash;
		public int Idx;
		public int IdxEnd;

		public WordTuple(int idxStart, int idxEnd, string text)
		{
			Idx = idxStart;
			TextHash = text.GetHashCode();
			IdxEnd = idxEnd;
		}

		public WordTuple(int idxStart, int idxEnd, int textHash)
		{
			Idx = idxStart;
			TextHash = textHash;
			IdxEnd = idxEnd;
		}

		/// <summary>
		/// Equality and hashing use only TextHash, so the same word pair at different positions
		/// compares equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			var wo = obj as WordTuple;
			return (wo != null) && TextHash == wo.TextHash;
		}
		public override int GetHashCode()
		{
			return TextHash;
		}
	}
}
