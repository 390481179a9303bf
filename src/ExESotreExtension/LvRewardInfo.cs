using System;

namespace ExESotreExtension
{
	/// <summary>
	/// One row of the level-up reward table, "id,type,amount,lv"; white space around the numbers
	/// is allowed.
	/// </summary>
	public class LvRewardInfo
	{
		public int _id;
		public int _type;
		public int _amount;
		public int _lv;

		public static LvRewardInfo Deserializa(string serial)
		{
			string[] vStrs = serial.Split(new char[]{','});
			LvRewardInfo rewardInfo = new LvRewardInfo();
			rewardInfo._id = Convert.ToInt32(vStrs[0]);
			rewardInfo._type = Convert.ToInt32(vStrs[1]);
			rewardInfo._amount = Convert.ToInt32(vStrs[2]);
			rewardInfo._lv = Convert.ToInt32(vStrs[3]);
			return rewardInfo;
		}
	}
}
