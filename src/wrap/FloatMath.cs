/*
 * Computes cosine in double precision, then narrows the result to float.
 */
namespace wrap
{
	// float の三角関数
	public static class FloatMath
	{
		public static float cos(float rad) {
			return (float)System.Math.Cos(rad);
		}
	}
}
