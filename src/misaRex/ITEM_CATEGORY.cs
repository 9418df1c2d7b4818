/*
 * Mirrors the GameDataSet item category constants as an enum, so values cast directly.
 */
namespace misaRex
{
	// ItemDataSet.nCategory の値 (GameDataSet.ITEM_CATEGORY_* と同じ).
	public enum ITEM_CATEGORY
	{
		NORMAL = GameDataSet.ITEM_CATEGORY_NORMAL,
		EQUIP = GameDataSet.ITEM_CATEGORY_EQUIP,
		USE = GameDataSet.ITEM_CATEGORY_USE,
	}
}
