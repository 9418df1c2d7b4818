using UnityEngine;

namespace util
{
	public static class Util
	{
		// スマートフォン (iOS/Android) 向けの実行か
		public static bool isConnectSmartPhonePlatform() {
			return isNativeSmartPhonePlayer();
		}

		// iOS/Android のネイティヴプレイヤーで動いているか (このコンソールでは false)
		public static bool isNativeSmartPhonePlayer() {
			return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
		}
	}
}
