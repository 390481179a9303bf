/*
 * Holds 64 character part values, all 10, and a static experience table.
 * TokenExtension.UnlockCharacter indexes that table by unlocked-character count minus one, so
 * counts 1 to 5 map to 1, 4, 8, 64 and 128.
 */
namespace ExESotreExtension
{
    public class CharacterInfor
    {
        public int[] characterPrices;
        public int[] characterPart;
        public CharacterInfor()
		{
			characterPart = new int[]{10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,10,
									10,10,10,10,
									};
        }

		public static int[] updateExp = new int[] {1, 4, 8, 64, 128};
    }
}
