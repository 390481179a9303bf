namespace ExESotreExtension
{
	/// <summary>
	/// One daily mission: the count to reach and the token it pays.
	/// </summary>
	public struct DailyMissionSet
	{
		public int TargetNums;
		public int Reward;
		public DailyMissionSet(int targetNums, int reward)
		{
			TargetNums = targetNums;
			Reward = reward;
		}
	}

	public class DailyMissionInfor
	{
		public static DailyMissionSet[] Missions = new DailyMissionSet[]
		{
			new DailyMissionSet(3, 100),//play battles
			new DailyMissionSet(1, 150),//win a battle
			new DailyMissionSet(50, 100),//kill monsters
			new DailyMissionSet(1, 50),//draw a gashapon
			new DailyMissionSet(5, 200),//use skills
		};
	}
}
