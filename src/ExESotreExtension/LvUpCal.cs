/*
 * Holds a level-up reward table parsed from embedded comma-separated rows, one LvRewardInfo per
 * row. The server marks rewards claimed in a per-id bit set inside userData. One GetRewardInfo
 * overload returns every row for a level. The other returns the row for an id, or a row parsed
 * from "-1, -1, 0, 0" when none matches.
 */
using System;
using System.Collections.Generic;

namespace ExESotreExtension
{
	public class LvUpCal
	{
		private LvRewardInfo[] mRewardInfos;
		public LvUpCal ()
		{
			string[] lvInfors = @"0,1,0,0
                                1,2,100,0
                                2,2,500,1
								3,1,2,1
								4,2,500,2
								5,3,8,2
								6,5,0,2
								7,2,500,3
								8,3,4,3
								9,8,0,3
								10,7,10,4
								11,1,5,4
								12,0,1,4
								13,2,600,5
								14,3,9,5
								15,2,700,6
								16,1,1,6
								17,2,800,7
								18,3,12,7
								19,2,900,8
								20,7,10,8
								21,4,10,9
								22,0,2,9
								23,7,10,9
								24,4,10,10
								25,7,15,10
								26,2,1000,11
								27,3,17,11
								28,2,1100,12
								29,5,0,12
								30,4,15,13		
								31,4,15,14
								32,7,15,14
								33,2,1500,15
								34,3,7,15
								35,2,1600,16
								36,7,15,16
								37,2,1700,17
								38,3,14,17
								39,2,1800,18		
								40,4,20,19
								41,7,15,19
								42,2,2000,20
								43,3,5,20
								44,4,20,21
								45,7,20,21
								46,4,20,22
								47,7,20,22
								48,2,2000,23
								49,3,34,23
								50,2,2500,24
								51,4,20,24
								52,2,2600,25
								53,7,20,25
								54,2,2700,26
								55,4,20,26
								56,2,2800,27	
								57,7,20,27
								58,2,2900,28
								59,4,30,28	
								60,2,3000,29	
								61,4,100,29	
								62,7,30,29".Split(new char[]{'\n','\r'}, StringSplitOptions.RemoveEmptyEntries);
			// One entry per non-empty line; the leading tabs and spaces on each line are passed to
			// LvRewardInfo.Deserializa unchanged.
			mRewardInfos = new LvRewardInfo[lvInfors.Length];
			for(int i = 0; i < mRewardInfos.Length; i++)
			{
				mRewardInfos[i] = LvRewardInfo.Deserializa(lvInfors[i]);
			}
		}
		public void GetRewardInfo(int lv, out LvRewardInfo[] rewardInfo)
		{
			List<LvRewardInfo> rewardInfos = new List<LvRewardInfo>();
			for(int i = 0; i < mRewardInfos.Length; i++)
			{
				if( mRewardInfos[i]._lv == lv)
					rewardInfos.Add( mRewardInfos[i] );
			}
			rewardInfo = rewardInfos.ToArray();
		}
		public LvRewardInfo GetRewardInfo(int id)
		{
			for(int i = 0; i < mRewardInfos.Length; i++)
			{
				if( id == mRewardInfos[i]._id)
					return mRewardInfos[i];
			}
			return LvRewardInfo.Deserializa("-1, -1, 0, 0");
		}

		/// <summary>
		/// param lists one reward id per byte, so ids from 0 to 255 can be requested.
		/// </summary>
		public void SV_GotLvUpReward(	byte[] param,
										ref byte[] userData,
										out LvRewardInfo[] rewardInfo,
										out string error
									)
		{
			bool isDirty = false;
			rewardInfo = new LvRewardInfo[ param.Length ];
			for(int i = 0; i < param.Length; i++)
			{
				rewardInfo[i] = GetRewardInfo( param[i] );
				// An unknown id ends the call with "unknown"; bits already set for earlier ids in
				// this call stay set.
				if( rewardInfo[i]._id == -1 )
				{//unknown leverup id
					error = "unknown";
					return;
				}
				// Each id owns one bit: id 13 is byte 1, bit 5 (mask 32), so userData needs at
				// least id / 8 + 1 bytes.
				int idByte = rewardInfo[i]._id / 8;
				int inByteIdx = rewardInfo[i]._id % 8;
				if ((userData[ idByte ] & (1 << inByteIdx)) == 0)//判断
				{
					{//one rewardInfo really golden
						isDirty = true;
						// Adding the mask equals setting the bit because the test above proved it
						// clear; a repeated id in param finds its bit already set and changes
						// nothing.
						userData[ idByte ] += (byte)( 1 << inByteIdx );
					}
				}
			}
			// "dirty" means at least one new bit was set; "ok" means every id was already claimed,
			// though rewardInfo still lists all of them.
			if(isDirty)
			{//dirty
				error = "dirty";
				return;
			}
			error = "ok";
		}
	}
}
