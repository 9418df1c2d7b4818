using System;

namespace wrap
{
	// java.lang.System 相当
	public static class JavaSystem
	{
		// 現在時刻 (1970-01-01 UTC からのミリ秒)
		public static long currentTimeMillisStatic() {
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}
	}
}
