/*
 * Each helper returns null so the caller can assign the result back to its field; only the
 * TouchRect helpers act first, switching each rect off.
 */
namespace drawLib
{
	/// <summary>
	/// UI 部品を片付けて null を返す (フィールドに代入して使う).
	/// </summary>
	public class Delete
	{
		public static ListSlide delete_ListSlide(ListSlide o)
		{
			return null;
		}

		public static CloseButton delete_CloseButton(CloseButton o)
		{
			return null;
		}

		public static ScrollSlider delete_ScrollSlider(ScrollSlider o)
		{
			return null;
		}

		public static SlidePosStock delete_SlidePosStock(SlidePosStock o)
		{
			return null;
		}

		// タッチ矩形は触れなくする
		public static TouchRect delete_TouchRect(TouchRect o)
		{
			if (o != null) o.setEnable(false);
			return null;
		}

		public static TouchRect[] delete_TouchRect(TouchRect[] list, int num)
		{
			// Stops at num or at the array's end, whichever comes first, and clears each slot it
			// reaches.
			for (int i = 0; list != null && i < num && i < list.Length; i++) list[i] = delete_TouchRect(list[i]);
			return null;
		}
	}
}
