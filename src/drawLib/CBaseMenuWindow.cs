namespace drawLib
{
	/// <summary>
	/// メニューウィンドウの台紙. タイトル画像と、ページを送る向き (1: 右へ, 2: 左へ, 0: なし) を持つ.
	/// </summary>
	public class CBaseMenuWindow
	{
		internal GuiImageIndex.IMAGE_NO m_title = GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START;
		internal int m_slide;

		public void setTitle(GuiImageIndex.IMAGE_NO title)
		{
			m_title = title;
		}

		public void setSlide(int dir)
		{
			m_slide = dir;
		}
	}
}
