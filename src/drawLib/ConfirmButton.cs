/*
 * A GuiButton with normal and pressed images, placed at 0,0 under the given parent layout object.
 */
using miveVan;

namespace drawLib
{
	/// <summary>
	/// 親オブジェクトの原点に置く確認用ボタン (通常画像と押下画像).
	/// </summary>
	public class ConfirmButton : GuiButton
	{
		public ConfirmButton(LayoutObject parent, GuiImageIndex.IMAGE_NO normal, GuiImageIndex.IMAGE_NO pushed)
			: base(normal, pushed, 0, 0, string.Empty, 0, true)
		{
			this.parent = parent;
		}
	}
}
