using Newtonsoft.Json;

namespace ExEIncentive
{
    /// <summary>
    /// A reward handed to the player: an id, a title, a description and the coin and ruby it gives.
    /// </summary>
    public class Incentive
    {
        public int IncentiveID;
        public string IncentiveTitle;
        public string IncentiveDes;
        public int Coin;
        public int Ruby;

        public Incentive(int id, string title)
        {
            IncentiveID = id;
            IncentiveTitle = title;
        }

        public string ConverToJSON()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
