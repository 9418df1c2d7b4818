/*
 * Gives item icon numbers two markers that are not pictures, with the same values as
 * GuiImageIndex.IMAGE_NO.
 */
namespace misaRex
{
	/// <summary>
	/// アイテムのアイコン番号のうち絵柄でない印 (GuiImageIndex.IMAGE_NO の印と同じ値).
	/// </summary>
	public enum ITEM_ICON_TYPE
	{
		NO_IMAGE = (int)drawLib.GuiImageIndex.IMAGE_NO.NOSUBSTANCE_START,
		IMAGE = (int)drawLib.GuiImageIndex.IMAGE_NO.IMAGE_USE_THUMBNAIL,
	}
}
