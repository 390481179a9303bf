/*
 * Holds fixed price and reward tables for a game shop and applies purchases, battle rewards, free
 * bonuses, draws and skill upgrades to player balances. Each class fills its own tables in its
 * constructor, and no state is shared between the classes. The purchase and claim methods take
 * balances such as coin, ruby and levels by ref and check the cost or time before changing
 * anything. They report the outcome through an error string that is "ok" on success. When a check
 * fails they return early and leave the ref balances as they were.
 */
using System.Collections.Generic;
using System;

namespace MELROREN.ExE
{
	public class CoinCommodity
	{
		//coin
		public int				nCommodityType;
		/// <summary>
		/// mCommodityID, coinCnt, unitPrice and salePP are parallel: one index describes one coin
		/// pack, and each must hold at least nCommodityType entries, because GetCoinCommodityParam
		/// copies that many.
		/// </summary>
		public string[]				mCommodityID;
		public int[]				coinCnt;
		public float[]				unitPrice;
		public float[]				salePP;

		//reward set
		public int[]				rookieRewardSet;
		public int[]				battleRewardSet;
		public int[]				arenaRewardSet;
		public int[]				groupRewardSet;
		public int[]				groupRewardSet2;

		//consumption limit
		public int					allowMissionCoin;
		public int					alllowRebornCoin;
		public int					allowLvUpCoin;
		public int					nWeeklyGotCoin;
		public int 				    gashaponPrice = 800;

		public CoinCommodity()
		{
			nCommodityType = 5;
			mCommodityID = new string[]{"com.melroren.eggxegg.coin1",
										"com.melroren.eggxegg.coin2",
										"com.melroren.eggxegg.coin3",
										"com.melroren.eggxegg.coin4",
										"com.melroren.eggxegg.coin5"};
			coinCnt = new int[]	{3000,
								34100,
								113000,
								580000,
								880000};
			unitPrice = new float[]{0.01f, 0.01f, 0.01f, 0.01f, 0.01f};
			salePP = new float[] {1.0f, 1.0f, 1.0f, 1.0f, 1.0f};



			// BattleRewardSet, arenaRewardSet and rookieRewardSet are indexed by a zero-based rank
			// in GotrewardCoinInBattle. A rank past the end (10 here, 3 or 5 for the group sets)
			// throws IndexOutOfRangeException.
			battleRewardSet = new int[]{60, 40, 20, 10, 10, 10, 10, 10, 10, 10};
			arenaRewardSet = new int[]{300, 180, 60, 30, 30 , 30, 30, 30, 30, 30};
			rookieRewardSet = new int[]{40, 30, 20, 10, 10, 10, 10, 10, 10, 10};

			groupRewardSet = new int[]{180, 100, 30};
			groupRewardSet2 = new int[]{180, 100, 50, 40, 30};

			allowMissionCoin = 3750;
			alllowRebornCoin =  0;
			allowLvUpCoin = 3000;
			nWeeklyGotCoin = 300000;
		}

		/// <summary>
		/// Copies the pack tables into new arrays of length nCommodityType, so a caller that edits
		/// the returned arrays does not change this instance's tables.
		/// </summary>
		public void GetCoinCommodityParam(out int coinCommodityType, out string[] vOutID, out int[] vOutCnt, 
		                                  out float[] vOutUnitPrice, out float[] vOutSale)
		{
            coinCommodityType = nCommodityType;
            vOutID = new string[coinCommodityType];
            vOutCnt = new int[coinCommodityType];
            vOutUnitPrice = new float[coinCommodityType];
            vOutSale = new float[coinCommodityType];

			for(int i = 0; i<coinCommodityType; ++i)
			{
				vOutID[i] = mCommodityID[i];
				vOutCnt[i] = coinCnt[i];
				vOutUnitPrice[i] = unitPrice[i];
				vOutSale[i] = salePP[i];
			}
		}

        /// <summary>
        /// The price is coinCnt * unitPrice * salePP, truncated to int. With unitPrice 0.01 and
        /// salePP 1.0 a pack costs about coinCnt/100, for example about 30 for 3000 coins. IndexOf
        /// returns -1 for an unknown ID, which would throw here, so BuyCoinCommodity calls this
        /// only after it has found a match.
        /// </summary>
        private void GetCoinCommidtyParam(string vStrID, out int totlePrice, out int coins)
        {
            int tmpIdx;
            float tmpPriceFloat;

            tmpIdx = Array.IndexOf(mCommodityID,vStrID);
            tmpPriceFloat = coinCnt[tmpIdx] * unitPrice[tmpIdx] * salePP[tmpIdx];

            totlePrice = (int)tmpPriceFloat;

            coins = coinCnt[tmpIdx];
        }




