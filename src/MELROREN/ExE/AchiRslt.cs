/*
 * Holds achievement reward tables, a seven-day consecutive-login streak with one claim bit per
 * day, and date and bit helpers measured from the MiscMothed base time. ContinueLogin advances or
 * resets the streak from the calendar-day gaps that GetDaySpacing gives. GotReward then pays every
 * unclaimed day up to the streak length, so the two methods share continueLogin and
 * loginRewardState.
 */
using System;
using System.Collections.Generic;

namespace MELROREN.ExE
{
	public class AchiRslt 
	{
		public const string RecivedSuccesd = "ok";
		public const string AlreadyReviced = "AlreadyReviced";
		public const string UnknowID = "Unknown ID";
		public const string UnknownError = "unknown Error";
	}
    public class AchievementInfo
    {
        public int nAchievementType = 5;

        private Dictionary<string, int[]> rewardTypeDic;
        private Dictionary<string, int[]> rewardObjDic;

        public const string SurvivalMaster = "com.melroren.exe.ach.survival";
        public const string CollectCharacter = "com.melroren.exe.ach.allchar";
        public const string MonsterKill = "com.melroren.eggxegg.ach.killerall";
        public const string UseGashapon = "com.melroren.eggxegg.ach.playgas";
        public const string CollectSkill = "com.melroren.eggxegg.ach.allitem";


        public AchievementInfo()
        {
            rewardTypeDic = new Dictionary<string, int[]>();
            rewardObjDic = new Dictionary<string, int[]>();

            rewardTypeDic.Add(SurvivalMaster, new int[] { 2, 2, 2, 2, 2, 2, 2, 2});
			rewardObjDic.Add(SurvivalMaster, new int[] { 50, 100, 150, 300, 300, 300, 500, 1000 });

			rewardTypeDic.Add(CollectCharacter, new int[] { 2, 2, 2, 2, 2});
            rewardObjDic.Add(CollectCharacter, new int[] { 100, 150, 300, 500, 1000});

			rewardTypeDic.Add(MonsterKill, new int[] { 2, 2, 2, 2, 2});
            rewardObjDic.Add(MonsterKill, new int[] { 100, 150, 300, 300, 300});

			rewardTypeDic.Add(UseGashapon, new int[] { 2, 2, 2, 2, 2 });
            rewardObjDic.Add(UseGashapon, new int[] {50, 150, 300, 500, 1000});
        
			rewardTypeDic.Add(CollectSkill, new int[] { 2});
            rewardObjDic.Add(CollectSkill, new int[] {1000});
        }

        /// <summary>
        /// An unknown ID throws from the dictionary and a level past the array throws too;
        /// CollectSkill has only level 0, while SurvivalMaster has levels 0 to 7.
        /// </summary>
        public void GetAchievementInfor(string achievementID, int lv, out int rewardType, out int rewardObj)
        {
            rewardType = rewardTypeDic[achievementID][lv];
            rewardObj = rewardObjDic[achievementID][lv];
        }
    }
    public class ContinueLoginInfor
    {
        private const int nLoginDays = 7;
        private int[] continueLoginReward = { 100, 150, 200, 300, 400, 600, 1000 };
        public ContinueLoginInfor()
		{
			// Replaces the initializer's array, so day rewards run from 300 to 1800.
			continueLoginReward = new int[]{300, 450, 600, 750, 900, 1200, 1800};
		}

        public void ContinueLogin(DateTime serverTime, ref DateTime lastLoginTime,
                   ref int continueLogin, ref int loginRewardState)
        {
            int daySpacing = MiscMothed.GetDaySpacing(lastLoginTime, serverTime);

            // A negative gap restarts the streak at day 1 and clears every claimed-day bit.
            if (daySpacing < 0)//沿时间正向 回滚
            {
                continueLogin = 1;
                loginRewardState = 0;

                lastLoginTime = serverTime;
            }
            else if (daySpacing == 0)
            {//当天已经登陆
                lastLoginTime = serverTime;
            }
            else if (daySpacing == 1)
            {
                lastLoginTime = serverTime;
                continueLogin = continueLogin + 1;
                // Past day 7 the streak restarts at day 1 only when all seven days are claimed;
                // otherwise it holds at 7, so the unclaimed days stay payable.
                if (continueLogin > nLoginDays)
                {  //领取了所有奖励 后清零 游戏时间不变                  
                    bool hasUnrecived = false;
                    for (int i = 0; i < nLoginDays; i++)
                    {
                        if ((loginRewardState & (1 << i)) == 0)
                        {
                            hasUnrecived = true;
                            break;
                        }
                    }
                    if (hasUnrecived == false)//没有未领取的奖励
                    {
                        continueLogin = 1;
                        loginRewardState = 0;
                    }
                    else//还有未领取的奖励
                    {
                        continueLogin = nLoginDays;
                    }
                    return;
                }
            }
            else//其他情况 重置
            {
                // A gap of two or more days breaks the streak.
                continueLogin = 1;
                loginRewardState = 0;

                lastLoginTime = serverTime;
            }
        }

        public void GotReward(int continueLogin, char bonus, ref int coin, ref int loginRewardState, out char gotDay, out string error)
        {
            int goldNum = 0;
            gotDay = (char)0;
            // Pays every unclaimed day before continueLogin, which ContinueLogin keeps at or below
            // seven to match the table length. For example, streak 3, state 1 and bonus (char)1
            // pay days 1 and 2 for 450 + 600 = 1050, with gotDay becoming 6 and state 7.
            for (int i = 0; i < continueLogin; i++)
            {
                if ((loginRewardState & (1 << i)) == 0)
                {
                    goldNum = goldNum + continueLoginReward[i];
                    gotDay = (char)(gotDay | (1 << i));
                    loginRewardState = loginRewardState | (1 << i);
                }
            }
            // bonus is a char used by its numeric code as a multiplier, so (char)2 doubles the
            // payment.
            coin = coin + (goldNum * bonus);
            error = "ok";
        }
    }
    public class MiscMothed
    {
        public static readonly DateTime sfiducialTime = new DateTime(2016,12,22);

        /// <summary>
        /// Tests the low bit and shifts right until no bits remain; 5 (binary 101) gives 2.
        /// </summary>
        public static int NumberOneInBinary(int value)
		{
			int number = 0;
			while (value != 0)
			{
				if ((value & 1) != 0)
					number++;
				value >>= 1;
			}
			return number;
		}
        public static int GetDaySpacing(DateTime time1, DateTime time2)
        {
			TimeSpan earlyTime = time1 - sfiducialTime;
			TimeSpan lateTime = time2 - sfiducialTime;
            // Truncates each whole-day count from the base before subtracting, so for times after
            // the base the result counts midnights crossed: 23:00 to 01:00 the next day gives 1,
            // and 01:00 to 23:00 the same day gives 0.
            return (int)lateTime.TotalDays - (int)(earlyTime.TotalDays);
        }
        /// <summary>
        /// Converts int seconds to a time after the base; ConvertToTotleSecond reverses it for
        /// whole seconds within int range.
        /// </summary>
        public static DateTime ConvterToTime(int totleSecond)
        {
            return sfiducialTime.AddSeconds(totleSecond);
        }
        public static int ConvertToTotleSecond(DateTime time)
        {
            return (int)(time - sfiducialTime).TotalSeconds;
        }
    }

	public class CharacterSource
	{
		public const int store = 0;
		public const int gashapon = 1;
	}
}
