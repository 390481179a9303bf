/*
 * Calls the static TokenExtension jobs, together with CoinCommodity and UnlockCharacter, with
 * local ref balances and asserts the returned error code strings and the new values. Most tests
 * follow a success with a repeat or a bad input to show that refused calls change no balance.
 * Time-based jobs are given fixed DateTime values so day boundaries and waiting periods can be
 * stepped across. The theories pin the per-mode battle coin table and the seven-day login restart.
 */
using System;
using ExEIncentive;
using ExESotreExtension;
using MELROREN.ExE;
using Xunit;

// The jobs that the game server calls through TokenExtension.
public class TokenExtensionTests
{
	[Fact]
	public void BuyRuby_AddsPackAndGift_UnknownIdLeavesRuby()
	{
		int ruby = 10;
		string error;
		// The second ruby pack adds 330 to the 10 held, giving 340. An unknown id returns "unkown
		// ID" and adds nothing.
		TokenExtension.BuyRuby("com.dorsalio.egg.ruby2", "receipt", ref ruby, out error);
		Assert.Equal("ok", error);
		Assert.Equal(340, ruby);

		TokenExtension.BuyRuby("com.dorsalio.egg.none", "receipt", ref ruby, out error);
		Assert.Equal("unkown ID", error);
		Assert.Equal(340, ruby);
	}

	[Fact]
	public void SV_BuyCommodity_GivesPackIncentiveAsJson()
	{
		Incentive incentive;
		string error, info;
		// The incentive carries 1090 ruby, and info is its JSON. An unknown id gives a null
		// incentive, an error made of "unkown ID" plus the id, and info "none".
		TokenExtension.SV_BuyCommodity("com.dorsalio.egg.ruby3", out incentive, out error, out info);
		Assert.Equal("ok", error);
		Assert.Equal(1090, incentive.Ruby);
		Assert.Contains("\"Ruby\":1090", info);
		Assert.Contains("\"IncentiveTitle\":\"红宝石礼包\"", info);

		TokenExtension.SV_BuyCommodity("x", out incentive, out error, out info);
		Assert.Null(incentive);
		Assert.Equal("unkown IDx", error);
		Assert.Equal("none", info);
	}

	[Fact]
	public void BuyCoin_ChargesRuby_ShortOrUnknownChangesNothing()
	{
		int ruby = 400, coin = 0;
		string error;
		// The coin pack costs 341 ruby (400 to 59) and gives 34100 coin. Repeating it with 59 ruby
		// and asking for an unknown pack are both refused without change.
		TokenExtension.BuyCoin("com.melroren.eggxegg.coin2", ref ruby, ref coin, out error);
		Assert.Equal("ok", error);
		Assert.Equal(59, ruby);
		Assert.Equal(34100, coin);

		TokenExtension.BuyCoin("com.melroren.eggxegg.coin2", ref ruby, ref coin, out error);
		Assert.Equal("not enough token", error);
		TokenExtension.BuyCoin("com.melroren.eggxegg.coin9", ref ruby, ref coin, out error);
		Assert.Equal("unknow commodity", error);
		Assert.Equal(59, ruby);
		Assert.Equal(34100, coin);
	}

	[Fact]
	public void GetCoinCommodityParam_ListsCatalogueCopies()
	{
		CoinCommodity commodity = new CoinCommodity();
		int type;
		string[] ids;
		int[] coins;
		float[] unitPrice, sale;
		// Five packs are listed, and changing the returned coins array leaves coinCnt as it was,
		// so the caller gets copies.
		commodity.GetCoinCommodityParam(out type, out ids, out coins, out unitPrice, out sale);
		Assert.Equal(5, type);
		Assert.Equal("com.melroren.eggxegg.coin5", ids[4]);
		Assert.Equal(880000, coins[4]);
		coins[4] = 1;
		Assert.Equal(880000, commodity.coinCnt[4]);
	}

	[Fact]
	public void RecivedAchievementCoin_PaysOnce_UnknownIdRefused()
	{
		int state = 0, coin = 0;
		string error;
		// Index 2 pays 300 and sets bit 2, so state goes from 0 to 4. A second claim and an
		// unknown id are both refused without paying.
		TokenExtension.RecivedAchievementCoin(AchievementInfo.UseGashapon, 2, ref state, ref coin, out error);
		Assert.Equal("ok", error);
		Assert.Equal(300, coin);
		Assert.Equal(4, state);

		TokenExtension.RecivedAchievementCoin(AchievementInfo.UseGashapon, 2, ref state, ref coin, out error);
		Assert.Equal("AlreadyReviced", error);
		TokenExtension.RecivedAchievementCoin("com.other", 0, ref state, ref coin, out error);
		Assert.Equal("Unknown ID", error);
		Assert.Equal(300, coin);
		Assert.Equal(4, state);
	}

