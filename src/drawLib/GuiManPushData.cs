using miveVan;

namespace drawLib
{
	/// <summary>
	/// GuiManager.pushSetting で退避した描画設定. popSetting に渡して戻す.
	/// </summary>
	public class GuiManPushData
	{
		internal string m_lib;
		internal float m_basePri;
		internal LayoutObject m_parent;
		internal int m_color;
		internal int m_depth;
	}
}
