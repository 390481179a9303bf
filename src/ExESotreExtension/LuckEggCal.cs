/*
 * Runs an egg and character shop whose state lives in a userData buffer of at least 32 bytes.
 * Bytes 0-5 are egg bought flags, 6-11 character bought flags, 12-17 egg levels and 18-23
 * character config keys. Bytes 24-31 hold a double giving the next refresh time in seconds after
 * fiducialTime. SV_Check copies the 24 flag and parameter bytes from data, while SV_BuyEgg and
 * SV_BuyChar read one slot through GetEggParam or GetCharParam and set its bought flag. The server
 * methods report "dirty" when they changed token, part or userData, and "ok" or an error string
 * when they did not.
 */
using System;

namespace ExESotreExtension
{
    public class LuckEggCal
    {
        /// <summary>
        /// One egg tier: _costHammer is negative and is added to the token balance, and a purchase
        /// grants a random part count from _partFloor up to but not including _partPlat.
        /// </summary>
        public struct EggInfo
        {
            public int _id;
            public int _costHammer;
            public int _partFloor;
            public int _partPlat;
            public EggInfo(int id, int cost, int floor, int plat)
            {
                _id = id;
                _costHammer = cost;
                _partFloor = floor;
                _partPlat = plat;
            }
        }

        /// <summary>
        /// Indexed by the egg level byte stored in userData, so levels 0 to 2 pick the three tiers
        /// built in the constructor.
        /// </summary>
        public LuckEggCal.EggInfo[] mEggInfo{get;private set;}
        /// <summary>
        /// Indexed by character quality; DeSerializa can overwrite its leading entries.
        /// </summary>
        public int[] CharPrice{get;private set;}
        public int FreshCoin{get;private set;}


        /// <summary>
        /// Start offsets of the regions in userData; each region before timeFlag is six bytes wide,
        /// one byte per slot, so slot indexes run from 0 to 5.
        /// </summary>
        private const int eggSellFlag = 0;
        private const int charSellFlag = 6;
        private const int eggParamFlag = 12;
        private const int charParamFlag = 18;
        private const int timeFlag = 24;

        private DateTime fiducialTime = new DateTime(2010, 1, 1);

        public LuckEggCal()
        {
            mEggInfo = new EggInfo[]
            {
				new EggInfo(0, -5, 13, 17),
                new EggInfo(0, -10, 95, 105),
                new EggInfo(0, -100, 340, 350)
            };
            CharPrice = new int[]{30, 100, 300, 600, 9999, 9999};
            FreshCoin = 500;//固定500武玉

        }
		/// <summary>
		/// Reads slot idx: its level from the egg parameter region and whether its bought flag byte
		/// equals 1.
		/// </summary>
		public static void GetEggParam(byte[] userData, int idx, out int eggLv, out bool isSell)
		{//typeIdx->eggtype charTotalIdx->char config key
			eggLv = userData[ eggParamFlag + idx ];
			isSell =  userData[ eggSellFlag + idx ] == 1;
		}
		public static void GetCharParam(byte[] userData, int idx, out int charType, out bool isSell)
		{//typeIdx->eggtype charTotalIdx->char config key
			charType = userData[ charParamFlag + idx ];
			isSell =  userData[ charSellFlag + idx ] == 1;
		}
		/// <summary>
		/// Stores only the low byte of value, so config keys above 255 wrap.
		/// </summary>
		public static void SetCharParam(byte[] userData, int idx, int value)
		{
			userData[ charParamFlag + idx ] = (byte)value ;
		}
        public void SV_Check(byte[] data, DateTime sysTime, ref int token, ref byte[] userData, out string error)
        {          
            // data[0] selects the operation; every copying operation needs data to hold at least
            // 25 bytes, because bytes 1-24 replace userData[0..23].
            byte op = data[0];
            int got = 0;
            switch (op)
            {
                case 0://fresh egg 
                    {
                        DateTime freshTime = GetFreshTime(userData);
                        // Refresh runs only once the stored time has passed; until then repeated
                        // calls return "ok" and leave userData alone.
                        if (sysTime > freshTime)
                        {
                            // The next refresh is set to the midnight that starts the day after
                            // sysTime, so a call at 15:00 schedules the following midnight, stored
                            // as seconds since fiducialTime.
                            TimeSpan ts = new DateTime(sysTime.Year, sysTime.Month, sysTime.Day).AddDays(1) - fiducialTime;
                            byte[] freshTick = BitConverter.GetBytes(ts.TotalSeconds);
                            Array.Copy(data, 1, userData, 0, timeFlag);
                            // BitConverter.GetBytes on a double yields 8 bytes, which fill offsets
                            // 24-31 that GetFreshTime reads back.
                            Array.Copy(freshTick, 0, userData, timeFlag, 8);
                            error = "dirty";
                        }
                        else
							error = "ok";
                    }
                    break;
                case 1://buy egg
                    // Buying through SV_Check costs a flat 500 token; when that would drop the
                    // balance below zero, neither token nor userData changes.
                    got = -500;
                    if (token + got >= 0)
                    {
                        error = "dirty";
                        token = token + got;
                        Array.Copy(data, 1, userData, 0, timeFlag);
                    }
                    else
                        error = "not enough token";
                    break;
                // Selling copies the new state without any token change.
                case 2://sell egg
                    Array.Copy(data, 1, userData, 0, timeFlag);
                    error = "dirty";
                    break;
                case 3://buy char
                    got = -500;
                    if (token + got >= 0)
                    {
                        error = "dirty";
                        token = token + got;
                        Array.Copy(data, 1, userData, 0, timeFlag);
                    }
                    else
                        error = "not enough token";
                    break;
                case 4://sell char
                    Array.Copy(data, 1, userData, 0, timeFlag);
                    error = "dirty";
                    break;
                // Unknown operation codes change nothing.
                default:
					error = "ok";
                    break;
            }
        }
        public void SV_BuyEgg(byte[] param, ref int token, 
			ref byte[] userData,out int gotPart, out string error)
        {
			error = "ok";
			gotPart = 0;
			int eggTypeIdx = param[0];
			int eggConfKey;
			bool isSell;
			// eggConfKey is the tier level read from userData, not from param, so the price
			// follows the level stored for that slot.
			GetEggParam(userData, eggTypeIdx, out eggConfKey, out isSell);
			if( isSell )
			{
				error = "isBuyed";
				return;
			}
			// The cost is negative, so this tests affordability: tier 1 costs -10, so token 25
			// passes and leaves 15, while token 8 fails.
			if( token + mEggInfo[eggConfKey]._costHammer >= 0 )
			{//golden
				error = "dirty";
				userData[eggSellFlag + eggTypeIdx] = 1;
				token = token + mEggInfo[eggConfKey]._costHammer;
				// Random.Next excludes the upper bound, so tier 1 grants 95 to 104 parts.
				gotPart = new Random().Next( mEggInfo[eggConfKey]._partFloor, mEggInfo[eggConfKey]._partPlat );
			}
			else
			{
				error = "not enough token";
			}
        }
		public void SV_BuyChar(byte[] param, ref int part, ref byte[] userData, out string error)
		{
			error = "ok";
			// param[0] selects the character slot and param[1] the quality that indexes CharPrice,
			// so quality must be 0 to 5.
			byte charIdx = param[0];//cfg  charTitle key
			byte quality = param[1];//CharacterQuality

			int configKey;
			bool isSell;
			GetCharParam(userData, charIdx, out configKey, out isSell);
			if( isSell )
			{
				error = "isBuyed";
				return;
			}
			// This lookup still requires configKey to be below 64, the length of characterPart, or
			// it throws; the next line replaces the value with the CharPrice price.
			int price = new CharacterInfor().characterPart[configKey];//just for reference
			price = CharPrice[quality];
			// With quality 2 the price is 300: part 350 leaves 50 and sets the slot's bought flag,
			// while part 299 fails and changes nothing.
			if( part - price >= 0 )
			{
				error = "dirty";
				part = part - price;
				userData[charSellFlag + charIdx] = 1;
			}
			else
			{
				error = "not enough token";
			}
		}

