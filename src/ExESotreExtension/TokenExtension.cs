/*
 * Applies store, reward and progression rules to player values passed by ref. Each method checks
 * the request, updates coin, ruby, token, experience or bit-mask state in place, and reports a
 * status string such as ok, disallow or AlreadyReviced. Most lookups go to the static table
 * objects at the bottom of the class, which are created once and shared by every call. Claimed
 * achievement levels and unlocked characters are kept as int bit masks, and several methods unpack
 * a bonus from the high 16 bits of gameMode.
 */
using System;
using ExESotreExtension;
using MELROREN.ExE;
using ExEIncentive;

namespace ExESotreExtension 
{
    /// <summary>
    /// developing
    /// </summary>
    public class TokenExtension 
    {
		/// <summary>
		/// charIndex holds the unlock bit mask as a decimal string; each index below 5 sets its
		/// bit, and charlevel becomes the count of set bits in the whole mask. For example,
		/// charIndex "1" with charIdx {2} gives mask 5, charlevel 2, charExp of at least 4 and
		/// charIndex "5". A count outside 1 to 5 still updates charlevel but leaves charIndex and
		/// charExp unchanged.
		/// </summary>
		public void UnlockCharacter(int[] charIdx, ref string charIndex, ref int charExp, ref int charlevel, out string error)
		{
			int binaryExp = Convert.ToInt32(charIndex);
			for(int i = 0; i < charIdx.Length; i++)
			{
				if( charIdx[i] < 5 )
					binaryExp = binaryExp | 1 << charIdx[i];
			}
			charlevel = MiscMothed.NumberOneInBinary( binaryExp );

			if( charlevel > 0 && charlevel < 6 )
			{
				charExp = Math.Max(charExp, CharacterInfor.updateExp[charlevel - 1]);
				charIndex = binaryExp.ToString();
				error = "ok";
			}
			else 
				error = "over charcter max lv";
		}
        /// <summary>
        /// For the first matching ID, adds that commodity's base amount plus its gift amount; an
        /// unknown ID leaves ruby unchanged.
        /// </summary>
        public static void BuyRuby(string commodityID, string Verify , ref int ruby, out string error)
        {
			error = "ok";
            for (int i = 0; i < mCashCommodityInfor.CommoditysID.Length; i++)
            {
                if (mCashCommodityInfor.CommoditysID[i] == commodityID)
                {
                    int gainedruby = mCashCommodityInfor.commodityParam[i] +
                        mCashCommodityInfor.giftParam[i];
                    ruby = ruby + gainedruby;
					error = "ok";
					return;
                }
            }
			error = "unkown ID";
        }

        public static void BuyCoin(string vStrID, ref int ruby, ref int coin, out string error)
        {
           mCoinCommodityInfo.BuyCoinCommodity(vStrID, ref ruby, ref coin, out error);
        }

        public static void RecivedAchievementCoin(string achievementID, int recivedLv,
                                            ref int recivedState, ref int coin, out string error)
        { 
            error = "ok";
            // recivedState keeps one bit per claimed level; claiming level 2 with state 3 finds
            // bit 4 clear and leaves state 7.
            if ((recivedState & (1 << recivedLv)) != 0)
            {
                error = "AlreadyReviced";
                return;
            }

			int rewardType, rewardObj;
			// Only these five IDs reach the table lookup, and a level beyond the ID's reward array
			// throws there before state or coin change. For example, CollectCharacter level 2 adds
			// 300 coin.
			if (achievementID == AchievementInfo.CollectCharacter ||
				achievementID == AchievementInfo.CollectSkill ||
				achievementID == AchievementInfo.MonsterKill ||
				achievementID == AchievementInfo.SurvivalMaster ||
				achievementID == AchievementInfo.UseGashapon)
			{
				mAchievementInfo.GetAchievementInfor(achievementID, recivedLv, out rewardType, out rewardObj);
			}
			else
			{
				error = "Unknown ID";
				return;
			}
            recivedState = recivedState | (1 << recivedLv);
            coin = coin + rewardObj;
            error = "ok";
        }