	[Fact]
	public void GetFreeBonus_PaysThenWaitsForPeriod()
	{
		DateTime now = new DateTime(2026, 12, 13, 10, 0, 0);
		int coin = 0, rewardTimes = 0, nextBonusTime = 0, gotCoin, period;
		string error;
		// The first bonus pays 150 to 199 and sets the next time to the seconds of now plus the
		// 30-second period. Twenty-nine seconds later the call returns -1 and the count stays 1.
		TokenExtension.GetFreeBonus(now, ref coin, ref rewardTimes, ref nextBonusTime, out gotCoin, out period, out error);
		Assert.Equal("ok", error);
		Assert.InRange(gotCoin, 150, 199);
		Assert.Equal(gotCoin, coin);
		Assert.Equal(30, period);
		Assert.Equal(1, rewardTimes);
		Assert.Equal(MiscMothed.ConvertToTotleSecond(now) + 30, nextBonusTime);

		TokenExtension.GetFreeBonus(now.AddSeconds(29), ref coin, ref rewardTimes, ref nextBonusTime, out gotCoin, out period, out error);
		Assert.Equal("Time not reached", error);
		Assert.Equal(-1, gotCoin);
		Assert.Equal(1, rewardTimes);
	}

	[Fact]
	public void BuySkill_ChargesNextLevel_RefusesMaxShortAndUnknown()
	{
		int lv = 0, coin = 300;
		string error;
		// Level 1 of shield costs all 300 coins, so a second buy is refused. At level 5 addVisi is
		// at max, and EMP returns "unknow Error" with coin untouched.
		TokenExtension.BuySkill(SkillInfor.shield, ref lv, ref coin, out error);
		Assert.Equal("ok", error);
		Assert.Equal(1, lv);
		Assert.Equal(0, coin);

		TokenExtension.BuySkill(SkillInfor.shield, ref lv, ref coin, out error);
		Assert.Equal("not enough token", error);
		lv = 5;
		coin = 99999;
		TokenExtension.BuySkill(SkillInfor.addVisi, ref lv, ref coin, out error);
		Assert.Equal("lv is max", error);
		TokenExtension.BuySkill(SkillInfor.EMP, ref lv, ref coin, out error);
		Assert.Equal("unknow Error", error);
		Assert.Equal(99999, coin);
	}

	[Fact]
	public void ContinueLogin_CountsDaysAndResetsOnGap()
	{
		DateTime day = new DateTime(2026, 12, 13, 9, 0, 0);
		DateTime last = DateTime.MinValue;
		int continueLogin = 0, state = 0;
		// The first login counts 1 and a later login the same day adds nothing. The next day makes
		// 2 and stores that time as last.
		TokenExtension.ContinueLogin(day, ref last, ref continueLogin, ref state);
		Assert.Equal(1, continueLogin);
		TokenExtension.ContinueLogin(day.AddHours(3), ref last, ref continueLogin, ref state);
		Assert.Equal(1, continueLogin);
		TokenExtension.ContinueLogin(day.AddDays(1), ref last, ref continueLogin, ref state);
		Assert.Equal(2, continueLogin);
		Assert.Equal(day.AddDays(1), last);

		state = 3;
		// A two-day gap restarts the count at 1 and clears the claimed-day state.
		TokenExtension.ContinueLogin(day.AddDays(3), ref last, ref continueLogin, ref state);
		Assert.Equal(1, continueLogin);
		Assert.Equal(0, state);
	}

	/// <summary>
	/// After day 7 the count restarts only if all seven bits, 0x7f, are claimed. With 0x3f, day 7
	/// is unclaimed, so the count stays 7 and the state is kept.
	/// </summary>
	[Theory]
	[InlineData(0x7f, 1, 0)]
	[InlineData(0x3f, 7, 0x3f)]
	public void ContinueLogin_PastSeventhDay_RestartsOnlyWhenAllClaimed(int state, int expectedLogin, int expectedState)
	{
		DateTime last = new DateTime(2026, 12, 13);
		int continueLogin = 7;
		TokenExtension.ContinueLogin(last.AddDays(1), ref last, ref continueLogin, ref state);
		Assert.Equal(expectedLogin, continueLogin);
		Assert.Equal(expectedState, state);
	}

