/*
 * Bundles an Incentive with the integers maxCnt and price as one value.
 */
using ExEIncentive;

namespace ExESotreExtension
{
    public struct RedeemInfo{        
        public Incentive mIncentive;
        public int maxCnt;
        public int price;
    };
}