        public static void GetFreeBonus(DateTime serverTime, ref int coin, ref int rewardTimes, ref int nextBonusTime, out int gotCoin, out int freeBonusPeriod, out string error)
        {
            mFreeBonus.GetFreeBonus(serverTime, ref coin, ref rewardTimes, ref nextBonusTime, out gotCoin, out freeBonusPeriod, out error);
        }

		[Obsolete("unusefull", true)]
        public static void GetCoinCommodityParam(out int vType, out string[] vIDS, out int[] vCoin, out float[] vUnitPrice, out float[] vSalePP)
        {
            mCoinCommodityInfo.GetCoinCommodityParam(out vType, out vIDS, out vCoin, out vUnitPrice, out vSalePP);
        }

        public static void BuySkill(int skillID, ref int skillLv, ref int coin, out string error)
        {
            mSkillInfor.BuySkill(skillID, ref skillLv, ref coin, out error);
        }

        /// <summary>
        /// Both counters at zero mark a player with no login yet; this path starts a one-day streak
        /// without consulting ContinueLoginInfor.
        /// </summary>
        public static void ContinueLogin(DateTime serverTime, ref DateTime lastLoginTime,
                  ref int continueLogin, ref int loginRewardState)
        {
            if (continueLogin == 0 && loginRewardState == 0)
            {
                lastLoginTime = serverTime;
				continueLogin = 1;
                loginRewardState = 0;
            }
            else
            {
                mLoginInfor.ContinueLogin(serverTime, ref lastLoginTime, ref continueLogin, ref loginRewardState);
            }
        }

        public static void GotContinueLoginReward(int continueLogin, char bonus, ref int coin, ref int loginRewardState, out char gotDay, out string error)
        {
            mLoginInfor.GotReward(continueLogin, bonus, ref coin, ref loginRewardState, out gotDay, out error);
        }
        [Obsolete("obsolete, please use GotLevelTokenWithWeekly", false)]
        public static void GotLevelToken(int gameMode, int sceneID, int rank, int pickCoin, int missionCoin, int lvUpCoin, int rebornCoin, int missionRuby, ref int coin, ref int ruby, out string error)
        {
            error = "ok";
            // gameMode packs the mode in its low 16 bits and a bonus in tenths above them, so
            // bonus 5 gives rate 1.5.
            int _gameMode = gameMode & 0xffff;
            int _bonus = gameMode >> 16;
            float bonusRate = _bonus * 0.1f + 1;
            Console.WriteLine(string.Format("_gameMode : {0} _bonus : {1}", _gameMode, _bonus));
            int gainedCoin;

            mCoinCommodityInfo.GotrewardCoinInBattle(_gameMode, sceneID, rank, bonusRate, out gainedCoin);
            // A claim above any of these ceilings rejects the whole call with nothing credited.
            if (rebornCoin > mCoinCommodityInfo.alllowRebornCoin ||
                missionCoin > mCoinCommodityInfo.allowMissionCoin ||
                lvUpCoin > mCoinCommodityInfo.allowLvUpCoin ||
                missionRuby > 188 ||
                pickCoin > 1000)
            {
                error = "disallow";
                return;
            }
            // An "invaild" pick-coin result does not stop the credit below; the caller sees the
            // status, but coin and ruby still grow.
            if (_gameMode == (int)GameMode.EMode_Battle)//multiplayer mode
            {//do not have coin limit , in multiplayer
                if (pickCoin > 400)
                {
                    error = "invaild";
                }
                else
                    error = "ok";
            }
            else//in alone play ,if player have gained more than 150 pick coins,in this play ,
            {
                if (pickCoin > 150)
                {
                    error = "invaild";
                }
				else
					error = "ok";
            }
            int combinedCoin = gainedCoin + pickCoin + missionCoin + lvUpCoin + rebornCoin;
            int combinedRuby = missionRuby;
            coin = coin + combinedCoin;
            ruby = ruby + combinedRuby;
        }

        private const string DISALLOW = "disallow";
        private const string INAVAILD = "invaild";
        private const string OK = "ok";

