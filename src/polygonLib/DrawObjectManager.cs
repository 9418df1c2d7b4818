// Plain stand-in: the 3D world (its objects and the selected target) is the renderer's and is not in this client;
// this keeps only the target that the world has selected.
namespace polygonLib
{
	public class DrawObjectManager
	{
		private DrawObjectManagerObject m_select;

		// 今選んでいる相手. 無ければ null
		public DrawObjectManagerObject getSelect()
		{
			return m_select;
		}

		public void setSelect(DrawObjectManagerObject obj)
		{
			m_select = obj;
		}
	}
}
