/*
 * Supplies battle experience by game mode and finishing rank. It also holds the caps that
 * TokenExtension.GotLevelExp applies: mExpLimit on total player experience and battleExpLimit on
 * battle experience per day.
 */
using System;
using MELROREN.ExE;

namespace ExESotreExtension
{
	public class PlayerLvUpRslt
	{
		public const string Succesd = "ok";
		public const string AlreadyGotReward = "Already Got Reward";
		public const string InconformityRewardType = "Inconformity Reward Type";
		public const string InconformityReward = "Inconformity Reward";
	}
	public class PlayerExpInfor
	{
		public int mExpLimit = 600; 
		public int battleExpLimit = 30;

		public int[] battleExpSet;
		public int[] groupExpSet;
		public int[] groupExpSet2;
		public int[] playerExps;
		private bool bLoadedConfig;

		public int[] lvUpRewardType;
		public int[] lvUpReward;

		public PlayerExpInfor()
		{
			this.battleExpSet = new int[] { 3, 3, 3, 2, 2, 2, 2, 1, 1, 1, };//4P
			this.groupExpSet = new int[] { 3, 2, 1};//3P
			this.groupExpSet2 = new int[] { 3, 2, 2, 1, 1};//5P
		}
		/// <summary>
		/// Sets the success string and leaves every ref argument as passed.
		/// </summary>
		public void LevelUpRewardCoin( ref int rewardCoin,
									ref int coin,
									ref int singleLv, 
									ref int gotRewardLv, 
									out string error)
		{//not use now
			error = PlayerLvUpRslt.Succesd;
		}

		/// <summary>
		/// rank indexes the mode's table and must fall within it: 10 entries for rookie and battle,
		/// 3 for endless and 5 for tutorial. The product is truncated, so battle rank 0 with bonus
		/// 1.5 gives 4.
		/// </summary>
		public void BattleExpWithRank(int gameMode, int rank, float bonus, out int gotBattleExp)
		{
			switch( gameMode )
			{
				case (int)GameMode.EMode_Rookie:
				case (int)GameMode.EMode_Battle:
					gotBattleExp = (int) (this.battleExpSet[ rank] * bonus);
					break;
				case (int)GameMode.EMode_Endless:
					gotBattleExp = (int) (this.groupExpSet[ rank] * bonus);
					break;
				case (int)GameMode.EMode_Tutorial:
					gotBattleExp = (int) (this.groupExpSet2[ rank] * bonus);
					break;
				default:
					gotBattleExp = 0;
					break;
			}
		}
	}
}
