namespace miveVan
{
	/// <summary>
	/// LayoutObject に付けて毎フレーム動かすアニメーションの基底.
	/// </summary>
	public class LayoutAnimation
	{
		public bool enable = true;
		internal LayoutObject m_target;

		// false を返すと取り外す
		internal virtual bool update(float dt)
		{
			return true;
		}
	}
}
