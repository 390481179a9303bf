/*
 * Drives the egg shop, the level-up reward table, the gashapon draws and the gashapon purchase by
 * calling their classes directly with small byte records and ref balances. Each test repeats a
 * call after a success to show that the result is kept, and checks that a refused call leaves
 * balances and records as they were.
 */
using System;
using ExESotreExtension;
using MELROREN.ExE;
using Xunit;

// The egg shop, level-up rewards and gashapon, called on their own classes.
public class ShopTests
{
	/// <summary>
	/// Builds a 25-byte request whose byte 0 is the operation code and whose bytes 1 to 24 all hold
	/// fill, so Op(3, 1) gives {3, 1, 1, ..., 1}.
	/// </summary>
	static byte[] Op(byte op, byte fill)
	{
		byte[] data = new byte[25];
		for (int i = 1; i < data.Length; i++)
			data[i] = fill;
		data[0] = op;
		return data;
	}

	[Fact]
	public void SV_Check_RefreshesOncePerDay()
	{
		LuckEggCal shop = new LuckEggCal();
		byte[] userData = new byte[32];
		int token = 0;
		string error;
		// An empty record takes the request's fill, seen at byte 23, and returns "dirty".
		shop.SV_Check(Op(0, 2), new DateTime(2026, 12, 13, 10, 0, 0), ref token, ref userData, out error);
		Assert.Equal("dirty", error);
		Assert.Equal(2, userData[23]);

		// A later check on the same day returns "ok" and keeps 2 even though the request now
		// carries 3; one second past midnight counts as a new day and refreshes.
		shop.SV_Check(Op(0, 3), new DateTime(2026, 12, 13, 23, 0, 0), ref token, ref userData, out error);
		Assert.Equal("ok", error);
		Assert.Equal(2, userData[23]);
		shop.SV_Check(Op(0, 3), new DateTime(2026, 12, 14, 0, 0, 1), ref token, ref userData, out error);
		Assert.Equal("dirty", error);
		Assert.Equal(3, userData[23]);
	}

	[Fact]
	public void SV_Check_BuyChargesAndSellStores()
	{
		LuckEggCal shop = new LuckEggCal();
		byte[] userData = new byte[32];
		int token = 499;
		string error;
		// With 499 tokens operation 1 is refused and byte 0 stays 0.
		shop.SV_Check(Op(1, 1), DateTime.Now, ref token, ref userData, out error);
		Assert.Equal("not enough token", error);
		Assert.Equal(0, userData[0]);

		token = 600;
		// Operation 3 with 600 tokens leaves 100, so 500 is charged.
		shop.SV_Check(Op(3, 1), DateTime.Now, ref token, ref userData, out error);
		Assert.Equal("dirty", error);
		Assert.Equal(100, token);
		Assert.Equal(1, userData[0]);

		// Operation 4 writes its fill 5 into byte 0 and charges nothing.
		shop.SV_Check(Op(4, 5), DateTime.Now, ref token, ref userData, out error);
		Assert.Equal("dirty", error);
		Assert.Equal(5, userData[0]);
		Assert.Equal(100, token);
	}

	[Fact]
	public void SV_BuyEgg_ChargesHammerOnce_ShortRefused()
	{
		LuckEggCal shop = new LuckEggCal();
		byte[] userData = new byte[32];
		// Presets byte 13, which is 12 plus slot 1, before buying that slot.
		userData[12 + 1] = 1;
		int token = 9, gotPart;
		string error;
		// With 9 tokens the buy is refused and nothing is charged, while with 15 tokens 5 remain,
		// so 10 is charged and 95 to 104 parts are paid.
		shop.SV_BuyEgg(new byte[] { 1 }, ref token, ref userData, out gotPart, out error);
		Assert.Equal("not enough token", error);
		Assert.Equal(9, token);

		token = 15;
		shop.SV_BuyEgg(new byte[] { 1 }, ref token, ref userData, out gotPart, out error);
		Assert.Equal("dirty", error);
		Assert.Equal(5, token);
		Assert.InRange(gotPart, 95, 104);
		int eggLv;
		bool isSell;
		LuckEggCal.GetEggParam(userData, 1, out eggLv, out isSell);
		Assert.True(isSell);

		// Buying the same slot again returns "isBuyed" and leaves token at 5, so a slot is charged
		// once.
		shop.SV_BuyEgg(new byte[] { 1 }, ref token, ref userData, out gotPart, out error);
		Assert.Equal("isBuyed", error);
		Assert.Equal(5, token);
	}

	[Fact]
	public void SV_BuyChar_ChargesPartsByQuality_Once()
	{
		LuckEggCal shop = new LuckEggCal();
		byte[] userData = new byte[32];
		// Stores character type 40 in slot 2, and the request {2, 1} names that slot.
		LuckEggCal.SetCharParam(userData, 2, 40);
		int part = 99;
		string error;
		// 99 parts are refused and 130 leaves 30, so 100 is charged. A later request with second
		// byte 0 still gets "isBuyed".
		shop.SV_BuyChar(new byte[] { 2, 1 }, ref part, ref userData, out error);
		Assert.Equal("not enough token", error);

		part = 130;
		shop.SV_BuyChar(new byte[] { 2, 1 }, ref part, ref userData, out error);
		Assert.Equal("dirty", error);
		Assert.Equal(30, part);
		int charType;
		bool isSell;
		LuckEggCal.GetCharParam(userData, 2, out charType, out isSell);
		Assert.Equal(40, charType);
		Assert.True(isSell);

		shop.SV_BuyChar(new byte[] { 2, 0 }, ref part, ref userData, out error);
		Assert.Equal("isBuyed", error);
		Assert.Equal(30, part);
	}