		/// <summary>
		/// Searches the IDs in order, and the first match sets the price. Ruby pays for the pack
		/// and coin receives the pack's coinCnt.
		/// </summary>
		public void BuyCoinCommodity(string vStrID, ref int ruby, 
		                             ref int coin,  out string error)
		{
			error = "ok";

			for(int i = 0; i<mCommodityID.Length; ++i)
			{
				if(mCommodityID[i] == vStrID)
				{
					int tmpPrice;
					int tmpCoin;
                    GetCoinCommidtyParam(vStrID, out tmpPrice, out tmpCoin);

					// The balance is checked before anything is subtracted, so a failed purchase
					// leaves both ruby and coin unchanged.
					if(ruby < tmpPrice)
					{
						error = "not enough token";
						return;
					}

					ruby -= tmpPrice;
					coin += tmpCoin;

					error = "ok";
					return;
				}
			}

			// Reached only when no ID matched; ruby and coin are untouched.
			error = "unknow commodity";
		}

		/// <summary>
		/// The game mode picks the reward table, rank indexes it, and the result is scaled by bonus
		/// and truncated. For example, in EMode_Battle with rank 0 and bonus 1.5 the result is
		/// (int)(300*1.5) = 450.
		/// </summary>
		public void GotrewardCoinInBattle(int gameMode, int battleSceneIdx,  int rank, float bonus, 
		                                  out int gotCoin)
		{
			switch(gameMode)
			{
				case (int)GameMode.EMode_Rookie:
				{
					// In rookie mode, only scene 0 uses the rookie table; every other scene index
					// falls back to the battle table.
					if(battleSceneIdx == 0)
					{
						gotCoin = (int)(rookieRewardSet[rank]*bonus);
						break;
					}
					else
					{
						gotCoin = (int)(battleRewardSet[rank]*bonus);
						break;
					}
				}

				case (int)GameMode.EMode_Battle:
				{
					gotCoin = (int)(arenaRewardSet[rank]*bonus);
					break;
				}
	
				case (int)GameMode.EMode_Endless:
				{
					gotCoin = (int)(groupRewardSet[rank]*bonus);
					break;
				}
				case (int)GameMode.EMode_Tutorial:
				{
					gotCoin = (int)(groupRewardSet2[rank]*bonus);
					break;
				}
				default:
					// Modes not listed here earn nothing, without raising an error.
					gotCoin = 0;
					break;
			}
		}		
	}

	/// <summary>
	/// The ruby packs bought with money; arrays that share an index describe the same pack.
	/// </summary>
	public class CashCommodity
	{
		public string[]				CommoditysID;
		public int[]				commodityParam;
		public int[]				giftParam;

		public CashCommodity()
		{
			CommoditysID = new string[]{"com.dorsalio.egg.ruby1",
										"com.dorsalio.egg.ruby2",
										"com.dorsalio.egg.ruby3",
										"com.dorsalio.egg.ruby4",
										"com.dorsalio.egg.ruby5"};
			commodityParam = new int[]{60, 300, 980, 1980, 3280};
			giftParam = new int[]{0, 30, 110, 260, 600};
		}

		/// <summary>
		/// Returns an Incentive whose Ruby is the base amount plus the gift for the matching pack;
		/// for example, ruby3 gives 980 + 110 = 1090. An unknown ID returns null, so callers must
		/// check for it.
		/// </summary>
		public ExEIncentive.Incentive ConvertToIncentive(string vID)
		{
			for(int i = 0; i<CommoditysID.Length; ++i)
			{
				if(CommoditysID[i] == vID)
				{
					ExEIncentive.Incentive incentive = new ExEIncentive.Incentive(1, "红宝石礼包");
					incentive.Ruby = commodityParam[i] + giftParam[i];
					return incentive;
				}
			}
			return null;
		}
	}

	public class FreeBonusInfor
	{
		private int[] nextRewardPeriod;
		private System.Random mRandom;

        int minFreeBonusCoins = 30;
        int maxFreeBonusCoins = 50;

		public FreeBonusInfor()
		{
			mRandom = new System.Random();
			minFreeBonusCoins = 30;
			maxFreeBonusCoins = 50;
			// NextRewardPeriod holds the wait in seconds after each successive claim; claims past
			// the last entry keep using 3600.
			nextRewardPeriod = new int[]{30, 300, 900, 1800, 3600};
		}

