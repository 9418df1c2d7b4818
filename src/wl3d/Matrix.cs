namespace wl3d
{
	// 4x4 行列 (ビュー行列など)。型のみ: メンバーを呼ぶ箇所はまだ無い
	public class Matrix
	{
		public float[] m = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
	}
}
