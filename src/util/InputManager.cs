/*
 * Game key codes; digits use their own value 0..9, and MultiKeyInput indexes its hold counters by
 * these codes.
 */
namespace util
{
	/// <summary>
	/// ゲーム内のキー番号.
	/// </summary>
	public class InputManager
	{
		public static class KeyCode
		{
			public const int NUM0 = 0;
			public const int ASTERISK = 10;
			public const int POUND = 11;
			public const int LEFT = 16;
			public const int UP = 17;
			public const int RIGHT = 18;
			public const int DOWN = 19;
			public const int SELECT = 20;
			public const int SOFT1 = 21;
			public const int SOFT2 = 22;
			/// <summary>
			/// Aliases share the code, so UPARROW and UP are one key.
			/// </summary>
			public const int UPARROW = UP;
			public const int DOWNARROW = DOWN;
			public const int ESCAPE = 30;
			public const int HENKAN = 31;
			public const int NONCONVERT = 32;
			/// <summary>
			/// Sizes the per-key arrays, so every code must stay below 64.
			/// </summary>
			public const int KEY_MAX = 64;
		}
	}
}