		public void GetFreeBonus(DateTime serverTime, ref int coin, ref int rewardTimes , ref int nextBonusTime,
		                         out int gotCoin, out int freeBonusPeriod, out string error)
		{
			// NextBonusTime is stored as an int and converted to a DateTime before being compared
			// with serverTime. An early call sets gotCoin and freeBonusPeriod to -1 and changes no
			// ref value.
			DateTime nextBonusDateTime = MiscMothed.ConvterToTime(nextBonusTime);

			if(serverTime < nextBonusDateTime)
			{
				error = "Time not reached";
				gotCoin = -1;
                freeBonusPeriod = -1;
				return;
			}
			
			if(rewardTimes == 0)
			{
				// Random.Next excludes its upper bound, so the first claim gives 150 to 199 coins
				// and later claims give 30 to 49.
				gotCoin = mRandom.Next(150, 200);
			}
			else
			{
				gotCoin = mRandom.Next(minFreeBonusCoins, maxFreeBonusCoins);
			}
			
			// The index is clamped to the table's end. For example, rewardTimes 0 waits 30 s, 2
			// waits 900 s, and 7 uses index min(7, 4) = 4, which waits 3600 s.
			int timeArrIdx = Math.Min(rewardTimes, nextRewardPeriod.Length-1);
			freeBonusPeriod = nextRewardPeriod[timeArrIdx];
			
			// The next time is measured from serverTime and not from the old nextBonusTime, so a
			// late claim does not shorten the following wait.
			nextBonusTime = MiscMothed.ConvertToTotleSecond(serverTime.AddSeconds(freeBonusPeriod));
			rewardTimes += 1;
			
			coin += gotCoin;
			error = "ok";
		}
	}


	public class GashaponInfor
	{
		int mSingleDrawPrice;
		public GashaponInfor()
		{
			mSingleDrawPrice = 100;
		}

		public void GetGashaponParam()
		{

		}

		/// <summary>
		/// Each draw costs mSingleDrawPrice (100) coin. It raises skillLv by one, counts the draw
		/// and resets undrawSkillCnt to 0.
		/// </summary>
		public void DrawedSkillOnSingle(int skillID, ref int coin, ref int skillLv, ref int drawTimes,
		                                ref int undrawSkillCnt, out string error)
		{
			if(coin < mSingleDrawPrice)
			{
				error = "not enough token";
				return;
			}
			
			coin -= mSingleDrawPrice;
			++skillLv;
			++drawTimes;			
			undrawSkillCnt = 0;
			error = "ok";
		}
		
		public void DrawedCharacterOnSingle(int charType, int charIdx, ref int coin, 
		                                   	ref int charState, ref int charExp,  ref int drawTimes,
		                                   	ref int undrawNewCnt, out string error)
		{
			if(coin < mSingleDrawPrice)
			{
				error = "not enough token";
				return;
			}

            ++drawTimes;
            coin -= mSingleDrawPrice;


			// CharState is a bit mask with bit charIdx set once that character is owned. The shift
			// uses charIdx, so it must stay within the int's 32 bits.
			bool bLocked = (charState&(1<<charIdx)) == 0;			

			charState |= (1 << charIdx);

			if(bLocked)
			{
				//new character
				int obtainedNum  = MiscMothed.NumberOneInBinary(charState);
				// ObtainedNum is computed from the mask after the new bit is set, and
				// obtainedNum-1 then indexes updateExp.
				charExp = ExESotreExtension.CharacterInfor.updateExp[obtainedNum-1];
				undrawNewCnt = 0;
			}
			else
			{
				// A character that was already owned adds one to charExp and to the streak counter
				// undrawNewCnt.
				++undrawNewCnt;
				++charExp;
			}

			error = "ok";
		}
	}

	public class SkillInfor
	{
        public const int inVaild = -1;
        public const int bomb        = 0;
        public const int shield      = 1;
        public const int speedUp     = 2;    
        public const int magnet      = 3;    
        public const int powerUp     = 4;    
        public const int addMem      = 5;    
        public const int allTerr     = 6;    
        public const int snowBall    = 7;    
        public const int addVisi     = 8;   
        public const int energyUp    = 9;     
        public const int SpeedDown_s = 10;
        public const int EMP         = 11;



		/// <summary>
		/// Each price array is indexed by the level being bought. Index 0 is never reached, because
		/// BuySkill reads skillLv+1, so level n costs entry n.
		/// </summary>
		private Dictionary<int, int[]> skillPriceDic;
		private Dictionary<int, int> nSkillLvDic;

