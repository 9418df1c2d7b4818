/*
 * Keeps a 48-bit seed advanced by one linear congruential step per draw; next(bits) returns the
 * top bits of the new seed.
 */
namespace wrap
{
	// java.util.Random 相当 (48bit 線形合同法、同じ種なら Java と同じ数列)
	public class Random
	{
		private const long MULTIPLIER = 0x5DEECE66DL;
		private const long MASK = (1L << 48) - 1;
		private long seed;

		public Random(long seed) {
			this.seed = (seed ^ MULTIPLIER) & MASK;
		}

		private int next(int bits) {
			seed = (seed * MULTIPLIER + 0xBL) & MASK;
			return (int)(seed >> (48 - bits));
		}

		// int 全域 (負の値も返る)
		public int nextInt() {
			return next(32);
		}

		// 0 以上 bound 未満
		public int nextInt(int bound) {
			if (bound <= 0) throw new System.ArgumentOutOfRangeException("bound");
			int r = next(31);
			int m = bound - 1;
			// For a power-of-two bound it scales r instead: bound 8 returns the top three bits of
			// r.
			if ((bound & m) == 0) {
				return (int)((bound * (long)r) >> 31);
			}
			// u - u%bound + m overflows to negative only when u falls in the last incomplete run
			// of bound values, so such draws are retried.
			for (int u = r; u - (r = u % bound) + m < 0; u = next(31)) {
			}
			return r;
		}
	}
}