	[Fact]
	public void PriceConfig_ReadsBackWhatItWrites()
	{
		// Lines are split on CRLF; "cP:" lists character prices and "fP:" the refresh coin. After
		// a round trip the four listed prices come back, followed by 9999 for the two entries that
		// were not listed.
		LuckEggCal read = LuckEggCal.DeSerializa("cP:1,2,3,4\r\nfP:800");
		LuckEggCal again = LuckEggCal.DeSerializa(read.ToSerializa());
		Assert.Equal(800, again.FreshCoin);
		Assert.Equal(new int[] { 1, 2, 3, 4, 9999, 9999 }, again.CharPrice);
	}

	[Fact]
	public void LvUp_ListsLevelRows_ClaimsByIdOnce()
	{
		LvUpCal lvUp = new LvUpCal();
		LvRewardInfo[] rows;
		// Level 2 yields rows 4, 5 and 6, and the second of them has type 3 and amount 8.
		lvUp.GetRewardInfo(2, out rows);
		Assert.Equal(new int[] { 4, 5, 6 }, Array.ConvertAll(rows, r => r._id));
		Assert.Equal(3, rows[1]._type);
		Assert.Equal(8, rows[1]._amount);

		byte[] userData = new byte[8];
		string error;
		// Each claimed id sets bit id % 8 in byte id / 8: id 2 gives byte 0 = 1 << 2 = 4, and id
		// 62 gives byte 7 = 1 << 6 = 64.
		lvUp.SV_GotLvUpReward(new byte[] { 2, 62 }, ref userData, out rows, out error);
		Assert.Equal("dirty", error);
		Assert.Equal(500, rows[0]._amount);
		Assert.Equal(4, userData[0]);
		Assert.Equal(64, userData[7]);

		// Claiming id 2 again returns "ok" yet leaves byte 0 at 4, while id 63, which has no row,
		// returns "unknown".
		lvUp.SV_GotLvUpReward(new byte[] { 2 }, ref userData, out rows, out error);
		Assert.Equal("ok", error);
		Assert.Equal(4, userData[0]);
		lvUp.SV_GotLvUpReward(new byte[] { 63 }, ref userData, out rows, out error);
		Assert.Equal("unknown", error);
	}

	[Fact]
	public void DrawedSkillOnSingle_ChargesAndLevelsUp_ShortRefused()
	{
		GashaponInfor gashapon = new GashaponInfor();
		int coin = 150, skillLv = 1, drawTimes = 0, undraw = 4;
		string error;
		// The first draw with 150 coins costs 100, raises skill 1 to 2, counts one draw and clears
		// undraw from 4 to 0. The second draw with 50 coins is refused and changes nothing.
		gashapon.DrawedSkillOnSingle(SkillInfor.bomb, ref coin, ref skillLv, ref drawTimes, ref undraw, out error);
		Assert.Equal("ok", error);
		Assert.Equal(50, coin);
		Assert.Equal(2, skillLv);
		Assert.Equal(1, drawTimes);
		Assert.Equal(0, undraw);

		gashapon.DrawedSkillOnSingle(SkillInfor.bomb, ref coin, ref skillLv, ref drawTimes, ref undraw, out error);
		Assert.Equal("not enough token", error);
		Assert.Equal(50, coin);
		Assert.Equal(2, skillLv);
	}

	[Fact]
	public void DrawedCharacterOnSingle_NewCharSetsExp_RepeatAddsOne()
	{
		GashaponInfor gashapon = new GashaponInfor();
		int coin = 250, charState = 1, charExp = 1, drawTimes = 0, undrawNew = 3;
		string error;
		// Character 3 sets bit 3 in the state, 1 | 8 = 9, and sets exp to updateExp[1]. A repeat
		// draw only adds one exp, to 5, and undrawNew goes from 0 to 1. Two draws cost 250 - 50 =
		// 200.
		gashapon.DrawedCharacterOnSingle(0, 3, ref coin, ref charState, ref charExp, ref drawTimes, ref undrawNew, out error);
		Assert.Equal("ok", error);
		Assert.Equal(9, charState);
		Assert.Equal(CharacterInfor.updateExp[1], charExp);
		Assert.Equal(0, undrawNew);

		gashapon.DrawedCharacterOnSingle(0, 3, ref coin, ref charState, ref charExp, ref drawTimes, ref undrawNew, out error);
		Assert.Equal(5, charExp);
		Assert.Equal(1, undrawNew);
		Assert.Equal(50, coin);
		Assert.Equal(2, drawTimes);

		// With 50 coins a draw of character 4 is refused and bit 4 stays clear.
		gashapon.DrawedCharacterOnSingle(0, 4, ref coin, ref charState, ref charExp, ref drawTimes, ref undrawNew, out error);
		Assert.Equal("not enough token", error);
		Assert.Equal(9, charState);
	}

	[Fact]
	public void BuyGashapon_ChargesCommon_RefusesShortAndUnknownType()
	{
		TokenCalcu calcu = new TokenCalcu();
		int token = 1000;
		string error;
		// Type 0 costs 800, taking 1000 to 200. Type 2 returns "faild" and charges nothing.
		calcu.BuyGashapon(0, ref token, out error);
		Assert.Equal("ok", error);
		Assert.Equal(200, token);
		calcu.BuyGashapon(0, ref token, out error);
		Assert.Equal("not enough token", error);
		calcu.BuyGashapon(2, ref token, out error);
		Assert.Equal("faild", error);
		Assert.Equal(200, token);
	}
}