		public SkillInfor()
		{
			skillPriceDic = new Dictionary<int, int[]>();
			nSkillLvDic = new Dictionary<int, int>();

			//已在初始化时扩充到最大等级
			int[] tmpPrice;
			int nTmpMaxLv;


			//bomb
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 200, 400, 600, 1000, 2000, 3000, 4000, 5000, 6000, 7000};
			skillPriceDic.Add(bomb, tmpPrice);
			nSkillLvDic.Add(bomb, nTmpMaxLv);
			
			//shield
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 300, 600, 900, 1500, 3000, 4500, 6000, 7500, 9000, 10000};
			skillPriceDic.Add(shield, tmpPrice);
			nSkillLvDic.Add(shield, nTmpMaxLv);			

			//speedUp
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 400, 800, 1200, 2000, 3000, 4000, 5000, 6000, 7000, 8000};
			skillPriceDic.Add(speedUp, tmpPrice);
			nSkillLvDic.Add(speedUp, nTmpMaxLv);
			
			//magnet
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 400, 800, 1200, 2000, 3000, 4000, 5000, 6000, 7000, 8000};
			skillPriceDic.Add(magnet, tmpPrice);
			nSkillLvDic.Add(magnet, nTmpMaxLv);
				
			//powerUp
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 500, 1000, 1500, 3000, 4500, 6000, 7500, 9000, 10500, 12000};
			skillPriceDic.Add(powerUp, tmpPrice);
			nSkillLvDic.Add(powerUp, nTmpMaxLv);
			
			//addMem
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 300, 600, 900, 1500, 3000, 4500, 6000, 7500, 9000, 10000};
			skillPriceDic.Add(addMem, tmpPrice);
			nSkillLvDic.Add(addMem, nTmpMaxLv);
			
			//allTerr
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 200, 400, 600, 1000, 2000, 3000, 4000, 5000, 6000, 7000};
			skillPriceDic.Add(allTerr, tmpPrice);
			nSkillLvDic.Add(allTerr, nTmpMaxLv);



			//food generate
			nTmpMaxLv = 5;
			tmpPrice = new int[6]{99999, 500, 1000, 1500, 2000, 2500};

			// The literal key 8 equals addVisi, so BuySkill uses this five-level table for
			// addVisi.
			skillPriceDic.Add(8, tmpPrice);
			nSkillLvDic.Add(8, nTmpMaxLv);

			
			//snowBall
			nTmpMaxLv = 10;
			tmpPrice = new int[11]{99999, 200, 400, 600, 1000, 2000, 3000, 4000, 5000, 6000, 7000};
			skillPriceDic.Add(snowBall, tmpPrice);
			nSkillLvDic.Add(snowBall, nTmpMaxLv);

			//addVisibility
			nTmpMaxLv = 5;
			tmpPrice = new int[6]{99999, 500, 1000, 1500, 2000, 2500};
			
			// The literal key 9 equals energyUp, which BuySkill's switch does not list, so this
			// entry is not read there.
			skillPriceDic.Add(9, tmpPrice);
			nSkillLvDic.Add(9, nTmpMaxLv);
		}

		/// <summary>
		/// Raises a skill by one level if it is below the maximum and coin covers the price. For
		/// example, bomb at level 3 costs skillPriceDic[bomb][4] = 1000 and moves to level 4, while
		/// bomb at level 10 returns "lv is max". IDs outside the case list, such as energyUp, EMP
		/// or inVaild, return "unknow Error".
		/// </summary>
		public void BuySkill(int skillID, ref int skillLv, ref int coin, out string error)
		{
			int tmpMaxLv;
			int tmpPrice;

			switch(skillID)
			{
				case	bomb			:
				case	shield			:
				case	speedUp			:
				case	magnet			:
				case	powerUp			:
				case	addMem			:
				case	allTerr			:
				case	snowBall		:
				case	addVisi			:
				{
					// Every listed ID (0 to 8) is registered in both dictionaries, so these
					// lookups do not throw KeyNotFoundException.
					tmpMaxLv = nSkillLvDic[skillID];
					if(skillLv >= tmpMaxLv)
					{
						error = "lv is max";
						return;
					}
					tmpPrice = skillPriceDic[skillID][skillLv+1];
					break;
				}
				default	:
				{
					error = "unknow Error";
					return;
				}
			}

			// The coin check comes after the level check, so an ID at its maximum level reports
			// "lv is max" even when coin is short.
			if(coin < tmpPrice)
			{
				error = "not enough token";
				return;
			}

			coin -= tmpPrice;
			++skillLv;

			error = "ok";
		}		
	}
}
