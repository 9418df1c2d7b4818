/*
 * Turns mouse button 0 into a single-touch state with edge flags. Pushed and Released compare
 * against the previous update call, so update must run once per frame before anything reads them.
 */
namespace miveVan
{
	using UnityEngine;

	/// <summary>
	/// タッチ入力. 座標は画面左上が原点.
	/// </summary>
	public class InputUnity
	{
		// 今押されているタッチの数.
		public static int CountPoint;
		public static int PointX;
		public static int PointY;
		// このフレームで押した / 離した.
		public static bool Pushed;
		public static bool Released;
		// 今のタッチを押し始めた位置と、update の回数.
		public static int StartX;
		public static int StartY;
		public static int Frame;
		private static bool s_down;

		public static void update()
		{
			bool down = Input.GetMouseButton(0);
			Vector3 pos = Input.mousePosition;
			Pushed = down && !s_down;
			Released = !down && s_down;
			s_down = down;
			CountPoint = down ? 1 : 0;
			if (down || Released)
			{
				PointX = (int)pos.x;
				// Flips the bottom-up mouse y: on a screen 800 high, y 700 becomes 100.
				PointY = Screen.height - (int)pos.y;
			}
			if (Pushed)
			{
				StartX = PointX;
				StartY = PointY;
			}
			Frame++;
		}
	}
}
