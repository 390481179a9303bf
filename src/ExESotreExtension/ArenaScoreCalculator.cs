using System;

namespace ExESotreExtension
{
	/// <summary>
	/// Arena score gained by finishing place; the four-player mode counts 1.5 times.
	/// </summary>
	public class ArenaScoreCalculator
	{
		private int[] gainScoreSet = new int[]{20, 10, 0, -10};
		private float fourPlayerRate = 1.5f;

		/// <summary>
		/// rank 0 to 3 indexes the table directly and a larger rank throws; the gain is truncated
		/// after scaling, and a loss never takes playerScore below 0.
		/// </summary>
		public int GetGainScore(int playerScore, int rank)
		{
			int gainScore = (int)(gainScoreSet[rank] * fourPlayerRate);
			return Math.Max(gainScore, -playerScore);
		}
	}
}
