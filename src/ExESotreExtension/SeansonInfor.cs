/*
 * Maps season and compensation commodity IDs to incentive rewards, with CommoditysID[i] paired
 * with mInfor[i]. The constructor fills coin amounts and descriptions for the five season rank
 * bands and adds ruby to the compensation entry.
 */
namespace ExESotreExtension
{
    public class SeansonInfor
    {
        public string[] CommoditysID;
        public ExEIncentive.Incentive[] mInfor;
        public SeansonInfor()
        {
            CommoditysID = new string[]{ 
            "tc.exe.season.01", 
            "tc.exe.season.02", 
            "tc.exe.season.03", 
            "tc.exe.season.04", 
            "tc.exe.season.05", 
            "tx.exe.comp.01"};

            mInfor = new ExEIncentive.Incentive[]{ new ExEIncentive.Incentive(0, "赛季结算奖励"),//rank 1
                                               new ExEIncentive.Incentive(0, "赛季结算奖励"),//rank 2~3
                                               new ExEIncentive.Incentive(0, "赛季结算奖励"),//rank 4~10
                                               new ExEIncentive.Incentive(0, "赛季结算奖励"),//rank 11~50
                                               new ExEIncentive.Incentive(0, "赛季结算奖励"),//rank 51~100
                                               new ExEIncentive.Incentive(3, "停机维护补偿"),
                                               new ExEIncentive.Incentive(2001, "分享奖励"),
                                             };

            // Rank 1 gets 30000 coin, and the bands fall to 5000 for ranks 51 to 100.
            mInfor[0].Coin = 30000;
            mInfor[0].IncentiveDes = "上一赛季竞技场排名全服第1！";

            mInfor[1].Coin = 20000;
            mInfor[1].IncentiveDes = "上一赛季竞技场排名全服前3！";

            mInfor[2].Coin = 10000;
            mInfor[2].IncentiveDes = "上一赛季竞技场排名全服前10！";

            mInfor[3].Coin = 7000;
            mInfor[3].IncentiveDes = "上一赛季竞技场排名全服前50。";

            mInfor[4].Coin = 5000;
            mInfor[4].IncentiveDes = "上一赛季竞技场排名全服前100。";

            mInfor[5].Coin = 1000;
            mInfor[5].Ruby = 60;
            
        }
        /// <summary>
        /// Matches vStrID exactly and returns the shared table object itself, so any change a
        /// caller makes to it affects later lookups. An unknown ID returns null, which
        /// TokenExtension.GotSeasonIncentive reports as an error.
        /// </summary>
        public ExEIncentive.Incentive ConvertToIncentive(string vStrID)
        {
            for(int i = 0; i < this.CommoditysID.Length; i++)
            {
                if( vStrID == CommoditysID[i] )
                {
                    return mInfor[i];
                }
            }
            return null;
        }
    }   
}