        /// <summary>
        /// Reads back the double at timeFlag as seconds after fiducialTime.
        /// </summary>
        private DateTime GetFreshTime(byte[] userData)
        {
            double ticks = BitConverter.ToDouble(userData, timeFlag);
            return fiducialTime.AddSeconds(ticks);
        }
        /// <summary>
        /// Stores sysTime itself, whereas operation 0 of SV_Check stores the following midnight.
        /// </summary>
        private void SetFreshTime(ref byte[] userData, DateTime sysTime)
        {
            TimeSpan ts = sysTime - fiducialTime;
            byte[] freshTick = BitConverter.GetBytes(ts.TotalSeconds);
            Array.Copy(freshTick, 0, userData, timeFlag, 8);
        }
        /// <summary>
        /// Parses lines of the form name:v1,v2 where cP overwrites CharPrice from index 0, fP sets
        /// FreshCoin from its first value and other names are ignored. A line with no colon or a
        /// non-numeric value throws, as does a cP list longer than six values.
        /// </summary>
        public static LuckEggCal DeSerializa(string serial)
        {
            LuckEggCal eggInfo = new LuckEggCal();
            string[] cfgCase = serial.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0, iMax = cfgCase.Length; i < iMax; ++i)
            {
                string cfgName = cfgCase[i].Split(new char[] { ':' })[0];
                string[] vStrs = cfgCase[i].Split(new char[] { ':' })[1].Split(new char[] { ',' });
                int[] cfgVals = new int[vStrs.Length];
                for (int j = 0, jMax = cfgVals.Length; j < jMax; ++j)
                    cfgVals[j] = Convert.ToInt32(vStrs[j]);
                switch (cfgName)
                {
                    case "cP":
                        Array.Copy(cfgVals, eggInfo.CharPrice, cfgVals.Length);
                        break;
                    case "fP":
                        eggInfo.FreshCoin = cfgVals[0];
                        break;
                }
            }
            return eggInfo;
        }
        /// <summary>
        /// With the defaults this yields "cP:30,100,300,600\r\nfP:500"; only four prices are
        /// written, so a round trip through DeSerializa keeps entries 4 and 5 at their constructed
        /// values.
        /// </summary>
        public string ToSerializa()
        {
            string freshPrice = string.Format("fP:{0}", FreshCoin);
            string charPrice = string.Format("cP:{0},{1},{2},{3}", CharPrice[0], CharPrice[1], CharPrice[2], CharPrice[3]);
            return string.Format("{0}\r\n{1}",charPrice, freshPrice);
        }
    }
}