        /// <summary>
        /// In this weekly-capped version, battle coin (and pick coin in battle mode) counts against
        /// the allowance nWeeklyGotCoin tracked in weeklyGot. Mission, level-up and reborn coin do
        /// not count against it.
        /// </summary>
        public static void GotLevelToken(int gameMode, int sceneID, int rank, int pickCoin, int missionCoin, int lvUpCoin, int rebornCoin, int missionRuby, ref int weeklyGot, ref int coin, ref int ruby, out string error)
        {
            int _gameMode = gameMode & 0xffff;
            int _bonus = gameMode >> 16;
            float bonusRate = _bonus * 0.1f + 1;

            error = OK;
            int gainedCoin;

            mCoinCommodityInfo.GotrewardCoinInBattle(_gameMode, sceneID, rank, bonusRate, out gainedCoin);
            if (rebornCoin > mCoinCommodityInfo.alllowRebornCoin ||
                missionCoin > mCoinCommodityInfo.allowMissionCoin ||
                lvUpCoin > mCoinCommodityInfo.allowLvUpCoin ||
                missionRuby > 188 ||
                pickCoin > 1000)
            {
                error = DISALLOW;
                return;
            }
            //gainedcoin check
            gainedCoin = Math.Min((mCoinCommodityInfo.nWeeklyGotCoin - weeklyGot), gainedCoin);
            // With allowance 1000, weeklyGot 900 and battle coin 250, the line above trims the
            // coin to 100 and weeklyGot becomes 1000, so any later pick coin is trimmed to 0.
            weeklyGot = weeklyGot + gainedCoin;

            if (_gameMode == (int)GameMode.EMode_Battle)//multiplayer mode
            {//limit pick coin , although in multiplayer
                if (pickCoin > 500)
                {
                    error = INAVAILD;
                }
                else
                    error = OK;
                // Pick coin gets whatever allowance the battle coin left.
                pickCoin = Math.Min((mCoinCommodityInfo.nWeeklyGotCoin - weeklyGot), pickCoin);
                weeklyGot = weeklyGot + pickCoin;
            }
            else//in alone play ,if player have gained more than 150 pick coins,in this play ,
            {
                // Solo pick coin is checked against 150 but is not counted toward the weekly
                // allowance.
                if (pickCoin > 150)
                {
                    error = INAVAILD;
                }
                else
                    error = OK;
            }
            int combinedCoin = gainedCoin + pickCoin + missionCoin + lvUpCoin + rebornCoin;
            int combinedRuby = missionRuby;
            coin = coin + combinedCoin;
            ruby = ruby + combinedRuby;
        }

        public static void GotLevelExp(int gameMode, int rank, int missionExp, int trainExp, ref int battleExpToday, ref int playerExp, out int incExp, out int gotExp, out string error)
        {
            int _gameMode = gameMode & 0xffff;
            int _bonus = gameMode >> 16;
            float bonusRate = _bonus * 0.1f + 1;

            // trainExp 1 is accepted only for a player with zero experience, and missionExp above
            // 15 is refused with both outputs set to zero.
            if ((trainExp == 1 && playerExp != 0) || missionExp > 15)
            {//just tutotial mode can gain Exp
                gotExp = 0;
                incExp = 0;
                error = "disallow";
                return;
            }

            int battleExp;
            mExpInfor.BattleExpWithRank(_gameMode, rank, bonusRate, out battleExp);
            // incExp reports the uncapped total, while gotExp reports what was actually added.
            incExp = battleExp + missionExp;
            // Battle experience is trimmed by the daily remainder and then by the lifetime
            // remainder; mission experience is trimmed only by what lifetime room is left after
            // that. For example, battleExpToday 28, playerExp 595, battle 3 and mission 5 give
            // battle 2, then mission 3. That ends with playerExp 600, battleExpToday 30, gotExp 5
            // and incExp 8.
            battleExp = Math.Min((mExpInfor.battleExpLimit - battleExpToday), battleExp);
            battleExp = Math.Min((mExpInfor.mExpLimit - playerExp), battleExp);
            playerExp = playerExp + battleExp;

            missionExp = Math.Min((mExpInfor.mExpLimit - playerExp), missionExp);
            playerExp = playerExp + missionExp;
			//recalcu ratebonus weekly exp
			battleExpToday = battleExpToday + battleExp;
            gotExp = battleExp + missionExp;
            error = "ok";
        }