	[Fact]
	public void GotContinueLoginReward_PaysUnclaimedDays()
	{
		int coin = 0, state = 1;
		char gotDay;
		string error;
		// With day 1 claimed (state 1) and login day 3, bits 1 and 2 are paid: gotDay is 2 | 4 =
		// 6, state becomes 7, and the expected coin is (450 + 600) * 2.
		TokenExtension.GotContinueLoginReward(3, (char)2, ref coin, ref state, out gotDay, out error);
		Assert.Equal("ok", error);
		Assert.Equal((450 + 600) * 2, coin);
		Assert.Equal(7, state);
		Assert.Equal((char)6, gotDay);
	}

	[Fact]
	public void GotLevelToken_WeeklyForm_PaysBattleWithBonusAndCapsWeek()
	{
		int weeklyGot = 0, coin = 0, ruby = 0;
		string error;
		// Bonus rate 5 in the high 16 bits on battle mode adds 450 to the 100 earned, and the ruby
		// argument 8 is credited.
		int arenaWithBonus = (5 << 16) | (int)GameMode.EMode_Battle;
		TokenExtension.GotLevelToken(arenaWithBonus, 0, 0, 100, 0, 0, 0, 8, ref weeklyGot, ref coin, ref ruby, out error);
		Assert.Equal("ok", error);
		Assert.Equal(450 + 100, coin);
		Assert.Equal(550, weeklyGot);
		Assert.Equal(8, ruby);

		weeklyGot = 299900;
		coin = 0;
		// 299900 weekly plus 100 reaches exactly 300000 and pays the full 100.
		TokenExtension.GotLevelToken(3, 0, 0, 100, 0, 0, 0, 0, ref weeklyGot, ref coin, ref ruby, out error);
		Assert.Equal(100, coin);
		Assert.Equal(300000, weeklyGot);

		// In rookie mode a coin argument of 1001 returns "disallow", while 151 returns "invaild".
		TokenExtension.GotLevelToken(1, 0, 0, 1001, 0, 0, 0, 0, ref weeklyGot, ref coin, ref ruby, out error);
		Assert.Equal("disallow", error);
		Assert.Equal(100, coin);
		TokenExtension.GotLevelToken(1, 0, 0, 151, 0, 0, 0, 0, ref weeklyGot, ref coin, ref ruby, out error);
		Assert.Equal("invaild", error);
	}

	[Fact]
	public void GotLevelToken_ObsoleteForm_PaysWithoutWeeklyCap()
	{
		int coin = 0, ruby = 0;
		string error;
		// This overload has no weekly total; the expected 40 + 10 + 100 adds 40 to the two passed
		// amounts.
		TokenExtension.GotLevelToken(1, 0, 0, 10, 100, 0, 0, 0, ref coin, ref ruby, out error);
		Assert.Equal("ok", error);
		Assert.Equal(40 + 10 + 100, coin);

		TokenExtension.GotLevelToken(3, 0, 0, 401, 0, 0, 0, 0, ref coin, ref ruby, out error);
		Assert.Equal("invaild", error);
		TokenExtension.GotLevelToken(3, 0, 0, 0, 3751, 0, 0, 0, ref coin, ref ruby, out error);
		Assert.Equal("disallow", error);
	}

	[Theory]
	[InlineData(GameMode.EMode_Rookie, 0, 20)]
	[InlineData(GameMode.EMode_Rookie, 1, 20)]
	[InlineData(GameMode.EMode_Battle, 0, 60)]
	[InlineData(GameMode.EMode_Endless, 0, 30)]
	[InlineData(GameMode.EMode_Tutorial, 0, 50)]
	[InlineData((GameMode)2, 0, 0)]
	public void GotrewardCoinInBattle_PicksTableByMode(GameMode mode, int scene, int expected)
	{
		int gotCoin;
		// Level 2 and rate 1 are fixed, so only mode and scene pick the amount, and undefined mode
		// 2 pays 0.
		new CoinCommodity().GotrewardCoinInBattle((int)mode, scene, 2, 1f, out gotCoin);
		Assert.Equal(expected, gotCoin);
	}

