/*
 * Applies a gashapon price to a token balance. Type 0 costs 800, or fails with TOKEN_RET and
 * leaves token unchanged when the balance is short; type 1 succeeds free, and other types return
 * FAILD_RET. GotFreeReward only reports OK_RET.
 */
namespace ExESotreExtension
{///just of test
    public class TokenCalcu
    {
		public const string TOKEN_RET = "not enough token";
		public const string OK_RET = "ok";
		public const string FAILD_RET = "faild";

        private static int eggPriceCoin = -800;
        public void BuyGashapon(byte type, ref int token, out string error)
        {
            error = OK_RET;
            switch (type)
            {
                case 0://common gashapon
                    if (token + eggPriceCoin < 0)
                    {
                        error = TOKEN_RET;
                    }
                    else
                        token = token + eggPriceCoin;
                    break;
                case 1://gold gashapon
                    break;
                default:
					error = FAILD_RET;
                    break;
            }
        }
		public void GotFreeReward(byte type, int cnt, ref int coin, out string error)
		{
			error = OK_RET;
		}
    }
}
