namespace wrap
{
	// ワールド変換 (4x4 行列、行優先)。collision.Shape と GameDataSet が型として使う
	public class Transform
	{
		public float[] m_matrix = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
	}
}
