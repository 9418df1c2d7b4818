using UnityEngine;

namespace miveVan
{
	/// <summary>
	/// 画面の向き. 縦 (通常) と横で仮想画面の大きさが変わる.
	/// </summary>
	public class ResolutionSetting
	{
		// 横画面でウィンドウに掛ける縮小率
		public static float ROTATE_SCALE_DEF = 0.8f;

		// 回転に対応しているか
		public static bool RotateONOFFCheck()
		{
			return true;
		}

		// 縦画面 (通常の向き) なら true
		public static bool RotateScreenNormal()
		{
			return Screen.height >= Screen.width;
		}

		// 今の向きで仮想画面を取り直す
		public static void RotateScreenCheck()
		{
			LayoutObject.updateScreen();
		}
	}
}
