/*
 * Runs four TokenExtension jobs in turn on shared local balances, so ruby bought by the first call
 * pays for the coin bought by the second, and prints each returned error code with the balances.
 */
using System;
using ExESotreExtension;
using ExEIncentive;

// Calls a few jobs as the game server would, and prints what comes back.
int ruby = 0, coin = 0, weeklyGot = 0;
string error;

TokenExtension.BuyRuby("com.dorsalio.egg.ruby3", "receipt", ref ruby, out error);
Console.WriteLine("BuyRuby: " + error + ", ruby " + ruby);

TokenExtension.BuyCoin("com.melroren.eggxegg.coin2", ref ruby, ref coin, out error);
Console.WriteLine("BuyCoin: " + error + ", ruby " + ruby + ", coin " + coin);

// Mode 3 is the battle mode with no bonus bits above bit 16, and the fourth argument is the coin
// earned in the match.
TokenExtension.GotLevelToken(3, 0, 0, 100, 0, 0, 0, 0, ref weeklyGot, ref coin, ref ruby, out error);
Console.WriteLine("GotLevelToken: " + error + ", coin " + coin + ", weekly " + weeklyGot);

Incentive incentive;
string info;
TokenExtension.GotSeasonIncentive("tc.exe.season.01", out incentive, out error, out info);
Console.WriteLine("GotSeasonIncentive: " + error + ", " + info);