        public static int GotGainArenaScore(int playerScore, int rank)
        {//四人模式1.5 倍,用途服务端为玩家计算决赛模式
            return mScoreCalcul.GetGainScore(playerScore, rank);
        }

        /// <summary>
        /// An unknown cash commodity ID gives a null incentive and an error naming the ID.
        /// </summary>
        public static void SV_BuyCommodity(string vID, out Incentive gotIncentive, out string error, out string info)
        {
            gotIncentive = mCashCommodityInfor.ConvertToIncentive(vID);
            if (gotIncentive == null)
            {
                error = "unkown ID" + vID;
                info = "none";
                return;
            }
            error = "ok";
            info = gotIncentive.ConverToJSON();
        }

        /// <summary>
        /// grants the reward of the daily mission at idx and marks the mission progress as rewarded
        /// </summary>
        /// <param name="idx"></param>
        /// <param name="missionProcess"></param>
        /// <param name="token"></param>
        /// <param name="error"></param>
        public static void GotMissionToken(int idx, ref int missionProcess, ref int token, out string error)
        {
            if (idx >= DailyMissionInfor.Missions.Length || idx < 0)
            {
                error = "unknow Error";
                return;
            }
            DailyMissionSet missionSet = DailyMissionInfor.Missions[idx];
            // With TargetNums 5, progress 4 is refused; progress 5 pays the reward and becomes 6,
            // and a second call with 6 returns AlreadyReviced.
            if (missionProcess < missionSet.TargetNums)
            {
                error = DISALLOW;
                return;
            }
            if (missionProcess == missionSet.TargetNums + 1)
            {//TargetNums + 1 marks a rewarded mission
                error = "AlreadyReviced";
                return;
            }
            token = token + missionSet.Reward;
            missionProcess = missionSet.TargetNums + 1;
            error = TokenTradeRslt.success;
        }

        public static void GotSeasonIncentive(string vID, out Incentive gotIncentive, out string error, out string info)
        {
            gotIncentive = mSeasonInfor.ConvertToIncentive(vID);
            if (gotIncentive == null)
            {
                error = "unkown " + vID;
                info = "none";
                return;
            }
            error = "ok";
            info = gotIncentive.ConverToJSON();
        }

        private static void GotIncentiveInfor(string vID, out Incentive gotIncentive, out string error, out string info)
        {
            // The egg commodity prefix is tested first, so an ID containing both it and "season"
            // goes to SV_BuyCommodity; any other ID yields a null incentive.
            if (vID.Contains("com.dorsalio.egg"))
            {
                SV_BuyCommodity(vID, out gotIncentive, out error, out info);
            }
            else if (vID.Contains("season"))
            {
                GotSeasonIncentive(vID, out gotIncentive, out error, out info);
            }
            else
            {
                gotIncentive = null;
                info = "none";
                error = "unknow dic key:" + vID;
            }
        }

        /// <summary>
        /// Created once when the class is first used and shared by every static method, so all
        /// calls in the process see the same prices, limits and tables.
        /// </summary>
        private static CashCommodity mCashCommodityInfor = new CashCommodity();
        private static GashaponInfor mGashapon = new GashaponInfor();
        private static FreeBonusInfor mFreeBonus = new FreeBonusInfor();
        private static CoinCommodity mCoinCommodityInfo = new CoinCommodity();
        private static AchievementInfo mAchievementInfo = new AchievementInfo();
        private static SkillInfor mSkillInfor = new SkillInfor();
        private static ContinueLoginInfor mLoginInfor = new ContinueLoginInfor();
        private static PlayerExpInfor mExpInfor = new PlayerExpInfor();
        private static ArenaScoreCalculator mScoreCalcul = new ArenaScoreCalculator();
        private static SeansonInfor mSeasonInfor = new SeansonInfor();
        private static DailyMissionInfor mMissionInfor = new DailyMissionInfor();
    }
}