	[Fact]
	public void GotLevelExp_AddsBattleAndMissionExp_CapsDayAndRefusesCheats()
	{
		int today = 0, playerExp = 0, incExp, gotExp;
		string error;
		// Five in the third argument yields 8 exp, while today's count moves from 0 to 3. At 29,
		// one more exp brings today to 30.
		TokenExtension.GotLevelExp(1, 0, 5, 0, ref today, ref playerExp, out incExp, out gotExp, out error);
		Assert.Equal("ok", error);
		Assert.Equal(8, incExp);
		Assert.Equal(8, gotExp);
		Assert.Equal(8, playerExp);
		Assert.Equal(3, today);

		today = 29;
		TokenExtension.GotLevelExp(1, 0, 0, 0, ref today, ref playerExp, out incExp, out gotExp, out error);
		Assert.Equal(1, gotExp);
		Assert.Equal(30, today);

		// Third argument 16, or mode 5 with last argument 1, is refused, and playerExp stays 9.
		TokenExtension.GotLevelExp(1, 0, 16, 0, ref today, ref playerExp, out incExp, out gotExp, out error);
		Assert.Equal("disallow", error);
		TokenExtension.GotLevelExp(5, 0, 0, 1, ref today, ref playerExp, out incExp, out gotExp, out error);
		Assert.Equal("disallow", error);
		Assert.Equal(9, playerExp);
	}

	[Fact]
	public void GotGainArenaScore_ScalesRankAndNeverGoesBelowZero()
	{
		// Rank 0 gives 20 * 1.5 = 30 and rank 3 gives -15. With a score of 5 the loss is limited
		// to -5, and rank 4 runs past the four-entry table and throws.
		Assert.Equal(30, TokenExtension.GotGainArenaScore(100, 0));
		Assert.Equal(-15, TokenExtension.GotGainArenaScore(100, 3));
		Assert.Equal(-5, TokenExtension.GotGainArenaScore(5, 3));
		Assert.Throws<IndexOutOfRangeException>(() => TokenExtension.GotGainArenaScore(100, 4));
	}

	[Fact]
	public void GotMissionToken_PaysOnceWhenComplete_RefusesOthers()
	{
		int process = 3, token = 0;
		string error;
		// Mission 0 pays at process 3 and sets process to target + 1, which marks it claimed.
		// Process 2 and an index one past the table are refused without paying.
		TokenExtension.GotMissionToken(0, ref process, ref token, out error);
		Assert.Equal("ok", error);
		Assert.Equal(DailyMissionInfor.Missions[0].Reward, token);
		Assert.Equal(DailyMissionInfor.Missions[0].TargetNums + 1, process);

		TokenExtension.GotMissionToken(0, ref process, ref token, out error);
		Assert.Equal("AlreadyReviced", error);
		Assert.Equal(DailyMissionInfor.Missions[0].Reward, token);

		process = 2;
		TokenExtension.GotMissionToken(0, ref process, ref token, out error);
		Assert.Equal("disallow", error);
		Assert.Equal(DailyMissionInfor.Missions[0].Reward, token);

		TokenExtension.GotMissionToken(DailyMissionInfor.Missions.Length, ref process, ref token, out error);
		Assert.Equal("unknow Error", error);
		Assert.Equal(DailyMissionInfor.Missions[0].Reward, token);
	}

	[Fact]
	public void GotSeasonIncentive_GivesSeasonOrCompensationAsJson()
	{
		Incentive incentive;
		string error, info;
		// The JSON keeps the field order, and the unset description is written as null.
		TokenExtension.GotSeasonIncentive("tx.exe.comp.01", out incentive, out error, out info);
		Assert.Equal("ok", error);
		Assert.Equal("{\"IncentiveID\":3,\"IncentiveTitle\":\"停机维护补偿\",\"IncentiveDes\":null,\"Coin\":1000,\"Ruby\":60}", info);

		// An unknown season returns a null incentive, the error "unkown " plus the id, and info
		// "none".
		TokenExtension.GotSeasonIncentive("tc.exe.season.09", out incentive, out error, out info);
		Assert.Null(incentive);
		Assert.Equal("unkown tc.exe.season.09", error);
		Assert.Equal("none", info);
	}

	[Fact]
	public void UnlockCharacter_HandsBackNewMaskLevelAndExp()
	{
		string charIndex = "0";
		int charExp = 0, charlevel = 0;
		string error;
		// The expected mask "5" is 1 | 4, bits 0 and 2, with level 2 and exp 4. An empty array is
		// refused and leaves charIndex at "0".
		new TokenExtension().UnlockCharacter(new int[] { 0, 2, 7 }, ref charIndex, ref charExp, ref charlevel, out error);
		Assert.Equal("ok", error);
		Assert.Equal("5", charIndex);
		Assert.Equal(2, charlevel);
		Assert.Equal(4, charExp);

		charIndex = "0";
		new TokenExtension().UnlockCharacter(new int[0], ref charIndex, ref charExp, ref charlevel, out error);
		Assert.Equal("over charcter max lv", error);
		Assert.Equal("0", charIndex);
	}
}
