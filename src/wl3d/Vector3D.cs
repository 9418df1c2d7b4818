/*
 * A plain holder of three floats; the empty constructor leaves all three at zero.
 */
namespace wl3d
{
	// 3 成分のベクトル (結果を書き込む引数にも使うので可変)
	public class Vector3D
	{
		public float x;
		public float y;
		public float z;

		public Vector3D() {
		}

		public Vector3D(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}
}
